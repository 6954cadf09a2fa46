// Stand-in for ToLua's references to Lua values (namespace LuaInterface; the ToLua library and its
// Lua runtime are not in the project). Without a runtime, a LuaFunction reference can be held,
// compared and disposed, but calling it runs nothing: it returns nothing and says so in the log. A
// LuaTable keeps its fields in memory.
using System;
using System.Collections.Generic;

namespace LuaInterface
{
    public abstract class LuaBaseRef : IDisposable
    {
        protected LuaState luaState;

        protected int reference;
        protected bool disposed;

        public string name = null;

        protected LuaBaseRef(int reference, LuaState state)
        {
            this.reference = reference;
            luaState = state;
        }

        public LuaState GetLuaState()
        {
            return luaState;
        }

        public virtual void Dispose()
        {
            disposed = true;
        }
    }

    public class LuaFunction : LuaBaseRef
    {
        public LuaFunction(int reference, LuaState state) : base(reference, state)
        {
        }

        public object[] Call(params object[] args)
        {
            UnityEngine.Debug.LogWarning("Lua: function '" + (name ?? ("#" + reference)) + "' not called: this build has no Lua runtime");
            return null;
        }
    }

    public class LuaTable : LuaBaseRef
    {
        readonly Dictionary<object, object> fields = new Dictionary<object, object>();

        public LuaTable(int reference, LuaState state) : base(reference, state)
        {
        }

        public object this[string key]
        {
            get { return Get(key); }
            set { Set(key, value); }
        }

        public object this[int key]
        {
            get { return Get(key); }
            set { Set(key, value); }
        }

        object Get(object key)
        {
            object value;
            return fields.TryGetValue(key, out value) ? value : null;
        }

        // As in Lua, setting a field to nil removes it.
        void Set(object key, object value)
        {
            if (value == null) fields.Remove(key);
            else fields[key] = value;
        }
    }

    /// <summary>The target of a delegate made from a Lua function.</summary>
    public class LuaDelegate
    {
        public LuaFunction func = null;

        public LuaDelegate(LuaFunction func)
        {
            this.func = func;
        }
    }
}
