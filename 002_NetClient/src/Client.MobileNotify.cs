/*
 * A singleton for local mobile notifications; the hour-based RegisterNotification builds a time on
 * today's date and forwards it to the DateTime overload.
 */
using System;
using UnityEngine;

public class MobileNotify : Singleton<MobileNotify>
{

	public void BeginNotification()
	{
	}

	public void ClearNotification()
	{
	}

	/// <summary>
	/// 设置推送本地通知消息
	/// </summary>
	/// <param name="_content">推送内容</param>
	/// <param name="_hour">在几点钟推送</param>
	/// <param name="_repeat">该消息是否重复推送</param>
	public void RegisterNotification(string _content, int _hour, bool _repeat)
	{
		// The time is today's date at _hour:00 even if that hour has passed; an hour outside 0–23
		// makes the DateTime constructor throw.
		DateTime temp_Time = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, _hour, 0, 0);

		RegisterNotification(_content, temp_Time, _repeat);
	}

	public void RegisterNotification(string _content, DateTime _time, bool _repeat)
	{
	}
}
