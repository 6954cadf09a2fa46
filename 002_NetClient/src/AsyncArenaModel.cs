/*
 * Keeps the client-side state of the asynchronous arena (opponent list, own rank and grade, team,
 * sweep results, battle records and the current challenge) and runs its request and response
 * exchanges with the server. Each Request, Send or Do method hands a handler to ProtoSender. That
 * handler switches on the response InCode, unpacks the payload and updates fields, then either
 * notifies subscriber delegates through the matching Set method or opens a UI window with a biz
 * object built from persistent-data interfaces. A challenge runs in order: SetChallengerRank picks
 * the opponent, RequestChallengerInformation loads its fighters into fightDataList and
 * ChallengermTeamInfo, battle code reads them through the GetPvp lookups, and Send_GetResult
 * reports the outcome under the stored fight id. Win and loss responses record old and new rank
 * and grade, flop rewards and a cooldown end time that GetRefreshtime later measures against.
 */
using System.Collections.Generic;
using NetClient;
using UniRx;
using UnityEngine;
public class AsyncArenaModel : IAsyncArenaData, IAyncArenaTeam, IAsyncBattleHeroData, IAsyncBattleResultData, IPersistent
{
    /// <summary>
    /// Opponents shown in the arena, sorted by SetOpponentList callers; after the first
    /// opponent-list response this is the same list object as oppList.
    /// </summary>
    private List<OpponentInfo> mOpponentList = new List<OpponentInfo>();

    private AsyncArenaTeamInfo mTeamInfo = new AsyncArenaTeamInfo();

    /// <summary>
    /// Opponent snapshot from the last successful challenge request; its FightID is what
    /// Send_GetResult reports back, so it must be filled before a result is sent.
    /// </summary>
    private PvpFightInfo ChallengermTeamInfo = new PvpFightInfo();
    /// <summary>
    /// Hero ids of the player's own team, rebuilt in place by SetMyTeamList.
    /// </summary>
    private List<int> mMyTeamList = new List<int>();
    /// <summary>
    /// Current own rank; response handlers write Value directly, so ReactiveProperty subscribers
    /// see those updates while the OnMyRankChange delegates run only from SetMyRank.
    /// </summary>
    public ReactiveProperty<int> mMyRank = new ReactiveProperty<int>();
    private List<int> mBonusIdList = new List<int>();
    private List<int> mBonusNumList = new List<int>();
    private List<SwipeData> mSwipeList = new List<SwipeData>();
    /// <summary>
    /// Each of the following subscriber lists accepts no null but does accept duplicates, so a
    /// delegate subscribed twice is called twice per change.
    /// </summary>
    private List<OnOpponentListChange> mOnOpponentListChangeList = new List<OnOpponentListChange>();
    private List<OnAsyncArenaTeamInfoChange> mOnAsyncArenaTeamInfoList = new List<OnAsyncArenaTeamInfoChange>();
    private List<OnMyRankChange> mOnMyRankChangeList = new List<OnMyRankChange>();
    private List<OnAsyncArenaSwipeDataChange> mOnAsyncArenaSwipeDataListChange = new List<OnAsyncArenaSwipeDataChange>();
    private List<OnMyTeamListChange> mOnMyTeamListChange = new List<OnMyTeamListChange>();

    private List<ArenaRecordData> mArenaRecordDataList = new List<ArenaRecordData>();
    private List<OnArenaRecordChange> mOnArenaRecordChange = new List<OnArenaRecordChange>();
    /// <summary>
    /// Number of reward entries built into Curreward, read from the first two BonusItemId slots of
    /// bonus row 1.
    /// </summary>
    private const int AwardBit = 2;
    /// <summary>
    /// Per-hero combat data of the current opponent, refilled on each successful challenge request
    /// and searched by hero id in the GetPvp lookups.
    /// </summary>
    public List<ArenaHeroFightData> fightDataList = new List<ArenaHeroFightData> ();
    /// <summary>
    /// Flop rewards of the last win, holding both plain item stacks and HeroEquip entries;
    /// GetEquiDraw picks out the equipment.
    /// </summary>
    private List<ItemStack> DrawItem = new List<ItemStack>();
    /// <summary>
    /// Starts at 1 and is reset to 1 on every win response; exposed as a ReactiveProperty so views
    /// can observe it.
    /// </summary>
    public ReactiveProperty<int> DrawNum = new ReactiveProperty<int>(1);
    /// <summary>
    /// Current reward preview, rebuilt from each opponent-list response with exactly AwardBit
    /// entries.
    /// </summary>
    public List<AsyncArenaSwipeBonusData> Curreward = new List<AsyncArenaSwipeBonusData>();
    private int CurTeamPower;
    /// <summary>
    /// Biz object handed to the arena window; it stays null until the first full opponent-list
    /// response, which the refresh-only path checks for.
    /// </summary>
    private AsyncArenaPvpBiz mBiz;
    /// <summary>
    /// Working list for the first opponent-list handler; because SetOpponentList keeps the
    /// reference, clearing it on the next response also empties mOpponentList in place.
    /// </summary>
    private List<OpponentInfo> oppList = new List<OpponentInfo>();
    /// <summary>
    /// Rank held before the last win, captured just before the new rank overwrites mMyRank.
    /// </summary>
    private int OldRank ;
    /// <summary>
    /// Refresh reference time; set to now when the cooldown is cleared and to now plus the server
    /// cooldown after each fight result.
    /// </summary>
    System.DateTime RecordTime;
    System.DateTime ButtonTime;
    private int MyGrade;
    private int OldGrade;
    private int RankUp;
    private int HistoryRankUp;
    private int HistoryOldStage;
    /// <summary>
    /// Diamonds from the last win's maximum-rank-up reward; shown and then reset to 0 the next time
    /// the full opponent list arrives.
    /// </summary>
    private int extraDiamond;
    /// <summary>
    /// Opponent picked through SetChallengerRank; the challenge request, rank query and battle
    /// window all read it.
    /// </summary>
    public OpponentInfo curOpponentInfo {
        get;
        private set;
    }

    /// <summary>
    /// Registers the reset handler with the session; Unit removes the same handler, so the two
    /// calls belong together over the model's lifetime.
    /// </summary>
    public void Init() {
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }

    public void Unit() {
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }

    /// <summary>
    /// On the server reset notification, zeroes the bought-fight count and restores the free
    /// challenge count from the ArenaFreeTimes setting, with 0 passed as the default.
    /// </summary>
    private void OnRecvResetNotify(ProtoRecv _protoRecv) {
        CharacterMgr.Instance.ArenaFightCountBuy = 0;
        CharacterMgr.Instance.PvpRefreshNum.Value = RefGeneral.GetIntValue("ArenaFreeTimes", 0);
    }

    public int GetGrade() {
        return MyGrade;
    }

    public int GetHistoryRankUp() {
        return HistoryRankUp;
    }

    public int GetHistoryOldStage() {
        return HistoryOldStage;
    }

