/*
 * Drives a dialog that picks a quantity to exchange and prices it against the guild fund, with the
 * chosen quantity held on the GuildBaseInfoBiz rather than in the window. AddSubscribe takes the
 * biz and fills the slider range, labels and price; OnAfterOpen then wires the buttons and slider,
 * and each of them only asks the biz to change its selected number. The biz raises
 * SelectNumChangeEvent, and OnSelectedNumChange copies the number back onto the slider, label and
 * total price, so the biz stays the one source of the count. Confirming runs three local checks in
 * turn before the exchange request is sent, and a successful reply closes the window.
 */
using UnityEngine;

using UnityEngine.UI;



public class GuildItemExchangeWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtOwnCount;
    private Text txtTotalPrice;
    private GameObject goSelectNum;
    private Text txtMinNum;
    private Text txtMaxNum;
    private Text txtSelectNum;
    private Text txtLimitNum;

    private Slider sldNum;
    private Button btnAdd;
    private Button btnReduce;
    private Button btnExchagne;
    /// <summary>
    /// Set in AddSubscribe with an 'as' cast, so it is null if the window was opened with another
    /// biz type, and every handler below dereferences it.
    /// </summary>
    private GuildBaseInfoBiz biz;

    #region 系统函数

    /// <summary>
    /// 初始化窗体
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtOwnCount = UnityEngineExtends.GetChildControl<Text>(gameObject, "Go_Content/Go_ItemInfo/Go_Num/Txt_Num");
        txtTotalPrice = UnityEngineExtends.GetChildControl<Text>(gameObject, "Go_Content/Go_SalePrice/Go_Total/Txt_Num");

        goSelectNum = transform.Find("Go_Content/Go_SaleNum").gameObject;
        txtMinNum = UnityEngineExtends.GetChildControl<Text>(gameObject, "Go_Content/Go_SaleNum/Go_Num/Btn_Minus/Txt_Num");
        txtMaxNum = UnityEngineExtends.GetChildControl<Text>(gameObject, "Go_Content/Go_SaleNum/Go_Num/Btn_Add/Txt_Num");
        txtSelectNum = UnityEngineExtends.GetChildControl<Text>(gameObject, "Go_Content/Go_SaleNum/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
        sldNum = UnityEngineExtends.GetChildControl<Slider>(gameObject, "Go_Content/Go_SaleNum/Go_Num/Pgb_Num");

        txtLimitNum = UnityEngineExtends.GetChildControl<Text>(gameObject, "Go_Content/Go_SaleNum/Go_Limit/Txt_Num");
        btnAdd = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Content/Go_SaleNum/Go_Num/Btn_Add");
        btnReduce = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Content/Go_SaleNum/Go_Num/Btn_Minus");

        btnExchagne = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Content/Btn_Sale");
    }

    /// <summary>
    /// 窗口预处理
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Must be assigned before IntWindowInfo, which reads the count, maximum, fund and price
        // from it.
        biz = windowBiz as GuildBaseInfoBiz;
        IntWindowInfo();
    }
    /// <summary>
    /// 窗口打开后的处理
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnAdd.onClick.AddListener(BtnAdd_OnClick);
        btnReduce.onClick.AddListener(BtnReduce_OnClick);
        btnExchagne.onClick.AddListener(BtnPurchase_OnClick);
        sldNum.onValueChanged.AddListener(SliderSelectNum_OnValueChange);
        // Each listener added here is removed in OnPreClose, so reopening the window does not
        // stack duplicate handlers.
        biz.SelectNumChangeEvent += OnSelectedNumChange;
    }

    /// <summary>
    /// 关闭窗口前的处理
    /// </summary>
    protected override void OnPreClose()
    {
        btnAdd.onClick.RemoveAllListeners();
        btnReduce.onClick.RemoveAllListeners();
        btnExchagne.onClick.RemoveAllListeners();
        sldNum.onValueChanged.RemoveAllListeners();
        biz.SelectNumChangeEvent -= OnSelectedNumChange;

        base.OnPreClose();
    }

    /// <summary>
    /// 窗口关闭后的处理
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #endregion


    #region 逻辑事件和相关函数

    private void SliderSelectNum_OnValueChange(float _value)
    {
        // Slider values are floats even with wholeNumbers on, so they are rounded to the nearest
        // int, e.g. 2.6 becomes 3. The display is not touched here; it changes only through
        // SelectNumChangeEvent.
        int selectValue = Mathf.RoundToInt(_value);
        biz.SelectExchangeNum(selectValue);
    }

    private void BtnAdd_OnClick()
    {
        // No bound is checked here; the requested value goes straight to SelectExchangeNum, as
        // with the minus button.
        biz.SelectExchangeNum(biz.selectedNum + 1);
    }

    private void BtnReduce_OnClick()
    {
        biz.SelectExchangeNum(biz.selectedNum - 1);
    }

    private void BtnPurchase_OnClick()
    {
        // The checks run in a fixed order and only the first failing one shows its tip: full bag,
        // then guild fund below the total price, then a current maximum of zero. Only when all
        // three pass is the request sent.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
        }
        else
        {
            if (biz.GuildFund < biz.CalculateTotalPrice())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillBadgeExchangelack"));
            }
            else
            {
                if(biz.curmaxExchangeNum == 0)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillBadgeExchangelack2"));
                }
                else
                {
                    biz.GuildSkillMedalExchange(ExchangeCallBack);
                }
            }
        }
    }

    private void OnSelectedNumChange()
    {
        // When the change came from a button, this assignment moves the slider and fires its
        // onValueChanged, which hands the same number back to SelectExchangeNum.
        sldNum.value = biz.selectedNum;
        txtSelectNum.text = biz.selectedNum.ToString();
        int price_anount = biz.CalculateTotalPrice();
        txtTotalPrice.text = price_anount.ToString();
        // The total turns red when it exceeds the fund, e.g. fund 100 and price 120, and stays
        // white otherwise; equal values stay white, matching the fund check in
        // BtnPurchase_OnClick.
        txtTotalPrice.color = biz.GuildFund < price_anount ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    private void IntWindowInfo()
    {
        txtOwnCount.text = biz.SkillMedal.ToString();

        // Whole numbers keep the slider on integer steps from 0 up to the biz's current maximum; a
        // maximum of 0 leaves only the value 0.
        sldNum.wholeNumbers = true;
        sldNum.minValue = 0f;
        sldNum.maxValue = biz.curmaxExchangeNum;
        sldNum.value = biz.selectedNum;
        txtSelectNum.text = biz.selectedNum.ToString();
        int price_amount = biz.CalculateTotalPrice();
        txtTotalPrice.text = price_amount.ToString();
        txtTotalPrice.color = biz.GuildFund < price_amount ? Constant.CatColorRed : Constant.CatColorWhite;

        txtLimitNum.text = biz.curmaxExchangeNum.ToString();
    }


    private void ExchangeCallBack(bool _ok)
    {
        if (_ok)
        {
            // The tip uses selectedNum as it stands when the reply arrives; a failed reply shows
            // nothing and leaves the window open.
            GameMessage.TipsMessage(GameMessage.GetLang("GuildSkillBadgeExchangeOk", biz.selectedNum));

            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
        }
    }

    public bool OnEscapeClick()
    {
        // Closes only from the Opened state and returns false otherwise, so the press is reported
        // as not handled.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            return true;
        }
        else return false;
    }

    #endregion
}
