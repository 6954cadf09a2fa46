/*
 * Drives a buy window for one good of the convenient-buy shop. It loads the good and works out how
 * many more times it can be bought, what one purchase and a batch purchase cost, and how much of
 * the item the player owns. Each of these values is published as a reactive property for the view.
 * setValueWithNum fills the batch values, and CalcValue fills the values tied to the chosen count
 * mBuyNum, which OnAdd and OnReduce change. Buy checks the resource caps, then currency, then
 * remaining times, and only then hands the count to the good's Purchase.
 */
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// 道具购买的Biz
/// </summary>
public class ItemPurchaseBiz : CatBizBase
{
    /// <summary>
    /// Set by RefreshGoods from the shop data; every other method reads it, so RefreshGoods has to
    /// run first.
    /// </summary>
    public Good mBindGood;
    /// <summary> 
    /// 总个数(不限制购买数量传进来的最大值)
    /// </summary>
    public int maxNum = 5;
    /// <summary> 
    /// 总个数(不限制购买数量传进来的最小值)
    /// </summary>
    public int minNum = 1;
    /// <summary> 
    /// 当前拥有的数量
    /// </summary>
    public ReactiveProperty<int> mCurOwnNum = new ReactiveProperty<int>();
    /// <summary> 
    /// 能购买的次数
    /// </summary>
    public ReactiveProperty<int> mCanBuyNum = new ReactiveProperty<int>();
    /// <summary> 
    /// 已经购买的次数
    /// </summary>
    public ReactiveProperty<int> mHasBuyNum = new ReactiveProperty<int>();
    /// <summary> 
    /// 购买的道具ID
    /// </summary>
    public ReactiveProperty<int> mItemId = new ReactiveProperty<int>();
    /// <summary> 
    /// 购买道具需要消费的数量
    /// </summary>
    public ReactiveProperty<int> mCostCurrencyNum = new ReactiveProperty<int>();
    /// <summary>
    /// 购买道具需要消费货币类型
    /// </summary>
    public ReactiveProperty<int> mCostCurrency = new ReactiveProperty<int>();
    /// <summary>
    /// 购买道具的数量,是创卡的一次购买的数量
    /// </summary>
    public ReactiveProperty<int> mBuyNum = new ReactiveProperty<int>();
    /// <summary>
    /// 购买道具的数量,多扣少补
    /// </summary>
    public ReactiveProperty<int> mPayNum = new ReactiveProperty<int>();
    /// <summary>
    /// 能购买道具的数量,是创卡的一次购买的数量,可以一次任务多次购买
    /// </summary>
    public ReactiveProperty<int> canBuyNum = new ReactiveProperty<int>();
    /// <summary>
    /// 购买道具需要消费的货币的数量,一次购买的
    /// </summary>
    public ReactiveProperty<int> onceCostCurrency = new ReactiveProperty<int>();
    /// <summary>
    /// 购买道具需要消费的货币的数量,能购买的次数里面购买道具全部所需要的消费的货币的数量
    /// </summary>
    public ReactiveProperty<int> maxCostCurrency = new ReactiveProperty<int>();
    private int mGoodId;
    private IShopData mIShopData;
    public Action refreshCallback;

    public ItemPurchaseBiz(IShopData iShopData, int goodId)
    {
        this.mIShopData = iShopData;
        this.mGoodId = goodId;
    }
    /// <summary>
    /// 更新价格,次数用
    /// </summary>
    public void RefreshGoods(Action callBack)
    {
        // Asks the shop data to refresh the convenient-buy shop. On success it looks the good up
        // again and recomputes the batch values. callBack is cleared after its first call, so a
        // second success report does not run it again.
        mIShopData.RequestShopInfo(ShopType.ConvenientBuyShop, (ok) =>
        {
            if (ok)
            {
                mBindGood = mIShopData.GetShopGood(ShopType.ConvenientBuyShop, 0, mGoodId);
                setValueWithNum();
                if (callBack != null)
                {
                    callBack();
                    callBack = null;
                }
            }
        });
        // Does not wait for the request: this part uses whatever the shop data already holds, so
        // values exist at once, and the request's callback refreshes them again.
        mBindGood = mIShopData.GetShopGood(ShopType.ConvenientBuyShop, 0, mGoodId);
        if (mBindGood == null)
        {
            CatDebugger.LogError("Item不存在");
            return;
        }
        // Every refresh resets the chosen count to a single purchase before counts and costs are
        // derived.
        mBuyNum.Value = 1;
        setValueWithNum();
        CalcValue();
    }

