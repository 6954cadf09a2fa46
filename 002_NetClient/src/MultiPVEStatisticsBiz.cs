/*
 * Holds a list of hero battle records for multi-player PVE statistics together with one hurt
 * figure worked out at construction.
 */
using System.Collections.Generic;

/// <summary>
/// 多人PVE统计业务
/// </summary>
public class MultiPVEStatisticsBiz : CatBizBase
{
    /// <summary>
    /// 英雄战斗记录列表
    /// </summary>
    List<HeroBattleRecorder> heroBattleRecorderList;

    /// <summary>
    /// 总伤害
    /// </summary>
    int totalHurt;

    public MultiPVEStatisticsBiz(List<HeroBattleRecorder> _heroRecordList)
    {
        heroBattleRecorderList = _heroRecordList;
        totalHurt = 0;

        // totalHurt ends as the largest heroHurt rather than a sum: hurts 120, 300 and 80 give
        // 300, and an empty list or all values at or below zero leave 0. The list is kept by
        // reference, so later changes show through HeroBattleRecorderList but TotalHurt stays as
        // computed.
        for (int i = 0; i < heroBattleRecorderList.Count; i++)
        {
            HeroBattleRecorder recorder = heroBattleRecorderList[i];
            if (recorder.heroHurt > totalHurt)
            {
                totalHurt = heroBattleRecorderList[i].heroHurt;
            }
        }
    }

    /// <summary>
    /// 获取英雄战斗记录列表
    /// </summary>
    public List<HeroBattleRecorder> HeroBattleRecorderList
    {
        get
        {
            return heroBattleRecorderList;
        }
    }

    /// <summary>
    /// 获取总伤害
    /// </summary>
    public int TotalHurt
    {
        get
        {
            return totalHurt;
        }
    }
}
