using UnityEngine;

/// <summary>
/// Static front for the MsgSender singleton. Messages keyed by SendType stay apart from other
/// channels.
/// </summary>
public class MsgSender : BaseMsgManager<SendType, MsgSender>
{
	#region Msg method
	public static void SendMsg(SendType _type, params object[] _objs)
	{
		Singleton<MsgSender>.Instance.BaseSendMsg(_type, _objs);
	}
	
	public static void RegisterMsg(SendType _type, BroadcastCallBack _callback)
	{
		Singleton<MsgSender>.Instance.BaseRegisterMsg(_type, _callback);
	}
	
	public static void UnregisterMsg(SendType _type, BroadcastCallBack _callback)
	{
		Singleton<MsgSender>.Instance.BaseUnregisterMsg(_type, _callback);
	}

	/// <summary>
	/// Tells the Lua guide (the GameGuide module, which runs the guide steps) that a client event
	/// happened that a guide step may wait for, with its argument (for WinOpen, the window's name).
	/// </summary>
	public static void ClientMsgCallBackHandler(GuideConditionType _type, object _arg)
	{
		LuaFramework.Util.CallMethod("GameGuide", "ClientMsgCallBackHandler", (int)_type, _arg);
	}
	#endregion
}
