/*
 * Builds and positions a tooltip panel for an equipment item pressed in the UI. OnInitGUI first
 * binds every child control by hierarchy path. AddSubscribe then takes the window's
 * EquipPressToolTipBiz as the data source, fills each section from it, and places the panel next
 * to the press point. The nested BasicInfoPanel and PropertyBar classes wrap groups of controls so
 * that each section only passes them text and values. Which sections are shown depends on the
 * biz's IsPyx and IsPyxBreakable checks.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public class EquipPressToolTipWin : UIBaseWindow
{
    public EquipPressToolTipWin()
    {

    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // Every lookup here assumes the prefab hierarchy matches these paths exactly; a renamed
        // node makes Find return null and the .gameObject access throws.
        rectTransformContent = gameObject.GetChildControl<RectTransform>("Go_Content");

        goBasicProperty = transform.Find("Go_Content/Go_PropertyInformation/Go_BasicProperties").gameObject;
        goRandomProperty = transform.Find("Go_Content/Go_PropertyInformation/Go_RandomProperties").gameObject;
        goBreakProperty = transform.Find("Go_Content/Go_PropertyInformation/Go_BreakProperties").gameObject;
        goSuitProperty = transform.Find("Go_Content/Go_PropertyInformation/Go_SuitsProperties").gameObject;

        txtRandomPropertyTip = gameObject.GetChildControl<Text>("Go_Content/Go_PropertyInformation/Go_RandomProperties/Txt_Tip");
        txtSuitTitle = gameObject.GetChildControl<Text>("Go_Content/Go_PropertyInformation/Go_SuitsProperties/Go_Name/Txt_SuitsName");


        basicInfoPanel = new BasicInfoPanel();
        basicInfoPanel.BindController(transform.Find("Go_Content/Go_BasicInformation").gameObject);

        // 基础属性
        basicPropertySet = new PropertyBar[3];
        // The bar count is fixed by the array size, and bar i binds to node "Go_Properties_0"
        // followed by i+1, so the prefab needs nodes 01 to 03; this naming only holds while
        // indices stay single-digit.
        for (int i = 0; i < basicPropertySet.Length; ++i)
        {
            basicPropertySet[i] = new PropertyBar();
            basicPropertySet[i].BindController(goBasicProperty.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", i + 1)).gameObject);
        }

        // 玉佩破坏属性
        breakPropertySet = new PropertyBar[3];
        for (int i = 0; i < breakPropertySet.Length; ++i)
        {
            breakPropertySet[i] = new PropertyBar();
            breakPropertySet[i].BindController(goBreakProperty.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", i + 1)).gameObject);
        }

        // 套装属性
        suitPropertySet = new PropertyBar[5];
        for (int i = 0; i < suitPropertySet.Length; ++i)
        {
            suitPropertySet[i] = new PropertyBar();
            suitPropertySet[i].BindController(goSuitProperty.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", i + 1)).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // biz must be assigned before InitWindowInfo, since every draw method reads from it.
        biz = windowBiz as EquipPressToolTipBiz;

        InitWindowInfo();

        // Positioning runs after drawing, but it uses the content's current rect width to choose
        // the offset.
        AmendContentPosition(GameMessage.PressMousePosition, rectTransformContent);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region 窗口初始化

    /// <summary>
    /// Chooses which sections are visible and fills them. The suit block runs after the break
    /// block, so IsPyx alone settles the final suit visibility, whatever the break block set.
    /// </summary>
    private void InitWindowInfo()
    {
        // 基本信息
        basicInfoPanel.SetStarActive(!biz.IsPyx());
        basicInfoPanel.DrawBasicInfo(biz.itemId);

        // 基础属性
        DrawBasicProperty();

        // 随机属性
        if (biz.IsPyx())
        {
            goRandomProperty.SetActive(false);
        }
        else
        {
            goRandomProperty.SetActive(true);
            DrawRandomProperty();
        }

        // 玉佩破坏属性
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

        // 套装属性
        if (biz.IsPyx())
        {
            goSuitProperty.SetActive(false);
        }
        else
        {
            goSuitProperty.SetActive(true);
            DrawSuitProperty();
        }
        
    }

    /// <summary>
    /// Fills up to three base-stat bars and hides the rest. length is the shorter of the type and
    /// value lists, so 2 types with 3 values show bars 0 and 1 and hide bar 2. Pyx items read
    /// GetPyxBasePropertyValue and other items read GetBasePropertyValue; the result is truncated
    /// to int and shown as a flat "+N".
    /// </summary>
    private void DrawBasicProperty()
    {
        string propName = string.Empty;
        int propValue = 0;
        int length = Mathf.Min(biz.equipInfo.BaseAttributeType.Count, biz.equipInfo.BaseAttributeValue.Count);
        for (int i = 0; i < basicPropertySet.Length; ++i)
        {
            if (i < length)
            {
                basicPropertySet[i].SetActive(true);

                propName = biz.equipInfo.GetBasePropertyName(i);
                propValue = biz.IsPyx() ? (int)biz.equipInfo.GetPyxBasePropertyValue(i, 0, 0) : (int)biz.equipInfo.GetBasePropertyValue(i, 0);

                basicPropertySet[i].DrawProperty(propName, propValue, false);
            }
            else
            {
                basicPropertySet[i].SetActive(false);
            }
        }
    }

    private void DrawRandomProperty()
    {
        // The configured list is indexed by item quality, so it must have an entry for every
        // quality an item can have.
        List<int> randomAttrByQualityList = RefGeneral.GetListValue<int>("EquipRandomAttrByQuality");
        txtRandomPropertyTip.text = GameMessage.GetLang("EquipRandomAttrCount", randomAttrByQualityList[biz.itemInfo.Quality]);
    }

    /// <summary>
    /// Shows one title-only bar for each special attribute, up to three, and leaves the value text
    /// empty.
    /// </summary>
    private void DrawBreakProperty()
    {
        string propName = string.Empty;

        goBreakProperty.SetActive(true);
        for (int i = 0; i < breakPropertySet.Length; ++i)
        {
            if (i < biz.equipInfo.SpecialAttributeType.Count)
            {
                propName = GameMessage.GetLang("PyxBreakBasic", GameMessage.GetLang(biz.equipInfo.BaseAttributeType[i].ToString()));
                breakPropertySet[i].DrawProperty(propName);

                breakPropertySet[i].SetActive(true);
            }
            else
            {
                breakPropertySet[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lists the suit's bonuses in order: 2-piece entries, then 3-piece, then 4-piece. barIndex
    /// carries on across the three loops.
    /// </summary>
    private void DrawSuitProperty()
    {
        RefEquipSuit refEquipSuit = RefEquipSuit.GetRefData(biz.equipInfo.SuitID);
        // An unknown suit ID is logged and hides the whole suit section rather than showing stale
        // bars.
        if (refEquipSuit == null)
        {
            CatDebugger.LogError(string.Format("不存在套装：{0}", biz.equipInfo.SuitID));
            goSuitProperty.SetActive(false);
            return;
        }

        txtSuitTitle.text = GameMessage.GetLang(refEquipSuit.suitName);

        string propName = string.Empty;
        int propCount = 0;
        int barIndex = 0;
        for (int i = 0; i < refEquipSuit.twoSuitItem.Count; ++i)
        {
            // The title reads like "[2] <suit label>: <stat name>", with the piece count first.
            propName = string.Format("[{0}] {1}: {2}", 2, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.twoSuitKey[i].ToString()));
            propCount = refEquipSuit.twoSuitItem[i];

            // Stat keys of 21 and above are shown as percentages; lower keys are shown as flat
            // values.
            suitPropertySet[barIndex].DrawProperty(propName, propCount, (int)refEquipSuit.twoSuitKey[i] >= 21);

            ++barIndex;
        }

        for (int i = 0; i < refEquipSuit.threeSuitItem.Count; ++i)
        {
            propName = string.Format("[{0}] {1}: {2}", 3, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.threeSuitKey[i].ToString()));
            propCount = refEquipSuit.threeSuitItem[i];

            suitPropertySet[barIndex].DrawProperty(propName, propCount, (int)refEquipSuit.threeSuitKey[i] >= 21);

            ++barIndex;
        }

        for (int i = 0; i < refEquipSuit.fourSuitItem.Count; ++i)
        {
            propName = string.Format("[{0}] {1}: {2}", 4, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.fourSuitKey[i].ToString()));
            propCount = refEquipSuit.fourSuitItem[i];

            suitPropertySet[barIndex].DrawProperty(propName, propCount, (int)refEquipSuit.fourSuitKey[i] >= 21);

            ++barIndex;
        }

        // Only the bars filled above are shown. For example, two 2-piece entries and one 3-piece
        // entry give barIndex 3, so bars 0 to 2 are visible and bars 3 and 4 are hidden.
        for (int i = 0; i < suitPropertySet.Length; ++i)
        {
            suitPropertySet[i].SetActive(i < barIndex);
        }
        goSuitProperty.SetActive(true);
    }

    // 修正展示界面位置
    private void AmendContentPosition(Vector3 _sp, RectTransform _rectTransform)
    {
        // Works in viewport space (0 to 1), so the left/right test does not depend on screen
        // resolution.
        Vector3 sp = CameraManager.UGUICamera.ScreenToViewportPoint(_sp);

        float amendOffsetX = 0;
        // A press on the right half pushes the panel left, and a press on the left half pushes it
        // right. The offset is half the panel width plus 50, so a 400-wide panel gets -250 or
        // +250, keeping it beside the pointer.
        if (sp.x > 0.5)
        {
            Rect rect = _rectTransform.rect;
            amendOffsetX = -rect.width * 0.5f - 50;
        }
        else
        {
            amendOffsetX = _rectTransform.rect.width * 0.5f + 50;
        }

        // The panel first moves to the pointer's world position. Its local x is then shifted, and
        // local y and z are reset to 0, which vertically recentres the panel.
        _rectTransform.position = CameraManager.UGUICamera.ViewportToWorldPoint(sp);
        _rectTransform.localPosition = new Vector3(_rectTransform.localPosition.x + amendOffsetX, 0, 0);
    }
    #endregion

    /// <summary>
    /// Holds the header controls: quality background and frame, icon, star marker, name and type.
    /// </summary>
    private class BasicInfoPanel
    {
        public BasicInfoPanel()
        {

        }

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
        /// 根据物品ID，绘制基本信息
        /// </summary>
        public void DrawBasicInfo(int _itemId)
        {
            // The item's quality indexes the background, frame and colour tables in Constant, so
            // those tables need an entry for every quality.
            RefUniformItem refUniformItem = RefUniformItem.GetRefdata(_itemId);

            // 更换装备背景
            RefIcon.SetSprite(imgBg, Constant.itemBgKeySet[refUniformItem.Quality]);
            RefIcon.SetSprite(imgFrame, Constant.itemFrameKeySet[refUniformItem.Quality]);
            RefIcon.SetSprite(imgIcon, refUniformItem.Icon);

            // 名称
            txtName.text = GameMessage.GetLang(refUniformItem.Name);
            txtName.color = Constant.QualityColor[refUniformItem.Quality];

            // 类型
            RefEquip refEquip = RefEquip.GetRefData(_itemId);
            txtType.text = GameMessage.GetLang(refEquip.TypeName);
        }

        public void SetStarActive(bool _active)
        {
            goStar.SetActive(_active);
        }

        private GameObject parent;
        private GameObject goStar;
        private Image imgBg;
        private Image imgIcon;
        private Image imgFrame;
        private Text txtName;
        private Text txtType;
    }

    /// <summary>
    /// One title/value row that can be shown or hidden as a unit.
    /// </summary>
    private class PropertyBar
    {
        public PropertyBar()
        { }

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
            // Flat values are shown as "+" and the number. Percentage values are stored in
            // hundredths of a percent, so 1250 becomes "+12.5%" with one decimal place.
            txtValue.text = _isPercentage == false
                ? StringUtil.StringBuild("+", _value)
                : StringUtil.StringBuild("+", (_value * 0.01f).ToString("f1"), "%");
        }

        /// <summary>
        /// This overload leaves the value text empty and is used for bars that only need a title.
        /// </summary>
        public void DrawProperty(string _title)
        {
            txtTitle.text = _title;
            txtValue.text = string.Empty;
        }

        private GameObject parent;
        private Text txtTitle;
        private Text txtValue;
    }

    #region DerivedClass

    /// <summary>
    /// Header panel, created and bound once in OnInitGUI.
    /// </summary>
    private BasicInfoPanel basicInfoPanel;

    private PropertyBar[] basicPropertySet;  //  基础属性
    private PropertyBar[] breakPropertySet;  //  玉佩破碎属性
    private PropertyBar[] suitPropertySet;   //  套装属性 

    #endregion

    #region UnityEditor

    private GameObject goBasicProperty;
    private GameObject goRandomProperty;
    private GameObject goBreakProperty;
    private GameObject goSuitProperty;

    private Text txtRandomPropertyTip;
    private Text txtSuitTitle;

    private RectTransform rectTransformContent;

    #endregion

    #region Data
    /// <summary>
    /// Set in AddSubscribe from windowBiz. It stays null if the window's biz is not an
    /// EquipPressToolTipBiz.
    /// </summary>
    private EquipPressToolTipBiz biz; 
    #endregion
}