    public void SetRefreshtime(System.DateTime _nowtime) {
        RecordTime = _nowtime;
    }
    /// <summary>
    /// Returns the seconds TimeUtil measures between RecordTime and the given time; after a fight
    /// RecordTime lies in the future by the server cooldown, after clearing the cooldown it is the
    /// moment of success.
    /// </summary>
    public double GetRefreshtime(System.DateTime _nowtime) {
        return TimeUtil.GetDeltaTimeInSeconds(RecordTime,_nowtime);
    }
    /// <summary>
    /// Charges 5 per started minute, then scales by ArenaCDCostFactor and truncates: 130 seconds
    /// gives 2 full minutes (10) plus 5 for the 10-second remainder, so 15; with a factor of 1.5
    /// that becomes 22. Zero seconds costs 0.
    /// </summary>
    public int GetRefreshCost(int _sec) {
        int time = _sec / 60 * 5;
        if (_sec % 60 > 0) {
            time += 5;
        }
        time = (int)(time * RefGeneral.GetFloatValue("ArenaCDCostFactor"));

        return time;
    }

    public void SetButtonTime(System.DateTime _nowtime) {
        ButtonTime = _nowtime;
    }
    /// <summary>
    /// Same measure as GetRefreshtime, but against the time last stored by SetButtonTime.
    /// </summary>
    public double GetButtonTime(System.DateTime _nowtime) {
        return TimeUtil.GetDeltaTimeInSeconds(ButtonTime, _nowtime);
    }
    /// <summary>
    /// Stores the given list itself rather than a copy, then calls each handler; handlers must not
    /// subscribe or unsubscribe here while the foreach runs, since a List throws when modified
    /// during enumeration.
    /// </summary>
    public void SetOpponentList(List<OpponentInfo> opponentInfoList)
    {
        mOpponentList = opponentInfoList;
        foreach (OnOpponentListChange func in mOnOpponentListChangeList)
        {
            if (func == null)
            {
                continue;
            }
            func();
        }
    }

    public List<OpponentInfo> GetOpponentList()
    {
        return mOpponentList;
    }

    /// <summary>
    /// Null delegates are ignored; the same delegate may be added more than once.
    /// </summary>
    public void SubscribeOpponentListChange(OnOpponentListChange func)
    {
        if (func == null) { return; }
        mOnOpponentListChangeList.Add(func);
    }

    /// <summary>
    /// List.Remove drops only the first matching occurrence, so a delegate added twice needs two
    /// removals.
    /// </summary>
    public void RemoveOpponentListChange(OnOpponentListChange func)
    {
        if (mOnOpponentListChangeList.IndexOf(func) != -1)
        {
            mOnOpponentListChangeList.Remove(func);
        }
    }

    /// <summary>
    /// Rebuilds the id list in place, so a reference returned earlier by GetMyTeamList sees the new
    /// ids; each handler receives that same list, and the for loop re-reads Count on every pass.
    /// </summary>
    public void SetMyTeamList(List<TeamViewHeroData> myTeamList)
    {
        mMyTeamList.Clear();
        for (int i = 0; i < myTeamList.Count; i++)
        {
            mMyTeamList.Add(myTeamList[i].heroId);
        }
        for (int i = 0; i < mOnMyTeamListChange.Count; i++)
        {
            if (mOnMyTeamListChange[i] != null)
            {
                mOnMyTeamListChange[i](mMyTeamList);
            }
        }
    }

    /// <summary>
    /// Returns the live list, not a copy; callers see later rebuilds.
    /// </summary>
    public List<int> GetMyTeamList()
    {
        return mMyTeamList;
    }

    public void SubscribeMyTeamListChange(OnMyTeamListChange onMyTeamListChange) {
        if (onMyTeamListChange != null) {
            mOnMyTeamListChange.Add(onMyTeamListChange);
        }
    }

    public void RemoveMyTeamListChange(OnMyTeamListChange func)
    {
        if (mOnMyTeamListChange.IndexOf(func) != -1)
        {
            mOnMyTeamListChange.Remove(func);
        }
    }

    /// <summary>
    /// Replaces the team info object and then calls every non-null handler without arguments;
    /// handlers read the new value through GetAsyncArenaTeamInfo.
    /// </summary>
    public void SetAsyncArenaTeamInfo(AsyncArenaTeamInfo info)
    {
        mTeamInfo = info;
        foreach (OnAsyncArenaTeamInfoChange func in mOnAsyncArenaTeamInfoList)
        {
            if (func == null)
            {
                continue;
            }
            func();
        }
    }

    public AsyncArenaTeamInfo GetAsyncArenaTeamInfo()
    {
        return mTeamInfo;
    }

    public void SubscribeAsyncArenaTeamInfoChange(OnAsyncArenaTeamInfoChange func) {
        if (func == null) {
            return;
        }
        mOnAsyncArenaTeamInfoList.Add(func);
    }

    public void RemoveAsyncArenaTeamInfoChange(OnAsyncArenaTeamInfoChange func)
    {
        if (mOnAsyncArenaTeamInfoList.IndexOf(func) != -1)
        {
            mOnAsyncArenaTeamInfoList.Remove(func);
        }
    }

    /// <summary>
    /// The only path that runs the OnMyRankChange delegates; setting Value first means those
    /// handlers already read the new rank through GetMyRank.
    /// </summary>
    public void SetMyRank(int rank)
    {
        mMyRank.Value = rank;
        foreach (OnMyRankChange func in mOnMyRankChangeList)
        {
            if (func == null)
            {
                continue;
            }
            func();
        }
    }

    public int GetMyRank()
    {
        return mMyRank.Value;
    }

    /// <summary>
    /// Only the win response updates this value; before the first win it holds 0.
    /// </summary>
    public int GetOldRank()
    {
        return OldRank;
    }

    /// <summary>
    /// Like OldRank, this is set only by a win response, from the grade held just before the new
    /// one is stored.
    /// </summary>
    public int GetOldGrade() {
        return OldGrade;
    }

    public void SubscribeMyRankChange(OnMyRankChange func)
    {
        if (func == null) { return; }
        mOnMyRankChangeList.Add(func);
    }

    public void RemoveMyRankChange(OnMyRankChange func)
    {
        if (mOnMyRankChangeList.IndexOf(func) != -1)
        {
            mOnMyRankChangeList.Remove(func);
        }
    }

    /// <summary>
    /// Stores the list reference without notifying anyone; the same applies to the bonus quantity
    /// list below.
    /// </summary>
    public void SetBonusIdList(List<int> idList)
    {
        mBonusIdList = idList;
    }

    public List<int> GetBonusIdList()
    {
        return mBonusIdList;
    }

    public void SetBonusNumList(List<int> numList)
    {
        mBonusNumList = numList;
    }

    public List<int> GetBonusNumList()
    {
        return mBonusNumList;
    }

    /// <summary>
    /// Stores the sweep results and calls each handler; the for loop re-reads Count, so handlers
    /// added during the loop are also reached.
    /// </summary>
    public void SetAsyncArenaSwipeData(List<SwipeData> swipeBonusList)
    {
        mSwipeList = swipeBonusList;
        for (int i = 0; i < mOnAsyncArenaSwipeDataListChange.Count; i++)
        {
            var item = mOnAsyncArenaSwipeDataListChange[i];
            if (item == null)
            {
                continue;
            }
            item();
        }
    }

