/*
 * Keeps the client-side state of the boss invasion. Requests go out through ProtoSender, each with
 * a private OnRecv handler, and the server pushes registered in Init update the three-slot team,
 * the invitations and the counters. Each Request stores its callback, and sometimes a player id,
 * in one field, so only one call of each kind can be pending at a time. The handler reads the
 * reply, updates state and then fires that callback once. Successful replies and pushes raise the
 * global or per-slot events so views can redraw. Init must run before anything is expected from
 * the pushes, and Unit removes the same handlers.
 */
using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// Boss入侵持久化数据
/// The boss invasion: the boss that invades the player (ownBIData, from BossTriggerNotify), the
/// team of three that fights it (slot 0 the leader, slots 1 and 2 the assistants), the
/// invitations to help other players' bosses, and the day's kill, purchase and downgrade counts.
/// As leader the player creates the team, invites, kicks and starts the fight; as assistant the
/// player accepts an invitation, sets the heroes, gets ready or leaves. The server tells every
/// member about the others (Boss*Notify) and the team events carry the slot that changed.
/// </summary>
public class BossInvadeModel : IPersistent
{
    // 队伍人数
    private const int TEAM_SIZE = 3;

    /// <summary> 自己的入侵Boss </summary>
    public BIData ownBIData;

    /// <summary> 协助的Boss(作为队员加入的队伍) </summary>
    public BIData assistBIData;

    /// <summary> 作为队员时自己所在的位置(1或2) </summary>
    public int assistorIndex;

    /// <summary> 今日已获得奖励(击杀)次数 </summary>
    public int bossRewardTimes;

    /// <summary> 今日已购买的击杀次数 </summary>
    public int bossBuyTimes;

    /// <summary> 本周已降级次数 </summary>
    public int bossDowngradeTimes;

    /// <summary>
    /// 排行奖励标记
    /// Above 0 while a rank reward waits.
    /// </summary>
    public int bossRankAwardFlag;

    /// <summary> 下次可以全服邀请的时间 </summary>
    public DateTime globalInviteeAllowTime = DateTime.Now;

    // 队伍: 0 队长, 1 2 队员
    private BITeammate[] team = new BITeammate[TEAM_SIZE];

    private List<BILuckyHero> luckyHeroList = new List<BILuckyHero>();
    /// <summary>
    /// Each PlayerId appears here at most once: OnInviteJoinNotify removes an older entry from the
    /// same player before appending the new one.
    /// </summary>
    private List<BIInviteJoinNotify> inviteJoinNotifyList = new List<BIInviteJoinNotify>();

    #region 事件

    /// <summary> 有Boss入侵 </summary>
    public event BIGlobalHandler BossInvadeBeginEvent;

    /// <summary> 入侵的Boss离开(放弃或被击杀) </summary>
    public event BIGlobalHandler BossInvadeEndEvent;

    /// <summary> 邀请列表变了(收到或处理了邀请) </summary>
    public event BIGlobalHandler BossInvadeInviteJoinEvent;

    /// <summary>
    /// These events pass the slot index, 0 to 2, that changed. OnDestroyTeamNotify raises
    /// LeaveTeamEvent with 0 to stand for the whole team.
    /// </summary>
    public event BITeammateOperationHandler JoinTeamEvent;
    public event BITeammateOperationHandler LeaveTeamEvent;
    public event BITeammateOperationHandler KickTeammateEvent;
    public event BITeammateOperationHandler ChangeReadyEvent;
    public event BITeammateOperationHandler ChangeHeroesEvent;

    /// <summary>
    /// 领取积分奖励
    /// Success, the items and the boss whose rank reward was claimed.
    /// </summary>
    public event Action<bool, List<OtherItem2>, int> GetScoreRewardsEvent;

    #endregion

    #region 回调

