/*
 * Drives a purchase dialog for one shop good. It looks up its widgets by hierarchy path once, then
 * mirrors an ItemPurchaseBiz onto them. The biz holds the state as observable values: buy count,
 * cost, pay amount, item id, currency, and bought and buyable counts. The window subscribes to
 * each of these and rewrites the matching text or sprite when it changes. The plus and minus
 * buttons only forward step sizes to the biz, so the shown count changes only when the biz
 * publishes a new mBuyNum. Button listeners are attached after opening and removed before closing,
 * and confirm closes the dialog and asks the biz to buy.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商品购买页面
/// </summary>
public class ItemPurchaseWin : UIBaseWindow
{
    /// <summary>购买方式</summary>
    private GameObject mGoPurchase;
    /// <summary>数量</summary>
    private GameObject mGoPurchaseInfo;
    /// <summary>物品详情</summary>
    private GameObject mGoItemInfo;

    /// <summary>道具图标</summary>
    private Image mImgItemIcon;
    /// <summary>消耗图标</summary>
    private Image mImgCurrency;
    /// <summary>道具名</summary>
    private Text mTxtItemName;
    /// <summary>当前持有道具数</summary>
    private Text mTxtCurItemNum;
    /// <summary>消耗钻石数</summary>
    private Text mTxtCostDiamondNum;
    /// <summary>支付货币图标</summary>
    private Image mImgPayCurrency;
    /// <summary>支付货币数量</summary>
    private Text mTxtPayCurrencyNum;
    /// <summary>每日已购买数量</summary>
    private Text mTxtTodayHasBuyNum;
    /// <summary>道具数量</summary>
    private Text mTxtNum;

    /// <summary>TopBg</summary>
    private Image Img_ItemBg;

    /// <summary>ItemIcon</summary>
    private Image Img_ItemIcon;


    /// <summary>减10</summary>
    private Button mBtnReduce10;
    /// <summary>减1</summary>
    private Button mBtnReduce1;
    /// <summary>加10</summary>
    private Button mBtnAdd10;
    /// <summary>加1</summary>
    private Button mBtnAdd1;
    /// <summary>购买数</summary>
    private Text mTxtBuyNum;

    /// <summary>取消</summary>
    private Button mBtnCancel;
    /// <summary>确定</summary>
    private Button mBtnSure;

    /// <summary>
    /// Null until AddSubscribe casts windowBiz into it; every click handler and change handler
    /// below dereferences it.
    /// </summary>
    private ItemPurchaseBiz mItemPurchaseBiz;
    /// <summary>
    /// The good taken from the biz; OnItemIdChange reads its name and quantity from here.
    /// </summary>
    private Good mBindingGood;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // These two groups are needed only to reach the total cost and pay currency widgets, so
        // they stay local. If a path is missing, transform.Find returns null and the .gameObject
        // access throws.
        var goTotalCost = transform.Find("Go_Purchase/TotalCost").gameObject;
        var goPayCurrency = transform.Find("Go_Purchase/PayCurrency").gameObject;

        mGoPurchase = transform.Find("Go_Purchase").gameObject;
        mGoPurchaseInfo = mGoPurchase.transform.Find("Go_PurchaseInfo").gameObject;
        mGoItemInfo = mGoPurchase.transform.Find("Go_ItemInfo").gameObject;


        mImgItemIcon = UGUITool.GetChildControl<Image>(mGoItemInfo, "Img_ItemIcon/Img_ItemName");
        Img_ItemBg = UGUITool.GetChildControl<Image>(mGoItemInfo, "Img_ItemBg");
        Img_ItemIcon = UGUITool.GetChildControl<Image>(mGoItemInfo, "Img_ItemIcon");

        mTxtItemName = UGUITool.GetChildControl<Text>(mGoItemInfo, "Txt_ItemName");
        mTxtCurItemNum = UGUITool.GetChildControl<Text>(mGoItemInfo, "Txt_CurrentItemNum");
        mTxtCostDiamondNum = UGUITool.GetChildControl<Text>(goTotalCost, "Txt_CostDiamondNum");
        mImgCurrency = UGUITool.GetChildControl<Image>(mGoItemInfo, "Img_Diamond");

        mBtnReduce10 = UGUITool.GetChildControl<Button>(mGoPurchaseInfo, "Btn_Reduce10");
        mBtnReduce1 = UGUITool.GetChildControl<Button>(mGoPurchaseInfo, "Btn_Reduce1");
        mBtnAdd1 = UGUITool.GetChildControl<Button>(mGoPurchaseInfo, "Btn_Add1");
        mBtnAdd10 = UGUITool.GetChildControl<Button>(mGoPurchaseInfo, "Btn_Add10");
        mTxtBuyNum = UGUITool.GetChildControl<Text>(mGoPurchaseInfo, "Img_BuyNum/Txt_BuyNum");

        mBtnCancel = UGUITool.GetChildControl<Button>(mGoPurchase, "Btn_Cancel");
        mBtnSure = UGUITool.GetChildControl<Button>(mGoPurchase, "Btn_Confirm");

        mTxtNum = UGUITool.GetChildControl<Text>(mGoItemInfo, "Img_ItemIcon/Txt_Num");

        mImgPayCurrency = UGUITool.GetChildControl<Image>(goPayCurrency, "Img_PayCurrency");
        mTxtPayCurrencyNum = UGUITool.GetChildControl<Text>(goPayCurrency, "Txt_PayCurrencyNum");

        mTxtTodayHasBuyNum = UGUITool.GetChildControl<Text>(mGoItemInfo, "Txt_BuyNum");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open and cleared in OnPreClose, so reopening the window
        // does not stack duplicate handlers.
        mBtnReduce10.onClick.AddListener(BtnReduce10_OnClick);
        mBtnReduce1.onClick.AddListener(BtnReduce1_OnClick);
        mBtnAdd1.onClick.AddListener(BtnAdd1_OnClick);
        mBtnAdd10.onClick.AddListener(BtnAdd10_OnClick);
        mBtnCancel.onClick.AddListener(BtnCancel_OnClick);
        mBtnSure.onClick.AddListener(BtnSure_OnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The as-cast gives null if the window was opened with another biz type, and the next line
        // would then throw.
        mItemPurchaseBiz = windowBiz as ItemPurchaseBiz;
        // Read before the subscriptions so that OnItemIdChange can use the good whenever mItemId
        // emits.
        mBindingGood = mItemPurchaseBiz.mBindGood;

        subscribe.Add(mItemPurchaseBiz.mBuyNum
            .Subscribe(x => { OnBuyNumChange(x); }));

        subscribe.Add(mItemPurchaseBiz.mCostCurrencyNum
            .Subscribe(x => { OnCostDiamondNumChange(x); }));

        subscribe.Add(mItemPurchaseBiz.mItemId
            .Subscribe(x => { OnItemIdChange(x); }));

        subscribe.Add(mItemPurchaseBiz.mCostCurrency
            .Subscribe(x => { OnCostCurrencyChange(x); }));

        subscribe.Add(mItemPurchaseBiz.mPayNum
            .Subscribe(x => { OnPayNumChange(x); }));

        // Both the buyable and the already bought counts feed the same handler, which reads both
        // values itself, so a change in either one refreshes the daily limit text.
        subscribe.Add(mItemPurchaseBiz.mCanBuyNum
            .Subscribe(x => { OnCanBuyNumChange(x); }));

        subscribe.Add(mItemPurchaseBiz.mHasBuyNum
            .Subscribe(x => { OnCanBuyNumChange(x); }));
    }

    protected override void OnPreClose()
    {
        // Removes the listeners added in OnAfterOpen before the base close logic runs.
        mBtnReduce10.onClick.RemoveAllListeners();
        mBtnReduce1.onClick.RemoveAllListeners();
        mBtnAdd1.onClick.RemoveAllListeners();
        mBtnAdd10.onClick.RemoveAllListeners();
        mBtnCancel.onClick.RemoveAllListeners();
        mBtnSure.onClick.RemoveAllListeners();

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 减10
    /// </summary>
    private void BtnReduce10_OnClick()
    {
        // The biz owns the count; the displayed number changes only when it publishes a new
        // mBuyNum. The other step buttons work the same way.
        mItemPurchaseBiz.OnReduce(10);
    }

    /// <summary>
    /// 减1
    /// </summary>
    private void BtnReduce1_OnClick()
    {
        mItemPurchaseBiz.OnReduce(1);
    }

    /// <summary>
    /// 加1
    /// </summary>
    private void BtnAdd1_OnClick()
    {
        mItemPurchaseBiz.OnAdd(1);
    }

    /// <summary>
    /// 加10
    /// </summary>
    private void BtnAdd10_OnClick()
    {
        mItemPurchaseBiz.OnAdd(10);
    }

    /// <summary>
    /// 取消
    /// </summary>
    private void BtnCancel_OnClick()
    {
        // Cancel only closes the window by that name; nothing is sent to the biz.
        Singleton<UIWindowController>.Instance.CloseWindow("ResourcePurchaseWin");
    }

    /// <summary>
    /// 确认
    /// </summary>
    private void BtnSure_OnClick()
    {
        // The window is closed first, then Buy runs on the biz reference this window still holds.
        Singleton<UIWindowController>.Instance.CloseWindow("ResourcePurchaseWin");
        mItemPurchaseBiz.Buy();
    }

    /// <summary>
    /// 购买数量发生变化
    /// </summary>
    /// <param name="buyNum">Buy number.</param>
    private void OnBuyNumChange(int buyNum)
    {
        mTxtBuyNum.text = buyNum.ToString();
    }

    /// <summary>
    /// 消耗钻石数量发生变化
    /// </summary>
    /// <param name="costDiamondNum">Cost diamond number.</param>
    private void OnCostDiamondNumChange(int costDiamondNum)
    {
        mTxtCostDiamondNum.text = costDiamondNum.ToString();
    }

    /// <summary>
    /// 商品Id发生变化
    /// </summary>
    /// <param name="itemId">Item id.</param>
    private void OnItemIdChange(int itemId)
    {
        // An unknown id returns early and leaves the previous icons and texts in place.
        RefUniformItem refItem = RefUniformItem.GetRefdata(itemId);
        if (refItem == null)
        {
            return;
        }

        RefIcon.SetSprite(mImgItemIcon, refItem.Icon);
        // The pay currency image is given the same icon as the item itself.
        RefIcon.SetSprite(mImgPayCurrency, refItem.Icon);
        // Quality picks the sprites by name: Quality 3 gives equipQualityBG_3 and
        // heroQualityFrame_3.
        RefIcon.SetSprite(Img_ItemBg, "equipQualityBG_"+refItem.Quality);
        RefIcon.SetSprite(Img_ItemIcon, "heroQualityFrame_" + refItem.Quality);
        mTxtItemName.text = mBindingGood.name;
        // Cost and owned count are read from the biz's current values here, besides the cost
        // subscription, so they match the item just shown.
        mTxtCostDiamondNum.text = mItemPurchaseBiz.mCostCurrencyNum.Value.ToString();
        mTxtCurItemNum.text = mItemPurchaseBiz.mCurOwnNum.Value.ToString();
        // Shows the pack size of the good; a quantity of 5 becomes x5.
        mTxtNum.text = "x" + mBindingGood.quantity;
    }

    /// <summary>
    /// 消费代币发生变化
    /// </summary>
    /// <param name="currencyId">Currency identifier.</param>
    private void OnCostCurrencyChange(int currencyId)
    {
        RefUniformItem refItem = RefUniformItem.GetRefdata(currencyId);
        RefIcon.SetSprite(mImgCurrency, refItem.Icon);
    }

    /// <summary>
    /// 支付代币数量发生变化
    /// </summary>
    /// <param name="payNum">Pay number.</param>
    private void OnPayNumChange(int payNum)
    {
        mTxtPayCurrencyNum.text = payNum.ToString();
    }

    /// <summary>
    /// Ons the can buy number change.
    /// </summary>
    /// <param name="changedCount">Number.</param>
    private void OnCanBuyNumChange(int changedCount)
    {
        // The argument is ignored because the text needs both values. For example, 2 bought and 3
        // still buyable give a daily maximum of 5, and 2 and 5 are formatted into the
        // GoodBuyTimesInfo language string.
        var hasbuyNum = mItemPurchaseBiz.mHasBuyNum.Value;
        var maxBuyNum = mItemPurchaseBiz.mCanBuyNum.Value + hasbuyNum;
        mTxtTodayHasBuyNum.text = string.Format(RefLanguage.GetLanguage("GoodBuyTimesInfo").Content, hasbuyNum, maxBuyNum);
    }
}
