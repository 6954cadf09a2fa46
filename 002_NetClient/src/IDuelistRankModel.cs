using System;
using System.Collections.Generic;
using NetClient;
using UniRx;

/// <summary>
/// 查看排行信息
/// </summary>
public interface IDuelistRankModel
{
    /// <summary>
    /// 获取积分榜排名
    /// </summary>
    int GetScoreRank();

    /// <summary> 历史最高分 </summary>
    ReactiveProperty<int> GetRpHighestDuelistScore();

    /// <summary> 擂台总积分 </summary>
    ReactiveProperty<int> GetRpDuelistScore();

    /// <summary> 擂台排名 </summary>
    ReactiveProperty<int> GetRpDuelistRank();

    /// <summary> 积分排行榜信息 </summary>
    List<DuelistRankInfo> GetDuelistRankInfos();

    /// <summary> 请求积分排行榜数据 </summary>
    /// <param name="_cb"></param>
    void ReqDuelistRankInfo(Action<bool> _cb);

    /// <summary>
    /// 获取积分查看积分榜排名，不需要请求协议，直接传入积分数值，方便计算用
    /// </summary>
    int GetScoreRankByScore(int _score);
}
