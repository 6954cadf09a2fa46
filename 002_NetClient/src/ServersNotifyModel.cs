/*
 * Listens for server JSON notifications and turns a trial red-point message into a
 * GamePlayerIsRedPoint broadcast for the trial mode.
 */
using UnityEngine;
using LitJson;

public class ServersNotifyModel : IPersistent
{
	#region IPersistent

	public void Init()
	{
        NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.JsonNotify, OnJsonNotify);

	}

	public void Unit()
	{
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.JsonNotify, OnJsonNotify);

    }
	#endregion

    #region 监听事件

    private void OnJsonNotify(NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.JsonNotify:
                NetClient.JsonNotify protoBody = new NetClient.JsonNotify();
                _protoRecv.UnPack<NetClient.JsonNotify>(protoBody);

                if (!string.IsNullOrEmpty(protoBody._json))
                {
                    TrialRedPointInfo server = JsonMapper.ToObject<TrialRedPointInfo>(protoBody._json);
                    // JsonMapper fills the Msg and res fields by name, e.g.
                    // {"Msg":"TrialRedPoint","res":true}. Only a true result is broadcast, so this
                    // handler can show the trial red point but never hides it.
                    if (server.Msg == "TrialRedPoint" && server.res)
                    {
                        WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, new object[] { PlayModeType.trial, server.res });

                    }
                }

                break;
        }
    }

    public class TrialRedPointInfo
    {
        public string Msg;
        public bool res;
    }
    #endregion
}
