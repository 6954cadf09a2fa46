/*
 * Shows the defeat screen after a dungeon battle and routes the player out of it. On open, the
 * restart button and the stage-time readout are shown or hidden by dungeon type, and SetUpType
 * scores ten growth areas as ratios of summed levels to the current team level's requirement, then
 * picks one of the two weakest to label and drive the middle pathway button. Click listeners are
 * attached after open and all removed before close. Button handlers leave the battle either by
 * sending a message or through QuitStage with a continuation that opens the next screen; the tower
 * path reloads tower data before letting the quit finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleFailureWin : UIBaseWindow
{
    private Button btnReStart;
    private Button btnQuit;
    /// <summary>
    /// The three pathway buttons each quit the stage first and then open a growth screen; only the
    /// middle one (btnEquipUp) changes its destination, following upType.
    /// </summary>
    private Button btnLuckDraw;
    private Button btnEquipUp;
    private Button btnPowerUp;
    
    /// <summary>
    /// Anchor object for the defeat effect played by PlayBoomEffect.
    /// </summary>
    private GameObject goFailure;

    /// <summary> 当前战斗倒计时 </summary>
    private GameObject Go_Time = null;
    /// <summary> 当前战斗倒计时 </summary>
    private Text Txt_Time = null;
    
    /// <summary>
    /// Icon and label inside Btn_Pathway2, rewritten on every open so they describe the screen that
    /// DoQuicklySkip(upType) will open.
    /// </summary>
    private Image imgBtn;
    private Text txtName;

    /// <summary>
    /// Chosen by SetUpType during OnPreOpen and read later by DoQuicklySkip, so the label shown and
    /// the screen opened come from the same value.
    /// </summary>
    private CombatPowerSecondGuideType upType;


    #region Init

    /// <summary>
    /// Looks up child controls by fixed hierarchy paths once; if the prefab's hierarchy is renamed,
    /// these lookups must change with it.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnReStart = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_ReStart");
        btnQuit = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_Quit");
        btnLuckDraw = UGUITool.GetChildControl<Button>(gameObject, "Go_Pathway/Btn_Pathway1");
        btnEquipUp = UGUITool.GetChildControl<Button>(gameObject, "Go_Pathway/Btn_Pathway2");
        btnPowerUp = UGUITool.GetChildControl<Button>(gameObject, "Go_Pathway/Btn_Pathway3");

        imgBtn = UGUITool.GetChildControl<Image>(gameObject, "Go_Pathway/Btn_Pathway2/Img_Btn");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Pathway/Btn_Pathway2/Text");

        goFailure = gameObject.transform.Find("Failure/Img_text").gameObject;

        this.Go_Time = this.transform.Find("Go_Time").gameObject;
        this.Txt_Time = UGUITool.GetChildControl<Text>(this.Go_Time, "Text_Time");
    }

    #endregion

    #region Logic

    /// <summary>
    /// Visibility is set before base.OnPreOpen, and upType must be chosen before the switch below
    /// reads it.
    /// </summary>
    protected override void OnPreOpen()
    {
        //UGC,爬塔模式没有重新挑战按钮,爬塔没有重新挑战功能
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode
            || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower
            || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial
            || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
        {
            btnReStart.gameObject.SetActive(false);
        }
        else
        {
            btnReStart.gameObject.SetActive(true);
        }

        //只有关卡挑战模式、爬塔模式、试炼模式显示倒计时
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower ||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            this.Go_Time.SetActive(true);
            // The stage time is floored to whole seconds before formatting, so 125.7 seconds is
            // shown as 125 seconds in hours-minutes-seconds form.
            this.Txt_Time.text = TimeUtil.ConvertSecondsToFormatStringHMS(Mathf
                .FloorToInt(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().StageTime));
        }
        else
        {
            this.Go_Time.SetActive(false);
        }

        base.OnPreOpen();

        // Recomputed on every open, so the suggested growth area can differ between two defeats.
        SetUpType();

        // Only the middle pathway button is relabelled; a type with no case here leaves the icon
        // and text from the last open.
        switch (upType)
        {
            case CombatPowerSecondGuideType.HeroLevel:
                RefIcon.SetSprite(imgBtn, "Icon_Quest_HeroTrain");
                txtName.text = GameMessage.GetLang("SystemName_4");
                break;
            case CombatPowerSecondGuideType.HeroRun:
                RefIcon.SetSprite(imgBtn, "Icon_UnLock_Rune");
                txtName.text = GameMessage.GetLang("SystemName_3");
                break;
            case CombatPowerSecondGuideType.HeroSkill:
                RefIcon.SetSprite(imgBtn, "Icon_UnLock_Skill");
                txtName.text = GameMessage.GetLang("SystemName_34");
                break;
            case CombatPowerSecondGuideType.HeroTrain:
                RefIcon.SetSprite(imgBtn, "Icon_Quest_HeroTrain");
                txtName.text = GameMessage.GetLang("SystemName_33");
                break;
            case CombatPowerSecondGuideType.heroStarSoul:
                RefIcon.SetSprite(imgBtn, "Icon_UnLock_Skill");
                txtName.text = GameMessage.GetLang("SystemName_57");
                break;
            case CombatPowerSecondGuideType.EquipStrengthening:
                RefIcon.SetSprite(imgBtn, "Icon_Quest_Equip");
                txtName.text = GameMessage.GetLang("SystemName_8");
                break;
            case CombatPowerSecondGuideType.EquipStarUp:
                RefIcon.SetSprite(imgBtn, "Icon_Quest_Equip");
                txtName.text = GameMessage.GetLang("SystemName_46");
                break;
            case CombatPowerSecondGuideType.EquipRefine:
                RefIcon.SetSprite(imgBtn, "Icon_Quest_Equip");
                txtName.text = GameMessage.GetLang("SystemName_25");
                break;
            case CombatPowerSecondGuideType.PyxStrengthening:
                RefIcon.SetSprite(imgBtn, "Icon_Quest_Arena");
                txtName.text = GameMessage.GetLang("SystemName_47");
                break;
            case CombatPowerSecondGuideType.HeroStarLevel:
                RefIcon.SetSprite(imgBtn, "Icon_Quest_HeroTrain");
                txtName.text = GameMessage.GetLang("SystemName_11");
                break;
        }
    }



    /// <summary>
    /// Listeners are added on each open; the matching RemoveAllListeners in OnPreClose keeps a
    /// single handler per button when the window is reopened.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnReStart.onClick.AddListener(BtnReStart_OnClick);
        btnQuit.onClick.AddListener(BtnQuit_OnClick);
        btnLuckDraw.onClick.AddListener(BtnUpWayLuckDraw_OnClick);
        btnEquipUp.onClick.AddListener(BtnUpWayEquipUp_OnClick);
        btnPowerUp.onClick.AddListener(BtnUpWayPowerUp_OnClick);

		// In the level-challenge mode, while the GuideAward step is not finished, the
		// battle_failure_1 guide is opened on top of this window.
		if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.GuideAward))
		{
			Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.battle_failure_1, 0, true);
		}
    }

    /// <summary>
    /// Removes every listener on these buttons, including any not added by OnAfterOpen.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnReStart.onClick.RemoveAllListeners();
        btnQuit.onClick.RemoveAllListeners();
        btnLuckDraw.onClick.RemoveAllListeners();
        btnEquipUp.onClick.RemoveAllListeners();
        btnPowerUp.onClick.RemoveAllListeners();
    }

    #endregion

    #region UI Event

    /// <summary>
    /// The restart button is hidden for UGC, Tower, Trial and BossInvade in OnPreOpen, so the first
    /// two branches below only run if it is shown some other way.
    /// </summary>
    private void BtnReStart_OnClick()
    {
        // For online battles the network battle state is cleared before leaving or restarting.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            Singleton<NetBattleMgr>.Instance.Clear();
        }

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode||
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade || 
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            MsgSender.SendMsg(SendType.QuitStage);
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {
            //爬塔模式
            ProcessTowerQuit();
        }
        else
        {
            // Every other dungeon type asks for the same battle to be replayed.
            MsgSender.SendMsg(SendType.ReStartBattle);
        }
    }

    /// <summary>
    /// Tower mode needs the tower data reload in ProcessTowerQuit; all other modes just send
    /// QuitStage.
    /// </summary>
    private void BtnQuit_OnClick()
    {
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            Singleton<NetBattleMgr>.Instance.Clear();
        }

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {   //爬塔模式
            ProcessTowerQuit();
        }
        else
        {
            MsgSender.SendMsg(SendType.QuitStage);
        }
    }

    /// <summary>
    /// Does nothing unless the current stage casts to DungeonStage; the -1 argument is passed to
    /// QuitStage unchanged.
    /// </summary>
    private void BtnUpWayLuckDraw_OnClick()
    {
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (stage)
        {
            // QuitStage hands the continuation a callback; the lucky-draw screen is opened first
            // and then __cb is called so the quit completes.
            stage.QuitStage(-1, __cb=>
            {
                QuicklySkipProcessor.GotoLuckDraw();
                __cb();
            });
        }
    }

    private void BtnUpWayEquipUp_OnClick()
    {
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (stage)
        {
            stage.QuitStage(-1,__cb=>
            {
                // Opens whichever growth screen matches upType, the same choice that set this
                // button's icon and label.
                DoQuicklySkip(upType);
                __cb();
            });
        }
    }

    private void BtnUpWayPowerUp_OnClick()
    {
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (stage)
        {
            stage.QuitStage(-1,__cb=>
            {
                Singleton<UIWindowController>.Instance.OpenWindow("PowerUpWin", null, null);
                __cb();
            });
        }
    }

    #endregion

    /// <summary>
    /// Stops any effect already on goFailure before playing, so repeated calls do not stack two
    /// copies.
    /// </summary>
    private void PlayBoomEffect()
    {
        if (goFailure == null)
            return;
        Singleton<SFXPlay>.Instance.Stop(goFailure);
        Singleton<SFXPlay>.Instance.PlayUIEffect(goFailure, "E_UI_BattleFailure_1", 100, true, WindowType.Normal, 0);
    }

    #region tower

    /// <summary>
    /// 爬塔模式需要重新请求爬塔数据
    /// </summary>
    private void ProcessTowerQuit()
    {
        //塔层退出
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // Nothing happens when the current stage is not a DungeonStage, and the quit is then not
        // sent.
        if (stage)
        {
            stage.QuitStage(-1,__cb =>
            {
                // The tower model is fetched inside the continuation, after QuitStage has started
                // but before __cb is called.
                var towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
                // If the request fails, __cb is called at once, so the quit still finishes.
                towerModel.RequestTowerInfo((_ok) =>
                {
                    // On success the tower window is opened with a fresh TowerBiz, and only once
                    // it has opened is __cb called and every other window closed.
                    if (_ok)
                    {
                        TowerBiz biz = new TowerBiz();
                        Singleton<UIWindowController>.Instance.OpenWindow(TowerWin.towerWinName, biz, win =>
                        {
                            __cb();//这里必须请求完爬塔数据后才发送退出请求
                            Singleton<UIWindowController>.Instance.CloseAllOtherWindow(TowerWin.towerWinName);
                        });
                    }
                    else
                    {
                        __cb();
                    }
                });
            });
        }
    }

    #endregion

    #region 评分计算

    /// <summary>
    /// Returns a plain ratio, not a percentage: 30 over 60 gives 0.5. A denominator within 0.00001
    /// of zero yields 0 instead of dividing.
    /// </summary>
    private float CalculatePercent(float _numerator, float _denominator)
    {
        float result = 0f;

        if (Mathf.Abs(_denominator) < 0.00001f)
        {
            result = 0f;
        }
        else
        {
            result = _numerator / _denominator;
        }

        return result;
    }

    /// <summary>
    /// Shared buffer for equipment on the top six heroes; GetCombatPowerValue clears and refills it
    /// at each call, so it only holds the latest call's items.
    /// </summary>
    List<HeroEquip> equipList = new List<HeroEquip>();
    /// <summary>
    /// Returns -1 when the area is locked at the current team level, or for a type with no case;
    /// otherwise the summed value divided by that team level's requirement from RefPlayerExp.
    /// </summary>
    float GetCombatPowerValue(CombatPowerSecondGuideType _type)
    {
        int tmpValue = 0;
        equipList.Clear();

        // The equipment list is built for every type, including hero-only types that never read
        // it.
        for (int j = 0; j < HeroModule.BizHero.GetTopSixHeroIdList().Count; j++)
        {
            for (int i = 0; i < HeroModule.BizHero.GetDataHeroEquipSlotInList(HeroModule.BizHero.GetTopSixHeroIdList()[j]).Count; i++)
            {
                equipList.Add(HeroModule.BizHero.GetDataHeroEquipSlotInList(HeroModule.BizHero.GetTopSixHeroIdList()[j])[i].Equip.Value);
            }
        }

        switch (_type)
        {
            #region 装备强化
            case CombatPowerSecondGuideType.EquipStrengthening:
                RefFunctionOpen refEquipStrengthOpen = RefFunctionOpen.GetRefData(8);
                // If the team level is below this record's TeamLevelNeed, -1 is returned so
                // SetUpType leaves the area out.
                if (refEquipStrengthOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    return -1f;
                }

                for (int i = 0; i < equipList.Count; i++)
                {
                    // Only equipment in slots 0, 1, 3 and 9 counts here; for example enchant
                    // levels 10, 12, 8 and 10 sum to 40, and with equipUpReq 80 the result is 0.5.
                    if (equipList[i].refEquipData.Slot == 0 ||
                        equipList[i].refEquipData.Slot == 1 ||
                        equipList[i].refEquipData.Slot == 9 ||
                        equipList[i].refEquipData.Slot == 3)
                    {
                        tmpValue += equipList[i].EnchantLvl.Value;
                    }
                }

                // The requirement row is chosen by the current team level, so the same equipment
                // can score lower after the team levels up.
                return this.CalculatePercent(tmpValue, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipUpReq);
            #endregion

            #region 装备进阶
            case CombatPowerSecondGuideType.EquipStarUp:
                RefFunctionOpen refEquipStarOpen = RefFunctionOpen.GetRefData(46);
                if (refEquipStarOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    return -1f;
                }

                for (int i = 0; i < equipList.Count; i++)
                {
                    if (equipList[i].refEquipData.Slot == 0 ||
                        equipList[i].refEquipData.Slot == 1 ||
                        equipList[i].refEquipData.Slot == 9 ||
                        equipList[i].refEquipData.Slot == 3)
                    {
                        tmpValue += equipList[i].StarLv.Value;
                    }
                }

                return this.CalculatePercent(tmpValue, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipStReq);
            #endregion

            #region 装备精炼
            case CombatPowerSecondGuideType.EquipRefine:
                RefFunctionOpen refEquipRefineOpen = RefFunctionOpen.GetRefData(25);
                if (refEquipRefineOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    return -1f;
                }

                for (int i = 0; i < equipList.Count; i++)
                {
                    if (equipList[i].refEquipData.Slot == 0 ||
                        equipList[i].refEquipData.Slot == 1 ||
                        equipList[i].refEquipData.Slot == 9 ||
                        equipList[i].refEquipData.Slot == 3)
                    {
                        tmpValue += equipList[i].RefineLv.Value;
                    }
                }
                return this.CalculatePercent(tmpValue, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipReReq);
            #endregion

            #region 白玉强化
            case CombatPowerSecondGuideType.PyxStrengthening:
                RefFunctionOpen refEquipPyxOpen = RefFunctionOpen.GetRefData(47);
                if (refEquipPyxOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    return -1f;
                }

                for (int i = 0; i < equipList.Count; i++)
                {
                    // This area counts only slots 4 and 5, summing their enchant levels.
                    if (equipList[i].refEquipData.Slot == 4 || equipList[i].refEquipData.Slot == 5)
                    {
                        tmpValue += equipList[i].EnchantLvl.Value;
                    }
                }
                return this.CalculatePercent(tmpValue, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipPyReq);
            #endregion

            #region 英雄等级
            case CombatPowerSecondGuideType.HeroLevel:
                RefFunctionOpen refHeroLevelOpen = RefFunctionOpen.GetRefData(4);
                if (refHeroLevelOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    return -1f;
                }

                // Entries whose hero id is not positive add nothing, so an empty place among the
                // top six lowers the sum without an error.
                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    HeroModule.BoHeroInfoStruct tmpHeroInfo = HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);

                    if (tmpHeroInfo.id > 0)
                    {
                        tmpValue += tmpHeroInfo.level;
                    }
                }
                return CalculatePercent(tmpValue, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLeReq);
            #endregion

            #region 英雄星级

            case CombatPowerSecondGuideType.HeroStarLevel:
                RefFunctionOpen refHeroStarlevelOpen = RefFunctionOpen.GetRefData(11);
                    if (refHeroStarlevelOpen.TeamLevelNeed >
                        Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                    {
                        return -1f;
                    }
                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                    {
                        HeroModule.BoHeroInfoStruct heroInfo =
                            HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);

                        if (heroInfo.id > 0)
                        {
                            tmpValue += heroInfo.starLevel;
                        }
                    }
                    return CalculatePercent(tmpValue,
                        RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroStReq);

                #endregion
                #region 英雄符文

            case CombatPowerSecondGuideType.HeroRun:
                RefFunctionOpen refHeroRunOpen = RefFunctionOpen.GetRefData(3);
                if (refHeroRunOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    return -1f;
                }

                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    HeroModule.BoHeroInfoStruct tmpHeroInfo = HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);
                    if (tmpHeroInfo.id > 0)
                    {
                        tmpValue += tmpHeroInfo.rankLevel;
                    }
                }
                return this.CalculatePercent(tmpValue, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroRuReq);
                #endregion
            #region 英雄技能
            case CombatPowerSecondGuideType.HeroSkill:
                RefFunctionOpen refHeroSkillOpen = RefFunctionOpen.GetRefData(34);
                if (refHeroSkillOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    return -1f;
                }

                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    // All six skill levels of each top-six hero are added, with no hero-id check.
                    SkillTrainData tmpSkillTrainData = HeroModule.BizHero.GetHeroSkillTrainData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);
                    tmpValue += tmpSkillTrainData.mobaLevel01;
                    tmpValue += tmpSkillTrainData.mobaLevel02;
                    tmpValue += tmpSkillTrainData.rageLevel01;
                    tmpValue += tmpSkillTrainData.rageLevel02;
                    tmpValue += tmpSkillTrainData.rageLevel03;
                    tmpValue += tmpSkillTrainData.specialLevel;
                }
                return this.CalculatePercent(tmpValue, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroSkReq);
            #endregion

            #region 英雄培养
            case CombatPowerSecondGuideType.HeroTrain:
                RefFunctionOpen refHeroTrainOpen = RefFunctionOpen.GetRefData(33);
                if (refHeroTrainOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    return -1f;
                }

                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    HeroTrainResultData tmpHeroTrainResultData = HeroModule.BizHero.GetHeroTrainData(HeroModule.BizHero.GetTopSixHeroIdList()[i]);
                    // The stats are scaled before adding: MaxHp 1000 adds 50, PhyAtt 30 adds 30,
                    // PhyDef 10 adds 2, since the divisions keep whole numbers.
                    tmpValue += (tmpHeroTrainResultData.MaxHp / 20);
                    tmpValue += tmpHeroTrainResultData.PhyAtt;
                    tmpValue += tmpHeroTrainResultData.MagicAtt;
                    tmpValue += (tmpHeroTrainResultData.PhyDef / 4);
                    tmpValue += (tmpHeroTrainResultData.MagicDef / 4);
                }

                return this.CalculatePercent(tmpValue, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).herTrReq);
            #endregion

            #region 星魂
            case CombatPowerSecondGuideType.heroStarSoul:
                RefFunctionOpen rStarSoulOpen = RefFunctionOpen.GetRefData(57);
                if (rStarSoulOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
                {
                    return -1f;
                }
                // Hero ids that are not positive are skipped; for the rest, each listed star soul
                // is looked up and its level added when it is found and above zero.
                for (int i = 0; i < HeroModule.BizHero.GetTopSixHeroIdList().Count; i++)
                {
                    if (HeroModule.BizHero.GetTopSixHeroIdList()[i] > 0)
                    {
                        List<int> tmpStarSoulBos =
                            Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>()
                                .GetStarSoulListByHero(HeroModule.BizHero.GetTopSixHeroIdList()[i]);

                        for (int j = 0; j < tmpStarSoulBos.Count; j++)
                        {
                            StarSoul tmpstarSoulBo = null;
                            Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>().TryGetStarSoul(tmpStarSoulBos[j], out tmpstarSoulBo);

                            if (tmpstarSoulBo != null && tmpstarSoulBo.level > 0)
                            {
                                tmpValue += tmpstarSoulBo.level;
                            }
                        }
                    }
                }

                return CalculatePercent(tmpValue,
                RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).starSoulReq);
            #endregion

            // Types without a case count as locked and are dropped by SetUpType.
            default:
                return -1f;
        }
    }

    /// <summary>
    /// Scores the ten areas, drops locked ones, sorts by ratio ascending and picks one of the two
    /// lowest at random; with one candidate that one is used, and with none upType keeps its
    /// previous value.
    /// </summary>
    private void SetUpType()
    {
        List<CombatPowerSecondGuideType> typeList = new List<CombatPowerSecondGuideType>
        {
            CombatPowerSecondGuideType.HeroLevel,
            CombatPowerSecondGuideType.HeroStarLevel,
            CombatPowerSecondGuideType.HeroRun,
            CombatPowerSecondGuideType.HeroSkill,
            CombatPowerSecondGuideType.HeroTrain,
            CombatPowerSecondGuideType.heroStarSoul,
            CombatPowerSecondGuideType.EquipStrengthening,
            CombatPowerSecondGuideType.EquipStarUp,
            CombatPowerSecondGuideType.EquipRefine,
            CombatPowerSecondGuideType.PyxStrengthening,
        };

        List<KeyValuePair<CombatPowerSecondGuideType, float>> allList = new List<KeyValuePair<CombatPowerSecondGuideType, float>>();

        for (int i = 0; i < typeList.Count; i++)
        {
            float value = GetCombatPowerValue(typeList[i]);

            // The threshold keeps a ratio of exactly 0 while rejecting the -1 returned for locked
            // areas.
            if (value > -0.0001f)
            {
                allList.Add(new KeyValuePair<CombatPowerSecondGuideType, float>(typeList[i], value));
            }
        }

        // The integer overload excludes the upper bound, so this is 0 or 1, an index into the two
        // weakest areas.
        int randomIndex = UnityEngine.Random.Range(0, 2);
        // Ratios HeroLevel 0.8, EquipRefine 0.3 and HeroSkill 0.5 sort to EquipRefine, HeroSkill,
        // HeroLevel, so the pick is EquipRefine or HeroSkill; List.Sort is not stable, so equal
        // ratios may come out in either order.
        allList.Sort((KeyValuePair<CombatPowerSecondGuideType, float> a, KeyValuePair<CombatPowerSecondGuideType, float> b) => 
        {
            return a.Value < b.Value ? -1 : (a.Value > b.Value ? 1 : 0);
        });

        if (allList.Count >= 2)
        {
            upType = allList[randomIndex].Key;
        }
        else if (allList.Count == 1)
        {
            upType = allList[0].Key;
        }
    }

    /// <summary>
    /// Maps each growth area to its quick-jump screen; a type with no case opens nothing.
    /// </summary>
    private void DoQuicklySkip(CombatPowerSecondGuideType _type)
    {
        switch (_type)
        {
            case CombatPowerSecondGuideType.EquipStarUp:
                QuicklySkipProcessor.GotoHeroEquipStarUp();
                break;
            case CombatPowerSecondGuideType.EquipRefine:
                QuicklySkipProcessor.GotoHeroEquipRefine();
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
            case CombatPowerSecondGuideType.heroStarSoul:
                QuicklySkipProcessor.GotoStarSoul();
                break;
        }
    }
    #endregion
}
