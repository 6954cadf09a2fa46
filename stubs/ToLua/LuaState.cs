// Stand-in for ToLua's LuaState (namespace LuaInterface; the ToLua library and its native Lua runtime
// are not in the project, and neither are the game's Lua scripts). A state here has no interpreter:
// it keeps what the generated *Wrap.Register methods register (classes, static libraries, their
// functions and fields) and a managed value stack, reached through the IntPtr handle that ToLua's
// LuaCSFunctions receive, so the wraps' stack calls (LuaDLL, ToLua, TypeChecker) work on it. Running
// a script or calling a Lua function does nothing and says so in the log.
using System;
using System.Collections.Generic;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
        static int nextHandle;

        readonly Dictionary<string, Dictionary<string, LuaCSFunction>> functions = new Dictionary<string, Dictionary<string, LuaCSFunction>>();
        readonly Dictionary<string, KeyValuePair<LuaCSFunction, LuaCSFunction>> vars = new Dictionary<string, KeyValuePair<LuaCSFunction, LuaCSFunction>>();
        readonly Stack<string> openTables = new Stack<string>();
        internal readonly List<object> stack = new List<object>();
        // The values toluaL_ref took off the stack; a reference is the index + 1.
        internal readonly List<object> registry = new List<object>();

        /// <summary>The handle a LuaCSFunction receives for this state.</summary>
        public IntPtr L { get; private set; }

        public LuaState()
        {
            lock (states)
            {
                L = new IntPtr(++nextHandle);
                states.Add(L, this);
            }
        }

        public static LuaState Get(IntPtr ptr)
        {
            lock (states)
            {
                LuaState state;
                return states.TryGetValue(ptr, out state) ? state : null;
            }
        }

        public void Start()
        {
        }

        /// <summary>The scripts are not in this build and there is no Lua runtime: nothing runs.</summary>
        public void DoFile(string fileName)
        {
            UnityEngine.Debug.LogWarning("Lua: script '" + fileName + "' not run: this build has no Lua scripts or runtime");
        }

        /// <summary>No Lua function exists without scripts: null, and a line in the log.</summary>
        public LuaFunction GetFunction(string funcName, bool beLogMiss = true)
        {
            if (beLogMiss) UnityEngine.Debug.LogWarning("Lua: function '" + funcName + "' not found: this build has no Lua scripts");
            return null;
        }

        public int BeginClass(Type t, Type baseType, string name = null)
        {
            openTables.Push(name ?? LuaMisc.GetTypeName(t));
            return 0;
        }

        public void EndClass()
        {
            openTables.Pop();
        }

        public void BeginStaticLibs(string name)
        {
            openTables.Push(name);
        }

        public void EndStaticLibs()
        {
            openTables.Pop();
        }

        public void RegFunction(string name, LuaCSFunction func)
        {
            string table = openTables.Peek();
            Dictionary<string, LuaCSFunction> map;
            if (!functions.TryGetValue(table, out map))
            {
                map = new Dictionary<string, LuaCSFunction>();
                functions.Add(table, map);
            }
            map[name] = func;
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            vars[openTables.Peek() + "." + name] = new KeyValuePair<LuaCSFunction, LuaCSFunction>(get, set);
        }


        /// <summary>ToLua frees a released reference on its next collection; here nothing else holds it, so it is freed now.</summary>
        public void DelayDispose(LuaBaseRef br)
        {
            if (br != null) br.Dispose();
        }

        public void Dispose()
        {
            lock (states) states.Remove(L);
            stack.Clear();
            functions.Clear();
            vars.Clear();
        }
    }
}
