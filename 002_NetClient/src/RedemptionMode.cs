/*
 * Client-side store for two server features: resource recovery and daily free-PvP tasks. Each
 * request method saves its callback, and any target id, in a field and sends a protocol message.
 * The matching OnRecv handler unpacks the reply, updates the cached dictionaries and calls the
 * callback only on the success code; failure codes are logged or ignored and never call back.
 * redemptionList maps a recovery type id to the fraction still recoverable; ResourceBackQuery
 * fills it and claims prune it. freePvPDailyTaskRedPoint is set by a server notification and
 * recomputed after a task reward claim.
 */
using System.Collections.Generic;
using NetClient;
using System;
using UniRx;

public class FreePvPDailyTask
{
    public int id;
    public bool isGet;
    public int progress;
    /// <summary>
    /// Copies one task record's id, claimed flag and progress from the protocol message.
    /// </summary>
    public FreePvPDailyTask(FreePvPDailyTaskInfo info)
    {
        this.id = info._id;
        this.isGet = info._got;
        this.progress = info._progress;
    }
}
public class RedemptionMode : IPersistent
{
    private GainItemBatch resourceBackRewardsOneKeyItemBatch;
    private GainItemBatch resourceBackRewardsItemBatch;

    /// <summary>
    /// This is the id of the last single claim sent; its reply removes that id from redemptionList.
    /// A second claim sent before the first reply overwrites it.
    /// </summary>
    private int resourceBackRewardsID;

    /// <summary>
    /// 暂时未用
    /// </summary>
    public bool IsCanResourceBack;

    private Action<bool> resourceBackQueryCallBack;
    private Action<bool> resourceBackRewardsCallBack;
    private Action<bool> resourceBackRewardsOneKeyCallBack;

    private Action<bool> queryFreePvPQueryDailyTaskCallBack;
    private Action<bool> queryFreePvPDailyTaskRewardsCallBack;

    private GainItemBatch freePvPDailyTaskRewardsItemBatch;

    private int taskRewardsID;

    /// <summary>
    /// Maps a recovery type id to its discount fraction. GetRedemptionList returns this same
    /// instance, so callers see later changes.
    /// </summary>
    private Dictionary<int, float> redemptionList = new Dictionary<int, float>();
    /// <summary>
    /// A scratch copy of the keys, so entries can be removed while walking them; removing from a
    /// Dictionary during its own enumeration throws.
    /// </summary>
    private List<int> redemptionListKeys = new List<int>();

    private Dictionary<int, FreePvPDailyTask> freePvPDailyTaskDic = new Dictionary<int, FreePvPDailyTask>();
    private List<int> freePvPDailyTaskKeys = new List<int>();

    /// <summary>
    /// Observed by the UI. A server notification sets it, and a reward claim recomputes it.
    /// </summary>
    public ReactiveProperty<bool> freePvPDailyTaskRedPoint = new ReactiveProperty<bool>(false);

    public GainItemBatch ResourceBackRewardsOneKeyItemBatch
    {
        get { return resourceBackRewardsOneKeyItemBatch; }
    }

    public GainItemBatch ResourceBackRewardsItemBatch
    {
        get { return resourceBackRewardsItemBatch; }
    }

    public void Init()
    {
        // The same handler is registered for internal and network notifications, so Unit has to
        // remove both.
        LogicSession.Instance.RegInteralNotifyHandler(InCodes.FreePvPDailyTaskNotify, FreePvPDailyTaskNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.FreePvPDailyTaskNotify, FreePvPDailyTaskNotify);
    }

    public void Unit()
    {
        LogicSession.Instance.UnregInteralNotifyHandler(InCodes.FreePvPDailyTaskNotify, FreePvPDailyTaskNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.FreePvPDailyTaskNotify, FreePvPDailyTaskNotify);
    }

