/*
 * Builds and sends the client's friend-related requests: friend, application, block and
 * recommendation lists, invitation tasks, codes and rewards, and energy gifts. Each static method
 * creates one request message, copies its arguments into that message's fields, wraps it in a
 * ProtoSend tagged with the matching OutCodes value, MessageType.Request, 122 and true, and hands
 * it to the shared LogicSession.Instance together with the caller's handler and false. The class
 * holds no state of its own, so its methods need no particular call order among themselves.
 */
using System;
//客户端发送方法集合
public class ProtoSenderFriend
{
    //请求好友列表
    public static void Send_RequestMyFriendList(Action<NetClient.ProtoSend,NetClient.ProtoRecv> handler)
    {
        // The empty object initializer sets no fields, so this list request goes out with the
        // message's default values only, like the other parameterless requests below.
        var req = new NetClient.FriendQueryList()
        {};    
        // The OutCodes value is paired with req by hand in every method, so when adding or copying
        // a method both must name the same message.
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendQueryList, NetClient.MessageType.Request, 122, req, true);
        // The method returns void, so the caller's handling of the reply has to live in the
        // handler passed through here.
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //请求好友申请列表
    public static void Send_RequestApplyForFriendList(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        // Like the friend list request, this one takes no arguments and sets no fields before
        // sending.
        var req = new NetClient.FriendGetAllReq();
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendGetAllReq, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //请求黑名单列表
    public static void Send_RequestBlackList(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendGetForbidList();
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendGetForbidList, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //请求推荐列表
    public static void Send_RequestRecommendList(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendQueryRecdList();
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendQueryRecdList, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //请求邀请任务列表
    public static void Send_RequestFriendInviteMissionList(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        // Returns nothing itself; the task list arrives only through the handler passed on to the
        // session.
        var req = new NetClient.GetInvitationTaskList();
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.GetInvitationTaskList, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //领取邀请任务奖励
    public static void Send_GetInvitationReward(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler,int id)
    {
        var req = new NetClient.GetInvitationReward();
        // The int id is narrowed to ushort; in the default unchecked context values outside 0 to
        // 65535 wrap, so 70000 becomes 70000 - 65536 = 4464 and -1 becomes 65535.
        req._task_id = (ushort)id;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.GetInvitationReward, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //请求我的邀请对象
    public static void Send_RequestFriendInviteeList(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.GetMyInvitationList();
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.GetMyInvitationList, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //请求邀请码
    public static void Send_RequestFriendInviteCode(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.GetInvitationCode();
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.GetInvitationCode, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //输入邀请码
    public static void Send_InputFriendInviteCode(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler, string code)
    {
        var req = new NetClient.ConfirmInvitation();
        // The code string is copied as given, with no check here for null, empty or whitespace
        // input.
        req._code = code;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.ConfirmInvitation, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //申请添加某人
    public static void Send_ApplyAddFriend(uint id, Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        // From here on, most methods take the id before the handler, the reverse of the invitation
        // methods above, so callers must match each signature.
        var req = new NetClient.FriendApplyAdd();
        req._rid = id;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendApplyAdd, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //处理某人好友申请
    public static void Send_FriendApplyOper(uint id,bool acceptApply, Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendMangerAdd();
        req._sid = id;
        // The decision flag is copied straight into _result, and the request carries only this one
        // applicant id in _sid.
        req._result = acceptApply;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendMangerAdd, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //添加某人到黑名单
    public static void Send_AddToBlackList(uint id,Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendAddForbid();
        // FriendAddForbid, FriendDelete and FriendDeleteForbid all use a field named _id, but each
        // is a separate message type with its own OutCodes value.
        req._id = id;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendAddForbid, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //删除某个好友
    public static void Send_DeleteFriend(uint id,Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendDelete();
        req._id = id;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendDelete, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //一键处理所有好友申请
    public static void Send_OneKeyFriendApplyOper(bool result ,Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendManagerAddOnekey();
        // Unlike Send_FriendApplyOper, no id is sent; the request carries only the single decision
        // flag.
        req._result = result;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendManagerAddOnekey, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //搜索某个好友
    public static void Send_SearchFriendByName(string name,Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendSearchName();
        // The name is sent unchanged: no trimming, length check or empty check happens before
        // sending.
        req._name = name;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendSearchName, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //从黑名单删除某人
    public static void Send_DeleteFromBlackList(uint id, Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendDeleteForbid();
        // Mirrors Send_AddToBlackList, differing only in message type and OutCodes value.
        req._id = id;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendDeleteForbid, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //赠送体力
    public static void Send_FriendSendEnergy(int _playerId, Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendSendEnergy();
        // The signed player id is reinterpreted as uint; in the default unchecked context -1
        // becomes 4294967295, so callers should pass non-negative ids.
        req._receive_id = (uint)_playerId;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendSendEnergy, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //赠送体力一键操作
    public static void Send_FriendSendEnergyOnekey(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        // The one-key gift request has no target field; nothing is set before sending.
        var req = new NetClient.FriendSendEnergyOnekey();
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendSendEnergyOnekey, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //领取体力
    public static void Send_FriendReceiveEnergy(int _senderId, System.Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        var req = new NetClient.FriendReceiveEnergy();
        // Same int to uint conversion as Send_FriendSendEnergy, so a negative sender id wraps to a
        // large unsigned value.
        req._sender_id = (uint)_senderId;
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendReceiveEnergy, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }

    //领取体力一键操作
    public static void Send_FriendReceiveEnergyOnekey(Action<NetClient.ProtoSend, NetClient.ProtoRecv> handler)
    {
        // Parameterless counterpart of Send_FriendReceiveEnergy, built the same way as the one-key
        // gift request.
        var req = new NetClient.FriendReceiveEnergyOnekey();
        NetClient.ProtoSend Send = new NetClient.ProtoSend(NetClient.OutCodes.FriendReceiveEnergyOnekey, NetClient.MessageType.Request, 122, req, true);
        NetClient.LogicSession.Instance.Send(Send, handler, false);
    }
}
