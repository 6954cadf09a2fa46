/*
 * Connects the melee battle task list to the RedemptionMode model: it reads daily task progress
 * and forwards reward claims. A claim stores the caller's callback and asks the model. On success
 * it raises MeleeBattleTaskRefreshList and then calls back with true.
 */
using System;
using System.Collections.Generic;

public class MeleeBattleTaskBiz : CatBizBase
{
    public delegate void MeleeBattleTask();
    public event MeleeBattleTask MeleeBattleTaskRefreshList;

    public RedemptionMode redemptionMode;

    /// <summary>
    /// Only one pending claim callback is kept, so a second claim made before the first answers
    /// replaces it.
    /// </summary>
    private System.Action<bool> freePvPDailyTaskRewardsCallBack;

    public MeleeBattleTaskBiz()
    {
        redemptionMode = Singleton<PersistentMgr>.Instance.GetInterface<RedemptionMode>();
    }

    public void MeleeBattleTaskRefreshListEvent()
    {
        if (MeleeBattleTaskRefreshList != null)
            MeleeBattleTaskRefreshList();
    }

    public NetClient.GainItemBatch GetFreePvPDailyTaskRewardsItemBatch()
    {
        return redemptionMode.GetFreePvPDailyTaskRewardsItemBatch();
    }

    public Dictionary<int, FreePvPDailyTask> GetFreePvPDailyTaskDic()
    {
        return redemptionMode.GetFreePvPDailyTaskDic();
    }

    /// <summary>
    /// Returns null when the model has no task at that index.
    /// </summary>
    public FreePvPDailyTask GetFreePvPDailyTaskInfo(int _index)
    {
        FreePvPDailyTask _info = null;

        if (redemptionMode.GetFreePvPDailyTaskDic().ContainsKey(_index))
        {
            redemptionMode.GetFreePvPDailyTaskDic().TryGetValue(_index, out _info);
        }
        return _info;
    }

    public void QueryFreePvPDailyTaskRewards(int _id, System.Action<bool> _callBack)
    {
        freePvPDailyTaskRewardsCallBack = _callBack;
        redemptionMode.QueryFreePvPDailyTaskRewards(_id, QueryFreePvPDailyTaskRewardsCallBack);
    }

    /// <summary>
    /// On failure neither the refresh event nor the caller's callback runs.
    /// </summary>
    private void QueryFreePvPDailyTaskRewardsCallBack(bool _isOk)
    {
        if (_isOk)
        {
            MeleeBattleTaskRefreshListEvent();

            if (freePvPDailyTaskRewardsCallBack != null)
                freePvPDailyTaskRewardsCallBack(true);
        }
    }
}
