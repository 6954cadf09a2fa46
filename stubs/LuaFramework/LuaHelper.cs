// Stand-in for the LuaFramework template's LuaHelper (the template is not in the project): the
// managers Lua and the game reach by name through the facade.
namespace LuaFramework
{
    public static class LuaHelper
    {
        /// <summary>The NetManager added at start-up (StartUpCommand), or null before that.</summary>
        public static NetManager GetNetManager()
        {
            return AppFacade.Instance.GetManager<NetManager>("NetManager");
        }
    }
}
