/*
 * Drives the mystery shop window. It caches its UI widgets once, binds reactive values from a
 * GeneralShopBiz to the diamond, magic spar, refresh-count and countdown labels, and fills a fixed
 * pool of shop item slots from the biz's current good list. AddSubscribe must run before the other
 * handlers, because mGeneralShopBiz is only taken from windowBiz there. A refresh click either
 * spends a refresh brand or, after a VIP-limit check and a currency check, asks the biz for a paid
 * refresh. A successful callback redraws the slots, and Update counts the next refresh time down
 * once per second.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuildingMysteryShopWin : UIBaseWindow
{
    //元宝银币信息
    GameObject goDiamond;
    GameObject goMagicSpar;
    Button btnAddDiamond;
    Text txtDiamondNum;
    Text txtMagicSpar;
    GameObject goRefresh;
    Text txtTimeNum;
    Text txtRefreshTime;
    Button btnRefresh;
    GameObject goGoodItemRoot;

    ScrollRect mScrollRect;
    GameObject mGoRefreshCostGem;
    Text mTxtRefreshCostNum;

    GeneralShopBiz mGeneralShopBiz;

    GameObject goRefreshCostBranch;
    Text txtRefreshCost;

    GameObject goToolTip;
    Text txtCountDownDiamondRefresh;
    int txtCountDown = 0;

    /// <summary>
    /// Slot pool found once in OnInitGUI. Its length caps how many goods can ever be shown.
    /// </summary>
    GeneralShopItem[] shopItemList;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        var resourceBar = this.transform.Find("Go_ResourceBar").gameObject;
        goDiamond = resourceBar.transform.Find("Diamond").gameObject;
        goMagicSpar = resourceBar.transform.Find("MagicSpar").gameObject;
        txtMagicSpar = UGUITool.GetChildControl<Text>(goMagicSpar.gameObject, "Txt_Num");
        btnAddDiamond = UGUITool.GetChildControl<Button>(resourceBar, "Diamond/Img_Bg");
        txtDiamondNum = UGUITool.GetChildControl<Text>(resourceBar, "Diamond/Txt_Num");

        goRefresh = transform.Find("Go_Refresh").gameObject;
        txtRefreshTime = UGUITool.GetChildControl<Text>(goRefresh, "Txt_Refreshtime");
        txtTimeNum = UGUITool.GetChildControl<Text>(goRefresh, "Go_CountDown/Img_Bg/Txt_TimeNum");
        btnRefresh = UGUITool.GetChildControl<Button>(goRefresh, "BtnRefresh");
        mGoRefreshCostGem = goRefresh.transform.Find("Go_CostGem").gameObject;
        mTxtRefreshCostNum = UGUITool.GetChildControl<Text>(mGoRefreshCostGem, "Txt_");


        goGoodItemRoot = this.transform.Find("Go_ShopItem/Go_ScrollRect/Go_ShopList").gameObject;
        mScrollRect = UGUITool.GetChildControl<ScrollRect>(this.gameObject, "Go_ShopItem/Go_ScrollRect");

        goRefreshCostBranch = transform.Find("Go_Refresh/Go_CostRefreshItem").gameObject;
        txtRefreshCost =UGUITool.GetChildControl<Text>(goRefreshCostBranch, "Txt_Num");
        goToolTip = transform.Find("Go_Refresh/Go_CostGem/Go_Tooltip").gameObject;
        txtCountDownDiamondRefresh = UGUITool.GetChildControl<Text>(goToolTip, "Txt_StaticBuyTime/Txt_TimeCountDown");

        // With a zero delay, pressing the gem price shows the tooltip with the paid refreshes
        // left, and releasing hides it again.
        UGUITool.AddMissingComponent<ImageAction>(mGoRefreshCostGem).SetPressEvent(
           0.0f,
            Go_RefreshItemByGemPointDown,
            Go_RefreshItemByGemPointUp
           );

        // Passing true also collects inactive slots, so slots hidden by OnGoodListChange are still
        // found and reused on later refills.
        shopItemList = mScrollRect.transform.Find("Go_ShopList").GetComponentsInChildren<GeneralShopItem>(true);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The tooltip is otherwise only hidden on pointer-up, so it is reset here in case the
        // window was closed during a press.
        goToolTip.SetActive(false);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on each open and all removed in OnPreClose, so reopening the window
        // does not stack duplicate click handlers.
        btnRefresh.onClick.AddListener(BtnRefresh_OnClick);
        btnAddDiamond.onClick.AddListener(BtnAddDiamond_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnRefresh.onClick.RemoveAllListeners();
        btnAddDiamond.onClick.RemoveAllListeners();
        mScrollRect.onValueChanged.RemoveAllListeners();
    }
    protected override void OnAfterClose()
    {
        // mGeneralShopBiz is only assigned in AddSubscribe, so that must have run before the
        // window closes.
        mGeneralShopBiz.RemoveSubscribe();
        base.OnAfterClose();
    }


    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The as cast gives null when windowBiz is another type, and the Subscribe calls below
        // would then throw.
        mGeneralShopBiz = windowBiz as GeneralShopBiz;

        subscribe.Add(mGeneralShopBiz.mDiamondNum.Subscribe(x =>
        {
            OnDiamondNumChange(x);
        }));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.MagicSpar.Subscribe(x =>
        {
            OnMagicSparChange(x);
        }));        

        // The used refresh count comes from GetRefreshData and the countdown from
        // GetRefreshLeftTime. Each feeds its own label handler.
        ShopRefreshData nData = mGeneralShopBiz.GetRefreshData(ShopType.MysteryShop);
        subscribe.Add(nData.mRefreshTimes.Subscribe(x =>
        {
            OnMysteryShopRefreshTimeChange(x);
        }));

        ShopRefreshData nData1 = mGeneralShopBiz.GetRefreshLeftTime(ShopType.MysteryShop);
        subscribe.Add(nData1.mNextRefreshLeftTime.Subscribe(x =>
           {
               OnMysteryShopRefreshLeftTimeChange(x);
           }));
        // Draws the first state from the current biz values once all subscriptions are in place.
        InitWindowInfo();
    }

    void InitWindowInfo()
    { 
        goDiamond.SetActive(true);
        goMagicSpar.SetActive(true);
        goRefresh.SetActive(true);

        // A held refresh brand makes the next refresh free, so the gem price is hidden. With no
        // brand the price shows only when above zero: cost 50 with 30 owned is drawn red, and with
        // 60 owned it is white. At zero or below, the gem object keeps its previous state.
        if (mGeneralShopBiz.refreshBrandNum > 0)
        {
            mGoRefreshCostGem.SetActive(false);
        }
        else
        {
            int costDiamondNum = mGeneralShopBiz.GetRefreshCost();
            if (costDiamondNum > 0)
            {
                mGoRefreshCostGem.SetActive(true);
                mTxtRefreshCostNum.text = costDiamondNum.ToString();
                if (mGeneralShopBiz.GetOwnCurency() < costDiamondNum)
                {
                    mTxtRefreshCostNum.color = Color.red;
                }
                else
                {
                    mTxtRefreshCostNum.color = Color.white;
                }
            }
        }

        OnGoodListChange(mGeneralShopBiz.mCurShowGoodList.Value);

    }

    /// <summary>
    /// Fills the slots in order. With 8 slots and 5 goods, slots 0-4 are shown and initialised and
    /// slots 5-7 are hidden; goods beyond the slot count are not shown. A null list leaves every
    /// slot untouched.
    /// </summary>
    private void OnGoodListChange(List<Good> goodList)
    {
        if (goodList == null)
        {
            return;
        }

        for (int i = 0; i < shopItemList.Length; ++i)
        {    
            if (i < goodList.Count)
            {
                shopItemList[i].gameObject.SetActiveEx(true);
                shopItemList[i].InitCtrl(goodList[i], mGeneralShopBiz);
            }
            else
            {
                shopItemList[i].gameObject.SetActiveEx(false);
            }
         }
        // Scrolls back to the left edge after every refill.
        mScrollRect.horizontalNormalizedPosition = 0;   
    }

    /// <summary>
    /// Repeats the price display of InitWindowInfo each time the mystery shop's used refresh count
    /// changes.
    /// </summary>
    void OnMysteryShopRefreshTimeChange(int times)
    {
        if (mGeneralShopBiz.refreshBrandNum > 0)
        {
            mGoRefreshCostGem.SetActive(false);
        }
        else
        {
            int costDiamondNum = mGeneralShopBiz.GetRefreshCost();
            if (costDiamondNum > 0)
            {
                mGoRefreshCostGem.SetActive(true);
                mTxtRefreshCostNum.text = costDiamondNum.ToString();
                if (mGeneralShopBiz.GetOwnCurency() < costDiamondNum)
                {
                    mTxtRefreshCostNum.color = Color.red;
                }
                else
                {
                    mTxtRefreshCostNum.color = Color.white;
                }
            }
        }

        // The tooltip shows how many paid refreshes are left: a VIP level allowing 10, with 3
        // used, reads 7.
        txtCountDownDiamondRefresh.text = (RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value).mysteryStoreTimes - times).ToString();
    }

    /// <summary>
    /// Recolours the price only when RefShop marks the current shop type as refreshable. The gem
    /// object's visibility is not changed here.
    /// </summary>
    void OnDiamondNumChange(int diamondNum)
    {
        txtDiamondNum.text = diamondNum.ToString();

        RefShop refData = RefShop.GetRefData((int)mGeneralShopBiz.mCurShopType.Value);
        if (refData.refreshable)
        {
            int costDiamondNum = mGeneralShopBiz.GetRefreshCost();
            if (costDiamondNum > 0)
            {
                if (mGeneralShopBiz.GetOwnCurency() < costDiamondNum)
                {
                    mTxtRefreshCostNum.text = costDiamondNum.ToString();
                    mTxtRefreshCostNum.color = Color.red;
                }
                else
                {
                    mTxtRefreshCostNum.text = costDiamondNum.ToString();
                    mTxtRefreshCostNum.color = Color.white;
                }
            }
        }

    }

    void OnMagicSparChange(int _value)
    {
        txtMagicSpar.text = _value.ToString();
    }

    void Go_RefreshItemByGemPointUp()
    {
        goToolTip.SetActive(false);
    }
    void Go_RefreshItemByGemPointDown()
    {
        goToolTip.SetActive(true);
    }

    void BtnRefresh_OnClick()
    {
        // A refresh brand is spent first, and it skips both the VIP limit check and the currency
        // check below.
        if (mGeneralShopBiz.refreshBrandNum > 0)
        {
            mGeneralShopBiz.RefreshByRefreshBrand(RefreshByRefreshBrandCallBack);
            return;
        }

        //判断vip 等级 次数是否已到上限
        ShopRefreshData mData = mGeneralShopBiz.GetRefreshData(ShopType.MysteryShop);
        // Remaining is the VIP allowance minus the used count. With 5 allowed and 5 used it is 0,
        // so the failure tip is shown and no request is sent.
        if(RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value).mysteryStoreTimes - mData.mRefreshTimes.Value <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ShopRefreshFail"), 200, 1);
            return;
        }

        // If the owned currency is below the current price, the tip keyed CoomingSoon is shown and
        // nothing is sent.
        if (mGeneralShopBiz.GetOwnCurency() < mGeneralShopBiz.GetRefreshCost())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"), 200, 1);
            return;
        }     
        mGeneralShopBiz.Refresh(RefreshShopCallBack);
    }

    private void RefreshByRefreshBrandCallBack(bool _isOK)
    {
        if (_isOK)
        {
            // After a brand is spent, the brand count group stays visible while brands remain. At
            // zero the display swaps back to the gem price.
            if (mGeneralShopBiz.refreshBrandNum > 0)
            {
                goRefreshCostBranch.SetActive(true);
                mGoRefreshCostGem.SetActive(false);
                txtRefreshCost.text = mGeneralShopBiz.refreshBrandNum.ToString();
            }
            else
            {
                goRefreshCostBranch.SetActive(false);
                mGoRefreshCostGem.SetActive(true);
            }
            OnGoodListChange(mGeneralShopBiz.mCurShowGoodList.Value);
        }
    }

    float timer = 0;
    /// <summary>
    /// Time accumulates across frames. Once it passes one second the countdown drops by 1 and the
    /// timer resets to 0, discarding the overshoot, so 1.02 s counts as a single tick.
    /// </summary>
    protected override void Update()
    {
        timer += Time.deltaTime;
        if (timer > 1f)
        {
            // The timer is not reset on these early returns, so the check repeats every frame
            // until the biz and its data exist.
            if (mGeneralShopBiz == null)
            {
                CatDebugger.Log("mGeneralShopBiz is null");
                return;
            }
            ShopRefreshData uData = mGeneralShopBiz.GetRefreshData(ShopType.MysteryShop);
            if (uData == null)
            {
                CatDebugger.Log("refreshData is null");
                return;
            }
            uData.mNextRefreshLeftTime.Value -= 1;
            // Clamped so the countdown never goes below zero.
            if (uData.mNextRefreshLeftTime.Value < 0)
            {
                uData.mNextRefreshLeftTime.Value = 0;
            }

            timer = 0;
        }
    }
    /// <summary>
    /// The add-diamond button only shows the CoomingSoon tip.
    /// </summary>
    void BtnAddDiamond_OnClick()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"), 200, 1);
    }

    void OnMysteryShopRefreshLeftTimeChange(int leftTime)
    {
        // leftTime counts seconds, since Update lowers it by 1 per elapsed second, and it is shown
        // here as hours, minutes and seconds.
        txtTimeNum.text = TimeUtil.ConvertSecondsToFormatStringHMS(leftTime);
    }

    /// <summary>
    /// A failed paid refresh leaves the slots as they were.
    /// </summary>
    private void RefreshShopCallBack(bool _ok)
    {
        if (_ok)
        {        
            OnGoodListChange(mGeneralShopBiz.mCurShowGoodList.Value);        
        }   
    }
}
