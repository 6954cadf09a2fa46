// Stand-in for the LuaFramework template's Util (the template is not in the project): the calls the
// game makes into its Lua scripts. The scripts are not in this build and there is no Lua runtime, so
// a call runs nothing, returns null and says so in the log.
using UnityEngine;

namespace LuaFramework
{
    public static class Util
    {
        /// <summary>Calls module.func in Lua through the LuaManager.</summary>
        public static object[] CallMethod(string module, string func, params object[] args)
        {
            LuaManager luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            if (luaMgr == null)
            {
                Debug.LogWarning("Lua: " + module + "." + func + " not called: no Lua manager (this build has no Lua scripts or runtime)");
                return null;
            }
            return luaMgr.CallFunction(module + "." + func, args);
        }

        /// <summary>Whether the Lua framework can start; on a device it always can.</summary>
        public static bool CheckEnvironment()
        {
            return true;
        }
    }
}
