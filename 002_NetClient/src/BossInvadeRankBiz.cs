/*
 * Holds per-boss rank state that the rank window reads and requests rank lists through
 * BossInvadeModel. QueryRankList queues the boss id before each request, and the callback pairs
 * each response with the oldest queued id, so responses must arrive in request order.
 */
using System.Collections.Generic;
using UniRx;

public class BossInvadeRankBiz : CatBizBase
{
    public Dictionary<int, BossRankListData> bossRankDataDict = new Dictionary<int, BossRankListData>();
    public Dictionary<int, List<BossAttackRankPlayerData>> RankDataDict = new Dictionary<int, List<BossAttackRankPlayerData>>();
    public List<int> BossIdList = new List<int>();
    public List<bool> BossRewardFlagList = new List<bool>(); //领奖红点
    /// <summary>
    /// Setting this notifies subscribers such as the rank window, but UniRx sends nothing when the
    /// value is unchanged.
    /// </summary>
    public ReactiveProperty<int> curBossId = new ReactiveProperty<int>(0);

    List<int> TempBossIdList = new List<int>();


    public BossInvadeRankBiz(BossRankListData _data)
    {

    }

    public void GetScoreRewards(int _bossId)
    {
    }

    public void InsertBossRankListData(BossRankListData _data, int _bossID)
    {
    }

    public void QueryRankList(int _bossId)
    {
        TempBossIdList.Add(_bossId);
        BossInvadeModel BossInvadeModel = PersistentMgr.Instance.GetInterface<BossInvadeModel>();
        BossInvadeModel.RequestQueryRankList(_bossId, QueryRankListCallBack);
    }

    private void QueryRankListCallBack(bool _isOK, BossRankListData _data)
    {
        if (_isOK)
        {
            InsertBossRankListData(_data, TempBossIdList[0]);
            curBossId.Value = TempBossIdList[0];
        }
        else
        {
            GameMessage.TipsMessage("请求排行榜列表失败", 200f, 1f);
        }
        // The id is dequeued on success and on failure, so later responses stay paired with their
        // own requests.
        TempBossIdList.Remove(TempBossIdList[0]);
    }
}
