using System;
using System.Collections.Generic;

using UnityEngine;

using UniRx;

using NetClient;


/// <summary>
/// Only one server request can be outstanding at a time across all operations, because every public
/// request method shares the single isInquiring flag. Callers only see the lists through copying
/// properties, and they learn about changes through the four no-argument events.
/// </summary>
public class FriendModel : IPersistent
{
    /// <summary>
    /// Replaced as a whole by SetMyFriendList after a full query. Accept, delete and the energy
    /// handlers also edit it in place.
    /// </summary>
    private List<Friend> friendList = new List<Friend>();
    /// <summary>
    /// Pending incoming requests. Whenever it is set, its count decides addRequestRedPoint: a
    /// non-empty list turns the point on.
    /// </summary>
    private List<Friend> applicationList = new List<Friend>();
    /// <summary>
    /// Filled only by the blacklist query and shrunk by DoRemoveFromBlackList. DoAddToBlackList
    /// updates blackListIDList but not this list, so a newly blocked player appears here after the
    /// next query.
    /// </summary>
    private List<Friend> blackList = new List<Friend>();
    /// <summary>
    /// Public and read directly by callers. It is rebuilt and sorted by id on each task-list query,
    /// and its entries are updated in place when a reward is claimed.
    /// </summary>
    public List<FriendInvateMission> friendInvateMissionList = new List<FriendInvateMission>();
    /// <summary>
    /// Shared by the recommend query and the name search, so whichever reply arrives last decides
    /// its contents. DeleteApply removes entries from it after a friend request is sent.
    /// </summary>
    private List<Friend> searchList = new List<Friend>();

    /// <summary>
    /// Raised with no arguments after the matching field has been replaced. Listeners must re-read
    /// the data through the copying properties.
    /// </summary>
    public event OnFriendListChange ApplicationListChangeEvent;
    public event OnFriendListChange BlackListChangeEvent;
    public event OnFriendListChange FriendListChangeEvent;
    public event OnFriendListChange SearchListChangeEvent;

    /// <summary>
    /// One callback slot per request kind. The isInquiring gate blocks a new call until the
    /// previous reply has cleared the flag, so a slot is only overwritten once its previous handler
    /// has run.
    /// </summary>
    private Action<bool> querytApplyListCallBack;
    private Action<bool> queryBackListCallBack;
    private Action<bool> queryFriendListCallBack;
    private Action<bool> queryRecommendListCallBack;
    private Action<bool> queryFriendInvateMissionListCallBack;

    private Action<bool> acceptApplyCallBack;
    private Action<bool> rejectApplyCallBack;
    private Action<bool> addToBlackCallBack;
    private Action<bool> queryUserCallBack;
    private Action<bool> addFriendCallBack;
    private Action<bool> deleteFriendCallBack;
    private Action<bool> removeFromBlackCallBack;
    private Action<bool> oneKeyAcceptCallBack;
    private Action<bool> oneKeyRejectCallBack;

    private Action<bool> gainEnergyCallBack;
    private Action<bool> donateEnergyCallBack;
    /// <summary>
    /// Besides success, it receives the amount of energy collected; the failure path passes 0.
    /// </summary>
    private Action<bool, int> oneKeyGainCallBack;
    private Action<bool> oneKeyDonateCallBack;

    /// <summary>
    /// Receives the claimed task id and the reward batch from the reply, not a success flag.
    /// </summary>
    private Action<int, GainItemBatch> getInvitationRewardCallBack;

    /// <summary>
    /// Stays null until the first successful blacklist query creates it.
    /// </summary>
    private List<int> blackListIDList;

    /// <summary>
    /// Each read builds a new list, so callers cannot add or remove entries in the model's list.
    /// The Friend elements themselves are the same ones the model holds.
    /// </summary>
    public List<Friend> FriendList { get { return new List<Friend>(friendList); } }
    public List<Friend> ApplicationList { get { return new List<Friend>(applicationList); } }
    public List<Friend> BlackList { get { return new List<Friend>(blackList); } }
    /// <summary>
    /// Unlike the other list properties, this returns the live list, not a copy, and it is null
    /// until the blacklist has been queried once.
    /// </summary>
    public List<int> BlackListIDList { get { return blackListIDList; } }
    public List<Friend> SearchList { get { return new List<Friend>(searchList); } }

    /// <summary>
    /// Both limits read 0 until Init has loaded them from RefGeneral.
    /// </summary>
    public int FriendLimit { get { return friendLimit; } }
    public int ApplicationLimit { get { return applicationLimit; } }

    /// <summary>
    /// Publicly settable. OnRecv_GainEnergy and OnRecv_OneKeyGain add to it, but nothing in this
    /// class resets it.
    /// </summary>
    public int GainedEnergyCount { get { return gainedEnergyCount; } set { gainedEnergyCount = value; } }
    public int GainEnergyLimit { get { return gainEnergyLimit; } }

    private int friendLimit;            
    private int applicationLimit;   
    private int gainedEnergyCount;
    private int gainEnergyLimit;    

    /// <summary>
    /// Set by every public request method and cleared at the top of every OnRecv_ handler. While it
    /// is true, any new request shows the PleaseWait tip and returns without calling its callback.
    /// </summary>
    private bool isInquiring;

    /// <summary>
    /// 是否显示添加好友红点
    /// </summary>
    private UniRx.ReactiveProperty<bool> addRequestRedPoint;
    /// <summary>
    /// 是否显示领取能量红点
    /// </summary>
    private UniRx.ReactiveProperty<bool> recvEnergyRedPoint;
    /// <summary>
    /// The handlers here only ever turn this on, either from the task list or from the server
    /// notify. Turning it off is left to callers of SetRecvInviteRedPoint.
    /// </summary>
    private UniRx.ReactiveProperty<bool> recvInviteRedPoint;


    /// <summary>
    /// 是否显示添加好友红点
    /// </summary>
    public UniRx.ReactiveProperty<bool> AddRequestRedPoint { get { return this.addRequestRedPoint; } }
    /// <summary>
    /// 是否显示领取能量红点
    /// </summary>
    public UniRx.ReactiveProperty<bool> RecvEnergyRedPoint { get { return this.recvEnergyRedPoint; } }
    /// <summary>
    /// Null until Init runs, like the other two red-point properties.
    /// </summary>
    public UniRx.ReactiveProperty<bool> RecvInviteRedPoint { get { return this.recvInviteRedPoint; } }

