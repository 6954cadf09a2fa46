/*
 * Static wrappers that route sends, registrations and removals keyed by WinMsgType to the matching
 * BaseMsgManager methods of the WinMsg singleton.
 */
using UnityEngine;

public class WinMsg : BaseMsgManager<WinMsgType, WinMsg>
{
	#region Msg method
	public static void SendMsg(WinMsgType _type, params object[] _objs)
	{
		Singleton<WinMsg>.Instance.BaseSendMsg(_type, _objs);
	}
	
	public static void RegisterMsg(WinMsgType _type, BroadcastCallBack _callback)
	{
		Singleton<WinMsg>.Instance.BaseRegisterMsg(_type, _callback);
	}
	
	public static void UnregisterMsg(WinMsgType _type, BroadcastCallBack _callback)
	{
		Singleton<WinMsg>.Instance.BaseUnregisterMsg(_type, _callback);
	}
	#endregion
}
