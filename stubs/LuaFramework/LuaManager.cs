// Stand-in for the LuaFramework template's LuaManager (the template is not in the project): the
// component that owns the Lua state. On Awake it binds the game's generated *Wrap classes into the
// state (what ToLua's generated LuaBinder does), by looking up their static Register(LuaState). With
// no scripts and no runtime, DoFile and CallFunction run nothing, return nothing and log it (a call
// with its arguments).
using System;
using System.Reflection;
using LuaInterface;
using UnityEngine;

namespace LuaFramework
{
    public class LuaManager : MonoBehaviour
    {
        public LuaState lua;

        void Awake()
        {
            lua = new LuaState();
            foreach (Type type in GetType().Assembly.GetTypes())
            {
                if (!type.Name.EndsWith("Wrap", StringComparison.Ordinal)) continue;
                MethodInfo register = type.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(LuaState) }, null);
                if (register != null) register.Invoke(null, new object[] { lua });
            }
        }

        public void InitStart()
        {
            lua.Start();
        }

        public void DoFile(string filename)
        {
            lua.DoFile(filename);
        }

        /// <summary>Calls a Lua function; with no scripts, the log says which call was not made, with its arguments.</summary>
        public object[] CallFunction(string funcName, params object[] args)
        {
            LuaFunction func = lua != null ? lua.GetFunction(funcName, false) : null;
            if (func == null)
            {
                Debug.LogWarning("Lua: " + funcName + "(" + string.Join(", ", args ?? new object[0]) + ") not called: this build has no Lua scripts");
                return null;
            }
            return func.Call(args);
        }

        public void Close()
        {
            if (lua == null) return;
            lua.Dispose();
            lua = null;
        }
    }
}