    public string GetMaxLimitTip(int _index)
    {
        String result = string.Empty;
        // Only types 6 to 9 have a tip key. Any other index returns an empty string.
        switch (_index)
        {
            case 8: //活力找回
                result = "RB_OverVigour";
                break;
            case 6: //竞技能量找回
            case 7: //无双能量找回
                result = "RB_OverEnergy";
                break;
            case 9: //石油找回
                result = "RB_OverPetroleum";
                break;
        }
        return result;
    }
    /// <summary>
    /// 是否达到资源上限
    /// </summary>
    /// <returns></returns>
    public bool IsMaxLimit(int _getVale, int _index)
    {
        // The test is strictly greater, so reaching the limit exactly is allowed: with vigor 90
        // and limit 100, a reward of 10 passes and 11 is capped. Indices other than 6 to 9 are
        // never capped.
        switch (_index)
        {
            case 8:     //活力找回
                if (_getVale + Singleton<CurrencyMgr>.Instance.Vigor.Value > Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
                    return true;
                break;
            case 6:      //竞技能量找回
            case 7:      //无双能量找回
                if (_getVale + Singleton<CurrencyMgr>.Instance.Energy.Value > Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit)
                    return true;
                break;
            case 9:     //石油找回
                if (_getVale + Singleton<CurrencyMgr>.Instance.Petroleum.Value > Singleton<GeneralDefine>.Instance.PetroleumAbsoluteLimit)
                    return true;
                break;
        }
        return false;
    }

    public Dictionary<int, float> GetRedemptionList()
    {
        return redemptionList;
    }

    //查询闲置资源列表
    public void ResourceBackQuery(Action<bool> _callBack)
    {
        resourceBackQueryCallBack = _callBack;
        ProtoSender.Send_ResourceBackQuery(OnRecv_ResourceBackQuery);
    }

    void OnRecv_ResourceBackQuery(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ResourceBackQueryOk:
                var protoData = new ResourceBackQueryOk();
                _protoRecv.UnPack(protoData);
                // The list is rebuilt from scratch on every successful query.
                redemptionList.Clear();
                for (int i = 0; i < protoData._records.Count; i++)
                {
                    // A record is kept only if uses remain, its id isn't already listed (the first
                    // record wins) and it isn't in the finished set.
                    if (protoData._records[i]._can_finish > protoData._records[i]._had_finish && 
                        !redemptionList.ContainsKey((int)protoData._records[i]._id)&&
                        !protoData._finish_set.Contains(protoData._records[i]._id))
                    {
                        // The stored value is the unfinished fraction: can_finish 4 and had_finish
                        // 1 give 1 - 1/4 = 0.75. The float cast makes the division fractional.
                        redemptionList.Add((int)protoData._records[i]._id, 1 - protoData._records[i]._had_finish / (float)protoData._records[i]._can_finish);
                    }
                }
                // Only the OK code calls back. OpNg is only logged and OpNg2 is ignored, so a
                // failed query leaves the old caller waiting and the list unchanged.
                if (resourceBackQueryCallBack != null)
                {
                    resourceBackQueryCallBack(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询找回失败");
                break;
            case InCodes.OpNg2:
                break;
        }
    }

    public void ResourceBackRewards(int _type, int _id, Action<bool> _callBack)
    {
        resourceBackRewardsID = _id;
        resourceBackRewardsCallBack = _callBack;
        ProtoSender.Send_ResourceBackRewards(_type, _id, OnRecv_ResourceBackRewards);
    }

    void OnRecv_ResourceBackRewards(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ResourceBackRewardsOk:
                var protoData = new ResourceBackRewardsOk();
                _protoRecv.UnPack(protoData);
                // The batch is kept so the caller can read it through ResourceBackRewardsItemBatch
                // inside its callback.
                resourceBackRewardsItemBatch = protoData._rewards;

                // The claimed type is removed so it disappears when the list is refreshed.
                if (redemptionList.ContainsKey(resourceBackRewardsID))
                {
                    redemptionList.Remove(resourceBackRewardsID);
                }

                if (resourceBackRewardsCallBack != null)
                {
                    resourceBackRewardsCallBack(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("找回失败");
                break;
            case InCodes.OpNg2:
                var protoData1 = new OpNg2();
                _protoRecv.UnPack(protoData1);
                // Error codes are only logged and the callback isn't invoked, so the UI stays as
                // it was.
                switch (protoData1._err_code)
                {
                    case 1:
                        CatDebugger.Log("已经领取");
                        break;
                    case 2: 
                        CatDebugger.Log("该类型不能找回");
                        break;
                    case 3:
                        CatDebugger.Log("金币不足");
                        break;
                    case 4:
                        CatDebugger.Log("钻石不足");
                        break;
                }
                CatDebugger.Log("找回失败");
                break;
        }
    }

    public void ResourceBackRewardsOneKey(int _type, Action<bool> _callBack)
    {
        resourceBackRewardsOneKeyCallBack = _callBack;
        ProtoSender.Send_ResourceBackRewardsOneKey(_type, OnRecv_ResourceBackRewardsOneKey);
    }

    void OnRecv_ResourceBackRewardsOneKey(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ResourceBackRewardsOneKeyOk:
                var protoData = new ResourceBackRewardsOneKeyOk();
                _protoRecv.UnPack(protoData);
                // Read later through ResourceBackRewardsOneKeyItemBatch.
                resourceBackRewardsOneKeyItemBatch = protoData._rewards;

                // Every listed type not named in _not_backs counts as recovered and is removed,
                // while types in _not_backs stay listed. Keys are compared as ushort.
                redemptionListKeys.Clear();
                redemptionListKeys.AddRange(redemptionList.Keys);
                for (int i = 0; i < redemptionListKeys.Count; i++)
                {
                    if (!protoData._not_backs.Contains((ushort) redemptionListKeys[i]))
                    {
                        redemptionList.Remove(redemptionListKeys[i]);
                    }
                }
                if (resourceBackRewardsOneKeyCallBack != null)
                {
                    resourceBackRewardsOneKeyCallBack(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("一键找回失败");
                break;
            case InCodes.OpNg2:
                var protoData1 = new OpNg2();
                _protoRecv.UnPack(protoData1);
                switch (protoData1._err_code)
                {
                    case 1:
                        CatDebugger.Log("已经领取");
                        break;
                    case 2:
                        CatDebugger.Log("该类型不能找回");
                        break;
                    // Code 6 shows the cap tip for whichever key enumerates first in
                    // redemptionList. A type outside 6 to 9 there gives an empty tip key.
                    case 6:
                        if (redemptionList.Count>0)
                        {
                            redemptionListKeys.Clear();
                            redemptionListKeys.AddRange(redemptionList.Keys);
                            GameMessage.TipsMessage(GameMessage.GetLang(GetMaxLimitTip(redemptionListKeys[0])), 200, 1);
                        }
                        break;
                }
                break;
        }
    }

    public GainItemBatch GetFreePvPDailyTaskRewardsItemBatch()
    {
        return freePvPDailyTaskRewardsItemBatch;
    }

    public Dictionary<int, FreePvPDailyTask> GetFreePvPDailyTaskDic()
    {
        return freePvPDailyTaskDic;
    }

    public void FreePvPDailyTaskNotify(ProtoRecv _protoRecv)
    {
        // Any such notification turns the red point on. Only a later reward claim that finds no
        // completed task turns it off.
        freePvPDailyTaskRedPoint.Value = true;
    }
    //查询无双任务
    public void QueryFreePvPQueryDailyTask(Action<bool> _callBack)
    {
        queryFreePvPQueryDailyTaskCallBack = _callBack;
        ProtoSender.Send_FreePvPQueryDailyTask(OnRecv_FreePvPQueryDailyTask);
    }

    void OnRecv_FreePvPQueryDailyTask(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("查询无双任务失败");
                break;
            case InCodes.FreePvPQueryDailyTaskOk:
                var protoData = new FreePvPQueryDailyTaskOk();
                _protoRecv.UnPack(protoData);
                // Rebuilt on each query. Claimed tasks (_got) and repeated ids are left out, so
                // the dictionary holds only unclaimed tasks, one per id.
                freePvPDailyTaskDic.Clear();
                for (int i = 0; i < protoData._list.Count; i++)
                {
                    if (!freePvPDailyTaskDic.ContainsKey((int)protoData._list[i]._id))
                    {
                        FreePvPDailyTask freePvPDailyTask = new FreePvPDailyTask(protoData._list[i]);
                        if (!protoData._list[i]._got)
                        {
                            freePvPDailyTaskDic.Add((int)protoData._list[i]._id, freePvPDailyTask);
                        }
                    }

                }
                if (queryFreePvPQueryDailyTaskCallBack != null)
                {
                    queryFreePvPQueryDailyTaskCallBack(true);
                }
                break;
        }
    }
    //请求无双任务奖励
    public void QueryFreePvPDailyTaskRewards(int _id, Action<bool> _callBack)
    {
        // The reply handler removes this id. A second request before the reply overwrites it.
        taskRewardsID = _id;
        queryFreePvPDailyTaskRewardsCallBack = _callBack;
        ProtoSender.Send_FreePvPDailyTaskRewards(_id, OnRecv_FreePvPDailyTaskRewards);
    }

    void OnRecv_FreePvPDailyTaskRewards(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("领取失败");
                break;
            case InCodes.FreePvPDailyTaskRewardsOk:
                var proteData = new FreePvPDailyTaskRewardsOk();
                _protoRecv.UnPack(proteData);
                freePvPDailyTaskRewardsItemBatch = proteData._rewards;

                // The claimed task leaves the dictionary before the red point is recomputed, so it
                // can't keep the red point on.
                if (freePvPDailyTaskDic.ContainsKey(taskRewardsID))
                {
                    freePvPDailyTaskDic.Remove(taskRewardsID);
                }

                freePvPDailyTaskKeys.Clear();
                freePvPDailyTaskKeys.AddRange(freePvPDailyTaskDic.Keys);
                int finishedCount = 0;
                // The loop looks for any remaining task whose progress exactly equals its required
                // count and stops at the first match, so finishedCount is only ever 0 or 1.
                for (int i = 0; i < freePvPDailyTaskKeys.Count; i++)
                {
                    RefFreePvPTask tempFreePvPDailyTask = RefFreePvPTask.GetRefData(freePvPDailyTaskKeys[i]);
                    if (freePvPDailyTaskDic[freePvPDailyTaskKeys[i]].progress == tempFreePvPDailyTask.requireNum)
                    {
                        finishedCount++;
                        break;
                    }
                }
                // The red point stays on only while some unclaimed task has progress equal to
                // requireNum. A task whose progress exceeds requireNum doesn't turn it on here.
                freePvPDailyTaskRedPoint.Value = (finishedCount == 0) ? false : true;

                if (queryFreePvPDailyTaskRewardsCallBack != null)
                {
                    queryFreePvPDailyTaskRewardsCallBack(true);
                }
                break;
        }
    }
}
