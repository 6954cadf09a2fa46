/*
 * Client-side logic for hero draws paid with gold or diamonds: it checks whether a draw is
 * affordable, computes item costs, sends draw requests through LuckDrawModel and applies the
 * server's reply. One busy flag, isServerQuiring, is set when a request goes out and cleared at
 * the start of every reply callback, so only one draw or soul-box query is pending at a time.
 * Successful replies update the shared LuckDrawData counters and mirror them into reactive
 * properties the UI can bind to. They then hand the awarded items to LuckDrawBehaviorMgr, start
 * the draw state machine and raise luckDrawOkEvent. Subscriptions made in the constructor are
 * released in OnDispose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System.Runtime.CompilerServices;

public class LuckDrawBiz : CatBizBase
{
    #region Inner Structure
    /// <summary>
    /// Pairs an item id with the count needed; a count of 0 means none of that item is spent.
    /// </summary>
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

    #endregion 

    #region Fields

    private LuckDrawModel m_LuckDrawModel;
    /// <summary>
    /// Holds the single pending soul-box query callback; OnQueryHeroSoulBoxCallBack invokes it once
    /// and then clears it.
    /// </summary>
    private System.Action<bool> queryHeroSoulBoxCallBack = null;
    /// <summary>
    /// Backing delegate for luckDrawOkEvent, invoked at the end of every successful draw reply.
    /// </summary>
    private System.Action onLuckDrawOk = null;

    #endregion

    #region Event

    public event System.Action luckDrawOkEvent {
        // Synchronized locks on this instance, so concurrent add and remove calls cannot lose a
        // handler while the delegate is being combined.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            onLuckDrawOk += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            onLuckDrawOk -= value;
        }
    }
    #endregion

    #region Properties
    public BuildingType buildingType { get; private set; }
    public LuckDrawData luckDrawData { get; private set; }
    private LuckDrawModel luckDrawModel
    {
        get
        {
            // Fetched from PersistentMgr on first use and cached; later reads reuse the cached
            // interface.
            return m_LuckDrawModel ?? (m_LuckDrawModel = Singleton<PersistentMgr>.Instance.GetInterface<LuckDrawModel>());
        }
    }

    public RefLuckDraw goldLuckDrawInfo { get; private set; }
    public RefLuckDraw diamondLuckDrawInfo { get; private set; }



    public bool isActivityLuckDraw { get { return luckDrawModel.isInActivityLuckDraw; } }
    public string activityLuckDrawTime { get { return luckDrawModel.activityLuckDrawTime; } }

    public bool isServerQuiring { get; private set; }

    /// <summary>
    /// Read live from luckDrawData, which the free-draw callbacks reset after each free draw.
    /// </summary>
    public float nextGoldLuckDrawFreeSurplusTime { get { return luckDrawData.GoldDrawFreeRemainTime; } }
    public float nextDiaLuckDrawFreeSurplusTime { get  { return luckDrawData.DiaDrawFreeRemainTime; }  }

    public ReactiveProperty<bool> isGoldFree { get; private set; }
    public ReactiveProperty<bool> isDiamondFree { get; private set; }
    /// <summary>
    /// Counts down from 5 as TodayFreeGold rises; it is decremented on each successful free gold
    /// draw and recomputed when the model resets.
    /// </summary>
    public ReactiveProperty<int> glodLukDrawFreeTimes { get; private set; }
    public ReactiveProperty<int> goldOnceLuckDrawTotal { get; private set; }
    /// <summary>
    /// Combined diamond draw count: single draws plus ten per ten-draw batch, e.g. 3 singles and 2
    /// batches give 23.
    /// </summary>
    public ReactiveProperty<int> diamondLuckDrawTotal { get; private set; }

    #endregion

    /// <summary>
    /// Subscriptions to luckDrawData's reactive free flags, all disposed together in OnDispose.
    /// </summary>
    List<IDisposable> subscribes = new List<IDisposable>();
    public LuckDrawBiz(LuckDrawData _data)
    {
        luckDrawData = _data;
        this.buildingType = BuildingType.HeroHall;
        this.goldLuckDrawInfo = RefLuckDraw.GetRefData((int) LuckDrawType.gold);
        this.diamondLuckDrawInfo = RefLuckDraw.GetRefData((int) LuckDrawType.diamond);
        goldOnceLuckDrawTotal = new ReactiveProperty<int>(luckDrawData.goldOnceLuckDrawTotal);
        diamondLuckDrawTotal = new ReactiveProperty<int>(luckDrawData.diamondOnceLuckDrawTotal +  luckDrawData.diamondTenTimes * 10);
        // Seeded from the data's current values; the subscriptions below keep them in step
        // afterwards.
        isGoldFree = new ReactiveProperty<bool>(luckDrawData.IsGoldFree.Value);
        isDiamondFree = new ReactiveProperty<bool>(luckDrawData.IsDiaFree.Value);
        glodLukDrawFreeTimes = new ReactiveProperty<int>(5 - luckDrawData.TodayFreeGold);

        //Internal State
        this.isServerQuiring = false;

        // UniRx pushes the current value to a new subscriber at once and then every change, so
        // isGoldFree and isDiamondFree follow the data until disposal.
        subscribes.Add(luckDrawData.IsGoldFree.Subscribe((x) => { OnGoldFreeChange(x); }));
        subscribes.Add(luckDrawData.IsDiaFree.Subscribe((x) => { OnDiaFreeChange(x); }));
        // Must be removed in OnDispose, otherwise the model keeps this object alive and keeps
        // calling OnReset.
        luckDrawModel.ResetEvent += OnReset;
    }
    
    protected override void OnDispose()
    {
        // Unhooks the reset handler and disposes the flag subscriptions before the base class
        // disposes.
        luckDrawModel.ResetEvent -= OnReset;
        UGUITool.DisposeSubscribeList(subscribes);
        base.OnDispose();
    }

    public float GetDiamondLuckDrawOnceDiscount()
    {
        // Looks up the VIP row for the player's current level; its diamondDrawTimes list holds one
        // percentage per discounted draw already used today.
        RefVip vip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        var discountArray = vip.diamondDrawTimes;
        var discountedDraws = luckDrawModel.dailyDiamondDiscountTimes;
        // Indexes by today's discounted draw count and turns the percentage into a factor, e.g. an
        // entry of 80 gives 0.8; once the count reaches the list length the factor is 1, full
        // price.
        return (discountedDraws < discountArray.Count) ? discountArray[discountedDraws] / 100f : 1f;
    }

    /// <summary>
    /// Checks whether a draw could go ahead without sending anything. Error codes: 1 a request is
    /// already pending, 2 too few gold-draw items, 3 too few of the diamond draw's priority item, 4
    /// too few diamonds; success returns true with 0.
    /// </summary>
    public bool TestLuckDraw(int _times, LuckDrawType _type, out int _error)
    {
        _error = 0;
        if (isServerQuiring)
        {
            _error = 1;
            return false;
        }
        switch (_type)
        {
            case LuckDrawType.gold:
                {
                    // A free single draw skips the cost check; a ten-draw is always checked as
                    // paid.
                    if(!isGoldFree.Value || _times == 10)
                    {
                        LuckDrawCost cost = CalculateGoldLuckDrawCost(_times);
                        if(Singleton<ItemManager>.Instance.GetItemNum(cost.id) < cost.num)
                        {
                            _error = 2;
                            return false;
                        }
                    }
                }
                break;
            case LuckDrawType.diamond:
            // Activity draws use the diamond cost rules and the diamond free flag.
            case LuckDrawType.Activity:
                {
                    if(!isDiamondFree.Value || _times == 10)
                    {
                        LuckDrawCost[] cost = CalculateDiamondLuckDrawCost(_times);
                        LuckDrawCost priorityCost = cost[0];
                        LuckDrawCost normalCost = cost[1];
                        int priorityUseNum = Singleton<ItemManager>.Instance.GetItemNum(priorityCost.id);
                        if (priorityUseNum < priorityCost.num)
                        {
                            _error = 3;
                            return false;
                        }
                        int normalUseNum = Singleton<ItemManager>.Instance.GetItemNum(normalCost.id);
                        if (normalUseNum < normalCost.num)
                        {
                            _error = 4;
                            return false;
                        }
                    }
                }
                break;
        }
        // Any draw type without a case above also returns true with error 0.
        return true;
    }

    /// <summary>
    /// Sends a gold draw for 1 or 10; any other count returns false without a request. Returns true
    /// only when a request was sent, and the busy flag then stays set until the reply callback
    /// runs.
    /// </summary>
    public bool GoldLuckDraw(int _times, bool _isFree)
    {
        if(isServerQuiring) { return false; }
        bool ret = false;
        switch (_times)
        {
            case 1:
                // Whether the draw is free comes from the caller; no item count is checked and the
                // server is told the draw is free.
                if (_isFree)
                {
                    ret = true;
                    luckDrawModel.Send_DrawHero((int) LuckDrawType.gold, 1, true, GoldLuckDrawOnceFreeCallBack);
                    isServerQuiring = true;
                }
                else
                {
                    LuckDrawCost cost = CalculateGoldLuckDrawCost(1);
                    if (Singleton<ItemManager>.Instance.GetItemNum(cost.id) < cost.num)
                    {
                        ret = false;
                        // Lets ItemManager handle the shortfall for the lacking item instead of
                        // sending the request.
                        Singleton<ItemManager>.Instance.ProcessItemLack(cost.id);
                    }
                    else
                    {
                        ret = true;
                        luckDrawModel.Send_DrawHero((int) LuckDrawType.gold, 1, false, GoldLuckDrawOnceCallBack);
                        isServerQuiring = true;
                    }
                }
                break;
            case 10:
                {
                    LuckDrawCost cost = CalculateGoldLuckDrawCost(10);
                    if (Singleton<ItemManager>.Instance.GetItemNum(cost.id) < cost.num)
                    {
                        ret = false;
                        Singleton<ItemManager>.Instance.ProcessItemLack(cost.id);
                    }
                    else
                    {
                        ret = true;
                        // Ten-draws have no free variant, so the request always goes out as paid.
                        luckDrawModel.Send_DrawHero((int)LuckDrawType.gold, 10, false, GoldLuckDrawTensCallBack);
                        isServerQuiring = true;
                    }
                }
                break;
        }
        return ret;
    }

    
    /// <summary>
    /// Same contract as GoldLuckDraw, but a paid draw can need both the priority item and diamonds,
    /// split as CalculateDiamondLuckDrawCost decides.
    /// </summary>
    public bool DiamondLuckDraw(int _times, bool _isFree)
    {
        if (isServerQuiring) { return false; }
        bool ret = false;
        switch (_times)
        {
            case 1:
                if (_isFree)
                {
                    ret = true;
                    luckDrawModel.Send_DrawHero((int) LuckDrawType.diamond, 1, true, DiamondLuckDrawOnceFreeCallBack);
                    isServerQuiring = true;
                }
                else
                {
                    LuckDrawCost[] cost = CalculateDiamondLuckDrawCost(1);
                    LuckDrawCost priorityCost = cost[0];
                    LuckDrawCost normalCost = cost[1];
                    int priorityUseNum = Singleton<ItemManager>.Instance.GetItemNum(priorityCost.id);
                    int normalUseNum = Singleton<ItemManager>.Instance.GetItemNum(normalCost.id);
                    // Both parts of the cost must be covered; either one falling short blocks the
                    // request.
                    ret = !(priorityUseNum < priorityCost.num) && !(normalUseNum < normalCost.num);
                    if (ret)
                    {
                        luckDrawModel.Send_DrawHero((int)LuckDrawType.diamond, 1, false, DiamondLuckDrawOnceCallBack);
                        isServerQuiring = true;
                    }
                    else if (priorityCost.num > 0 && priorityUseNum < priorityCost.num)
                    {
                        // Only the first lacking part is reported, the priority item before
                        // diamonds, and a part whose cost is 0 is never reported.
                        Singleton<ItemManager>.Instance.ProcessItemLack(priorityCost.id);
                    }
                    else if (normalCost.num > 0 && normalUseNum < normalCost.num)
                    {
                        Singleton<ItemManager>.Instance.ProcessItemLack(normalCost.id);
                    }
                }

                break;
            case 10:
                {
                    LuckDrawCost[] cost = CalculateDiamondLuckDrawCost(10);
                    LuckDrawCost priorityCost = cost[0];
                    LuckDrawCost normalCost = cost[1];
                    int priorityUseNum = Singleton<ItemManager>.Instance.GetItemNum(priorityCost.id);
                    int normalUseNum = Singleton<ItemManager>.Instance.GetItemNum(normalCost.id);
                    ret = !(priorityUseNum < priorityCost.num) && !(normalUseNum < normalCost.num);
                    if (ret)
                    {
                        luckDrawModel.Send_DrawHero((int)LuckDrawType.diamond, 10, false, DiamondLuckDrawTensCallBack);
                        isServerQuiring = true;
                    }
                    else if (priorityCost.num > 0 && priorityUseNum < priorityCost.num)
                    {
                        Singleton<ItemManager>.Instance.ProcessItemLack(priorityCost.id);
                    }
                    else if (normalCost.num > 0 && normalUseNum < normalCost.num)
                    {
                        Singleton<ItemManager>.Instance.ProcessItemLack(normalCost.id);
                    }
                }
                break;
        }
        return ret;
    }

    /// <summary>
    /// Gold draws cost one goldLuckDrawInfo.priorityUse item per draw, e.g. 10 items for a
    /// ten-draw, with no discount and no second currency.
    /// </summary>
    public LuckDrawCost CalculateGoldLuckDrawCost(int _times)
    {
        return new LuckDrawCost(goldLuckDrawInfo.priorityUse, _times);
    }

    /// <summary>
    /// [](0) 优先消耗道具，可能为0，[](1) 钻石
    /// </summary>
    /// <param name="_times"></param>
    /// <returns></returns>
    public LuckDrawCost[] CalculateDiamondLuckDrawCost(int _times)
    {
        // Priority items are spent first, as many as owned up to the draw count; diamonds only
        // cover whatever is left.
        LuckDrawCost[] cost_list = new LuckDrawCost[2];
        int priorityUseNum = Singleton<ItemManager>.Instance.GetItemNum(diamondLuckDrawInfo.priorityUse);
        cost_list[0] = new LuckDrawCost(diamondLuckDrawInfo.priorityUse, Mathf.Min(_times, priorityUseNum));
        if (_times == 1)
        {
            // A single draw is paid either fully by one priority item or fully in diamonds at the
            // VIP-discounted single price, rounded up, e.g. discount 0.75 on an itemNum of 250
            // gives 187.5, charged as 188.
            if (priorityUseNum <= 0)
            {
                var discount = GetDiamondLuckDrawOnceDiscount();
                cost_list[1] = new LuckDrawCost(diamondLuckDrawInfo.costItemID, Mathf.CeilToInt(discount * diamondLuckDrawInfo.itemNum));
            }
            else
            {
                cost_list[1] = new LuckDrawCost(diamondLuckDrawInfo.costItemID, 0);
            }
        }
        else if (priorityUseNum == 0)
        {
            // With no priority items a multi-draw costs the table's tenCost, not itemNum times the
            // count.
            cost_list[1] = new LuckDrawCost(diamondLuckDrawInfo.costItemID, diamondLuckDrawInfo.tenCost);
        }
        else if (_times > priorityUseNum)
        {
            // Partial cover: the uncovered draws are charged at the undiscounted single price,
            // e.g. 10 draws with 3 items cost 3 items plus 7 * itemNum diamonds.
            cost_list[1] = new LuckDrawCost(diamondLuckDrawInfo.costItemID, diamondLuckDrawInfo.itemNum * (_times - priorityUseNum));
        }
        else
        {
            // Enough priority items cover every draw, so no diamonds are charged.
            cost_list[1] = new LuckDrawCost(diamondLuckDrawInfo.costItemID, 0);
        }

        return cost_list;
    }

    //-------------------------------------------------------------------------------
    // Gold Events Callback
    //-------------------------------------------------------------------------------
    void GoldLuckDrawOnceFreeCallBack(bool _ok, List<LuckDrawResultInfo> _item_set)
    {
        // Cleared before _ok is checked, so a failed reply still unblocks further requests.
        this.isServerQuiring = false;
        if (_ok)
        {
            // Bumps today's free count and sets the next free wait to 5 * 60 = 300;
            // glodLukDrawFreeTimes is decremented directly here rather than recomputed.
            luckDrawData.TodayFreeGold++;
            luckDrawData.goldOnceLuckDrawTotal++;
            luckDrawData.GoldDrawFreeRemainTime = 5 * 60;
            glodLukDrawFreeTimes.Value -= 1;
            goldOnceLuckDrawTotal.Value = luckDrawData.goldOnceLuckDrawTotal;

            // Hands this object and the awarded items to LuckDrawBehaviorMgr before starting the
            // state machine; BeginLuckDraw's second argument is true for a single draw and false
            // for a ten-draw.
            Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
            Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;
            if (LuckDrawStateMachine.Instance != null) { LuckDrawStateMachine.Instance.BeginLuckDraw(LuckDrawType.gold, true); }
            // UI 更新消息
            if (onLuckDrawOk != null)
                onLuckDrawOk();
        }
    }

    void GoldLuckDrawOnceCallBack(bool _ok, List<LuckDrawResultInfo> _item_set)
    {
        this.isServerQuiring = false;
        if (_ok)
        {
            luckDrawData.goldOnceLuckDrawTotal++;
            goldOnceLuckDrawTotal.Value = luckDrawData.goldOnceLuckDrawTotal;

            Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
            Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;

            if (LuckDrawStateMachine.Instance != null) { LuckDrawStateMachine.Instance.BeginLuckDraw(LuckDrawType.gold, true); }

            // UI 更新消息
            if (onLuckDrawOk != null) 
                onLuckDrawOk();
        }
    }

    void GoldLuckDrawTensCallBack(bool _ok, List<LuckDrawResultInfo> _item_set)
    {
        this.isServerQuiring = false;
        if (_ok)
        { 
            // Ten-draws only bump goldTenTimes; goldOnceLuckDrawTotal and its reactive copy stay
            // unchanged.
            luckDrawData.goldTenTimes++;
            Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
            Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;
            if (LuckDrawStateMachine.Instance != null) { LuckDrawStateMachine.Instance.BeginLuckDraw(LuckDrawType.gold, false); }
            // UI 更新消息
            if (onLuckDrawOk != null) 
                onLuckDrawOk();
        }
    }

    //-------------------------------------------------------------------------------
    // Diamond Events Callback
    //-------------------------------------------------------------------------------
    void DiamondLuckDrawOnceFreeCallBack(bool _ok, List<LuckDrawResultInfo> _item_set)
    {
        this.isServerQuiring = false;
        if (_ok)
        {
            // The next free diamond draw waits 3600 times the SummonCd config value.
            luckDrawData.DiaDrawFreeRemainTime = 3600f * RefGeneral.GetIntValue("SummonCd");
            luckDrawData.diamondOnceLuckDrawTotal++;
            diamondLuckDrawTotal.Value = luckDrawData.diamondOnceLuckDrawTotal + luckDrawData.diamondTenTimes * 10;
        
            Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;
            Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
            // While the model reports an activity draw, the state machine gets the Activity type,
            // even though the request itself was sent as a diamond draw.
            if (LuckDrawStateMachine.Instance != null) { LuckDrawStateMachine.Instance.BeginLuckDraw(isActivityLuckDraw ? LuckDrawType.Activity : LuckDrawType.diamond, true); }
            if (onLuckDrawOk != null) 
                onLuckDrawOk();
        }
    }

    void DiamondLuckDrawOnceCallBack(bool _ok, List<LuckDrawResultInfo> _item_set)
    {
        this.isServerQuiring = false;
        if (_ok)
        {
            luckDrawData.diamondOnceLuckDrawTotal++;
            diamondLuckDrawTotal.Value = luckDrawData.diamondOnceLuckDrawTotal + luckDrawData.diamondTenTimes * 10;
            Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
            Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;
            if (LuckDrawStateMachine.Instance != null) { LuckDrawStateMachine.Instance.BeginLuckDraw(isActivityLuckDraw ? LuckDrawType.Activity : LuckDrawType.diamond, true); }
            if (onLuckDrawOk != null) { onLuckDrawOk(); }
        }
    }

    void DiamondLuckDrawTensCallBack(bool _ok, List<LuckDrawResultInfo> _item_set)
    {
        this.isServerQuiring = false;
        if (_ok)
        {
            // Recomputes the combined total from the data, so this batch adds ten.
            luckDrawData.diamondTenTimes++;
            diamondLuckDrawTotal.Value = luckDrawData.diamondOnceLuckDrawTotal + luckDrawData.diamondTenTimes * 10;
            Singleton<LuckDrawBehaviorMgr>.Instance.lucdDrawBiz = this;
            Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList = _item_set;
            if (LuckDrawStateMachine.Instance != null) { LuckDrawStateMachine.Instance.BeginLuckDraw(isActivityLuckDraw ? LuckDrawType.Activity : LuckDrawType.diamond, false); }
            if (onLuckDrawOk != null) 
                onLuckDrawOk();
        }
    }

    /// <summary>
    /// Shares the busy flag with draws: while any request is pending the call returns at once and
    /// _callBack is never invoked.
    /// </summary>
    public void RequestQueryHeroSoulBox(System.Action<bool> _callBack)
    {
        if(isServerQuiring) { return; }
        this.queryHeroSoulBoxCallBack = _callBack;
        this.isServerQuiring = true;
        HeroSoulBoxModel heroSoulBoxModel = Singleton<PersistentMgr>.Instance.GetInterface<HeroSoulBoxModel>();
        heroSoulBoxModel.RequestQuerySoulBox(OnQueryHeroSoulBoxCallBack);
    }

    void OnQueryHeroSoulBoxCallBack(bool _ok)
    {
        // Clears the busy flag, then calls the stored callback once and drops it.
        this.isServerQuiring = false;
        if(this.queryHeroSoulBoxCallBack != null)
        {
            this.queryHeroSoulBoxCallBack(_ok);
            this.queryHeroSoulBoxCallBack = null;
        }
    }

    /// <summary>
    /// Forwards changes of the data's flag into the public reactive copy that the UI observes.
    /// </summary>
    void OnGoldFreeChange(bool _value)
    {
        isGoldFree.Value = _value;
    }
    void OnDiaFreeChange(bool _value)
    {
        isDiamondFree.Value = _value;
    }

    private void OnReset()
    {
        // Recomputes the remaining free gold draws from TodayFreeGold whenever the model raises
        // ResetEvent.
        glodLukDrawFreeTimes.Value = 5 - luckDrawData.TodayFreeGold;
    }
}