    /// <summary>
    /// Pending-reply fields. Each Request overwrites its own field, so calling again before the
    /// reply arrives means the earlier caller's callback never fires. The player id fields beside
    /// them record which player the pending request was about, because the OK handlers read the
    /// player from these fields, not from the reply.
    /// </summary>
    private Action<bool> createTeamCallBack;
    private Action<bool> destroyTeamCallBack;
    private Action<bool, List<BIInviteeData>> queryInviteeListCallBack;
    private Action<bool, int, int> inviteJoinCallBack;
    private int invitePlayerId;
    private Action<bool> globalInviteJoinCallBack;
    private Action<bool, int> kickTeammateCallBack;
    private int kickPlayerId;
    private Action<bool> beginFightCallBack;
    private Action<bool> acceptJoinCallBack;
    private int acceptPlayerId;
    private bool acceptSetForm;
    private Action<bool> refuseJoinCallBack;
    private int refusePlayerId;
    private Action<bool> leaveTeamCallBack;
    private Action<bool> setReadyCallBack;
    private Action<bool> cancelReadyCallBack;
    private Action<bool, int> setFormCallBack;
    private List<int> setFormHeroIds;
    private Action<bool> leaveBossFightCallBack;
    private Action<bool> buyRewardTimesCallBack;
    private Action<bool> downGradeCallBack;
    private Action<bool, BossRankListData> queryRankListCallBack;

    #endregion

    /// <summary>
    /// ClearTeam runs first, so the slots are reset before any push can land. Every handler
    /// registered here must be unregistered in Unit with the same method.
    /// </summary>
    public void Init()
    {
        ClearTeam();
        LogicSession.Instance.RegNotifyHandler(InCodes.BossTriggerNotify, OnBossTriggerNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossInviteJoinNotify, OnInviteJoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossAddTeammateNotify, OnAddTeammateNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossLeaveTeamNotify, OnLeaveTeamNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossKickTeammateNotify, OnKickTeammateNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossDestroyTeamNotify, OnDestroyTeamNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossSetReadyNotify, OnSetReadyNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossCancelReadyNotify, OnCancelReadyNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.BossChangeFormNotify, OnChangeFormNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnResetNotify);
    }

