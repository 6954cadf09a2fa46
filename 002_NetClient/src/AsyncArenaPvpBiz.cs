/*
 * Keeps the async arena screen's state: current and old rank and grade, history values, extra
 * diamonds, the current award list, the opponent list, the defender team and two timers. The
 * constructor and RefreshOpponentInfo both fill these fields through InitInfo from the arena data
 * and currency interfaces. RefreshOpponentInfo then raises RefreshOpponent so listeners can
 * redraw. The static RequestOpponentInfo only asks the arena data for a new opponent list.
 * GetRefreshtime, SetRefreshtime and GetCost forward to the arena data that InitInfo stored, so
 * InitInfo has to run before them, which the constructor ensures.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class AsyncArenaPvpBiz : CatBizBase
{
    public ReactiveProperty<int> mGoldCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mDiamondCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mVigorCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mReputation = new ReactiveProperty<int>();
    public int mMyRank;
    public int mMyStage;
    public int oldMyRank;
    public int oldMyStage;
    public int historyOldStage;
    public int extraDiamond;
    public int historyUpRank;
    public List<AsyncArenaSwipeBonusData> CurAward = new List<AsyncArenaSwipeBonusData>();
    //对手信息
    public List<OpponentInfo> OpponentInfoList = new List<OpponentInfo>();
    public BattleTeamBiz DefenderbattleTeamBiz;

    public ReactiveProperty<int> mMyTeamCombatPower = new ReactiveProperty<int>();
    public double Refreshtime;
    public double Buttontime;

    
    IAsyncArenaData iAsyncArenaData;
    ICurrencyData iCurrencyData;
    public delegate void AsyncArenaPvp();
    /// <summary>
    /// Raised by RefreshOpponentInfo after the fields have been read again, so handlers see the new
    /// values.
    /// </summary>
    public event AsyncArenaPvp RefreshOpponent;

    public AsyncArenaPvpBiz(IAsyncArenaData _iAsyncArenaData, ICurrencyData _iCurrencyData, ICharacterCombatPower _iCombatPower)
    {
        iAsyncArenaData = _iAsyncArenaData;
        iCurrencyData = _iCurrencyData;
        InitInfo(_iAsyncArenaData, _iCurrencyData);
    }

    /// <summary>
    /// Static, and takes the arena data from PersistentMgr rather than from a field, so it can be
    /// called before any instance exists; it passes a null callback.
    /// </summary>
    public static void RequestOpponentInfo()
    {
        var _iAsyncArenaData = PersistentMgr.Instance.GetInterface<IAsyncArenaData>();
        _iAsyncArenaData.RequestOpponentList(null);
    }

    /// <summary>
    /// Reads the data again before notifying; if the two steps were swapped, handlers would still
    /// see the old opponent list.
    /// </summary>
    public void RefreshOpponentInfo()
    {
        InitInfo(iAsyncArenaData, iCurrencyData);
        if (RefreshOpponent != null) RefreshOpponent();
    }
    /// <summary>
    /// Assigned by InitInfo and read by the timer and cost methods below.
    /// </summary>
    IAsyncArenaData PvpiAsyncArenaData;
    public double GetRefreshtime()
    {
        return PvpiAsyncArenaData.GetRefreshtime(DateTime.Now);
    }
    public void SetRefreshtime()
    {
        PvpiAsyncArenaData.SetRefreshtime(DateTime.Now);
    }

    public int GetCost(int _time)
    {
       
        return PvpiAsyncArenaData.GetRefreshCost(_time);
      

    }
    /// <summary>
    /// The assignment of PvpiAsyncArenaData has to stay first, because GetRefreshtime at the end of
    /// this method reads it.
    /// </summary>
    void InitInfo(IAsyncArenaData _PvpiAsyncArenaData, ICurrencyData _PvpiCurrencyData)
    {
        PvpiAsyncArenaData = _PvpiAsyncArenaData;
        mVigorCount.Value = _PvpiCurrencyData.GetCurrency(ItemType.Vigour);
        mMyRank = _PvpiAsyncArenaData.GetMyRank();
        oldMyRank = _PvpiAsyncArenaData.GetOldRank();
        oldMyStage = _PvpiAsyncArenaData.GetOldGrade();
        extraDiamond = _PvpiAsyncArenaData.GetExtraDiamond();
        historyUpRank = _PvpiAsyncArenaData.GetHistoryRankUp();
        historyOldStage = _PvpiAsyncArenaData.GetHistoryOldStage();
        mMyStage = _PvpiAsyncArenaData.GetGrade();
        CurAward = _PvpiAsyncArenaData.GetCurAward();
        OpponentInfoList = _PvpiAsyncArenaData.GetOpponentList();
        DefenderbattleTeamBiz = BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.AsyncBattle, EDungeonTeamType.Defender));
        BattleTeamBiz battleTeam = BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
        // An empty defender team is filled with the heroes of the LevelChallenge attacker team and
        // then handed to SetDungeonTeam for the AsyncBattle defender slot with no callback.
        if (DefenderbattleTeamBiz.HeroList.Count == 0) {
            DefenderbattleTeamBiz.HeroList.AddRange(battleTeam.HeroList);
            BattleTeamMgr.Instance.SetDungeonTeam(EDungeonType.AsyncBattle, EDungeonTeamType.Defender, null);
        }
        // Both timers are measured against DateTime.Now at the moment InitInfo runs.
        Refreshtime= GetRefreshtime();
        Buttontime = _PvpiAsyncArenaData.GetButtonTime(DateTime.Now);
    }

 

}
