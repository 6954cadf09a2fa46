// Stand-in for ToLua's LuaDLL (namespace LuaInterface; the native Lua library is not in the project):
// the stack calls the generated wraps make, on the managed stack of the LuaState whose handle they
// are given. Index 1 is the bottom of the stack, -1 the top, as in Lua. A Lua error (luaL_throw, a
// failed check, toluaL_exception) is thrown as a LuaException to whoever called into the wrap.
using System;

namespace LuaInterface
{
    public static class LuaDLL
    {
        internal static LuaState State(IntPtr L)
        {
            LuaState state = LuaState.Get(L);
            if (state == null) throw new LuaException("no LuaState has this handle");
            return state;
        }

        internal static int AbsIndex(LuaState state, int index)
        {
            return index < 0 ? state.stack.Count + index + 1 : index;
        }

        internal static bool Exists(IntPtr L, int index)
        {
            LuaState state = State(L);
            int i = AbsIndex(state, index);
            return i >= 1 && i <= state.stack.Count;
        }

        internal static object Value(IntPtr L, int index)
        {
            LuaState state = State(L);
            int i = AbsIndex(state, index);
            return i >= 1 && i <= state.stack.Count ? state.stack[i - 1] : null;
        }

        internal static void Push(IntPtr L, object value)
        {
            State(L).stack.Add(value);
        }

        internal static bool IsNumber(object value)
        {
            return value is double || value is float || value is int || value is long || value is short || value is byte
                || value is uint || value is ulong || value is ushort || value is sbyte || value is decimal;
        }

        internal static LuaTypes TypeOf(object value)
        {
            if (value == null) return LuaTypes.LUA_TNIL;
            if (value is bool) return LuaTypes.LUA_TBOOLEAN;
            if (IsNumber(value)) return LuaTypes.LUA_TNUMBER;
            if (value is string) return LuaTypes.LUA_TSTRING;
            if (value is LuaTable || value is System.Collections.Generic.Dictionary<object, object>) return LuaTypes.LUA_TTABLE;
            if (value is LuaFunction) return LuaTypes.LUA_TFUNCTION;
            return LuaTypes.LUA_TUSERDATA;
        }

        internal static string TypeName(LuaTypes type)
        {
            switch (type)
            {
                case LuaTypes.LUA_TNONE: return "no value";
                case LuaTypes.LUA_TNIL: return "nil";
                case LuaTypes.LUA_TBOOLEAN: return "boolean";
                case LuaTypes.LUA_TNUMBER: return "number";
                case LuaTypes.LUA_TSTRING: return "string";
                case LuaTypes.LUA_TTABLE: return "table";
                case LuaTypes.LUA_TFUNCTION: return "function";
                default: return "userdata";
            }
        }

        internal static LuaException ArgError(IntPtr L, int index, string expected)
        {
            string got = Exists(L, index) ? TypeName(TypeOf(Value(L, index))) : "no value";
            return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", index, expected, got));
        }

        // A new empty table on top of the stack (a table's fields live in the LuaTable made from its reference).
        public static void lua_newtable(IntPtr L)
        {
            Push(L, new System.Collections.Generic.Dictionary<object, object>());
        }

        // Pops the top value into the state's registry and returns its reference (1 and up).
        public static int toluaL_ref(IntPtr L)
        {
            LuaState state = State(L);
            if (state.stack.Count == 0) throw new LuaException("toluaL_ref: the stack is empty");
            object value = state.stack[state.stack.Count - 1];
            state.stack.RemoveAt(state.stack.Count - 1);
            state.registry.Add(value);
            return state.registry.Count;
        }

        public static int lua_gettop(IntPtr L)
        {
            return State(L).stack.Count;
        }

        public static LuaTypes lua_type(IntPtr L, int index)
        {
            return Exists(L, index) ? TypeOf(Value(L, index)) : LuaTypes.LUA_TNONE;
        }

        public static int lua_isuserdata(IntPtr L, int index)
        {
            return lua_type(L, index) == LuaTypes.LUA_TUSERDATA ? 1 : 0;
        }

        /// <summary>The number at index, or 0 when it is not a number.</summary>
        public static double lua_tonumber(IntPtr L, int index)
        {
            object value = Value(L, index);
            return IsNumber(value) ? Convert.ToDouble(value) : 0d;
        }

        /// <summary>Lua truth: everything but nil and false.</summary>
        public static bool lua_toboolean(IntPtr L, int index)
        {
            object value = Value(L, index);
            return value != null && !(value is bool && !(bool)value);
        }

        public static double luaL_checknumber(IntPtr L, int index)
        {
            object value = Value(L, index);
            if (!IsNumber(value)) throw ArgError(L, index, "number");
            return Convert.ToDouble(value);
        }

        public static bool luaL_checkboolean(IntPtr L, int index)
        {
            object value = Value(L, index);
            if (!(value is bool)) throw ArgError(L, index, "boolean");
            return (bool)value;
        }

        public static void lua_pushnil(IntPtr L)
        {
            Push(L, null);
        }

        public static void lua_pushboolean(IntPtr L, bool value)
        {
            Push(L, value);
        }

        public static void lua_pushinteger(IntPtr L, long n)
        {
            Push(L, (double)n);
        }

        public static void lua_pushstring(IntPtr L, string str)
        {
            Push(L, str);
        }

        /// <summary>Raises a Lua error with the message; it does not return.</summary>
        public static int luaL_throw(IntPtr L, string message)
        {
            throw new LuaException(message);
        }

        /// <summary>Raises a C# exception as a Lua error; it does not return.</summary>
        public static int toluaL_exception(IntPtr L, Exception e, string msg = null)
        {
            LuaException luaException = e as LuaException;
            if (luaException != null && msg == null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(luaException).Throw();
            throw new LuaException(msg ?? e.Message, e);
        }
    }
}
