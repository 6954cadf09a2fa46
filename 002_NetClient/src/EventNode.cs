/*
 * Event dispatch and listener methods with empty bodies, so calling them has no effect.
 */
using UnityEngine;

using System;

public class EventNode : MonoBehaviour
{
	#region 事件
	
	public void dispatchEvent(exEventType _type, exEvent _event)
	{
	}
	
	public void addEventListener(exEventType _type, Action<exEvent> _callback, bool _useCapture)
	{
	}
	
	public void removeEventListener(exEventType _type, Action<exEvent> _callback, bool _useCapture)
	{
	}
	
	#endregion
	
	void Start()
	{
	}
	
	void Update()
	{
	}
}
