/*
 * Drives a forge-mastery window with five tabs: equipment upgrade, refine and star-up across four
 * gear slots, and relic upgrade and transcend across two relic slots. OnInitGUI caches every
 * widget by hierarchy path, OnPreOpen greys the tabs whose slot or team-level requirements fail,
 * and OnAfterOpen wires the buttons and picks a starting tab. Each tab switch goes through
 * SetUiInfo, which takes the lowest level among the tab's equipped items and finds the first
 * mastery tier whose RequireLevel is above it. The result is stored in the shared fields curType
 * and condition, which SetEquipInfo and SetAfterAttribute read afterwards, so both fields must be
 * set before those helpers run.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipMasterWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Close;
    private Button Btn_Upgrade;
    private Button Btn_Refine;
    private Button Btn_Enhance;
    private Button Btn_RelicEnhance;
    private Button Btn_RelicTranscend;

    private Text Txt_Title;
    private Text Txt_Tip;
    private Text Txt_Tip2;

    private Text Txt_Title2;
    private Text Txt_Before;
    private Text Txt_After;
    private Text Txt_LevelMaxTip;

    /// <summary>
    /// RequireLevel of the tier being worked toward, or of the last tier once all are reached; set
    /// in SetUiInfo and read by SetEquipInfo and SetAfterAttribute.
    /// </summary>
    private int condition;

    /// <summary>
    /// One row controller per displayed item: weapon, armor, leg and belt for equipment tabs; only
    /// the first two rows (the two relic slots) are used on relic tabs.
    /// </summary>
    private EquipMasterItemCtrl[] equipList = new EquipMasterItemCtrl[4];

    /// <summary>
    /// The four attribute arrays are filled in parallel loops in OnInitGUI and indexed together, so
    /// they must keep the same length as each other.
    /// </summary>
    private Text[] Txt_AttributeName = new Text[4];
    private Text[] Txt_AttributeValueBefore = new Text[4];
    private Text[] Txt_AttributeValueAfter = new Text[4];
    private Image[] Img_ArrowArray = new Image[4];

    /// <summary>
    /// Indexed in tab order (upgrade, refine, enhance, relic enhance, relic transcend); SetUiInfo
    /// shows checkmark i only when (int)type equals i + 1.
    /// </summary>
    private Image[] Img_Checkmark = new Image[5];

    /// <summary>
    /// Same tab order as Img_Checkmark; OnPreOpen greys or ungreys each entry to show whether its
    /// tab is usable.
    /// </summary>
    private ImageEffect[] Img_Effect = new ImageEffect[5];

    /// <summary>
    /// The tab whose data is shown; each button handler compares against it to skip reloading the
    /// tab that is already active.
    /// </summary>
    private EquipMasterType curType = EquipMasterType.EquipUpgrade;

    #region 系统函数

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // Every widget is resolved by a fixed path under this window's root, so renaming a node in
        // the prefab breaks the matching lookup here.
        Btn_Close = UGUITool.GetChildControl<Button>(this.gameObject, "Go_EquipMaster/Btn_Close");
        Btn_Upgrade = UGUITool.GetChildControl<Button>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_Upgrade");
        Btn_Refine = UGUITool.GetChildControl<Button>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_Refine");
        Btn_Enhance = UGUITool.GetChildControl<Button>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_Enhance");
        Btn_RelicEnhance = UGUITool.GetChildControl<Button>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_RelicEnhance");
        Btn_RelicTranscend = UGUITool.GetChildControl<Button>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_RelicTranscend");
        Txt_Title = UGUITool.GetChildControl<Text>(this.gameObject, "Go_EquipMaster/Go_EquipInfo/Go_Title/Txt_Title");

        for (int i = 0; i < equipList.Length; i++)
        {
            // AddMissingComponent attaches the row controller to Go_Equip0..Go_Equip3 if it is not
            // already present, so the controllers exist even when the prefab lacks them.
            equipList[i] = UGUITool.AddMissingComponent<EquipMasterItemCtrl>(this.transform.Find(string.Format("Go_EquipMaster/Go_EquipInfo/Go_EquipList/Go_Equip{0}", i)).gameObject);
        }

        Txt_Tip = UGUITool.GetChildControl<Text>(this.gameObject, "Go_EquipMaster/Go_Attribute/Txt_Tip");

        Txt_Tip2 = UGUITool.GetChildControl<Text>(this.gameObject, "Go_EquipMaster/Go_EquipInfo/Txt_Tip");

        Txt_Title2 = UGUITool.GetChildControl<Text>(this.gameObject, "Go_EquipMaster/Go_Attribute/Go_Title/Txt_Title");
        for (int i = 0; i < Txt_AttributeName.Length; i++)
        {
            Txt_AttributeName[i] = UGUITool.GetChildControl<Text>(this.gameObject, string.Format("Go_EquipMaster/Go_Attribute/Go_Attribute/Go_AttributeList/Go_Attribute{0}/Txt_Attribute", i));
        }
        for (int i = 0; i < Txt_AttributeValueBefore.Length; i++)
        {
            Txt_AttributeValueBefore[i] = UGUITool.GetChildControl<Text>(this.gameObject, string.Format("Go_EquipMaster/Go_Attribute/Go_Attribute/Go_AttributeList/Go_Attribute{0}/Txt_Num0", i));
        }
        for (int i = 0; i < Txt_AttributeValueAfter.Length; i++)
        {
            Txt_AttributeValueAfter[i] = UGUITool.GetChildControl<Text>(this.gameObject, string.Format("Go_EquipMaster/Go_Attribute/Go_Attribute/Go_AttributeList/Go_Attribute{0}/Txt_Num1", i));
            // The arrow images are fetched inside the after-value loop, which works only because
            // Img_ArrowArray has the same length as Txt_AttributeValueAfter.
            Img_ArrowArray[i] = UGUITool.GetChildControl<Image>(this.gameObject, string.Format("Go_EquipMaster/Go_Attribute/Go_Attribute/Go_AttributeList/Go_Attribute{0}/Img_Arrow", i));
        }
        Txt_Before = UGUITool.GetChildControl<Text>(this.gameObject, "Go_EquipMaster/Go_Attribute/Go_Attribute/Go_Before/Txt_Before");
        Txt_After = UGUITool.GetChildControl<Text>(this.gameObject, "Go_EquipMaster/Go_Attribute/Go_Attribute/Go_After/Txt_After");

        // Checkmark and effect slots 0..4 must follow the button order, since SetUiInfo and
        // OnPreOpen address them by index.
        Img_Checkmark[0] = UGUITool.GetChildControl<Image>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_Upgrade/Background/Checkmark");
        Img_Checkmark[1] = UGUITool.GetChildControl<Image>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_Refine/Background/Checkmark");
        Img_Checkmark[2] = UGUITool.GetChildControl<Image>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_Enhance/Background/Checkmark");
        Img_Checkmark[3] = UGUITool.GetChildControl<Image>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_RelicEnhance/Background/Checkmark");
        Img_Checkmark[4] = UGUITool.GetChildControl<Image>(this.gameObject, "Go_EquipMaster/Go_Btn/Btn_RelicTranscend/Background/Checkmark");

        Img_Effect[0] = UGUITool.AddMissingComponent<ImageEffect>(transform.Find("Go_EquipMaster/Go_Btn/Btn_Upgrade/Background").gameObject);
        Img_Effect[1] = UGUITool.AddMissingComponent<ImageEffect>(transform.Find("Go_EquipMaster/Go_Btn/Btn_Refine/Background").gameObject);
        Img_Effect[2] = UGUITool.AddMissingComponent<ImageEffect>(transform.Find("Go_EquipMaster/Go_Btn/Btn_Enhance/Background").gameObject);
        Img_Effect[3] = UGUITool.AddMissingComponent<ImageEffect>(transform.Find("Go_EquipMaster/Go_Btn/Btn_RelicEnhance/Background").gameObject);
        Img_Effect[4] = UGUITool.AddMissingComponent<ImageEffect>(transform.Find("Go_EquipMaster/Go_Btn/Btn_RelicTranscend/Background").gameObject);

        Txt_LevelMaxTip = UGUITool.GetChildControl<Text>(this.gameObject, "Go_EquipMaster/Go_Attribute/Txt_LevelMaxTip");
    }

    /// <summary>
    /// Recomputes the greyed state of all five tabs on every open, since equipped items and team
    /// level may have changed while the window was closed.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();


        // The upgrade tab needs all four gear slots filled; SetUiInfo reads each slot's item
        // without a null check.
        if (ItemManager.Instance.WeaponSlot.Equip.Value == null || ItemManager.Instance.ArmorSlot.Equip.Value == null || ItemManager.Instance.LegSlot.Equip.Value == null || ItemManager.Instance.BeltSlot.Equip.Value == null)
        {
            Img_Effect[0].BeginGray();
        }
        else
        {
            Img_Effect[0].EndGray();
        }

        // Refine adds a team-level gate from function-open row 25 on top of the four-slot rule;
        // the handler Btn_RefineOnClick checks the same two conditions.
        if (CharacterMgr.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(25).TeamLevelNeed || ItemManager.Instance.WeaponSlot.Equip.Value == null || ItemManager.Instance.ArmorSlot.Equip.Value == null || ItemManager.Instance.LegSlot.Equip.Value == null || ItemManager.Instance.BeltSlot.Equip.Value == null)
        {
            Img_Effect[1].BeginGray();
        }
        else
        {
            Img_Effect[1].EndGray();
        }

        // Star-up uses function-open row 46, the same row checked in Btn_EnhanceOnClick.
        if (CharacterMgr.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(46).TeamLevelNeed || ItemManager.Instance.WeaponSlot.Equip.Value == null || ItemManager.Instance.ArmorSlot.Equip.Value == null || ItemManager.Instance.LegSlot.Equip.Value == null || ItemManager.Instance.BeltSlot.Equip.Value == null)
        {
            Img_Effect[2].BeginGray();
        }
        else
        {
            Img_Effect[2].EndGray();
        }

        // Relic tabs depend only on the two Pyx slots, not on the gear slots.
        if (ItemManager.Instance.Pyx01Slot.Equip.Value == null || ItemManager.Instance.Pyx02Slot.Equip.Value == null)
        {
            Img_Effect[3].BeginGray();
        }
        else
        {
            Img_Effect[3].EndGray();
        }

        // Transcend also needs the team level from function-open row 48, matching
        // Btn_RelicTranscendOnClick.
        if (ItemManager.Instance.Pyx01Slot.Equip.Value == null || ItemManager.Instance.Pyx02Slot.Equip.Value == null || CharacterMgr.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(48).TeamLevelNeed)
        {
            Img_Effect[4].BeginGray();
        }
        else
        {
            Img_Effect[4].EndGray();
        }

    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on every open and all removed in OnPreClose, so each click fires its
        // handler exactly once per open cycle.
        Btn_Close.onClick.AddListener(Btn_CloseOnClick);
        Btn_Upgrade.onClick.AddListener(Btn_UpgradeOnClick);
        Btn_Refine.onClick.AddListener(Btn_RefineOnClick);
        Btn_Enhance.onClick.AddListener(Btn_EnhanceOnClick);
        Btn_RelicEnhance.onClick.AddListener(Btn_RelicEnhanceOnClick);
        Btn_RelicTranscend.onClick.AddListener(Btn_RelicTranscendOnClick);

        // Opens on the gear upgrade tab when all four gear slots are filled; otherwise on relic
        // upgrade when both relic slots are filled. If neither holds, SetUiInfo is not called and
        // the panels keep whatever they last showed.
        if (ItemManager.Instance.WeaponSlot.Equip.Value != null && ItemManager.Instance.ArmorSlot.Equip.Value != null && ItemManager.Instance.LegSlot.Equip.Value != null && ItemManager.Instance.BeltSlot.Equip.Value != null)
        {
            SetUiInfo(EquipMasterType.EquipUpgrade);
        }
        else if (ItemManager.Instance.Pyx01Slot.Equip.Value != null && ItemManager.Instance.Pyx02Slot.Equip.Value != null)
        {
            SetUiInfo(EquipMasterType.RelicUpgrade);
        }
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Close.onClick.RemoveAllListeners();
        Btn_Upgrade.onClick.RemoveAllListeners();
        Btn_Refine.onClick.RemoveAllListeners();
        Btn_Enhance.onClick.RemoveAllListeners();
        Btn_RelicEnhance.onClick.RemoveAllListeners();
        Btn_RelicTranscend.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Reports the escape key as unhandled while the window is not fully opened; otherwise closes
    /// it exactly as the close button does.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState != WindowState.Opened)
            return false;
        Btn_CloseOnClick();
        return true;
    }

    #endregion 系统函数

    #region

    private void Btn_CloseOnClick()
    {
        UIWindowController.Instance.CloseWindow("EquipMasterWin", true);
    }

    /// <summary>
    /// The slot check must come before the active-tab check and before SetUiInfo, because SetUiInfo
    /// reads EnchantLvl on all four slot items without checking them for null.
    /// </summary>
    private void Btn_UpgradeOnClick()
    {
        if (ItemManager.Instance.WeaponSlot.Equip.Value == null || ItemManager.Instance.ArmorSlot.Equip.Value == null || ItemManager.Instance.LegSlot.Equip.Value == null || ItemManager.Instance.BeltSlot.Equip.Value == null)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ForgeOpenTips_1"), 200f, 1f);
            return;
        }

        if (curType == EquipMasterType.EquipUpgrade)
        {
            return;
        }

        SetUiInfo(EquipMasterType.EquipUpgrade);
    }

    /// <summary>
    /// Checks run in order: slots filled, then team level from row 25, then same-tab; the first
    /// failing check shows its tip and stops.
    /// </summary>
    private void Btn_RefineOnClick()
    {
        if (ItemManager.Instance.WeaponSlot.Equip.Value == null || ItemManager.Instance.ArmorSlot.Equip.Value == null || ItemManager.Instance.LegSlot.Equip.Value == null || ItemManager.Instance.BeltSlot.Equip.Value == null)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ForgeOpenTips_2"), 200f, 1f);
            return;
        }

        if (CharacterMgr.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(25).TeamLevelNeed)
        {
            // Passes the required level as an argument of GetLang to fill the localized message.
            GameMessage.TipsMessage(GameMessage.GetLang("FunctionOpenLevelLimit", RefFunctionOpen.GetRefData(25).TeamLevelNeed), 200f, 1f);
            return;
        }

        if (curType == EquipMasterType.EquipRefine)
        {
            return;
        }

        SetUiInfo(EquipMasterType.EquipRefine);
    }

    private void Btn_EnhanceOnClick()
    {
        if (ItemManager.Instance.WeaponSlot.Equip.Value == null || ItemManager.Instance.ArmorSlot.Equip.Value == null || ItemManager.Instance.LegSlot.Equip.Value == null || ItemManager.Instance.BeltSlot.Equip.Value == null)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ForgeOpenTips_3"), 200f, 1f);
            return;
        }

        // The required level is read once from row 46 and reused for both the comparison and the
        // message.
        var functionState = RefFunctionOpen.GetRefData(46);
        if (functionState.TeamLevelNeed > CharacterMgr.Instance.TeamLevel.Value)
        {
            // Here the level goes into the message through string.Format on the localized text,
            // rather than as a GetLang argument as in the other handlers.
            var tips = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), functionState.TeamLevelNeed);

            GameMessage.TipsMessage(tips, 200f, 1f);
            return;
        }

        if (curType == EquipMasterType.EquipStarUp)
        {
            return;
        }

        SetUiInfo(EquipMasterType.EquipStarUp);
    }

    /// <summary>
    /// Relic upgrade has no level gate; only both relic slots must be filled.
    /// </summary>
    private void Btn_RelicEnhanceOnClick()
    {
        if (ItemManager.Instance.Pyx01Slot.Equip.Value == null || ItemManager.Instance.Pyx02Slot.Equip.Value == null)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ForgeOpenTips_4"), 200f, 1f);
            return;
        }

        if (curType == EquipMasterType.RelicUpgrade)
        {
            return;
        }

        SetUiInfo(EquipMasterType.RelicUpgrade);
    }

    private void Btn_RelicTranscendOnClick()
    {
        if (ItemManager.Instance.Pyx01Slot.Equip.Value == null || ItemManager.Instance.Pyx02Slot.Equip.Value == null)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ForgeOpenTips_5"), 200f, 1f);
            return;
        }

        // Transcend is gated by row 48 and reports it with the GeneralLock message rather than
        // FunctionOpenLevelLimit.
        if (CharacterMgr.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(48).TeamLevelNeed)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GeneralLock", RefFunctionOpen.GetRefData(48).TeamLevelNeed), 200f, 1f);
            return;
        }

        if (curType == EquipMasterType.RelicTranscend)
        {
            return;
        }

        SetUiInfo(EquipMasterType.RelicTranscend);
    }
    #endregion

    #region

    /// <summary>
    /// Rebuilds the whole window for one tab. It takes the minimum level of the tab's items, then
    /// walks the type's tiers (ids (int)type * 100 + 1, + 2, ...) to find the first one that
    /// minimum does not reach, and fills the before/after panels from it.
    /// </summary>
    private void SetUiInfo(EquipMasterType _type)
    {
        // curType is set first because SetEquipInfo, SetBeforeAttribute and SetAfterAttribute all
        // switch on it.
        curType = _type;
        for (int i = 0; i < Img_Checkmark.Length; i++)
        {
            Img_Checkmark[i].gameObject.SetActive(i + 1 == (int)_type);
        }

        int tempCurrentLevel = 0;

        switch (curType)
        {
            case EquipMasterType.EquipUpgrade:
                // Each ternary keeps the smaller value, so the chain yields the lowest level among
                // the four slots; for levels 5, 3, 7 and 4 it yields 3. The mastery tier depends
                // on the weakest item.
                tempCurrentLevel = ItemManager.Instance.WeaponSlot.Equip.Value.EnchantLvl.Value;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.ArmorSlot.Equip.Value.EnchantLvl.Value ? ItemManager.Instance.ArmorSlot.Equip.Value.EnchantLvl.Value : tempCurrentLevel;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.LegSlot.Equip.Value.EnchantLvl.Value ? ItemManager.Instance.LegSlot.Equip.Value.EnchantLvl.Value : tempCurrentLevel;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.BeltSlot.Equip.Value.EnchantLvl.Value ? ItemManager.Instance.BeltSlot.Equip.Value.EnchantLvl.Value : tempCurrentLevel;
                Txt_Title.text = GameMessage.GetLang("UpgradeProgress");
                Txt_Tip2.text = GameMessage.GetLang("UpgradeTips");
                break;
            case EquipMasterType.EquipRefine:
                tempCurrentLevel = ItemManager.Instance.WeaponSlot.Equip.Value.RefineLv.Value;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.ArmorSlot.Equip.Value.RefineLv.Value ? ItemManager.Instance.ArmorSlot.Equip.Value.RefineLv.Value : tempCurrentLevel;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.LegSlot.Equip.Value.RefineLv.Value ? ItemManager.Instance.LegSlot.Equip.Value.RefineLv.Value : tempCurrentLevel;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.BeltSlot.Equip.Value.RefineLv.Value ? ItemManager.Instance.BeltSlot.Equip.Value.RefineLv.Value : tempCurrentLevel;
                Txt_Title.text = GameMessage.GetLang("RefineProgress");
                Txt_Tip2.text = GameMessage.GetLang("RefineTips");
                break;
            case EquipMasterType.EquipStarUp:
                tempCurrentLevel = ItemManager.Instance.WeaponSlot.Equip.Value.StarLv.Value;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.ArmorSlot.Equip.Value.StarLv.Value ? ItemManager.Instance.ArmorSlot.Equip.Value.StarLv.Value : tempCurrentLevel;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.LegSlot.Equip.Value.StarLv.Value ? ItemManager.Instance.LegSlot.Equip.Value.StarLv.Value : tempCurrentLevel;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.BeltSlot.Equip.Value.StarLv.Value ? ItemManager.Instance.BeltSlot.Equip.Value.StarLv.Value : tempCurrentLevel;
                Txt_Title.text = GameMessage.GetLang("StarUpProgress");
                Txt_Tip2.text = GameMessage.GetLang("StarUpTips");
                break;
            case EquipMasterType.RelicUpgrade:
                // Relic tabs take the lower of the two Pyx slots' levels the same way.
                tempCurrentLevel = ItemManager.Instance.Pyx01Slot.Equip.Value.EnchantLvl.Value;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.Pyx02Slot.Equip.Value.EnchantLvl.Value ? ItemManager.Instance.Pyx02Slot.Equip.Value.EnchantLvl.Value : tempCurrentLevel;
                Txt_Title.text = GameMessage.GetLang("UpgradeProgress");
                Txt_Tip2.text = GameMessage.GetLang("PxyUpgradeTips");
                break;
            case EquipMasterType.RelicTranscend:
                tempCurrentLevel = ItemManager.Instance.Pyx01Slot.Equip.Value.PyxBreakLv.Value;
                tempCurrentLevel = tempCurrentLevel >= ItemManager.Instance.Pyx02Slot.Equip.Value.PyxBreakLv.Value ? ItemManager.Instance.Pyx02Slot.Equip.Value.PyxBreakLv.Value : tempCurrentLevel;
                Txt_Title.text = GameMessage.GetLang("TranscendProgress");
                Txt_Tip2.text = GameMessage.GetLang("TranscendTips");
                break;
            default:
                break;
        }

        // Tier rows for this type are looked up by key (int)type * 100 + tier, counting from tier
        // 1 with no gaps.
        var dict = RefequipForgeMaster.GetRefequipForgeMasterDataByType(curType);

        // The loop has no natural end; it stops only through one of the two breaks below.
        for (int i = 1; i >= 0; i++)
        {
            if (dict.ContainsKey((int)_type * 100 + i))
            {
                var tempdata = dict[(int)_type * 100 + i];
                // The first tier whose RequireLevel exceeds the minimum is the next goal. With
                // tier 1 needing 5, tier 2 needing 10 and a minimum of 7: i = 1 is skipped (5 is
                // not above 7), and i = 2 sets condition to 10, shows tier 1 as before and tier 2
                // as after.
                if (tempdata.RequireLevel > tempCurrentLevel)
                {
                    // condition must be set before SetEquipInfo and SetAfterAttribute, which both
                    // read it.
                    condition = tempdata.RequireLevel;
                    SetEquipInfo();
                    if (i == 1)
                    {
                        // With no tier reached yet, the before panel gets null, which makes it
                        // show zero values under tier 1's attribute names.
                        SetBeforeAttribute(null);
                        SetAfterAttribute(tempdata);
                    }
                    else
                    {
                        // The previous tier is fetched by Id - 1, which relies on consecutive ids
                        // within a type.
                        SetBeforeAttribute(RefequipForgeMaster.GetRefData(tempdata.Id - 1));

                        SetAfterAttribute(tempdata);
                    }
                    break;
                }
            }
            else
            {
                // A missing key after at least one tier means every tier is reached: the last tier
                // is shown as before and the after panel switches to its max-level state. If tier
                // 1 itself is missing, nothing is updated.
                if (i > 1)
                {
                    var tempdata = dict[(int)_type * 100 + i - 1];
                    condition = tempdata.RequireLevel; ;
                    SetEquipInfo();
                    SetBeforeAttribute(tempdata);
                    SetAfterAttribute(null);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Fills attribute names, arrows, current values and the current-tier title; null means no tier
    /// has been reached yet.
    /// </summary>
    private void SetBeforeAttribute(RefequipForgeMaster _refdata)
    {
        if (_refdata == null)
        {
            // Tier 1's row supplies the attribute names, so the zero values line up with the
            // attributes of the first goal tier.
            _refdata = RefequipForgeMaster.GetRefData(((int)curType * 100) + 1);
            for (int i = 0; i < Txt_AttributeName.Length; i++)
            {
                if (i < _refdata.AttrList.Count)
                {
                    Txt_AttributeName[i].gameObject.SetActive(true);
                    Img_ArrowArray[i].gameObject.SetActive(true);
                    Txt_AttributeName[i].text = GameMessage.GetLang(_refdata.AttrList[i].ToString());
                }
                else
                {
                    Img_ArrowArray[i].gameObject.SetActive(false);
                    Txt_AttributeName[i].gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < Txt_AttributeValueBefore.Length; i++)
            {
                if (i < _refdata.AttrList.Count)
                {
                    Txt_AttributeValueBefore[i].gameObject.SetActive(true);
                    // Attributes ordered after MovementSpeed in ActorPropertyType are shown as
                    // percentages, the rest as flat numbers.
                    if (_refdata.AttrList[i] > ActorPropertyType.MovementSpeed)
                    {
                        Txt_AttributeValueBefore[i].text = "+" + "0.00" + "%";
                    }
                    else
                    {
                        Txt_AttributeValueBefore[i].text = "+" + 0;
                    }
                }
                else
                {
                    Txt_AttributeValueBefore[i].gameObject.SetActive(false);
                }
            }

            Txt_Before.gameObject.SetActive(true);

            switch (curType)
            {
                case EquipMasterType.EquipUpgrade:
                    Txt_Before.text = GameMessage.GetLang("UpgradeTitle", 0);
                    break;
                case EquipMasterType.EquipRefine:
                    Txt_Before.text = GameMessage.GetLang("RefineTitle", 0);
                    break;
                case EquipMasterType.EquipStarUp:
                    Txt_Before.text = GameMessage.GetLang("StarUpTitle", 0);
                    break;
                case EquipMasterType.RelicUpgrade:
                    Txt_Before.text = GameMessage.GetLang("PxyUpgradeTitle", 0);
                    break;
                case EquipMasterType.RelicTranscend:
                    Txt_Before.text = GameMessage.GetLang("TranscendTitle", 0);
                    break;
                default:
                    break;
            }
            // The attribute panel's title mirrors the current-tier label.
            Txt_Title2.text = Txt_Before.text;
        }
        else
        {

            for (int i = 0; i < Txt_AttributeName.Length; i++)
            {
                if (i < _refdata.AttrList.Count)
                {
                    Txt_AttributeName[i].gameObject.SetActive(true);
                    Img_ArrowArray[i].gameObject.SetActive(true);
                    Txt_AttributeName[i].text = GameMessage.GetLang(_refdata.AttrList[i].ToString());
                }
                else
                {
                    Img_ArrowArray[i].gameObject.SetActive(false);
                    Txt_AttributeName[i].gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < Txt_AttributeValueBefore.Length; i++)
            {
                // Visibility depends on ValueList.Count while the text indexes AttrList[i], so
                // both lists are expected to be equally long.
                if (i < _refdata.ValueList.Count)
                {
                    Txt_AttributeValueBefore[i].gameObject.SetActive(true);
                    if (_refdata.AttrList[i] > ActorPropertyType.MovementSpeed)
                    {
                        // Percent values are stored scaled by 100: a stored 250 becomes 250 * 0.01
                        // = 2.50 and displays as "+2.50%".
                        Txt_AttributeValueBefore[i].text = "+" + (_refdata.ValueList[i] * 0.01f).ToString("f2") + "%";
                    }
                    else
                    {
                        Txt_AttributeValueBefore[i].text = "+" + _refdata.ValueList[i];
                    }
                }
                else
                {
                    Txt_AttributeValueBefore[i].gameObject.SetActive(false);
                }
            }

            Txt_Before.gameObject.SetActive(true);

            switch (curType)
            {
                case EquipMasterType.EquipUpgrade:
                    // Subtracting the type's hundreds gives back the tier number; an id of 103 on
                    // the upgrade tab shows tier 3.
                    Txt_Before.text = GameMessage.GetLang("UpgradeTitle", _refdata.Id - 100);
                    break;
                case EquipMasterType.EquipRefine:
                    Txt_Before.text = GameMessage.GetLang("RefineTitle", _refdata.Id - 200);
                    break;
                case EquipMasterType.EquipStarUp:
                    Txt_Before.text = GameMessage.GetLang("StarUpTitle", _refdata.Id - 300);
                    break;
                case EquipMasterType.RelicUpgrade:
                    Txt_Before.text = GameMessage.GetLang("PxyUpgradeTitle", _refdata.Id - 400);
                    break;
                case EquipMasterType.RelicTranscend:
                    Txt_Before.text = GameMessage.GetLang("TranscendTitle", _refdata.Id - 500);
                    break;
                default:
                    break;
            }
            Txt_Title2.text = Txt_Before.text;
        }
    }

    /// <summary>
    /// Fills next-tier values, title and tip; null means the last tier is reached, so next-tier
    /// widgets are hidden and the max-level tip is shown.
    /// </summary>
    private void SetAfterAttribute(RefequipForgeMaster _refdata)
    {
        if (_refdata == null)
        {
            for (int i = 0; i < Txt_AttributeValueAfter.Length; i++)
            {
                Txt_AttributeValueAfter[i].gameObject.SetActive(false);
            }

            Txt_After.gameObject.SetActive(false);
            Txt_Tip.gameObject.SetActive(false);
            // The max-level tip and the next-tier tip are always toggled opposite to each other.
            Txt_LevelMaxTip.gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < Txt_AttributeValueAfter.Length; i++)
            {
                if (i < _refdata.ValueList.Count)
                {
                    Txt_AttributeValueAfter[i].gameObject.SetActive(true);
                    if (_refdata.AttrList[i] > ActorPropertyType.MovementSpeed)
                    {
                        Txt_AttributeValueAfter[i].text = "+" + (_refdata.ValueList[i] * 0.01f).ToString("f2") + "%";
                    }
                    else
                    {
                        Txt_AttributeValueAfter[i].text = "+" + _refdata.ValueList[i];
                    }
                }
                else
                {
                    Txt_AttributeValueAfter[i].gameObject.SetActive(false);
                }
            }

            Txt_After.gameObject.SetActive(true);
            Txt_Tip.gameObject.SetActive(true);
            Txt_LevelMaxTip.gameObject.SetActive(false);
            switch (curType)
            {
                case EquipMasterType.EquipUpgrade:
                    Txt_After.text = GameMessage.GetLang("UpgradeTitle", _refdata.Id - 100);
                    // The tip shows condition, the level every item must reach for this tier;
                    // SetUiInfo sets it before calling here.
                    Txt_Tip.text = GameMessage.GetLang("NextUpgradeTips", condition);
                    break;
                case EquipMasterType.EquipRefine:
                    Txt_After.text = GameMessage.GetLang("RefineTitle", _refdata.Id - 200);
                    Txt_Tip.text = GameMessage.GetLang("NextRefineTips", condition);
                    break;
                case EquipMasterType.EquipStarUp:
                    Txt_After.text = GameMessage.GetLang("StarUpTitle", _refdata.Id - 300);
                    Txt_Tip.text = GameMessage.GetLang("NextStarUpTips", condition);
                    break;
                case EquipMasterType.RelicUpgrade:
                    Txt_After.text = GameMessage.GetLang("PxyUpgradeTitle", _refdata.Id - 400);
                    Txt_Tip.text = GameMessage.GetLang("NextPxyUpgradeTips", condition);
                    break;
                case EquipMasterType.RelicTranscend:
                    Txt_After.text = GameMessage.GetLang("TranscendTitle", _refdata.Id - 500);
                    Txt_Tip.text = GameMessage.GetLang("NextTranscendTips", condition);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Binds the item rows to the current tab's slots and marks each against condition; rows 2 and
    /// 3 are hidden on relic tabs and shown again on equipment tabs.
    /// </summary>
    private void SetEquipInfo()
    {
        switch (curType)
        {
            case EquipMasterType.EquipUpgrade:
            case EquipMasterType.EquipRefine:
            case EquipMasterType.EquipStarUp:
                equipList[0].Init(ItemManager.Instance.WeaponSlot.Equip.Value);
                equipList[1].Init(ItemManager.Instance.ArmorSlot.Equip.Value);
                equipList[2].Init(ItemManager.Instance.LegSlot.Equip.Value);
                equipList[3].Init(ItemManager.Instance.BeltSlot.Equip.Value);

                // SetState receives the tab type and the target level, so each row can be compared
                // against the tier goal.
                equipList[0].SetState(curType, condition);
                equipList[1].SetState(curType, condition);
                equipList[2].SetState(curType, condition);
                equipList[3].SetState(curType, condition);

                equipList[2].gameObject.SetActive(true);
                equipList[3].gameObject.SetActive(true);
                break;
            case EquipMasterType.RelicUpgrade:
            case EquipMasterType.RelicTranscend:
                equipList[0].Init(ItemManager.Instance.Pyx01Slot.Equip.Value);
                equipList[1].Init(ItemManager.Instance.Pyx02Slot.Equip.Value);
                equipList[0].SetState(curType, condition);
                equipList[1].SetState(curType, condition);

                equipList[2].gameObject.SetActive(false);
                equipList[3].gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    #endregion
}
