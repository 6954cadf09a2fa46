using LuaFramework;
using UnityEngine;

/// <summary>
/// Base of the LuaFramework managers and views: reaches the managers registered with AppFacade.
/// </summary>
public class Base : MonoBehaviour
{
    private LuaManager luaManager;

    /// <summary>
    /// The manager that owns the Lua state, looked up once.
    /// </summary>
    protected LuaManager LuaManager
    {
        get
        {
            if (luaManager == null)
            {
                luaManager = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            }
            return luaManager;
        }
    }
}
