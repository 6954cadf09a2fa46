/// <summary>
/// Exposes LuaFramework.LuaBehaviour to Lua by registering a class table with View as its base type
/// and binding each exposed method to a static callback. Register must run against a LuaState
/// before any script can call these names. Each callback reads the instance from stack slot 1 and
/// the remaining arguments from the following slots, forwards them to the instance method, and
/// returns how many values it pushed back to Lua. Argument count and type checks come first, and
/// any exception, including those thrown by the checks, is turned into a Lua error by
/// toluaL_exception.
/// </summary>
public class LuaFramework_LuaBehaviourWrap
{
	public LuaFramework_LuaBehaviourWrap()
	{
	}

	public static void Register(LuaInterface.LuaState L)
	{
		// Opens the class table for LuaBehaviour with View registered as its base type; every
		// RegFunction call below must come between this and EndClass.
		L.BeginClass(typeof(LuaFramework.LuaBehaviour), typeof(View), null);
		// The string is the name Lua scripts call, and it is bound to the callback given here, so
		// renaming one side without the other breaks the script call.
		L.RegFunction("OnPreOpen", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.OnPreOpen));
		L.RegFunction("OnPreClose", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.OnPreClose));
		L.RegFunction("InvokeTime", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.InvokeTime));
		L.RegFunction("AddClick", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.AddClick));
		L.RegFunction("AddSliderClick", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.AddSliderClick));
		L.RegFunction("RemoveClick", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.RemoveClick));
		L.RegFunction("ClearClick", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.ClearClick));
		L.RegFunction("SetItem", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.SetItem));
		L.RegFunction("AddLongPressEvent", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.AddLongPressEvent));
		L.RegFunction("GetVipPrivilegeDes", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetVipPrivilegeDes));
		L.RegFunction("BeginGray", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.BeginGray));
		L.RegFunction("EndGray", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.EndGray));
		L.RegFunction("GetMonthDay", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetMonthDay));
		L.RegFunction("GetActivityDays", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetActivityDays));
		L.RegFunction("StartCountDown", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.StartCountDown));
		L.RegFunction("EndCountDown", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.EndCountDown));
		L.RegFunction("TweenMoveToAction", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.TweenMoveToAction));
		// __eq and __tostring are Lua metamethod names, so these two entries hook Lua's ==
		// operator and tostring() rather than adding callable methods.
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaFramework_LuaBehaviourWrap.Lua_ToString));
		// Closes the table opened by BeginClass.
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks the method as a native callback so it can be handed to the Lua runtime
	/// on ahead-of-time compiled platforms.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnPreOpen(System.IntPtr L)
	{
		int result;
		try
		{
			// Exactly one argument, the instance, is accepted; a dot call that omits self, or any
			// extra argument, fails here and is turned into a Lua error by the catch.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			luaBehaviour.OnPreOpen();
			// Zero tells Lua that no values were returned.
			result = 0;
		}
		catch (System.Exception e)
		{
			// Converts the C# exception into a Lua error and hands back whatever count that call
			// returns.
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnPreClose(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			luaBehaviour.OnPreClose();
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int InvokeTime(System.IntPtr L)
	{
		int result;
		try
		{
			// Four slots: instance, two strings, then a number; the two strings are forwarded in
			// the same order they appear in Lua.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			string name = LuaInterface.ToLua.CheckString(L, 2);
			string fname = LuaInterface.ToLua.CheckString(L, 3);
			// luaL_checknumber yields a double, which is narrowed to float here, so very precise
			// values lose digits.
			float time = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
			luaBehaviour.InvokeTime(name, fname, time);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int AddClick(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			// Slot 2 must be a GameObject; any other Unity object or plain value fails the type
			// check.
			UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			// The Lua function in slot 3 is wrapped as a LuaFunction reference and handed to the
			// instance.
			LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			luaBehaviour.AddClick(go, func);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int AddSliderClick(System.IntPtr L)
	{
		int result;
		try
		{
			// Same three-slot shape as AddClick: instance, GameObject, Lua function.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			luaBehaviour.AddSliderClick(go, func);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int RemoveClick(System.IntPtr L)
	{
		int result;
		try
		{
			// Only the instance and the GameObject are needed; no function is passed to remove.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			luaBehaviour.RemoveClick(go);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ClearClick(System.IntPtr L)
	{
		int result;
		try
		{
			// Takes the instance alone, with no target GameObject.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			luaBehaviour.ClearClick();
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetItem(System.IntPtr L)
	{
		int result;
		try
		{
			// Six slots in fixed order: instance, GameObject, numeric id, then three strings
			// forwarded in the same order.
			LuaInterface.ToLua.CheckArgsCount(L, 6);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			// The double from Lua is cast to int, which drops the fraction, e.g. 12.7 becomes 12
			// and -1.5 becomes -1.
			int id = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			string name = LuaInterface.ToLua.CheckString(L, 4);
			string icon = LuaInterface.ToLua.CheckString(L, 5);
			string bg = LuaInterface.ToLua.CheckString(L, 6);
			luaBehaviour.SetItem(go, id, name, icon, bg);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int AddLongPressEvent(System.IntPtr L)
	{
		int result;
		try
		{
			// Six slots; the functions in slots 4 and 5 are forwarded in that order, so swapping
			// them in Lua swaps the roles they are given.
			LuaInterface.ToLua.CheckArgsCount(L, 6);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			// The interval arrives as a double and is narrowed to float.
			float interval = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 4);
			LuaInterface.LuaFunction func2 = LuaInterface.ToLua.CheckLuaFunction(L, 5);
			// Slot 6 is truncated to int like the other integer arguments.
			int num = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 6);
			luaBehaviour.AddLongPressEvent(go, interval, func, func2, num);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetVipPrivilegeDes(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			// Both the type and the level are truncated to int before the lookup, e.g. a level of
			// 3.9 is passed as 3.
			int vip_type = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			int level = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			string vipPrivilegeDes = luaBehaviour.GetVipPrivilegeDes(vip_type, level);
			// The returned string is pushed onto the stack and 1 is returned, so Lua receives it
			// as the call's single result.
			LuaInterface.LuaDLL.lua_pushstring(L, vipPrivilegeDes);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int BeginGray(System.IntPtr L)
	{
		int result;
		try
		{
			// Two slots, instance and GameObject; EndGray below reads the same two slots.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			UnityEngine.GameObject Go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			luaBehaviour.BeginGray(Go);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int EndGray(System.IntPtr L)
	{
		int result;
		try
		{
			// Same two-slot shape as BeginGray.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			UnityEngine.GameObject Go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			luaBehaviour.EndGray(Go);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetMonthDay(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			// Year and month are each truncated to int; the result comes back to Lua as a string,
			// not a number.
			int year = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			int month = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			string monthDay = luaBehaviour.GetMonthDay(year, month);
			LuaInterface.LuaDLL.lua_pushstring(L, monthDay);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetActivityDays(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			// Both times are truncated to int, so values outside the int range cannot be carried
			// through this cast.
			int start_time = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			int end_time = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			int activityDays = luaBehaviour.GetActivityDays(start_time, end_time);
			// The day count is pushed as a Lua integer and returned as one value.
			LuaInterface.LuaDLL.lua_pushinteger(L, activityDays);
			result = 1;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int StartCountDown(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			// The duration arrives as a double and is narrowed to float before being passed with
			// the GameObject and callback.
			float time = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 4);
			luaBehaviour.StartCountDown(go, time, func);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int EndCountDown(System.IntPtr L)
	{
		int result;
		try
		{
			// Takes only the GameObject whose countdown is addressed, with no callback.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			UnityEngine.GameObject go = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			luaBehaviour.EndCountDown(go);
			result = 0;
		}
		catch (System.Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int TweenMoveToAction(System.IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaBehaviour));
			UnityEngine.GameObject fromGo = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			UnityEngine.GameObject toGo = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 3, typeof(UnityEngine.GameObject));
			// Slot 4 is read as a number and passed as a float despite its local name, so
			// fractional values reach the method intact.
			float type = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
			luaBehaviour.TweenMoveToAction(fromGo, toGo, type);
			result = 0;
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
			// ToObject does no type check; a value that is not a UnityEngine.Object makes the cast
			// throw, and the catch turns that into a Lua error.
			UnityEngine.Object lhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Uses UnityEngine.Object's overloaded ==, under which a destroyed object compares
			// equal to null, rather than plain reference equality.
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
		// Unlike the other callbacks this has no try/catch; a null object pushes nil, and 1 is
		// always returned since exactly one value is pushed in either branch.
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
