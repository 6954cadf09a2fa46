using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 好友界面业务
/// Backs the friend window and its rows: the page shown (friends, applications, black list,
/// search, invitations), edit mode, and the friend operations, which go to FriendModel. The
/// model's list changes are relayed to the window; energy given or taken and list positions are
/// announced by this biz's own events.
/// </summary>
public class FriendListBiz : CatBizBase
{
    private FriendModel model;
    private FriendFunctionType functionType;
    private bool editing;

    private Action<bool> gainEnergyCallBack;
    private Action<bool> donateEnergyCallBack;
    private Action<bool, int> oneKeyGainCallBack;
    private Action<bool> oneKeyDonateCallBack;

    #region 事件

    public event OnFriendListChange FriendListChangeEvent;
    public event OnFriendListChange ApplicationListChangeEvent;
    public event OnFriendListChange BlackListChangeEvent;
    public event OnFriendListChange SearchListChangeEvent;

    /// <summary> 页面切换 </summary>
    public event Action FunctionChangeEvent;

    /// <summary> 编辑状态切换 </summary>
    public event Action EditStateEvent;

    /// <summary> 领取了好友精力 </summary>
    public event Action GainEnergyOkEvent;

    /// <summary> 赠送了好友精力 </summary>
    public event Action DonateEnergyOkEvent;

    /// <summary> 从好友列表进入私聊 </summary>
    public event Action FriendListToChatEvent;

    /// <summary> A row was added or removed: the list keeps its scroll position </summary>
    public event Action FriendListSetPosEvent;

    /// <summary> An invitation mission changed (its id) </summary>
    public event Action<int> refurbishInviteMission;

    #endregion

    public FriendListBiz(FriendModel _model, FriendFunctionType _functionType)
    {
        model = _model;
        functionType = _functionType;
        model.FriendListChangeEvent += OnFriendListChange;
        model.ApplicationListChangeEvent += OnApplicationListChange;
        model.BlackListChangeEvent += OnBlackListChange;
        model.SearchListChangeEvent += OnSearchListChange;
    }

    /// <summary>
    /// Stops relaying the model's list changes (the window is closing).
    /// </summary>
    public void UnRegEvent()
    {
        model.FriendListChangeEvent -= OnFriendListChange;
        model.ApplicationListChangeEvent -= OnApplicationListChange;
        model.BlackListChangeEvent -= OnBlackListChange;
        model.SearchListChangeEvent -= OnSearchListChange;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        UnRegEvent();
    }

    #region 状态与数据

    public FriendFunctionType FunctionType
    {
        get { return functionType; }
        set
        {
            functionType = value;
            Raise(FunctionChangeEvent);
        }
    }

    public bool Editing
    {
        get { return editing; }
        set
        {
            editing = value;
            Raise(EditStateEvent);
        }
    }

    public List<Friend> FriendList { get { return model.FriendList; } }
    public List<Friend> ApplicationList { get { return model.ApplicationList; } }
    public List<Friend> BlackList { get { return model.BlackList; } }
    public List<Friend> SearchList { get { return model.SearchList; } }
    public List<FriendInvateMission> FriendInvateMissionList { get { return model.friendInvateMissionList; } }

    public int FriendCount { get { return model.FriendList.Count; } }
    public int FriendCountLimit { get { return model.FriendLimit; } }

    /// <summary> 今日已领取精力 </summary>
    public int gainedEnergyCount { get { return model.GainedEnergyCount; } }

    /// <summary> 今日可领取精力上限 </summary>
    public int GainEnergyLimit { get { return model.GainEnergyLimit; } }

    /// <summary>
    /// The friends in showing order: online first, then those with energy to take, then by level
    /// (high first), then the most recently online.
    /// </summary>
    public List<Friend> SortFriendList()
    {
        List<Friend> list = model.FriendList;
        list.Sort((a, b) =>
        {
            bool onlineA = a.LastOnlineTime == 0;
            bool onlineB = b.LastOnlineTime == 0;
            if (onlineA != onlineB)
            {
                return onlineA ? -1 : 1;
            }
            if (a.ReceiveFlag != b.ReceiveFlag)
            {
                return a.ReceiveFlag ? -1 : 1;
            }
            if (a.Level != b.Level)
            {
                return b.Level.CompareTo(a.Level);
            }
            return b.LastOnlineTime.CompareTo(a.LastOnlineTime);
        });
        return list;
    }

