/*
 * Drives a total-score upgrade window with six reusable property rows showing current and next
 * values, plus a cost panel showing the required score and currency. The biz attached in
 * AddSubscribe supplies all data and triggers the first fill of title, description, requirement
 * and rows. Clicking upgrade disables the button and asks the biz to upgrade; the callback
 * re-enables it and, on success, refreshes the rows and requirement. Each requirement refresh
 * first disposes the previous currency subscriptions, and closing clears button listeners and
 * stops every row's effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UGCTotalScoreUpgradeWin : UIBaseWindow
{
    /// <summary>
    /// Fixed number of row slots bound at init; rows beyond the biz's property count are hidden,
    /// not destroyed.
    /// </summary>
    private const int PROPERTY_MAX_COUNT = 6;

    #region UI变量

    private Text txtTitle;//标题
    private PropertyUpPanel[] propertyArray;//属性
    private Text txtDescription;//描述

    private Text txtIntegrationNeedDesc;//所需副本ugc总积分
    private Text txtIntergrationNeedCount;//需求cp
    private Image imgCurrencyNeedIcon;//需求货币Icon
    private Text txtCurrencyNeedCount;//需求货币数量
    private Button btnUpgrade;//升级按钮

    #endregion

    private UGCTotalScoreUpgradeBiz biz;

    #region 属性规定

    /// <summary>
    /// Wraps one property row; the special flag remembers the last highlight state so the effect
    /// plays only on a highlighted-to-plain change.
    /// </summary>
    private class PropertyUpPanel
    {
        private GameObject parent;
        private Image imgBg;
        private Text txtTitle;
        private Text txtValueNow;
        private Text txtValueNext;
        private bool special;

        public void SetActive(bool _value)
        {
            parent.SetActive(_value);
        }

        public void SetBgActive(bool _value)
        {
            imgBg.gameObject.SetActive(_value);
            // Calling SetBgActive(true) and then SetBgActive(false) plays the effect once, while
            // two false calls in a row play nothing.
            if (special && _value == false)
            {
                //开关特效
                Singleton<SFXPlay>.Instance.PlayUIEffect(parent, "E_UI_Train_1", 2.0f, false, WindowType.Modal, 0);
            }
            special = _value;
        }

        ///<summary>
        ///设置父物体
        ///</summary>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgBg = UGUITool.GetChildControl<Image>(_parent, "Img_Selected");
            txtTitle = UGUITool.GetChildControl<Text>(_parent, "Txt_Attibute");
            txtValueNow = UGUITool.GetChildControl<Text>(_parent, "Txt_Now");
            txtValueNext = UGUITool.GetChildControl<Text>(_parent, "Txt_Next");
        }
        ///<summary>
        ///设置数据
        ///</summary>
        public void SetValue(UGCTotalScoreUpgradeBiz.PromoteProperty _promoteProperty)
        {
            txtTitle.text = GameMessage.GetLang(_promoteProperty.Type.ToString());
            
            // int.MaxValue marks a capped value, which is shown as the localized Max text instead
            // of a number.
            if (_promoteProperty.ValueNow == int.MaxValue)
            {
                txtValueNow.text = GameMessage.GetLang("Max");
            }
            else if (_promoteProperty.isPercentage)
            {
                // Percent values are stored as fractions, so 0.125 becomes 12.5 and is shown as
                // 12.5%.
                txtValueNow.text = StringUtil.StringBuild(
                    (_promoteProperty.ValueNow * 100).ToString("F1"), "%");
            }
            else
            {
                txtValueNow.text = _promoteProperty.ValueNow.ToString();
            }
            if (_promoteProperty.ValueNext == int.MaxValue)
            {
                txtValueNext.text = GameMessage.GetLang("Max");
            }
            else if (_promoteProperty.isPercentage)
            {
                txtValueNext.text = StringUtil.StringBuild(           
                    (_promoteProperty.ValueNext * 100).ToString("F1"), "%");
            }
            else
            {
                txtValueNext.text = _promoteProperty.ValueNext.ToString();
            }

            // The next value is tinted green whatever it contains.
            txtValueNext.color = Constant.CatColorGreen;
        }
        ///<summary>
        ///窗口关闭时停止特效
        ///</summary>
        public void DisposeOnWinClose()
        {
            Singleton<SFXPlay>.Instance.Stop(parent, "E_UI_Train_1");
        }
    }

    #endregion

    #region 界面流程
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Go_Title/Txt_Title");
        propertyArray = new PropertyUpPanel[PROPERTY_MAX_COUNT];
        for (int i = 0; i < PROPERTY_MAX_COUNT; i++)
        {
            propertyArray[i] = new PropertyUpPanel();
            // Rows are found under Go_BounsList by a path built from the Go_Attribute prefix and
            // index i, for i from 0 to 5.
            propertyArray[i].BindController(gameObject.transform.Find(
                StringUtil.StringBuild("Go_Bonus/Go_BounsList/Go_Attribute", i)).gameObject);
        }
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Txt_Tip");

        txtIntegrationNeedDesc = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Go_Cost/Go_GradeRequired/Txt_Text");
        txtIntergrationNeedCount = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Go_Cost/Go_GradeRequired/Txt_Num");
        imgCurrencyNeedIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Bonus/Go_Cost/Go_Cost/Img_Coin");
        txtCurrencyNeedCount = UGUITool.GetChildControl<Text>(gameObject, "Go_Bonus/Go_Cost/Go_Cost/Txt_Num");
        btnUpgrade = UGUITool.GetChildControl<Button>(gameObject, "Go_Bonus/Go_Cost/Btn_Promote");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // The listener is added on each open and removed by RemoveAllListeners on close, leaving
        // one handler per open.
        btnUpgrade.onClick.AddListener(BtnUpgrade_OnClick);
    }
    

    protected override void OnPreClose()
    {

        btnUpgrade.onClick.RemoveAllListeners();

        for (int i = 0; i < propertyArray.Length; i++)
        {
            propertyArray[i].DisposeOnWinClose();
        }

        base.OnPreClose();
    }
    
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = (UGCTotalScoreUpgradeBiz)windowBiz;
        InitWindowInfo();
    }
    #endregion
    #region BtnClick

    private void BtnUpgrade_OnClick()
    {
        // The button stays disabled until the biz calls back, so further clicks are ignored while
        // the request is pending.
        btnUpgrade.interactable = false;
        biz.RequestUpgrade(UpgradeCallBack);
    }

    #endregion

    #region 界面初始化

    private void UpgradeCallBack(bool _isSuccess)
    {
        // The button is re-enabled on any result; on success, RefreshRequirement disables it again
        // if the max level has been reached.
        btnUpgrade.interactable = true;
        if(_isSuccess)
        {
            RefreshPropertyAward();
            RefreshRequirement(biz.JudgeIsMaxLevel(-1));
        }
    }
    private void InitWindowInfo()
    {
        txtTitle.text = biz.Title;

        txtDescription.text = biz.Description;
        txtIntegrationNeedDesc.text = biz.ScoreDescription;

        // The requirement is filled before the rows, and it also sets the button state and the
        // currency subscription.
        RefreshRequirement(biz.JudgeIsMaxLevel(-1));

        RefreshPropertyAward();
    }

    private void OnCurrencyChange(int _currencyCount, int _needCount)
    {
        // Holding 80 with 100 needed shows the cost in red; holding 100 or more shows it in green.
        txtCurrencyNeedCount.color = _currencyCount < _needCount ? Constant.CatColorRed : Constant.CatColorGreen;
    }

    private void RefreshPropertyAward()
    {
        UGCTotalScoreUpgradeBiz.PromoteProperty[] tmpPropertyList = biz.QueryPropertyUpInfo();

        for (int i = 0; i < propertyArray.Length; i++)
        {
            if (i < tmpPropertyList.Length)
            {
                //设置根节点激活
                propertyArray[i].SetActive(true);
                //设置特效激活
                if (biz.UpType == UGCTotalScoreType.Card && Mathf.Abs(tmpPropertyList[i].ValueNow - tmpPropertyList[i].ValueNext) > 1e-05f)
                {
                    propertyArray[i].SetBgActive(true);
                }
                else
                {
                    propertyArray[i].SetBgActive(false);
                }
                //设置数值
                propertyArray[i].SetValue(tmpPropertyList[i]);
            }
            else
            {
                //设置根节点激活
                propertyArray[i].SetActive(false);
            }
        }
    }
    ///<summary>
    ///刷新升级需求
    ///</summary>
    private void RefreshRequirement(bool _isMaxLevel)
    {
        // Subscriptions from the previous refresh are dropped first, so refreshes after each
        // upgrade do not stack currency watchers.
        UGUITool.DisposeSubscribeList(subscribe);

        // At max level both costs read Max, the button stays disabled, and no currency
        // subscription is made.
        if (_isMaxLevel)
        {
            txtIntergrationNeedCount.text = GameMessage.GetLang("Max");
            txtCurrencyNeedCount.text = GameMessage.GetLang("Max");
            btnUpgrade.interactable = false;
            return;
        }
        btnUpgrade.interactable = true;

        txtIntergrationNeedCount.text = biz.ScoreNeed.ToString();
        // Score text is red while the current score is below the requirement and green otherwise.
        txtIntergrationNeedCount.color = 
            biz.CurrentScore < biz.ScoreNeed ? Constant.CatColorRed : Constant.CatColorGreen;
        
        txtCurrencyNeedCount.text = biz.CostItemCount.ToString();
        var tmpRefUniformItem = RefUniformItem.GetRefdata(biz.CostItemId);
        RefIcon.SetSprite(imgCurrencyNeedIcon, tmpRefUniformItem.Icon);
        // Only gold and diamond costs are watched; for other item types the count text keeps its
        // current color.
        switch (tmpRefUniformItem.ItemType)
        {
            case ItemType.Gold:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x =>
                    OnCurrencyChange(x, biz.CostItemCount)));
                break;
            case ItemType.Diamond:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x =>
                    OnCurrencyChange(x, biz.CostItemCount)));
                break;
        }
    }

    #endregion
}
