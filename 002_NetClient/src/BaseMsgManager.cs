/*
 * Keeps a list of callbacks for each message key and delivers messages to them, with singleton
 * access for subclasses through Singleton<K>. Registering adds a callback once per key and
 * unregistering removes it. Sending calls every callback listed for the key with the same argument
 * array, newest first, and logs and swallows each exception so the remaining callbacks still run.
 */
using System;
using System.Collections.Generic;

public delegate void BroadcastCallBack(params object[] objs);
public class BaseMsgManager<T, K>:Singleton<K> where K : class, new() {
	private Dictionary<T, List<BroadcastCallBack>> broadcastTable = new Dictionary<T, List<BroadcastCallBack>>();
	/// <summary>
	/// 广播监听
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_callback">Callback.</param>
	public void BaseRegisterMsg (T _type, BroadcastCallBack _callback) {
		List<BroadcastCallBack> callBackList = null;
		if (!broadcastTable.TryGetValue (_type, out callBackList)) {
			callBackList = new List<BroadcastCallBack> ();
			broadcastTable [_type] = callBackList;
		}
		// A delegate that is already listed for this key is ignored, so it runs once per send
		// however often it is registered.
		if (!callBackList.Contains (_callback)) {
			callBackList.Add (_callback);
		}
	}

	/// <summary>
	/// 取消广播监听
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_callback">Callback.</param>
	public void BaseUnregisterMsg (T _type, BroadcastCallBack _callback) {
		List<BroadcastCallBack> callBackList = null;
		if (!broadcastTable.TryGetValue (_type, out callBackList)) {
			return;
		}
		if (callBackList.Contains (_callback)) {
			callBackList.Remove (_callback);
		}
	}

	/// <summary>
	/// 发送广播 支持多个参数
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_objs">Objs.</param>
	public void BaseSendMsg (T _type, params System.Object[] _objs) {
		if (broadcastTable.ContainsKey (_type)) {
			List<BroadcastCallBack> broadcastCallbackList = broadcastTable[_type];
			// Walking backwards lets a callback unregister itself during dispatch without the loop
			// skipping the callbacks before it.
			for (int i = broadcastCallbackList.Count - 1; i >= 0; --i) {
				try {
					broadcastCallbackList[i](_objs);
				} catch (Exception e) {
					CatDebugger.LogError (string.Format ("处理广播消息:{0} 在函数:{1}报错 错误信息:{2}", _type.ToString (),
						broadcastCallbackList[i].Method.Name, e.Message));
					CatDebugger.LogException (e);
				}
			}
		}
	}
}