    /// <summary>
    /// A friend has energy to take and today's limit is not reached.
    /// </summary>
    public bool HaveUnGainEnergy()
    {
        if (model.GainedEnergyCount >= model.GainEnergyLimit)
        {
            return false;
        }
        return model.FriendList.Exists(x => x.ReceiveFlag);
    }

    /// <summary>
    /// A friend has not had energy from the player today.
    /// </summary>
    public bool HaveCanDonateFriend()
    {
        return model.FriendList.Exists(x => !x.SendFlag);
    }

    #endregion

    #region 查询

    public void QueryFriendList(Action<bool> _callBack)
    {
        model.QueryFriendList(_callBack);
    }

    public void QueryApplyList(Action<bool> _callBack)
    {
        model.QueryApplyList(_callBack);
    }

    public void QueryBlackList(Action<bool> _callBack)
    {
        model.QueryBlackList(_callBack);
    }

    public void QueryRecommendList(Action<bool> _callBack)
    {
        model.QueryRecommendList(_callBack);
    }

    public void QueryUserByName(string _name, Action<bool> _callBack)
    {
        model.QueryUserByName(_name, _callBack);
    }

    public void QueryFriendInvateMissionListCallBack(Action<bool> _callBack)
    {
        model.QueryFriendInvateMissionListCallBack(_callBack);
    }

    #endregion

    #region 操作

    public void AddFriend(int _playerId, Action<bool> _callBack)
    {
        model.AddFriend(_playerId, _callBack);
    }

    public void DeleteFriend(int _playerId, Action<bool> _callBack)
    {
        model.DeleteFriend(_playerId, ListOperation(_callBack));
    }

    public void AcceptApply(int _playerId, Action<bool> _callBack)
    {
        model.AcceptApply(_playerId, ListOperation(_callBack));
    }

    public void RejectApply(int _playerId, Action<bool> _callBack)
    {
        model.RejectApply(_playerId, ListOperation(_callBack));
    }

    public void RemoveBlackList(int _playerId, Action<bool> _callBack)
    {
        model.RemoveFromBlackList(_playerId, ListOperation(_callBack));
    }

    public void OneKeyAccept(Action<bool> _callBack)
    {
        model.OneKeyAcceptApply(_callBack);
    }

    public void OneKeyReject(Action<bool> _callBack)
    {
        model.OneKeyRejectApply(_callBack);
    }

    /// <summary>
    /// A row leaves its list: once the server agrees, the list keeps its scroll position.
    /// </summary>
    private Action<bool> ListOperation(Action<bool> _callBack)
    {
        return (bool _isOk) =>
        {
            if (_callBack != null)
            {
                _callBack(_isOk);
            }
            if (_isOk)
            {
                Raise(FriendListSetPosEvent);
            }
        };
    }

    public void GainEnergy(int _playerId, Action<bool> _callBack)
    {
        gainEnergyCallBack = _callBack;
        model.GainEnergy(_playerId, GainEnergyCallBack);
    }

    private void GainEnergyCallBack(bool _isOk)
    {
        if (gainEnergyCallBack != null)
        {
            Action<bool> callBack = gainEnergyCallBack;
            gainEnergyCallBack = null;
            callBack(_isOk);
        }
        if (_isOk)
        {
            Raise(GainEnergyOkEvent);
        }
    }

    public void DonateEnergy(int _playerId, Action<bool> _callBack)
    {
        donateEnergyCallBack = _callBack;
        model.DonateEnergy(_playerId, DonateEnergyCallBack);
    }

