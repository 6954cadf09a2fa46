/*
 * Holds the star soul lucky-draw logic between the UI and StarSoulModel. Free-draw and
 * diamond-draw counters come from the persistent model, and prices come from the RefLuckDraw
 * record loaded in the constructor. TestLuckdraw checks a 1- or 10-draw against the VIP limit and
 * item stock. RequstLuckdraw sends the request and allows one in flight at a time, and the model's
 * reply stores the results that TryGetResult reads by index. Reconnection clears the in-flight
 * flag and raises reconnectedEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StarSoulLuckdrawBiz : CatBizBase
{
    public struct LuckDrawCost
    {
        public int id;
        public int num;
        public LuckDrawCost(int _id, int _num)
        {
            id = _id;
            num = _num;
        }
    }

    private StarSoulModel model;

    /// <summary>
    /// 断线重连事件
    /// </summary>
    public event Action reconnectedEvent;
    /// <summary>
    /// 抽卡结果
    /// </summary>
    List<StarSoulLuckdrawResult> results = new List<StarSoulLuckdrawResult>();
    /// <summary>
    /// 抽卡结果回调
    /// </summary>
    Action<bool> luckdrawCallBack;
    /// <summary>
    /// 是否正在请求抽奖
    /// </summary>
    bool isRequstLuckDrawing = false;

    /// <summary>
    /// 免费次数
    /// </summary>
    public int freeTimes
    {
        get
        {
            return model.starSoulFreeTimes;
        }
    }

    /// <summary>
    /// 钻石抽卡次数
    /// </summary>
    public int diamondeLuckdrawTimes
    {
        get
        {
            return model.starSoulDaiBuyTimes;
        }
    }

    /// <summary>
    /// 魂石抽卡格数
    /// </summary>
    public int starSoulLuckdrawSlot
    {
        get
        {
            return model.starSoulLuckdrawSlot;
        }
    }

    RefLuckDraw _luckdrawInfo;
    public RefLuckDraw luckdrawInfo
    {
        get
        {
            return _luckdrawInfo;
        }
        private set
        {
            _luckdrawInfo = value;
        }
    }

    public StarSoulLuckdrawBiz()
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
        // Loads reference record 5 as the draw configuration used by both cost calculations.
        luckdrawInfo = RefLuckDraw.GetRefData(5);
    }

    protected override void OnDispose()
    {
        base.OnDispose();

        luckdrawCallBack = null;
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
        // Cleared so that a request lost in the disconnect does not block every later draw.
        isRequstLuckDrawing = false;
        if (reconnectedEvent != null)
        {
            reconnectedEvent();
        }
    }

    /// <summary>
    /// Returns false with an error code: 1 when the single-draw cost item is id 1 and
    /// diamondeLuckdrawTimes has reached the VIP's starSoulDraw, 2 when too few items for one draw
    /// are held, 3 when too few draws remain for ten, 4 when too few cost items for ten are held,
    /// and 5 for any count other than 1 or 10. A single draw with free times left skips the checks.
    /// </summary>
    public bool TestLuckdraw(int _times, out int error)
    {
        RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        //检查免费次数
        if (_times == 1 && freeTimes <= 0)
        {
            LuckDrawCost oneTimeCost = CalculateOneTimeCost();
            if (oneTimeCost.id == 1 && diamondeLuckdrawTimes >= refVip.starSoulDraw)
            {
                error = 1;
                return false;
            }
            if (Singleton<ItemManager>.Instance.GetItemNum(oneTimeCost.id) < oneTimeCost.num)
            {
                error = 2;
                return false;
            }
        }
        else if (_times == 10)
        {
            LuckDrawCost[] tenTimesCost = CalculateTenTimesCost();

            // Draws not covered by priority items count toward the VIP limit; e.g. 3 priority
            // items leave 7, which fails if fewer than 7 of starSoulDraw remain.
            int diamondeCount = 10 - tenTimesCost[0].num;
            if (refVip.starSoulDraw - diamondeLuckdrawTimes < diamondeCount)
            {
                error = 3;
                return false;
            }
            if (Singleton<ItemManager>.Instance.GetItemNum(tenTimesCost[1].id) < tenTimesCost[1].num)
            {
                error = 4;
                return false;
            }
        }
        switch (_times)
        {
            case 1:
            case 10:
                error = 0;
                return true;
            default:
                error = 5;
                return false;
        }
    }

    public void RequstLuckdraw(int _times, Action<bool> _callBack)
    {
        // A second call while a reply is pending is ignored, and its callback is never invoked.
        if (isRequstLuckDrawing)
        {
            return;
        }

        isRequstLuckDrawing = true;

        luckdrawCallBack = _callBack;

        switch (_times)
        {
            case 1:
                model.RequestStarSoulLuckdraw(_times, OneStarSoulLuckdrawCallBack);
                break;
            case 10:
                model.RequestStarSoulLuckdraw(_times, TenStarSoulLuckdrawCallBack);
                break;
        }
    }

    public bool TryGetResult(int _index, out StarSoulLuckdrawResult _result)
    {
        // An out-of-range index gives a default result and false; results is empty after a failed
        // draw.
        if (_index < 0 || _index > results.Count - 1)
        {
            _result = new StarSoulLuckdrawResult();
            return false;
        }
        _result = results[_index];
        return true;
    }

    public LuckDrawCost CalculateOneTimeCost()
    {
        int priorityItemId = luckdrawInfo.priorityUse;
        int priorityItemNum = Singleton<ItemManager>.Instance.GetItemNum(priorityItemId);
        LuckDrawCost oneTimeCost;
        // One priority item pays for a single draw whenever any is held; otherwise costItemID and
        // itemNum apply.
        if (priorityItemNum > 0)
        {
            oneTimeCost = new LuckDrawCost(priorityItemId, 1);
        }
        else
        {
            oneTimeCost = new LuckDrawCost(luckdrawInfo.costItemID, luckdrawInfo.itemNum);
        }
        return oneTimeCost;
    }

    public LuckDrawCost[] CalculateTenTimesCost()
    {
        int priorityItemId = luckdrawInfo.priorityUse;
        int priorityItemNum = Mathf.Clamp(Singleton<ItemManager>.Instance.GetItemNum(priorityItemId), 0, 10);

        LuckDrawCost[] tenTimesCost = new LuckDrawCost[2];
        tenTimesCost[0] = new LuckDrawCost(priorityItemId, priorityItemNum);

        // With no priority items, the tenCost price applies; otherwise each uncovered draw costs
        // itemNum, e.g. 4 priority items and itemNum 20 give 6 × 20 = 120. Stock is clamped to 10,
        // so at most ten are used.
        if (priorityItemNum <= 0)
        {
            tenTimesCost[1] = new LuckDrawCost(luckdrawInfo.costItemID, luckdrawInfo.tenCost);
        }
        else
        {
            tenTimesCost[1] = new LuckDrawCost(luckdrawInfo.costItemID, luckdrawInfo.itemNum * (10 - priorityItemNum));
        }
        return tenTimesCost;
    }

    private void OneStarSoulLuckdrawCallBack(bool _ok, List<StarSoulLuckdrawResult> _results)
    {
        isRequstLuckDrawing = false;
        if (_ok)
        {
            // Only a successful reply replaces results; a failure leaves an empty list, so earlier
            // draws are not read again.
            results = _results;
        }
        else
        {
            results = new List<StarSoulLuckdrawResult>();
        }

        if (luckdrawCallBack != null)
        {
            luckdrawCallBack(_ok);
        }
    }

    private void TenStarSoulLuckdrawCallBack(bool _ok, List<StarSoulLuckdrawResult> _results)
    {
        isRequstLuckDrawing = false;
        if (_ok)
        {
            results = _results;
        }
        else
        {
            results = new List<StarSoulLuckdrawResult>();
        }

        if (luckdrawCallBack != null)
        {
            luckdrawCallBack(_ok);
        }
    }
}
