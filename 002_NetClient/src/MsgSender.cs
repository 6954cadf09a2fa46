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
	#endregion
}