    private void DonateEnergyCallBack(bool _isOk)
    {
        if (donateEnergyCallBack != null)
        {
            Action<bool> callBack = donateEnergyCallBack;
            donateEnergyCallBack = null;
            callBack(_isOk);
        }
        if (_isOk)
        {
            Raise(DonateEnergyOkEvent);
        }
    }

    /// <summary>
    /// Takes the energy of every friend at once; the callback gets the energy taken.
    /// </summary>
    public void OneKeyGain(Action<bool, int> _callBack)
    {
        oneKeyGainCallBack = _callBack;
        model.OneKeyGain(OneKeyGainCallBack);
    }

    private void OneKeyGainCallBack(bool _isOk, int _energy)
    {
        if (oneKeyGainCallBack != null)
        {
            Action<bool, int> callBack = oneKeyGainCallBack;
            oneKeyGainCallBack = null;
            callBack(_isOk, _energy);
        }
        if (_isOk)
        {
            Raise(GainEnergyOkEvent);
        }
    }

    public void OneKeyDonate(Action<bool> _callBack)
    {
        oneKeyDonateCallBack = _callBack;
        model.OneKeyDonate(OneKeyDonateCallBack);
    }

    private void OneKeyDonateCallBack(bool _isOk)
    {
        if (oneKeyDonateCallBack != null)
        {
            Action<bool> callBack = oneKeyDonateCallBack;
            oneKeyDonateCallBack = null;
            callBack(_isOk);
        }
        if (_isOk)
        {
            Raise(DonateEnergyOkEvent);
        }
    }

    /// <summary>
    /// Opens a private chat with the friend; the friend window closes.
    /// </summary>
    public void FriendListToChat(Friend _friend)
    {
        ChatModel chatModel = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
        chatModel.FriendListToChat(_friend);
        Raise(FriendListToChatEvent);
    }

    #endregion

    #region 邀请

    /// <summary>
    /// Claims an invitation mission's reward: the reward is shown and the mission's row redraws.
    /// </summary>
    public void GetInvitationRewardCallBack(int _id)
    {
        model.GetInvitationRewardCallBack(OnGetInvitationReward, _id);
    }

    private void OnGetInvitationReward(int _id, GainItemBatch _rewards)
    {
        if (_rewards != null)
        {
            AwardReceiveBiz awardBiz = new AwardReceiveBiz(_rewards._hero_set, _rewards._equip_set, _rewards._item_set);
            Singleton<UIWindowController>.Instance.OpenWindow(eUIName.AwardReceiveWin.ToString(), awardBiz);
        }
        if (refurbishInviteMission != null)
        {
            refurbishInviteMission(_id);
        }
    }

    /// <summary>
    /// The players the player invited; the list window opens once they are loaded.
    /// </summary>
    public void OpenFriendInviteeListWin()
    {
        FriendInviteeListBiz inviteeBiz = new FriendInviteeListBiz();
        inviteeBiz.RequestFriendInviteMissionList((bool _isOk) =>
        {
            if (_isOk)
            {
                Singleton<UIWindowController>.Instance.OpenWindow("FriendInviteeListWin", inviteeBiz);
            }
        });
    }

    /// <summary>
    /// The invitation code window: to enter someone's code (_isInput) or to show the player's own.
    /// </summary>
    public void OpenFriendInviteCodeWin(bool _isInput)
    {
        FriendInviteeListBiz inviteeBiz = new FriendInviteeListBiz();
        if (_isInput)
        {
            inviteeBiz.OpenInputFriendInviteCode();
        }
        else
        {
            inviteeBiz.OpenFriendInviteCode();
        }
    }

    #endregion

    private void OnFriendListChange() { RaiseList(FriendListChangeEvent); }
    private void OnApplicationListChange() { RaiseList(ApplicationListChangeEvent); }
    private void OnBlackListChange() { RaiseList(BlackListChangeEvent); }
    private void OnSearchListChange() { RaiseList(SearchListChangeEvent); }

    private static void RaiseList(OnFriendListChange _event)
    {
        if (_event != null)
        {
            _event();
        }
    }

    private static void Raise(Action _event)
    {
        if (_event != null)
        {
            _event();
        }
    }
}
