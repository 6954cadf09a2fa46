/*
 * Static front for the OnTimeMsg singleton. Sending, registering and unregistering callbacks for
 * an OnTimeMsgType each forward to the matching BaseMsgManager method.
 */
using UnityEngine;

public class OnTimeMsg : BaseMsgManager<OnTimeMsgType, OnTimeMsg>
{
	#region Msg method
	public static void SendMsg(OnTimeMsgType _type, params object[] _objs)
	{
		Singleton<OnTimeMsg>.Instance.BaseSendMsg(_type, _objs);
	}
	
	public static void RegisterMsg(OnTimeMsgType _type, BroadcastCallBack _callback)
	{
		Singleton<OnTimeMsg>.Instance.BaseRegisterMsg(_type, _callback);
	}
	
	public static void UnregisterMsg(OnTimeMsgType _type, BroadcastCallBack _callback)
	{
		Singleton<OnTimeMsg>.Instance.BaseUnregisterMsg(_type, _callback);
	}
	#endregion
}
