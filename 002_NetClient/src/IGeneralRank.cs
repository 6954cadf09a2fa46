/*
 * Declares the leaderboard contract: each Query member fetches one board and reports through an
 * Action<bool> callback, and a matching Get member returns that board as a list of
 * GeneralRankInfo. The player's own rank, score and grade, and a chosen entry's team, are read
 * through separate getters.
 */
using System;
using System.Collections.Generic;
public interface IGeneralRank
{
    List<GeneralRankInfo> GetClimbingtower();
    List<GeneralRankInfo> GetPowerrank();
    List<GeneralRankInfo> GetCustomPass();
    List<GeneralRankInfo> GetPeakedness();
    List<GeneralRankInfo> GetBossRank();
    List<GeneralRankInfo> GetAsypvpInfoList();
    List<GeneralRankInfo> GetUgcRankList();
    List<GeneralRankInfo> GetLevelRankList();
    List<GeneralRankInfo> GetMeleeRankList();
    List<GeneralRankInfo> GetCrossMeleeRankList();
    List<GeneralRankTeamHeroInfo> GetTeamInfo();
    void ShowTeamInfo(GeneralRankInfo _info, Action<bool> _callBack);
    void QueryClimbingtower(Action<bool> _callBack);
    void QueryPowerrank(Action<bool> _callBack);
    void QueryCustomPass(Action<bool> _callBack);
    void QueryPeakedness(Action<bool> _callBack);
    void QueryBossRank(Action<bool> _callBack);
    void QueryAsypvpInfoList(Action<bool> _callBack);
    void QueryUgcRank(Action<bool> _callBack);
    void QueryLevelRank(Action<bool> _callBack);
    void QueryMeleeRank(Action<bool> _callBack);
    /// <summary>
    /// Unlike the other queries, this one takes a page number as well as the callback.
    /// </summary>
    void QueryGetCrossMeleeRank(int _page, Action<bool> _callBack);
    int GetmyRank();
    int GetmyScore();
    int GetmyGrade();
    void OpenOppositeRank(GeneralRankType _type);
}
