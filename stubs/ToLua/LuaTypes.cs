// Stand-in for ToLua's small types (namespace LuaInterface; the ToLua library is not in the project):
// the C# function signature Lua calls, the attributes its code generator reads, Lua's type tags, its
// exception, and the event helper objects of generated wraps.
using System;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr luaState);

    /// <summary>Marks a static method as callable from native code (needed on AOT platforms).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }

    /// <summary>Keeps a member out of the generated Lua bindings.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class NoToLuaAttribute : Attribute
    {
    }

    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8
    }

    /// <summary>A Lua error, raised to the caller of the Lua-side call.</summary>
    public class LuaException : Exception
    {
        public LuaException(string msg, Exception e = null, int skip = 1) : base(msg, e)
        {
        }
    }

    public enum EventOp
    {
        None,
        Add,
        Sub
    }

    /// <summary>What a wrap's event getter hands to Lua; Lua's += or -= fills in op and func.</summary>
    public class EventObject
    {
        public EventOp op = EventOp.None;
        public LuaFunction func = null;
        public string name = string.Empty;

        public EventObject(string name)
        {
            this.name = name;
        }

        public static EventObject operator +(EventObject a, LuaFunction b)
        {
            a.op = EventOp.Add;
            a.func = b;
            return a;
        }

        public static EventObject operator -(EventObject a, LuaFunction b)
        {
            a.op = EventOp.Sub;
            a.func = b;
            return a;
        }
    }

    /// <summary>ToLua's log switch: whether the Lua side's log lines are written (no Lua runs here).</summary>
    public static class Debugger
    {
        public static bool useLog = true;
    }
}

// ToLua declares LuaConst in the global namespace (StartUpCommand names it without a using of LuaInterface).
/// <summary>Where ToLua looks for the Lua scripts.</summary>
public static class LuaConst
{
    /// <summary>The platform folder of the script bundles; this program runs as a Linux standalone.</summary>
    public static string osDir = "Linux";
    public static string luaResDir = UnityEngine.Application.persistentDataPath + "/Lua";
}
