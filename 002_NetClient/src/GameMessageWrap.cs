/*
 * Exposes the static GameMessage class to Lua as a static library named "GameMessage". Register
 * binds each Lua name to a callback that reads and checks arguments on the Lua stack, calls the
 * matching GameMessage member, and pushes any result. Static properties become getter and setter
 * pairs. Events become a getter that pushes an EventObject tagged with the event's name, plus a
 * setter that applies an add or remove carried by an EventObject. Three handler constructors let
 * Lua wrap a function as a typed C# delegate. Register must run on the LuaState before any script
 * touches GameMessage.
 */
using System;
using LuaInterface;

public class GameMessageWrap
{
	/// <summary>
	/// Registers every binding on the given state. Lua code then calls these as
	/// GameMessage.Name(...), and reads or assigns them as GameMessage.Name.
	/// </summary>
	public static void Register(LuaState L)
	{
		// Each RegFunction and RegVar call up to EndStaticLibs lands in the GameMessage library
		// table, so new bindings must be added inside this bracket.
		L.BeginStaticLibs("GameMessage");
		L.RegFunction("GetLang", GetLang);
		L.RegFunction("ItemDropMessage", ItemDropMessage);
		L.RegFunction("TipsMessage", TipsMessage);
		L.RegFunction("KillTipsMessage", KillTipsMessage);
		L.RegFunction("NotifyMessage", NotifyMessage);
		L.RegFunction("ConfirmCancelBox", ConfirmCancelBox);
		L.RegFunction("CostConfirmCancelBox", CostConfirmCancelBox);
		L.RegFunction("NetConfirmCancelBox", NetConfirmCancelBox);
		L.RegFunction("DownloadConfirmCancelBox", DownloadConfirmCancelBox);
		L.RegFunction("CloseDownloadConfirmCancelBox", CloseDownloadConfirmCancelBox);
		L.RegFunction("ShowNameError", ShowNameError);
		L.RegFunction("ShowPasswordError", ShowPasswordError);
		L.RegFunction("OpenPressTips", OpenPressTips);
		L.RegFunction("ClosePressTips", ClosePressTips);
		L.RegFunction("OpenEquipToolTip", OpenEquipToolTip);
		L.RegFunction("CloseEquipToolTip", CloseEquipToolTip);
		L.RegFunction("OpenStarSoulToolTip", OpenStarSoulToolTip);
		L.RegFunction("CloseStarSoulToolTip", CloseStarSoulToolTip);
		L.RegFunction("OpenHeroToolTip", OpenHeroToolTip);
		L.RegFunction("CloseHeroToolTip", CloseHeroToolTip);
		L.RegFunction("CurrencyRecoverTips", CurrencyRecoverTips);
		L.RegFunction("CloseCurrencyRecoverTips", CloseCurrencyRecoverTips);
		L.RegFunction("CombatPowerChangeNotify", CombatPowerChangeNotify);
		L.RegFunction("GetConditionString", GetConditionString);
		L.RegFunction("OpenGeneralRuleWin", OpenGeneralRuleWin);
		// Each RegVar pairs a getter with a setter: a Lua read of the name runs the first, and an
		// assignment runs the second.
		L.RegVar("PressMousePosition", get_PressMousePosition, set_PressMousePosition);
		L.RegVar("PressItemId", get_PressItemId, set_PressItemId);
		// Events are registered as variables rather than functions so that Lua can only subscribe
		// or unsubscribe through the setter; Lua never reads the C# delegate list directly.
		L.RegVar("GeneralTipEvent", get_GeneralTipEvent, set_GeneralTipEvent);
		L.RegVar("GeneralKillTipEvent", get_GeneralKillTipEvent, set_GeneralKillTipEvent);
		L.RegVar("CombatPowerChangeEvent", get_CombatPowerChangeEvent, set_CombatPowerChangeEvent);
		// These names build typed delegates from Lua functions. They share names with
		// GameMessage's nested handler types, so Lua writes GameMessage.TipsHandler(f).
		L.RegFunction("CombatPowerHandler", GameMessage_CombatPowerHandler);
		L.RegFunction("KillTipsHandler", GameMessage_KillTipsHandler);
		L.RegFunction("TipsHandler", GameMessage_TipsHandler);
		L.EndStaticLibs();
	}

