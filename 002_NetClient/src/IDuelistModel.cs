using System;
using NetClient;
using UniRx;

/// <summary>
/// 个人擂台
/// </summary>
public interface IDuelistModel
{
    /// <summary> 加入战斗队列 </summary>
    void JoinFightQueue();

    /// <summary> 查询在挑战中的时间 </summary>
    /// <param name="_cb"></param>
    void QueryInChallengeDur(Action<bool> _cb);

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

    /// <summary> 称号文字 </summary>
    ReactiveProperty<string> GetRpDuelistTitleName();

    /// <summary> 称号图片 </summary>
    ReactiveProperty<string> GetRpDuelistTitleIcon();

    /// <summary> 熔炉之星 </summary>
    ReactiveProperty<int> GetRpDuelistStar();

    /// <summary> 请求擂台系统基本信息 </summary>
    /// <param name="_cb"></param>
    void ReqDuelistInfo(Action<bool> _cb);
}
