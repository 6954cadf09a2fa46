/// <summary>
/// Exposes LuaFramework.NetManager to Lua with Manager as its base type, binding one send method
/// plus equality and tostring metamethods. Register must run on a LuaState before scripts can call
/// SendPotocolToServer, whose callback chooses between two C# overloads by argument count and
/// runtime types.
/// </summary>
public class LuaFramework_NetManagerWrap
{
	public LuaFramework_NetManagerWrap()
	{
	}

	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(LuaFramework.NetManager), typeof(Manager), null);
		L.RegFunction("SendPotocolToServer", new LuaInterface.LuaCSFunction(LuaFramework_NetManagerWrap.SendPotocolToServer));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(LuaFramework_NetManagerWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaFramework_NetManagerWrap.Lua_ToString));
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SendPotocolToServer(System.IntPtr L)
	{
		int result;
		try
		{
			// lua_gettop counts every argument including the instance in slot 1, so 2 means one
			// payload argument and 3 means two.
			int argCount = LuaInterface.LuaDLL.lua_gettop(L);
			// CheckTypes tests without raising, so a mismatch falls through to the next branch
			// instead of failing here.
			if (argCount == 2 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(LuaFramework.NetManager), typeof(string)))
			{
				LuaFramework.NetManager netManager = (LuaFramework.NetManager)LuaInterface.ToLua.ToObject(L, 1);
				string content = LuaInterface.ToLua.ToString(L, 2);
				netManager.SendPotocolToServer(content);
				result = 0;
			}
			else if (argCount == 3 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(LuaFramework.NetManager), typeof(int), typeof(NetClient.ProtoBodyStream)))
			{
				LuaFramework.NetManager netManager = (LuaFramework.NetManager)LuaInterface.ToLua.ToObject(L, 1);
				// The opcode is read as a double and truncated to int, e.g. 5.7 becomes 5.
				int opcode = (int)LuaInterface.LuaDLL.lua_tonumber(L, 2);
				NetClient.ProtoBodyStream bodyStream = (NetClient.ProtoBodyStream)LuaInterface.ToLua.ToObject(L, 3);
				netManager.SendPotocolToServer(opcode, bodyStream);
				result = 0;
			}
			else
			{
				// Reached when no overload matches, e.g. three arguments whose third is not a
				// ProtoBodyStream.
				result = LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: LuaFramework.NetManager.SendPotocolToServer");
			}
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object lhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Unity's overloaded == is used, so a destroyed object compares equal to null.
			LuaInterface.LuaDLL.lua_pushboolean(L, lhs == rhs);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int Lua_ToString(System.IntPtr L)
	{
		// A null object yields nil; one value is always returned.
		object obj = LuaInterface.ToLua.ToObject(L, 1);
		if (obj != null)
		{
			LuaInterface.LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			LuaInterface.LuaDLL.lua_pushnil(L);
		}
		return 1;
	}
}
