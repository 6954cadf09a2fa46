/*
 * Holds the state and server traffic behind the friend-invite windows. One request fills
 * friendInviteeInfoList, which the list and detail windows read. Another request fetches the
 * player's own invite code into inviteCode before opening the code window. A third path opens that
 * window for entering another player's code and then submits it. The public isInvite flag is set
 * before each way of opening the code window and tells that window which mode to show. Each reply
 * is handled by switching on protoRecv.InCode, and codes not listed in a switch are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public class FriendInviteeListBiz : CatBizBase
{
    /// <summary>
    /// Rebuilt on each successful list reply, so windows see new data only once the callback has
    /// fired.
    /// </summary>
    public List<FriendInviteeInfo> friendInviteeInfoList = new List<FriendInviteeInfo>();
    /// <summary>
    /// Only the latest caller's callback is kept; a new request replaces it even if an earlier
    /// reply has not yet arrived.
    /// </summary>
    private System.Action<bool> queryFriendInviteeListCallBack = null;
    public FriendInviteeListBiz()
    {
    }

    public void RequestFriendInviteMissionList(System.Action<bool> callBack)
    {
        queryFriendInviteeListCallBack = callBack;
        ProtoSenderFriend.Send_RequestFriendInviteeList(OnRecv_QueryFriendInviteeList);
    }
    private void OnRecv_QueryFriendInviteeList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.GetMyInvitationListOk:
                {
                    GetMyInvitationListOk info = new GetMyInvitationListOk();
                    protoRecv.UnPack(info);
                    // Cleared before refilling so a repeated request replaces entries instead of
                    // appending duplicates. Each entry is also built with its position i in the
                    // reply.
                    friendInviteeInfoList.Clear();
                    for (int i = 0; i < info._player_infos.Count; i++)
                    {
                        FriendInviteeInfo friendInviteeInfo = new FriendInviteeInfo(info._player_infos[i], i);
                        friendInviteeInfoList.Add(friendInviteeInfo);
                    }

                    if(queryFriendInviteeListCallBack != null)
                    {
                        queryFriendInviteeListCallBack(true);
                    }
                    break;
                }
            // On failure the previous list contents stay unchanged and the caller receives false.
            case InCodes.OpNg:
                if (queryFriendInviteeListCallBack != null)
                {
                    queryFriendInviteeListCallBack(false);
                }
                CatDebugger.Log("获取推荐好友列表失败");
                break;
        }
    }
    public void OpenFriendInviteePlayerInfo(int id)
    {
        FriendInviteeInfo info = GetFriendInviteeInfoWithId(id);
        // OpenWindowSync returns the window at once, so its Text fields already exist when
        // InitInfo runs on the next line.
        var win = Singleton<UIWindowController>.Instance.OpenWindowSync("FriendInviteeInfoWin", this) as FriendInviteeInfoWin;
        win.InitInfo(info);
    }
    /// <summary>
    /// Linear search by each entry's id. With no match it returns default(FriendInviteeInfo), which
    /// is passed on unchanged to the window.
    /// </summary>
    private FriendInviteeInfo GetFriendInviteeInfoWithId(int id)
    {
        for (int i = 0; i < friendInviteeInfoList.Count; i++)
        {
            FriendInviteeInfo info = friendInviteeInfoList[i];
            if (id == info.id)
            {
                return info;
            }
        }
        return default(FriendInviteeInfo);
    }

    public bool isInvite = false;
    public string inviteCode;

    public void OpenFriendInviteCode()
    {
        // Set before the request so the flag is already true when the reply opens the code window.
        // On OpNg no window opens and the flag stays true.
        isInvite = true;
        ProtoSenderFriend.Send_RequestFriendInviteCode(RequestFriendInviteCodeCallBack);
    }
    private void RequestFriendInviteCodeCallBack(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.GetInvitationCodeOk:
                {
                    GetInvitationCodeOk info = new GetInvitationCodeOk();
                    protoRecv.UnPack(info);
                    // Stored on the biz because the code window reads it both on open and on every
                    // edit of its field.
                    inviteCode = info._code;
                    UIWindowController.Instance.OpenWindow("FriendInviteCodeWin", this);
                    break;
                }
            case InCodes.OpNg:
                break;
        }
    }

    public void OpenInputFriendInviteCode()
    {
        isInvite = false;
        // Unlike the own-code path, no request is made here; the window opens at once with an
        // empty field.
        UIWindowController.Instance.OpenWindow("FriendInviteCodeWin", this);
    }
    public void InputFriendInviteCode(string code)
    {
        ProtoSenderFriend.Send_InputFriendInviteCode(InputFriendInviteCodeCallBack, code);
    }
    private void InputFriendInviteCodeCallBack(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.ConfirmInvitationOk:
                {
                    ConfirmInvitationOk info = new ConfirmInvitationOk();
                    protoRecv.UnPack(info);

                    // Only result 0 closes the window. For results 1 to 4 the window stays open
                    // with a tip so the player can enter another code, and any other value shows
                    // nothing.
                    if (info._result == 0)
                    {//成功
                        UIWindowController.Instance.CloseWindow("FriendInviteCodeWin", true);
                        // The localized tip is a format string whose first argument is the name
                        // returned in the reply.
                        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("FriendInviteTips_4"), info._name), 200, 1);
                    }
                    else if(info._result == 1)
                    { //已有邀请者
                        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("FriendInviteTips_0"), info._name), 200, 1);
                    }
                    else if (info._result == 2)
                    {//邀请码为空
                        GameMessage.TipsMessage(GameMessage.GetLang("FriendInviteTips_1"), 200, 1);
                    }
                    else if (info._result == 3)
                    {//邀请码不存在
                        GameMessage.TipsMessage(GameMessage.GetLang("FriendInviteTips_2"), 200, 1);
                    }
                    else if (info._result == 4)
                    {//邀请码不能为自己的
                        GameMessage.TipsMessage(GameMessage.GetLang("FriendInviteTips_3"), 200, 1);
                    }
                    break;
                }
            case InCodes.OpNg:
                break;
        }
    }
}