    #region init & unit
    /// <summary>
    /// Loads the configured limits, creates the three red points with a false value, and then
    /// subscribes to the two server notifications whose handlers write those red points.
    /// </summary>
    public void Init()
    {
        // 、最大好友个数和最大申请人个数
        friendLimit = RefGeneral.GetIntValue("FriendNumLimit");
        // If the value is left unloaded, ApplicationLimit keeps reading 0.
        applicationLimit = RefGeneral.GetIntValue("FriendApplyNumLimit");
        // Caps energy collection; the handlers here do not compare against it, they only expose it
        // through GainEnergyLimit.
        gainEnergyLimit = RefGeneral.GetIntValue("FriendGainEnergyLimit");

        // Created before the notify handlers are registered, because those handlers set .Value on
        // them.
        addRequestRedPoint = new ReactiveProperty<bool>(false);
        recvEnergyRedPoint = new ReactiveProperty<bool>(false);
        recvInviteRedPoint = new ReactiveProperty<bool>(false);

        // 需要更新红点通知
        LogicSession.Instance.RegNotifyHandler(InCodes.NeedUpdateNotify, OnFriendRedPointNotify);
        //更新邀请好友collider通知
        LogicSession.Instance.RegNotifyHandler(InCodes.InvitationCodeRewardRedPointNotify, OnInvitationCodeRewardRedPointNotify);
    }

