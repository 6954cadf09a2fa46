/*
 * Holds the client state of a seven-day opening activity and sends its server requests. The
 * constructor copies the day flags, current day, end time and half-price flags, and builds per day
 * an id list with a matching flag list sorted by id. It then queries the current day's first
 * activity and opens ActivityGiftWeekWin when that succeeds. Each request stores its callback and
 * context in fields that its response handler reads before clearing the callback, so one pending
 * request of each kind is tracked. Reward and purchase responses update task states, per-day flags
 * and bit masks, and may turn off CharacterMgr's OpenServiceFlag.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;
using System.Linq;

public class ActivityGiftWeekBiz : CatBizBase
{
    /// <summary>
    /// One entry per day in server order, indexed by day number minus one; each entry's
    /// ActivityIdList and f stay parallel.
    /// </summary>
    public List<OpenServerActivityDayData> openServerActivityDayDataList = new List<OpenServerActivityDayData>();                 // 开服7天存储数据列表
    /// <summary>
    /// Task lists keyed by activity id; each successful query response stores or replaces the entry
    /// for the queried activity.
    /// </summary>
    public Dictionary<int, OpenServerActivityData> OpenServerActivityDataDict = new Dictionary<int, OpenServerActivityData>();      // 存储每天数据
    /// <summary>
    /// Half-price data keyed by day number (dayIndex + 1); filled by the half query and patched in
    /// place after a purchase.
    /// </summary>
    public Dictionary<int, OpenServiceActivityQueryHalfJsonData> HalfDataDict = new Dictionary<int, OpenServiceActivityQueryHalfJsonData>();// 半价数据表


    // 字段分组
    public int endTime;                                     // 活动结束时间点
    public int curDay;                                      // 当前活动第几天
    /// <summary>
    /// Bit mask with bit i for day index i; the reward and purchase responses clear a day's bit
    /// once that day has nothing flagged.
    /// </summary>
    public int sevenDayFlag;                                // 开服7天红点标志
    /// <summary>
    /// Bit mask with bit i for day index i; a set bit keeps the day's sevenDayFlag bit after task
    /// rewards, and a successful purchase clears it.
    /// </summary>
    public int sevenHalfFlag;                               // 开服7天半价标志
    
    /// <summary>
    /// Set by OnTimeOver; when true, the query, reward and buy requests show the end tip and close
    /// the window instead of sending, while RequestHalfData still sends.
    /// </summary>
    public bool activityIsEnd = false;                      // 活动是否结束

    #region 响应回调
    /// <summary>
    /// Each holds the callback of the pending request of its kind; a new request overwrites it and
    /// the response handler sets it to null on every outcome.
    /// </summary>
    private Action<int, int> RequestOpenServerActivityDataCallBack;
    private Action GetTaskRawardCallBack;
    private Action<int> RequestHalfDataCallBack;
    private Action GetHalfGiftCallBack;
    #endregion

    #region 请求参数
    /// <summary>
    /// Context of the last request, read by the response handlers to tell which activity, day or
    /// task the answer belongs to; a new request before an answer overwrites it.
    /// </summary>
    private int activityId;
    private int dayIndex;
    private int tableIndex;
    private int taskId;
    #endregion

    /// <summary>
    /// 窗口关闭回调
    /// </summary>
    private Action closeWinCallBack;


    public ActivityGiftWeekBiz(OpenServiceActivityJsonData _data, Action _closeWinCallBack = null)
    {
        // 赋值
        sevenDayFlag = _data._f;
        // Day number starting at 1; RequestRecommendTable subtracts 1 to index
        // openServerActivityDayDataList.
        curDay = _data._d;
        endTime = _data._t;
        sevenHalfFlag = _data._h;

        // 处理数组数据
        for (int i = 0; i < _data._a.Count; i++)
        {
            OpenServerActivityDayData openServerActivityDayData = new OpenServerActivityDayData();

            for (int j = 0; j < _data._a[i].Count; j++)
            {
                openServerActivityDayData.ActivityIdList.Add(_data._a[i][j].id);
                openServerActivityDayData.f.Add(_data._a[i][j].f);
            }

            // Bubble sort by id that swaps the flags along with the ids, so f[k] keeps matching
            // ActivityIdList[k]; ids [30, 10] with flags [true, false] become [10, 30] with
            // [false, true].
            for (int j = 0; j < openServerActivityDayData.ActivityIdList.Count - 1; j++)     //对id进行升序排序
            {
                for (int k = 0; k < openServerActivityDayData.ActivityIdList.Count - 1 - j; k++)
                {
                    if (openServerActivityDayData.ActivityIdList[k] > openServerActivityDayData.ActivityIdList[k + 1])
                    {
                        int tempId = openServerActivityDayData.ActivityIdList[k];
                        openServerActivityDayData.ActivityIdList[k] = openServerActivityDayData.ActivityIdList[k + 1];
                        openServerActivityDayData.ActivityIdList[k + 1] = tempId;

                        bool tempFlag = openServerActivityDayData.f[k];
                        openServerActivityDayData.f[k] = openServerActivityDayData.f[k+1];
                        openServerActivityDayData.f[k + 1] = tempFlag;
                    }
                }
            }

            openServerActivityDayDataList.Add(openServerActivityDayData);
        }

        // Stored before the first request so a failed query response can call it.
        closeWinCallBack = _closeWinCallBack;

        // Sent from the constructor, so creating this object is what opens the window once the
        // first query succeeds.
        RequestRecommendTable();
    }

    /// <summary>
    /// 请求推荐页面数据
    /// </summary>
    private void RequestRecommendTable()
    {
        // curDay 1 gives day index 0, and the first tab of that day is queried; curDay must lie
        // between 1 and the number of days.
        int _curDayIndex = curDay - 1;
        int _tableIndex = 0;
        this.RequestOpenServerActivityData(_curDayIndex, _tableIndex, openServerActivityDayDataList[_curDayIndex].ActivityIdList[_tableIndex], (dayIndex, tableIndex) =>
        {
            // Opened only on the success path of this first query with this object as its data, so
            // the first tab's tasks are already stored in OpenServerActivityDataDict.
            var win = Singleton<UIWindowController>.Instance.OpenWindowSync("ActivityGiftWeekWin", this) as ActivityGiftWeekWin;
            if (closeWinCallBack != null)
            {
                win.closeCallBack = closeWinCallBack;
            }
        });
    }

    /// <summary>
    /// 任务排序函数
    /// </summary>
    private void ReSortingOpenServerTaskData(List<OpenServerTaskData> _list)
    {
        // Regroups in three passes, state 2 first, then 1, then 3, each group in its original
        // order; tasks with any other state are left out. States [1, 3, 2, 1] become [2, 1, 1, 3].
        List<OpenServerTaskData> newList = new List<OpenServerTaskData>();

        // 将完成的任务放在List列表最前面
        for(int i = 0; i < _list.Count; i++)
        {
            if(_list[i].s == 2)
            {
                newList.Add(_list[i]);
            }
        }

        // 将未完成的任务放在List列表中间
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].s == 1)
            {
                newList.Add(_list[i]);
            }
        }

        // 将已领奖的任务放在List列表最后面
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].s == 3)
            {
                newList.Add(_list[i]);
            }
        }

        // Refills the same list object, so the dictionary entry that holds it sees the new order.
        _list.Clear();
        _list.AddRange(newList);
    }

    #region 请求

    /// <summary>
    /// 请求开服活动数据
    /// </summary>
    public void RequestOpenServerActivityData(int _dayIndex, int _tableIndex, int _activityId, Action<int, int> _callBack)
    {
        // 如果活动已结束 直接不请求
        if(activityIsEnd)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
            Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
            return;
        }

        RequestOpenServerActivityDataCallBack = _callBack;
        activityId = _activityId;
        dayIndex = _dayIndex;
        tableIndex = _tableIndex;
        // The response handler reads activityId, dayIndex and tableIndex when the answer arrives,
        // which is why they are stored before sending.
        ProtoSender.Send_OpenServiceActivityQuery("OpenService", "Query", _activityId, OnResp_OpenServiceActivityQuery);
    }

    /// <summary>
    /// 请求领取任务奖励
    /// </summary>
    public void GetTaskRaward(int _taskId, int _activityId, Action _callBack)
    {
        // 如果活动已结束 直接不请求
        if (activityIsEnd)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
            Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
            return;
        }

        GetTaskRawardCallBack = _callBack;
        taskId = _taskId;
        activityId = _activityId;
        // taskId and activityId are read by the gain response to mark the task claimed and to
        // update the flags.
        ProtoSender.Send_OpenServiceActivityGain(_taskId, OnResp_OpenServiceActivityGain);
    }

    /// <summary>
    /// 请求半价礼包数据
    /// </summary>
    public void RequestHalfData(int _dayIndex, Action<int> _callBack)
    {
        RequestHalfDataCallBack = _callBack;
        dayIndex = _dayIndex;
        // The server takes day numbers starting at 1, hence _dayIndex + 1, the same key the
        // response uses in HalfDataDict.
        ProtoSender.Send_OpenServiceActivityQueryHalf(_dayIndex + 1, OnResp_OpenServiceActivityQueryHalf);
    }

    /// <summary>
    /// 请求获取半价礼包
    /// </summary>
    public void GetHalfGift(int _dayIndex, Action _callBack)
    {
        // 如果活动已结束 直接不请求
        if (activityIsEnd)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
            Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
            return;
        }

        GetHalfGiftCallBack = _callBack;
        dayIndex = _dayIndex;
        // Same day numbering as the half query; the response patches HalfDataDict[dayIndex + 1]
        // and the bit for dayIndex.
        ProtoSender.Send_OpenServiceActivityBuy(_dayIndex + 1, OnResp_OpenServiceActivityBuy);
    }

    /// <summary>
    /// Timer倒计时结束
    /// </summary>
    public void OnTimeOver()
    {
        // Only sets the flag; the next guarded request then shows the end tip and closes the
        // window.
        activityIsEnd = true;
    }

    #endregion


    #region 回调

    /// <summary>
    /// 请求半价礼包 回应回调
    /// </summary>
    private void OnResp_OpenServiceActivityQueryHalf(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.ActivityQueryResult:
                NetClient.ActivityQueryResult result0 = new NetClient.ActivityQueryResult();
                _protoRecv.UnPack(result0);
                if (!string.IsNullOrEmpty(result0._jdata))
                {
                    OpenServiceActivityQueryHalfJsonData jsonData = JsonMapper.ToObject<OpenServiceActivityQueryHalfJsonData>(result0._jdata);
                    if (jsonData._activity == "OpenService" && jsonData._result == "OpOk")
                    {
                        // Stored under day number dayIndex + 1, the key the buy response later
                        // patches.
                        HalfDataDict[dayIndex+1] = jsonData;

                        if(RequestHalfDataCallBack != null)
                        {
                            RequestHalfDataCallBack(dayIndex);
                        }
                    }
                    else
                    {
                        CatDebugger.LogError("OnResp_OpenServiceActivityQueryHalf OpNg         result : " + jsonData._result);
                    }
                }
                break;
            case NetClient.InCodes.OpNg:
                // A failed query runs the close-window callback once and clears it, so later
                // failures do not run it again.
                if(closeWinCallBack != null)
                {
                    closeWinCallBack();
                    closeWinCallBack = null;
                }
                break;
        }

        // Cleared on every outcome, including an empty payload or a non-OpOk result, so the
        // callback does not carry over to a later request.
        RequestHalfDataCallBack = null;
    }

    /// <summary>
    /// 请求开服活动数据 回应回调
    /// </summary>
    private void OnResp_OpenServiceActivityQuery(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.ActivityQueryResult:
                NetClient.ActivityQueryResult result0 = new NetClient.ActivityQueryResult();
                _protoRecv.UnPack(result0);
                if (!string.IsNullOrEmpty(result0._jdata))
                {
                    OpenServiceActivityJsonData2 jsonData = JsonMapper.ToObject<OpenServiceActivityJsonData2>(result0._jdata);
                    if (jsonData._activity == "OpenService" && jsonData._result == "OpOk")
                    {
                        OpenServerActivityData openServerActivityData = new OpenServerActivityData();
                        // The server task list is copied, regrouped by state, and then stored
                        // under the requested activityId, replacing any earlier list.
                        openServerActivityData.OpenServerTaskDataList.AddRange(jsonData._cfg);

                        ReSortingOpenServerTaskData(openServerActivityData.OpenServerTaskDataList);
                        OpenServerActivityDataDict[activityId] = openServerActivityData;

                        if (RequestOpenServerActivityDataCallBack != null)
                        {
                            RequestOpenServerActivityDataCallBack(dayIndex, tableIndex);
                        }
                    }
                    else
                    {
                        CatDebugger.LogError("OnResp_OpenServiceActivityQuery OpNg         result : " + jsonData._result);
                    }
                }
                break;
            case NetClient.InCodes.OpNg:
                if (closeWinCallBack != null)
                {
                    closeWinCallBack();
                    closeWinCallBack = null;
                }
                break;
        }

        RequestOpenServerActivityDataCallBack = null;
    }

    /// <summary>
    /// 请求领取任务奖励 回应回调
    /// </summary>
    private void OnResp_OpenServiceActivityGain(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.ActivityQueryResult:
                NetClient.ActivityQueryResult result0 = new NetClient.ActivityQueryResult();
                _protoRecv.UnPack(result0);
                if (!string.IsNullOrEmpty(result0._jdata))
                {
                    OpenServiceActivityGainJsonData jsonData = JsonMapper.ToObject<OpenServiceActivityGainJsonData>(result0._jdata);
                    if (jsonData._activity == "OpenService" && jsonData._result == "OpOk")
                    {
                        // 打开领取奖励界面
                        AwardReceiveBiz biz = new AwardReceiveBiz(jsonData._r._hero_set, jsonData._r._equip_set, jsonData._r._item_set);
                        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz);
                        // 将物品加入缓存
                        Singleton<ItemManager>.Instance.AddEquipList(jsonData._r._equip_set);

                        // 修改状态
                        for(int i = 0; i < OpenServerActivityDataDict[activityId].OpenServerTaskDataList.Count; i++)
                        {
                            // Marks the claimed task as state 3 and regroups, so it moves to the
                            // end of the list.
                            if(OpenServerActivityDataDict[activityId].OpenServerTaskDataList[i].t == taskId)
                            {
                                OpenServerActivityDataDict[activityId].OpenServerTaskDataList[i].s = 3;
                                ReSortingOpenServerTaskData(OpenServerActivityDataDict[activityId].OpenServerTaskDataList);
                                break;
                            }
                        }

                        //修改红点标志
                        bool state = false;

                        // state ends true if any task of this activity is still in state 2, the
                        // group listed first.
                        for(int i = 0; i < OpenServerActivityDataDict[activityId].OpenServerTaskDataList.Count; i++)
                        {
                            if(OpenServerActivityDataDict[activityId].OpenServerTaskDataList[i].s == 2)
                            {
                                state = true;
                                break;
                            }
                        }

                        // Finds the day whose list holds activityId; the break leaves only the
                        // inner loop, so the last matching day wins, and 0 remains if none
                        // matches.
                        int _curDayIndex = 0;
                        for (int i = 0; i < openServerActivityDayDataList.Count; i++)
                        {
                            for(int j = 0; j < openServerActivityDayDataList[i].ActivityIdList.Count; j++)
                            {
                                if(openServerActivityDayDataList[i].ActivityIdList[j] == activityId)
                                {
                                    _curDayIndex = i;
                                    break;
                                }
                            }
                        }

                        // 修改红点数据
                        if (state == false)
                        {
                            // With nothing left to claim, this activity's flag is cleared in every
                            // day that lists it.
                            for (int i = 0; i < openServerActivityDayDataList.Count; i++)
                            {
                                for(int j = 0; j < openServerActivityDayDataList[i].ActivityIdList.Count; j++)
                                {
                                    if(openServerActivityDayDataList[i].ActivityIdList[j] == activityId)
                                    {
                                        openServerActivityDayDataList[i].f[j] = false;
                                        break;
                                    }
                                }
                            }
                        }

                        state = false;
                        // Checks whether any activity of that day is still flagged.
                        for (int i = 0; i < openServerActivityDayDataList[_curDayIndex].f.Count; i++)
                        {
                            if (openServerActivityDayDataList[_curDayIndex].f[i])
                            {
                                state = true;
                                break;
                            }
                        }
                        // The day bit is cleared only when no activity of the day is flagged and
                        // the day has no pending half-price gift; day index 2 with sevenHalfFlag 4
                        // keeps its bit.
                        if (state == false && (sevenHalfFlag & (1 << _curDayIndex)) == 0)
                        {
                            // Clears the day's bit with a mask, leaving other days' bits as they
                            // are. Day index 3 clears 8.
                            sevenDayFlag &= ~(1 << _curDayIndex);
                        }

                        // Turns off CharacterMgr's OpenServiceFlag only if no flag remains in any
                        // day.
                        CheckRedFlag();

                        if (GetTaskRawardCallBack != null)
                        {
                            GetTaskRawardCallBack();
                        }
                    }
                    else
                    {
                        CatDebugger.LogError("OnResp_OpenServiceActivityGain OpNg         result : " + jsonData._result);
                    }
                }
                break;
            case NetClient.InCodes.OpNg:
                break;
        }

        GetTaskRawardCallBack = null;
    }

    /// <summary>
    /// 请求获取半价礼包 回应回调
    /// </summary>
    private void OnResp_OpenServiceActivityBuy(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.ActivityQueryResult:
                NetClient.ActivityQueryResult result0 = new NetClient.ActivityQueryResult();
                _protoRecv.UnPack(result0);
                if (!string.IsNullOrEmpty(result0._jdata))
                {
                    OpenServiceActivityBuyJsonData jsonData = JsonMapper.ToObject<OpenServiceActivityBuyJsonData>(result0._jdata);
                    // Only _result is compared here: OpOk grants the gift, OpNg2 marks it out of
                    // stock, and any other value is logged.
                    if(jsonData._result == "OpOk")
                    {
                        // 打开领取奖励界面
                        AwardReceiveBiz biz = new AwardReceiveBiz(jsonData._r._hero_set, jsonData._r._equip_set, jsonData._r._item_set);
                        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz);
                        // 将物品加入缓存
                        Singleton<ItemManager>.Instance.AddEquipList(jsonData._r._equip_set);
                        

                        //修改红点标志
                        sevenHalfFlag &= ~(1 << dayIndex);

                        // After the half-price bit is cleared, the day bit is also cleared when
                        // none of the day's activities is flagged.
                        bool state = false;
                        for (int i = 0; i < openServerActivityDayDataList[dayIndex].f.Count; i++)
                        {
                            if (openServerActivityDayDataList[dayIndex].f[i])
                            {
                                state = true;
                                break;
                            }
                        }
                        if (state == false)
                        {
                            sevenDayFlag &= ~(1 << dayIndex);
                        }

                        CheckRedFlag();

                        // 修改半价数据
                        HalfDataDict[dayIndex + 1]._b = 1;
                        // Patched in place, so an entry for day dayIndex + 1 from an earlier
                        // RequestHalfData answer must already exist.
                        HalfDataDict[dayIndex + 1]._c = jsonData._c;


                        if (GetHalfGiftCallBack != null)
                        {
                            GetHalfGiftCallBack();
                        }
                    }
                    else if (jsonData._result == "OpNg2")
                    {
                        // OpNg2 sets the remaining time to 0 and shows the empty tip, and still
                        // runs the callback.
                        HalfDataDict[dayIndex + 1]._c = 0;
                        GameMessage.TipsMessage(GameMessage.GetLang("HalfPriceEmptyTips"));
                        if (GetHalfGiftCallBack != null)
                        {
                            GetHalfGiftCallBack();
                        }
                    }
                    else
                    {
                        CatDebugger.LogError("OnResp_OpenServiceActivityBuy OpNg         result : " + jsonData._result);
                    }
                }
                break;
            case NetClient.InCodes.OpNg:
                break;
        }

        // Cleared on every outcome, like the other response handlers.
        GetHalfGiftCallBack = null;
    }
    #endregion

    #region 辅助函数

    /// <summary>
    /// 检查红点标志
    /// </summary>
    private void CheckRedFlag()
    {
        // Returns at the first set flag, so only when every flag of every day is false is the
        // shared OpenServiceFlag turned off; it is never set back to true here.
        for (int i = 0; i < openServerActivityDayDataList.Count; i++)
        {
            for (int j = 0; j < openServerActivityDayDataList[i].f.Count; j++)
            {
                if (openServerActivityDayDataList[i].f[j])
                {
                    return;
                }
            }
        }

        Singleton<CharacterMgr>.Instance.OpenServiceFlag.Value = false;
    }


    #endregion
}

// 每天数据结构
public class OpenServerActivityDayData
{
    public List<int> ActivityIdList = new List<int>();                // ActivityID列表
    /// <summary>
    /// Parallel to ActivityIdList: f[j] is the flag of ActivityIdList[j], kept aligned by the
    /// constructor's sort.
    /// </summary>
    public List<bool> f = new List<bool>();                           // 标志位列表

}

// 每天里面对应的任务列表结构
public class OpenServerActivityData
{
    public List<OpenServerTaskData> OpenServerTaskDataList = new List<OpenServerTaskData>();             // 任务数值
}

// 每一个任务数据结构
public class OpenServerTaskData
{
    public int t;           // 任务id
    /// <summary>
    /// The code uses 1, 2 and 3 here; ReSortingOpenServerTaskData orders them 2, 1, 3, and a
    /// successful reward claim sets 3.
    /// </summary>
    public int s;           // 任务状态
    public int p;           // 任务数值

    public OpenServerTaskData()
    { }
}

/// <summary>
/// 开服活动领取奖励回应
/// </summary>
public class OpenServiceActivityGainJsonData
{
    public string _activity;     // 活动名称
    public string _action;       // 操作指令
    public string _result;       // 请求结果("OpOk"/"OpNg"/"OpNg1")
    public NetClient.GainItemBatch _r;        // 奖励数据块
}

/// <summary>
/// 开服活动半价任务回应
/// </summary>
public class OpenServiceActivityQueryHalfJsonData
{
    public string _activity;     // 活动名称
    public string _action;       // 操作指令
    public string _result;       // 请求结果("OpOk"/"OpNg"/"OpNg1")
    public int _b;               // 购买状态
    public int _c;               // 相对截止时间(秒)
}

/// <summary>
/// 开服活动半价礼包回应
/// </summary>
public class OpenServiceActivityBuyJsonData
{
    public string _activity;     // 活动名称
    public string _action;       // 操作指令
    public string _result;       // 请求结果("OpOk"/"OpNg"/"OpNg1")
    public int _c;               // 相对截止时间(秒)
    public NetClient.GainItemBatch _r;        // 奖励数据块
}
