/*
 * Fills a backpack tooltip for one piece of equipment, the HeroEquip held in
 * ItemManager.CurShowEquip, with its icon, name, levels, stars, base, random, suit, glyph and
 * break properties. OnInitGUI resolves every widget once by hierarchy path into fixed-size arrays.
 * AddSubscribe hooks the current equipment and its enchant level so that each published value
 * reruns OnShowEquipment, which calls the section builders in a fixed order. The sale and acquire
 * buttons get listeners after opening and lose them before closing, and each hands data to another
 * window through a static field before opening it. Slots 4 and 5 take a separate path: break level
 * replaces refine and star data, random properties are hidden and a break section is shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UniRx;


public class BackpackEquipToolTipWin : UIBaseWindow
{
    /// <summary>
    /// Row counts per section; the arrays below are sized from these and OnInitGUI builds child
    /// paths as "Go_Properties_0" plus a one-based index, so each count must stay below 10 for the
    /// names to match the prefab.
    /// </summary>
    private const int MAX_BASICPROPERTY_COUNT = 3;
    private const int MAX_SUITSPROPERTY_COUNT = 5;
    private const int MAX_RANDOMPROPERTY_COUNT = 4;

    #region 界面控件对象

    private GameObject goBasicInformation;
    private Image imgIconBg;
    private Image imgEquipmentIcon;
    private Image imgQualityFrame;

    private Text txtName;
    private Text txtDescription;
    private Text txtType;
    private Text txtEnchantLevel;
    private Text Txt_RefineLvl;

    private GameObject goPropertyInformation;
    private GameObject goBasicProperties;
    private GameObject Go_BreakProperties;
    private GameObject goSuitsProperties;
    /// <summary>
    /// Name labels, value labels and row objects share an index, so index i in each array refers to
    /// the same basic property row.
    /// </summary>
    private Text[] txtBasicPropertyNameArray = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] txtBasicPropertyArray = new Text[MAX_BASICPROPERTY_COUNT];
    private GameObject[] Go_PropertiesList = new GameObject[MAX_BASICPROPERTY_COUNT];
    /// <summary>
    /// Break rows reuse the basic-property row layout and are sized by the same count.
    /// </summary>
    private GameObject[] Go_BreakPropertiesList = new GameObject[MAX_BASICPROPERTY_COUNT];
    private Text[] Txt_BreakPropertyName = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] Txt_BreakPropertyValue = new Text[MAX_BASICPROPERTY_COUNT];
    private GameObject[] goSuitsPropertyArray = new GameObject[MAX_SUITSPROPERTY_COUNT];
    private GameObject goSuitsName;
    private Text txtSuitsName;
    private Text txtSuitsCollection;
    private Text[] txtSuitsPropertyArray = new Text[MAX_SUITSPROPERTY_COUNT];
    private Text[] txtSuitsStateArray = new Text[MAX_SUITSPROPERTY_COUNT];

    private GameObject goFunctionButton;
    private Button btnSale;
    private Button btnAcquire;

    private Text txtSalePrice;

    private GameObject __StarRoot;
    /// <summary>
    /// Five star images; RefreshStarLevel loops over exactly five.
    /// </summary>
    private Image[] Img_StarList = new Image[5];

    private GameObject goGlyphsProperties;
    private GameObject goName;
    /// <summary>
    /// Filled with eight entries in OnInitGUI; the glyph builder reads EquipGlyphs with the same
    /// index, so the equipment must supply at least eight glyph entries.
    /// </summary>
    List<GlyphsProperties> GlyphsPropertiesList = new List<GlyphsProperties>();


    private GameObject goRandomProperties;
    private Text[] txtRandomPropertyNameArray = new Text[MAX_RANDOMPROPERTY_COUNT];
    private Text[] txtRandomPropertyArray = new Text[MAX_RANDOMPROPERTY_COUNT];
    private GameObject[] goRandomPropertiesList = new GameObject[MAX_RANDOMPROPERTY_COUNT];

    #endregion

    #region 系统函数
    /// <summary>
    /// Looks up every control once by path; transform.Find returns null for a missing path and the
    /// following .gameObject then throws, so the prefab hierarchy must match these strings exactly.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        #region Go_BasicInformation
        goBasicInformation = transform.Find("Go_Main/Go_BasicInformation").gameObject;
        imgIconBg = UGUITool.GetChildControl<Image>(goBasicInformation, "Go_Item/Img_IconBG");
        imgEquipmentIcon = UGUITool.GetChildControl<Image>(goBasicInformation, "Go_Item/Img_Icon");
        imgQualityFrame = UGUITool.GetChildControl<Image>(goBasicInformation, "Go_Item/Img_QualityFrame");

        txtType = UGUITool.GetChildControl<Text>(goBasicInformation, "Go_EquipStrengthInfo/Txt_EquipType");
        txtName = UGUITool.GetChildControl<Text>(goBasicInformation, "Go_Name/Txt_EquipName");
        txtDescription = this.GetChildControl<Text>("Go_Main/Go_BasicInformation/Txt_Des");
        txtEnchantLevel = UGUITool.GetChildControl<Text>(goBasicInformation, "Go_EquipStrengthInfo/Txt_StrengthLevel");
        Txt_RefineLvl = UGUITool.GetChildControl<Text>(goBasicInformation, "Go_Name/Txt_RefineLvl");


        #endregion

        #region Go_PropertyInformation
        goPropertyInformation = transform.Find("Go_Main/Go_PropertyAndButton/Go_PropertyInformation").gameObject;

        goBasicProperties = transform.Find("Go_Main/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_BasicProperties").gameObject;
        goRandomProperties = transform.Find("Go_Main/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_RandomProperties").gameObject;
        for (int i = 0; i < txtRandomPropertyNameArray.Length; i++)
        {
            // For i = 0 this resolves "Go_Properties/Go_Properties_01/Txt_RandomPropertyName";
            // rows are numbered from 1 in the prefab.
            txtRandomPropertyNameArray[i] = UGUITool.GetChildControl<Text>(goRandomProperties, string.Format("Go_Properties/Go_Properties_0{0}/Txt_RandomPropertyName", (i + 1).ToString()));
        }
        for (int i = 0; i < txtRandomPropertyArray.Length; i++)
        {
            txtRandomPropertyArray[i] = UGUITool.GetChildControl<Text>(goRandomProperties, string.Format("Go_Properties/Go_Properties_0{0}/Txt_RandomProperty", (i + 1).ToString()));
        }
        for (int i = 0; i < goRandomPropertiesList.Length; i++)
        {
            goRandomPropertiesList[i] = goRandomProperties.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", (i + 1).ToString())).gameObject;
        }

        for (int i = 0; i < txtBasicPropertyNameArray.Length; i++)
        {
            txtBasicPropertyNameArray[i] = UGUITool.GetChildControl<Text>(goBasicProperties, string.Format("Go_Properties/Go_Properties_0{0}/Txt_BasicPropertyName", (i + 1).ToString()));
        }
        for (int i = 0; i < txtBasicPropertyArray.Length; i++)
        {
            txtBasicPropertyArray[i] = UGUITool.GetChildControl<Text>(goBasicProperties, string.Format("Go_Properties/Go_Properties_0{0}/Txt_BasicProperty", (i + 1).ToString()));
        }

        goSuitsProperties = transform.Find("Go_Main/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_SuitsProperties").gameObject;
        goSuitsName = transform.Find("Go_Main/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_SuitsProperties/Go_TitleAndBg/Go_Name").gameObject;
        goGlyphsProperties = transform.Find("Go_Main/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_GlyphsProperties").gameObject;
        txtSuitsName = UGUITool.GetChildControl<Text>(goSuitsName, "Txt_SuitsName");
        txtSuitsCollection = UGUITool.GetChildControl<Text>(goSuitsName, "Txt_SuitsCollection");


        for (int i = 0; i < goSuitsPropertyArray.Length; i++)
        {
            // The index is passed without ToString here, which formats to the same text as the
            // other loops.
            goSuitsPropertyArray[i] = goSuitsProperties.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", (i + 1))).gameObject;
        }
        for (int i = 0; i < txtSuitsPropertyArray.Length; i++)
        {
            txtSuitsPropertyArray[i] = UGUITool.GetChildControl<Text>(goSuitsProperties, string.Format("Go_Properties/Go_Properties_0{0}/Txt_SuitsProperty", (i + 1).ToString()));
        }
        for (int i = 0; i < txtSuitsStateArray.Length; i++)
        {
            txtSuitsStateArray[i] = UGUITool.GetChildControl<Text>(goSuitsProperties, string.Format("Go_Properties/Go_Properties_0{0}/Txt_SuitsState", (i + 1).ToString()));
        }
        for (int i = 0; i < Go_PropertiesList.Length; i++)
        {
            Go_PropertiesList[i] = goBasicProperties.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", (i + 1).ToString())).gameObject;
        }

        __StarRoot = goBasicInformation.GetChildControl<Transform>("Go_Star").gameObject;
        for (int i = 0; i < Img_StarList.Length; i++)
        {
            // Star images are named Img_Star1 to Img_Star5, without the leading zero the property
            // rows use.
            Img_StarList[i] = UGUITool.GetChildControl<Image>(__StarRoot, string.Format("Img_Star{0}", (i + 1).ToString()));
        }
        #endregion

        #region Go_FunctionButton
        goFunctionButton = transform.Find("Go_Main/Go_PropertyAndButton/Go_FunctionalButton").gameObject;
        btnSale = UGUITool.GetChildControl<Button>(goFunctionButton, "Btn_Sale");
        btnAcquire = UGUITool.GetChildControl<Button>(goFunctionButton, "Btn_Acquire");

        #endregion
        #region Go_Saleprice

        // Resolved from the window root rather than from a section object, using the full path.
        txtSalePrice = UGUITool.GetChildControl<Text>(gameObject, "Go_Main/Go_PropertyAndButton/Go_Saleprice/Go_Price/Txt_Price");
        #endregion


        #region 属性配置
        // Eight glyph rows, Go_Properties_01 to Go_Properties_08, each wrapped in a
        // GlyphsProperties helper that holds that row's child controls.
        for (int i = 0; i < 8; i++)
        {
            GlyphsProperties glyphs = new GlyphsProperties(goGlyphsProperties.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", (i + 1).ToString())).gameObject);
            GlyphsPropertiesList.Add(glyphs);
        }
        goName = transform.Find("Go_Main/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_GlyphsProperties/Go_Name").gameObject;

        Go_BreakProperties = transform.Find("Go_Main/Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_BreakProperties").gameObject;
        // Break rows are found under their own parent but use the same child label names as basic
        // property rows.
        for (int i = 0; i < MAX_BASICPROPERTY_COUNT; i++)
        {
            Go_BreakPropertiesList[i] = Go_BreakProperties.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", (i + 1).ToString())).gameObject;
            Txt_BreakPropertyName[i] = UGUITool.GetChildControl<Text>(Go_BreakPropertiesList[i], "Txt_BasicPropertyName");
            Txt_BreakPropertyValue[i] = UGUITool.GetChildControl<Text>(Go_BreakPropertiesList[i], "Txt_BasicProperty");
        }


        #endregion
    }

    /// <summary>
    /// Shows the button group and both buttons again on each open.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        goFunctionButton.SetActive(true);
        btnSale.gameObject.SetActive(true);
        btnAcquire.gameObject.SetActive(true);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on every open and removed in OnPreClose, so reopening does not stack
        // duplicate handlers.
        btnSale.onClick.AddListener(BtnSale_OnClick);
        btnAcquire.onClick.AddListener(BtnAcquire_OnClick);
    }

    protected override void OnPreClose()
    {
        // Runtime listeners are cleared before the base close runs, pairing with the AddListener
        // calls in OnAfterOpen.
        btnSale.onClick.RemoveAllListeners();
        btnAcquire.onClick.RemoveAllListeners();

        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        // Each equipment published through CurShowEquip redraws the whole tooltip; OnShowEquipment
        // ignores null.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe((HeroEquip x) => 
        {
            OnShowEquipment(x);
        }));

        // Reads CurShowEquip.Value at subscription time, so a non-null equipment must already be
        // set; it watches that item's EnchantLvl and on each change redraws with whatever
        // CurShowEquip holds at that moment.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Subscribe((int x) =>
        {
            OnShowEquipment(Singleton<ItemManager>.Instance.CurShowEquip.Value);
        }));
    }

    private void BtnSale_OnClick() 
    {
        // The sale window receives the item through this static field, so it must be assigned
        // before the window is opened.
        RecycleBiz.saleItemStack = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        Singleton<UIWindowController>.Instance.OpenWindow("BackPackItemSaleWin", null, null);
    }

    private void BtnAcquire_OnClick()
    {
        // Passes the template item ID to the acquiring-way window through a static field before
        // opening it.
        ItemAcquiringWayWin.ItemId = Singleton<ItemManager>.Instance.CurShowEquip.Value.Item.UniformRefdata.ItemID;
        Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
    }

    #endregion

    /// <summary>
    /// Builds every section in a fixed order; the suit builder may overwrite basic property row 2
    /// with refine data, so it has to run after OnShowEquipmentBasicProperty.
    /// </summary>
    private void OnShowEquipment(HeroEquip _equip)
    {
        if (_equip == null) return;

        OnShowEquipmentBasicInformation(_equip);
        OnShowEquipmentBasicProperty(_equip);
        OnShowEquipmentRandomProperty(_equip);
        OnShowEquipmentSuitProperty(_equip);
        OnShowEquipmentGlyphsProperties(_equip);

        // Only slots 4 and 5 show the break section; OnShowEquipBreakProperties hides it again
        // when the break level is 0.
        if (_equip.refEquipData.Slot == 4 || _equip.refEquipData.Slot == 5)
        {
            Go_BreakProperties.SetActive(true);
            OnShowEquipBreakProperties(_equip);
        }
        else
        {
            Go_BreakProperties.SetActive(false);
        }
    }

    private void OnShowEquipmentBasicInformation(HeroEquip _equip)
    {
        RefEquip refEquip = _equip.refEquipData;
        RefUniformItem template = _equip.Item.UniformRefdata;

        // 加载品质框
        RefIcon.SetSprite(imgIconBg, string.Format("equipQualityBG_{0}", template.Quality));
        //  加载图标
        if (!string.IsNullOrEmpty(template.Icon))
        {
            // Icon and frame change only when the template has an icon name; otherwise the sprites
            // from the previously shown item stay.
            RefIcon.SetSprite(imgEquipmentIcon, template.Icon);
            // Only Normal and Shard pick a frame sprite, for example quality 3 gives
            // "equipQualityFrame_3" or "shardQualityFrame_3"; any other frame type leaves the
            // frame as it was.
            switch ((ItemFrameType)template.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", template.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", template.Quality));
                    break;
            }
        }
        // 装备名称
        txtName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        // Name, description and type are localization keys resolved through GameMessage.GetLang.
        txtName.text = GameMessage.GetLang(template.Name);
        // 装备描述
        txtDescription.text = GameMessage.GetLang(template.Description);
        // 装备种类
        txtType.text = GameMessage.GetLang(refEquip.TypeName);
        // 精炼等级
		if(_equip.refEquipData.Slot==4 || _equip.refEquipData.Slot==5)
		{
            // For slots 4 and 5 the refine label shows the break level and stars are hidden; other
            // slots show the refine level and call RefreshStarLevel.
            RefreshRefineLevel(_equip.PyxBreakLv.Value, _equip.Item.UniformRefdata.Quality);
            __StarRoot.SetActive(false);
		}
		else
		{
			RefreshRefineLevel(_equip.RefineLv.Value,_equip.Item.UniformRefdata.Quality);
			// 星级
			RefreshStarLevel(_equip.StarLv.Value);
		}
        // 强化等级
        RefreshStrengthLevel(_equip.EnchantLvl.Value);
        // 出售金额
        txtSalePrice.text = _equip.Item.UniformRefdata.Price.ToString();
    }

    /// <summary>
    /// The section is hidden only when both base and special value lists are null or empty;
    /// otherwise name labels follow BaseAttributeType's count and value labels plus row objects
    /// follow BaseAttributeValue's count.
    /// </summary>
    private void OnShowEquipmentBasicProperty(HeroEquip _equip)
    {
        RefEquip refEquip = _equip.refEquipData;
        if ((refEquip.BaseAttributeValue == null || refEquip.BaseAttributeValue.Count == 0) && (refEquip.SpecialAttributeValue == null || refEquip.SpecialAttributeValue.Count == 0))
        {
            goBasicProperties.SetActive(false);
            return;
        }

        goBasicProperties.SetActive(true);
        for (int i = 0; i < txtBasicPropertyNameArray.Length; i++)
        {
            // Names and values are shown or hidden in separate loops, so a name label can stay
            // visible while its row object is hidden.
            if (i < refEquip.BaseAttributeType.Count)
            {
                txtBasicPropertyNameArray[i].gameObject.SetActive(true);
                txtBasicPropertyNameArray[i].text = GameMessage.GetLang(refEquip.BaseAttributeType[i].ToString());
            }
            else
            {
                txtBasicPropertyNameArray[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < txtBasicPropertyArray.Length; i++)
        {
            if (i < refEquip.BaseAttributeValue.Count)
            {
                txtBasicPropertyArray[i].gameObject.SetActive(true);
				if(_equip.refEquipData.Slot == 4 || _equip.refEquipData.Slot == 5)
				{
					// Slots 4 and 5 compute the value from enchant and break level; other slots
					// also use refine, star level, star phase and unlock slot level. The int cast
					// drops the fraction, so 12.8 shows as "+12".
					txtBasicPropertyArray[i].text = string.Format("+{0}", (int)refEquip.GetPyxBasePropertyValue(i, _equip.EnchantLvl.Value, _equip.PyxBreakLv.Value));
				}
				else
				{
					txtBasicPropertyArray[i].text = string.Format("+{0}", (int)refEquip.GetBasePropertyValue(i, _equip.EnchantLvl.Value, _equip.RefineLv.Value, _equip.StarLv.Value,_equip.StarPhase.Value,_equip.UnlockSlotLevel));
				}
                Go_PropertiesList[i].SetActive(true);
            }
            else
            {
                txtBasicPropertyArray[i].gameObject.SetActive(false);
                Go_PropertiesList[i].SetActive(false);
            }
        }
    }

    private void OnShowEquipmentRandomProperty(HeroEquip _equip)
    {
        // Hidden when there are no random attributes or for slots 4 and 5.
        if (_equip.equipRandAttrList.Count == 0 || _equip.refEquipData.Slot == 4 || _equip.refEquipData.Slot == 5)
        {
            goRandomProperties.SetActive(false);
        }
        else 
        {
            goRandomProperties.SetActive(true);
            // All rows are hidden first so rows left from a previous item with more attributes do
            // not stay visible.
            for (int i = 0; i < goRandomPropertiesList.Length; i++)
            {
                goRandomPropertiesList[i].SetActive(false);
            }
            RefEquip refEquip = _equip.refEquipData;
            for (int i = 0; i < _equip.equipRandAttrList.Count; i++)
            {
                // Only the first four attributes have rows; any further entries are skipped.
                if (i < MAX_RANDOMPROPERTY_COUNT)
                {
                    if (_equip.equipRandAttrList[i] != null)
                    {
                        int id = _equip.equipRandAttrList[i]._id;
                        int value = _equip.equipRandAttrList[i]._value;

                        goRandomPropertiesList[i].SetActive(true);
                        txtRandomPropertyNameArray[i].gameObject.SetActive(true);
                        txtRandomPropertyArray[i].gameObject.SetActive(true);
                        string lang = GameMessage.GetLang(refEquip.GetRandomPropertyName(id).ToString());
                        txtRandomPropertyNameArray[i].text = lang;
                        txtRandomPropertyArray[i].color = Constant.CatColorYellow;
                        // Percent attributes are stored in hundredths: a value of 1250 shows as
                        // "+12.5%", while a flat 1250 shows as "+1250".
                        if (refEquip.IsRandomPropertyPencent(id))
                        {
                            txtRandomPropertyArray[i].text = "+" + (value / 100f).ToString() + "%";
                        }
                        else
                        {
                            txtRandomPropertyArray[i].text = "+" + value.ToString();
                        }


                    }
                    else
                    {
                        goRandomPropertiesList[i].SetActive(false);
                        txtRandomPropertyNameArray[i].gameObject.SetActive(false);
                        txtRandomPropertyArray[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Glyphs show only for quality 4 and above; below that the section is hidden and its rows and
    /// name object are left untouched.
    /// </summary>
    private void OnShowEquipmentGlyphsProperties(HeroEquip _equip)
    {
        goGlyphsProperties.SetActive(_equip.Item.UniformRefdata.Quality >= 4);
        int count = 0;
        if (_equip.Item.UniformRefdata.Quality >= 4)
        {
            for (int i = 0; i < GlyphsPropertiesList.Count; i++)
            {
                // Locked glyph slots hide their row; unlocked ones are counted and the count
                // decides whether the section title is shown.
                GlyphsPropertiesList[i].Go_Properties.SetActive((_equip.EquipGlyphs[i].IsUnlock));
                if (_equip.EquipGlyphs[i].IsUnlock)
                {
                    count++;
                    // An unlocked slot with SlotItemID 0 is empty: level, name, number and
                    // activated icon are hidden and only the background stays.
                    GlyphsPropertiesList[i].Txt_Level.gameObject.SetActive(_equip.EquipGlyphs[i].SlotItemID != 0);
                    GlyphsPropertiesList[i].Txt_PropertiesName.gameObject.SetActive(_equip.EquipGlyphs[i].SlotItemID != 0);
                    GlyphsPropertiesList[i].Txt_Num.gameObject.SetActive(_equip.EquipGlyphs[i].SlotItemID != 0);
                    GlyphsPropertiesList[i].Img_Bg_Activate.gameObject.SetActive(_equip.EquipGlyphs[i].SlotItemID != 0);
                    if (_equip.EquipGlyphs[i].SlotItemID != 0)
                    {
                        RefGlyphs refGlyphs = RefGlyphs.GetRefData(_equip.EquipGlyphs[i].SlotItemID);
                        // Growth data is keyed by quality * 100 + level, so a quality 5 glyph at
                        // level 3 looks up entry 503.
                        RefGlyphsUp refGlyphsUp = RefGlyphsUp.GetRefData((refGlyphs.quality * 100) + _equip.EquipGlyphs[i].Level);
                        RefIcon.SetSprite(GlyphsPropertiesList[i].Img_Bg_Activate, refGlyphs.icon);
                        RefIcon.SetSprite(GlyphsPropertiesList[i].Img_Bg, string.Format("Icon_Glyphs_{0}", refGlyphs.quality));
                        GlyphsPropertiesList[i].Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _equip.EquipGlyphs[i].Level);
                        GlyphsPropertiesList[i].Txt_PropertiesName.text = GameMessage.GetLang(refGlyphs.name);
                        // The shown amount is value * (1 + growth); flat values are truncated to
                        // int, percent values are multiplied by 100, so value 0.05 with growth 0.2
                        // shows about "+ 6 %".
                        GlyphsPropertiesList[i].Txt_Num.text = refGlyphs.ifPer == 0 ? string.Format("+ {0}", (int)((refGlyphs.value * (1 + refGlyphsUp.growth)))) : string.Format("+ {0} %", ((refGlyphs.value * (1 + refGlyphsUp.growth)) * 100));
                    }
                    else
                    {
                        // Empty unlocked slots use the quality 1 background sprite.
                        RefIcon.SetSprite(GlyphsPropertiesList[i].Img_Bg, string.Format("Icon_Glyphs_{0}", (1)));
                    }

                }
            }
            goName.SetActive(count > 0);
        }

    }

    /// <summary>
    /// Suit lookup is skipped when SuitID is 0, which hides the section.
    /// </summary>
    private void OnShowEquipmentSuitProperty(HeroEquip _equip)
    {
        if (_equip.refEquipData.SuitID == 0)
        {
            goSuitsProperties.SetActive(false);
            return;
        }
        RefEquipSuit refEquipSuit = RefEquipSuit.GetRefData(_equip.refEquipData.SuitID);
        if (_equip.refEquipData.SuitID == 0)
        {
            goSuitsProperties.SetActive(false);
            return;
        }
        // When the suit table has no entry, an error is logged and the method returns without
        // changing the section's visibility or texts.
        if (refEquipSuit == null)
        {
            CatDebugger.LogError(string.Format("不存在套装：{0}", _equip.refEquipData.SuitID));
            return;
        }
        txtSuitsName.text = GameMessage.GetLang(refEquipSuit.suitName);
        txtSuitsCollection.gameObject.SetActive(false);

        goSuitsProperties.SetActive(true);
        // Bonus lines are gathered in 2-piece, 3-piece, then 4-piece order; txtArray and
        // valueArray stay parallel, one entry each per bonus.
        List<string> txtArray = new List<string>();
        List<string> valueArray = new List<string>();
        for (int i = 0; i < refEquipSuit.twoSuitItem.Count; i++)
        {
            // Attribute keys of 21 and above are treated as percentages stored in hundredths: 500
            // shows as "+5%"; lower keys show the raw number.
            if ((int)refEquipSuit.twoSuitKey[i] >= 21)
            {
                txtArray.Add(string.Format("[{0}] {1}: {2}", 2, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.twoSuitKey[i].ToString())));
                valueArray.Add(string.Format("+{0}%", refEquipSuit.twoSuitItem[i] / 100f));
            }
            else
            {
                txtArray.Add(string.Format("[{0}] {1}: {2}", 2, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.twoSuitKey[i].ToString())));
                valueArray.Add(string.Format("+{0}", refEquipSuit.twoSuitItem[i]));
            }
        }
        for (int i = 0; i < refEquipSuit.threeSuitItem.Count; i++)
        {
            if ((int)refEquipSuit.threeSuitKey[i] >= 21)
            {
                txtArray.Add(string.Format("[{0}] {1}: {2}", 3, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.threeSuitKey[i].ToString())));
                valueArray.Add(string.Format("+{0}%", refEquipSuit.threeSuitItem[i] / 100f));
            }
            else
            {
                txtArray.Add(string.Format("[{0}] {1}: {2}", 3, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.threeSuitKey[i].ToString())));
                valueArray.Add(string.Format("+{0}", refEquipSuit.threeSuitItem[i]));
            }
        }
        for (int i = 0; i < refEquipSuit.fourSuitItem.Count; i++)
        {
            if ((int)refEquipSuit.fourSuitKey[i] >= 21)
            {
                txtArray.Add(string.Format("[{0}] {1}: {2}", 4, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.fourSuitKey[i].ToString())));
                valueArray.Add(string.Format("+{0}%", refEquipSuit.fourSuitItem[i] / 100f));
            }
            else
            {
                txtArray.Add(string.Format("[{0}] {1}: {2}", 4, GameMessage.GetLang("EquipSuit"), GameMessage.GetLang(refEquipSuit.fourSuitKey[i].ToString())));
                valueArray.Add(string.Format("+{0}", refEquipSuit.fourSuitItem[i]));
            }
        }
        // Only the first five collected bonuses get rows; extra lines are dropped and rows past
        // the line count are hidden.
        for (int i = 0; i < txtSuitsPropertyArray.Length; i++)
        {
            goSuitsPropertyArray[i].SetActive(txtArray.Count >= i + 1);
            if (txtArray.Count >= i + 1)
            {
                txtSuitsPropertyArray[i].text = txtArray[i];
                txtSuitsPropertyArray[i].gameObject.SetActive(true);

                txtSuitsStateArray[i].text = valueArray[i];
                txtSuitsStateArray[i].gameObject.SetActive(true);
            }
        }

        // With a refine level above 0, basic property row 2 (the third row) is overwritten with
        // the refine special attribute in yellow; this only runs when the item has a suit that was
        // found.
        if (_equip.RefineLv.Value > 0)
        {
            RefEqurefine refRefine = RefEqurefine.GetRefData(_equip.Item.UniformRefdata.Quality, _equip.refEquipData.Slot, _equip.RefineLv.Value);
            if (refRefine != null)
            {
                Go_PropertiesList[2].SetActive(true);
                txtBasicPropertyArray[2].gameObject.SetActive(true);
                txtBasicPropertyNameArray[2].gameObject.SetActive(true);
                txtBasicPropertyArray[2].color = Constant.CatColorYellow;
                txtBasicPropertyNameArray[2].color = Constant.CatColorYellow;
                txtBasicPropertyNameArray[2].text = GameMessage.GetLang(refRefine.specialAttributeType.ToString());
                // The refine value is stored in hundredths, so 350 shows as "+3.5%".
                txtBasicPropertyArray[2].text = string.Format("+{0}%", refRefine.specialAttributeValue * 0.01f);
            }
        }
    }

    private void OnShowEquipBreakProperties(HeroEquip _equip)
    {

        // Break level 0 hides the section even though OnShowEquipment just activated it.
        if (_equip.PyxBreakLv.Value == 0)
        {
            Go_BreakProperties.SetActive(false);
            return;
        }
        for (int i = 0; i < Go_BreakPropertiesList.Length; i++)
        {
            // The break entry depends only on quality and break level, so every row in this loop
            // gets the same entry.
            RefPyxBreak refPyxBreak = RefPyxBreak.GetRefData(_equip.Item.UniformRefdata.Quality, _equip.PyxBreakLv.Value);
            // Row count follows SpecialAttributeType, but each row's label uses BaseAttributeType
            // at the same index inside the localized "PyxBreakBasic" template.
            if (_equip.refEquipData.SpecialAttributeType.Count > i)
            {
                Go_BreakPropertiesList[i].SetActive(true);
                Txt_BreakPropertyName[i].text = string.Format(GameMessage.GetLang("PyxBreakBasic"), GameMessage.GetLang(_equip.refEquipData.BaseAttributeType[i].ToString()));
                // The coefficient is in hundredths and rounded to an integer: 1260 gives 12.6 and
                // shows as "+13%".
                Txt_BreakPropertyValue[i].text = string.Format("+{0}%", Mathf.RoundToInt(0.01f * refPyxBreak.coefficient));
            }
            else
            {
                Go_BreakPropertiesList[i].SetActive(false);
            }
        }
    }

    private void RefreshStarLevel(int _level)
    {
        // Stars stay hidden until the team level reaches 30.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < 30)
        {
            __StarRoot.SetActive(false);
            return;
        }
        __StarRoot.SetActive(true);
        // Every 5 levels raise all stars one tier and the remainder upgrades that many leading
        // stars: level 7 gives tier 1 with 2 upgraded, so stars 1 and 2 use "Icon_Star_Lv_2" and
        // stars 3 to 5 use "Icon_Star_Lv_1".
        int useStarLevel = _level / 5;
        int star = _level % 5;
        for (int i = 0; i < 5; i++)
        {
            // Only the upgraded tier is clamped to at most 3; the base tier is used as computed.
            string starLevel = i >= star ? useStarLevel.ToString() : Mathf.Clamp(useStarLevel + 1, 0, 3).ToString();
            RefIcon.SetSprite(Img_StarList[i], string.Format("Icon_Star_Lv_{0}", starLevel));
        }

    }

    private void RefreshRefineLevel(int _level,int _quality)
    {
        // Zero or negative levels clear the label; level 3 shows "+3", coloured by item quality.
        Txt_RefineLvl.text = _level <= 0 ? string.Empty : "+" + _level;
        Txt_RefineLvl.color = Constant.QualityColor[_quality];
    }

    private void RefreshStrengthLevel(int _level)
    {
        // Level 0 hides the enchant label; any other level, negative included, is formatted
        // through the localized "EquipUpgradeLevel" template.
        if (_level == 0)
        {
            txtEnchantLevel.gameObject.SetActive(false);

            return;
        }
        txtEnchantLevel.gameObject.SetActive(true);
        txtEnchantLevel.text = string.Format(GameMessage.GetLang("EquipUpgradeLevel"), _level);
    }
}
