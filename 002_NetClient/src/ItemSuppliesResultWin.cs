/*
 * Shows the rewards of a supply draw and lets the player confirm or draw again, with a cost line
 * that reflects free draws, discounts and diamond balance. AddSubscribe picks up the window's biz
 * and subscribes to the diamond count. Each diamond change redraws the cost through RefreshCost,
 * which asks the biz for free-draw counts, the single-draw discount and the redraw cost. Drawing
 * again first checks the biz, then closes this window and sends the redraw request.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;
/// <summary>
/// 显示战利品
/// </summary>
public class ItemSuppliesResultWin : AwardReceiveWin
{
    private Button btnEnsure;
    private Button btnReluckdraw;
    private Text txtDiamond;
    private GameObject goDiscount;
    private Text txtDiscount;
    private GameObject goDiscountPrice;
    private Text txtPriceFake;
    private GameObject goFree;
    private Text txtFreeTimes;
    private ItemSuppliesResultBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnEnsure = gameObject.GetChildControl<Button>("Btn_Confirm");
        btnReluckdraw = gameObject.GetChildControl<Button>("Btn_Again");
        txtDiamond = gameObject.GetChildControl<Text>("Go_Consume/Txt_Num");
        goDiscount = transform.Find("Go_Discount").gameObject;
        txtDiscount = this.GetChildControl<Text>("Go_Discount/Txt_Num");
        goDiscountPrice = transform.Find("Go_DiscountPrice").gameObject;
        txtPriceFake = this.GetChildControl<Text>("Go_DiscountPrice/Go_OriginalPirce/Txt_Num");
        goFree = transform.Find("Go_Free").gameObject;
        txtFreeTimes = this.GetChildControl<Text>("Go_Free/Txt_Num");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The inherited continue prompt is hidden, so this window closes only through its own
        // buttons.
        txtContinue.gameObject.SetActive(false);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz is assigned before the diamond subscription because the handler, through
        // RefreshCost, reads biz.
        biz = windowBiz as ItemSuppliesResultBiz;
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondChange(x)));
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEnsure.onClick.AddListener(Btnclose_OnClick);
        btnReluckdraw.onClick.AddListener(BtnReluckdraw_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Ignored while the inherited canClick flag is false.
    /// </summary>
    private void Btnclose_OnClick()
    {
        if (canClick)
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    /// <summary>
    /// The window closes, with false as the second argument, only after TestReluckdraw passes. The
    /// request is sent after the close, so a failed test leaves the window open and sends nothing.
    /// </summary>
    private void BtnReluckdraw_OnClick()
    {
        if (!canClick)
            return;
        int failureCode = 0;
        if (biz.TestReluckdraw(out failureCode))
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, false);
            biz.RequestReLuckdraw(ReluckdrawCallBack);
        }
    }

    private void ReluckdrawCallBack(bool _ok)
    {
        if (!_ok)
            return;
    }

    /// <summary>
    /// The pushed value is ignored; RefreshCost reads the balance again from the currency data.
    /// </summary>
    private void OnDiamondChange(int _diamond)
    {
        RefreshCost();
    }

    private void RefreshCost()
    {
        int diamondCount = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        RefLuckDraw refData = RefLuckDraw.GetRefData((int)biz.type);
        // Only a single draw (times == 1) can use free chances or a discount. Any other count
        // always shows the plain cost.
        if (biz.times == 1)
        {
            int accumulativeTimes = biz.GetLuckDrawAccumulativeTimes(biz.type);
            int totalLuckdrawTimes = biz.GetLuckDrawFreeTotalTimes(biz.type);
            // A free chance remains while the used count is below the total. For example, 2 used
            // of 5 shows "2/5" in the free panel.
            bool ableToUseFreeChance = accumulativeTimes < totalLuckdrawTimes;
            float discount = biz.GetLuckDrawOnceDiscount(biz.type);
            // The discount shows only when no free chance is left and the factor is below 1.
            bool discountOpen = !ableToUseFreeChance && discount < 1.0f;
            int itemNum = refData.itemNum;
            int cost = biz.CalculateReluckdrawCost();
            goFree.SetActive(ableToUseFreeChance);
            goDiscount.SetActive(discountOpen);
            goDiscountPrice.SetActive(discountOpen);
            if (ableToUseFreeChance)
            {
                txtFreeTimes.text = StringUtil.StringBuild(accumulativeTimes, "/", totalLuckdrawTimes);
            }
            else if (discountOpen)
            {
                // The factor is shown as a rounded percentage. For example, 0.8 gives "80%", with
                // the undiscounted itemNum shown as the original price.
                txtDiscount.text = StringUtil.StringBuild(Mathf.RoundToInt(discount * 100), "%");
                txtPriceFake.text = itemNum.ToString();
                txtDiamond.text = cost.ToString();
                // The cost turns red when the balance is below it. For example, 50 diamonds
                // against a cost of 60 gives red.
                txtDiamond.color = diamondCount < cost ? Constant.CatColorRed : Constant.CatColorWhite;
            }
            else
            {
                txtDiamond.text = cost.ToString();
                txtDiamond.color = diamondCount < cost ? Constant.CatColorRed : Constant.CatColorWhite;
            }
        }
        else
        {
            goFree.SetActive(false);
            goDiscount.SetActive(false);
            goDiscountPrice.SetActive(false);
            int cost = biz.CalculateReluckdrawCost();
            txtDiamond.text = cost.ToString();
            txtDiamond.color = diamondCount < cost ? Constant.CatColorRed : Constant.CatColorWhite;
        }
    }
}
