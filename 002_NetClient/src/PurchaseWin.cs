/*
 * A confirmation window for buying one good held by an ItemPurchaseBiz. OnInitGUI looks up the
 * texts and buttons under Go_Buy once. AddSubscribe takes the biz from windowBiz and fills the
 * price and purchase-count labels. Button listeners exist only between OnAfterOpen and
 * OnAfterClose. Confirm refuses the purchase if the currency the item grants is already full or
 * the player cannot afford the cost; otherwise it calls Buy and closes. Cancel and Escape close
 * the window by the name "PurchaseWin".
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseWin : UIBaseWindow, IEscapeClickHandler
{
    private Text mTxtBuy;
    private Text mTxt_Num;
    private Button mBtnCancel;
    private Button mBtnOk;

    /// <summary>
    /// Set in AddSubscribe with an as-cast, so windowBiz must be an ItemPurchaseBiz; otherwise this
    /// stays null and ShowWnd fails on its first access.
    /// </summary>
    private ItemPurchaseBiz mItemPurchaseBiz;

    #region 系统函数
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject goBuy = base.transform.Find("Go_Buy").gameObject;
        mTxtBuy = goBuy.GetChildControl<Text>("Txt_Buy");
        mTxt_Num = goBuy.GetChildControl<Text>("Go_Limit/Txt_Num");
        mBtnCancel = goBuy.GetChildControl<Button>("Btn_Cancel");
        mBtnOk = goBuy.GetChildControl<Button>("Btn_Confirm");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open and cleared with RemoveAllListeners on close, so
        // reopening the window does not stack duplicate handlers.
        mBtnCancel.onClick.AddListener(BtnCancel_OnClick);
        mBtnOk.onClick.AddListener(BtnOk_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        mBtnCancel.onClick.RemoveAllListeners();
        mBtnOk.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        mItemPurchaseBiz = windowBiz as ItemPurchaseBiz;
        ShowWnd();
    }
    #endregion

    public bool OnEscapeClick()
    {
        // Escape counts as handled only while the window is Opened; in any other state it returns
        // false.
        if (windowState == WindowState.Opened)
        {
            BtnCancel_OnClick();
            return true;
        }
        return false;
    }

    #region 方法
    private void ShowWnd()
    {
        Good good = mItemPurchaseBiz.mBindGood;
        RefUniformItem itemAckItem = RefUniformItem.GetRefdata(good.itemId);
        // The cost is read for a quantity of 1, and gainValue comes from the reference item bound
        // to the good's itemId.
        mTxtBuy.text = string.Format(GameMessage.GetLang("AsyncVigorPurchase"), good.GetCostCurrencyNum(1), itemAckItem.gainValue);
        // For example, buyTimes 2 and totalTimes 5 give "2/5".
        mTxt_Num.text = string.Format("{0}/{1}", good.buyTimes, good.totalTimes);
    }


    #endregion

    #region 事件
    void BtnCancel_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("PurchaseWin");
    }

    void BtnOk_OnClick()
    {
        // The good's item is a pack whose gainId names the item actually granted, and that item's
        // type decides which capacity check runs.
        RefUniformItem itemAckItem = RefUniformItem.GetRefdata(mItemPurchaseBiz.mBindGood.itemId);
        RefUniformItem itemGetItem = RefUniformItem.GetRefdata(itemAckItem.gainId);
        // For Vigour, Energy or Petroleum, adding one more must be allowed; otherwise a tip is
        // shown and nothing is charged or bought.
        if (itemGetItem.ItemType == ItemType.Vigour && !Singleton<CurrencyMgr>.Instance.Editor.VigorCanAdd(1, false))
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("VigorFull").Content, 200, 1f);
            return;
        }
        if (itemGetItem.ItemType == ItemType.Energy && !Singleton<CurrencyMgr>.Instance.Editor.EnergyCanAdd(1, false))
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyFull").Content, 200, 1f);
            return;
        }
        if (itemGetItem.ItemType == ItemType.Petroleum && !Singleton<CurrencyMgr>.Instance.Editor.PetroleumCanAdd(1, false))
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("PetroleumFullTip").Content, 200, 1f);
            return;
        }
        // If the player cannot afford the cost, the shortage goes to ItemManager and the window
        // stays open.
        if (mItemPurchaseBiz.mBindGood.GetCurrencyOwn() < mItemPurchaseBiz.mCostCurrencyNum.Value)
        {
            Singleton<ItemManager>.Instance.ProcessItemLack(1);
            return;
        }
        // The window closes only after Buy, and only on this path; every failed check above leaves
        // it open.
        mItemPurchaseBiz.Buy();
        Singleton<UIWindowController>.Instance.CloseWindow("PurchaseWin");
    }
    #endregion
}