    public List<SwipeData> GetAsyncArenaSwipeDataList()
    {
        return mSwipeList;
    }

    public void SubscribeAsyncArenaSwipeDataChange(OnAsyncArenaSwipeDataChange func)
    {
        if (func == null) { return; }
        mOnAsyncArenaSwipeDataListChange.Add(func);
    }

    public void RemoveAsyncArenaSwipeDataChange(OnAsyncArenaSwipeDataChange func)
    {
        if (mOnAsyncArenaSwipeDataListChange.IndexOf(func) != -1)
        {
            mOnAsyncArenaSwipeDataListChange.Remove(func);
        }
    }

    /// <summary>
    /// Returns the first opponent whose rank equals the given rank, or a newly constructed
    /// OpponentInfo when none matches, so callers get a value even for a rank missing from the
    /// list.
    /// </summary>
    public OpponentInfo GetOpponentInfoAtRank(int rank)
    {
        OpponentInfo matchInfo = new OpponentInfo ();
        for (int i = 0; i < mOpponentList.Count; i++) {
            var item = mOpponentList [i];
            if (item.rank != rank) {
                continue;
            }
            matchInfo = item;
            break;
        }
        return matchInfo;
    }
    #region 请求服务器协议

    /// <summary>
    /// Keeps the callback until the next call replaces it; it is called only with true and only on
    /// success, so a failure never reaches the caller.
    /// </summary>
    public void RequestArenaClearCD(System.Action<bool> _callBack)
    {
        this.requestArenaClearCDCallBack = _callBack;
        ProtoSender.Send_ArenaClearCD(OnRecv_ArenaClearCD);
    }

    /// <summary>
    /// Only one pending callback is held: a second call before the first response replaces the
    /// stored callback, and the first caller is then never called back.
    /// </summary>
    public void RequestOpponentList(System.Action<bool> _callBack = null) {
        this.requestOpponentListCallBack = _callBack;
        ProtoSender.Send_AsyncPvpOpponentList(OnRecv_AsyncArenaOpponentList);
    }

    /// <summary>
    /// Refresh-only variant: updates the list, rank and rewards without reopening windows or
    /// calling any callback.
    /// </summary>
    public void AgainRequestOpponentList()
    {
        ProtoSender.Send_AsyncPvpOpponentList(OnRecv_AgainAsyncArenaOpponentList);
    }

