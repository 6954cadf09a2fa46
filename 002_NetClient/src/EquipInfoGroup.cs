/*
 * Fills a Unity UI equipment tooltip from a HeroEquip: icon, quality frame, name, type, level
 * texts and stars, then the basic, random, suit, glyph and break property sections. OnInitGUI must
 * run once first; it finds every child control by its hierarchy path and caches it in fields. The
 * show methods then only write text, sprites, colours and active flags on those cached objects.
 * OnShowEquipment is the one public entry and calls the section methods in a fixed order, and each
 * section hides itself when the equipment has nothing for it. Equipment in the Shortcut or LongCut
 * slot follows its own path: break level instead of refine level, no stars, no random properties
 * or glyph panel, and a break property section instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds cached references into one tooltip hierarchy, so one instance serves one panel and is
/// refilled for each equipment shown.
/// </summary>
public class EquipInfoGroup
{
    // 最多属性数
    private const int MAX_BASICPROPERTY_COUNT = 3;
    /// <summary>
    /// Random attributes past this count are skipped, not shown.
    /// </summary>
    private const int MAX_RANDOMPROPERTY_COUNT = 4;
    /// <summary>
    /// Number of suit text slots; the two-, three- and four-piece entries of a suit together must
    /// fit in this many, or the indexing in OnShowEquipmentSuitProperty throws.
    /// </summary>
    private const int MAX_SUITSPROPERTY_COUNT = 5;

    private GameObject parent;
    // 装备基本信息

    private GameObject goBasicInformation;                                  // 装备基本信息
    private Image imgEquipmentIcon;                                         // 装备Icon
    private Image imgQualityFrame;                                          // 品质框
    private Text txtName;                                                   // 名字
    private Text txtType;                                                   // 类型
    private Text txtEnchantLevel;                                           // 强化等级
    /// <summary>
    /// Shows the refine level for most slots and the break level for Shortcut and LongCut
    /// equipment.
    /// </summary>
    private Text Txt_RefineLvl;                                             // 精炼等级
    // 属性
    private GameObject goPropertyInformation;                               // 属性信息
    private GameObject goBasicProperties;                                   // 基本属性
    private GameObject goRandomProperties;                                  // 随机属性
    private GameObject goSuitsProperties;                                   // 套装属性
    private Text txtSuitsName;                                              // 套装名
    private Text txtSuitsCollection;                                        // 套装收集进度
    private Text[] txtBasicPropertyNameArray                                // 基本属性名
        = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] txtBasicPropertyArray                                    // 基本属性
        = new Text[MAX_BASICPROPERTY_COUNT];
    /// <summary>
    /// Whole row objects, toggled apart from the name and value texts inside them.
    /// </summary>
    private GameObject[] Go_PropertiesList                                  // 基本属性列表
        = new GameObject[MAX_BASICPROPERTY_COUNT];

    private Text[] txtRandomPropertyNameArray                               // 随机属性名
        = new Text[MAX_RANDOMPROPERTY_COUNT];
    private Text[] txtRandomPropertyArray                                   // 随机属性
        = new Text[MAX_RANDOMPROPERTY_COUNT];
    private GameObject[] goRandomPropertiesList                             // 随机属性列表
        = new GameObject[MAX_RANDOMPROPERTY_COUNT];

    private Text[] txtSuitsPropertyNameArray                                // 套装属性名
        = new Text[MAX_SUITSPROPERTY_COUNT];
    /// <summary>
    /// Value texts that pair index for index with txtSuitsPropertyNameArray.
    /// </summary>
    private Text[] txtSuitsPropertyStage                                   // 套装属性
        = new Text[MAX_SUITSPROPERTY_COUNT];

    private GameObject Go_BreakProperties;                                  // 突破属性
    /// <summary>
    /// Sized by the basic property count, so up to three break rows.
    /// </summary>
    private GameObject[] Go_BreakPropertiesList                             // 突破属性列表
        = new GameObject[MAX_BASICPROPERTY_COUNT];

    private Text[] Txt_BreakPropertyName                                    // 突破属性名
        = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] Txt_BreakPropertyValue                                   // 突破属性
        = new Text[MAX_BASICPROPERTY_COUNT];

    /// <summary>
    /// Five star images; RefreshStarLevel loops to the literal 5 and uses 5 as its divisor, so
    /// these must stay in step.
    /// </summary>
    private Image[] Img_StarList = new Image[5];
    // 星级
    private GameObject __StarRoot;

    private GameObject goGlyphsProperties;                                  //字纹属性
    /// <summary>
    /// Filled with exactly eight entries in OnInitGUI and indexed in step with _equip.EquipGlyphs.
    /// </summary>
    private List<GlyphsProperties> GlyphsPropertiesList = new List<GlyphsProperties>();
    /// <summary>
    /// Header inside the glyph panel, shown only when at least one glyph slot is unlocked.
    /// </summary>
    private GameObject goName;

    #region Init

    /// <summary>
    /// Does no setup: every control field stays null until OnInitGUI is called.
    /// </summary>
    public EquipInfoGroup()
    {}

    /// <summary>
    /// Must be called once before any show call. Unity's Transform.Find returns null for a missing
    /// path, so any Find-based lookup below throws if the prefab lacks that child.
    /// </summary>
    public void OnInitGUI(GameObject _parent)
    {
        parent = _parent;
        goBasicInformation = _parent.transform.GetChildControl<Transform>("Go_BasicInformation").gameObject;
        imgEquipmentIcon = goBasicInformation.GetChildControl<Image>("Img_frame/Img_Icon");
        imgQualityFrame = goBasicInformation.GetChildControl<Image>("Img_frame/Img_QualityFrame");
        txtType = goBasicInformation.GetChildControl<Text>("Go_EquipStrengthInfo/Txt_EquipType");
        txtName = goBasicInformation.GetChildControl<Text>("Go_Name/Txt_EquipName");
        txtEnchantLevel = goBasicInformation.GetChildControl<Text>("Go_EquipStrengthInfo/Txt_StrengthLevel");
        Txt_RefineLvl = goBasicInformation.GetChildControl<Text>("Go_Name/Txt_RefineLvl");

        goPropertyInformation = _parent.transform.GetChildControl<Transform>("Go_PropertyAndButton/Go_PropertyInformation").gameObject;
        goBasicProperties = _parent.transform.GetChildControl<Transform>("Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_BasicProperties").gameObject;
        goSuitsProperties = _parent.transform.GetChildControl<Transform>("Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_SuitsProperties").gameObject;
        goRandomProperties = _parent.transform.GetChildControl<Transform>("Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_RandomProperties").gameObject;

        txtSuitsName = goSuitsProperties.GetChildControl<Text>("Go_Name/Txt_SuitsName");
        txtSuitsCollection = goSuitsProperties.GetChildControl<Text>("Go_Name/Txt_SuitsCollection");

        for (int i = 0; i < txtBasicPropertyNameArray.Length; i++)
        {
            // Row paths are built as "Go_Properties_0" plus i + 1, so index 0 gives
            // Go_Properties_01 and index 2 gives Go_Properties_03; the fixed "0" prefix only fits
            // rows 1 to 9.
            txtBasicPropertyNameArray[i] = goBasicProperties.GetChildControl<Text>(string.Format("Go_Properties/Go_Properties_0{0}/Txt_BasicPropertyName", (i + 1).ToString()));
        }

        for (int i = 0; i < txtBasicPropertyArray.Length; i++)
        {
            txtBasicPropertyArray[i] = goBasicProperties.GetChildControl<Text>(string.Format("Go_Properties/Go_Properties_0{0}/Txt_BasicProperty", (i + 1).ToString()));
        }

        for (int i = 0; i < txtRandomPropertyNameArray.Length; i++)
        {
            txtRandomPropertyNameArray[i] = goRandomProperties.GetChildControl<Text>(string.Format("Go_Properties/Go_Properties_0{0}/Txt_RandomPropertyName", (i + 1).ToString()));
        }

        for (int i = 0; i < txtRandomPropertyArray.Length; i++)
        {
            txtRandomPropertyArray[i] = goRandomProperties.GetChildControl<Text>(string.Format("Go_Properties/Go_Properties_0{0}/Txt_RandomProperty", (i + 1).ToString()));
        }

        for (int i = 0; i < txtSuitsPropertyNameArray.Length; i++)
        {
            // Suit names and suit values sit in the same numbered rows, under Txt_SuitsProperty
            // and Txt_SuitsState.
            txtSuitsPropertyNameArray[i] = goSuitsProperties.GetChildControl<Text>(string.Format("Go_Properties/Go_Properties_0{0}/Txt_SuitsProperty", (i + 1).ToString()));
        }

        for (int i = 0; i < txtSuitsPropertyStage.Length; i++)
        {
            txtSuitsPropertyStage[i] = goSuitsProperties.GetChildControl<Text>(string.Format("Go_Properties/Go_Properties_0{0}/Txt_SuitsState", (i + 1).ToString()));
        }

        // Row containers are looked up with Transform.Find, unlike the texts above.
        for (int i = 0; i < Go_PropertiesList.Length; i++)
        {
            Go_PropertiesList[i] = goBasicProperties.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", (i + 1).ToString())).gameObject;
        }

        for (int i = 0; i < goRandomPropertiesList.Length; i++)
        {
            goRandomPropertiesList[i] = goRandomProperties.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", (i + 1).ToString())).gameObject;
        }

        __StarRoot = goBasicInformation.transform.GetChildControl<Transform>("Go_Star").gameObject;
        for (int i = 0; i < Img_StarList.Length; i++)
        {
            // Star names carry no zero prefix: Img_Star1 to Img_Star5.
            Img_StarList[i] = __StarRoot.GetChildControl<Image>(string.Format("Img_Star{0}", (i + 1)));
        }

        goGlyphsProperties = _parent.transform.Find("Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_GlyphsProperties").gameObject;
        // The glyph row count of eight is fixed here rather than by a constant, giving rows
        // Go_Properties_01 to Go_Properties_08.
        for (int i = 0; i < 8; i++)
        {
            GlyphsProperties legglyphs = new GlyphsProperties(goGlyphsProperties.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", (i + 1))).gameObject);
            GlyphsPropertiesList.Add(legglyphs);
        }

        goName = _parent.transform.Find("Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_GlyphsProperties/Go_Name").gameObject;

        Go_BreakProperties = _parent.transform.Find("Go_PropertyAndButton/Go_PropertyInformation/Go_ScrollRect/Go_BreakProperties").gameObject;
        // Break rows reuse the basic row child names, Txt_BasicPropertyName and Txt_BasicProperty,
        // but are found under the break root.
        for (int i = 0; i < MAX_BASICPROPERTY_COUNT; i++)
        {
            Go_BreakPropertiesList[i] = Go_BreakProperties.transform.Find(string.Format("Go_Properties/Go_Properties_0{0}", (i + 1))).gameObject;
            Txt_BreakPropertyName[i] = Go_BreakPropertiesList[i].GetChildControl<Text>("Txt_BasicPropertyName");
            Txt_BreakPropertyValue[i] = Go_BreakPropertiesList[i].GetChildControl<Text>("Txt_BasicProperty");
        }
    }

    #endregion Init

    #region Public

    /// <summary>
    /// A null equipment returns at once and leaves whatever the panel showed before.
    /// </summary>
    public void OnShowEquipment(HeroEquip _equip)
    {
        if (_equip == null)
            return;

        // 品质颜色
        RefUniformItem uniformData = _equip.Item.UniformRefdata;
        
        // The glyph section runs first; each later section writes only to its own controls.
        OnShowEquipmentGlyphsProperties(_equip);
        // 装备基本信息
        OnShowEquipmentBasicInformation(_equip);
        // 装备基本属性
        OnShowEquipmentBasicProperty(_equip);
        // 装备随机属性
        OnShowEquipmentRandomProperty(_equip);
        // 装备套装属性
        OnShowEquipmentSuitProperty(_equip);

        // 显示突破属性
        if (_equip.refEquipData.Slot == (int)EquipmentType.Shortcut || _equip.refEquipData.Slot == (int)EquipmentType.LongCut)
        {
            // The panel is switched on before the call because OnShowEquipBreakProperties switches
            // it off again when the break level is 0. Swapping these two lines would leave an
            // empty break panel visible.
            Go_BreakProperties.SetActive(true);
            OnShowEquipBreakProperties(_equip);
        }
        else
            Go_BreakProperties.SetActive(false);
    }

    /// <summary>
    /// Shows up to eight glyph slots. Locked slots are hidden, empty unlocked slots get a plain
    /// background, and filled slots show level, name and scaled value.
    /// </summary>
    private void OnShowEquipmentGlyphsProperties(HeroEquip _equip)
    {
        // Visible only for quality 4 and above outside Shortcut and LongCut. For a quality 4
        // weapon slot, the loop below still updates rows under the hidden panel.
        goGlyphsProperties.SetActive(_equip.Item.UniformRefdata.Quality >= 4 && _equip.refEquipData.Slot != (int)EquipmentType.Shortcut && _equip.refEquipData.Slot != (int)EquipmentType.LongCut);

        int count = 0;
        if (_equip.Item.UniformRefdata.Quality >= 4)
        {
            // Reads _equip.EquipGlyphs by the same index, so that list needs at least eight
            // entries.
            for (int i = 0; i < GlyphsPropertiesList.Count; i++)
            {
                GlyphsPropertiesList[i].Go_Properties.SetActive(_equip.EquipGlyphs[i].IsUnlock);
                if (_equip.EquipGlyphs[i].IsUnlock)
                {
                    count++;
                    // A SlotItemID of 0 marks an unlocked but empty slot. Level, name, value and
                    // the activated image are shown only for a filled slot.
                    GlyphsPropertiesList[i].Txt_Level.gameObject.SetActive(_equip.EquipGlyphs[i].SlotItemID != 0);
                    GlyphsPropertiesList[i].Txt_PropertiesName.gameObject.SetActive(_equip.EquipGlyphs[i].SlotItemID != 0);
                    GlyphsPropertiesList[i].Txt_Num.gameObject.SetActive(_equip.EquipGlyphs[i].SlotItemID != 0);
                    GlyphsPropertiesList[i].Img_Bg_Activate.gameObject.SetActive(_equip.EquipGlyphs[i].SlotItemID != 0);
                    if (_equip.EquipGlyphs[i].SlotItemID != 0)
                    {
                        RefGlyphs refGlyphs = RefGlyphs.GetRefData(_equip.EquipGlyphs[i].SlotItemID);
                        // Upgrade rows are keyed by glyph quality times 100 plus glyph level, so
                        // quality 3 at level 5 reads key 305.
                        RefGlyphsUp refGlyphsUp = RefGlyphsUp.GetRefData(refGlyphs.quality * 100 + _equip.EquipGlyphs[i].Level);
                        RefIcon.SetSprite(GlyphsPropertiesList[i].Img_Bg_Activate, refGlyphs.icon);
                        RefIcon.SetSprite(GlyphsPropertiesList[i].Img_Bg, string.Format("Icon_Glyphs_{0}", refGlyphs.quality));
                        GlyphsPropertiesList[i].Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _equip.EquipGlyphs[i].Level);
                        GlyphsPropertiesList[i].Txt_PropertiesName.text = GameMessage.GetLang(refGlyphs.name);
                        // A flat glyph truncates value times (1 + growth): value 50 with growth
                        // 0.2 shows "+ 60". A percent glyph multiplies by 100: 0.05 with growth
                        // 0.2 shows about "+ 6 %".
                        GlyphsPropertiesList[i].Txt_Num.text = refGlyphs.ifPer == 0 ? string.Format("+ {0}", (int)(refGlyphs.value * (1 + refGlyphsUp.growth))) : string.Format("+ {0} %", (refGlyphs.value * (1 + refGlyphsUp.growth)) * 100f);
                    }
                    else
                    {
                        // Empty unlocked slots always get the quality 1 background.
                        RefIcon.SetSprite(GlyphsPropertiesList[i].Img_Bg, string.Format("Icon_Glyphs_{0}", 1));
                    }
                }
            }

            // Under quality 4, neither the rows nor goName are touched, but the panel is hidden by
            // the line above.
            goName.SetActive(count > 0);
        }
    }

    #endregion Public

    #region OnShow

    /// <summary>
    /// Writes icon, frame, name, type and level texts. It routes the refine text to the break level
    /// for Shortcut and LongCut slots and to the refine level otherwise.
    /// </summary>
    private void OnShowEquipmentBasicInformation(HeroEquip _equip)
    {
        RefEquip equipRefData = _equip.refEquipData;
        RefUniformItem uniformData = _equip.Item.UniformRefdata;

        // With an empty icon name, both the icon and the quality frame keep the sprites from the
        // previous equipment.
        if (!string.IsNullOrEmpty(uniformData.Icon))
        {
            RefIcon.SetSprite(imgEquipmentIcon, uniformData.Icon);
            // Frame types other than Normal and Shard leave the frame sprite unchanged.
            switch ((ItemFrameType)uniformData.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", uniformData.Quality));
                    break;

                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", uniformData.Quality));
                    break;
            }
        }

        // Constant.QualityColor is indexed directly by quality, so it must have an entry for every
        // quality value in use.
        txtName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        txtName.text = GameMessage.GetLang(uniformData.Name);
        txtType.text = GameMessage.GetLang(equipRefData.TypeName);

        // 精炼等级 || 突破等级
        if (_equip.refEquipData.Slot == (int)EquipmentType.Shortcut || _equip.refEquipData.Slot == (int)EquipmentType.LongCut)
        {
            // 突破
            RefreshRefineLevel(_equip.PyxBreakLv.Value, _equip.Item.UniformRefdata.Quality);
            // Stars are hidden for these slots; for the rest, RefreshStarLevel decides.
            __StarRoot.SetActive(false);
        }
        else
        {
            // 精炼
            RefreshRefineLevel(_equip.RefineLv.Value, _equip.Item.UniformRefdata.Quality);
            RefreshStarLevel(_equip.StarLv.Value);
        }
        // Runs for every slot; a level of 0 hides the enchant text.
        RefreshStrengthLevel(_equip.EnchantLvl.Value);
    }

    /// <summary>
    /// Lists up to four random attributes, hiding the section for an empty list and for Shortcut
    /// and LongCut equipment.
    /// </summary>
    private void OnShowEquipmentRandomProperty(HeroEquip _equip)
    {
        // 不存在随机属性
        if (_equip.equipRandAttrList.Count == 0 || _equip.refEquipData.Slot == (int)EquipmentType.Shortcut || _equip.refEquipData.Slot == (int)EquipmentType.LongCut)
        {
            goRandomProperties.SetActive(false);
            return;
        }
        else
            goRandomProperties.SetActive(true);

        // Hides all four name and value texts first, so slots past the list count show no text.
        // The goRandomPropertiesList rows are not reset here and keep their previous active state.
        for (int i = 0; i < txtRandomPropertyNameArray.Length; i++)
        {
            txtRandomPropertyNameArray[i].gameObject.SetActive(false);
            txtRandomPropertyArray[i].gameObject.SetActive(false);
        }
        RefEquip equipRefData = _equip.refEquipData;

        for (int i = 0; i < _equip.equipRandAttrList.Count; i++)
        {
            // 现在最多只给4个随机属性拉
            if (i < MAX_RANDOMPROPERTY_COUNT)
            {
                // A null entry hides its whole row.
                if (_equip.equipRandAttrList[i] != null)
                {
                    int propertyId = _equip.equipRandAttrList[i]._id;
                    int value = _equip.equipRandAttrList[i]._value;
                    goRandomPropertiesList[i].SetActive(true);
                    txtRandomPropertyNameArray[i].gameObject.SetActive(true);
                    txtRandomPropertyArray[i].gameObject.SetActive(true);

                    string propertyName = GameMessage.GetLang(equipRefData.GetRandomPropertyName(propertyId).ToString());
                    txtRandomPropertyNameArray[i].text = propertyName;
                    txtRandomPropertyArray[i].color = Color.yellow;
                    if (equipRefData.IsRandomPropertyPencent(propertyId))
                    {
                        // A percent attribute is stored in hundredths of a percent: 250 shows
                        // "+2.5%".
                        txtRandomPropertyArray[i].text = "+" + (value / 100f).ToString() + "%";
                    }
                    else
                    {
                        // A flat attribute is shown as the raw integer, for example "+40".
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

    /// <summary>
    /// Fills up to three basic rows from the equipment reference data. Row 2 can then be replaced
    /// by the refine bonus.
    /// </summary>
    private void OnShowEquipmentBasicProperty(HeroEquip _equip)
    {
        // 不存在属性数据
        RefEquip equipRefData = _equip.refEquipData;
        // The section hides only when both lists are null or empty. Otherwise BaseAttributeType
        // and BaseAttributeValue are both read through Count below.
        if ((equipRefData.BaseAttributeValue == null || equipRefData.BaseAttributeValue.Count == 0) &&
            (equipRefData.SpecialAttributeValue == null || equipRefData.SpecialAttributeValue.Count == 0))
        {
            goBasicProperties.SetActive(false);
            return;
        }
        else
            goBasicProperties.SetActive(true);

        for (int i = 0; i < txtBasicPropertyNameArray.Length; i++)
        {
            // Name rows follow the length of BaseAttributeType, while value texts and rows follow
            // BaseAttributeValue, so the two lists are checked on their own.
            if (i < equipRefData.BaseAttributeType.Count)
            {                
                txtBasicPropertyNameArray[i].gameObject.SetActive(true);
                txtBasicPropertyNameArray[i].text = equipRefData.GetBasePropertyName(i);
            }
            else
            {
                txtBasicPropertyNameArray[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < txtBasicPropertyArray.Length; i++)
        {
            // 静态属性
            if (i < equipRefData.BaseAttributeValue.Count)
            {
                txtBasicPropertyArray[i].gameObject.SetActive(true);
                // Shortcut and LongCut values depend on enchant and break level. Other slots use
                // enchant, refine, star level, star phase and UnlockSlotLevel.
                if (_equip.refEquipData.Slot == (int)EquipmentType.Shortcut || _equip.refEquipData.Slot == (int)EquipmentType.LongCut)
                {
                    // The int cast truncates, so a computed 152.9 shows as "+152".
                    txtBasicPropertyArray[i].text = string.Format("+{0}", (int)equipRefData.GetPyxBasePropertyValue(i, _equip.EnchantLvl.Value, _equip.PyxBreakLv.Value));
                }
                else
                {
                    txtBasicPropertyArray[i].text = string.Format("+{0}", (int)equipRefData.GetBasePropertyValue(i, _equip.EnchantLvl.Value, _equip.RefineLv.Value, _equip.StarLv.Value,_equip.StarPhase.Value,_equip.UnlockSlotLevel));
                }
                Go_PropertiesList[i].SetActive(true);               
            }
            else
            {
                txtBasicPropertyArray[i].gameObject.SetActive(false);
                Go_PropertiesList[i].SetActive(false);              
            }            
        }

        // With a refine level above 0 and a matching refine row, the third slot is overwritten in
        // yellow with the refine special attribute, replacing any third base property.
        if (_equip.RefineLv.Value > 0)
        {
            RefEqurefine refRefine = RefEqurefine.GetRefData((_equip.Item.UniformRefdata.Quality), _equip.refEquipData.Slot, _equip.RefineLv.Value);
            if (refRefine != null)
            {
                Go_PropertiesList[2].SetActive(true);
                txtBasicPropertyArray[2].gameObject.SetActive(true);
                txtBasicPropertyNameArray[2].gameObject.SetActive(true);
                txtBasicPropertyArray[2].color = Color.yellow;
                txtBasicPropertyNameArray[2].color = Color.yellow;
                txtBasicPropertyNameArray[2].text = GameMessage.GetLang(refRefine.specialAttributeType.ToString());
                // The stored value is scaled by 0.01 and printed with two decimals: 1250 shows
                // "+12.50%".
                txtBasicPropertyArray[2].text = string.Format("+{0:f2}%", refRefine.specialAttributeValue * 0.01f);
            }
        }
    }

    /// <summary>
    /// Lists suit bonuses for two, three and four pieces in one run of text slots. Each is green
    /// once the hero's owned count of that suit reaches the tier, and gray before that.
    /// </summary>
    private void OnShowEquipmentSuitProperty(HeroEquip _equip)
    {
        if (_equip.refEquipData.SuitID == 0)
        {
            goSuitsProperties.SetActive(false);
            return;
        }

        RefEquipSuit refSuitData = RefEquipSuit.GetRefData(_equip.refEquipData.SuitID);
        if (_equip.refEquipData.SuitID == 0)
        {
            goSuitsProperties.SetActive(false);
            return;
        }
        // A suit id with no reference data logs an error and returns without changing the panel's
        // visibility.
        if (refSuitData == null)
        {
            CatDebugger.LogError(string.Format("不存在套装：{0}", _equip.refEquipData.SuitID));
            return;
        }

        int heroId = 0;
        int suitTotalNum = 0;
        int suitValuePosition = 0;

        // In the smithy, the count comes from the hero that owns the equipment (ActorID);
        // elsewhere it comes from the current hero.
        if (HeroEquipToolTipWin.Environment == HeroEquipToolTipWin.ApplicationEnvironment.Smithy)
        {
            heroId = _equip.ActorID;
            suitTotalNum = HeroModule.BizHero.GetHeroEquipSuitNum(heroId, _equip.refEquipData.SuitID);
        }
        else
        {
            heroId = HeroModule.BizHero.GetCurrentHero();
            suitTotalNum = HeroModule.BizHero.GetHeroEquipSuitNum(heroId, _equip.refEquipData.SuitID);
        }

        // Each entry takes the next free slot through suitValuePosition, so two-piece bonuses come
        // first, then three-piece, then four-piece.
        for (int i = 0; i < refSuitData.twoSuitItem.Count; i++)
        {
            // Keys at or above AttackPercent are percent bonuses stored in hundredths of a
            // percent; lower keys are flat values.
            if ((int)refSuitData.twoSuitKey[i] >= (int)PropertyDefine.AttackPercent) // 小于21的话是带后缀的，证明没有万分号
            {
                txtSuitsPropertyNameArray[suitValuePosition].text = string.Format("[{0}] {1}: {2}", 2, RefLanguage.GetLanguage("EquipSuit").Content, RefLanguage.GetLanguage(refSuitData.twoSuitKey[i].ToString()).Content);
                // A stored 500 shows as "+5%".
                txtSuitsPropertyStage[suitValuePosition].text = string.Format("+{0}%", refSuitData.twoSuitItem[i] / 100f);
                // Two-piece bonuses turn green once two or more pieces of this suit are counted.
                if (suitTotalNum >= 2)
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Constant.CatColorGreen;
                    txtSuitsPropertyStage[suitValuePosition].color = Constant.CatColorGreen;
                }
                else
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Color.gray;
                    txtSuitsPropertyStage[suitValuePosition].color = Color.gray;
                }
                suitValuePosition++;
            }
            else
            {
                txtSuitsPropertyNameArray[suitValuePosition].text = string.Format("[{0}] {1}: {2}", 2, RefLanguage.GetLanguage("EquipSuit").Content, RefLanguage.GetLanguage(refSuitData.twoSuitKey[i].ToString()).Content);
                // A flat bonus prints the stored number as is.
                txtSuitsPropertyStage[suitValuePosition].text = string.Format("+{0}", refSuitData.twoSuitItem[i]);
                if (suitTotalNum >= 2)
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Constant.CatColorGreen;
                    txtSuitsPropertyStage[suitValuePosition].color = Constant.CatColorGreen;
                }
                else
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Color.gray;
                    txtSuitsPropertyStage[suitValuePosition].color = Color.gray;
                }
                suitValuePosition++;
            }
        }

        // Three-piece bonuses continue from the slot left by the two-piece loop and need a count
        // of at least 3.
        for (int i = 0; i < refSuitData.threeSuitItem.Count; i++)
        {
            if ((int)refSuitData.threeSuitKey[i] >= (int)PropertyDefine.AttackPercent) // 小于21的话是带后缀的，证明没有万分号
            {
                txtSuitsPropertyNameArray[suitValuePosition].text = string.Format("[{0}] {1}: {2}", 3, RefLanguage.GetLanguage("EquipSuit").Content, RefLanguage.GetLanguage(refSuitData.threeSuitKey[i].ToString()).Content);
                txtSuitsPropertyStage[suitValuePosition].text = string.Format("+{0}%", refSuitData.threeSuitItem[i] / 100f);
                if (suitTotalNum >= 3)
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Constant.CatColorGreen;
                    txtSuitsPropertyStage[suitValuePosition].color = Constant.CatColorGreen;
                }
                else
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Color.gray;
                    txtSuitsPropertyStage[suitValuePosition].color = Color.gray;
                }
                suitValuePosition++;
            }
            else
            {
                txtSuitsPropertyNameArray[suitValuePosition].text = string.Format("[{0}] {1}: {2}", 3, RefLanguage.GetLanguage("EquipSuit").Content, RefLanguage.GetLanguage(refSuitData.threeSuitKey[i].ToString()).Content);
                txtSuitsPropertyStage[suitValuePosition].text = string.Format("+{0}", refSuitData.threeSuitItem[i]);
                if (suitTotalNum >= 3)
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Constant.CatColorGreen;
                    txtSuitsPropertyStage[suitValuePosition].color = Constant.CatColorGreen;
                }
                else
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Color.gray;
                    txtSuitsPropertyStage[suitValuePosition].color = Color.gray;
                }
                suitValuePosition++;
            }
        }

        // Four-piece bonuses follow the three-piece ones and need a count of at least 4.
        for (int i = 0; i < refSuitData.fourSuitItem.Count; i++)
        {
            if ((int)refSuitData.fourSuitKey[i] >= (int)PropertyDefine.AttackPercent) // 小于21的话是带后缀的，证明没有万分号
            {
                txtSuitsPropertyNameArray[suitValuePosition].text = string.Format("[{0}] {1}: {2}", 4, RefLanguage.GetLanguage("EquipSuit").Content, RefLanguage.GetLanguage(refSuitData.fourSuitKey[i].ToString()).Content);
                txtSuitsPropertyStage[suitValuePosition].text = string.Format("+{0}%", refSuitData.fourSuitItem[i] / 100f);
                if (suitTotalNum >= 4)
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Constant.CatColorGreen;
                    txtSuitsPropertyStage[suitValuePosition].color = Constant.CatColorGreen;
                }
                else
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Color.gray;
                    txtSuitsPropertyStage[suitValuePosition].color = Color.gray;
                }
                suitValuePosition++;
            }
            else
            {
                txtSuitsPropertyNameArray[suitValuePosition].text = string.Format("[{0}] {1}: {2}", 4, RefLanguage.GetLanguage("EquipSuit").Content, RefLanguage.GetLanguage(refSuitData.fourSuitKey[i].ToString()).Content);
                txtSuitsPropertyStage[suitValuePosition].text = string.Format("+{0}", refSuitData.fourSuitItem[i]);
                if (suitTotalNum >= 4)
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Constant.CatColorGreen;
                    txtSuitsPropertyStage[suitValuePosition].color = Constant.CatColorGreen;
                }
                else
                {
                    txtSuitsPropertyNameArray[suitValuePosition].color = Color.gray;
                    txtSuitsPropertyStage[suitValuePosition].color = Color.gray;
                }
                suitValuePosition++;
            }
        }

        // The suit name comes from the language table, like the bonus labels.
        txtSuitsName.text = RefLanguage.GetLanguage(refSuitData.suitName.ToString()).Content;
        // Shows owned pieces over the number of equipment ids in the suit, for example "2/4".
        txtSuitsCollection.text = string.Format("{0}/{1}", suitTotalNum, refSuitData.equipId.Count);

        // Slots at or past suitValuePosition are hidden, so three bonuses leave slots 3 and 4
        // hidden.
        for (int i = 0; i < txtSuitsPropertyNameArray.Length; i++)
        {
            if (suitValuePosition > i)
            {
                txtSuitsPropertyNameArray[i].gameObject.SetActive(true);
                txtSuitsPropertyStage[i].gameObject.SetActive(true);
            }
            else
            {
                txtSuitsPropertyNameArray[i].gameObject.SetActive(false);
                txtSuitsPropertyStage[i].gameObject.SetActive(false);
            }
        }
        goSuitsProperties.SetActive(true);
    }

    /// <summary>
    /// Shows one row per special attribute with the break bonus percent. The panel is hidden when
    /// the break level is 0, overriding the activation done by OnShowEquipment.
    /// </summary>
    private void OnShowEquipBreakProperties(HeroEquip hero)
    {
        if (hero.PyxBreakLv.Value == 0)
        {
            Go_BreakProperties.SetActive(false);
            return;
        }
        for (int i = 0; i < Go_BreakPropertiesList.Length; i++)
        {
            // The lookup depends only on quality and break level, so it returns the same row on
            // every pass.
            var pyxBreakRef = RefPyxBreak.GetRefData((hero.Item.UniformRefdata.Quality), hero.PyxBreakLv.Value);
            // The number of rows comes from SpecialAttributeType, but the label reads
            // BaseAttributeType at the same index, so that list must be at least as long.
            if (hero.refEquipData.SpecialAttributeType.Count > i)
            {
                Go_BreakPropertiesList[i].SetActive(true);
                Txt_BreakPropertyName[i].text = string.Format(GameMessage.GetLang("PyxBreakBasic"), GameMessage.GetLang(hero.refEquipData.BaseAttributeType[i].ToString()));
                // The coefficient is scaled by 0.01 and rounded: 1260 shows "+13%".
                Txt_BreakPropertyValue[i].text = string.Format("+{0}%", Mathf.RoundToInt(0.01f * pyxBreakRef.coefficient));
            }
            else
            {
                Go_BreakPropertiesList[i].SetActive(false);
            }
        }
    }

    #endregion OnShow

    #region Refresh

    // 刷新星级
    private void RefreshStarLevel(int _level)
    {
        // Stars stay hidden while the team level is below 30, whatever the equipment's star level.
        if (CharacterMgr.Instance.TeamLevel.Value < 30)
        {
            __StarRoot.SetActive(false);
            return;
        }

        __StarRoot.SetActive(true);

        // Every five levels make one tier, and the remainder counts lit stars. For level 7, the
        // tier is 1 and 2 stars are lit.
        int curLevelIndex = _level / 5;
        int lightUpStarCount = _level % 5;
        for (int i = 0; i < 5; i++)
        {
            // Lit stars use the next tier's sprite, clamped to 3, and the rest use the current
            // tier. Level 7 gives two Icon_Star_Lv_2 followed by three Icon_Star_Lv_1. The current
            // tier itself is not clamped, so level 20 gives five Icon_Star_Lv_4.
            string levelStr = i >= lightUpStarCount ? curLevelIndex.ToString() : Mathf.Clamp(curLevelIndex + 1, 0, 3).ToString();
            RefIcon.SetSprite(Img_StarList[i], string.Format("Icon_Star_Lv_{0}", levelStr));
        }
    }

    /// <summary>
    /// 刷新精炼等级
    /// </summary>
    /// <param name="_level"></param>
    private void RefreshRefineLevel(int _level, int _quality)
    {
        // Zero or negative levels clear the text; level 3 shows "+3". The same text is used for
        // the break level.
        Txt_RefineLvl.text = (_level <= 0) ? string.Empty : "+" + _level;
        // The colour follows the equipment quality, indexing Constant.QualityColor the same way as
        // the name colour.
        Txt_RefineLvl.color = Constant.QualityColor[_quality];
    }


    private void RefreshStrengthLevel(int _level)
    {
        // Only exactly 0 hides the text; any other value, negatives included, is formatted.
        if (_level == 0)
        {
            txtEnchantLevel.gameObject.SetActive(false);
            return;
        }
        else
        {
            txtEnchantLevel.gameObject.SetActive(true);
            // The localized EquipUpgradeLevel pattern receives the level as its first argument.
            txtEnchantLevel.text = string.Format(GameMessage.GetLang("EquipUpgradeLevel"), _level);
        }
    }

    #endregion Refresh
}