	/// <summary>
	/// The attribute lets native Lua code call this static method on AOT platforms. Every callback
	/// here returns the number of values it pushed as Lua results.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetLang(IntPtr L)
	{
		try
		{
			// lua_gettop gives the argument count, which picks between the two GetLang overloads.
			int count = LuaDLL.lua_gettop(L);

			// A single string argument selects the plain key lookup.
			if (count == 1 && TypeChecker.CheckTypes<string>(L, 1))
			{
				string key = ToLua.ToString(L, 1);
				string o = GameMessage.GetLang(key);
				LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			else if (TypeChecker.CheckTypes<string>(L, 1) && TypeChecker.CheckParamsType(L, typeof(object), 2, count - 1))
			{
				string key = ToLua.ToString(L, 1);
				object[] param = ToLua.ToParamsObject(L, 2, count - 1);
				string o = GameMessage.GetLang(key, param);
				LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			else
			{
				// Any other shape, such as a non-string key, raises a Lua error that names the
				// method.
				return LuaDLL.luaL_throw(L, "invalid arguments to method: GameMessage.GetLang");
			}
		}
		catch(Exception e)
		{
			// Turns the C# exception into a Lua error, so the failure surfaces in the calling
			// script instead of unwinding through native Lua frames.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ItemDropMessage(IntPtr L)
	{
		try
		{
			// CheckArgsCount raises unless exactly three arguments were passed.
			ToLua.CheckArgsCount(L, 3);
			ItemStack _ItemStack = (ItemStack)ToLua.CheckObject(L, 1, typeof(ItemStack));
			// Reads slot 2 as a Unity Vector3 through tolua's Vector3 conversion.
			UnityEngine.Vector3 position = ToLua.ToVector3(L, 2);
			// Slot 3 must be a Unity Camera; CheckUnityObject raises for any other type.
			UnityEngine.Camera _Camera = (UnityEngine.Camera)ToLua.CheckUnityObject(L, 3, typeof(UnityEngine.Camera));
			GameMessage.ItemDropMessage(_ItemStack, position, _Camera);
			// Returns 0 because nothing is pushed back to Lua.
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int TipsMessage(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			string text = ToLua.CheckString(L, 1);
			// luaL_checknumber raises if the slot isn't a number. The resulting double is narrowed
			// to float for both timing values.
			float duration = (float)LuaDLL.luaL_checknumber(L, 2);
			float fadeout = (float)LuaDLL.luaL_checknumber(L, 3);
			GameMessage.TipsMessage(text, duration, fadeout);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int KillTipsMessage(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			// luaL_checkboolean requires an actual boolean in slot 1.
			bool isReachKill = LuaDLL.luaL_checkboolean(L, 1);
			string name1 = ToLua.CheckString(L, 2);
			string name2 = ToLua.CheckString(L, 3);
			GameMessage.KillTipsMessage(isReachKill, name1, name2);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int NotifyMessage(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 4);
			string type = ToLua.CheckString(L, 1);
			UnityEngine.Vector3 position = ToLua.ToVector3(L, 2);
			// The Lua number is cast to int, which truncates toward zero: 1.9 becomes 1 and -0.5
			// becomes 0.
			int isWideScreen = (int)LuaDLL.luaL_checknumber(L, 3);
			UnityEngine.Camera _Camera = (UnityEngine.Camera)ToLua.CheckUnityObject(L, 4, typeof(UnityEngine.Camera));
			GameMessage.NotifyMessage(type, position, isWideScreen, _Camera);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ConfirmCancelBox(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Two overloads take seven arguments, so the types of slots 4 and 5 decide between
			// them. This branch is tested first, so arguments that match LuaFunction take the
			// LuaFunction overload and never reach the Action branch.
			if (count == 7 && TypeChecker.CheckTypes<string, string, string, LuaFunction, LuaFunction, string, bool>(L, 1))
			{
				string content = ToLua.ToString(L, 1);
				string cancelText = ToLua.ToString(L, 2);
				string ensureText = ToLua.ToString(L, 3);
				LuaFunction leftButtonFun = ToLua.ToLuaFunction(L, 4);
				LuaFunction rightButtonFun = ToLua.ToLuaFunction(L, 5);
				string glodText = ToLua.ToString(L, 6);
				// lua_toboolean reads slot 7 as a plain truth value; TypeChecker has already
				// required a boolean here.
				bool bCloseCheck = LuaDLL.lua_toboolean(L, 7);
				GameMessage.ConfirmCancelBox(content, cancelText, ensureText, leftButtonFun, rightButtonFun, glodText, bCloseCheck);
				return 0;
			}
			else if (count == 7 && TypeChecker.CheckTypes<string, string, string, Action, Action, string, bool>(L, 1))
			{
				string content = ToLua.ToString(L, 1);
				string cancelText = ToLua.ToString(L, 2);
				string ensureText = ToLua.ToString(L, 3);
				Action leftButtonFun = null;
				LuaTypes funType4 = LuaDLL.lua_type(L, 4);

				// TypeChecker already vetted the slot, so an unchecked ToObject is enough for a
				// non-function value. A Lua function instead goes through DelegateFactory to
				// become an Action.
				if (funType4 != LuaTypes.LUA_TFUNCTION)
				{
					leftButtonFun = (Action)ToLua.ToObject(L, 4);
				}
				else
				{
					LuaFunction func = ToLua.ToLuaFunction(L, 4);
					leftButtonFun = DelegateFactory.CreateDelegate(typeof(Action), func) as Action;
				}

				// Slot 5 gets the same conversion as slot 4, independently, so one callback can be
				// a Lua function while the other is a C# Action.
				Action rightButtonFun = null;
				LuaTypes funType5 = LuaDLL.lua_type(L, 5);

				if (funType5 != LuaTypes.LUA_TFUNCTION)
				{
					rightButtonFun = (Action)ToLua.ToObject(L, 5);
				}
				else
				{
					LuaFunction func = ToLua.ToLuaFunction(L, 5);
					rightButtonFun = DelegateFactory.CreateDelegate(typeof(Action), func) as Action;
				}

				string glodText = ToLua.ToString(L, 6);
				bool bCloseCheck = LuaDLL.lua_toboolean(L, 7);
				GameMessage.ConfirmCancelBox(content, cancelText, ensureText, leftButtonFun, rightButtonFun, glodText, bCloseCheck);
				return 0;
			}
			else
			{
				// Any other argument count or type mix is rejected with a Lua error.
				return LuaDLL.luaL_throw(L, "invalid arguments to method: GameMessage.ConfirmCancelBox");
			}
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CostConfirmCancelBox(IntPtr L)
	{
		try
		{
			// The call must have exactly five arguments: text, two callbacks and two int lists.
			ToLua.CheckArgsCount(L, 5);
			string text = ToLua.CheckString(L, 1);
			Action leftButtonFun = null;
			LuaTypes funType2 = LuaDLL.lua_type(L, 2);

			// A non-function callback must already be a C# Action, or CheckObject raises. A Lua
			// function is wrapped as an Action by DelegateFactory.
			if (funType2 != LuaTypes.LUA_TFUNCTION)
			{
				leftButtonFun = (Action)ToLua.CheckObject(L, 2, typeof(Action));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 2);
				leftButtonFun = DelegateFactory.CreateDelegate(typeof(Action), func) as Action;
			}

			Action rightButtonFun = null;
			LuaTypes funType3 = LuaDLL.lua_type(L, 3);

			if (funType3 != LuaTypes.LUA_TFUNCTION)
			{
				rightButtonFun = (Action)ToLua.CheckObject(L, 3, typeof(Action));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				rightButtonFun = DelegateFactory.CreateDelegate(typeof(Action), func) as Action;
			}

			// Both lists must be List<int> objects already; CheckObject raises for any other
			// value.
			System.Collections.Generic.List<int> leftArray = (System.Collections.Generic.List<int>)ToLua.CheckObject(L, 4, typeof(System.Collections.Generic.List<int>));
			System.Collections.Generic.List<int> rightArray = (System.Collections.Generic.List<int>)ToLua.CheckObject(L, 5, typeof(System.Collections.Generic.List<int>));
			GameMessage.CostConfirmCancelBox(text, leftButtonFun, rightButtonFun, leftArray, rightArray);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int NetConfirmCancelBox(IntPtr L)
	{
		try
		{
			// Exactly six arguments are required, and the three text arguments must be strings.
			ToLua.CheckArgsCount(L, 6);
			string content = ToLua.CheckString(L, 1);
			string cancelText = ToLua.CheckString(L, 2);
			string ensureText = ToLua.CheckString(L, 3);
			Action leftButtonFun = null;
			LuaTypes funType4 = LuaDLL.lua_type(L, 4);

			// Each callback is either an existing Action or a Lua function wrapped into one, as in
			// CostConfirmCancelBox.
			if (funType4 != LuaTypes.LUA_TFUNCTION)
			{
				leftButtonFun = (Action)ToLua.CheckObject(L, 4, typeof(Action));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 4);
				leftButtonFun = DelegateFactory.CreateDelegate(typeof(Action), func) as Action;
			}

			Action rightButtonFun = null;
			LuaTypes funType5 = LuaDLL.lua_type(L, 5);

			if (funType5 != LuaTypes.LUA_TFUNCTION)
			{
				rightButtonFun = (Action)ToLua.CheckObject(L, 5, typeof(Action));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 5);
				rightButtonFun = DelegateFactory.CreateDelegate(typeof(Action), func) as Action;
			}

			// Slot 6 goes through CheckString too, unlike ConfirmCancelBox, which reads its
			// seventh slot as a boolean.
			string glodText = ToLua.CheckString(L, 6);
			GameMessage.NetConfirmCancelBox(content, cancelText, ensureText, leftButtonFun, rightButtonFun, glodText);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int DownloadConfirmCancelBox(IntPtr L)
	{
		try
		{
			// Takes the same six-argument shape and conversions as NetConfirmCancelBox, but
			// forwards to the download variant.
			ToLua.CheckArgsCount(L, 6);
			string content = ToLua.CheckString(L, 1);
			string cancelText = ToLua.CheckString(L, 2);
			string ensureText = ToLua.CheckString(L, 3);
			// The left callback comes from slot 4: an Action as-is, or a Lua function wrapped by
			// DelegateFactory.
			Action leftButtonFun = null;
			LuaTypes funType4 = LuaDLL.lua_type(L, 4);

			if (funType4 != LuaTypes.LUA_TFUNCTION)
			{
				leftButtonFun = (Action)ToLua.CheckObject(L, 4, typeof(Action));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 4);
				leftButtonFun = DelegateFactory.CreateDelegate(typeof(Action), func) as Action;
			}

			// The right callback in slot 5 is converted the same way.
			Action rightButtonFun = null;
			LuaTypes funType5 = LuaDLL.lua_type(L, 5);

			if (funType5 != LuaTypes.LUA_TFUNCTION)
			{
				rightButtonFun = (Action)ToLua.CheckObject(L, 5, typeof(Action));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 5);
				rightButtonFun = DelegateFactory.CreateDelegate(typeof(Action), func) as Action;
			}

			string glodText = ToLua.CheckString(L, 6);
			GameMessage.DownloadConfirmCancelBox(content, cancelText, ensureText, leftButtonFun, rightButtonFun, glodText);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CloseDownloadConfirmCancelBox(IntPtr L)
	{
		try
		{
			// Zero arguments are required; passing any extra value raises an error instead of
			// being ignored.
			ToLua.CheckArgsCount(L, 0);
			GameMessage.CloseDownloadConfirmCancelBox();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowNameError(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Slot 1 must hold a NameErrorType value; CheckObject raises otherwise.
			NameErrorType nameErrorType = (NameErrorType)ToLua.CheckObject(L, 1, typeof(NameErrorType));
			string o = GameMessage.ShowNameError(nameErrorType);
			// The string GameMessage returns is pushed as the single Lua result.
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowPasswordError(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Slot 1 must hold a PassWordErrorType value; the returned string becomes the single
			// result.
			PassWordErrorType PswErrorType = (PassWordErrorType)ToLua.CheckObject(L, 1, typeof(PassWordErrorType));
			string o = GameMessage.ShowPasswordError(PswErrorType);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenPressTips(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The number is cast to int, which truncates any fraction.
			int tipid = (int)LuaDLL.luaL_checknumber(L, 1);
			GameMessage.OpenPressTips(tipid);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ClosePressTips(IntPtr L)
	{
		try
		{
			// Takes no arguments and pushes no result.
			ToLua.CheckArgsCount(L, 0);
			GameMessage.ClosePressTips();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenEquipToolTip(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The item id is truncated to int before the call.
			int itemId = (int)LuaDLL.luaL_checknumber(L, 1);
			GameMessage.OpenEquipToolTip(itemId);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CloseEquipToolTip(IntPtr L)
	{
		try
		{
			// Takes no arguments.
			ToLua.CheckArgsCount(L, 0);
			GameMessage.CloseEquipToolTip();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenStarSoulToolTip(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The item id is truncated to int before the call.
			int itemId = (int)LuaDLL.luaL_checknumber(L, 1);
			GameMessage.OpenStarSoulToolTip(itemId);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CloseStarSoulToolTip(IntPtr L)
	{
		try
		{
			// Takes no arguments.
			ToLua.CheckArgsCount(L, 0);
			GameMessage.CloseStarSoulToolTip();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenHeroToolTip(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The hero id is truncated to int before the call.
			int heroId = (int)LuaDLL.luaL_checknumber(L, 1);
			GameMessage.OpenHeroToolTip(heroId);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CloseHeroToolTip(IntPtr L)
	{
		try
		{
			// Takes no arguments.
			ToLua.CheckArgsCount(L, 0);
			GameMessage.CloseHeroToolTip();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CurrencyRecoverTips(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// Slot 1 must be a Good and slot 2 a PointerEventData; CheckObject raises on a
			// mismatch.
			Good good = (Good)ToLua.CheckObject(L, 1, typeof(Good));
			UnityEngine.EventSystems.PointerEventData _PointerEventData = (UnityEngine.EventSystems.PointerEventData)ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));
			GameMessage.CurrencyRecoverTips(good, _PointerEventData);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CloseCurrencyRecoverTips(IntPtr L)
	{
		try
		{
			// Takes no arguments.
			ToLua.CheckArgsCount(L, 0);
			GameMessage.CloseCurrencyRecoverTips();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CombatPowerChangeNotify(IntPtr L)
	{
		try
		{
			// The argument count alone separates the two overloads before any type checks run.
			int count = LuaDLL.lua_gettop(L);

			// Three arguments select the overload without a position, for example (100, 120,
			// true).
			if (count == 3 && TypeChecker.CheckTypes<int, int, bool>(L, 1))
			{
				// lua_tonumber is cast to int, which truncates any fraction.
				int currentCombatPower = (int)LuaDLL.lua_tonumber(L, 1);
				int newCombatPower = (int)LuaDLL.lua_tonumber(L, 2);
				bool isIn = LuaDLL.lua_toboolean(L, 3);
				GameMessage.CombatPowerChangeNotify(currentCombatPower, newCombatPower, isIn);
				return 0;
			}
			else if (count == 4 && TypeChecker.CheckTypes<int, int, UnityEngine.Vector3, bool>(L, 1))
			{
				int currentCombatPower = (int)LuaDLL.lua_tonumber(L, 1);
				int newCombatPower = (int)LuaDLL.lua_tonumber(L, 2);
				UnityEngine.Vector3 position = ToLua.ToVector3(L, 3);
				bool isIn = LuaDLL.lua_toboolean(L, 4);
				GameMessage.CombatPowerChangeNotify(currentCombatPower, newCombatPower, position, isIn);
				return 0;
			}
			else
			{
				// Other counts or types raise a Lua error.
				return LuaDLL.luaL_throw(L, "invalid arguments to method: GameMessage.CombatPowerChangeNotify");
			}
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetConditionString(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// Slot 1 must hold a StageStarRatingType and slot 2 a string; the resulting text is
			// pushed as the only result.
			StageStarRatingType nConditionType = (StageStarRatingType)ToLua.CheckObject(L, 1, typeof(StageStarRatingType));
			string sValue = ToLua.CheckString(L, 2);
			string o = GameMessage.GetConditionString(nConditionType, sValue);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OpenGeneralRuleWin(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// The id is truncated to int before the call.
			int wordId = (int)LuaDLL.luaL_checknumber(L, 1);
			GameMessage.OpenGeneralRuleWin(wordId);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_PressMousePosition(IntPtr L)
	{
		try
		{
			// Pushes the current Vector3 through tolua's Vector3 conversion.
			ToLua.Push(L, GameMessage.PressMousePosition);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_PressItemId(IntPtr L)
	{
		try
		{
			// Pushes the ReactiveProperty object itself rather than its current int, so Lua works
			// on the same instance that GameMessage holds.
			ToLua.PushObject(L, GameMessage.PressItemId);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_GeneralTipEvent(IntPtr L)
	{
		// Each read creates a fresh EventObject that carries only the event's name and no
		// handlers. This getter has no try block, unlike the others.
		ToLua.Push(L, new EventObject("GameMessage.GeneralTipEvent"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_GeneralKillTipEvent(IntPtr L)
	{
		// Works like the GeneralTipEvent getter: a fresh EventObject naming the event.
		ToLua.Push(L, new EventObject("GameMessage.GeneralKillTipEvent"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_CombatPowerChangeEvent(IntPtr L)
	{
		// Works like the GeneralTipEvent getter: a fresh EventObject naming the event.
		ToLua.Push(L, new EventObject("GameMessage.CombatPowerChangeEvent"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_PressMousePosition(IntPtr L)
	{
		try
		{
			// The new value is read from slot 2; slot 1 isn't read.
			UnityEngine.Vector3 PressMousePosition = ToLua.ToVector3(L, 2);
			GameMessage.PressMousePosition = PressMousePosition;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_PressItemId(IntPtr L)
	{
		try
		{
			// Replaces the whole ReactiveProperty held by GameMessage rather than setting its
			// Value. Slot 2 must hold a ReactiveProperty<int>.
			UniRx.ReactiveProperty<int> PressItemId = (UniRx.ReactiveProperty<int>)ToLua.CheckObject(L, 2, typeof(UniRx.ReactiveProperty<int>));
			GameMessage.PressItemId = PressItemId;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_GeneralTipEvent(IntPtr L)
	{
		try
		{
			EventObject eventObj = null;

			// Only userdata is accepted here, so assigning a plain Lua function or other value to
			// the event raises the error below.
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObj = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				return LuaDLL.luaL_throw(L, "The event 'GameMessage.GeneralTipEvent' can only appear on the left hand side of += or -= when used outside of the type 'GameMessage'");
			}

			// Add wraps the carried Lua function in a new TipsHandler and subscribes it, so the
			// delegate keeps that function alive.
			if (eventObj.op == EventOp.Add)
			{
				GameMessage.TipsHandler ev = (GameMessage.TipsHandler)DelegateFactory.CreateDelegate(typeof(GameMessage.TipsHandler), eventObj.func);
				GameMessage.GeneralTipEvent += ev;
			}
			else if (eventObj.op == EventOp.Sub)
			{
				// For removal, the event's current delegate is fetched from GameMessage through
				// LuaMisc.GetEventHandler. Its invocation list is then searched in subscription
				// order.
				GameMessage.TipsHandler ev = (GameMessage.TipsHandler)LuaMisc.GetEventHandler(null, typeof(GameMessage), "GeneralTipEvent");
				Delegate[] ds = ev.GetInvocationList();
				LuaState state = LuaState.Get(L);

				for (int i = 0; i < ds.Length; i++)
				{
					ev = (GameMessage.TipsHandler)ds[i];
					LuaDelegate ld = ev.Target as LuaDelegate;

					// A match is a delegate whose target is a LuaDelegate holding a function
					// equal, by ==, to the one carried by the EventObject. Delegates without a
					// LuaDelegate target are skipped.
					if (ld != null && ld.func == eventObj.func)
					{
						GameMessage.GeneralTipEvent -= ev;
						// The removed delegate's function is queued for release instead of being
						// disposed immediately.
						state.DelayDispose(ld.func);
						// Only the first match is removed, so a function added twice needs two
						// removals.
						break;
					}
				}

				// Releases the function that was carried only for the lookup, whether or not a
				// match was found.
				eventObj.func.Dispose();
			}

			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_GeneralKillTipEvent(IntPtr L)
	{
		try
		{
			EventObject eventObj = null;

			// Accepts only userdata, as the GeneralTipEvent setter does; anything else raises.
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObj = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				return LuaDLL.luaL_throw(L, "The event 'GameMessage.GeneralKillTipEvent' can only appear on the left hand side of += or -= when used outside of the type 'GameMessage'");
			}

			// Add wraps the function as a KillTipsHandler and subscribes it.
			if (eventObj.op == EventOp.Add)
			{
				GameMessage.KillTipsHandler ev = (GameMessage.KillTipsHandler)DelegateFactory.CreateDelegate(typeof(GameMessage.KillTipsHandler), eventObj.func);
				GameMessage.GeneralKillTipEvent += ev;
			}
			else if (eventObj.op == EventOp.Sub)
			{
				// Remove searches the current invocation list and drops the first entry whose
				// LuaDelegate wraps the carried function.
				GameMessage.KillTipsHandler ev = (GameMessage.KillTipsHandler)LuaMisc.GetEventHandler(null, typeof(GameMessage), "GeneralKillTipEvent");
				Delegate[] ds = ev.GetInvocationList();
				LuaState state = LuaState.Get(L);

				for (int i = 0; i < ds.Length; i++)
				{
					ev = (GameMessage.KillTipsHandler)ds[i];
					LuaDelegate ld = ev.Target as LuaDelegate;

					if (ld != null && ld.func == eventObj.func)
					{
						GameMessage.GeneralKillTipEvent -= ev;
						state.DelayDispose(ld.func);
						break;
					}
				}

				// The lookup function is released after the search.
				eventObj.func.Dispose();
			}

			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_CombatPowerChangeEvent(IntPtr L)
	{
		try
		{
			EventObject eventObj = null;

			// Accepts only userdata, as the other event setters do.
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObj = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				return LuaDLL.luaL_throw(L, "The event 'GameMessage.CombatPowerChangeEvent' can only appear on the left hand side of += or -= when used outside of the type 'GameMessage'");
			}

			// Add wraps the function as a CombatPowerHandler and subscribes it.
			if (eventObj.op == EventOp.Add)
			{
				GameMessage.CombatPowerHandler ev = (GameMessage.CombatPowerHandler)DelegateFactory.CreateDelegate(typeof(GameMessage.CombatPowerHandler), eventObj.func);
				GameMessage.CombatPowerChangeEvent += ev;
			}
			else if (eventObj.op == EventOp.Sub)
			{
				// Remove drops the first subscribed delegate whose LuaDelegate wraps the carried
				// function, then queues that function for release.
				GameMessage.CombatPowerHandler ev = (GameMessage.CombatPowerHandler)LuaMisc.GetEventHandler(null, typeof(GameMessage), "CombatPowerChangeEvent");
				Delegate[] ds = ev.GetInvocationList();
				LuaState state = LuaState.Get(L);

				for (int i = 0; i < ds.Length; i++)
				{
					ev = (GameMessage.CombatPowerHandler)ds[i];
					LuaDelegate ld = ev.Target as LuaDelegate;

					if (ld != null && ld.func == eventObj.func)
					{
						GameMessage.CombatPowerChangeEvent -= ev;
						state.DelayDispose(ld.func);
						break;
					}
				}

				// The function carried for the lookup is released either way.
				eventObj.func.Dispose();
			}

			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameMessage_CombatPowerHandler(IntPtr L)
	{
		try
		{
			// CheckLuaFunction raises unless slot 1 is a Lua function.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate dele = DelegateFactory.CreateDelegate(typeof(GameMessage.CombatPowerHandler), func);
			// Pushes the typed delegate back to Lua, so scripts can pass it where C# expects a
			// CombatPowerHandler.
			ToLua.Push(L, dele);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameMessage_KillTipsHandler(IntPtr L)
	{
		try
		{
			// Slot 1 must be a Lua function; it is wrapped as a KillTipsHandler and pushed back.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate dele = DelegateFactory.CreateDelegate(typeof(GameMessage.KillTipsHandler), func);
			ToLua.Push(L, dele);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GameMessage_TipsHandler(IntPtr L)
	{
		try
		{
			// Slot 1 must be a Lua function; it is wrapped as a TipsHandler and pushed as the
			// single result.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate dele = DelegateFactory.CreateDelegate(typeof(GameMessage.TipsHandler), func);
			ToLua.Push(L, dele);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
