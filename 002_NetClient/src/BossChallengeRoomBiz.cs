/*
 * Gives a boss-challenge room view a narrowed interface over the shared BossChallengeModel. The
 * model is fetched from PersistentMgr on every access, queries and requests pass straight through
 * to it, and the model's room events are re-raised as this object's own events. The constructor
 * caches the leader flag and the player's own slot and subscribes to nine model events. OnDispose
 * removes the same nine handlers, so it must run before the object is dropped or the model keeps
 * calling into it. Requests that take a caller callback store it in a field and route the model's
 * reply through a private handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// 挑战Boss的视图级业务逻辑集
public class BossChallengeRoomBiz : CatBizBase
{
    //---------------- 成员变量 --------------------
    // 请求、一些操作时用到
    private Action<bool> requestInviteeListCallBack = null;
    private Action<bool> kickMateCallBack = null;
    private Action<bool> beginFightCallBack = null;
    private Action<bool> leaveRoomCallBack = null;
    //---------------
    // 各类响应需要转发的事件
    public event Action roomDestroyEvent;
    public event Action beginFightEvent;
    public event Action cancelFightEvent;
    public event Action updateRewardIdEvent;
    public event Action inviteJoinEvent;
    public event Action worldInviteEvent;
    public event Action<int> mateJoinEvent;
    public event Action<int> mateLeaveEvent;
    public event Action<int> mateChangeReadyEvent;
    public event Action<int> mateChangeAssistEvent;
    public event Action<int> mateChangeBattleTeamEvent;

    //---------------- 构造函数 --------------------
    public BossChallengeRoomBiz()
    {
        // Both values are computed once here; later role or slot changes in the model do not
        // update them.
        isLeader = model.role == BossChallengeModel.Role.Leader;
        mySlot = GetMySlot();

        model.mateJoinEvent += OnMateJoin;
        model.mateLeaveEvent += OnMateLeave;
        model.mateChangeReadyEvent += OnMateChangeReady;
        model.mateChangeBattleTeamEvent += OnMateChangeBattleTeam;

        model.roomDestroyEvent += OnDestroyRoom;
        model.beginFightEvent += OnBeginFight;
        model.cancelFightEvent += OnCancelFight;
        model.updateRewardIdEvent += OnUpdateRewardIdEvent;
        model.mateChangeAssistEvent += OnMateChangeAssist;
    }

    //---------------- 属性定义 --------------------
    private BossChallengeModel model { get { return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>(); } }
    private FriendModel friendModel { get { return Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>(); } }
    private GuildModel guildModel { get { return Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>(); } }

    // 是否是房主视角(房主可以看到房间中的所有设定并操作，非房主只能看到自己的，并且不能操作)
    public bool isLeader { get; private set; }
    // 挑战的bossId
    public int bossId { get { return model.challengingBossId; } }
    // 挑战的bossLevel
    public int bossLevel { get { return model.challengingBossLevel; } }
    // 打赏的物品Id
    public int rewardId { get { return model.challengingRewardId; } }
    // 成员自身的slot
    public int mySlot { get; private set; }

    //---------------- 公开方法 --------------------
    // 检查房间中是否存在好友
    public bool ExistFriend()
    {
        bool ret = false;
        int myId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        BossChallengeTeammate mate = new BossChallengeTeammate();
        // Slots are numbered 1 to 3. Empty slots and the player's own slot are skipped, and the
        // search stops at the first friend found.
        for (int i = 1; i <= 3; ++i)
        { 
            // 存在玩家，并且该玩家不是自己
            if (TryGetTeammate(i, out mate) && mate.id != myId)
            {
                if (friendModel.IsFriend(mate.id))
                {
                    ret = true;
                    break;
                }
            }
        }
        return ret;
    }

    // 检查房间中是否存在公会成员
    public bool ExistGuildment()
    {
        bool ret = false;
        int myId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        BossChallengeTeammate mate = new BossChallengeTeammate();
        // Same walk as ExistFriend, but it tests guild membership instead of friendship.
        for (int i = 1; i <= 3; ++i)
        {
            // 存在玩家，并且该玩家不是自己
            if (TryGetTeammate(i, out mate) && mate.id != myId)
            {
                if (guildModel.IsGuildMember(mate.id))
                {
                    ret = true;
                    break;
                }
            }
        }
        return ret;
    }

    // 获取指定成员
    public bool TryGetTeammate(int _slot, out BossChallengeTeammate _mate)
    {
        return model.TryGetTeammate(_slot, out _mate);
    }

    // 检查指定成员是否存在
    public bool TeammateExists(int _slot)
    {
        // Only the return value matters; the out result is discarded.
        BossChallengeTeammate useless = null;
        return model.TryGetTeammate(_slot, out useless);
    }

    // 获取自己
    public BossChallengeTeammate GetMyTeammate()
    {
        BossChallengeTeammate mate = new BossChallengeTeammate();
        // The object created above is always replaced, because the out parameter must be assigned
        // by the model. If mySlot is 0 or no longer occupied, the result is whatever the model
        // leaves there.
        model.TryGetTeammate(mySlot, out mate);
        return mate;
    }

    // 请求好友列表或者公会成员列表
    public void RequestInviteeList(bool _fromFriend, bool _fromGuild, Action<bool> _callBack)
    { 
        // Only one caller callback is held at a time. A second request before the reply arrives
        // replaces the first request's callback.
        requestInviteeListCallBack = _callBack;
        model.RequestInviteeList(_fromFriend, _fromGuild, RequestInviteeListCallBack);
    }
    private void RequestInviteeListCallBack(bool _ok)
    {
        if (_ok)
        { }
        if (requestInviteeListCallBack != null)
        { 
            // Cleared after the call so the caller's callback fires at most once per request.
            requestInviteeListCallBack(_ok); 
            requestInviteeListCallBack = null;
        }
    }

    // 驱赶队员请求
    public void RequestKickMate(int _slot, Action<bool> _callBack)
    { 
        kickMateCallBack = _callBack;
        model.RequestKickMate(_slot, KickMateCallBack);
    }
    private void KickMateCallBack(bool _ok)
    { 
        if (_ok)
        { }
    }

    // 检查是否可以开始战斗
    public bool TestBeginFight(out int _error)
    {
        // Error codes: 0 allowed, 1 the caller is not the leader, 2 a member in slot 2 or 3 is not
        // ready. Slot 1 is not checked and empty slots pass. For example, slot 2 ready and slot 3
        // empty returns true.
        _error = 0;
        // 非房主
        if (!isLeader)
        {
            _error = 1;
            return false;
        }
        BossChallengeTeammate mate = new BossChallengeTeammate();
        // 2号位玩家没准备
        if (TryGetTeammate(2, out mate) && !mate.ready)
        {
            _error = 2;
            return false;
        }
        // 3号位玩家没准备
        if (TryGetTeammate(3, out mate) && !mate.ready)
        {
            _error = 2;
            return false;
        }
        return true;
    }

    // 开始战斗请求
    public void RequestFight(Action<bool> _callBack)
    { 
        beginFightCallBack = _callBack;
        model.RequestFight(BeginFightCallBack);
    }
    private void BeginFightCallBack(bool _ok)
    { 
        if (_ok)
        { }
    }

    // 离开房间
    public void RequestLeaveRoom(Action<bool> _callBack)
    { 
        leaveRoomCallBack = _callBack;
        model.RequestLeaveRoom(LeaveRoomCallBack);
    }
    private void LeaveRoomCallBack(bool _ok)
    { 
        if (_ok)
        { }
        if (leaveRoomCallBack != null)
        { 
            // Cleared after invoking, as with the invitee-list callback, so a repeated reply does
            // not call it again.
            leaveRoomCallBack(_ok); 
            leaveRoomCallBack = null;
        }
    }

    // 设置准备
    public void RequestSetReady(bool _ready)
    { 
        model.RequestSetReady(_ready, SetReadyCallBack);
    }
    private void SetReadyCallBack(bool _ok)
    {
        if (_ok)
        { }
    }

    // 设置助战请求
    public void RequestSetAssist(bool _assit)
    { 
        model.RequestSetAssist(_assit, SetAssitCallBack);
    }
    private void SetAssitCallBack(bool _ok)
    {
        if (_ok)
        { }
    }

    //------------------ 私有方法 -------------------
    // model中队友加入转发
    private void OnMateJoin(int _slot)
    {
        // Each forwarder checks for subscribers before raising, since invoking an event with no
        // handlers would throw a NullReferenceException.
        if (mateJoinEvent != null)
        {
            mateJoinEvent(_slot);
        }
    }

    // model中队友离开的转发
    private void OnMateLeave(int _slot)
    {
        if (mateLeaveEvent != null)
        {
            mateLeaveEvent(_slot);
        }
    }

    // model中队友准备的状态变化转发
    private void OnMateChangeReady(int _slot)
    {
        if (mateChangeReadyEvent != null)
        {
            mateChangeReadyEvent(_slot);
        }
    }

    // model中队友变更转发
    private void OnMateChangeBattleTeam(int _slot)
    { 
        if (mateChangeBattleTeamEvent != null)
        {
            mateChangeBattleTeamEvent(_slot);
        }
    }

    // model中响应房间被销毁
    private void OnDestroyRoom()
    {
        if (roomDestroyEvent != null)
        {
            roomDestroyEvent();
        }
    }
    // model中战斗开始的转发
    private void OnBeginFight()
    {
        if (beginFightEvent != null)
        {
            beginFightEvent();
        }
    }

    // model中处理取消战斗回包
    private void OnCancelFight()
    {
        if (cancelFightEvent != null)
        {
            cancelFightEvent();
        }
    }

    // model中处理更新房间情况
    private void OnUpdateRewardIdEvent()
    {
        if (updateRewardIdEvent != null)
        {
            updateRewardIdEvent();
        }
    }

    // model中队友变更助战转发
    private void OnMateChangeAssist(int _slot)
    {
        if (mateChangeAssistEvent != null)
        {
            mateChangeAssistEvent(_slot);
        }
    }

    // 获取自己的slot
    private int GetMySlot()
    {
        // Returns 0 when the player's id is not among the occupied slots. 0 is outside the 1 to 3
        // range used elsewhere in this class.
        int slot = 0;
        // 当前在房间里的插槽列表
        List<int> SlotList = model.GetAllMate();
        // 队员变量
        BossChallengeTeammate mate = new BossChallengeTeammate();
        // 获取自身id
        int myId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        // Walks the occupied slot numbers from GetAllMate in list order and stops at the first
        // mate whose id matches the player.
        for (int i = 0; i < SlotList.Count; ++i)
        {
            model.TryGetTeammate(SlotList[i], out mate);
            if (mate.id == myId)
            {
                slot = SlotList[i];
                break;
            }
        }
        return slot;
    }

    //----------------- BizBase回调区 ------------
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }
    protected override void OnDispose()
    {
        // Removes exactly the handlers added in the constructor. Without this, the model would
        // keep a reference to this object and keep raising events into it after the view closes.
        model.mateJoinEvent -= OnMateJoin;
        model.mateLeaveEvent -= OnMateLeave;
        model.mateChangeReadyEvent -= OnMateChangeReady;
        model.mateChangeBattleTeamEvent -= OnMateChangeBattleTeam;

        model.roomDestroyEvent -= OnDestroyRoom;
        model.beginFightEvent -= OnBeginFight;
        model.cancelFightEvent -= OnCancelFight;
        model.updateRewardIdEvent -= OnUpdateRewardIdEvent;
        model.mateChangeAssistEvent -= OnMateChangeAssist;
        base.OnDispose();
    }
}