    /// <summary>
    /// Undoes both registrations made in Init. Calling it with a different handler pair would leave
    /// the Init registrations in place.
    /// </summary>
    public void Unit()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.NeedUpdateNotify, OnFriendRedPointNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.InvitationCodeRewardRedPointNotify, OnInvitationCodeRewardRedPointNotify);
    }

    /// <summary>
    /// Repeats Unit's unregistration as a fallback when the object is collected. It runs on the
    /// finalizer thread, so it depends on LogicSession.Instance still being reachable then.
    /// </summary>
    ~FriendModel()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.NeedUpdateNotify, OnFriendRedPointNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.InvitationCodeRewardRedPointNotify, OnInvitationCodeRewardRedPointNotify);
    }
    #endregion

    /// <summary>
    /// 判断该角色是不是自己的好友
    /// </summary>
    /// <param name="_playerId">需要判断的角色PlayerId</param>
    public bool IsFriend(int _playerId)
    {
        // Linear scan of friendList by PlayerId. An empty list or an unknown id returns false.
        bool _isFriend = false;
        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].PlayerId == _playerId)
            {
                _isFriend = true;
                break;
            }
        }
        return _isFriend;
    }

    /// <summary>
    /// The three setters only assign .Value, so they require Init to have created the properties
    /// first.
    /// </summary>
    public void SetAddRequestRedPoint(bool _isAddRequest)
    {
        this.addRequestRedPoint.Value = _isAddRequest;
    }

    public void SetRecvEnergyRedPoint(bool _isReavEnergy)
    {
        this.recvEnergyRedPoint.Value = _isReavEnergy;
    }

    public void SetRecvInviteRedPoint(bool _isReavInvite)
    {
        this.recvInviteRedPoint.Value = _isReavInvite;
    }

    /// <summary>
    /// 查询被申请人列表
    /// </summary>
    public void QueryApplyList(Action<bool> _callBack)
    {
        // Same gate as every request method: a second call while a reply is pending is refused
        // with a tip, and the new callback is dropped.
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        querytApplyListCallBack = _callBack;
        // The reply is delivered to OnRecv_QueryApplyList, which reads the callback stored just
        // above.
        ProtoSenderFriend.Send_RequestApplyForFriendList(OnRecv_QueryApplyList);
    }


    private void OnRecv_QueryApplyList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        // Cleared before anything else so that the callback, which runs later in this handler, can
        // start another request.
        isInquiring = false;
        // Only the success code and OpNg are handled. Any other InCode leaves the lists unchanged
        // and the callback uncalled.
        switch (protoRecv.InCode)
        {
            case InCodes.FriendGetAllReqOk:
                FriendGetAllReqOk friendGetAllReqOk = new FriendGetAllReqOk();
                protoRecv.UnPack(friendGetAllReqOk);

                // A fresh list is built and swapped in, so copies callers obtained earlier keep
                // the old contents.
                List<Friend> applyForFriendList = new List<Friend>();
                for (int i = 0; i < friendGetAllReqOk._req.Count; i++)
                {
                    Friend friend = new Friend(friendGetAllReqOk._req[i]);
                    applyForFriendList.Add(friend);
                }

                //更新数据及红点
                SetApplyForFriendList(applyForFriendList);
                if (querytApplyListCallBack != null)
                {
                    querytApplyListCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (querytApplyListCallBack != null)
                {
                    querytApplyListCallBack(false);
                }
                CatDebugger.Log("获取好友请求列表失败");
                break;

        }

    }

    /// <summary> 查询黑名单</summary>
    public void QueryBlackList(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        queryBackListCallBack = _callBack;
        ProtoSenderFriend.Send_RequestBlackList(OnRecv_QueryBlackList);
    }

    private void OnRecv_QueryBlackList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case InCodes.FriendGetForbidListOk:
                FriendGetForbidListOk friendGetForbidListOk = new FriendGetForbidListOk();
                protoRecv.UnPack(friendGetForbidListOk);


                // The id list is created lazily on the first blacklist query. DoRemoveFromBlackList
                // dereferences it, so the blacklist must have been queried once before it runs.
                if (blackListIDList == null)
                {
                    blackListIDList = new List<int>();
                }
                // Cleared and refilled in step with the Friend list below, so after each query the
                // ids match blackList one to one.
                blackListIDList.Clear();
                List<Friend> blackList = new List<Friend>();
                for (int i = 0; i < friendGetForbidListOk._forbid.Count; i++)
                {
                    Friend friend = new Friend(friendGetForbidListOk._forbid[i]);
                    blackList.Add(friend);

                    // The server id is narrowed to int to match PlayerId comparisons elsewhere; an
                    // id above int.MaxValue would wrap to a negative number.
                    blackListIDList.Add((int)friendGetForbidListOk._forbid[i]._id);
                }
                // Raises BlackListChangeEvent before the caller's callback sees true.
                SetBlackList(blackList);
                if (queryBackListCallBack != null)
                {
                    queryBackListCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (queryBackListCallBack != null)
                {
                    queryBackListCallBack(false);
                }
                CatDebugger.Log("获取黑名单失败");
                break;
        }

    }

    /// <summary>查询好友列表</summary>
    public void QueryFriendList(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        queryFriendListCallBack = _callBack;
        ProtoSenderFriend.Send_RequestMyFriendList(OnRecv_QueryFriendList);
    }

    /// <summary>查询好友列表</summary>
    private void OnRecv_QueryFriendList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case InCodes.FriendQueryListOk:
                FriendQueryListOk friendQueryListOk = new FriendQueryListOk();
                protoRecv.UnPack(friendQueryListOk);
                // Friend entries come from FriendInfoWithFlag records, which is where the
                // ReceiveFlag and SendFlag used by the energy handlers originate.
                List<FriendInfoWithFlag> _friend = friendQueryListOk._friend;
                List<Friend> myFriendList = new List<Friend>() ;
                for (int i = 0; i < _friend.Count; i++)
                {
                    Friend friend = new Friend(_friend[i]);
                    myFriendList.Add(friend);
                }
                // Replaces the whole friend list; entries added earlier by accept handlers are
                // overwritten by the server's view.
                SetMyFriendList(myFriendList);
                if (queryFriendListCallBack != null)
                {
                    queryFriendListCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (queryFriendListCallBack != null)
                {
                    queryFriendListCallBack(false);
                }
                CatDebugger.Log("获取好友列表失败");
                break;
        }
    }
    /// <summary>
    /// 推荐好友列表
    /// </summary>
    /// <param name="_callBack"></param>
    public void QueryRecommendList(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        queryRecommendListCallBack = _callBack;
        ProtoSenderFriend.Send_RequestRecommendList(OnRecv_QueryRecommendList);
    }
    /// <summary>
    /// 推荐好友列表
    /// </summary>
    /// <param name="protoSend"></param>
    /// <param name="protoRecv"></param>
    private void OnRecv_QueryRecommendList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            // Recommendations are written into searchList, replacing any earlier name-search
            // result.
            case InCodes.FriendQueryRecdListOk:
                FriendQueryRecdListOk protocol = new FriendQueryRecdListOk();
                protoRecv.UnPack(protocol);
                List<FriendInfo> _friend = protocol._friend;
                List<Friend> myFriendList = new List<Friend>();
                for (int i = 0; i < _friend.Count; i++)
                {
                    Friend friend = new Friend(_friend[i]);
                    myFriendList.Add(friend);
                }
                // Raises SearchListChangeEvent; a UI showing search results will show the
                // recommendations instead.
                SetSearchList(myFriendList);
                if (queryRecommendListCallBack != null)
                {
                    queryRecommendListCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (queryRecommendListCallBack != null)
                {
                    queryRecommendListCallBack(false);
                }
                CatDebugger.Log("获取推荐好友列表失败");
                break;
        }
    }

    /// <summary>
    /// 好友邀请任务领取奖励
    /// </summary>
    public void GetInvitationRewardCallBack(Action<int, GainItemBatch> _callBack, int id)
    {
        // Despite its name, this sends the reward claim; the callback is invoked with the task id
        // and rewards, not a bool.
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        getInvitationRewardCallBack = _callBack;
        ProtoSenderFriend.Send_GetInvitationReward(OnRecv_GetInvitationReward, id);
    }

    private void OnRecv_GetInvitationReward(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case InCodes.GetInvitationRewardOk:
                GetInvitationRewardOk getInvitationRewardOk = new GetInvitationRewardOk();
                protoRecv.UnPack(getInvitationRewardOk);
                // The task id is taken from the reply, so the mission update and the callback use
                // the server's id, not the one passed in.
                int id = getInvitationRewardOk._task_id;
                // Every mission with a matching id is updated; the loop does not stop at the first
                // match.
                for (int i = 0; i < friendInvateMissionList.Count; i++)
                {
                    FriendInvateMission friendInvateMission = friendInvateMissionList[i];
                    if (friendInvateMission.id == id)
                    {
                        friendInvateMission.missionPorgresss = getInvitationRewardOk._met_progress;
                        friendInvateMission.gainedProgress = getInvitationRewardOk._gained_progress;
                        // Progress is stored both directly in the fields above and through
                        // SetGainedState, which receives the same three values.
                        friendInvateMission.SetGainedState(id, getInvitationRewardOk._gained_progress, getInvitationRewardOk._met_progress);
                    }
                }
                if (getInvitationRewardCallBack != null)
                {
                    // The callback also receives the id from the reply, for example 3 when
                    // _task_id is 3, together with the reward batch.
                    getInvitationRewardCallBack(id, getInvitationRewardOk._rewards);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("获取推荐好友列表失败");
                break;
        }
    }
    /// <summary>
    /// 好友邀请任务列表
    /// </summary>
    public void QueryFriendInvateMissionListCallBack(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        queryFriendInvateMissionListCallBack = _callBack;
        ProtoSenderFriend.Send_RequestFriendInviteMissionList(OnRecv_QueryFriendInvateMissionList);
    }

    private void OnRecv_QueryFriendInvateMissionList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case InCodes.GetInvitationTaskListOk:
                GetInvitationTaskListOk getInvitationTaskListOk = new GetInvitationTaskListOk();
                protoRecv.UnPack(getInvitationTaskListOk);
                // Cleared in place rather than replaced, so anyone holding the public field's list
                // sees the rebuild.
                friendInvateMissionList.Clear();

                for (int i = 0; i < getInvitationTaskListOk._task_list.Count; i++)
                {
                    FriendInvateMission missionItem = new FriendInvateMission(getInvitationTaskListOk._task_list[i]);
                    friendInvateMissionList.Add(missionItem);
                    // A gainState of 1 turns the invite red point on. If no mission has that
                    // state, the point keeps whatever value it had.
                    if (missionItem.gainState == 1)
                    {
                        SetRecvInviteRedPoint(true);
                    }
                }
                // Sorting happens after all missions are added, so the callback always sees the
                // list in ascending id order.
                FriendInvateMissionListSort();
                //更新数据
                if (queryFriendInvateMissionListCallBack != null)
                {
                    queryFriendInvateMissionListCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (queryFriendInvateMissionListCallBack != null)
                {
                    queryFriendInvateMissionListCallBack(false);
                }
                CatDebugger.Log("获取邀请好友任务列表失败");
                break;
        }
    }

    /// <summary> 接受加为好友</summary>
    public void AcceptApply(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        acceptApplyCallBack = _callBack;
        // The id is cast to uint for the wire. The same send is used by RejectApply with false,
        // and the flag travels back in the request body as _result.
        ProtoSenderFriend.Send_FriendApplyOper((uint)id, true, OnRecv_AcceptApply);
    }

    /// <summary>加入好友</summary>
    private void OnRecv_AddFriend(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        // Reached for AddFriend. The reply only carries an outcome code, so the affected id is
        // recovered later from the sent request.
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case InCodes.FriendOpReturn:
                FriendOpReturn friendOpReturn = new FriendOpReturn();
                protoRecv.UnPack(friendOpReturn);

                // A code of 0 means success and hands the sent request to ProcessFriendOpr. The
                // listed non-zero codes show a tip, and any unlisted code shows nothing.
                int errCode = friendOpReturn._ng_id;
                switch (errCode)
                {
                    case 0:
                        // The sent request is FriendApplyAdd, so ProcessFriendOpr shows the
                        // applied tip and removes the target from searchList.
                        ProcessFriendOpr(protoSend);
                        break;
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_7"));
                        CatDebugger.Log("已经是好友");
                        break;
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_4"));
                        CatDebugger.Log("本人好友数量已满");
                        break;
                    case 3:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_6"));
                        CatDebugger.Log("对方好友数量已满");
                        break;
                    case 4:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_9"));
                        CatDebugger.Log("已经申请，不允许重复邀请");
                        break;
                    case 6:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_1"));
                        CatDebugger.Log("在对方的黑名单中");
                        break;
                    case 8:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_13"));
                        CatDebugger.Log("请求列表已满，不允许添加");
                        break;
                }


                // The callback gets true for any FriendOpReturn reply, whatever _ng_id holds; the
                // outcome of a non-zero code is reported only through the tip above.
                if (addFriendCallBack != null)
                {
                    addFriendCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (addFriendCallBack != null)
                {
                    addFriendCallBack(false);
                }
                // OpNg means the request itself failed, so the callback gets false and a generic
                // tip is shown.
                GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                CatDebugger.Log("请求添加对方为好友，返回OpNg");
                break;
        }
    }

    /// <summary>删除好友</summary>
    private void OnRecv_DeleteFriend(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        // Reached for DeleteFriend; every non-zero code shows the same generic tip and only the
        // log text differs.
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case InCodes.FriendOpReturn:
                FriendOpReturn friendOpReturn = new FriendOpReturn();
                protoRecv.UnPack(friendOpReturn);

                int errCode = friendOpReturn._ng_id;
                switch (errCode)
                {
                    case 0:
                        // The sent request is FriendDelete, so ProcessFriendOpr removes that id
                        // from friendList and raises FriendListChangeEvent.
                        ProcessFriendOpr(protoSend);
                        break;
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                        CatDebugger.Log("双方是同一个人");
                        break;
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                        CatDebugger.Log("写入数据库失败");
                        break;
                    case 3:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                        CatDebugger.Log("从数据库读取失败");
                        break;
                    case 5:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                        CatDebugger.Log("关系本来就不存在");
                        break;
                    case 10:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                        CatDebugger.Log("异步操作进行中");
                        break;
                    case 11:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                        CatDebugger.Log("异常情况");
                        break;
                }

                // As with adding, true only means a FriendOpReturn arrived; the list changes only
                // on code 0.
                if (deleteFriendCallBack != null)
                {
                    deleteFriendCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (deleteFriendCallBack != null)
                {
                    deleteFriendCallBack(false);
                }
                GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                CatDebugger.Log("请求添加对方为好友，返回OpNg");
                break;
        }
    }

    /// <summary> 接受加为好友的回调</summary>
    private void OnRecv_AcceptApply(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        // Shared reply format with add and delete; on code 0 the sent FriendMangerAdd with _result
        // true moves the applicant into friendList.
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case InCodes.FriendOpReturn:
                FriendOpReturn friendOpReturn = new FriendOpReturn();
                protoRecv.UnPack(friendOpReturn);

                int errCode = friendOpReturn._ng_id;
                switch (errCode)
                {
                    case 0:
                        // For example, accepting applicant 42 removes 42 from applicationList,
                        // appends it to friendList, and raises both change events.
                        ProcessFriendOpr(protoSend);
                        break;
                    case 1:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_7"));
                        CatDebugger.Log("已经是好友");
                        break;
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_4"));
                        CatDebugger.Log("本人好友数量已满");
                        break;
                    case 3:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_6"));
                        CatDebugger.Log("对方好友数量已满");
                        break;
                    case 4:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_2"));
                        CatDebugger.Log("在我方黑名单中");
                        break;
                    case 5:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_1"));
                        CatDebugger.Log("在对方的黑名单中");
                        break;
                    case 6:
                        GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                        CatDebugger.Log("服务器异常,稍后重试");
                        break;

                }

                //这里是接受好友请求后的成功返回
                if (acceptApplyCallBack != null)
                {
                    // Invoked with true for every FriendOpReturn, including the non-zero codes
                    // handled above.
                    acceptApplyCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (acceptApplyCallBack != null)
                {
                    acceptApplyCallBack(false);
                }
                GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_12"));
                CatDebugger.Log("请求添加对方为好友，返回OpNg");
                break;
        }
    }

    /// <summary>
    /// 拒绝好友请求
    /// </summary>
    /// <param name="id"></param>
    public void RejectApply(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        rejectApplyCallBack = _callBack;
        ProtoSenderFriend.Send_FriendApplyOper((uint)id, false, OnRecv_RejectApply);
    }

    private void OnRecv_RejectApply(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;

        // The InCode is not inspected here. The applicant id comes from the sent request body,
        // which has to be a FriendMangerAdd for the cast to succeed.
        FriendMangerAdd friendMangerAdd = (FriendMangerAdd)protoSend.ProtoBody;
        int id = (int)friendMangerAdd._sid;
        // Removes the applicant locally and refreshes the application red point. If the id is not
        // in the list, it only logs an error.
        DoRejectFriendApply(id);

        if (rejectApplyCallBack != null)
        {
            rejectApplyCallBack(true);
        }
    }


    /// <summary>
    /// 拉黑
    /// </summary>
    /// <param name="id"></param>
    public void AddToBlackList(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        addToBlackCallBack = _callBack;
        ProtoSenderFriend.Send_AddToBlackList((uint)id, OnRecv_AddToBlackList);
    }

    private void OnRecv_AddToBlackList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;
        switch (protoRecv.InCode)
        {
            case InCodes.OpOk:
                // The reply carries no id, so the blocked player's id is read back from the sent
                // FriendAddForbid body.
                FriendAddForbid friendAddForbid = (FriendAddForbid)protoSend.ProtoBody;
                int id = (int)friendAddForbid._id;
                DoAddToBlackList(id);
                if (addToBlackCallBack != null)
                {
                    addToBlackCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (addToBlackCallBack != null)
                {
                    addToBlackCallBack(false);
                }
                break;
        }
    }

    /// <summary>
    /// 从黑名单中删除
    /// </summary>
    /// <param name="id"></param>
    public void RemoveFromBlackList(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        removeFromBlackCallBack = _callBack;
        ProtoSenderFriend.Send_DeleteFromBlackList((uint)id, OnRecv_RemoveFromBlackList);
    }

    /// <summary>
    /// 将指定id的用户，移除黑明名单
    /// </summary>
    /// <param name="protoSend"></param>
    /// <param name="protoRecv"></param>
    private void OnRecv_RemoveFromBlackList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;
        // Cast before the switch so that the id is available to both the success path and the
        // failure log.
        FriendDeleteForbid friendDeleteForbid = (FriendDeleteForbid)protoSend.ProtoBody;
        switch (protoRecv.InCode)
        {
            case InCodes.OpOk:
                // Depends on blackListIDList having been created by an earlier blacklist query,
                // since this path calls Contains on it without a null check.
                DoRemoveFromBlackList((int)friendDeleteForbid._id);
                if (removeFromBlackCallBack != null)
                {
                    removeFromBlackCallBack(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log(string.Format("将 id = {0} 移出黑名单失败", friendDeleteForbid._id));
                if (removeFromBlackCallBack != null)
                {
                    removeFromBlackCallBack(false);
                }
                break;
        }
    }

    /// <summary>
    /// 一键接受好友请求
    /// </summary>
    public void OneKeyAcceptApply(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        oneKeyAcceptCallBack = _callBack;
        ProtoSenderFriend.Send_OneKeyFriendApplyOper(true, OnRecv_OneKeyAccept);
    }



    /// <summary>
    /// 一键接受好友请求，回调函数
    /// </summary>
    private void OnRecv_OneKeyAccept(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;

        // Reads back the accept/reject flag that OneKeyAcceptApply sent; on this path it was sent
        // as true.
        FriendManagerAddOnekey friendManagerAddOnekey = (FriendManagerAddOnekey)protoSend.ProtoBody;
        bool isAccept = friendManagerAddOnekey._result;

        switch (protoRecv.InCode)
        {
            case InCodes.OpOk:
                if (isAccept)
                {
                    // On success the callback is invoked inside DoOneKeyAcceptFriendApply, after
                    // both lists have been updated.
                    DoOneKeyAcceptFriendApply();
                }

                break;
            case InCodes.OpNg:
                if (isAccept)
                {
                    if (oneKeyAcceptCallBack != null)
                    {
                        oneKeyAcceptCallBack(false);
                    }

                    CatDebugger.Log("一键接受好友请求失败");
                }

                break;
        }
    }

    /// <summary>
    /// 一键拒绝好友请求
    /// </summary>
    public void OneKeyRejectApply(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        oneKeyRejectCallBack = _callBack;
        ProtoSenderFriend.Send_OneKeyFriendApplyOper(false, OnRecv_OneKeyReject);
    }

    private void OnRecv_OneKeyReject(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;

        FriendManagerAddOnekey friendManagerAddOnekey = (FriendManagerAddOnekey)protoSend.ProtoBody;
        // Reads back the flag that OneKeyRejectApply sent as false, which is why the branches
        // below test !isAccept.
        bool isAccept = friendManagerAddOnekey._result;

        switch (protoRecv.InCode)
        {
            case InCodes.OpOk:
                if (!isAccept)
                {
                    // Clears applicationList and invokes the reject callback from inside
                    // DoOneKeyRejectFriendApply.
                    DoOneKeyRejectFriendApply();
                }

                break;
            case InCodes.OpNg:
                if (!isAccept)
                {
                    if (oneKeyRejectCallBack != null)
                    {
                        oneKeyRejectCallBack(false);
                    }

                    CatDebugger.Log("一键拒绝好友请求失败");
                }
                break;
        }
    }


    /// <summary>
    /// 根据名字查找用户
    /// </summary>
    /// <param name="name"></param>
    public void QueryUserByName(string name, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        queryUserCallBack = _callBack;
        ProtoSenderFriend.Send_SearchFriendByName(name, OnRecv_QueryFriendByName);
    }

    private void OnRecv_QueryFriendByName(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;
        // The sent body is kept so that the failure log can report the searched name.
        FriendSearchName friendSearchName = (FriendSearchName)protoSend.ProtoBody;

        switch (protoRecv.InCode)
        {
            case InCodes.FriendSearchNameOk:
                FriendSearchNameOk friendSearchNameOk = new FriendSearchNameOk();
                protoRecv.UnPack(friendSearchNameOk);

                // A name search yields at most one player, so the list is emptied and refilled
                // with a single entry.
                searchList.Clear();
                Friend friend = new Friend(friendSearchNameOk._friend);
                searchList.Add(friend);
                // The field is passed back to itself; the call serves to raise
                // SearchListChangeEvent.
                SetSearchList(searchList);
                if (queryUserCallBack != null)
                {
                    queryUserCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (queryUserCallBack != null)
                {
                    queryUserCallBack(false);
                }
                CatDebugger.LogError(string.Format("搜索好友名 {0} 返回失败", friendSearchName._name));
                break;
            // An unknown name is reported as a failure to the callback, together with a localized
            // not-found tip.
            case InCodes.NotFound:
                if (queryUserCallBack != null)
                {
                    queryUserCallBack(false);
                }
                GameMessage.TipsMessage(GameMessage.GetLang("FriendInexistence"));
                break;
        }
    }

    /// <summary>
    /// 搜索到角色后，删除指定角色
    /// </summary>
    /// <param name="id"></param>
    public void DeleteApply(int id)
    {
        // Removes the first search entry whose PlayerId matches. Called after a successful friend
        // request, so an applied player drops out of the results; an id not in the list changes
        // nothing and raises no event.
        int curIndex = -1;
        for (int i = 0; i < searchList.Count; i++)
        {
            if (searchList[i].PlayerId == id)
            {
                curIndex = i;
                break;
            }
        }
        if (curIndex == -1)
        {
            return;
        }

        searchList.RemoveAt(curIndex);
        SetSearchList(searchList);
    }


    /// <summary> 加好友 </summary>
    public void AddFriend(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        addFriendCallBack = _callBack;
        // Sends the friend application. The reply arrives in OnRecv_AddFriend, and the target id
        // travels back as FriendApplyAdd._rid.
        ProtoSenderFriend.Send_ApplyAddFriend((uint)id, OnRecv_AddFriend);
    }

    /// <summary> 删除好友 </summary>
    public void DeleteFriend(int id, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        deleteFriendCallBack = _callBack;
        // The id travels back as FriendDelete._id, which ProcessFriendOpr uses to remove the
        // friend locally.
        ProtoSenderFriend.Send_DeleteFriend((uint)id, OnRecv_DeleteFriend);
    }

    /// <summary>
    /// 领取好友能量
    /// </summary>
    public void GainEnergy(int _playerId, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        gainEnergyCallBack = _callBack;
        // Unlike the friend operations, the player id is passed on as an int with no uint cast.
        ProtoSenderFriend.Send_FriendReceiveEnergy(_playerId, OnRecv_GainEnergy);
    }

    /// <summary>
    /// 赠送好友能量
    /// </summary>
    public void DonateEnergy(int _playerId, Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        donateEnergyCallBack = _callBack;
        ProtoSenderFriend.Send_FriendSendEnergy(_playerId, OnRecv_DonateEnergy);
    }

    /// <summary>
    /// 一键领取
    /// </summary>
    public void OneKeyGain(Action<bool, int> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        oneKeyGainCallBack = _callBack;
        ProtoSenderFriend.Send_FriendReceiveEnergyOnekey(OnRecv_OneKeyGain);
    }

    /// <summary>
    /// 一键赠送
    /// </summary>
    public void OneKeyDonate(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"));
            return;
        }
        isInquiring = true;
        oneKeyDonateCallBack = _callBack;
        ProtoSenderFriend.Send_FriendSendEnergyOnekey(OnRecv_OneKeyDonate);
    }

    /// <summary>
    /// 领取好友能量回调
    /// </summary>
    private void OnRecv_GainEnergy(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;

        switch (protoRecv.InCode)
        {
            case InCodes.OpOk:
                // The collected friend is identified by the _sender_id of the sent request body.
                FriendReceiveEnergy friendReceiveEnergy = (FriendReceiveEnergy)protoSend.ProtoBody;
                // Only a scratch slot; it is overwritten before use whenever a friend matches.
                Friend friend = new Friend(); 
                bool hasEnergy = false;

                for (int i = 0; i < friendList.Count; i++)
                {
                    Friend item = friendList[i];
                    if (item.PlayerId == friendReceiveEnergy._sender_id)
                    { 
                        // The element is read, changed and written back into the list, so the
                        // update holds whether Friend is a class or a struct.
                        friend = friendList[i];
                        friend.ReceiveFlag = false;
                        friendList[i] = friend;
                    }
                    // Tested after the update, so the friend just collected no longer counts. With
                    // flags true, true, false and the first one collected, the second keeps
                    // hasEnergy true.
                    if (friendList[i].ReceiveFlag)
                    {
                        hasEnergy = true;
                    }
                }


                // The red point stays on only while some other friend still has energy waiting.
                recvEnergyRedPoint.Value = hasEnergy;

                // A single collection adds the configured per-friend amount; the server reply is
                // not consulted for the value.
                GainedEnergyCount += Singleton<GeneralDefine>.Instance.FriendGainEnergySingleNum;

                if (gainEnergyCallBack != null)
                {
                    gainEnergyCallBack(true);
                }

                break;
            case InCodes.OpNg:
                if (gainEnergyCallBack != null)
                {
                    gainEnergyCallBack(false);
                }
                break;
        }
    }

    /// <summary>
    /// 赠送好友能量回调
    /// </summary>
    private void OnRecv_DonateEnergy(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;

        switch (protoRecv.InCode)
        {
            case InCodes.OpOk:
                FriendSendEnergy FriendSendEnergy = (FriendSendEnergy)protoSend.ProtoBody;
                // Mirrors the gain handler: the matching friend's SendFlag is set through the same
                // read-modify-write on the list element.
                Friend friend = new Friend(); 

                for (int i = 0; i < friendList.Count; i++)
                {
                    // The match uses _receive_id from the sent FriendSendEnergy body. Every
                    // matching entry is marked, since the loop does not break.
                    if (friendList[i].PlayerId == FriendSendEnergy._receive_id)
                    {
                        friend = friendList[i];
                        friend.SendFlag = true;
                        friendList[i] = friend;
                    }
                }
                if (donateEnergyCallBack != null)
                {
                    donateEnergyCallBack(true);
                }

                break;
            case InCodes.OpNg:
                if (donateEnergyCallBack != null)
                {
                    donateEnergyCallBack(false);
                }
                break;
        }
    }



    /// <summary> 一键领取回调 </summary>
    private void OnRecv_OneKeyGain(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;

        switch (protoRecv.InCode)
        {
            case InCodes.FriendReceiveEnergyOnekeyOk:
                FriendReceiveEnergyOnekeyOk friendReceiveEnergyOnekeyOk = new FriendReceiveEnergyOnekeyOk();
                protoRecv.UnPack(friendReceiveEnergyOnekeyOk);

                // The server's total is narrowed from its wire type to int. Both GainedEnergyCount
                // and the callback use this value, for example 30 when _energy is 30.
                int gainValue = (int)friendReceiveEnergyOnekeyOk._energy;
                Friend friendTmp = new Friend();
                // Every friend's ReceiveFlag is cleared, whichever friends actually had energy.
                for (int i = 0; i < friendList.Count; i++)
                {
                    friendTmp = friendList[i];
                    friendTmp.ReceiveFlag = false;
                    friendList[i] = friendTmp;
                }


                // The red point is forced off instead of being recomputed as the single-gain path
                // does.
                recvEnergyRedPoint.Value = false;
                GainedEnergyCount += gainValue;

                if (oneKeyGainCallBack != null)
                {
                    oneKeyGainCallBack(true, gainValue);
                }
                break;

            case InCodes.OpNg:
                if (oneKeyGainCallBack != null)
                {
                    oneKeyGainCallBack(false, 0);
                }
                break;
        }
    }

    /// <summary>
    /// 一键赠送回调
    /// </summary>
    private void OnRecv_OneKeyDonate(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        isInquiring = false;

        switch (protoRecv.InCode)
        {
            case InCodes.OpOk:
                // On success every friend is marked as having been sent energy, with no per-friend
                // check.
                Friend friendTmp = new Friend();
                for (int i = 0; i < friendList.Count; i++)
                {
                    friendTmp = friendList[i];
                    friendTmp.SendFlag = true;
                    friendList[i] = friendTmp;
                }
                if (oneKeyDonateCallBack != null)
                {
                    oneKeyDonateCallBack(true);
                }
               
                break;

            case InCodes.OpNg:
                if (oneKeyDonateCallBack != null)
                {
                    oneKeyDonateCallBack(false);
                }
                break;
        }
    }

    /// <summary> 处理操作 </summary>
    private void ProcessFriendOpr(ProtoSend protoSend)
    {

        // Add, accept and delete all reply with FriendOpReturn, so the local change is chosen by
        // the OutCode of the request that was sent, and each branch casts ProtoBody to that
        // request's type.
        switch (protoSend.OutCode)
        {
            case OutCodes.FriendApplyAdd:
                GameMessage.TipsMessage(GameMessage.GetLang("FriendApply"));

                FriendApplyAdd friendApplyAdd = (FriendApplyAdd)protoSend.ProtoBody;
                int id = (int)friendApplyAdd._rid;
                // The target is removed from searchList, not from the friend list, because an
                // application does not create a friendship yet.
                DeleteApply(id);
                break;
            case OutCodes.FriendMangerAdd:
                FriendMangerAdd friendMangerAdd = (FriendMangerAdd)protoSend.ProtoBody;
                int senderId = (int)friendMangerAdd._sid;
                // A FriendMangerAdd with _result false is a rejection; it changes nothing on this
                // path, since rejections are handled in OnRecv_RejectApply.
                if (friendMangerAdd._result)
                {
                    DoAcceptFriendApply(senderId);
                }
                break;
            case OutCodes.FriendDelete:
                FriendDelete friendDelete = (FriendDelete)protoSend.ProtoBody;
                int deleteId = (int)friendDelete._id;

                // Logs an error and returns if the id is not a current friend.
                DoFriendDelete(deleteId);
                break;
        }
    }

    /// <summary> 设置申请人列表 </summary>
    private void SetApplyForFriendList(List<Friend> applyForFriendList)
    {
        // The reference is replaced. When a Do* helper passes back the same list after editing it,
        // this still recomputes the red point and raises the event.
        this.applicationList = applyForFriendList;

        // An empty list turns the add-request red point off, and any remaining applicant keeps it
        // on.
        addRequestRedPoint.Value = applicationList.Count > 0 ? true : false;

        if (ApplicationListChangeEvent != null)
        {
            ApplicationListChangeEvent();
        }
    }

    /// <summary> 设置 好友列表, 并通知UI更新</summary>
    private void SetMyFriendList(List<Friend> myFriendList)
    {
        // Assigns and notifies only; unlike the application setter, no red point is touched.
        this.friendList = myFriendList;

        if (FriendListChangeEvent != null)
        {
            FriendListChangeEvent();
        }
    }
    /// <summary>
    /// 设置搜索出来后的列表，并通知UI更新
    /// </summary>
    /// <param name="searchList"></param>
    private void SetSearchList(List<Friend> searchList)
    {
        // The parameter shadows the field; this.searchList is the field being replaced.
        this.searchList = searchList;
        if (SearchListChangeEvent != null)
        {
            SearchListChangeEvent();
        }
    }

    /// <summary>
    /// 设置 黑名单 列表，并通知UI更新
    /// </summary>
    /// <param name="blackList"></param>
    private void SetBlackList(List<Friend> blackList)
    {
        // The parameter shadows the field, which is why the assignment uses this.
        this.blackList = blackList;
        if (BlackListChangeEvent != null)
        {
            BlackListChangeEvent();
        }
    }

    /// <summary> 处理 拉黑 </summary>
    private void DoAddToBlackList(int id)
    {
        // The Contains check keeps the id list free of duplicates when the same player is blocked
        // twice. A list not yet queried stays null, so the next query loads the whole blacklist.
        if (blackListIDList != null && !blackListIDList.Contains(id))
        {
            blackListIDList.Add(id);
        }
    }

    /// <summary>
    /// 处理 好友删除
    /// </summary>
    private void DoFriendDelete(int id)
    {
        // Linear search for the first friend with this PlayerId.
        int curIndex = -1;
        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].PlayerId == id)
            {
                curIndex = i;
                break;
            }
        }
        if (curIndex == -1)
        {
            CatDebugger.LogError(string.Format("好友列表不存在 id = {0} 的好友。", id));
            return;
        }

        friendList.RemoveAt(curIndex);
        // The same list is passed back in so that FriendListChangeEvent fires after the in-place
        // removal.
        SetMyFriendList(friendList);
    }

    /// <summary> 处理 从黑名单中删除 </summary>
    private void DoRemoveFromBlackList(int id)
    {
        // The id list and the Friend list are cleaned separately. An id present in only one of
        // them is still removed from that one, before the error log below.
        if (blackListIDList.Contains(id))
        {
            blackListIDList.Remove(id);
        }

        int curIndex = -1;
        for (int i = 0; i < blackList.Count; i++)
        {
            if (blackList[i].PlayerId == id)
            {
                curIndex = i;
                break;
            }
        }
        if (curIndex == -1)
        {
            CatDebugger.LogError(string.Format("黑名单不存在 id = {0}", id));
            return;
        }

        blackList.RemoveAt(curIndex);
        SetBlackList(blackList);
    }

    /// <summary> 处理好友申请 </summary>
    private void DoAcceptFriendApply(int id)
    {
        int curIndex = -1;
        for (int i = 0; i < applicationList.Count; i++)
        {
            if (applicationList[i].PlayerId == id)
            {
                curIndex = i;
                break;
            }
        }
        if (curIndex == -1)
        {
            CatDebugger.LogError("待处理列表中不存在好友 id = " + id);
            return;
        }

        // The applicant's Friend entry is moved unchanged into friendList, so it keeps the data it
        // had as an application until the next friend query.
        Friend frined = applicationList[curIndex];
        applicationList.RemoveAt(curIndex);

        // 接受
        friendList.Add(frined);

        // The application list is set first, so addRequestRedPoint is updated before
        // FriendListChangeEvent fires.
        SetApplyForFriendList(applicationList);
        SetMyFriendList(friendList);
    }

    /// <summary> 处理拒绝 </summary>
    private void DoRejectFriendApply(int id)
    {
        int curIndex = -1;
        for (int i = 0; i < applicationList.Count; i++)
        {
            if (applicationList[i].PlayerId == id)
            {
                curIndex = i;
                break;
            }
        }
        if (curIndex == -1)
        {
            CatDebugger.LogError("待处理列表中不存在好友 id = " + id);
            return;
        }

        // Only the first matching entry is removed, even if the id appears more than once.
        applicationList.RemoveAt(curIndex);

        SetApplyForFriendList(applicationList);
    }

    /// <summary>
    /// 客户端处理一键同意的情况
    /// 当前申请人列表全部加入好友列表
    /// </summary>
    private void DoOneKeyAcceptFriendApply()
    {
        // All pending applicants are appended in their current order; duplicates already present
        // in friendList are not checked for.
        for (int i = 0; i < applicationList.Count; i++)
        {
            friendList.Add(applicationList[i]);
        }
        // Cleared after copying, so the loop above sees every applicant; on an empty list both
        // events still fire and the callback still gets true.
        applicationList.Clear();

        SetMyFriendList(friendList);
        SetApplyForFriendList(applicationList);
        if (oneKeyAcceptCallBack != null)
        {
            oneKeyAcceptCallBack(true);
        }
    }

    /// <summary>
    /// 客户端处理一键拒绝的情况
    /// 当前列表全部清除
    /// </summary>
    private void DoOneKeyRejectFriendApply()
    {
        // Applicants are dropped without any other list changing; SetApplyForFriendList then turns
        // the add-request red point off.
        applicationList.Clear();
        SetApplyForFriendList(applicationList);
        if (oneKeyRejectCallBack != null)
        {
            oneKeyRejectCallBack(true);
        }
    }

    /// <summary>
    /// Computes the invite red point from the current mission list on demand, independent of the
    /// recvInviteRedPoint property: true as soon as any mission has gainState 1.
    /// </summary>
    public bool FriendInviteHaveRedPoint()
    {
        for (int i = 0; i < friendInvateMissionList.Count; i++)
        {
            FriendInvateMission missionItem = friendInvateMissionList[i];
            if (missionItem.gainState == 1)
            {
                return true;
            }
        }
        return false;
    }

    #region private func
    private void FriendInvateMissionListSort()
    {
        // The comparison orders missions by ascending id, for example ids 5, 2, 9 become 2, 5, 9.
        // List.Sort is not stable, so missions with equal ids may swap places.
        friendInvateMissionList.Sort(delegate(FriendInvateMission f1, FriendInvateMission f2)
        {
            if (f1.id > f2.id)
            {
                return 1;
            }
            else if (f1.id == f2.id)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        });
    }

    #endregion

    /// <summary>
    /// 显示红点通知
    /// </summary>
    /// <param name="_notify"></param>
    private void OnFriendRedPointNotify(ProtoRecv _notify)
    {
        // Each bit of _value is a separate flag: bit 3 drives the add-request point and bit 4
        // drives the energy point.
        NeedUpdateNotify _needUpdateNotify = new NeedUpdateNotify();
        _notify.UnPack(_needUpdateNotify);

        // For example, a value of 24 has bits 3 and 4 set and turns both points on, while 8 turns
        // on only the add-request point. Any bit left clear turns its point off.
        this.SetAddRequestRedPoint((_needUpdateNotify._value & (1u << 3)) != 0);
        this.SetRecvEnergyRedPoint((_needUpdateNotify._value & (1u << 4)) != 0);
    }

    /// <summary>
    /// 邀请好友任务红点
    /// </summary>
    /// <param name="_notify"></param>
    private void OnInvitationCodeRewardRedPointNotify(ProtoRecv _notify)
    {
        InvitationCodeRewardRedPointNotify _needUpdateNotify = new InvitationCodeRewardRedPointNotify();
        _notify.UnPack(_needUpdateNotify);
        // The notify body is unpacked but its contents are not read; receiving the notification
        // alone turns the invite red point on.
        this.SetRecvInviteRedPoint(true);
    }
}
