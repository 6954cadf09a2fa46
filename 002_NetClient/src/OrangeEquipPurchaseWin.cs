/*
 * Shows the purchase window for one equipment item, using the OrangeEquipPurchaseBiz passed in as
 * windowBiz. OnInitGUI binds a fixed layout: one basic info panel, three basic property bars,
 * three break property bars and five suit property bars. AddSubscribe takes the biz and draws
 * every section. IsPyx and IsPyxBreakable decide which sections are visible. The buy button runs
 * CheckPurchase, then either sends the purchase request, which closes the window on success, or
 * opens the item acquiring window when the check returns error code 1. Two nested helpers wrap the
 * child controls of the info panel and of each property bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OrangeEquipPurchaseWin : UIBaseWindow, IEscapeClickHandler
{
    private BasicInfoPanel basicInfoPanel;
    private PropertyBar[] basicPropertySet;
    private PropertyBar[] breakPropertySet;
    private PropertyBar[] suitPropertySet;

    private GameObject goBasicProperty;
    private GameObject goRandomProperty;
    private GameObject goBreakProperty;
    private GameObject goSuitProperty;

    private Text txtRandomPropertyTip;
    private Text txtSuitTitle;

    private RectTransform rectTransformContent;
    private Image imgCurrency;
    private Text txtCurrencyNum;
    private Button btnPurchase;
    private Button btnClose;

    private OrangeEquipPurchaseBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        rectTransformContent = gameObject.GetChildControl<RectTransform>("Go_Content");

        goBasicProperty = transform.Find("Go_Content/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_BasicProperties").gameObject;
        goRandomProperty = transform.Find("Go_Content/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_RandomProperties").gameObject;
        goBreakProperty = transform.Find("Go_Content/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_BreakProperties").gameObject;
        goSuitProperty = transform.Find("Go_Content/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_SuitsProperties").gameObject;

        txtRandomPropertyTip = gameObject.GetChildControl<Text>("Go_Content/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_RandomProperties/Txt_Tip");
        txtSuitTitle = gameObject.GetChildControl<Text>("Go_Content/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_SuitsProperties/Go_Name/Txt_SuitsName");

        imgCurrency = gameObject.GetChildControl<Image>("Go_Content/Go_PropertyAndButton/Go_FunctionalButton/Btn_Buy/Img_CostItemIcon");
        txtCurrencyNum = gameObject.GetChildControl<Text>("Go_Content/Go_PropertyAndButton/Go_FunctionalButton/Btn_Buy/Txt_Price");
        btnPurchase = gameObject.GetChildControl<Button>("Go_Content/Go_PropertyAndButton/Go_FunctionalButton/Btn_Buy");
        btnClose = gameObject.GetChildControl<Button>("Btn_Close");

        basicInfoPanel = new BasicInfoPanel();
        basicInfoPanel.BindController(transform.Find("Go_Content/Go_BasicInformation").gameObject);

        // The bars bind to Go_Properties_01 to Go_Properties_03. Attributes beyond the third are
        // not displayed.
        basicPropertySet = new PropertyBar[3];
        for (int index = 0; index < basicPropertySet.Length; ++index)
        {
            basicPropertySet[index] = new PropertyBar();
            basicPropertySet[index].BindController(goBasicProperty.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", index + 1)).gameObject);
        }

        breakPropertySet = new PropertyBar[3];
        for (int index = 0; index < breakPropertySet.Length; ++index)
        {
            breakPropertySet[index] = new PropertyBar();
            breakPropertySet[index].BindController(goBreakProperty.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", index + 1)).gameObject);
        }

        // DrawSuitProperty fills these five bars in sequence across the 2-, 3- and 4-piece
        // bonuses, so a suit's combined entries must fit within five.
        suitPropertySet = new PropertyBar[5];
        for (int index = 0; index < suitPropertySet.Length; ++index)
        {
            suitPropertySet[index] = new PropertyBar();
            suitPropertySet[index].BindController(goSuitProperty.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", index + 1)).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // biz has to be set before InitWindowInfo, and the click handlers added later in
        // OnAfterOpen also read it.
        biz = windowBiz as OrangeEquipPurchaseBiz;

        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnPurchase.onClick.AddListener(BtnPurchase_OnClick);
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        btnPurchase.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    private void BtnPurchase_OnClick()
    {
        int errCode = 0;
        // A failed check shows nothing in this window unless errCode is 1, which sends the player
        // to the acquiring window for the cost item.
        if (biz.CheckPurchase(biz.itemId, out errCode))
        {
            biz.RequestPurchase(biz.itemId, PurchaseCallBack);
        }
        else if (errCode == 1)
        {
            ItemAcquiringWayWin.ItemId = biz.equipOrangeExchangeSetInfo.CostItem;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
        }
    }

    private void PurchaseCallBack(bool _ok)
    {
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        }
    }

    private void InitWindowInfo()
    {
        // The star row is hidden for Pyx items, which also skip the random property section.
        basicInfoPanel.SetStarActive(!biz.IsPyx());
        basicInfoPanel.DrawBasicInfo(biz.itemId);
        DrawBasicProperty();
        if (biz.IsPyx())
        {
            goRandomProperty.SetActive(false);
        }
        else
        {
            goRandomProperty.SetActive(true);
            DrawRandomProperty();
        }

        // A breakable Pyx item shows the break section and hides the suit section. The block below
        // then sets suit visibility from IsPyx alone, so suits show for every non-Pyx item and are
        // hidden for every Pyx item.
        if (biz.IsPyxBreakable())
        {
            goBreakProperty.SetActive(true);
            goSuitProperty.SetActive(false);
            DrawBreakProperty();
        }
        else
        {
            goBreakProperty.SetActive(false);
        }

        if (!biz.IsPyx())
        {
            goSuitProperty.SetActive(true);
            DrawSuitProperty();
        }
        else
        {
            goSuitProperty.SetActive(false);
        }

        RefUniformItem refCurrency = RefUniformItem.GetRefdata(biz.equipOrangeExchangeSetInfo.CostItem);
        RefIcon.SetSprite(imgCurrency, refCurrency.Icon);
        txtCurrencyNum.text = biz.equipOrangeExchangeSetInfo.CostNum.ToString();
        // The price turns red when the player owns less than the cost, e.g. 50 owned against a
        // cost of 80.
        txtCurrencyNum.color = biz.ownCurrency < biz.equipOrangeExchangeSetInfo.CostNum ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    private void DrawBasicProperty()
    {
        string title = string.Empty;
        int value = 0;

        // Taking the smaller of the two list counts keeps the loop from reading past the shorter
        // list. The three bars are a further limit.
        int attributeTypeCount = Mathf.Min(biz.equipInfo.BaseAttributeType.Count, biz.equipInfo.BaseAttributeValue.Count);

        for (int i = 0; i < basicPropertySet.Length; i++)
        {
            if (i < attributeTypeCount)
            {
                basicPropertySet[i].SetActive(true);
                title = biz.equipInfo.GetBasePropertyName(i);
                // Values are computed with every extra argument set to 0 and then truncated to
                // int. Pyx items use their own formula.
                value = biz.IsPyx() ? (int)biz.equipInfo.GetPyxBasePropertyValue(i, 0, 0) : (int)biz.equipInfo.GetBasePropertyValue(i, 0, 0, 0, 0, 0);
                basicPropertySet[i].DrawProperty(title, value, false);
            }
            else
            {
                basicPropertySet[i].SetActive(false);
            }
        }
    }

    private void DrawRandomProperty()
    {
        var equipRandomAttrByQuality = RefGeneral.GetListValue<int>("EquipRandomAttrByQuality");
        // The configured list is indexed by item quality, so it needs an entry for each quality
        // that can occur.
        txtRandomPropertyTip.text = GameMessage.GetLang("EquipRandomAttrCount", equipRandomAttrByQuality[biz.itemInfo.Quality]);
    }

    private void DrawBreakProperty()
    {
        string title = string.Empty;
        goBreakProperty.SetActive(true);

        for (int i = 0; i < breakPropertySet.Length; i++)
        {
            // The number of rows follows SpecialAttributeType. Each title wraps the
            // BaseAttributeType name at the same index in the PyxBreakBasic text, so
            // BaseAttributeType needs at least as many entries. These rows have no value.
            if (i < biz.equipInfo.SpecialAttributeType.Count)
            {
                title = GameMessage.GetLang("PyxBreakBasic", GameMessage.GetLang(biz.equipInfo.BaseAttributeType[i].ToString()));
                breakPropertySet[i].DrawProperty(title);
                breakPropertySet[i].SetActive(true);
            }
            else
            {
                breakPropertySet[i].SetActive(false);
            }
        }
    }

    private void DrawSuitProperty()
    {
        var refEquipSuit = RefEquipSuit.GetRefData(biz.equipInfo.SuitID);
        // A missing suit record is logged and the whole suit section is hidden.
        if (refEquipSuit == null)
        {
            CatDebugger.LogError(string.Format("不存在套装：{0}", biz.equipInfo.SuitID));
            goSuitProperty.SetActive(false);
        }
        else
        {
            txtSuitTitle.text = GameMessage.GetLang(refEquipSuit.suitName);

            string title = string.Empty;
            int value = 0;
            int index = 0;

            for (int i = 0; i < refEquipSuit.twoSuitItem.Count; i++)
            {
                // The title has the form "[2] <suit label>: <attribute name>", where the bracketed
                // number is the piece count.
                title = string.Format("[{0}] {1}: {2}", 2, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.twoSuitKey[i].ToString()));
                value = refEquipSuit.twoSuitItem[i];
                // Attribute keys at or after CriticalDamagePercentage in the enum are drawn as
                // percentages.
                suitPropertySet[index].DrawProperty(title, value, refEquipSuit.twoSuitKey[i] >= EquipAttributeType.CriticalDamagePercentage);
                index++;
            }
            for (int i = 0; i < refEquipSuit.threeSuitItem.Count; i++)
            {
                title = string.Format("[{0}] {1}: {2}", 3, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.threeSuitKey[i].ToString()));
                value = refEquipSuit.threeSuitItem[i];
                suitPropertySet[index].DrawProperty(title, value, refEquipSuit.threeSuitKey[i] >= EquipAttributeType.CriticalDamagePercentage);
                index++;
            }
            for (int i = 0; i < refEquipSuit.fourSuitItem.Count; i++)
            {
                title = string.Format("[{0}] {1}: {2}", 4, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.fourSuitKey[i].ToString()));
                value = refEquipSuit.fourSuitItem[i];
                suitPropertySet[index].DrawProperty(title, value, refEquipSuit.fourSuitKey[i] >= EquipAttributeType.CriticalDamagePercentage);
                index++;
            }
            // Bars past the last filled one are hidden. For example, two 2-piece entries and one
            // 3-piece entry leave index at 3, so bars 3 and 4 are hidden.
            for (int i = 0; i < suitPropertySet.Length; i++)
            {
                suitPropertySet[i].SetActive(i < index);
            }

            goSuitProperty.SetActive(true);
        }
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Binds the item header controls under one parent and draws the icon, the name in its quality
    /// colour and the equipment type name for an item id.
    /// </summary>
    private class BasicInfoPanel
    {
        private GameObject parent;
        private GameObject goStar;
        private Image imgBg;
        private Image imgIcon;
        private Image imgFrame;
        private Text txtName;
        private Text txtType;

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            goStar = parent.transform.Find("Go_Star").gameObject;
            imgBg = parent.GetChildControl<Image>("Img_frame/Img_base");
            imgIcon = parent.GetChildControl<Image>("Img_frame/Img_Icon");
            imgFrame = parent.GetChildControl<Image>("Img_frame/Img_QualityFrame");
            txtName = parent.GetChildControl<Text>("Go_Name/Txt_EquipName");
            txtType = parent.GetChildControl<Text>("Go_Type/Txt_EquipType");
        }

        /// <summary>
        /// Item quality indexes the background, frame and colour tables, so it must be within their
        /// range.
        /// </summary>
        public void DrawBasicInfo(int _itemId)
        {
            var refUniformItem = RefUniformItem.GetRefdata(_itemId);
            RefIcon.SetSprite(imgBg, Constant.itemBgKeySet[refUniformItem.Quality]);
            RefIcon.SetSprite(imgFrame, Constant.itemFrameKeySet[refUniformItem.Quality]);
            RefIcon.SetSprite(imgIcon, refUniformItem.Icon);

            txtName.text = GameMessage.GetLang(refUniformItem.Name);
            txtName.color = Constant.QualityColor[refUniformItem.Quality];

            var refEquip = RefEquip.GetRefData(_itemId);
            txtType.text = GameMessage.GetLang(refEquip.TypeName);
        }

        public void SetStarActive(bool _active)
        {
            goStar.SetActive(_active);
        }
    }

    /// <summary>
    /// Wraps one title/value row. SetActive toggles the whole row object.
    /// </summary>
    private class PropertyBar
    {
        private GameObject parent;
        private Text txtTitle;
        private Text txtValue;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtTitle = parent.GetChildControl<Text>("Txt_Title");
            txtValue = parent.GetChildControl<Text>("Txt_Value");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DrawProperty(string _title, int _value, bool _isPercentage)
        {
            txtTitle.text = _title;
            // Percentage values are stored in hundredths, e.g. 1250 prints "+12.5%". Plain values
            // print as "+1250".
            txtValue.text = !_isPercentage ? StringUtil.StringBuild("+", _value) : StringUtil.StringBuild("+", (_value * 0.01f).ToString("f1"), "%");
        }

        /// <summary>
        /// This title-only overload clears the value text, as used for the break property rows.
        /// </summary>
        public void DrawProperty(string _title)
        {
            txtTitle.text = _title;
            txtValue.text = string.Empty;
        }
    }
}