    /// <summary>
    /// On success the refresh reference becomes now, which resets the elapsed time GetRefreshtime
    /// reports; on OpNg only a log line is written.
    /// </summary>
    private void OnRecv_ArenaClearCD(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                SetRefreshtime(System.DateTime.Now);
                if (requestArenaClearCDCallBack != null)
                    requestArenaClearCDCallBack(true);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("清除CD失败");
                break;
        }
    }

    private System.Action<bool> requestArenaClearCDCallBack;
    private System.Action<bool> requestOpponentListCallBack;
    private System.Action<bool> requestArenaRecordCallBack;
    /// <summary>
    /// Full opponent-list response: rebuilds rank, grade, reward preview and opponents, then builds
    /// a new biz object and reopens the arena windows from scratch.
    /// </summary>
    private void OnRecv_AsyncArenaOpponentList(ProtoSend _protoSend, ProtoRecv _protoRecv) {
        switch (_protoRecv.InCode) {
            case InCodes.ArenaMatchListOk2:
                var ArenaMatchListReq = new ArenaMatchListOk2();
                _protoRecv.UnPack(ArenaMatchListReq);

                // Clearing oppList also empties mOpponentList, since the two are the same object
                // after the first response; the list is refilled before SetOpponentList notifies.
                Curreward.Clear();
                oppList.Clear();

                // Writes the ReactiveProperty directly, so the OnMyRankChange delegates do not run
                // for this update.
                mMyRank.Value = (int)ArenaMatchListReq._rank;
                MyGrade = ArenaMatchListReq._group_idx;
                // For each of the AwardBit bonus item ids, the quantity is taken from the matching
                // _cur_reward entry and stays 0 when none matches. With ids A and B and a reward
                // list holding only B x 30, Curreward becomes A x 0, B x 30; if an id appears
                // twice, the later entry wins.
                RefAsyncArenaRankBonus refData = RefAsyncArenaRankBonus.GetRefData(1);
                for (int i = 0; i < AwardBit;i++) {
                    AsyncArenaSwipeBonusData Data = new AsyncArenaSwipeBonusData();
                    Data.mItemId = refData.BonusItemId[i];
                    Data.mItemNum = 0;
                    for (int j = 0; j < ArenaMatchListReq._cur_reward.Count;j++) {
                    if (ArenaMatchListReq._cur_reward[j]._item_id == Data.mItemId)
                        Data.mItemNum = (int)ArenaMatchListReq._cur_reward[j]._quantity;
                    }
                    Curreward.Add(Data);
                }



                // Each match becomes an OpponentInfo; captainId is the hero placed in slot 1,
                // which ParseHeroList stores at index 0.
                List<ArenaMatch2> matchs = ArenaMatchListReq._matchs;
                for (int i = 0; i < matchs.Count; i++) {
                    ArenaMatch2 match = matchs[i];
                    CatDebugger.Log("match._heros" + match._heros);
                    OpponentInfo info ;
                    TeamViewHeroData[] heros = ParseHeroList(match._heros);
                    info.combatPower = (int)match._power;
                    info.captainId = heros[0].heroId;
                    info.name = match._name;
                    info.rank = (int)match._rank;
                    info.teamLevel = match._level;
                    info.heroList = heros;
                    info.TeamViewID = (int)match._id;
                    info.Periodnumber = match._group_idx;
                    oppList.Add(info);
                }

                // Sorts by Periodnumber descending, then rank descending: entries (2,5), (2,9),
                // (1,3) as (period, rank) end up as (2,9), (2,5), (1,3).
                oppList.Sort((left, right) => {
                    if (left.Periodnumber > right.Periodnumber) {
                        return -1;
                    }
                    if (left.Periodnumber == right.Periodnumber) {
                        if (left.rank > right.rank) {
                            return -1;
                        }
                        else if (left.rank == right.rank) {
                            return 0;
                        }
                        else {
                            return 1;
                        }
                    }
                    return 1;
                });

                SetOpponentList(oppList);

                // Marks the dungeon type as asynchronous battle and builds the biz from the
                // persistent arena interface, currency data and the character manager before the
                // window that receives it opens.
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.AsyncBattle;
                IAsyncArenaData proxyMyTeam = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                ICurrencyData tespData = Singleton<CurrencyMgr>.Instance.Data;
                ICharacterCombatPower BattlizerChange = Singleton<CharacterMgr>.Instance;
                mBiz = new AsyncArenaPvpBiz(proxyMyTeam, tespData, BattlizerChange);
                // All windows close before the background and arena windows open; the stored
                // callback runs with true from the delegate given to OpenWindow and is then
                // cleared so a later response cannot call it again.
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("ArenaBgWin");
                Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaWin", mBiz, delegate(UIBaseWindow win) {
                    if (requestOpponentListCallBack != null) {
                        requestOpponentListCallBack(true);
                        requestOpponentListCallBack = null;
                    }
                });
                // A pending rank-up diamond reward from the last win is shown once on top of the
                // arena window and then zeroed.
                if (extraDiamond > 0) {
                    Singleton<UIWindowController>.Instance.OpenWindow("ArenaRecordRewardWin", mBiz);
                    extraDiamond = 0;
                }
                break;
            // On failure a tip is shown and the stored callback, if any, gets false and is
            // cleared.
            case InCodes.OpNg:
                GameMessage.TipsMessage(RefLanguage.GetLanguage("OpponentInfoLoadingFailed").Content,200f);
                if (requestOpponentListCallBack != null) {
                    requestOpponentListCallBack(false);
                    requestOpponentListCallBack = null;
                }
                break;
        }
    }

    /// <summary>
    /// Same parsing as the full handler, but without rebuilding the biz or reopening windows; it
    /// closes the team editor and asks the existing biz to refresh.
    /// </summary>
    private void OnRecv_AgainAsyncArenaOpponentList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ArenaMatchListOk2:
                var ArenaMatchListReq = new ArenaMatchListOk2();
                _protoRecv.UnPack(ArenaMatchListReq);
                Curreward.Clear();
                mMyRank.Value = (int)ArenaMatchListReq._rank;
                MyGrade = ArenaMatchListReq._group_idx;
                RefAsyncArenaRankBonus refData = RefAsyncArenaRankBonus.GetRefData(1);
                for (int i = 0; i < AwardBit; i++)
                {
                    AsyncArenaSwipeBonusData Data = new AsyncArenaSwipeBonusData();
                    Data.mItemId = refData.BonusItemId[i];
                    Data.mItemNum = 0;
                    for (int j = 0; j < ArenaMatchListReq._cur_reward.Count; j++)
                    {
                        if (ArenaMatchListReq._cur_reward[j]._item_id == Data.mItemId)
                            Data.mItemNum = (int)ArenaMatchListReq._cur_reward[j]._quantity;
                    }
                    Curreward.Add(Data);
                }

                List<ArenaMatch2> matchs = ArenaMatchListReq._matchs;
                // A fresh local list that shadows the oppList field, so after this path
                // mOpponentList no longer shares storage with that field.
                List<OpponentInfo> oppList = new List<OpponentInfo>();
                for (int i = 0; i < matchs.Count; i++)
                {
                    ArenaMatch2 match = matchs[i];
                    CatDebugger.Log("match._heros" + match._heros);
                    OpponentInfo info;
                    TeamViewHeroData[] heros = ParseHeroList(match._heros);
                    info.combatPower = (int)match._power;
                    info.captainId = heros[0].heroId;
                    info.name = match._name;
                    info.rank = (int)match._rank;
                    info.teamLevel = match._level;
                    info.heroList = heros;
                    info.TeamViewID = (int)match._id;
                    info.Periodnumber = match._group_idx;
                    oppList.Add(info);
                }

                oppList.Sort((left, right) =>
                {
                    if (left.Periodnumber > right.Periodnumber)
                    {
                        return -1;
                    }
                    if (left.Periodnumber == right.Periodnumber)
                    {
                        if (left.rank > right.rank)
                        {
                            return -1;
                        }
                        else if (left.rank == right.rank)
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    return 1;
                });

                SetOpponentList(oppList);
                // The team edit window is closed with the second argument true whenever it is
                // open, before the biz refreshes its opponent view.
                if (UIWindowController.Instance.IsWindowOpened("TeamEditWin"))
                {
                    UIWindowController.Instance.CloseWindow("TeamEditWin", true);
                }

                // mBiz is still null if the full opponent-list response never arrived, in which
                // case only the stored data changes.
                if (mBiz != null)
                {
                    mBiz.RefreshOpponentInfo();
                }
                break;
            // Failure on the refresh path is silently ignored.
            case InCodes.OpNg:
                break;
        }
    }

    /// <summary>
    /// Parses entries separated by ';', each holding five ','-separated integers: hero id, level, a
    /// star value passed through CalcStarNum, rank level and slot. For "101,30,5,2,1;102,28,4,1,3"
    /// the heroes land at indices 0 and 2, and indices 1, 3, 4 and 5 keep their default values.
    /// </summary>
    private TeamViewHeroData[] ParseHeroList(string heroStr)
    {
        TeamViewHeroData[] heroDataList = new TeamViewHeroData[6];
        string[] heroGroupList = heroStr.Split(';');

        if (heroGroupList == null || heroGroupList.Length == 0)
        {
            return heroDataList;
        }

        for (int i = 0; i < heroGroupList.Length; i++)
        {
            TeamViewHeroData item = new TeamViewHeroData();
            string[] strSplit = heroGroupList[i].Split(',');
            item.heroId = int.Parse(strSplit[0]);
            item.level = int.Parse(strSplit[1]);
            item.starNum = CatMathUtil.CalcStarNum(int.Parse(strSplit[2]));
            item.rankLevel = int.Parse(strSplit[3]);
            item.slot = int.Parse(strSplit[4]);
            // Slots are 1-based; a slot outside 1 to 6 makes this index fall outside the
            // six-element array and throw.
            heroDataList[item.slot - 1] = item;
        }
        return heroDataList;
    }
    /// <summary>
    /// Returns the live preview list that each opponent-list response clears and refills.
    /// </summary>
    public List<AsyncArenaSwipeBonusData> GetCurAward() {
        return Curreward;
    }
    #endregion


    /// <summary>
    /// The count is sent as a ushort, so values above 65535 wrap.
    /// </summary>
    public void BuyChallenge(int _time)
    {
        ProtoSender.Send_ArenaBuyFightTimes((ushort)_time, OnRecv_RequestArenaBuyFightTimes);
    }

    /// <summary>
    /// Each success response adds exactly one to the free challenge count and to the bought count,
    /// independent of the count that was sent, then closes the purchase window and shows a tip.
    /// </summary>
    private void OnRecv_RequestArenaBuyFightTimes(ProtoSend _protoSend, ProtoRecv _protoRecv) {
        switch (_protoRecv.InCode) {
            case InCodes.ArenaBuyFightTimesOk:
                var receivedData = new ArenaBuyFightTimesOk();
                _protoRecv.UnPack(receivedData);

                CharacterMgr.Instance.PvpRefreshNum.Value += 1;
                CharacterMgr.Instance.ArenaFightCountBuy += 1;
                Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaPurchaseWin",true);
                GameMessage.TipsMessage(GameMessage.GetLang("PurchaseSucceeded"),200f);
                break;
            case InCodes.OpNg:
                break;
        }
    }

    #region 挑战对手协议
    /// <summary>
    /// 发起请求挑战的协议
    /// </summary>
    public void RequestChallengerInformation()
    {
        // Requires curOpponentInfo to have been set through SetChallengerRank. Rank and team id go
        // out as uint and the period number as byte, so a period above 255 wraps (300 becomes 44).
        OpponentInfo info = curOpponentInfo;
        ProtoSender.Send_ArenaFightMatch((uint)info.rank, (uint)curOpponentInfo.TeamViewID,(byte)curOpponentInfo.Periodnumber, OnRecv_RequestChallengerInformation);
    }

    /// <summary>
    /// 得到挑战者信息
    /// </summary>
    public PvpFightInfo GetChallengerTeaminfo()
    {

        // Holds a default value until the first successful challenge request fills it.
        return ChallengermTeamInfo;
    }

    /// <summary>
    /// 获得别的英雄武器等级
    /// </summary>
    public int GetPvpWeaponLevel(int _heroID)
    {
        // Id 1151 is looked up as 115; the two other hero lookups below apply the same remap.
        if (_heroID == 1151)
            _heroID = 115;

        // Level 1 is what callers get when the hero is missing from fightDataList.
        int level = 1;
        ArenaHeroFightData herofightdata = new ArenaHeroFightData();
        for (int i = 0; i < fightDataList.Count; i++)
        {
            if (fightDataList[i]._hero_id == _heroID)
            {
                herofightdata = fightDataList[i];
                break;
            }
        }

        // When no entry matched, herofightdata is still the newly constructed one; any id below
        // 100 is treated as missing, logged, and the default level is returned.
        if (herofightdata._hero_id < 100)
        {
            CatDebugger.LogError(string.Format("英雄 {0} 为空.", _heroID));
            return level;
        }
        level = herofightdata.weapon_level;

        return level;
    }

    /// <summary>
    /// 获得别的英雄技能解锁等级是否满足
    /// </summary>
    public bool GetHeroLevelSkillUnlock(int _actorId, int _skillId)
    {
        // Answers whether the opponent hero's level reaches the unlock level of the skill; a hero
        // missing from fightDataList counts as locked.
        if (_actorId == 1151)
            _actorId = 115;

        ArenaHeroFightData herofightdata = new ArenaHeroFightData();
        for (int i = 0; i < fightDataList.Count; i++)
        {
            if (fightDataList[i]._hero_id == _actorId)
            {
                herofightdata = fightDataList[i];
                break;
            }
        }

        if (herofightdata._hero_id < 100)
        {
            CatDebugger.LogError(string.Format("英雄 {0} 为空.", _actorId));
            return false;
        }
        int _unLockLevel = HeroSkillTrainBiz.QuerySkillUnLockLevel(_skillId);
        return herofightdata._level >= _unLockLevel;
    }

    /// <summary>
    /// 获取别的英雄技能等级
    /// </summary>
    public int GetPvpSkillLevel(int _actorId, int _skillId, EFighterType _type)
    {
        // Attackers are the player's own heroes and are read from the local hero module; only
        // defenders use the opponent data received with the challenge.
        int level = -1;
        if (_type == EFighterType.Attacker)
        {
            level = HeroModule.BizHero.GetSkillLevel(_actorId, _skillId);
            return level;
        }

        ArenaHeroFightData herofightdata = new ArenaHeroFightData();
        if (_actorId == 1151)
            _actorId = 115;
        for (int i = 0; i < fightDataList.Count; i++)
        {
            if (fightDataList[i]._hero_id == _actorId)
            {
                herofightdata = fightDataList[i];
                break;
            }
        }

        // A missing hero returns -1, the same value returned for a skill category the switch does
        // not list.
        if (herofightdata._hero_id < 100)
        {
            CatDebugger.LogError(string.Format("英雄 {0} 为空.", _actorId));
            return level;
        }

        // The skill's category in the skill-level table decides which of the six stored levels
        // applies.
        SkillCategory type = RefSkillLevel.GetRefData(_skillId).Category;
        switch (type)
        {
            case SkillCategory.MobaSkill01:
                level = herofightdata.moba1_level;
                break;
            case SkillCategory.MobaSkill02:
                level = herofightdata.moba2_level;
                break;
            case SkillCategory.RageSkill01:
                level = herofightdata.rage1_level;
                break;
            case SkillCategory.RageSkill02:
                level = herofightdata.rage2_level;
                break;
            case SkillCategory.RageSkill03:
                level = herofightdata.rage3_level;
                break;
            case SkillCategory.SpecialSkill:
                level = herofightdata.special_level;
                break;
        }

        return level;
    }


    /// <summary>
    /// Challenge response: on success it spends one free challenge, rebuilds the opponent's
    /// per-hero combat data and team snapshot, then loads the asynchronous battle dungeon.
    /// </summary>
    private void OnRecv_RequestChallengerInformation(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ArenaFightMatchOk:
                // The configured challenge cost is only logged; the local counter always drops by
                // one.
                var challengeCost = RefGeneral.GetIntValue("SyncArenaChallengeCost");
                CharacterMgr.Instance.PvpRefreshNum.Value -= 1;
                CatDebugger.Log("挑战申请成功，扣除精力" + challengeCost);
                // Cleared before unpacking so the list holds only this opponent's heroes, even
                // when it has fewer than the last one.
                fightDataList.Clear();
                var ReceivedData = new ArenaFightMatchOk();
                _protoRecv.UnPack(ReceivedData);

                PvpFightInfo PvpFightInfo;
                PvpFightInfo.FightID = (int)ReceivedData._fight_id;
                PvpFightInfo.OpponentLeven = ReceivedData._level;
                PvpFightInfo.OpponentName = ReceivedData._name;
                PvpFightInfo.Icon = ReceivedData._icon;
                // Six hero ids indexed by slot minus one; slots with no hero stay 0.
                PvpFightInfo.HeroList = new int[6];
                List<ArenaHeroData> TeamList = ReceivedData._heros;
                for (int i = 0; i < TeamList.Count; i++)
                {
                    ArenaHeroFightData fightdata = new ArenaHeroFightData();
                    fightdata.slot = TeamList[i]._slot_pos;
                    fightdata.weapon_level = TeamList[i]._weapon_level;
                    fightdata.moba1_level = TeamList[i]._moba1_level;
                    fightdata.moba2_level = TeamList[i]._moba2_level;
                    fightdata.rage1_level = TeamList[i]._rage1_level;
                    fightdata.rage2_level = TeamList[i]._rage2_level;
                    fightdata.rage3_level = TeamList[i]._rage3_level;
                    fightdata.special_level = TeamList[i]._special_level;
                    fightdata._hero_id = TeamList[i]._hero_id;
                    // Scans all star soul effects for this hero; if several match, the last one
                    // wins, and with none the field keeps its default.
                    for (int j = 0; j < ReceivedData._star_soul_effects.Count; j++)
                    {
                        if (ReceivedData._star_soul_effects[j]._hero_id == fightdata._hero_id)
                        {
                            fightdata.star_soul_effects = ReceivedData._star_soul_effects[j]._effect_id;
                        }
                    }
                    fightdata._level = TeamList[i]._level;

                    fightdata._star = TeamList[i]._star;

                    fightdata._rank = TeamList[i]._rank;

                    fightdata._str = (int)TeamList[i]._str;

                    fightdata._int = (int)TeamList[i]._int;

                    fightdata._con = (int)TeamList[i]._con;

                    fightdata._dex = (int)TeamList[i]._dex;

                    fightdata._hp_max = (int)TeamList[i]._hp_max;

                    fightdata._sarm_max = TeamList[i]._sarm_max;

                    fightdata._phy_atk = (int)TeamList[i]._phy_atk;

                    fightdata._mag_atk = (int)TeamList[i]._mag_atk;

                    fightdata._phy_def = (int)TeamList[i]._phy_def;

                    fightdata._mag_def = (int)TeamList[i]._mag_def;

                    fightdata._mv_spd = TeamList[i]._mv_spd;

                    fightdata._crit = TeamList[i]._crit;

                    fightdata._crit_dmG = TeamList[i]._crit_dmg;

                    fightdata._phy_def_ignore = TeamList[i]._phy_def_ignore;

                    fightdata._mag_def_ignore = TeamList[i]._mag_def_ignore;

                    fightdata._atk_spd_bonus = TeamList[i]._atk_spd_bonus;

                    fightdata._mv_spd_bonus = TeamList[i]._mv_spd_bonus;

                    fightdata._cool_down = TeamList[i]._cool_down;

                    fightdata._natk_dmg_bonus = TeamList[i]._natk_dmg_bonus;

                    fightdata._sk_dmg_bonus = TeamList[i]._sk_dmg_bonus;

                    fightdata._phy_dmg_bonus = TeamList[i]._phy_dmg_bonus;

                    fightdata._mag_dmg_bonus = TeamList[i]._mag_dmg_bonus;

                    fightdata._sarm_dmg_bonuS = TeamList[i]._sarm_dmg_bonuS;

                    fightdata._team_sk_eng_bonus = TeamList[i]._team_sk_eng_bonus;

                    fightdata._cure_bonus = TeamList[i]._cure_bonus;

                    fightdata._natk_leech = TeamList[i]._natk_leech;

                    fightdata._sk_leech = TeamList[i]._sk_leech;

                    fightdata._crit_res = TeamList[i]._crit_res;

                    fightdata._crit_dmg_res = TeamList[i]._crit_dmg_res;

                    fightdata._hp_regen = TeamList[i]._hp_regen;

                    fightdata._dmg_rfl = TeamList[i]._dmg_rfl;

                    fightdata._natk_dmg_rdu = TeamList[i]._natk_dmg_rdu;

                    fightdata._sk_dmg_rdu = TeamList[i]._sk_dmg_rdu;

                    fightdata._phy_dmg_rdu = TeamList[i]._phy_dmg_rdu;

                    fightdata._mag_dmg_rdu = TeamList[i]._mag_dmg_rdu;

                    fightdata._sarm_dmg_rdu = TeamList[i]._sarm_dmg_rdu;

                    // Slot must be 1 to 6, otherwise this index throws before the hero is added.
                    PvpFightInfo.HeroList[fightdata.slot - 1] = fightdata._hero_id;

                    fightDataList.Add(fightdata);
                }
                // The snapshot is stored before the dungeon loads, so battle code and
                // Send_GetResult can read it.
                ChallengermTeamInfo = PvpFightInfo;
                DungeonStage.LoadDungeon((int)EDungeonType.AsyncBattle);
                break;
            case InCodes.OpNg:
                // The two failure codes show different language tips; no state changes and no
                // challenge is spent.
                GameMessage.TipsMessage(RefLanguage.GetLanguage("ArenaChallengeTips_1").Content,200f);
                break;
            case InCodes.OpNg2:
                GameMessage.TipsMessage(RefLanguage.GetLanguage("ArenaChallengeTips_2").Content, 200f);
                break;
        }
    }

    /// <summary>
    /// Returns the live list that the next challenge response clears.
    /// </summary>
    public List<ArenaHeroFightData> GetPVPFightDataList()
    {
        return fightDataList;
    }

    #endregion
    #region 扫荡协议
    /// <summary>
    /// Sweep times go out as a byte, so 300 would be sent as 44.
    /// </summary>
    public void DoAsyncArenaSwipe(int rank, int swipeTimes)
    {
        ProtoSender.Send_ArenaSwipeRequest((uint)rank, (byte)swipeTimes, OnRecv_AsyncArenaSwipe);
    }

    /// <summary>
    /// Builds one SwipeData per sweep result and publishes the whole list through
    /// SetAsyncArenaSwipeData.
    /// </summary>
    private void OnRecv_AsyncArenaSwipe(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("扫荡失败");
                break;
            case InCodes.ArenaSweepMatchOk:
                var receiveData = new ArenaSweepMatchOk();
                _protoRecv.UnPack(receiveData);

                var sweepResultSeq = receiveData._result;
                // A null result returns before anything is stored, so subscribers are not notified
                // and the previous sweep data stays.
                if (sweepResultSeq == null)
                {
                    return;
                }

                var swipeDataList = new List<SwipeData>();
                for (int i = 0; i < sweepResultSeq.Count; i++)
                {
                    var singleSweepResult = sweepResultSeq[i];
                    var swipeData = new SwipeData();
                    // Order is 1-based: the first result gets 1.
                    swipeData.mOrder = i + 1;
                    swipeData.mIsWin = singleSweepResult._win;
                    swipeData.mNormalBonusList = new List<AsyncArenaSwipeBonusData>();

                    var sweepResultBonusSeq = singleSweepResult._reward;
                    // A null reward list leaves an empty bonus list rather than null, so views can
                    // loop over it directly.
                    if (sweepResultBonusSeq != null)
                    {
                        for (int j = 0; j < sweepResultBonusSeq.Count; j++)
                        {
                            var singleResultBonus = sweepResultBonusSeq[j];
                            var bonusData = new AsyncArenaSwipeBonusData();
                            bonusData.mItemId = singleResultBonus._item_id;
                            bonusData.mItemNum = (int)singleResultBonus._quantity;
                            swipeData.mNormalBonusList.Add(bonusData);
                        }
                    }
                    swipeDataList.Add(swipeData);
                }
                SetAsyncArenaSwipeData(swipeDataList);
                break;
        }
    }

    #endregion

    #region 战斗结算协议

    /// <summary>
    /// Replaces the caller's variable through ref with a new stack for the given item id and
    /// quantity.
    /// </summary>
    private void SetInfoItem(ref ItemStack _itemstack,ushort _itemid,int _quantity)
    {
        _itemstack = new ItemStack();
        _itemstack.Item = new Item(_itemid);
        _itemstack.Count.Value = _quantity;
    }

    /// <summary>
    /// Uses the fight id from the last challenge response; only AttackerWin is reported as a win,
    /// every other completion type as a loss.
    /// </summary>
    public void Send_GetResult(PVPCompleteType _type, List<PlayerBattleData> _battleData, List<FightDataCheatCheck> _cheatList)
    {
        ProtoSender.Send_ArenaFightResult((uint)ChallengermTeamInfo.FightID,_type == PVPCompleteType.AttackerWin, OnRecv_GetResult, _battleData, _cheatList);
    }

    private void OnRecv_GetResult(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            // On OpNg the stage is told to quit and no result window opens.
            case InCodes.OpNg:
                MsgSender.SendMsg(SendType.QuitStage);
                //异步竞技场胜利协议错误
                break;
            // On OpNg2 the failure window opens with zero gold and zero experience and the current
            // rank unchanged.
            case InCodes.OpNg2:
                //异步竞技场失败协议错误
                IAsyncArenaData ProxyData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                IAsyncBattleHeroData BattleHeroData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();

                AsyncBattleFailBiz FailBiz = new AsyncBattleFailBiz(ProxyData, BattleHeroData, 0, mMyRank.Value, 0);

                Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaBattleFailureWin",FailBiz);
                break;
            // A reported loss opens the failure window with its rewards, then moves the refresh
            // reference to now plus the server cooldown.
            case InCodes.ArenaFightResultFail:
                var failResp = new ArenaFightResultFail();
                _protoRecv.UnPack(failResp);
                GetAsyFailInfo(failResp);
                this.SetRefreshtime(System.DateTime.Now + new System.TimeSpan(0, 0, (int)failResp._cd_time));
                break;
            case InCodes.ArenaFightResultWin4:
                // Flop state is reset before unpacking, so the draw list holds only this win's
                // rewards and the draw count starts again at 1.
                DrawNum.Value = 1;
                this.DrawItem.Clear();
                var resp = new ArenaFightResultWin4();
                _protoRecv.UnPack(resp);
                // Old grade and rank must be captured before the new values overwrite them; the
                // victory window and GetOldRank rely on that order.
                OldGrade = MyGrade;
                OldRank = mMyRank.Value;
                mMyRank.Value = (int)resp._new_rank;
                MyGrade = resp._group_idx;
                RankUp = (int)resp._rank_up;
                HistoryRankUp = (int)resp._max_rank_up;
                HistoryOldStage = resp._max_group_idx;
                CharacterMgr.Instance.historyhighest.Value =(int) resp._max_group_rank;
                // Only diamonds are taken from the maximum-rank-up reward; if several diamond
                // entries exist the last one wins. The value is shown later when the opponent list
                // next arrives.
                for (int i = 0; i < resp._max_rank_up_reward._item_set.Count; i++) {
                    RefUniformItem item =
                        RefUniformItem.GetRefdata(resp._max_rank_up_reward._item_set[i]._item_id);
                    switch (item.ItemType) {
                        case ItemType.Diamond:
                            extraDiamond = (int)resp._max_rank_up_reward._item_set[i]._quantity;
                            break;
                    }
                }
                // Each reward type keeps the quantity of its last matching entry: rewards of
                // TeamExp 10, Gold 200 and Gold 50 give featExp 10 and goldCoin 50. Types not
                // listed are ignored.
                int featExp = 0;
                int diamond = 0;
                int gold = 0;
                int goldCoin = 0;
                for (int i = 0; i < resp._reward.Count; i++)
                {
                    RefUniformItem item =
                        RefUniformItem.GetRefdata(resp._reward[i]._item_id);
                    switch (item.ItemType)
                    {
                        case ItemType.TeamExp:
                            featExp = (int)resp._reward[i]._quantity;
                            break;
                        case ItemType.Diamond:
                            diamond = (int)resp._reward[i]._quantity;
                            break;
                        case ItemType.Reputation:
                            gold = (int)resp._reward[i]._quantity;
                            break;
                        case ItemType.Gold:
                            goldCoin = (int)resp._reward[i]._quantity;
                            break;
                    }
                }
                // Item flop rewards become plain stacks; equipment follows as HeroEquip entries in
                // the same list.
                List<OtherItem2> DrawList = resp._flop_reward._item_set;
                for (int i = 0; i < DrawList.Count; i++)
                {
                    OtherItem2 Draw = DrawList[i];
                    CatDebugger.Log(string.Format("获得 ID：{0} 的道具 {1} 个", Draw._item_id, Draw._quantity));
                    ItemStack itemstack = new ItemStack((int)Draw._quantity, new Item(Draw._item_id));
                    this.DrawItem.Add(itemstack);
                }
                List<EquipInfo1> EquipDrawList = resp._flop_reward._equip_set;
                for (int i = 0; i < EquipDrawList.Count; i++)
                {
                    EquipInfo1 Draw = EquipDrawList[i];
                    HeroEquip equip = new HeroEquip((int)Draw._inst_id, new Item(Draw._item_id),
                        0, 0, 0, 1, 0, 0, 0, 0, null, false, null, Draw._rand_attr);
                    CatDebugger.Log("添加装备：" + Draw._item_id);
                    this.DrawItem.Add(equip);
                }
                // New equipment is also registered with the item manager, skipped when none was
                // drawn.
                if (EquipDrawList.Count != 0)
                {
                    Singleton<ItemManager>.Instance.AddEquipList(EquipDrawList);
                }
                // The Reputation amount held in gold is passed as the prestige argument, and the
                // Gold amount in goldCoin as the gold argument.
                GetAsyVictorInfo(gold, goldCoin, diamond, OldRank, mMyRank.Value, OldGrade, MyGrade, RankUp, featExp);
                // The new cooldown starts from now, so GetRefreshtime measures against a time in
                // the future.
                this.SetRefreshtime(System.DateTime.Now + new System.TimeSpan(0, 0, (int)resp._cd_time));
                break;
        }
    }

    /// <summary>
    /// Nonzero only between a win whose rank-up reward held diamonds and the next full
    /// opponent-list response.
    /// </summary>
    public int GetExtraDiamond() {
        return extraDiamond;
    }

    public List<ItemStack> GetItemDraw()
    {
        return this.DrawItem;
    }

    /// <summary>
    /// Keys equipment by instance id; two entries with the same id leave only the later one.
    /// </summary>
    public Dictionary<int, HeroEquip> GetEquiDraw()
    {
        Dictionary<int, HeroEquip> equips = new Dictionary<int, HeroEquip>();
        for (int i = 0; i < this.DrawItem.Count; i++)
        {
            HeroEquip equip = this.DrawItem[i] as HeroEquip;
            if (equip != null)
            {
                equips[equip.InstanceId] = equip;
            }
        }
        return equips;
    }

    /// <summary>
    /// Returns the property itself so views can subscribe to changes of the draw count.
    /// </summary>
    public ReactiveProperty<int> GetDrawNum()
    {
        return this.DrawNum;
    }

    public void SetDrawNum(int _num)
    {
        this.DrawNum.Value = _num;
    }

    /// <summary>
    /// Builds the victory biz from the persistent arena and battle-hero interfaces and opens the
    /// win window with the given amounts.
    /// </summary>
    public void GetAsyVictorInfo( int _prestige, int _gold,int _diamond, int _oldrank, int _newrank,int _oldGrade, int _newGrade,int _rankUp,int _teamExp)
    {
        IAsyncArenaData ProxyData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        IAsyncBattleHeroData BattleHeroData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();

        AsyncBattleVictoryBiz VictoryBiz = new AsyncBattleVictoryBiz(ProxyData, BattleHeroData, _prestige, _gold, _diamond, _oldrank, _newrank, _oldGrade, _newGrade, _rankUp, _teamExp);

        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaBattleWinWin", VictoryBiz);
    }

    /// <summary>
    /// Gold keeps the last Gold entry while team experience adds up every TeamExp entry: rewards
    /// Gold 50, TeamExp 10 and TeamExp 5 give gold 50 and experience 15.
    /// </summary>
    public void GetAsyFailInfo(ArenaFightResultFail resp) {
        int gold = 0;
        int featExp = 0;
        for (int i = 0; i < resp._reward.Count; i++)
        {
            var item = resp._reward[i];
            var uniItem = RefUniformItem.GetRefdata(item._item_id);
            if (uniItem.ItemType == ItemType.Gold)
            {
                gold = (int)item._quantity;
            }

            if (uniItem.ItemType == ItemType.TeamExp)
            {
                featExp += (int)item._quantity;
            }
        }
        
        IAsyncArenaData ProxyData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        IAsyncBattleHeroData BattleHeroData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();

        AsyncBattleFailBiz FailBiz = new AsyncBattleFailBiz(ProxyData, BattleHeroData, gold, mMyRank.Value, featExp);

        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaBattleFailureWin", FailBiz);
    }
    #endregion
    /// <summary>
    /// Reads battle data for the hero instance from the current dungeon stage's battle manager,
    /// always asking for the attacker side with -1 as the second argument.
    /// </summary>
    public PlayerBattleData GetExport(long _heroid)
    {
        return Singleton <DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GatPlayerBattleData (_heroid,-1,EFighterType.Attacker);
    }
    /// <summary>
    /// Returns the highest damage of any fighter on either team, starting from 0, so two empty
    /// lists give 0.
    /// </summary>
    public int GetTeamAllInfo(List<AsyPlayInfo> _teaminfo, List<AsyPlayInfo> _myteaminfo)
    {
        int MaxHurt = 0;
        for (int i = 0; i < _teaminfo.Count; i++)
        {
            PlayerBattleData playinfo = GetExport(_teaminfo[i].InstId);
            if (playinfo.Damage > MaxHurt)
                MaxHurt = playinfo.Damage;
        }

        for (int i = 0; i < _myteaminfo.Count; i++)
        {
            PlayerBattleData playinfo = GetExport(_myteaminfo[i].InstId);

            if (playinfo.Damage > MaxHurt)
                MaxHurt = playinfo.Damage;
        }

        return MaxHurt;
    }
    /// <summary>
    /// Must be called while the current stage is an AsyncBattleDungeonStage; otherwise the cast
    /// yields null and the property access throws.
    /// </summary>
    public List<AsyPlayInfo> GetPvpActorInfo(EFighterType _type)
    {
        AsyncBattleDungeonStage dungeonstage = Singleton<StageMgr>.Instance.Stage as AsyncBattleDungeonStage;

        if (_type == EFighterType.Attacker)
            return dungeonstage.AttackerTeam;
        return dungeonstage.DefencerTeam;
    }

    /// <summary>
    /// Reads the rank of the opponent picked through SetChallengerRank.
    /// </summary>
    public int GetGetChallengerRank() {
        return curOpponentInfo.rank;
    }

    /// <summary>
    /// Stores the whole opponent, not just its rank; the challenge request and battle window read
    /// it later.
    /// </summary>
    public void SetChallengerRank(OpponentInfo _opponentInfo) {
        curOpponentInfo = _opponentInfo;
    }

    /// <summary>
    /// Looks the opponent up again in the current list by rank and pairs it with the power stored
    /// through SetCurTeamPower, so SetCurTeamPower should be called first.
    /// </summary>
    public void OpenAsyncBattleWin() {
        AsyncArenaModel arena = this;
        OpponentInfo matchInfo = arena.GetOpponentInfoAtRank(curOpponentInfo.rank);
        AsyncBattleBiz biz = new AsyncBattleBiz(matchInfo, CurTeamPower);
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncBattleWin", biz);
    }

    public void SetCurTeamPower(int _power) {
        CurTeamPower = _power;
    }

    public int GetCurTeamPower() {
        return CurTeamPower;
    }

    #region 战斗记录协议
    /// <summary>
    /// 请求竞技场战斗记录
    /// </summary>
    public void RequestArenaRecord(System.Action<bool> _callBack)
    {
        // Like the other requests, only the latest callback is kept, and it is called only on
        // success.
        this.requestArenaRecordCallBack = _callBack;
        ProtoSender.Send_RequestArenaRecord(OnRecv_ArenaRecordList);
    }


    public List<ArenaRecordData> GetArenaRecord()
    {
        return mArenaRecordDataList;
    }

    /// <summary>
    /// Stores the list reference and passes it to each non-null handler; the for loop re-reads
    /// Count on every pass.
    /// </summary>
    public void SetArenaRecord(List<ArenaRecordData> list) {
        mArenaRecordDataList = list;
        for (int i = 0; i < mOnArenaRecordChange.Count; i++) {
            if (mOnArenaRecordChange[i] != null) {
                mOnArenaRecordChange[i](mArenaRecordDataList);
            }
        }
    }

    public void SubscribeArenaRecordChange(OnArenaRecordChange func)
    {
        if (func != null)
        {
            mOnArenaRecordChange.Add(func);
        }
    }

    public void RemoveArenaRecordChange(OnArenaRecordChange func)
    {
        if (mOnArenaRecordChange.IndexOf(func) != -1)
        {
            mOnArenaRecordChange.Remove(func);
        }
    }

    /// <summary>
    /// Converts each server fight record into the opponent's view of that fight, then publishes the
    /// list newest first.
    /// </summary>
    void OnRecv_ArenaRecordList(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.ArenaQueryFightRecordOk2:
                var receivedData = new ArenaQueryFightRecordOk2();
                protoRecv.UnPack(receivedData);
                List<ArenaRecordData> records = new List<ArenaRecordData>();
                List<ArenaFightRecord2> fightRecordSeq = receivedData._record;
                for (int i = 0; i < fightRecordSeq.Count; i++)
                {
                    var singleFightRecord = fightRecordSeq[i];
                    ArenaRecordData dataInfo;

                    dataInfo.mResult = singleFightRecord._win;
                    // If the attacker name equals the player's team name, the defender is the
                    // opponent; otherwise the attacker is.
                    if (CharacterMgr.Instance.TeamName.Value == singleFightRecord._attacker_name)
                    {
                        dataInfo.mOpponentIconId = singleFightRecord._defender_icon;
                        dataInfo.mOpponentName = singleFightRecord._defender_name;
                        dataInfo.mOpponentTeamLevel = singleFightRecord._defender_level;
                    }
                    else
                    {
                        dataInfo.mOpponentIconId = singleFightRecord._attacker_icon;
                        dataInfo.mOpponentName = singleFightRecord._attacker_name;
                        dataInfo.mOpponentTeamLevel = singleFightRecord._attacker_level;
                    }
                    dataInfo.mRankChange = singleFightRecord._rank_up;
                    // The timestamp is cast to int and is the only sort key.
                    dataInfo.mTime = (int)singleFightRecord._ts;
                    records.Add(dataInfo);
                }

                // Orders by time descending, so the most recent fight comes first.
                records.Sort((data1, data2) =>
                {
                    return data1.mTime <= data2.mTime ? 1 : -1;
                });

                SetArenaRecord(records);
                // The callback runs only after the records are published, so it can read them
                // through GetArenaRecord.
                if (requestArenaRecordCallBack != null)
                    requestArenaRecordCallBack(true);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("获取战斗记录失败");
                break;
            default:
                break;
        }
    }

    #endregion
}