    /// <summary>
    /// Mirrors Init handler for handler. The team, invitations and counters keep their current
    /// values.
    /// </summary>
    public void Unit()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossTriggerNotify, OnBossTriggerNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossInviteJoinNotify, OnInviteJoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossAddTeammateNotify, OnAddTeammateNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossLeaveTeamNotify, OnLeaveTeamNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossKickTeammateNotify, OnKickTeammateNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossDestroyTeamNotify, OnDestroyTeamNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossSetReadyNotify, OnSetReadyNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossCancelReadyNotify, OnCancelReadyNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.BossChangeFormNotify, OnChangeFormNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnResetNotify);
    }

    #region 数据

    /// <summary>
    /// Slot accessors. An empty slot has PlayerId 0, which GetTeamIndex and OnAddTeammateNotify
    /// treat as free.
    /// </summary>
    public BITeammate teamLeader { get { return team[0]; } }

    public BITeammate teammate01 { get { return team[1]; } }

    public BITeammate teammate02 { get { return team[2]; } }

    /// <summary> 幸运英雄(攻击加成) </summary>
    public List<BILuckyHero> LuckyHeroList { get { return luckyHeroList; } }

    /// <summary>
    /// 收到的邀请
    /// Oldest first.
    /// </summary>
    public List<BIInviteJoinNotify> BossInviteJoinNotifyList { get { return inviteJoinNotifyList; } }

    /// <summary>
    /// The boss actor of a boss at a level, from the boss raid table.
    /// </summary>
    public static int QueryBossActorId(int _bossId, int _bossLevel)
    {
        RefbossRaid refData = RefbossRaid.GetRefData(_bossId, _bossLevel);
        // Returns 0 when the table has no row for that pair of boss and level.
        return refData != null ? refData.actorId : 0;
    }

    /// <summary>
    /// The invitation from the player, or an empty one (PlayerId 0).
    /// </summary>
    public BIInviteJoinNotify QueryInvitationNotify(int _playerId)
    {
        // This is a linear scan. Because pushes remove duplicates per player, the first match is
        // the only one. Callers tell "not found" by PlayerId 0 in the returned object.
        for (int i = 0; i < inviteJoinNotifyList.Count; i++)
        {
            if (inviteJoinNotifyList[i].PlayerId == _playerId)
            {
                return inviteJoinNotifyList[i];
            }
        }
        return new BIInviteJoinNotify();
    }

    /// <summary>
    /// The newest invitations, at most _count, newest first.
    /// </summary>
    public List<BIInviteJoinNotify> QueryLastestInviteJoinNotify(int _count)
    {
        List<BIInviteJoinNotify> result = new List<BIInviteJoinNotify>();
        // Walks from the end so the newest come first. Example: a list [A, B, C, D] with _count 2
        // gives [D, C]. A _count of 0 or less gives an empty list.
        for (int i = inviteJoinNotifyList.Count - 1; i >= 0 && result.Count < _count; i--)
        {
            result.Add(inviteJoinNotifyList[i]);
        }
        return result;
    }

    /// <summary>
    /// The slot of a team member, or -1.
    /// </summary>
    private int GetTeamIndex(int _playerId)
    {
        for (int i = 0; i < TEAM_SIZE; i++)
        {
            // The PlayerId != 0 guard keeps a lookup for 0 from matching an empty slot.
            if (team[i].PlayerId != 0 && team[i].PlayerId == _playerId)
            {
                return i;
            }
        }
        return -1;
    }

    private void ClearTeam()
    {
        for (int i = 0; i < TEAM_SIZE; i++)
        {
            team[i].Reset();
        }
        // Only RequestAcceptJoin sets assistorIndex to a member slot, so 0 here is also the value
        // a leader keeps.
        assistorIndex = 0;
    }

    private void RemoveInvitation(int _playerId)
    {
        // The event fires only when something was actually removed, so dropping an invitation that
        // is not in the list raises nothing.
        if (inviteJoinNotifyList.RemoveAll(x => x.PlayerId == _playerId) > 0)
        {
            Raise(BossInvadeInviteJoinEvent);
        }
    }

    #endregion

    #region 队长

    /// <summary>
    /// Creates the team for the player's own boss, with the player as leader.
    /// </summary>
    public void RequestCreateTeam(Action<bool> _callBack)
    {
        createTeamCallBack = _callBack;
        ProtoSender.Send_BossCreateTeam(OnRecv_CreateTeam);
    }

    private void OnRecv_CreateTeam(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // The team is rebuilt only on OpOk: all slots are cleared, then slot 0 is filled from the
        // player's own CharacterMgr values. On failure the team is left untouched and the callback
        // gets false.
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            ClearTeam();
            CharacterMgr character = Singleton<CharacterMgr>.Instance;
            BITeammate leader = new BITeammate();
            leader.PlayerId = character.PlayerId.Value;
            leader.Name = character.TeamName.Value;
            leader.GuildName = character.GuildName.Value;
            leader.Level = character.TeamLevel.Value;
            leader.Power = character.CombatPower.Value;
            // The leader is ready by leading; the heroes come with the first form change.
            leader.Ready = true;
            leader.HeroList = new List<BIHero>();
            team[0] = leader;
        }
        Callback(ref createTeamCallBack, ok);
    }

    public void RequestDestroyTeam(Action<bool> _callBack)
    {
        destroyTeamCallBack = _callBack;
        ProtoSender.Send_BossDestroyTeam(OnRecv_DestroyTeam);
    }

    private void OnRecv_DestroyTeam(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Only the slots are cleared. The player's own boss in ownBIData is kept, unlike in
            // RequestLeaveBossFight.
            ClearTeam();
        }
        Callback(ref destroyTeamCallBack, ok);
    }

    /// <summary>
    /// Friends and guild members who may be invited.
    /// </summary>
    public void RequestQueryInviteeList(Action<bool, List<BIInviteeData>> _callBack)
    {
        queryInviteeListCallBack = _callBack;
        ProtoSender.Send_BossQueryInviteeList(OnRecv_QueryInviteeList);
    }

    private void OnRecv_QueryInviteeList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        List<BIInviteeData> list = new List<BIInviteeData>();
        // Any reply code other than BossQueryInviteeList2Ok gives false and an empty list, never
        // null, so callers can iterate over the result either way.
        if (_protoRecv.InCode == InCodes.BossQueryInviteeList2Ok)
        {
            BossQueryInviteeList2Ok _protoBody = new BossQueryInviteeList2Ok();
            _protoRecv.UnPack(_protoBody);
            for (int i = 0; i < _protoBody._invitees.Count; i++)
            {
                list.Add(new BIInviteeData(_protoBody._invitees[i]));
            }
            ok = true;
        }
        // This is the same take-then-clear pattern as Callback, written out here because the
        // callback has a different signature.
        if (queryInviteeListCallBack != null)
        {
            Action<bool, List<BIInviteeData>> callBack = queryInviteeListCallBack;
            queryInviteeListCallBack = null;
            callBack(ok, list);
        }
    }

    /// <summary>
    /// The callback gets the result, the player and on failure the server's reason (1 offline,
    /// 2 busy, 3 team full, 4 already in the team).
    /// </summary>
    public void RequestInviteJoin(int _playerId, Action<bool, int, int> _callBack)
    {
        inviteJoinCallBack = _callBack;
        invitePlayerId = _playerId;
        ProtoSender.Send_BossInviteJoin((uint)_playerId, OnRecv_InviteJoin);
    }

    private void OnRecv_InviteJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // reason stays 0 on OpOk and on any failure code other than OpNg2. invitePlayerId is
        // passed back so the caller knows which player the result is for.
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        int reason = 0;
        if (_protoRecv.InCode == InCodes.OpNg2)
        {
            OpNg2 _protoBody = new OpNg2();
            _protoRecv.UnPack(_protoBody);
            reason = (int)_protoBody._err_code;
        }
        if (inviteJoinCallBack != null)
        {
            Action<bool, int, int> callBack = inviteJoinCallBack;
            inviteJoinCallBack = null;
            callBack(ok, invitePlayerId, reason);
        }
    }

    /// <summary>
    /// Invites every online player; the next world invitation waits for the configured time
    /// (RefGeneral BossWorldInviteCD, seconds).
    /// </summary>
    public void RequestGlobalInviteJoin(Action<bool> _callBack)
    {
        globalInviteJoinCallBack = _callBack;
        ProtoSender.Send_BossGlobalInviteJoin(OnRecv_GlobalInviteJoin);
    }

    private void OnRecv_GlobalInviteJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // The cooldown is measured on the client clock from the moment the reply arrives. For
            // example, a BossWorldInviteCD of 60 puts the next allowed world invitation one minute
            // ahead.
            globalInviteeAllowTime = DateTime.Now.AddSeconds(RefGeneral.GetIntValue("BossWorldInviteCD", 0));
        }
        Callback(ref globalInviteJoinCallBack, ok);
    }

    /// <summary>
    /// The callback gets the result and the slot the kicked player left.
    /// </summary>
    public void RequestKickTeammate(int _playerId, Action<bool, int> _callBack)
    {
        kickTeammateCallBack = _callBack;
        kickPlayerId = _playerId;
        ProtoSender.Send_BossKickTeammate((uint)_playerId, OnRecv_KickTeammate);
    }

    private void OnRecv_KickTeammate(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        // The slot is looked up before any reset, so the callback gets the slot that was freed, or
        // -1 if the player was not on the team. Because of the index > 0 test, the leader's slot
        // is never reset here.
        int index = GetTeamIndex(kickPlayerId);
        if (ok && index > 0)
        {
            team[index].Reset();
        }
        if (kickTeammateCallBack != null)
        {
            Action<bool, int> callBack = kickTeammateCallBack;
            kickTeammateCallBack = null;
            callBack(ok, index);
        }
    }

    public void RequestBeginFight(Action<bool> _callBack)
    {
        beginFightCallBack = _callBack;
        ProtoSender.Send_BossBeginFight(OnRecv_BeginFight);
    }

    private void OnRecv_BeginFight(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // No local state changes. Only OpOk versus any other code is passed on.
        Callback(ref beginFightCallBack, _protoRecv.InCode == InCodes.OpOk);
    }

    /// <summary>
    /// Gives up the player's own boss: it leaves, with its team.
    /// </summary>
    public void RequestLeaveBossFight(Action<bool> _callBack)
    {
        leaveBossFightCallBack = _callBack;
        ProtoSender.Send_BossDestroyAdvancingBoss(OnRecv_LeaveBossFight);
    }

    private void OnRecv_LeaveBossFight(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // The player's own boss is cleared on success, but the team is cleared only if the
            // player leads it. A team joined as a member therefore survives giving up the player's
            // own boss. BossInvadeEndEvent fires only on success.
            ownBIData.Reset();
            if (team[0].PlayerId == Singleton<CharacterMgr>.Instance.PlayerId.Value)
            {
                ClearTeam();
            }
            Raise(BossInvadeEndEvent);
        }
        Callback(ref leaveBossFightCallBack, ok);
    }

    /// <summary>
    /// Buys one more kill for today.
    /// </summary>
    public void RequestBuyRewardTimes(Action<bool> _callBack)
    {
        buyRewardTimesCallBack = _callBack;
        ProtoSender.Send_BossBuyRewardTimes(OnRecv_BuyRewardTimes);
    }

    private void OnRecv_BuyRewardTimes(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.BossBuyRewardTimesOk)
        {
            BossBuyRewardTimesOk _protoBody = new BossBuyRewardTimesOk();
            _protoRecv.UnPack(_protoBody);
            // Both counters are replaced with the server's values rather than incremented, so the
            // client matches the server after each purchase.
            bossRewardTimes = _protoBody._boss_reward_times;
            bossBuyTimes = _protoBody._boss_buy_times;
            ok = true;
        }
        Callback(ref buyRewardTimesCallBack, ok);
    }

    /// <summary>
    /// Lowers the boss's level by one (a few times a week).
    /// </summary>
    public void RequestBossDownGrade(int _bossId, Action<bool> _callBack)
    {
        downGradeCallBack = _callBack;
        ProtoSender.Send_BossDownGrade(_bossId, OnRecv_BossDownGrade);
    }

    private void OnRecv_BossDownGrade(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        if (_protoRecv.InCode == InCodes.BossDowngradeOk)
        {
            BossDowngradeOk _protoBody = new BossDowngradeOk();
            _protoRecv.UnPack(_protoBody);
            // The weekly count is likewise taken from the server, not incremented locally.
            bossDowngradeTimes = _protoBody._boss_downgrade_times;
            ok = true;
        }
        Callback(ref downGradeCallBack, ok);
    }

    /// <summary>
    /// The damage ranking of a boss.
    /// </summary>
    public void RequestQueryRankList(int _bossId, Action<bool, BossRankListData> _callBack)
    {
        queryRankListCallBack = _callBack;
        ProtoSender.Send_BossQueryRankList(OnRecv_QueryRankList);
    }

    private void OnRecv_QueryRankList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        // data starts as an empty BossRankListData, so the callback never gets null on failure.
        BossRankListData data = new BossRankListData();
        if (_protoRecv.InCode == InCodes.BossQueryRankListOk)
        {
            BossQueryRankListOk _protoBody = new BossQueryRankListOk();
            _protoRecv.UnPack(_protoBody);
            data = new BossRankListData(_protoBody);
            ok = true;
        }
        if (queryRankListCallBack != null)
        {
            Action<bool, BossRankListData> callBack = queryRankListCallBack;
            queryRankListCallBack = null;
            callBack(ok, data);
        }
    }

    #endregion

    #region 队员

    /// <summary>
    /// Joins the team of the player who invited. With _setForm the boss invasion attack team is
    /// sent as the heroes right after.
    /// </summary>
    public void RequestAcceptJoin(int _playerId, string _token, bool _setForm, Action<bool> _callBack)
    {
        acceptJoinCallBack = _callBack;
        acceptPlayerId = _playerId;
        acceptSetForm = _setForm;
        ProtoSender.Send_BossAcceptJoin((uint)_playerId, _token, OnRecv_AcceptJoin);
    }

    private void OnRecv_AcceptJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        if (_protoRecv.InCode != InCodes.BossAcceptJoinOk)
        {
            // A refused or stale invitation is dropped.
            RemoveInvitation(acceptPlayerId);
            // The invitation is removed before the callback, so a view that refreshes on
            // BossInvadeInviteJoinEvent already no longer shows it.
            Callback(ref acceptJoinCallBack, false);
            return;
        }
        BossAcceptJoinOk _protoBody = new BossAcceptJoinOk();
        _protoRecv.UnPack(_protoBody);
        // The remaining seconds are cast to int from the wire field.
        assistBIData = new BIData(_protoBody._boss_id, _protoBody._boss_level, (int)_protoBody._seconds_left);
        ClearTeam();
        // The inviter leads; the others fill slots 1 and 2 in the server's order.
        int myId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        int next = 1;
        for (int i = 0; i < _protoBody._teammates.Count; i++)
        {
            BITeammate mate = new BITeammate(_protoBody._teammates[i]);
            // Example: teammates [B, A, C] with inviter A put A in slot 0, B in slot 1 and C in
            // slot 2. A fourth player who is not the inviter would get index 3 and end the loop.
            // If the inviter is not in the list, slot 0 stays empty.
            int index = mate.PlayerId == acceptPlayerId ? 0 : next++;
            if (index >= TEAM_SIZE)
            {
                break;
            }
            team[index] = mate;
            // assistorIndex changes only when the player's own id is in the list; otherwise it
            // stays 0 from ClearTeam.
            if (mate.PlayerId == myId)
            {
                assistorIndex = index;
            }
        }
        RemoveInvitation(acceptPlayerId);

        // With _setForm, the accept callback is chained to the form reply, so it reports true only
        // if setting the heroes also succeeds. The team is already joined locally either way.
        if (acceptSetForm)
        {
            int formId = DungeonTeamIds.Get(EDungeonType.BossInvade, EDungeonTeamType.Attacker);
            List<int> heroIds = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(formId).HeroList;
            RequestSetForm(heroIds, 0, (_ok, _power) => Callback(ref acceptJoinCallBack, _ok));
        }
        else
        {
            Callback(ref acceptJoinCallBack, true);
        }
    }

    public void RequestRefuseJoin(int _playerId, int _reason, Action<bool> _callBack)
    {
        refuseJoinCallBack = _callBack;
        refusePlayerId = _playerId;
        // _reason is cast to byte for sending, so values above 255 wrap.
        ProtoSender.Send_BossRefuseJoin((uint)_playerId, (byte)_reason, OnRecv_RefuseJoin);
    }

    private void OnRecv_RefuseJoin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // The invitation is kept if the refusal fails, so the player can try again.
            RemoveInvitation(refusePlayerId);
        }
        Callback(ref refuseJoinCallBack, ok);
    }

    public void RequestLeaveTeam(Action<bool> _callBack)
    {
        leaveTeamCallBack = _callBack;
        ProtoSender.Send_BossLeaveTeam(OnRecv_LeaveTeam);
    }

    private void OnRecv_LeaveTeam(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Leaving clears the local team and the assisted boss. The player's own boss is not
            // affected.
            ClearTeam();
            assistBIData.Reset();
        }
        Callback(ref leaveTeamCallBack, ok);
    }

    public void RequestSetReady(Action<bool> _callBack)
    {
        setReadyCallBack = _callBack;
        ProtoSender.Send_BossSetReady(OnRecv_SetReady);
    }

    private void OnRecv_SetReady(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            // Marks the player's own slot through the same SetReady the pushes use, which also
            // raises ChangeReadyEvent. If the player is in no slot, nothing changes, but the
            // callback still gets true.
            SetReady(Singleton<CharacterMgr>.Instance.PlayerId.Value, true);
        }
        Callback(ref setReadyCallBack, ok);
    }

    public void RequestCancelReady(Action<bool> _callBack)
    {
        cancelReadyCallBack = _callBack;
        ProtoSender.Send_BossCancelReady(OnRecv_CancelReady);
    }

    private void OnRecv_CancelReady(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = _protoRecv.InCode == InCodes.OpOk;
        if (ok)
        {
            SetReady(Singleton<CharacterMgr>.Instance.PlayerId.Value, false);
        }
        Callback(ref cancelReadyCallBack, ok);
    }

    /// <summary>
    /// Sends the heroes the player fights with; the callback gets the team's power.
    /// </summary>
    public void RequestSetForm(List<int> _heroIds, int _comboIdx, Action<bool, int> _callBack)
    {
        setFormCallBack = _callBack;
        // A copy is kept so OnRecv_SetForm builds the hero list from the ids that were sent, even
        // if the caller later changes its list.
        setFormHeroIds = new List<int>(_heroIds);
        List<ushort> heroIdSet = new List<ushort>();
        for (int i = 0; i < _heroIds.Count; i++)
        {
            // Hero ids are cast to ushort and the combo index to byte, so larger values wrap.
            heroIdSet.Add((ushort)_heroIds[i]);
        }
        ProtoSender.Send_BossSetForm(heroIdSet, (byte)_comboIdx, OnRecv_SetForm);
    }

    private void OnRecv_SetForm(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool ok = false;
        int power = 0;
        if (_protoRecv.InCode == InCodes.BossSetFormOk)
        {
            BossSetFormOk _protoBody = new BossSetFormOk();
            _protoRecv.UnPack(_protoBody);
            power = (int)_protoBody._power;
            // Only the player's own slot is updated, with the power from the server and hero
            // details built from local data.
            int index = GetTeamIndex(Singleton<CharacterMgr>.Instance.PlayerId.Value);
            if (index >= 0)
            {
                team[index].Power = power;
                team[index].HeroList = GetLocalHeroes(setFormHeroIds);
            }
            ok = true;
        }
        if (setFormCallBack != null)
        {
            Action<bool, int> callBack = setFormCallBack;
            setFormCallBack = null;
            callBack(ok, power);
        }
    }

    /// <summary>
    /// The player's own heroes as the team shows them.
    /// </summary>
    private static List<BIHero> GetLocalHeroes(List<int> _heroIds)
    {
        List<BIHero> list = new List<BIHero>();
        for (int i = 0; i < _heroIds.Count; i++)
        {
            // The hero details are read from the local hero module when the reply arrives, not
            // from the server.
            HeroModule.BoHeroInfoStruct data = HeroModule.BizHero.GetBoHeroData(_heroIds[i]);
            BIHero hero = new BIHero();
            hero.heroId = _heroIds[i];
            hero.level = data.level;
            hero.starLevel = data.starLevel;
            hero.rankLevel = data.rankLevel;
            hero.breakLevel = data.breakLevel;
            list.Add(hero);
        }
        return list;
    }

    #endregion

    #region 推送

    private void OnBossTriggerNotify(ProtoRecv _protoRecv)
    {
        BossTriggerNotify _notify = new BossTriggerNotify();
        _protoRecv.UnPack(_notify);
        // Each trigger replaces ownBIData entirely and raises BossInvadeBeginEvent, even if a boss
        // was already present.
        ownBIData = new BIData(_notify);
        Raise(BossInvadeBeginEvent);
    }

    private void OnInviteJoinNotify(ProtoRecv _protoRecv)
    {
        BossInviteJoinNotify _notify = new BossInviteJoinNotify();
        _protoRecv.UnPack(_notify);
        BIInviteJoinNotify invitation = new BIInviteJoinNotify(_notify);
        // A new invitation from the same player replaces the old one.
        inviteJoinNotifyList.RemoveAll(x => x.PlayerId == invitation.PlayerId);
        inviteJoinNotifyList.Add(invitation);
        Raise(BossInvadeInviteJoinEvent);
    }

    private void OnAddTeammateNotify(ProtoRecv _protoRecv)
    {
        BossAddTeammateNotify _notify = new BossAddTeammateNotify();
        _protoRecv.UnPack(_notify);
        BITeammate mate = new BITeammate(_notify._teammate);
        int index = GetTeamIndex(mate.PlayerId);
        // A player who is already on the team keeps their slot, so a repeated notice just
        // refreshes it. Otherwise the first empty slot from 1 upward is taken; slot 0 is never
        // filled here. Example: slots [L, empty, C] put the newcomer in slot 1.
        for (int i = 1; i < TEAM_SIZE && index < 0; i++)
        {
            if (team[i].PlayerId == 0)
            {
                index = i;
            }
        }
        // When both member slots are full, the notice is logged and dropped, and no event is
        // raised.
        if (index < 0)
        {
            CatDebugger.LogError(string.Format("BossInvadeModel: no free slot for player {0}", mate.PlayerId));
            return;
        }
        team[index] = mate;
        RaiseTeammate(JoinTeamEvent, index);
    }

    private void OnLeaveTeamNotify(ProtoRecv _protoRecv)
    {
        BossLeaveTeamNotify _notify = new BossLeaveTeamNotify();
        _protoRecv.UnPack(_notify);
        int index = GetTeamIndex((int)_notify._player_id);
        // index > 0 ignores a leave notice for the leader or for an unknown player, and no event
        // is raised in that case.
        if (index > 0)
        {
            team[index].Reset();
            RaiseTeammate(LeaveTeamEvent, index);
        }
    }

    private void OnKickTeammateNotify(ProtoRecv _protoRecv)
    {
        BossKickTeammateNotify _notify = new BossKickTeammateNotify();
        _protoRecv.UnPack(_notify);
        int index = GetTeamIndex((int)_notify._kicked_player_id);
        if (index < 0)
        {
            return;
        }
        // When the local player is the one kicked, the whole team and the assisted boss are
        // cleared. The event still carries the slot the player held, which was read before
        // clearing.
        if ((int)_notify._kicked_player_id == Singleton<CharacterMgr>.Instance.PlayerId.Value)
        {
            // The player was kicked out: the team is gone for the player.
            ClearTeam();
            assistBIData.Reset();
        }
        else
        {
            team[index].Reset();
        }
        RaiseTeammate(KickTeammateEvent, index);
    }

    /// <summary>
    /// The leader disbanded the team.
    /// </summary>
    private void OnDestroyTeamNotify(ProtoRecv _protoRecv)
    {
        // No body is read. Every slot, the assistor slot and the assisted boss are cleared, and
        // LeaveTeamEvent fires with slot 0 to mean the whole team.
        ClearTeam();
        assistBIData.Reset();
        RaiseTeammate(LeaveTeamEvent, 0);
    }

    private void OnSetReadyNotify(ProtoRecv _protoRecv)
    {
        BossSetReadyNotify _notify = new BossSetReadyNotify();
        _protoRecv.UnPack(_notify);
        SetReady((int)_notify._player_id, true);
    }

    private void OnCancelReadyNotify(ProtoRecv _protoRecv)
    {
        BossCancelReadyNotify _notify = new BossCancelReadyNotify();
        _protoRecv.UnPack(_notify);
        SetReady((int)_notify._player_id, false);
    }

    private void SetReady(int _playerId, bool _ready)
    {
        // An unknown player is ignored, and no event is raised.
        int index = GetTeamIndex(_playerId);
        if (index >= 0)
        {
            team[index].Ready = _ready;
            RaiseTeammate(ChangeReadyEvent, index);
        }
    }

    private void OnChangeFormNotify(ProtoRecv _protoRecv)
    {
        BossChangeFormNotify _notify = new BossChangeFormNotify();
        _protoRecv.UnPack(_notify);
        int index = GetTeamIndex((int)_notify._player_id);
        if (index < 0)
        {
            return;
        }
        // Power and the whole hero list are replaced from the push. Any member, including the
        // leader, can be updated this way.
        team[index].Power = (int)_notify._power;
        List<BIHero> heroes = new List<BIHero>();
        for (int i = 0; i < _notify._heros.Count; i++)
        {
            heroes.Add(new BIHero(_notify._heros[i]));
        }
        team[index].HeroList = heroes;
        RaiseTeammate(ChangeHeroesEvent, index);
    }

    /// <summary>
    /// The daily reset: today's kills and purchases start again.
    /// </summary>
    private void OnResetNotify(ProtoRecv _protoRecv)
    {
        // bossDowngradeTimes and the team are left as they are by this reset.
        bossRewardTimes = 0;
        bossBuyTimes = 0;
    }

    #endregion

    private static void Raise(BIGlobalHandler _event)
    {
        // Raising an event that has no subscribers does nothing.
        if (_event != null)
        {
            _event();
        }
    }

    private static void RaiseTeammate(BITeammateOperationHandler _event, int _index)
    {
        if (_event != null)
        {
            _event(_index);
        }
    }

    /// <summary>
    /// Calls the pending callback once and clears it.
    /// </summary>
    private static void Callback(ref Action<bool> _callBack, bool _ok)
    {
        if (_callBack != null)
        {
            // The field is cleared before the call. A callback that starts a new request of the
            // same kind can therefore store its new callback without it being wiped afterwards.
            Action<bool> callBack = _callBack;
            _callBack = null;
            callBack(_ok);
        }
    }
}
