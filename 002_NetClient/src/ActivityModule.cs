/*
 * Requests the open-service activity list from the server and, on a successful reply, hands the
 * parsed JSON to a gift-week business object together with the caller's callback. The callback is
 * stored in a field at request time and read in the response handler, so a later request replaces
 * the callback of an earlier one still waiting. The classes below are the JSON shapes that LitJson
 * fills by field name.
 */
using System;
using System.Collections.Generic;
using LitJson;
using NetClient;

public class ActivityModel : IActivityModel, IPersistent
{
	Action OpenServiceCloseCallBack;
	public ActivityModel()
	{
	}
	public void Init()
	{
	}
	public void Unit()
	{
	}

#region OpenService
	public void RequestOpenServiceActivity(Action callBack = null)
	{
		OpenServiceCloseCallBack = callBack;
		ProtoSender.Send_OpenServiceActivity("OpenService", "List", OnResp_OpenServiceActivity);
	}
	void OnResp_OpenServiceActivity(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
			case InCodes.ActivityQueryResult:
				ActivityQueryResult pResult = new ActivityQueryResult();
				_protoRecv.UnPack(pResult);
				// Empty payloads are ignored. Only an OpenService reply with result OpOk builds
				// the business object, and reply codes other than these two are not handled.
				if (!string.IsNullOrEmpty(pResult._jdata))
				{
					OpenServiceActivityJsonData result = JsonMapper.ToObject<OpenServiceActivityJsonData>(pResult._jdata);
					if (result._activity == "OpenService" && result._result == "OpOk")
					{
						ActivityGiftWeekBiz tempBiz = new ActivityGiftWeekBiz(result, OpenServiceCloseCallBack);
					}
					else
					{
						CatDebugger.LogError("RequestOpenServiceActivity OpNg         result : " + result._result);
					}
				}
				break;
			case InCodes.OpNg:
				CatDebugger.LogError("RequestOpenServiceActivity OpNg");
				break;
		}
	}
#endregion
}


public class OpenServiceActivityJsonData
{
	public string _activity;
	public string _action;
	public string _result;
	public int _f;
	public int _t;
	public int _d;
	public int _h;
	public List<List<OpenServiceActivityIdJsonData>> _a = new List<List<OpenServiceActivityIdJsonData>>();
}
public class OpenServiceActivityIdJsonData
{
	public int id;
	public bool f;
}
public class OpenServiceActivityJsonData2
{
	public string _activity;
	public string _action;
	public string _result;
	public List<OpenServerTaskData> _cfg = new List<OpenServerTaskData>();
}
