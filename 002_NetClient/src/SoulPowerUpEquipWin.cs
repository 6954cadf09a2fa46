/*
 * Shows one row of a recycled scrolling list of combat-power suggestions. Awake caches the
 * controls of three alternative layouts. Init takes a CombatPowerSecondGuideData, shows the layout
 * chosen by fristGuideType, and for quantified entries calls SetSliderValue. SetSliderValue sums a
 * stat of the top six heroes or their equipment and divides it by the requirement for the current
 * team level. The Go button routes by secondGuideType to a window or QuicklySkipProcessor, and the
 * two scroll overrides rebind the row to the neighbouring data or hide it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Go_PowerUpListItem : PowerUpEquipInfiniteItem
{
    private List<HeroEquip> equipList = new List<HeroEquip>();       // 上阵英雄的装备列表
    private Button Btn_Go;                          // 跳转按钮
    private GameObject Go_LevelUp;                  // 英雄升级node
    private GameObject Go_Equip;                    // 道具 or 装备node
    private GameObject Go_Other;                    // 其他战力提升node
    private Image Img_Bg_Equip;
    private Image Img_Icon_Equip;
    private Image Img_Frame_Equip;
    private Text Txt_Name_Equip;
    private Text Txt_Description_Equip;
    private Image Img_Icon_LevelUp;
  
    private Text Txt_Name_LevelUp;
    private Text Txt_Description_LevelUp;
    private Image Img_Icon_Other;
    private Slider Pgb_Schedule_Other;
    private Text Txt_Name_Other;
    private Text Txt_Description_Other;
    private Text Txt_ProgressPercent;

    /// <summary>
    /// Assigned by Init and read later by SetSliderValue and Btn_Go_OnClick; it stays null until
    /// the first Init.
    /// </summary>
    private CombatPowerSecondGuideData data;

    /// <summary>
    /// base.Awake runs first. Every control is found by a fixed child path, so the names here must
    /// match the row prefab; transform.Find returns null for a missing child, and reading
    /// .gameObject from it throws.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Btn_Go = UGUITool.GetChildControl<Button>(gameObject, "Btn_Go");
        Go_LevelUp = transform.Find("Go_LevelUp").gameObject;
        Go_Equip = transform.Find("Go_Equip").gameObject;
        Go_Other = transform.Find("Go_Other").gameObject;

        Img_Bg_Equip = UGUITool.GetChildControl<Image>(Go_Equip, "Go_EquipIcon/Img_Bg");
        Img_Icon_Equip = UGUITool.GetChildControl<Image>(Go_Equip, "Go_EquipIcon/Img_Icon");
        Img_Frame_Equip = UGUITool.GetChildControl<Image>(Go_Equip, "Go_EquipIcon/Img_Frame");
        Txt_Name_Equip = UGUITool.GetChildControl<Text>(Go_Equip, "Txt_Name");
        Txt_Description_Equip = UGUITool.GetChildControl<Text>(Go_Equip, "Txt_Description");

        Img_Icon_LevelUp = UGUITool.GetChildControl<Image>(Go_LevelUp, "Img_Icon");
        Txt_Name_LevelUp = UGUITool.GetChildControl<Text>(Go_LevelUp, "Txt_Name");
        Txt_Description_LevelUp = UGUITool.GetChildControl<Text>(Go_LevelUp, "Txt_Description");

        Img_Icon_Other = UGUITool.GetChildControl<Image>(Go_Other, "Img_Icon");
        Pgb_Schedule_Other = UGUITool.GetChildControl<Slider>(Go_Other, "Pgb_Schedule");
        Txt_Name_Other = UGUITool.GetChildControl<Text>(Go_Other, "Txt_Name");
        Txt_Description_Other = UGUITool.GetChildControl<Text>(Go_Other, "Txt_Description");
        Txt_ProgressPercent = UGUITool.GetChildControl<Text>(Go_Other, "Txt_ProgressPercent");
    }

    protected override void OnDestroy()
    {
        Btn_Go.onClick.RemoveAllListeners();
    }

    public void Init(CombatPowerSecondGuideData _data)
    {
        data = _data;

        // Init runs again each time a recycled row gets new data. Clearing first keeps exactly one
        // handler, so one click does not fire the jump several times.
        Btn_Go.onClick.RemoveAllListeners();
        Btn_Go.onClick.AddListener(Btn_Go_OnClick);

        // AddMissingComponent reuses any ImageAction already on Go_Equip. RemovePressEvent drops
        // the handler left by the row's previous data, because only the getRes and getEquip cases
        // set a new one.
        ImageAction go_equip_action = UGUITool.AddMissingComponent<ImageAction>(Go_Equip);
        go_equip_action.RemovePressEvent();
        // Each handled case turns on exactly one of the three nodes and turns off the other two.
        switch (data.fristGuideType)
        {
            case CombatPowerFristGuideType.levelUp:           
                Go_LevelUp.SetActive(true);  
                Go_Equip.SetActive(false);
                Go_Other.SetActive(false);
                // How data.id is read depends on this type. Here and in the shared Other case it
                // is a RefPowerSubDic key; for getRes it is a RefUniformItem id; for getEquip it
                // is a RefEquip id whose ItemID leads to the RefUniformItem.
                RefPowerSubDic refPowerSubDicLevelUp = RefPowerSubDic.GetRefData(data.id);
                RefIcon.SetSprite(Img_Icon_LevelUp, refPowerSubDicLevelUp.icon);
                Txt_Name_LevelUp.text = GameMessage.GetLang(refPowerSubDicLevelUp.guideName);
                Txt_Description_LevelUp.text = GameMessage.GetLang(refPowerSubDicLevelUp.guideDes);
                break;
            case CombatPowerFristGuideType.getRes:          
                Go_LevelUp.SetActive(false);
                Go_Equip.SetActive(true);
                Go_Other.SetActive(false);
                RefUniformItem refdataRes = RefUniformItem.GetRefdata(data.id);
                RefIcon.SetSprite(Img_Bg_Equip, "equipQualityBG_" + refdataRes.Quality);
                RefIcon.SetSprite(Img_Icon_Equip, refdataRes.Icon);
                RefIcon.SetSprite(Img_Frame_Equip, "equipQualityFrame_" + refdataRes.Quality);
                Txt_Name_Equip.text = GameMessage.GetLang(refdataRes.Name);
                Txt_Description_Equip.text = GameMessage.GetLang(refdataRes.Description);

                // Pressing shows the tips for data.id and releasing closes them. The lambdas
                // capture the field data, not the value it holds now, so they read whatever data
                // the row holds when pressed.
                go_equip_action.SetPressEvent(0, () => {
                    GameMessage.OpenPressTips(data.id);
                }, () => {
                    GameMessage.ClosePressTips();
                });
                break;
            case CombatPowerFristGuideType.getEquip:
                Go_LevelUp.SetActive(false);
                Go_Equip.SetActive(true);
                Go_Other.SetActive(false);
                // The displayed sprites, name and description all come from the uniform item that
                // the equipment's ItemID points to, not from the RefEquip row itself.
                RefEquip refdata = RefEquip.GetRefData(data.id);
                RefIcon.SetSprite(Img_Bg_Equip, "equipQualityBG_" + RefUniformItem.GetRefdata(refdata.ItemID).Quality);
                RefIcon.SetSprite(Img_Icon_Equip, RefUniformItem.GetRefdata(refdata.ItemID).Icon);
                RefIcon.SetSprite(Img_Frame_Equip, "equipQualityFrame_" + RefUniformItem.GetRefdata(refdata.ItemID).Quality);
                Txt_Name_Equip.text = GameMessage.GetLang(RefUniformItem.GetRefdata(refdata.ItemID).Name);
                Txt_Description_Equip.text = GameMessage.GetLang(RefUniformItem.GetRefdata(refdata.ItemID).Description);
                go_equip_action.SetPressEvent(0, () => {
                    GameMessage.OpenEquipToolTip(data.id);
                }, () => {
                    GameMessage.CloseEquipToolTip();
                });
                break;
            // These four types share the Other layout; only RefPowerSubDic.isQuantify decides
            // whether progress is shown.
            case CombatPowerFristGuideType.getHero:
            case CombatPowerFristGuideType.heroUp:
            case CombatPowerFristGuideType.equipUp:
            case CombatPowerFristGuideType.ugcUp:
                Go_LevelUp.SetActive(false);
                Go_Equip.SetActive(false);
                Go_Other.SetActive(true);
                RefPowerSubDic refPowerSubDicOther = RefPowerSubDic.GetRefData(data.id);
                RefIcon.SetSprite(Img_Icon_Other, refPowerSubDicOther.icon);
                Txt_Name_Other.text = GameMessage.GetLang(refPowerSubDicOther.guideName);
                Txt_Description_Other.text = GameMessage.GetLang(refPowerSubDicOther.guideDes);
                // The bar and the percent text follow isQuantify together. SetSliderValue runs
                // only when they are visible, so hidden rows keep stale values that are never
                // seen.
                Pgb_Schedule_Other.gameObject.SetActive(refPowerSubDicOther.isQuantify);
                Txt_ProgressPercent.gameObject.SetActive(refPowerSubDicOther.isQuantify);
                if (refPowerSubDicOther.isQuantify)
                {
                    SetSliderValue();
                }            
                break;
            // An unhandled type changes no node, so the row keeps whichever layout its previous
            // data turned on.
            default: break;
        }
    }

    /// <summary>
    /// Detaches the Go handler without destroying the row; a later Init adds it back.
    /// </summary>
    public void UnInit()
    {
        Btn_Go.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Returns a ratio, not a percent. Any denominator within 1e-05 of zero gives 0 instead of
    /// Infinity or NaN. The ratio is not capped: 30 of 120 gives 0.25 and the text "25%", while 150
    /// of 100 gives 1.5 and the text "150%".
    /// </summary>
    private float CalculatePercent(float _numerator, float _denominator)
    {
        float percent = 0;
        if (Mathf.Abs(_denominator) < 1e-05f)
        {
            percent = 0;
        }
        else
        {
            percent = _numerator / _denominator;
        }
        return percent;
    }

    /// <summary>
    /// Collects the equipment of every slot of the top six heroes into equipList, then totals one
    /// stat chosen by data.secondGuideType. The total is divided by the matching field of
    /// RefPlayerExp for the current team level. equipList is a field that is reused across calls,
    /// so it is cleared first; without that, totals would keep growing each time the row is
    /// rebound.
    /// </summary>
    private void SetSliderValue()
    {
        int currentVal = 0;
        equipList.Clear();
        for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
        {
            for (int j = 0; j < HeroModule.BizHero.GetDataHeroEquipSlotInList(HeroModule.BizHero.GetTopSixHeroIdList()[i]).Count; j++)
            {
                equipList.Add(HeroModule.BizHero.GetDataHeroEquipSlotInList(HeroModule.BizHero.GetTopSixHeroIdList()[i])[j].Equip.Value);
            }
        }

        switch (data.secondGuideType)
        {
            case CombatPowerSecondGuideType.EquipStrengthening:
                for (int i = 0; i < equipList.Count; i++)
                {
                    // The equipment guide types count only items in slots 0, 1, 3 and 9; the Pyx
                    // case below counts only slots 4 and 5.
                    if (equipList[i].refEquipData.Slot == 0 || equipList[i].refEquipData.Slot == 1 || equipList[i].refEquipData.Slot == 9 || equipList[i].refEquipData.Slot == 3)
                    {
                        currentVal += equipList[i].EnchantLvl.Value;
                    }
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipUpReq);
                // The int cast truncates rather than rounds, so a ratio of 0.999 shows "99%".
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipUpReq) * 100));
                break;
            case CombatPowerSecondGuideType.EquipStarUp:
                for (int i = 0; i < equipList.Count; i++)
                {
                    if (equipList[i].refEquipData.Slot == 0 || equipList[i].refEquipData.Slot == 1 || equipList[i].refEquipData.Slot == 9 || equipList[i].refEquipData.Slot == 3)
                    {
                        currentVal += equipList[i].StarLv.Value;
                    }
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipStReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipStReq) * 100));
                break;
            case CombatPowerSecondGuideType.EquipRefine:
                for (int i = 0; i < equipList.Count; i++)
                {
                    if (equipList[i].refEquipData.Slot == 0 || equipList[i].refEquipData.Slot == 1 || equipList[i].refEquipData.Slot == 9 || equipList[i].refEquipData.Slot == 3)
                    {
                        currentVal += equipList[i].RefineLv.Value;
                    }
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipReReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipReReq) * 100));
                break;
            case CombatPowerSecondGuideType.EquipGly:
                for (int i = 0; i < equipList.Count; i++)
                {
                    if (equipList[i].refEquipData.Slot == 0 || equipList[i].refEquipData.Slot == 1 || equipList[i].refEquipData.Slot == 9 || equipList[i].refEquipData.Slot == 3)
                    {
                        for (int j = 0; j < equipList[i].EquipGlyphs.Count; j++)
                        {
                            currentVal += equipList[i].EquipGlyphs[j].Level;
                        }
                    }
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipGlReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipGlReq) * 100));
                break;
            case CombatPowerSecondGuideType.PyxStrengthening:
                for (int i = 0; i < equipList.Count; i++)
                {
                    if (equipList[i].refEquipData.Slot == 4 || equipList[i].refEquipData.Slot == 5)
                    {
                        currentVal += equipList[i].EnchantLvl.Value;
                    }
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipPyReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipPyReq) * 100));
                break;
            case CombatPowerSecondGuideType.HeroLevel:
                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    HeroModule.BoHeroInfoStruct boHeroInfoStruct = HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);
                    // Entries whose hero id is not positive are skipped, so empty positions add no
                    // level.
                    if (boHeroInfoStruct.id > 0)
                    {
                        currentVal += boHeroInfoStruct.level;
                    }
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLeReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLeReq) * 100));
                break;
            case CombatPowerSecondGuideType.HeroStarLevel:
                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    HeroModule.BoHeroInfoStruct boHeroInfoStruct = HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);
                    if (boHeroInfoStruct.id > 0)
                    {
                        currentVal += boHeroInfoStruct.starLevel;
                    }
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroStReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroStReq) * 100));
                break;
            case CombatPowerSecondGuideType.HeroRun:
                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    HeroModule.BoHeroInfoStruct boHeroInfoStruct = HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);
                    if (boHeroInfoStruct.id > 0)
                    {
                        currentVal += boHeroInfoStruct.rankLevel;
                    }
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroRuReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroRuReq) * 100));
                break;
            // Every listed hero adds six skill levels, with no id check. For example, levels 3, 3,
            // 2, 2, 2, 1 add 13 per hero.
            case CombatPowerSecondGuideType.HeroSkill:
                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    SkillTrainData skillTrainData = HeroModule.BizHero.GetHeroSkillTrainData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);

                    currentVal += skillTrainData.mobaLevel01;
                    currentVal += skillTrainData.mobaLevel02;
                    currentVal += skillTrainData.rageLevel01;
                    currentVal += skillTrainData.rageLevel02;
                    currentVal += skillTrainData.rageLevel03;
                    currentVal += skillTrainData.specialLevel;
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroSkReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroSkReq) * 100));
                break;
            case CombatPowerSecondGuideType.HeroTrain:
                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    HeroTrainResultData heroTrainResultData = HeroModule.BizHero.GetHeroTrainData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);

                    // The stats are integers, so each division truncates. For example, MaxHp 1030,
                    // PhyAtt 40, MagicAtt 10, PhyDef 90 and MagicDef 7 give 51 + 40 + 10 + 22 + 1
                    // = 124 for that hero.
                    currentVal += heroTrainResultData.MaxHp / 20;
                    currentVal += heroTrainResultData.PhyAtt;
                    currentVal += heroTrainResultData.MagicAtt;
                    currentVal += heroTrainResultData.PhyDef / 4;
                    currentVal += heroTrainResultData.MagicDef / 4;
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).herTrReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).herTrReq) * 100));
                break;
            case CombatPowerSecondGuideType.UgcCard:
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).ugcCaReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).ugcCaReq) * 100));
                break;
            case CombatPowerSecondGuideType.UgcTrap:
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).ugcTrReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).ugcTrReq) * 100));
                break;
            // Only positive hero ids are used. For each one, its star soul ids are resolved
            // through StarSoulModel, and only souls that resolve to a non-null object with a
            // positive level add that level.
            case CombatPowerSecondGuideType.heroStarSoul:
                for (int j = 0; j < HeroModule.BizHero.GetTopSixHeroIdList().Count; j++)
                {
                    if (HeroModule.BizHero.GetTopSixHeroIdList()[j] > 0)
                    {
                        List<int> starSoulIds = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel> ().GetStarSoulListByHero(HeroModule.BizHero.GetTopSixHeroIdList()[j]);
                        for (int i = 0; i < starSoulIds.Count; i++)
                        {
                            StarSoul starSoul = null;
                            Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>().TryGetStarSoul(starSoulIds[i], out starSoul);
                            if (starSoul != null && starSoul.level > 0)
                            {
                                currentVal += starSoul.level;
                            }
                        }
                    }
                }
                Pgb_Schedule_Other.value = CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).starSoulReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(currentVal, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).starSoulReq) * 100));
                break;
            default: break;
        }
    }

    /// <summary>
    /// The null check covers a click that arrives before any Init. Types without a case, such as
    /// the first-level-only ones, fall to default and do nothing.
    /// </summary>
    private void Btn_Go_OnClick()
    {
        if (data == null)
        {
            return;
        }
        switch (data.secondGuideType)
        {
            case CombatPowerSecondGuideType.Equip:
            case CombatPowerSecondGuideType.GetRes:       
                // The id is stored in the static ItemAcquiringWayWin.ItemId before OpenWindow, so
                // the window can read which item was asked for.
                ItemAcquiringWayWin.ItemId = data.id;
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
                break;
            case CombatPowerSecondGuideType.Stage:
                // Stage and toughStage open the same challenge entry, with the Normal and Elite
                // chapter types respectively.
                QuicklySkipProcessor.GotoSinglePlayerChallenge(ChapterLevelType.Normal);
                break;
            case CombatPowerSecondGuideType.EquipStarUp:
                QuicklySkipProcessor.GotoHeroEquipStarUp();
                break;
            case CombatPowerSecondGuideType.EquipRefine:
                QuicklySkipProcessor.GotoHeroEquipRefine();
                break;
            case CombatPowerSecondGuideType.EquipGly:
                QuicklySkipProcessor.GotoHeroEquipGlyphs();
                break;
            case CombatPowerSecondGuideType.PyxStrengthening:
                QuicklySkipProcessor.GotoHeroEquipPyxUpgrade();
                break;
            case CombatPowerSecondGuideType.EquipStrengthening:
                QuicklySkipProcessor.GotoHeroEquipStrengthen();
                break;
            case CombatPowerSecondGuideType.HeroLevel:
                QuicklySkipProcessor.GotoHeroLevelUp();
                break;
            case CombatPowerSecondGuideType.HeroRun:
                QuicklySkipProcessor.GotoHeroRune();
                break;
            case CombatPowerSecondGuideType.HeroSkill:
                QuicklySkipProcessor.GotoHeroSkillTrain();
                break; 
            case CombatPowerSecondGuideType.HeroStarLevel:
                QuicklySkipProcessor.GotoHeroStarUp();
                break;
            case CombatPowerSecondGuideType.HeroTrain:
                QuicklySkipProcessor.GotoHeroTrain();
                break;
            case CombatPowerSecondGuideType.UgcCard:
                // UgcCard, UgcTrap and ugcBattle all make this same call with the same three
                // flags.
                QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false,true,false);
                break;
            case CombatPowerSecondGuideType.UgcTrap:
                QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false,true,false);
                break;
            case CombatPowerSecondGuideType.heroStarSoul:
                QuicklySkipProcessor.GotoStarSoul();
                break;
            case CombatPowerSecondGuideType.loot:
                QuicklySkipProcessor.GotoRob();
                break;
            case CombatPowerSecondGuideType.ugcBattle:
                QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false,true,false);
                break;
            case CombatPowerSecondGuideType.dailyTask:
                QuicklySkipProcessor.GotoDailyQuest();
                break;
            case CombatPowerSecondGuideType.heroSummon:
                QuicklySkipProcessor.GotoLuckDraw();
                break;
            case CombatPowerSecondGuideType.toughStage:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(ChapterLevelType.Elite);
                break;

           default: break;
        }
    }

    /// <summary>
    /// Called when the scroll view moves this row from the front to the back. The row takes the
    /// next data item; null means the list is exhausted, so the row is hidden instead of showing
    /// its old data.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        CombatPowerSecondGuideData tmpData = powerUpEquipScrollView.GetNextItem();
        if (tmpData == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            Init(tmpData);
        }
    }

    /// <summary>
    /// The mirror of DoFirstToLast: the row takes the previous data item from the scroll view, or
    /// hides itself when there is none.
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        CombatPowerSecondGuideData tmpData = powerUpEquipScrollView.GetLastItem();
        if (tmpData == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            Init(tmpData);
        }
    }
}

/// <summary>
/// Carries one suggestion. fristGuideType picks the row layout in Init, secondGuideType picks both
/// the progress formula and the Go target, and the meaning of id depends on fristGuideType.
/// </summary>
public class CombatPowerSecondGuideData
{
    public CombatPowerFristGuideType fristGuideType;
    public CombatPowerSecondGuideType secondGuideType;
    public int id;

    public CombatPowerSecondGuideData(CombatPowerFristGuideType _fristGuideType, CombatPowerSecondGuideType _secondGuideType, int _id)
    {
        fristGuideType = _fristGuideType;
        secondGuideType = _secondGuideType;
        id = _id;
    }
}
