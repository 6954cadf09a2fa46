/*
 * Holds the trial-stage list for the UI. The constructor fetches the ITrialModel from
 * PersistentMgr and takes its current TrialData list. TrialData pairs one stage's reference data,
 * looked up by id through RefTrial.GetRefdata, with its stars, kill count, power and unlock flag.
 */
using System.Collections.Generic;

/// <summary>
/// 模拟关数据处理业务逻辑
/// </summary>
public class TrialBiz : CatBizBase
{
    /// <summary>
    /// The constructor replaces this empty list with whatever the model's GetCurTrialdataList
    /// returns.
    /// </summary>
    public List<TrialData> dataList = new List<TrialData>();
    ITrialModel trialModel;

    public TrialBiz()
    {
        trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        dataList = trialModel.GetCurTrialdataList();
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    public void SetCurTrialId(int _id)
    {
    }
}

public class TrialData
{
    public RefTrial refData;
    public int star;
    public int killNum;
    public int power;
    public bool isUnLock = true;

    public TrialData(int _id, int _star, int _killNum,int _power,bool _isUnLock)
    {
        refData = RefTrial.GetRefdata(_id);
        star = _star;
        killNum = _killNum;
        power = _power;
        isUnLock = _isUnLock;
    }
}
