/*
 * Fakes a network session. Send stores a handler under the request's Code and queues the code, the
 * request and a ready-made response. It then asks the UniRx main-thread scheduler to run DoWork
 * after a 500 ms delay. DoWork takes the oldest entry, passes the request and response to its
 * handler, and frees the code. Only one request per code can be pending at a time.
 */
using System;
using System.Collections.Generic;


using UniRx;

using NetClient;

public class LogicSessionFaker
{
	private static LogicSessionFaker _instance;
	private TimeSpan __timeSpan;
	/// <summary>
	/// The delay is in milliseconds and is read only once, in the constructor. Changing it later
	/// does not change __timeSpan.
	/// </summary>
	private float _delay = 500f;
	
	private volatile Dictionary<uint, Action<ProtoSend, ProtoRecv>> __handlerDic = new Dictionary<uint, Action<ProtoSend, ProtoRecv>>();
	private Queue<uint> __workQueue = new Queue<uint>();
	private Queue<ProtoSend> __requestQueue = new Queue<ProtoSend>();
	private Queue<ProtoRecv> __responseQueue = new Queue<ProtoRecv>();
	
	public LogicSessionFaker()
	{
		__timeSpan = TimeSpan.FromMilliseconds(_delay);
	}
	
	/// <summary>
	/// Creates the shared instance lazily on first access.
	/// </summary>
	public static LogicSessionFaker Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LogicSessionFaker();
			}
			return _instance;
		}
	}
	
	private void DoWork()
	{
		var _state = __workQueue.Dequeue();
		if (__handlerDic.ContainsKey(_state))
		{
			var _handler = __handlerDic[_state];
			try
			{
				// Dequeued also without a handler, so the queues stay in step for the next Send.
				var _protoSend = __requestQueue.Dequeue();
				var _protoRecv = __responseQueue.Dequeue();
				if (_handler != null)
				{
					_handler(_protoSend, _protoRecv);
				}
			}
			finally
			{
				// Runs even if the handler throws, so the code can be sent again.
				__handlerDic.Remove(_state);
			}
		}
	}
	
	public void Send(ProtoSend _protoSend, ProtoRecv _protoRecv, Action<ProtoSend, ProtoRecv> _handler)
	{
		// If two Sends with the same Code arrive before the first DoWork runs, the second only
		// logs an error and its handler is never called.
		if (!__handlerDic.ContainsKey(_protoSend.Code))
		{
			__handlerDic.Add(_protoSend.Code, _handler);
			__workQueue.Enqueue(_protoSend.Code);
			__requestQueue.Enqueue(_protoSend);
			__responseQueue.Enqueue(_protoRecv);
			Scheduler.MainThread.Schedule(__timeSpan, DoWork);
		}
		else
		{
			CatDebugger.LogError("已包含一个待处理handler");
		}
	}
}