    /// <summary>
    /// 购买数量增加
    /// </summary>
    /// <param name="step">+1</param>
    public void OnAdd(int step)
    {
        int maxBuyNum = mBindGood.GetMaxCanBuy();
        // The count is capped first by the good's own maximum, then by the times left today, and
        // then held at no less than 1. With mBuyNum 3, step 4, max 5 and 2 times left, the result
        // is 2.
        int buyB = Mathf.Min(step + mBuyNum.Value, maxBuyNum);
        buyB = Mathf.Min(buyB, mCanBuyNum.Value);
        buyB = Mathf.Max(buyB, 1);
        mBuyNum.Value = buyB;
        CalcValue();
    }

    /// <summary>
    /// 购买数量减少
    /// </summary>
    /// <param name="step">-1</param>
    public void OnReduce(int step)
    {
        int reduceC = mBuyNum.Value - step;
        // The count never drops below 1, whatever step is.
        reduceC = Mathf.Max(1, reduceC);
        mBuyNum.Value = reduceC;
        CalcValue();
    }

    /// <summary>
    /// 绝对值判断
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="absoluteValue"></param>
    /// <param name="currentValue"></param>
    /// <returns></returns>
    bool CheckAbsoluteValue(string itemId, string absoluteValue, int currentValue)
    {
        // Reads the configured item id and limit by key. It blocks only when the bound good is
        // that item and the current amount is already at or above the limit. For example, with a
        // limit of 500 and 500 held, it shows the full tip and returns true.
        if (mBindGood.itemId == RefGeneral.GetIntValue(itemId, 0) && currentValue >= RefGeneral.GetIntValue(absoluteValue, 0))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"), 200f, 1f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 购买
    /// </summary>
    public void Buy()
    {
        // 体力绝对上限
        if (CheckAbsoluteValue("VigorPurchaseItemID", "VigorAbsoluteValue", Singleton<CurrencyMgr>.Instance.Vigor.Value)) { return; }
        if (CheckAbsoluteValue("EnergyPurchaseItemID", "EnergyAbsoluteValue", Singleton<CurrencyMgr>.Instance.Energy.Value)) { return; }
        if (CheckAbsoluteValue("PetroleumPurchaseItemID", "PetroleumAbsoluteValue", Singleton<CurrencyMgr>.Instance.Petroleum.Value)) { return; }

        // mCostCurrencyNum must already hold the cost of the chosen count. CalcValue sets it, and
        // the window's buttons overwrite it just before calling Buy.
        if (mBindGood.GetCurrencyOwn() < mCostCurrencyNum.Value)
        {
            // 钻石不足
            Singleton<ItemManager>.Instance.ProcessItemLack(1);
            return;
        }

        // With no times left, at the top VIP level (RefVip.Count - 1 or above) the box only offers
        // to close the window. Below that level, the box names the next level, and its confirm
        // button closes the window and opens the recharge screen.
        if (mCanBuyNum.Value <= 0)
        {
            // 该道具在该VIP等级已经不可以购买
            if (Singleton<CharacterMgr>.Instance.VipLevel.Value >= RefVip.Count - 1)
            {
                RefVip vipRefData = RefVip.GetRefData((int)Singleton<CharacterMgr>.Instance.VipLevel.Value);
                // 已到达最大VIP等级
                GameMessage.ConfirmCancelBox(
                    GameMessage.GetLang("VipLevelIsMax"),
                    GameMessage.GetLang("Cancel"),
                    GameMessage.GetLang("Confirm"),
                    (() => { }),
                    (() => { Singleton<UIWindowController>.Instance.CloseWindow("ResourcePurchaseWin"); }),
                    string.Empty);
            }
            else
            {
                RefVip vipRefData = RefVip.GetRefData((int)Singleton<CharacterMgr>.Instance.VipLevel.Value + 1);
                // VIP等级不足
                string msg = string.Format(GameMessage.GetLang("VipLevelNotEnough"), GameMessage.GetLang(vipRefData.vipName));
                GameMessage.ConfirmCancelBox(
                    msg, GameMessage.GetLang("Cancel"),
                    GameMessage.GetLang("Confirm"),
                    (() => { }),
                    (() => { Singleton<UIWindowController>.Instance.CloseWindow("ResourcePurchaseWin");
                             Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen(); }),
                    string.Empty);
            }
            return;
        }

        // 个数乘以买入个数,购买的个数等于购买的数量
        mBindGood.Purchase(mBuyNum.Value);
    }

    /// <summary>
    /// 数量变化的时候调用
    /// </summary>
    private void CalcValue()
    {
        // Recomputes everything that depends on the chosen count; OnAdd, OnReduce and RefreshGoods
        // call it after changing mBuyNum. With 10 items per purchase and a count of 3, mPayNum
        // becomes 30.
        int buyCount = mBuyNum.Value;
        mCurOwnNum.Value = Singleton<ItemManager>.Instance.GetItemNum(mBindGood.itemId);
        int hasBuy = mBindGood.buyTimes;
        mCanBuyNum.Value = mBindGood.totalTimes - hasBuy;
        mHasBuyNum.Value = hasBuy;
        mCostCurrency.Value = (int)mBindGood.currencyType;
        mCostCurrencyNum.Value = mBindGood.GetCostCurrencyNum(buyCount);
        mItemId.Value = mBindGood.itemId;
        mPayNum.Value = mBindGood.quantity * buyCount;
    }
    /// <summary> 
    /// 数量不变化的时候的时候调用
    /// </summary>
    public void setValueWithNum()
    {
        //道具id
        mItemId.Value = mBindGood.itemId;
        //能购买的次数
        int hasBuy = mBindGood.buyTimes;
        // Leaves mBuyNum alone, so the window can call this after a buy result to refresh times
        // left and prices without resetting the chosen count.
        mCanBuyNum.Value = mBindGood.totalTimes - hasBuy;
        //能购买的数量
        canBuyNum.Value = Mathf.Min(maxNum, mCanBuyNum.Value);
        //单次需要消费的货币的总数
        hasBuy = Mathf.Min(hasBuy, mBindGood.priceSet.Count - 1);
        // The next purchase's price is the entry at the count already bought, held at the last
        // entry once purchases run past the table. This means priceSet must hold at least one
        // price.
        onceCostCurrency.Value = mBindGood.priceSet[hasBuy];
        //最大的需要消费的货币
        int newHasBuy = hasBuy + canBuyNum.Value;
        // Reset first so the loop sums from zero instead of adding onto the previous refresh.
        maxCostCurrency.Value = 0;
        int tempI = 0;
        // Sums the price of each of the next canBuyNum purchases, reusing the last price past the
        // table's end. With prices 10, 20, 40, one purchase made and five times left, the total is
        // 20+40+40+40+40 = 180. With no times left the loop does not run and the total stays 0.
        for (int i = hasBuy; i < newHasBuy; i++)
        {
            if (i > mBindGood.priceSet.Count - 1)
            {
                tempI = mBindGood.priceSet.Count - 1;
            }
            else
            { tempI = i; }
            maxCostCurrency.Value += mBindGood.priceSet[tempI];

        }
    }
    /// <summary>
    /// 重联逻辑
    /// </summary>
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
        // Sends ResourceBuyReturn after a reconnect; the purchase window handles that message by
        // calling setValueWithNum, refreshing times left and prices.
        MsgSender.SendMsg(SendType.ResourceBuyReturn);
    }
}
