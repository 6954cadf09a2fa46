/*
 * Boots the framework: it points the Lua resource folder under the persistent data path, then
 * checks the environment. It attaches the view to GlobalGenerator, registers the UI and network
 * commands, and adds the managers.
 */
using UnityEngine;  
using LuaFramework;  

public class StartUpCommand : ControllerCommand  
{
    public StartUpCommand()
    {

    }
    public override void Execute(IMessage message)
    {
        LuaConst.luaResDir = string.Format("{0}/{1}/Lua", Application.persistentDataPath, LuaConst.osDir);
        // If the check fails, nothing below runs, so no commands or managers are registered.
        if (!Util.CheckEnvironment()) return;

        GameObject _go = GameObject.Find("GlobalGenerator");
        if (_go != null) _go.AddComponent<AppView>();    //初始化视图层

        AppFacade.Instance.RegisterCommand("UIMessage", typeof(UICommand));
        // NetManager sends its activity replies under this name.
        AppFacade.Instance.RegisterCommand("NetMessage", typeof(NetCommand));
               
        AppFacade.Instance.AddManager<LuaManager>("LuaManager");
        AppFacade.Instance.AddManager<PanelManager>("PanelManager");
        AppFacade.Instance.AddManager<AssertManager>("AssertManager");
        AppFacade.Instance.AddManager<NetManager>("NetManager");
        AppFacade.Instance.AddManager<GameManager>("GameManager");
    }
}
