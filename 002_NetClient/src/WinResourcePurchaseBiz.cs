/*
 * Backs the quick-purchase window for one convenient-shop good. The constructor looks up the good
 * and fills reactive properties for the UI to display: remaining purchases, purchasable count,
 * unit and total cost, and item id. Buy either offers the diamond purchase window or calls the
 * good's Purchase.
 */
using System;
using UniRx;
/// <summary>
/// 购买快捷资源窗口业务类
/// </summary>
public class WinResourcePurchaseBiz : CatBizBase {
    public Good mBindGood;//UI上显示的商品

    /// <summary>
    /// maxNum caps canBuyNum, and minNum is the quantity used to price one purchase.
    /// </summary>
    public int maxNum = 5;
    public int minNum = 1;

    public ReactiveProperty<int> canBuyNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> canChangeNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> remainNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> buyOnceNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> buyMaxNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> itemId = new ReactiveProperty<int>();

    //客户端商店中，目前选中的商店类型、商店刷新的索引ID、商店刷新的商品ID
    //GUI_ConvenienceShop 传过来
    public WinResourcePurchaseBiz(IShopData iShopData,int goodId)
    {
        mBindGood = iShopData.GetShopGood(ShopType.ConvenientBuyShop, 0, goodId);
        // If the good is missing, every reactive property keeps its default value of 0.
        if (mBindGood == null)
        {
            CatDebugger.LogError("Item不存在");
            return;
        }
        setValueWithNum();
    }

    void setValueWithNum()
    {
        int curDayTimes = mBindGood.buyTimes;
        remainNum.Value = mBindGood.totalTimes - curDayTimes;

        int singleMaxTime = mBindGood.GetMaxCanBuy();
        // The good's own limit is capped by maxNum, so a limit of 8 shows 5.
        canBuyNum.Value = Math.Min(maxNum, singleMaxTime);

        int singleCostNum = mBindGood.GetCostCurrencyNum(minNum);
        buyOnceNum.Value = singleCostNum;
        // For example, 20 per unit with canBuyNum at 5 gives a total of 100.
        buyMaxNum.Value = singleCostNum * canBuyNum.Value;

        itemId.Value = mBindGood.itemId;
    }

    public void Buy(int num)
    {
        // The owned currency is compared with num, the requested purchase quantity.
        if (mBindGood.GetCurrencyOwn() < num)//货币不足时，说明钻石不足
        {
            string messageSTr = RefLanguage.GetLanguage("DiamondBuyTips").Content;
            GameMessage.ConfirmCancelBox(messageSTr, RefLanguage.GetLanguage("Cancel").Content,
                RefLanguage.GetLanguage("Confirm").Content,
            () => { },
            () =>
            {
                // Only the confirm button acts: it builds a DiamondItem(1) and calls Use(1000).
                // The cancel callback is empty.
                DiamondItem diamondItem = new DiamondItem(1);
                diamondItem.Use(1000);

            }, RefLanguage.GetLanguage("DiamondBuyWndTitle").Content, true);
            return;
        }

        int dayBuyNum = mBindGood.totalTimes - mBindGood.buyTimes;
        if (remainNum.Value <= dayBuyNum)
        {
            GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("GoodBuyTimesUseUpTips").Content, dayBuyNum), 200f, 1f);
            return;
        }
        // Purchase is called only when neither check above returns early.
        mBindGood.Purchase(num);
    }
}
