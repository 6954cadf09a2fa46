/*
 * Keeps the client-side state of the team boss challenge: daily attempt counts, per-boss progress,
 * the room list, the current team keyed by slot, invitations and the configured daily activity
 * windows. Init registers the reconnect and server notify handlers and Unit removes the same set,
 * so the two are meant to be called in pairs. Public Request methods send a message and store the
 * caller's Action<bool>; the matching reply handler updates the model, clears isQuering and then
 * invokes and nulls the stored callback. Most notify handlers change the team dictionary or the
 * stage as the server reports changes, then raise the C# events so views can refresh. Creating or
 * joining a room switches DungeonMgr to BossInvade, and ClearRoom writes the earlier dungeon type
 * back.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UnityEngine;

public class BossChallengeModel : IPersistent
{
    /// <summary>
    /// Becomes Leader when CreateRoomCallBack succeeds and Mate when JoinRoomCallBack succeeds;
    /// ClearRoom sets it back to None.
    /// </summary>
    public enum Role
    {
        None,
        Leader,
        Mate,
    }

    /// <summary>
    /// Moves from None to InRoom on a successful create or join, from InRoom to FightWait when the
    /// fight begins (own reply or notify), from FightWait back to InRoom on a cancel notify, and to
    /// None from any stage in ClearRoom.
    /// </summary>
    public enum PrepareStage
    {
        None,
        InRoom,
        FightWait,
    }

    /// <summary>
    /// Written just before ClearRoom by the kick and destroy notify handlers; ClearRoom does not
    /// reset it, so the last reason stays readable after the room is gone.
    /// </summary>
    public enum TeamDissolveReason
    {
        None,
        Destroy,
        Kick,
    }

    /// <summary>
    /// Passed as the third ProtoSend argument of every request this model sends.
    /// </summary>
    private const byte BossChallengePinCode = 122;

    /// <summary>
    /// The slot-keyed events carry the mateDict key, which is the server slot index plus one;
    /// inviteJoinEvent and removeInvitationEvent carry the inviter's player id instead.
    /// </summary>
    public event Action<int> mateJoinEvent;
    public event Action<int> mateLeaveEvent;
    public event Action<int> mateChangeReadyEvent;
    public event Action<int> mateChangeBattleTeamEvent;
    public event Action<int> mateChangeAssistEvent;
    public event Action<int> removeInvitationEvent;
    public event Action<int> inviteJoinEvent;
    public event Action roomDestroyEvent;
    public event Action beginFightEvent;
    public event Action cancelFightEvent;
    public event Action updateRewardIdEvent;
    public event Action worldInviteEvent;

    /// <summary>
    /// Shared by all requests: most Request methods return at once, sending nothing and never
    /// calling their callback, while this is true. Every reply handler and OnReconnected set it
    /// back to false.
    /// </summary>
    private bool m_IsQuering;
    public bool isQuering
    {
        get { return m_IsQuering; }
        private set { m_IsQuering = value; }
    }

    /// <summary>
    /// Boss id to progress; cleared and rebuilt from configuration and server data on each
    /// successful info query.
    /// </summary>
    private Dictionary<int, BossChallenge> bossDict = new Dictionary<int, BossChallenge>();
    private List<BossChallengeLuckyHero> luckyHeroes = new List<BossChallengeLuckyHero>();
    private List<BossChallengeRoom> bossRooms = new List<BossChallengeRoom>();
    /// <summary>
    /// Current team keyed by server slot index plus one, so server slot 0 is key 1. Lookups by
    /// player id scan all entries, because the key is the slot, not the player.
    /// </summary>
    private Dictionary<int, BossChallengeTeammate> mateDict = new Dictionary<int, BossChallengeTeammate>();
    private List<BossChallengeInvitee> invitees = new List<BossChallengeInvitee>();
    /// <summary>
    /// Personal invitations keyed by the inviter's player id; a second invite from the same player
    /// replaces the first rather than adding an entry.
    /// </summary>
    private Dictionary<int, BossChallengeInvitation> invitations = new Dictionary<int, BossChallengeInvitation>();
    /// <summary>
    /// Filled only by OnWorldInviteJoinNotify, keyed by inviter id, so repeated world invites from
    /// one player keep only the latest.
    /// </summary>
    private Dictionary<int, BossChallengeWorldInvitation> worldInvitations = new Dictionary<int, BossChallengeWorldInvitation>();
    /// <summary>
    /// Today's activity windows; rebuilt from configuration by each InitActivityTime call.
    /// </summary>
    private List<BossChallengeActivityTime> activityTimeSet = new List<BossChallengeActivityTime>();

    /// <summary>
    /// Created in Init and disposed in Unit and before Init creates a replacement, so a repeated
    /// Init leaves only one instance subscribed to inviteJoinEvent.
    /// </summary>
    private InviteJoinNotifyProcess inviteJoinNotifyProcess;

    /// <summary>
    /// Remaining attempts: set from the info reply, reset to the configured daily count by
    /// OnDailyReset, and raised by one per successful purchase.
    /// </summary>
    private int m_BossChallengeRemindTimes;
    public int bossChallengeRemindTimes
    {
        get { return m_BossChallengeRemindTimes; }
        private set { m_BossChallengeRemindTimes = value; }
    }

    private int m_BossChallengeBuyTimes;
    public int bossChallengeBuyTimes
    {
        get { return m_BossChallengeBuyTimes; }
        private set { m_BossChallengeBuyTimes = value; }
    }

    private PrepareStage m_PrepareStage;
    public PrepareStage prepareStage
    {
        get { return m_PrepareStage; }
        private set { m_PrepareStage = value; }
    }

    private Role m_Role;
    public Role role
    {
        get { return m_Role; }
        private set { m_Role = value; }
    }

    private TeamDissolveReason m_DissolveReason;
    public TeamDissolveReason dissolveReason
    {
        get { return m_DissolveReason; }
        set { m_DissolveReason = value; }
    }

    /// <summary>
    /// Defaults to 1 in Init; RequestQueryBossChallengeRooms overwrites it with the boss id it
    /// queries.
    /// </summary>
    private int m_SelectedBossId;
    public int selectedBossId
    {
        get { return m_SelectedBossId; }
        set { m_SelectedBossId = value; }
    }

    private int m_SelectedBossLevel;
    public int selectedBossLevel
    {
        get { return m_SelectedBossLevel; }
        private set { m_SelectedBossLevel = value; }
    }

    /// <summary>
    /// Defaults to 1 in Init; RequestQueryBossChallengeRooms overwrites it with the queried range.
    /// </summary>
    private int m_SelectedBossLevelRange;
    public int selectedBossLevelRange
    {
        get { return m_SelectedBossLevelRange; }
        set { m_SelectedBossLevelRange = value; }
    }

    /// <summary>
    /// Set from the create or join reply path and zeroed by ClearRoom, so 0 means no active room.
    /// </summary>
    private int m_ChallengingBossId;
    public int challengingBossId
    {
        get { return m_ChallengingBossId; }
        private set { m_ChallengingBossId = value; }
    }

    private int m_ChallengingBossLevel;
    public int challengingBossLevel
    {
        get { return m_ChallengingBossLevel; }
        private set { m_ChallengingBossLevel = value; }
    }

    /// <summary>
    /// Set on create or join, on a successful RequestSetReward and by the reward notify; ClearRoom
    /// zeroes it.
    /// </summary>
    private int m_ChallengingRewardId;
    public int challengingRewardId
    {
        get { return m_ChallengingRewardId; }
        private set { m_ChallengingRewardId = value; }
    }
    
    /// <summary>
    /// Changes only when a RequestSetPowerRequire reply is OpOk, and then takes the value that was
    /// sent.
    /// </summary>
    private int m_powerRequirement;
    public int powerRequirement
    {
        get { return m_powerRequirement; }
        private set {  m_powerRequirement = value; }
    }

    /// <summary>
    /// Holds the DungeonMgr dungeon type from before the room was created or joined; ClearRoom
    /// writes it back. It starts as LevelChallenge, which is what a ClearRoom restores if no room
    /// was ever entered.
    /// </summary>
    private EDungeonType refDungeonType = EDungeonType.LevelChallenge;

    public void Init()
    {
        // Defaults the selection before anything else so views reading selectedBossId or
        // selectedBossLevelRange before the first room query see boss 1 and range 1.
        selectedBossId = 1;
        selectedBossLevelRange = 1;
        InitActivityTime();

        // OnReconnected runs when the session is rebuilt; Unit removes exactly this delegate, so
        // the same method instance must be used on both sides.
        LogicSession.Instance.RegSessionBuiltEvent(OnReconnected);

        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnDailyReset);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2AddTeammateNotify, OnAddTeammateNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2LeaveTeamNotify, OnLeaveTeamNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2UpdateTeammateNotify, OnUpdateTeammateNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2UpdateReadyStateNotify, OnUpdateReadyStateNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2KickTeammateNotify, OnKickTeammateNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2DestroyTeamNotify, OnDestroyTeamNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2BeginFightNotify, OnBeginFightNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2CancelFightNotify, OnCancelFightNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2InviteJoinNotify, OnInviteJoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2WorldInviteJoinNotify, OnWorldInviteJoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2UpdateRewardIdNotify, OnUpdateRewardIdNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.Boss2UpdateAssistNotify, OnUpdateAssistNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.DungeonTeamUpdateNotify, OnDungeonTeamUpdate);
        LogicSession.Instance.RegNotifyHandler(InCodes.EnterBattleFieldNotify, OnEnterBattleFieldNotify);
        
        // Detaching the old instance first keeps OnReceiveInvitation from being subscribed twice,
        // which would open the invitation window twice per invite.
        if (inviteJoinNotifyProcess != null)
        {
            inviteJoinNotifyProcess.Dispose();
            inviteJoinNotifyProcess = null;
        }
        inviteJoinNotifyProcess = new InviteJoinNotifyProcess(this);
    }

    /// <summary>
    /// Removes each registration Init made and detaches the invitation popup logic; collections,
    /// counters and the current stage are left as they are.
    /// </summary>
    public void Unit()
    {
        LogicSession.Instance.UnRegSessionBuiltEvent(OnReconnected);

        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnDailyReset);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2AddTeammateNotify, OnAddTeammateNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2LeaveTeamNotify, OnLeaveTeamNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2UpdateTeammateNotify, OnUpdateTeammateNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2UpdateReadyStateNotify, OnUpdateReadyStateNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2KickTeammateNotify, OnKickTeammateNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2DestroyTeamNotify, OnDestroyTeamNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2BeginFightNotify, OnBeginFightNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2CancelFightNotify, OnCancelFightNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2InviteJoinNotify, OnInviteJoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2WorldInviteJoinNotify, OnWorldInviteJoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2UpdateRewardIdNotify, OnUpdateRewardIdNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.Boss2UpdateAssistNotify, OnUpdateAssistNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.DungeonTeamUpdateNotify, OnDungeonTeamUpdate);
        LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, OnEnterBattleFieldNotify);
        
        if (inviteJoinNotifyProcess != null)
        {
            inviteJoinNotifyProcess.Dispose();
            inviteJoinNotifyProcess = null;
        }
    }

    /// <summary>
    /// 获得当前王军来袭的活动时间配置
    /// </summary>
    private void InitActivityTime()
    {
        // Read once, so every window built in this pass is anchored to the same calendar day.
        DateTime _dateTimeNow = TimeUtil.GetCurrentTimeByClient();

        String _setString = RefGeneral.GetStringValue("BossRewardFixEventTime");
        // RemoveEmptyEntries drops the empty piece a trailing or doubled ';' would give, so
        // "[54,60];[120,126];" yields exactly two entries.
        String[] _timeSet = _setString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        // Cleared before refilling, so calling this on every IsDuringActivity check does not pile
        // up duplicate windows.
        activityTimeSet.Clear();
        for (int i = 0; i < _timeSet.Length; i++)
        {
            // 去除方括号
            _timeSet[i] = _timeSet[i].Replace("[", string.Empty);
            // After both replacements "[120,126]" has become "120,126", ready to split on the
            // comma.
            _timeSet[i] = _timeSet[i].Replace("]", string.Empty);

            // Each entry must hold two integers joined by a comma: without a comma index 1 throws,
            // and a non-number makes int.Parse throw, leaving the list holding only the entries
            // processed before it.
            String[] _startEndTime = _timeSet[i].Split(',');

            // Each configured number counts units of ten minutes from today's local midnight, so
            // an entry "[54,60]" gives a window from 09:00 to 10:00; the window is rebuilt when
            // Init runs and on each IsDuringActivity check.
            DateTime _start = new DateTime(_dateTimeNow.Year, _dateTimeNow.Month, _dateTimeNow.Day) + new TimeSpan(int.Parse(_startEndTime[0]) * TimeSpan.TicksPerMinute * 10); // 10min
            // For "120,126" the end is midnight plus 1260 minutes, 21:00. An end at or before the
            // start gives a window that no time can fall inside, because IsDuringActivity compares
            // strictly.
            DateTime _end = new DateTime(_dateTimeNow.Year, _dateTimeNow.Month, _dateTimeNow.Day) + new TimeSpan(int.Parse(_startEndTime[1]) * TimeSpan.TicksPerMinute * 10);

            // Windows are appended in configuration order; IsDuringActivity only needs any one of
            // them to match, so order does not matter.
            activityTimeSet.Add(new BossChallengeActivityTime(_start, _end));
        }
    }

    private void OnReconnected()
    {
        // Clearing the guard lets new requests go out after reconnecting; a callback stored before
        // the reconnect stays in its field until a later reply of the same kind overwrites or
        // invokes it.
        isQuering = false;
        // Room state is dropped only when the player was in a room or waiting to fight, which also
        // restores the saved dungeon type.
        if (prepareStage != PrepareStage.None)
        {
            ClearRoom();
        }

        // 清除当前所有队伍信息
        if (roomDestroyEvent != null)
        {
            // Raised on every reconnect, even when no room was held, so listeners discard any team
            // view they show.
            roomDestroyEvent.Invoke();
        }
    }

    private void OnDailyReset(ProtoRecv _notify)
    {
        // The notify body is not read; the remaining count comes from configuration and purchases
        // restart at zero.
        bossChallengeRemindTimes = RefGeneral.GetIntValue("BossDailyKillChance");
        bossChallengeBuyTimes = 0;
    }

    #region Queries

    public List<int> GetAllBoss()
    {
        // Returns a new list of keys, so callers may change it without touching bossDict; order
        // follows the dictionary's enumeration.
        return new List<int>(bossDict.Keys);
    }

    public bool TryGetBossChallenge(int _id, out BossChallenge _bossChallenge)
    {
        return bossDict.TryGetValue(_id, out _bossChallenge);
    }

    public List<BossChallengeRoom> GetAllRoom()
    {
        // A copy of the list; adding or removing entries on the result does not affect bossRooms,
        // though the room objects themselves are shared.
        return new List<BossChallengeRoom>(bossRooms);
    }

    public List<BossChallengeLuckyHero> GetAllLuckyHero()
    {
        return new List<BossChallengeLuckyHero>(luckyHeroes);
    }

    public List<int> GetAllMate()
    {
        // Returns the occupied slot keys, which are server slot indexes plus one.
        return new List<int>(mateDict.Keys);
    }

    public List<BossChallengeInvitee> GetAllInvitees()
    {
        return new List<BossChallengeInvitee>(invitees);
    }

    public List<int> GetAllInvitations()
    {
        // Returns the inviter ids of stored personal invitations; use TryGetInvitation to read
        // each one.
        return new List<int>(invitations.Keys);
    }

    public bool TryGetInvitation(int _playerId, out BossChallengeInvitation _invitation)
    {
        return invitations.TryGetValue(_playerId, out _invitation);
    }

    public bool TryGetTeammate(int _slot, out BossChallengeTeammate _mate)
    {
        return mateDict.TryGetValue(_slot, out _mate);
    }

    public bool TryGetTeammateByPlayerId(int _playerId, out BossChallengeTeammate _mate)
    {
        // Linear scan over slots; the first teammate with the given player id wins, and a miss
        // yields null and false.
        foreach (var _slot in mateDict.Keys)
        {
            BossChallengeTeammate _teammate = mateDict[_slot];
            if (_teammate.id == _playerId)
            {
                _mate = _teammate;
                return true;
            }
        }
        _mate = null;
        return false;
    }

    public bool TryGetTeammateBrief(int _playerId, out BossChallengeTeammateBrief _brief)
    {
        bool _succeed = false;
        // The brief is created up front so that on a miss the caller still gets a default instance
        // rather than null, together with false.
        _brief = new BossChallengeTeammateBrief();

        foreach (var _slot in mateDict.Keys)
        {
            BossChallengeTeammate _teammate = mateDict[_slot];
            if (_teammate.id == _playerId)
            {
                _succeed = true;

                _brief.id = _teammate.id;
                _brief.name = _teammate.name;
                _brief.level = _teammate.level;
                // Stops at the first match, copying only id, name and level into the brief.
                break;
            }
        }

        return _succeed;
    }

    /// <summary>
    /// 是否在开启活动时间内
    /// </summary>
    /// <returns></returns>
    public bool IsDuringActivity()
    {
        DateTime _now = TimeUtil.GetCurrentTimeByClient();
        // Rebuilt on each check, so a session kept past midnight compares against today's windows.
        InitActivityTime();

        bool _flag = false;
        for (int i = 0; i < activityTimeSet.Count; i++)
        {
            // Comparisons are strict, so with a 09:00 to 10:00 window the result is false at
            // exactly 09:00:00 and at exactly 10:00:00 but true at 09:00:01. With no configured
            // windows the result is false.
            if (_now > activityTimeSet[i].start && _now < activityTimeSet[i].end)
            {
                _flag = true;
                break;
            }
        }
        return _flag;
    }

    /// <summary>
    /// 获取活动时间
    /// </summary>
    /// <returns></returns>
    public List<BossChallengeActivityTime> GetActivityTimeSet()
    {
        // Returns the windows built by the most recent InitActivityTime, whether that ran in Init
        // or in the last IsDuringActivity call, as a copy.
        return new List<BossChallengeActivityTime>(activityTimeSet);
    }

    #endregion

    #region Requests

    /// <summary>
    /// Each request keeps its caller's callback in a field like this until the reply arrives; the
    /// reply handler invokes it and then nulls it, so one reply runs a given callback at most once.
    /// </summary>
    private Action<bool> queryBossInfoCallBack;

    public void RequestQueryBossChallengeInfo(Action<bool> _callBack)
    {
        // When another guarded request is outstanding this returns silently, so the caller's
        // callback is never invoked for this attempt.
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        queryBossInfoCallBack = _callBack;
        Boss2QueryGameInfo _protoBody = new Boss2QueryGameInfo();
        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2QueryGameInfo, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, QueryBossChangeInfoCallBack);
    }

    private void QueryBossChangeInfoCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        // Cleared before the switch so that every reply code, success or failure, frees the guard
        // for the next request.
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (queryBossInfoCallBack != null)
                {
                    queryBossInfoCallBack.Invoke(false);
                    queryBossInfoCallBack = null;
                }
                break;
            case InCodes.Boss2QueryGameInfoOk:
                Boss2QueryGameInfoOk _protoBody = new Boss2QueryGameInfoOk();
                _callBack.UnPack(_protoBody);

                // The server's attempt counts replace the local ones outright, overriding any
                // increments made by earlier purchases.
                bossChallengeRemindTimes = _protoBody._times;
                bossChallengeBuyTimes = _protoBody._today_buy_times;

                // Both collections are cleared before parsing because the Parse helpers only
                // append or assign, so entries from the previous query would otherwise remain.
                luckyHeroes.Clear();
                ParseLuckyHeroes(_protoBody._lucky_heroes, ref luckyHeroes);

                bossDict.Clear();
                ParseBossChallengeInfo(_protoBody._boss_progresses, ref bossDict);

                // The callback runs after the model is refreshed, so a caller reading GetAllBoss
                // inside it already sees the new data.
                if (queryBossInfoCallBack != null)
                {
                    queryBossInfoCallBack.Invoke(true);
                    queryBossInfoCallBack = null;
                }
                break;
            default:
                if (queryBossInfoCallBack != null)
                {
                    queryBossInfoCallBack.Invoke(false);
                    queryBossInfoCallBack = null;
                }
                break;
        }
    }

    private Action<bool> queryBossChallengeRoomsCallBack;

    public void RequestQueryBossChallengeRooms(int _bossId, int _range, Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        queryBossChallengeRoomsCallBack = _callBack;
        Boss2QueryTeamList _protoBody = new Boss2QueryTeamList();
        // In an unchecked context the byte casts keep only the low 8 bits, so a boss id of 256
        // would be sent as 0.
        _protoBody._boss_id = (byte)_bossId;
        _protoBody._range_id = (byte)_range;

        // The selection is recorded when the request is sent, so it changes even if the query
        // later fails.
        selectedBossId = _bossId;
        selectedBossLevelRange = _range;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2QueryTeamList, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, QueryBossChallengeRoomsCallBack);
    }

    private void QueryBossChallengeRoomsCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (queryBossChallengeRoomsCallBack != null)
                {
                    queryBossChallengeRoomsCallBack.Invoke(false);
                    queryBossChallengeRoomsCallBack = null;
                }
                break;
            case InCodes.Boss2QueryTeamListOk:
                Boss2QueryTeamListOk _proto = new Boss2QueryTeamListOk();
                _callBack.UnPack(_proto);
                // The room list is replaced wholesale by the server's list, in the server's order.
                bossRooms.Clear();
                ParseBossChallengeRooms(_proto._teams, ref bossRooms);

                if (queryBossChallengeRoomsCallBack != null)
                {
                    queryBossChallengeRoomsCallBack.Invoke(true);
                    queryBossChallengeRoomsCallBack = null;
                }
                break;
            default:
                if (queryBossChallengeRoomsCallBack != null)
                {
                    queryBossChallengeRoomsCallBack.Invoke(false);
                    queryBossChallengeRoomsCallBack = null;
                }
                break;
        }
    }

    private Action<bool> buyChallengeTimesCallBack;

    public void RequestBuyChallengeTimes(Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        buyChallengeTimesCallBack = _callBack;
        // The request carries no fields; the server decides the price and whether more purchases
        // are allowed.
        Boss2BuyAttackTimes _protoBody = new Boss2BuyAttackTimes();
        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2BuyAttackTimes, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, BuyChallengeTimesCallBack);
    }

    private void BuyChallengeTimesCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (buyChallengeTimesCallBack != null)
                {
                    buyChallengeTimesCallBack.Invoke(false);
                    buyChallengeTimesCallBack = null;
                }
                break;
            case InCodes.OpOk:
                // Nothing is unpacked from the OpOk reply, so the counters are moved locally: with
                // 0 remaining and 1 bought, a success leaves 1 remaining and 2 bought.
                bossChallengeBuyTimes++;
                bossChallengeRemindTimes++;
                if (buyChallengeTimesCallBack != null)
                {
                    buyChallengeTimesCallBack.Invoke(true);
                    buyChallengeTimesCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                // OpNg2 carries a numeric error code that ProcessBuyAttackTimes only logs; the
                // callback still receives false.
                OpNg2 _error = new OpNg2();
                _callBack.UnPack(_error);
                ProcessBuyAttackTimes((int)_error._err_code);
                if (buyChallengeTimesCallBack != null)
                {
                    buyChallengeTimesCallBack.Invoke(false);
                    buyChallengeTimesCallBack = null;
                }
                break;
            default:
                if (buyChallengeTimesCallBack != null)
                {
                    buyChallengeTimesCallBack.Invoke(false);
                    buyChallengeTimesCallBack = null;
                }
                break;
        }
    }

    private Action<bool> queryInviteeListCallBack;

    public void RequestInviteeList(bool _fromFriend, bool _fromGuild, Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        queryInviteeListCallBack = _callBack;
        Boss2QueryInvitationList _protoBody = new Boss2QueryInvitationList();
        // The two source flags are sent as given; with both false the request still goes out.
        _protoBody._from_friend = _fromFriend;
        _protoBody._from_guild = _fromGuild;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2QueryInvitationList, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, QueryInviteeListCallBack);
    }

    private void QueryInviteeListCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (queryInviteeListCallBack != null)
                {
                    queryInviteeListCallBack.Invoke(false);
                    queryInviteeListCallBack = null;
                }
                break;
            case InCodes.Boss2QueryInvitationListOk:
                Boss2QueryInvitationListOk _proto = new Boss2QueryInvitationListOk();
                _callBack.UnPack(_proto);

                // The invitee list is rebuilt in the server's order from the reply, dropping the
                // previous list.
                invitees.Clear();
                for (int i = 0; i < _proto._invitees.Count; i++)
                {
                    Boss2Invitee _inviteeProto = _proto._invitees[i];
                    invitees.Add(new BossChallengeInvitee(_inviteeProto));
                }

                if (queryInviteeListCallBack != null)
                {
                    queryInviteeListCallBack.Invoke(true);
                    queryInviteeListCallBack = null;
                }
                break;
        }
    }

    private Action<bool> worldInviteCallBack;

    public void RequestWorldInvite(Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        worldInviteCallBack = _callBack;
        // The request carries no fields; a success changes no local state and only reports true to
        // the caller.
        Boss2WorldInviteJoin _protoBody = new Boss2WorldInviteJoin();

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2WorldInviteJoin, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, WorldInviteCallBack);
    }

    private void WorldInviteCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (worldInviteCallBack != null)
                {
                    worldInviteCallBack.Invoke(false);
                    worldInviteCallBack = null;
                }
                break;
            case InCodes.OpOk:
                if (worldInviteCallBack != null)
                {
                    worldInviteCallBack.Invoke(true);
                    worldInviteCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                OpNg2 _error = new OpNg2();
                _callBack.UnPack(_error);
                // The numeric error is only logged by ProcessWorldInviteOpNg2; the callback
                // receives false.
                ProcessWorldInviteOpNg2((int)_error._err_code);
                if (worldInviteCallBack != null)
                {
                    worldInviteCallBack.Invoke(false);
                    worldInviteCallBack = null;
                }
                break;
            default:
                if (worldInviteCallBack != null)
                {
                    worldInviteCallBack.Invoke(false);
                    worldInviteCallBack = null;
                }
                break;
        }
    }

    private Action<bool> inviteCallBack;

    public void RequestInvite(int _playerId, Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        inviteCallBack = _callBack;
        Boss2InviteJoin _protoBody = new Boss2InviteJoin();
        // In an unchecked context a negative id wraps when cast to uint, so -1 would be sent as
        // 4294967295.
        _protoBody._player_id = (uint)_playerId;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2InviteJoin, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, InviteCallBack);
    }

    private void InviteCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (inviteCallBack != null)
                {
                    inviteCallBack.Invoke(false);
                    inviteCallBack = null;
                }
                break;
            case InCodes.OpOk:
                if (inviteCallBack != null)
                {
                    inviteCallBack.Invoke(true);
                    inviteCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                OpNg2 _error = new OpNg2();
                _callBack.UnPack(_error);
                // The numeric error is only logged by ProcessInviteJoinOpNg2; the callback
                // receives false.
                ProcessInviteJoinOpNg2((int)_error._err_code);
                if (inviteCallBack != null)
                {
                    inviteCallBack.Invoke(false);
                    inviteCallBack = null;
                }
                break;
            default:
                if (inviteCallBack != null)
                {
                    inviteCallBack.Invoke(false);
                    inviteCallBack = null;
                }
                break;
        }
    }

    private Action<bool> setReadyCallBack;

    public void RequestSetReady(bool _ready, Action<bool> _callBack)
    {
        // This request neither checks nor sets isQuering, so it can go out while another request
        // is pending; its reply handler still sets the flag to false.
        setReadyCallBack = _callBack;
        Boss2SetReadyState _protoBody = new Boss2SetReadyState();
        _protoBody._ready = _ready;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2SetReadyState, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, SetReadyCallBack);
    }

    private void SetReadyCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        // The ready value is taken back from the sent body, because nothing is unpacked from the
        // OpOk reply.
        Boss2SetReadyState _proto = _send.ProtoBody as Boss2SetReadyState;
        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (setReadyCallBack != null)
                {
                    setReadyCallBack.Invoke(false);
                    setReadyCallBack = null;
                }
                break;
            case InCodes.OpOk:
                int _playerid = Singleton<CharacterMgr>.Instance.PlayerId.Value;
                foreach (var _slot in mateDict.Keys)
                {
                    // Only the entry whose id matches the local player gets the new ready value.
                    if (mateDict[_slot].id == _playerid)
                    {
                        mateDict[_slot].ready = _proto._ready;
                    }

                    if (mateChangeReadyEvent != null)
                    {
                        mateChangeReadyEvent.Invoke(_slot);
                    }
                }
                if (setReadyCallBack != null)
                {
                    setReadyCallBack.Invoke(true);
                    setReadyCallBack = null;
                }
                break;
            default:
                if (setReadyCallBack != null)
                {
                    setReadyCallBack.Invoke(false);
                    setReadyCallBack = null;
                }
                break;
        }
    }

    private Action<bool> createRoomCallBack;
    public void RequestCreateRoom(int _bossId, int _levelPhase, int _bossLevel, Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        createRoomCallBack = _callBack;
        Boss2CreateTeam _protoBody = new Boss2CreateTeam();
        _protoBody._range_id = (byte)_levelPhase;
        _protoBody._boss_id = (byte)_bossId;
        _protoBody._boss_level = (byte)_bossLevel;
        // Reward id and power requirement go out as 0; the leader can change them afterwards with
        // RequestSetReward and RequestSetPowerRequire.
        _protoBody._reward_id = 0;
        _protoBody._power_require = 0;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2CreateTeam, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, CreateRoomCallBack);
    }

    private void CreateRoomCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        // Boss id, level and reward id are read from the sent body; only the creator's teammate
        // data and slot come from the reply.
        Boss2CreateTeam _proto = _send.ProtoBody as Boss2CreateTeam;
        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (createRoomCallBack != null)
                {
                    createRoomCallBack.Invoke(false);
                    createRoomCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                OpNg2 _error = new OpNg2();
                _callBack.UnPack(_error);
                ProcessCreateTeamOpNg2((int)_error._err_code);
                if (createRoomCallBack != null)
                {
                    createRoomCallBack.Invoke(false);
                    createRoomCallBack = null;
                }
                break;
            case InCodes.Boss2CreateTeamOk:
                Boss2CreateTeamOk _protoBody = new Boss2CreateTeamOk();
                _callBack.UnPack(_protoBody);

                role = Role.Leader;

                BossChallengeTeammate _teammate = new BossChallengeTeammate(_protoBody);
                // Server slot indexes start at zero and the dictionary key adds one, so server
                // slot 0 becomes key 1.
                var _slot = _protoBody._slot_idx + 1;
                // A new team holds only its creator, so any earlier entries are dropped before the
                // creator is stored.
                mateDict.Clear();
                mateDict[_slot] = _teammate;
                challengingBossId = _proto._boss_id;
                challengingBossLevel = _proto._boss_level;
                challengingRewardId = _proto._reward_id;
                // The previous dungeon type is saved before switching to BossInvade;
                // OnEnterBattleFieldNotify acts only while BossInvade is set, and ClearRoom writes
                // the saved type back.
                refDungeonType = Singleton<DungeonMgr>.Instance.EDungeonType;
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.BossInvade;
                prepareStage = PrepareStage.InRoom;

                if (createRoomCallBack != null)
                {
                    createRoomCallBack.Invoke(true);
                    createRoomCallBack = null;
                }
                break;
            default:
                if (createRoomCallBack != null)
                {
                    createRoomCallBack.Invoke(false);
                    createRoomCallBack = null;
                }
                break;
        }
    }

    private Action<bool> joinRoomCallBack;
    private Action<bool> fastJoinRoomCallBack;

    public void RequestJoinRoom(int _playerId, Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }
        isQuering = true;
        joinRoomCallBack = _callBack;
        Boss2JoinTeam _protoBody = new Boss2JoinTeam();
        // Only the leader id is filled in; the team id keeps its default value.
        _protoBody._leader_id = (uint)_playerId;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2JoinTeam, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, JoinRoomCallBack);
    }

    public void RequestJoinRoomFromWorld(int _playerId, int _teamId, Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }
        // A player already in a room or waiting to fight is refused here with a debug log; nothing
        // is sent and the callback is not called.
        if (prepareStage != PrepareStage.None)
        {
            CatDebugger.Log("玩家正处于队伍中！");
            return;
        }
        isQuering = true;
        joinRoomCallBack = _callBack;
        Boss2JoinTeam _protoBody = new Boss2JoinTeam();
        _protoBody._leader_id = (uint)_playerId;
        _protoBody._team_id = (uint)_teamId;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2JoinTeam, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, JoinRoomCallBack);
    }

    private void JoinRoomCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        // The leader id is read back from the sent body so a failed join can drop the invitation
        // from that leader.
        Boss2JoinTeam _proto = _send.ProtoBody as Boss2JoinTeam;
        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (joinRoomCallBack != null)
                {
                    joinRoomCallBack.Invoke(false);
                    joinRoomCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                OpNg2 _error = new OpNg2();
                _callBack.UnPack(_error);
                ProcessJoinTeamOpNg2((int)_error._err_code);

                // After the error is reported, the invitation from the requested leader is
                // removed, raising removeInvitationEvent if one was stored, so the same prompt is
                // not offered again.
                RemoveInvitation((int)_proto._leader_id);
                if (joinRoomCallBack != null)
                {
                    joinRoomCallBack.Invoke(false);
                    joinRoomCallBack = null;
                }
                break;
            case InCodes.Boss2JoinTeamOk:
                Boss2JoinTeamOk _protoBody = new Boss2JoinTeamOk();
                _callBack.UnPack(_protoBody);
                challengingBossId = _protoBody._boss_id;
                challengingBossLevel = _protoBody._boss_level;
                challengingRewardId = _protoBody._reward_id;

                role = Role.Mate;
                // Entries are stored by server slot plus one without clearing mateDict first, so
                // any entry at the same key is overwritten. The first list entry is built with
                // true as its second constructor argument and every other entry with false.
                for (int i = 0; i < _protoBody._player_infos.Count; i++)
                {
                    byte _slot = _protoBody._player_infos[i]._slot_idx;
                    BossChallengeTeammate _member = new BossChallengeTeammate(_protoBody._player_infos[i], i == 0);
                    mateDict[_slot + 1] = _member;
                }

                // Same switch as in CreateRoomCallBack: the old dungeon type is kept for ClearRoom
                // and BossInvade is set so the battle-field notify will be handled.
                refDungeonType = Singleton<DungeonMgr>.Instance.EDungeonType;
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.BossInvade;

                prepareStage = PrepareStage.InRoom;

                if (joinRoomCallBack != null)
                {
                    joinRoomCallBack.Invoke(true);
                    joinRoomCallBack = null;
                }
                break;
            default:
                if (joinRoomCallBack != null)
                {
                    joinRoomCallBack.Invoke(false);
                    joinRoomCallBack = null;
                }
                break;
        }
    }

    private Action<bool> setPowerRequireCallBack;

    public void RequestSetPowerRequire(int _power, Action<bool> _callBack)
    {
        // Like RequestSetReady, this neither checks nor sets isQuering, while its reply handler
        // sets it to false.
        setPowerRequireCallBack = _callBack;
        Boss2SetPowerRequirement _protoBody = new Boss2SetPowerRequirement();
        _protoBody._power = (uint)_power;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2SetPowerRequirement, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, SetPowerRequirementCallBack);
    }

    private void SetPowerRequirementCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (setPowerRequireCallBack != null)
                {
                    setPowerRequireCallBack.Invoke(false);
                    setPowerRequireCallBack = null;
                }
                break;
            case InCodes.OpOk:
                Boss2SetPowerRequirement _proto = _send.ProtoBody as Boss2SetPowerRequirement;
                // The requirement stored locally is the value that was sent, read back from the
                // request body.
                powerRequirement = (int)_proto._power;

                if (setPowerRequireCallBack != null)
                {
                    setPowerRequireCallBack.Invoke(true);
                    setPowerRequireCallBack = null;
                }
                break;
        }
    }

    private Action<bool> setRewardIdCallBack;

    public void RequestSetReward(int _id, Action<bool> _callBack)
    {
        setRewardIdCallBack = _callBack;
        Boss2SetRewardId _protoBody = new Boss2SetRewardId();
        // The id is narrowed to a byte, so in an unchecked context only values 0 to 255 are sent
        // unchanged.
        _protoBody._reward_id = (byte)_id;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2SetRewardId, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, SetRewardIdCallBack);
    }

    private void SetRewardIdCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (setRewardIdCallBack != null)
                {
                    setRewardIdCallBack.Invoke(false);
                    setRewardIdCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                OpNg2 _error = new OpNg2();
                _callBack.UnPack(_error);
                // The numeric error is only logged by ProcessSetRewardOpNg2; the callback receives
                // false.
                ProcessSetRewardOpNg2((int)_error._err_code);
                if (setRewardIdCallBack != null)
                {
                    setRewardIdCallBack.Invoke(false);
                    setRewardIdCallBack = null;
                }
                break;
            case InCodes.OpOk:
                Boss2SetRewardId _proto = _send.ProtoBody as Boss2SetRewardId;
                // The new reward is read back from the sent body, because nothing is unpacked from
                // the OpOk reply.
                challengingRewardId = _proto._reward_id;
                int _playerid = Singleton<CharacterMgr>.Instance.PlayerId.Value;
                foreach (var _slot in mateDict.Keys)
                {
                    BossChallengeTeammate _teammate = mateDict[_slot];
                    // After a reward change every other member's ready flag is cleared locally and
                    // mateChangeReadyEvent fires for each of them; the local player's own flag is
                    // left unchanged.
                    if (_teammate.id != _playerid)
                    {
                        _teammate.ready = false;

                        if (mateChangeReadyEvent != null)
                        {
                            mateChangeReadyEvent.Invoke(_slot);
                        }
                    }
                }
                if (setRewardIdCallBack != null)
                {
                    setRewardIdCallBack.Invoke(true);
                    setRewardIdCallBack = null;
                }
                break;
        }
    }

    private Action<bool> setAssistCallBack;

    public void RequestSetAssist(bool _assist, Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        setAssistCallBack = _callBack;
        Boss2SetAssist _protoBody = new Boss2SetAssist();
        _protoBody._assist = _assist;

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2SetAssist, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, ChangeAssistCallBack);
    }

    private void ChangeAssistCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        // The assist value applied on success is read back from this sent body.
        Boss2SetAssist _proto = _send.ProtoBody as Boss2SetAssist;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (setAssistCallBack != null)
                {
                    setAssistCallBack.Invoke(false);
                    setAssistCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                OpNg2 _error = new OpNg2();
                _callBack.UnPack(_error);
                // The numeric error is only logged by ProcessSetAssistOpNg2; the callback receives
                // false.
                ProcessSetAssistOpNg2((int)_error._err_code);
                if (setAssistCallBack != null)
                {
                    setAssistCallBack.Invoke(false);
                    setAssistCallBack = null;
                }
                break;
            case InCodes.OpOk:
                int _playerid = Singleton<CharacterMgr>.Instance.PlayerId.Value;
                foreach (var _slot in mateDict.Keys)
                {
                    // Only the local player's slot is updated and announced; the loop stops at the
                    // first match.
                    if (mateDict[_slot].id == _playerid)
                    {
                        mateDict[_slot].assist = _proto._assist;

                        if (mateChangeAssistEvent != null)
                        {
                            mateChangeAssistEvent.Invoke(_slot);
                        }
                        break;
                    }
                }
                if (setAssistCallBack != null)
                {
                    setAssistCallBack.Invoke(true);
                    setAssistCallBack = null;
                }
                break;
            default:
                if (setAssistCallBack != null)
                {
                    setAssistCallBack.Invoke(false);
                    setAssistCallBack = null;
                }
                break;
        }
    }

    private Action<bool> kickMateCallBack;

    public void RequestKickMate(int _slot, Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        // The guard is raised before the slot lookup and lowered again below if the slot is empty,
        // in which case nothing is sent and the callback is neither stored nor called.
        isQuering = true;
        BossChallengeTeammate _teammate = new BossChallengeTeammate();
        if (TryGetTeammate(_slot, out _teammate))
        {
            kickMateCallBack = _callBack;
            Boss2KickTeammate _protobody = new Boss2KickTeammate();
            // The server identifies the member to kick by player id, so the slot key is translated
            // to the stored teammate's id.
            int _playerid = _teammate.id;
            _protobody._player_id = (uint)_playerid;

            ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2KickTeammate, MessageType.Request, BossChallengePinCode, _protobody);
            LogicSession.Instance.Send(_protoSend, KickMateCallBack);
        }
        else
        {
            isQuering = false;
        }
    }

    private void KickMateCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        Boss2KickTeammate _proto = _send.ProtoBody as Boss2KickTeammate;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (kickMateCallBack != null)
                {
                    kickMateCallBack.Invoke(false);
                    kickMateCallBack = null;
                }
                break;
            case InCodes.OpOk:
                // The kicked player's id comes from the sent body; its slot is found by scanning
                // mateDict.
                int _playerid = (int)_proto._player_id;
                foreach (var _slot in mateDict.Keys)
                {
                    if (mateDict[_slot].id == _playerid)
                    {
                        // Removing while enumerating Keys is valid here only because the loop
                        // breaks right after; moving on to the next key of a changed Dictionary
                        // would throw InvalidOperationException.
                        mateDict.Remove(_slot);

                        if (mateLeaveEvent != null)
                        {
                            mateLeaveEvent.Invoke(_slot);
                        }
                        break;
                    }
                }
                if (kickMateCallBack != null)
                {
                    kickMateCallBack.Invoke(true);
                    kickMateCallBack = null;
                }
                break;
            default:
                if (kickMateCallBack != null)
                {
                    kickMateCallBack.Invoke(false);
                    kickMateCallBack = null;
                }
                break;
        }
    }

    private Action<bool> beginFightCallBack;

    public void RequestFight(Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        beginFightCallBack = _callBack;

        // The request carries no fields; on OpOk the stage moves to FightWait, the same stage
        // OnBeginFightNotify sets when the server announces the fight.
        Boss2BeginFight _protoBody = new Boss2BeginFight();

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2BeginFight, MessageType.Request, BossChallengePinCode, _protoBody);
        LogicSession.Instance.Send(_protoSend, BeginFightCallBack);
    }

    private void BeginFightCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (beginFightCallBack != null)
                {
                    beginFightCallBack.Invoke(false);
                    beginFightCallBack = null;
                }
                break;
            case InCodes.OpOk:
                prepareStage = PrepareStage.FightWait;

                if (beginFightCallBack != null)
                {
                    beginFightCallBack.Invoke(true);
                    beginFightCallBack = null;
                }
                break;
            default:
                if (beginFightCallBack != null)
                {
                    beginFightCallBack.Invoke(false);
                    beginFightCallBack = null;
                }
                break;
        }
    }

    private Action<bool> leaveRoomCallBack;

    public void RequestLeaveRoom(Action<bool> _callBack)
    {
        if (isQuering)
        {
            return;
        }

        isQuering = true;
        leaveRoomCallBack = _callBack;
        // The request carries no fields; local room state is cleared only when the reply is OpOk,
        // and any failure leaves it intact.
        Boss2LeaveTeam _protobody = new Boss2LeaveTeam();

        ProtoSend _protoSend = new ProtoSend(OutCodes.Boss2LeaveTeam, MessageType.Request, BossChallengePinCode, _protobody);
        LogicSession.Instance.Send(_protoSend, LeaveRoomCallBack);
    }

    private void LeaveRoomCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        Boss2LeaveTeam _proto = _send.ProtoBody as Boss2LeaveTeam;
        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (leaveRoomCallBack != null)
                {
                    leaveRoomCallBack.Invoke(false);
                    leaveRoomCallBack = null;
                }
                break;
            case InCodes.OpOk:
                // ClearRoom raises no event, so on success only the caller's callback reports the
                // change.
                ClearRoom();

                if (leaveRoomCallBack != null)
                {
                    leaveRoomCallBack.Invoke(true);
                    leaveRoomCallBack = null;
                }
                break;
            default:
                if (leaveRoomCallBack != null)
                {
                    leaveRoomCallBack.Invoke(false);
                    leaveRoomCallBack = null;
                }
                break;
        }
    }

    #endregion

    #region Notify

    private void OnAddTeammateNotify(ProtoRecv _notify)
    {
        Boss2AddTeammateNotify _proto = new Boss2AddTeammateNotify();
        _notify.UnPack(_proto);
        // Server slot plus one is the dictionary key; any entry already at that key is replaced,
        // and mateJoinEvent receives the key, not the server index.
        int _slot = _proto._slot_idx + 1;
        mateDict[_slot] = new BossChallengeTeammate(_proto);

        if (mateJoinEvent != null)
        {
            mateJoinEvent.Invoke(_slot);
        }
    }

    private void OnLeaveTeamNotify(ProtoRecv _notify)
    {
        Boss2LeaveTeamNotify _proto = new Boss2LeaveTeamNotify();
        _notify.UnPack(_proto);
        // Finds the leaving member by player id; if no member matches, nothing is removed and no
        // event fires.
        foreach (var _slot in mateDict.Keys)
        {
            BossChallengeTeammate _teammate = mateDict[_slot];
            if (_teammate.id == (int)_proto._player_id)
            {
                // Safe only because the loop breaks right after the removal, for the same
                // Dictionary enumeration reason as in KickMateCallBack.
                mateDict.Remove(_slot);

                if (mateLeaveEvent != null)
                {
                    mateLeaveEvent.Invoke(_slot);
                }
                break;
            }
        }
    }

    private void OnKickTeammateNotify(ProtoRecv _notify)
    {
        Boss2KickTeammateNotify _proto = new Boss2KickTeammateNotify();
        _notify.UnPack(_proto);
        foreach (var _slot in mateDict.Keys)
        {
            BossChallengeTeammate _teammate = mateDict[_slot];
            if (_teammate.id == (int)_proto._player_id)
            {
                // When the kicked id is the local player, the whole room is cleared first, so
                // Remove then runs on an already empty dictionary and returns false;
                // mateLeaveEvent still fires with the old slot. For any other member only that
                // slot is removed.
                if (_teammate.id == Singleton<CharacterMgr>.Instance.PlayerId.Value)
                {
                    dissolveReason = TeamDissolveReason.Kick;
                    ClearRoom();
                }
                mateDict.Remove(_slot);

                if (mateLeaveEvent != null)
                {
                    mateLeaveEvent.Invoke(_slot);
                }
                break;
            }
        }
    }

    private void OnDestroyTeamNotify(ProtoRecv _notify)
    {
        Boss2DestroyTeamNotify _proto = new Boss2DestroyTeamNotify();
        _notify.UnPack(_proto);
        // The stage is captured before ClearRoom resets it to None, so roomDestroyEvent fires only
        // when the team was in the InRoom stage, not when it was waiting for the fight.
        bool _inRoom = prepareStage == PrepareStage.InRoom;
        dissolveReason = TeamDissolveReason.Destroy;
        ClearRoom();

        if (_inRoom)
        {
            if (roomDestroyEvent != null)
            {
                roomDestroyEvent.Invoke();
            }
        }
    }

    private void OnUpdateTeammateNotify(ProtoRecv _notify)
    {
        Boss2UpdateTeammateNotify _proto = new Boss2UpdateTeammateNotify();
        _notify.UnPack(_proto);
        foreach (var _slot in mateDict.Keys)
        {
            BossChallengeTeammate _teammate = mateDict[_slot];
            if (_teammate.id == (int)_proto._player_id)
            {
                // The notify's power is cast to int and passed with the hero list to the matching
                // teammate, which updates its own battle team.
                mateDict[_slot].UpdateBattleTeam((int)_proto._power, _proto._hero_infos);
                if (mateChangeBattleTeamEvent != null)
                {
                    mateChangeBattleTeamEvent.Invoke(_slot);
                }
                break;
            }
        }
    }

    private void OnUpdateReadyStateNotify(ProtoRecv _notify)
    {
        Boss2UpdateReadyStateNotify _proto = new Boss2UpdateReadyStateNotify();
        _notify.UnPack(_proto);
        foreach (var _slot in mateDict.Keys)
        {
            BossChallengeTeammate _teammate = mateDict[_slot];
            if (_teammate.id == (int)_proto._player_id)
            {
                // Only the member named in the notify changes; mateChangeReadyEvent fires once for
                // that slot.
                mateDict[_slot].ready = _proto._ready;
                if (mateChangeReadyEvent != null)
                {
                    mateChangeReadyEvent.Invoke(_slot);
                }
                break;
            }
        }
    }

    private void OnBeginFightNotify(ProtoRecv _notify)
    {
        Boss2BeginFightNotify _proto = new Boss2BeginFightNotify();
        _notify.UnPack(_proto);
        // The notify body is unpacked but not read; only the stage change and the event follow.
        prepareStage = PrepareStage.FightWait;

        if (beginFightEvent != null)
        {
            beginFightEvent.Invoke();
        }
    }

    private void OnCancelFightNotify(ProtoRecv _notify)
    {
        Boss2CancelFightNotify _proto = new Boss2CancelFightNotify();
        _notify.UnPack(_proto);
        // Cancelling puts the team back in the room stage, so the ready and assist flows apply
        // again.
        prepareStage = PrepareStage.InRoom;

        if (cancelFightEvent != null)
        {
            cancelFightEvent.Invoke();
        }
    }

    private void OnUpdateRewardIdNotify(ProtoRecv _notify)
    {
        Boss2UpdateRewardIdNotify _proto = new Boss2UpdateRewardIdNotify();
        _notify.UnPack(_proto);
        challengingRewardId = _proto._reward_id;
        int _playerid = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        foreach (var _slot in mateDict.Keys)
        {
            BossChallengeTeammate _teammate = mateDict[_slot];
            // The reward notify clears only the local player's own ready flag, the counterpart of
            // the leader clearing everyone else's flag in SetRewardIdCallBack.
            if (_teammate.id == _playerid)
            {
                _teammate.ready = false;

                if (mateChangeReadyEvent != null)
                {
                    mateChangeReadyEvent.Invoke(_slot);
                }
                break;
            }
        }

        // Raised whether or not the local player was found in mateDict, so views refresh the
        // reward even with no matching slot.
        if (updateRewardIdEvent != null)
        {
            updateRewardIdEvent.Invoke();
        }
    }

    private void OnUpdateAssistNotify(ProtoRecv _notify)
    {
        Boss2UpdateAssistNotify _proto = new Boss2UpdateAssistNotify();
        _notify.UnPack(_proto);

        foreach (var _slot in mateDict.Keys)
        {
            BossChallengeTeammate _teammate = mateDict[_slot];
            if (_teammate.id == (int)_proto._player_id)
            {
                mateDict[_slot].assist = _proto._assist;

                if (mateChangeAssistEvent != null)
                {
                    mateChangeAssistEvent.Invoke(_slot);
                }
                break;
            }
        }
    }

    private void OnInviteJoinNotify(ProtoRecv _notify)
    {
        Boss2InviteJoinNotify _proto = new Boss2InviteJoinNotify();
        _notify.UnPack(_proto);
        int _playerId = (int)_proto._inviter_player_id;

        // Stored before the event fires, so InviteJoinNotifyProcess can read the invitation back
        // by the same inviter id.
        invitations[(int)_proto._inviter_player_id] = new BossChallengeInvitation(_proto);
        if(inviteJoinEvent != null)
        {
            inviteJoinEvent.Invoke(_playerId);
        }
    }

    /// <summary>
    /// Subscribes to inviteJoinEvent for its lifetime and turns a received invitation into a
    /// confirm window when the player is in a suitable scene and nothing else is presenting.
    /// Dispose must be called to detach it, which Init and Unit both do.
    /// </summary>
    private class InviteJoinNotifyProcess
    {
        private BossChallengeModel model;
        public InviteJoinNotifyProcess(BossChallengeModel _model)
        {
            model = _model;
            model.inviteJoinEvent += OnReceiveInvitation;
        }

        public void Dispose()
        {
            model.inviteJoinEvent -= OnReceiveInvitation;
        }

        /// <summary>
        /// True only when a LuckDrawStateMachine instance with at least one current state exists
        /// and the first state is not LuckDrawDefault; a missing instance or empty state list
        /// counts as not presenting.
        /// </summary>
        private bool isLuckDrawPresenting
        {
            get
            {
                bool _presenting = false;
                if (LuckDrawStateMachine.Instance != null && LuckDrawStateMachine.Instance.stateMachine != null && LuckDrawStateMachine.Instance.stateMachine.CurrentStates.Count > 0)
                {
                    _presenting = !(LuckDrawStateMachine.Instance.stateMachine.CurrentStates[0] is LuckDrawDefault);
                }
                else
                {
                    _presenting = false;
                }
                return _presenting;
            }
        }

        private bool isNewHeroShowing
        {
            get
            {
                bool _showing = false;
                // When the hero-show processor instance is not valid, no hero is considered
                // showing.
                if (SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.IsValid())
                {
                    _showing = SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.Instance.isHeroShowing;
                }
                else
                {
                    _showing = false;
                }
                return _showing;
            }
        }

        private bool isNewBeeGuiding
        {
            get { return Singleton<GameGuideManager>.Instance.InGuiding; }
        }

        private bool isViewBuilding
        {
            get
            {
                bool _playing = false;
                // Counts as viewing a building only in a MainStage whose city view has a building
                // type other than None; any other stage gives false.
                MainStage _stage = Singleton<StageMgr>.Instance.Stage as MainStage;
                if (_stage != null)
                {
                    _playing = _stage.MainCityPresent.viewingBuildingType != BuildingType.None;
                }

                return _playing;
            }
        }

        private bool isLoadingScene
        {
            get { return Singleton<StageMgr>.Instance.IsLoading; }
        }

        /// <summary>
        /// An invitation is not shown while the player already sits in a room; waiting to fight
        /// does not block it here.
        /// </summary>
        private bool inRoom
        {
            get { return model.prepareStage == PrepareStage.InRoom; }
        }

        private void OnReceiveInvitation(int _playerId)
        {
            // Checks run in order: the BOSS function must be open, the scene must be the main city
            // or a guild dungeon, and no lucky draw, guide, hero show, room membership or building
            // view may be active. A dropped prompt leaves the invitation stored in the model.
            if (!RefFunctionOpen.IsFunctionOpen(RefFunctionOpen.TYPE.BOSS))
            {
                return;
            }

            bool _inMainCity = Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity;
            bool _inGuildDungeon = Singleton<StageMgr>.Instance.GameScene == GameStage.Dungeon && Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Guild;

            if (!_inMainCity && !_inGuildDungeon)
            {
                return;
            }
            if (isLuckDrawPresenting || isNewBeeGuiding || isNewHeroShowing || inRoom || isViewBuilding)
            {
                return;
            }

            BossChallengeInvitation _invitation;
            if (!model.TryGetInvitation(_playerId, out _invitation))
            {
                return;
            }

            // Any open invitation window is closed first, so the newest invitation replaces the
            // prompt already on screen.
            Singleton<UIWindowController>.Instance.CloseWindow("BossInviteConfirmCancelWin", true);
            BossInviteConfirmCancelBiz _biz = new BossInviteConfirmCancelBiz(_invitation);
            Singleton<UIWindowController>.Instance.OpenWindow("BossInviteConfirmCancelWin", _biz);
        }
    }

    private void OnWorldInviteJoinNotify(ProtoRecv _notify)
    {
        Boss2WorldInviteJoinNotify _proto = new Boss2WorldInviteJoinNotify();
        _notify.UnPack(_proto);

        // Keyed by inviter id, so a repeated world invite replaces the earlier one;
        // worldInviteEvent carries no argument.
        worldInvitations[(int)_proto._inviter_player_id] = new BossChallengeWorldInvitation(_proto);
        if (worldInviteEvent != null)
        {
            worldInviteEvent.Invoke();
        }
    }

    public void RemoveInvitation(int _playerId)
    {
        // removeInvitationEvent fires only when an entry was actually removed, so removing an
        // unknown id does nothing.
        if (invitations.ContainsKey(_playerId))
        {
            invitations.Remove(_playerId);

            if (removeInvitationEvent != null)
            {
                removeInvitationEvent.Invoke(_playerId);
            }
        }
    }

    private void OnDungeonTeamUpdate(ProtoRecv _notify)
    {
        DungeonTeamUpdateNotify _proto = new DungeonTeamUpdateNotify();
        _notify.UnPack(_proto);
    }

    private void OnEnterBattleFieldNotify(ProtoRecv _notify)
    {
        // Ignored unless DungeonMgr is set to BossInvade, which the create and join replies set
        // here; the notify body is unpacked only after this check passes.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.BossInvade)
        {
            return;
        }

        EnterBattleFieldNotify _proto = new EnterBattleFieldNotify();
        _notify.UnPack(_proto);

        string _fightSvrAddr = _proto._fight_server_addr;
        ushort _fightSvrPort = _proto._fight_server_port;
        uint _fightId = _proto._fight_id;
        string _token = _proto._token;
        byte _playerId = _proto._player_id;

        // NetBattleMgr is re-initialised before it is given the fight server address, port, fight
        // id, token and one-byte player id from the notify.
        Singleton<NetBattleMgr>.Instance.Init();
        // The first delegate logs a failed session bind, closes ConfirmCancelWin and clears
        // NetBattleMgr; the second logs success, closes every window and hides the main-city
        // bubbles and building names; fight results go to OnRecv_FightRes.
        Singleton<NetBattleMgr>.Instance.EnterBattleField(_fightSvrAddr, _fightSvrPort, _fightId, _token, _playerId,
        delegate ()
        {
            CatDebugger.Log("Built Fight Session Bind Clinet OpNg");

            Singleton<UIWindowController>.Instance.CloseWindow("ConfirmCancelWin", true);
            Singleton<NetBattleMgr>.Instance.Clear();
        },
        delegate ()
        {
            CatDebugger.Log("Built Fight Session Success");
            Singleton<UIWindowController>.Instance.CloseAllWindow();

            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        },
        OnRecv_FightRes);
    }

    public static void OnRecv_FightRes(ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.BossFightResult:

                BossFightResult _result = new BossFightResult();
                _protoRecv.UnPack(_result);
                BIFightResult _resultPresent = new BIFightResult(_result);
                // Rewards are added to ItemManager before any window opens, for wins and losses
                // alike.
                Singleton<ItemManager>.Instance.AddHeroList(_result._rewards._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(_result._rewards._equip_set);

                if (_result._win)
                {
                    // The victory window opens only after the stage's victory show, and only if
                    // the current stage is a MultiDungeonStage; otherwise the win is only logged.
                    MultiDungeonStage _stage = Singleton<StageMgr>.Instance.Stage as MultiDungeonStage;
                    if (_stage != null)
                    {
                        _stage.ProcessVictoryShow(() =>
                        {
                            BIFightVictoryBiz fightVictoryBiz = new BIFightVictoryBiz(_resultPresent, EDungeonType.BossInvade);
                            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeVictoryWin", fightVictoryBiz);
                        });
                    }
                    CatDebugger.Log("BossInvade Win");
                }
                else
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin");
                    CatDebugger.Log("BossInvade Failed");
                }

                break;
            case InCodes.OpNg:
                // A network error shows a box whose confirm button sends QuitStage; any other code
                // is ignored.
                GameMessage.NetConfirmCancelBox(RefLanguage.GetLanguage("NetWorkErrorTips").Content, null, RefLanguage.GetLanguage("Confirm").Content, null, delegate ()
                {
                    MsgSender.SendMsg(SendType.QuitStage);
                });
                break;
            default:
                break;
        }
    }

    public static void OnRecv_FightResQuietly(ProtoRecv _protoRecv)
    {
        // Books the same hero and equipment rewards as OnRecv_FightRes but opens no window and
        // ignores OpNg.
        switch (_protoRecv.InCode)
        {
            case InCodes.BossFightResult:
                BossFightResult _result = new BossFightResult();
                _protoRecv.UnPack(_result);
                BIFightResult _resultPresent = new BIFightResult(_result);

                Singleton<ItemManager>.Instance.AddHeroList(_result._rewards._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(_result._rewards._equip_set);
                break;
            default:
                break;
        }
    }


    #endregion

    #region LocalRefresh

    private void ParseLuckyHeroes(List<Boss2LuckyHero> _serverHeroes, ref List<BossChallengeLuckyHero> _luckyHeroes)
    {
        // Only appends; the caller clears the target list first, so each query replaces rather
        // than grows the list.
        for (int i = 0; i < _serverHeroes.Count; i++)
        {
            _luckyHeroes.Add(new BossChallengeLuckyHero(_serverHeroes[i]));
        }
    }

    /// <summary>
    /// 根据服务器发来的数据信息与配置表信息 生成当前显示的Boss挑战系列
    /// </summary>
    private void ParseBossChallengeInfo(List<Boss2Progress> _serverBoss, ref Dictionary<int, BossChallenge> _bossChallenges)
    {
        // Configured ids are seeded with level 0 and a false flag, then server progress overwrites
        // them with its level and a true flag. With configuration [1,2,3] and server progress
        // {boss 2 at level 5}, the result is 1:(0,false), 2:(5,true), 3:(0,false).
        List<int> _filter = RefGeneral.GetListValue<int>("BossRaidId");
        for (int i = 0; i < _filter.Count; i++)
        {
            int _bossId = _filter[i];
            BossChallenge _bossChallenge = new BossChallenge(_bossId, 0, false);
            _bossChallenges[_bossId] = _bossChallenge;
        }

        //使用服务器发来的信息更新生成当前的boss信息 以供后续使用
        for (int i = 0; i < _serverBoss.Count; i++)
        {
            // A server boss id missing from the configuration is still added, so the dictionary
            // can hold more ids than BossRaidId lists.
            byte _bossId = _serverBoss[i]._boss_id;
            byte _bossLevel = _serverBoss[i]._boss_level;
            BossChallenge _bossChallenge = new BossChallenge(_bossId, _bossLevel, true);
            _bossChallenges[_bossId] = _bossChallenge;
        }
    }

    private void ParseBossChallengeRooms(List<Boss2TeamInfo> _serverRooms, ref List<BossChallengeRoom> _rooms)
    {
        for (int i = 0; i < _serverRooms.Count; i++)
        {
            // Rooms are appended in the server's order; the caller clears the list beforehand.
            BossChallengeRoom _room = new BossChallengeRoom(_serverRooms[i]);
            _rooms.Add(_room);
        }
    }

    #endregion

    #region ExceptionHandle

    private void ProcessCreateTeamOpNg2(int _error)
    {
        // Only code 4 shows a player tip; the other listed codes are logged, and unlisted codes
        // are ignored silently.
        switch (_error)
        {
            case 1:
                CatDebugger.Log("传来的赏金ID不可识别");
                break;
            case 2:
                CatDebugger.Log("传来了未知的范围ID");
                break;
            case 3:
                CatDebugger.Log("传来的Boss等级不在传来的范围ID对应的等级范围内");
                break;
            case 4:
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2LevelNotEnough"));
                break;
            case 5:
                CatDebugger.Log("玩家今天的攻击次数已耗尽");
                break;
            case 6:
                CatDebugger.Log("玩家已在某个Boss队伍中");
                break;
            case 7:
                CatDebugger.Log("玩家的钻石不足");
                break;
        }
    }

    private void ProcessJoinTeamOpNg2(int _error)
    {
        // Codes 2, 4, 5 and 6 show player tips; codes 1, 3 and 7 are only logged, and unlisted
        // codes are ignored.
        switch (_error)
        {
            case 1:
                CatDebugger.Log("玩家已在boss来袭队伍中");
                break;
            case 2:
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2TeamNotExist"));
                break;
            case 3:
                CatDebugger.Log("目标队伍正在切入战斗中");
                break;
            case 4:
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2LevelNotEnough"));
                break;
            case 5:
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2TeamFull"));
                break;
            case 6:
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2PowerlessInfo"));
                break;
            case 7:
                CatDebugger.Log("一些异常的原因而失败");
                break;
        }
    }

    private void ProcessSetRewardOpNg2(int _error)
    {
        // Every listed code is only logged; no tip reaches the player for a failed reward change.
        switch (_error)
        {
            case 1:
                CatDebugger.Log("指定的赏金ID配置中未定义");
                break;
            case 2:
                CatDebugger.Log("玩家不在队伍中或不是队长");
                break;
            case 3:
                CatDebugger.Log("队伍正在切入战斗中");
                break;
            case 4:
                CatDebugger.Log("玩家的钻石不足");
                break;
        }
    }

    private void ProcessSetAssistOpNg2(int _error)
    {
        // Every listed code is only logged, including code 3, which refuses turning assist off
        // when attempts are insufficient.
        switch (_error)
        {
            case 1:
                CatDebugger.Log("玩家不在队伍中");
                break;
            case 2:
                CatDebugger.Log("队伍正在切入战斗中");
                break;
            case 3:
                CatDebugger.Log("次数不足不允许设置非助攻");
                break;
        }
    }

    private void ProcessInviteJoinOpNg2(int _error)
    {
        // Every listed code is only logged; the caller's callback still receives false.
        switch (_error)
        {
            case 1:
                CatDebugger.Log("玩家不在队伍中或不是队长");
                break;
            case 2:
                CatDebugger.Log("队伍正在切入战斗中");
                break;
            case 3:
                CatDebugger.Log("目标玩家不在线");
                break;
        }
    }

    private void ProcessWorldInviteOpNg2(int _error)
    {
        // Both listed codes are only logged; unlisted codes are ignored.
        switch (_error)
        {
            case 1:
                CatDebugger.Log("玩家不在队伍中或不是队长");
                break;
            case 2:
                CatDebugger.Log("队伍正在切入战斗中");
                break;
        }
    }

    private void ProcessBuyAttackTimes(int _error)
    {
        // Both listed codes are only logged; the caller's callback still receives false, and the
        // counters stay unchanged.
        switch (_error)
        {
            case 1:
                CatDebugger.Log("玩家的钻石不足");
                break;
            case 2:
                CatDebugger.Log("玩家的可购买次数已用完");
                break;
        }
    }

    #endregion

    private void ClearRoom()
    {
        // Drops all members, zeroes boss id and reward id, returns stage and role to None and
        // restores the saved dungeon type. challengingBossLevel, powerRequirement, dissolveReason
        // and invitations are left unchanged, and no event is raised, so callers raise
        // roomDestroyEvent or mateLeaveEvent themselves where needed.
        mateDict.Clear();
        challengingBossId = 0;
        challengingRewardId = 0;
        prepareStage = PrepareStage.None;
        role = Role.None;
        prepareStage = PrepareStage.None;
        // Restores the dungeon type saved when the room was created or joined; if no room was
        // entered since start, refDungeonType still holds LevelChallenge.
        Singleton<DungeonMgr>.Instance.EDungeonType = refDungeonType;
    }
}
