/*
 * Carries a rank list and the player's own rank for the ranking view; RanklistCount is read once
 * from the list when the object is built.
 */
using System.Collections.Generic;

public class AsyncArenaRankBiz : CatBizBase
{
    public List<RankInfo> rankInfoList;
    public int myRank;
    public int RanklistCount;
    public AsyncArenaRankBiz(IAsyncArenaData iAsyncArenaData, List<RankInfo> _rankInfoList, int _rank)
    {
         rankInfoList = _rankInfoList;
         myRank = _rank;
         RanklistCount = rankInfoList.Count;
    }
}
