/*
 * Connects the trial selection screen to the trial model. The constructor caches the model and its
 * trial client list, OpenTrialMode requests difficulty info for a type sent as a byte, and
 * CheckRedPoint returns the model's red-point flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using NetClient;

public class TrialModeSelectionBiz : CatBizBase
{
    ITrialModel trialModel;
    public List<TrialClient> trialClientList = new List<TrialClient>();

    public TrialModeSelectionBiz()
    {
        trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        trialClientList = trialModel.GetTrialClientList();//获取各模式目前开放的难度列表
    }
    //打开模式
    public void OpenTrialMode(ETrialType _type)
    {
        //请求所需信息
        trialModel.RequestTrialQueryDifficultyInfo((byte)_type);
    }
    //获取红点信息
    public bool CheckRedPoint()
    {
        ITrialModel trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
        return trialModel.GetRedPointFlag();
    }
}
