/*
 * Runs the UGC layout editing window: it binds the scene controls, sends button clicks to a
 * UGCTileEditBiz, and redraws its panels when that biz raises events. OnInitGUI only finds
 * controls. AddSubscribe takes the biz from windowBiz, passes it to the candidate panels and the
 * edit ground, and paints the first state. OnAfterOpen attaches click listeners and biz event
 * handlers, and OnPreClose detaches them. The biz's functionType (All, OnlyStation, OnlyView) and
 * its edit state decide which controls are visible. Saving goes through biz requests, and their
 * callbacks close this window and open the next one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UGCTileEditWin : UIBaseWindow, IEscapeClickHandler
{
    // ---------------------------------------- Custom ---------------------------------------

    private class TileCandidatePanel
    {
        /// <summary>
        /// Root of the candidate panel; SetActive shows or hides everything under it as one unit.
        /// </summary>
        private GameObject parent;
        /// <summary>
        /// There are seven fixed slots, so a tile group with more than seven entries shows only its
        /// first seven.
        /// </summary>
        private UGCCandidateTile[] controllerSet;
        private Button btnNext;
        private Button btnLast;

        private UGCTileEditBiz biz;

        /// <summary>
        /// Must run before Init, because Init adds listeners to the two arrow buttons found here.
        /// Each slot's path is built from its index under Go_TileList.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            btnNext = parent.GetChildControl<Button>("Btn_Arrow_R");
            btnLast = parent.GetChildControl<Button>("Btn_Arrow_L");
            controllerSet = new UGCCandidateTile[7];
            for (int index = 0; index < controllerSet.Length; index++)
            {
                controllerSet[index] = parent.GetChildControl<UGCCandidateTile>(StringUtil.StringBuild("Go_TileList/Go_Tile_", index));
            }
        }

        /// <summary>
        /// Stores the biz that every display and click reads. The listeners added here are removed
        /// in Dispose by RemoveAllListeners, which also drops any other listener on these buttons.
        /// </summary>
        public void Init(UGCTileEditBiz _biz)
        {
            biz = _biz;
            btnNext.onClick.AddListener(BtnNext_OnClick);
            btnLast.onClick.AddListener(BtnLast_OnClick);
        }

        public void Dispose()
        {
            btnNext.onClick.RemoveAllListeners();
            btnLast.onClick.RemoveAllListeners();
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Fills the slots from the biz's current tile group. For example, a group of 4 tiles
        /// activates and inits slots 0 to 3 and hides slots 4 to 6. If the group lookup fails, all
        /// seven slots are hidden.
        /// </summary>
        public void DisplayCandidateTile()
        {
            int groupIndex = biz.currentTileGroupIndex;
            List<UGCTile> controllerDataSet;
            if (biz.TryGetTileGroup(groupIndex, out controllerDataSet))
            {
                for (int index = 0; index < controllerSet.Length; index++)
                {
                    if (index < controllerDataSet.Count)
                    {
                        controllerSet[index].gameObject.SetActive(true);
                        controllerSet[index].Init(controllerDataSet[index], biz);
                    }
                    else
                    {
                        controllerSet[index].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int index = 0; index < controllerSet.Length; index++)
                {
                    controllerSet[index].gameObject.SetActive(false);
                }
            }
            // Runs in both branches, so the arrows are updated even when no group is found.
            RefreshButtonState();
        }

        /// <summary>
        /// Only asks the biz to switch groups. The panel is not redrawn here; the window redraws it
        /// from its TileGroupChangeEvent handler.
        /// </summary>
        private void BtnLast_OnClick()
        {
            biz.TrySwitchTileGroup(biz.currentTileGroupIndex - 1);
        }

        private void BtnNext_OnClick()
        {
            biz.TrySwitchTileGroup(biz.currentTileGroupIndex + 1);
        }

        /// <summary>
        /// With tileGroupCount 3, index 0 shows only the right arrow, index 1 shows both arrows,
        /// and index 2 shows only the left arrow. A count of 1 or 0 hides both arrows.
        /// </summary>
        private void RefreshButtonState()
        {
            btnNext.gameObject.SetActive(biz.currentTileGroupIndex < biz.tileGroupCount - 1);
            btnLast.gameObject.SetActive(biz.currentTileGroupIndex > 0);
        }
    }

    /// <summary>
    /// Works like TileCandidatePanel, but its slots hold hero ids and it uses the biz's hero group
    /// index and count.
    /// </summary>
    private class HeroCandidatePanel
    {
        private GameObject parent;
        private UGCCandidateHero[] controllerSet;
        private Button btnNext;
        private Button btnLast;

        private UGCTileEditBiz biz;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            btnNext = parent.GetChildControl<Button>("Btn_Arrow_R");
            btnLast = parent.GetChildControl<Button>("Btn_Arrow_L");
            // Seven fixed hero slots; only the first seven ids of a group can be shown.
            controllerSet = new UGCCandidateHero[7];
            for (int index = 0; index < controllerSet.Length; index++)
            {
                controllerSet[index] = parent.GetChildControl<UGCCandidateHero>(StringUtil.StringBuild("Go_HeroList/Hero_0", index));
            }
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Same fill rule as the tile panel. A group of 2 hero ids shows slots 0 and 1 with those
        /// ids, and hides slots 2 to 6. A failed lookup hides all seven.
        /// </summary>
        public void DisplayCandidateHero()
        {
            int groupIndex = biz.currentHeroGroupIndex;
            List<int> controllerDataSet;
            if (biz.TryGetHeroGroup(groupIndex, out controllerDataSet))
            {
                for (int index = 0; index < controllerSet.Length; index++)
                {
                    if (index < controllerDataSet.Count)
                    {
                        controllerSet[index].gameObject.SetActive(true);
                        controllerSet[index].Init(controllerDataSet[index], biz);
                    }
                    else
                    {
                        controllerSet[index].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int index = 0; index < controllerSet.Length; index++)
                {
                    controllerSet[index].gameObject.SetActive(false);
                }
            }
            RefreshButtonState();
        }

        /// <summary>
        /// Must follow BindController. The listeners added here are taken off again in Dispose.
        /// </summary>
        public void Init(UGCTileEditBiz _biz)
        {
            biz = _biz;
            btnNext.onClick.AddListener(BtnNext_OnClick);
            btnLast.onClick.AddListener(BtnLast_OnClick);
        }

        public void Dispose()
        {
            btnNext.onClick.RemoveAllListeners();
            btnLast.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Only requests the switch. The redraw comes through the window's HeroGroupChangeEvent
        /// handler.
        /// </summary>
        private void BtnLast_OnClick()
        {
            biz.TrySwitchHeroGroup(biz.currentHeroGroupIndex - 1);
        }

        private void BtnNext_OnClick()
        {
            biz.TrySwitchHeroGroup(biz.currentHeroGroupIndex + 1);
        }

        /// <summary>
        /// Same arrow rule as the tile panel: the right arrow needs a later group and the left
        /// arrow needs index above 0.
        /// </summary>
        private void RefreshButtonState()
        {
            btnNext.gameObject.SetActive(biz.currentHeroGroupIndex < biz.heroGroupCount - 1);
            btnLast.gameObject.SetActive(biz.currentHeroGroupIndex > 0);
        }
    }
    
    // 天赋技能区域
    private class UGCSkillPanel
    {
        /// <summary>
        /// Root toggled by SetActive; the window shows it when a hero is selected.
        /// </summary>
        private GameObject parent;

        // 技能图标
        private Image[] iconSet;

        // 技能描述
        private Text[] descriptionSet;

        /// <summary>
        /// Binds three skill rows. Row paths come from string.Format, so index 2 gives
        /// "Go_SkillList/Go_SkillInfo2/Go_Icon/Img_Icon" and
        /// "Go_SkillList/Go_SkillInfo2/Txt_Content".
        /// </summary>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            iconSet = new Image[3];
            for (int index = 0; index < iconSet.Length; index++)
            {
                iconSet[index] = parent.GetChildControl<Image>(string.Format("Go_SkillList/Go_SkillInfo{0}/Go_Icon/Img_Icon", index));
            }
            descriptionSet = new Text[3];
            for (int index = 0; index < descriptionSet.Length; index++)
            {
                descriptionSet[index] = parent.GetChildControl<Text>(string.Format("Go_SkillList/Go_SkillInfo{0}/Txt_Content", index));
            }
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Slots are 0-based but skill numbers are 1-based: slot 0 shows skill 1. Icons are set for
        /// all three skills whether or not they are unlocked. Each text shows either the skill
        /// description or an unlock hint.
        /// </summary>
        public void DisplaySkillInfo(int _actorId)
        {
            for (int index = 0; index < iconSet.Length; index++)
            {
                RefIcon.SetSprite(iconSet[index], HeroSkillTrainBiz.MakeUGCSkillIcon(_actorId, index + 1));
            }
            var boHeroInfo = HeroModule.BizHero.GetBoHeroData(_actorId);
            for (int index = 0; index < descriptionSet.Length; index++)
            {
                int skillIndex = index + 1;
                bool unLocked = HeroSkillTrainBiz.IsUGCSkillUnLocked(_actorId, skillIndex);
                if (unLocked)
                {
                    // The level is queried per hero, not per skill, so every unlocked row is
                    // described at the same level.
                    int skillLevel = HeroSkillTrainBiz.QueryUGCSkillLevel(_actorId);
                    descriptionSet[index].text = HeroSkillTrainBiz.MakeUGCSkillDescription(_actorId, skillIndex, skillLevel);
                }
                else
                {
                    // The unlock requirement is read from ugcPassivityUnlockSkill at the 1-based
                    // skillIndex, so for the third row it reads element 3.
                    descriptionSet[index].text = GameMessage.GetLang("$Win_HeroSkillTrain_UGC_Unlock", Singleton<GeneralDefine>.Instance.ugcPassivityUnlockSkill[skillIndex]);
                }
            }
        }
    }

    // ---------------------------------------- Window ---------------------------------------

    // 返回
    private Button btnBack;

    // 规则说明
    private Button btnRule;

    // Tile编辑
    private Button btnTile;

    // Station编辑
    private Button btnStation;

    // 模拟测试
    private Button btnFight;

    // Tile按钮(选中时
    private Image imgTileMask;

    // Station按钮(选中时
    private Image imgStationMask;

    // 数量统计面板
    private GameObject goTip;

    // 路径节点数闪烁
    private HeartBeatScale maxNodeHeartBeat;

    // 路点数量
    private Text txtSpaceCount;

    // 路障数量
    private Text txtTrapCount;

    // 障碍数量
    private Text txtBarrierCount;

    // 炮塔数量
    private Text txtTurretCount;

    // 操作提示1
    private Text txtOperationTip1;

    // 操作提示2
    private Text txtOperationTip2;

    // 画编
    private UGCEditGround editGround;

    // 候选Tile区域
    private TileCandidatePanel tileCandidatePanel;

    // 候选英雄区域
    private HeroCandidatePanel heroCandidatePanel;

    // 天赋技能
    private UGCSkillPanel ugcSkillPanel;
    
    /// <summary>
    /// Set in AddSubscribe from windowBiz with an "as" cast, so it stays null if the window was
    /// given a different biz type. Every handler below dereferences it.
    /// </summary>
    private UGCTileEditBiz biz;

    /// <summary>
    /// Earliest Time.time at which the next max-path warning may fire. It starts at 0, so the first
    /// warning always passes the check.
    /// </summary>
    private float nextHeartTime;

    /// <summary>
    /// Only looks up controls and creates the panels. No listener or biz is attached here, so the
    /// panels cannot be displayed until AddSubscribe has run Init.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack = gameObject.GetChildControl<Button>("Go_Return/Btn_Return");
        btnRule = gameObject.GetChildControl<Button>("Btn_RuleDescription");
        btnTile = gameObject.GetChildControl<Button>("Go_BtnOperate/Btn_Build");
        btnStation = gameObject.GetChildControl<Button>("Go_BtnOperate/Btn_Station");
        btnFight = gameObject.GetChildControl<Button>("Go_BtnOperate/Btn_Trial");
        goTip = transform.Find("Go_TipList").gameObject;
        imgTileMask = gameObject.GetChildControl<Image>("Go_BtnOperate/Btn_Build/Img_Selected");
        imgStationMask = gameObject.GetChildControl<Image>("Go_BtnOperate/Btn_Station/Img_Selected");
        // Same object as txtSpaceCount, so the warning pulse animates the path node counter
        // itself.
        maxNodeHeartBeat = gameObject.GetChildControl<HeartBeatScale>("Go_TipList/Go_TipArea/Txt_Limit");
        txtSpaceCount = gameObject.GetChildControl<Text>("Go_TipList/Go_TipArea/Txt_Limit");
        txtTrapCount = gameObject.GetChildControl<Text>("Go_TipList/Go_TipTrap/Txt_Limit");
        txtBarrierCount = gameObject.GetChildControl<Text>("Go_TipList/Go_TipRoadBlock/Txt_Limit");
        txtTurretCount = gameObject.GetChildControl<Text>("Go_TipList/Go_TipTurret/Txt_Limit");
        txtOperationTip1 = gameObject.GetChildControl<Text>("Txt_Tip");
        txtOperationTip2 = gameObject.GetChildControl<Text>("Txt_LayoutTips");
        editGround = gameObject.GetChildControl<UGCEditGround>("UGCEditGround");
        tileCandidatePanel = new TileCandidatePanel();
        tileCandidatePanel.BindController(transform.Find("Go_Win/Go_TileCandidate").gameObject);
        heroCandidatePanel = new HeroCandidatePanel();
        heroCandidatePanel.BindController(transform.Find("Go_Win/Go_HeroCandicate").gameObject);
        ugcSkillPanel = new UGCSkillPanel();
        ugcSkillPanel.BindController(transform.Find("Go_SkillInfo").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    /// <summary>
    /// Order matters: the panels and edit ground need the biz before InitWindowInfo draws them.
    /// InitWindowInfo paints the first state directly, because the biz event handlers are attached
    /// in OnAfterOpen, not here.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as UGCTileEditBiz;
        tileCandidatePanel.Init(biz);
        editGround.Init(biz);
        heroCandidatePanel.Init(biz);
        InitWindowInfo();
    }

    /// <summary>
    /// Each += here has a matching -= in OnPreClose. A new subscription needs both, or the handler
    /// stays on the biz after this window closes. TileEvent and TearDownEvent both refresh the tile
    /// counts, and both path node events refresh the node count.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBack.onClick.AddListener(BtnBack_OnClick);
        btnRule.onClick.AddListener(BtnRule_OnClick);
        btnStation.onClick.AddListener(BtnStation_OnClick);
        btnTile.onClick.AddListener(BtnTile_OnClick);
        btnFight.onClick.AddListener(BtnTestFight_OnClick);
        biz.TileGroupChangeEvent += OnCurrentTileCandidateGroupChange;
        biz.HeroGroupChangeEvent += OnCurrentHeroCandidateGroupChange;
        biz.TileEvent += RefreshTileCount;
        biz.TearDownEvent += RefreshTileCount;
        biz.AddPathNodeEvent += RefreshPathNodeCount;
        biz.RemovePathNodeEvent += RefreshPathNodeCount;
        biz.EditStateChangeEvent += OnSwitchState;
        biz.SelectedHeroChangeEvent += OnSelectedHeroChange;
        biz.MaxPathNodeErrorEvent += OnMaxPathErrorNotify;
    }

    /// <summary>
    /// Tears down in the opposite direction from open: buttons, panels, edit ground, then biz
    /// events, and then the base close.
    /// </summary>
    protected override void OnPreClose()
    {
        btnBack.onClick.RemoveAllListeners();
        btnRule.onClick.RemoveAllListeners();
        btnStation.onClick.RemoveAllListeners();
        btnTile.onClick.RemoveAllListeners();
        btnFight.onClick.RemoveAllListeners();
        tileCandidatePanel.Dispose();
        heroCandidatePanel.Dispose();
        editGround.Dispose();
        biz.TileGroupChangeEvent -= OnCurrentTileCandidateGroupChange;
        biz.HeroGroupChangeEvent -= OnCurrentHeroCandidateGroupChange;
        biz.TileEvent -= RefreshTileCount;
        biz.TearDownEvent -= RefreshTileCount;
        biz.AddPathNodeEvent -= RefreshPathNodeCount;
        biz.RemovePathNodeEvent -= RefreshPathNodeCount;
        biz.EditStateChangeEvent -= OnSwitchState;
        biz.SelectedHeroChangeEvent -= OnSelectedHeroChange;
        biz.MaxPathNodeErrorEvent -= OnMaxPathErrorNotify;
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// All saves the whole defend form, OnlyStation saves only the stationed hero, and OnlyView
    /// leaves without saving. In the two save modes, the window closes only from the save callback
    /// when _ok is true, so a failed save leaves the user in the editor.
    /// </summary>
    private void BtnBack_OnClick()
    {
        switch (biz.functionType)
        {
            case UGCTileEditBiz.FunctionType.All:
                // stationHero is dereferenced without a check in this mode. When the hero is
                // flagged by IsOtherStationHero, a confirm box appears: its empty callback leaves
                // the window open with nothing saved, and the other callback saves.
                if (biz.IsOtherStationHero(biz.stationHero.heroId) == true)
                {
                    GameMessage.ConfirmCancelBox(GameMessage.GetLang("UgcStationTip"),GameMessage.GetLang("Cancel"),GameMessage.GetLang("Confirm"),() =>
                    {
                        //不让编辑
                        return;
                    }, () =>
                    {
                        biz.RequestSaveDefendForm(SaveDefendFormCallBack);
                    },string.Empty,false);
                }
                else
                {
                    biz.RequestSaveDefendForm(SaveDefendFormCallBack);
                }
                break;
            // Same guard as in All, but only the station hero is saved, and the result goes to
            // SaveStationHeroCallBack.
            case UGCTileEditBiz.FunctionType.OnlyStation:
                if (biz.IsOtherStationHero(biz.stationHero.heroId) == true)
                {
                    GameMessage.ConfirmCancelBox(GameMessage.GetLang("UgcStationTip"),GameMessage.GetLang("Cancel"),GameMessage.GetLang("Confirm"),() =>
                    {
                        //不让编辑
                        return;
                    }, () =>
                    {
                        //点击确定批量驻防，然后关闭界面
                        biz.RequestSaveStationHero(SaveStationHeroCallBack);
                    },string.Empty,false);
                }
                else
                {
                    biz.RequestSaveStationHero(SaveStationHeroCallBack);
                }
                break;
            // Closes immediately with no save, reopens ResourceWin and MainWin, and then returns
            // to either the rank list or attack deployment.
            case UGCTileEditBiz.FunctionType.OnlyView:
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                // The rank window opens only after QueryUgcRank reports success. It also needs the
                // main stage to be current, no building to be viewed, and ActivityWin to be
                // closed; otherwise the user stays on MainWin.
                if (biz.isRankView == true)
                {
                    IGeneralRank generalRank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
                    generalRank.QueryUgcRank(_ok =>
                    {
                        if (_ok == true)
                        {
                            // 确保城镇场景打开而且没有打开活动界面
                            MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                            if (mainStage != null && mainStage.MainCityPresent.viewingBuildingType == BuildingType.None
                                && Singleton<UIWindowController>.Instance.IsWindowOpened("ActivityWin") == false)
                            {
                                GeneralRankBiz workBiz = new GeneralRankBiz(GeneralRankType.UGCRank);
                                Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", workBiz);
                            }
                        }
                    });
                }
                else
                {
                    // Otherwise the user goes back to attack deployment for the same baseId.
                    var Biz = new UGCAttackDeployBiz(biz.baseId);
                    Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", Biz);
                }
                break;
        }
    }

    private void BtnRule_OnClick()
    {
        GameMessage.OpenGeneralRuleWin(GameMessage.GeneralRule.UGCPassivity);
    }

    /// <summary>
    /// Drops the current tile selection first and ignores its error code. It then toggles Tile on
    /// or off; from Station it goes straight to Tile. Nothing is redrawn here, because the window
    /// repaints in OnSwitchState when the biz raises EditStateChangeEvent.
    /// </summary>
    private void BtnTile_OnClick()
    {
        int resultError;
        biz.TryCancelSelectedTile(biz.selectedTile, out resultError);
        if (biz.state != UGCTileEditBiz.State.Tile)
        {
            biz.state = UGCTileEditBiz.State.Tile;
        }
        else
        {
            biz.state = UGCTileEditBiz.State.None;
        }
    }

    /// <summary>
    /// Mirrors BtnTile_OnClick: it drops the selected hero and then toggles the Station state.
    /// </summary>
    private void BtnStation_OnClick()
    {
        int resultError;
        biz.TryCancelSelectedHero(biz.selectedHero, out resultError);
        if (biz.state != UGCTileEditBiz.State.Station)
        {
            biz.state = UGCTileEditBiz.State.Station;
        }
        else
        {
            biz.state = UGCTileEditBiz.State.None;
        }
    }

    /// <summary>
    /// A test fight always saves the full defend form first, behind the same station-hero confirm
    /// box as the back button. The fight starts only from TestFightCallBack.
    /// </summary>
    private void BtnTestFight_OnClick()
    {
        if (biz.IsOtherStationHero(biz.stationHero.heroId) == true)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("UgcStationTip"),GameMessage.GetLang("Cancel"),GameMessage.GetLang("Confirm"),() =>
            {
                //不让编辑
                return;
            }, () =>
            {
                biz.RequestSaveDefendForm(TestFightCallBack);
            },string.Empty,false);
        }
        else
        {
            biz.RequestSaveDefendForm(TestFightCallBack);
        }
    }

    /// <summary>
    /// Runs only when _ok is true; the island view opens only when the island is known locally, otherwise
    /// a failure tip is shown.
    /// </summary>
    private void SaveStationHeroCallBack(bool _ok)
    {
        if (_ok == false)
        {
            return;
        }
        //点击确定批量驻扎，然后关闭界面，前往自己基地结算界面
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        // The island is looked up by baseId in the local world map model.
        var model = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        WorldMapModel.UGCIsland island;
        bool isExist = model.TryGetUGCIslandInfo(biz.baseId, out island);
        if (isExist == true)
        {
            UGCSelfResIslandViewBiz windowBiz = new UGCSelfResIslandViewBiz(biz.baseId);
            Singleton<UIWindowController>.Instance.OpenWindow("UgcSelfResIslandInfoWin", windowBiz);
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UgcResIslandStationFail_01"));
        }
    }

    /// <summary>
    /// Does nothing on failure, so the editor stays open. On success it closes this window,
    /// restores the main windows and jumps to the player's own base.
    /// </summary>
    private void SaveDefendFormCallBack(bool _ok)
    {
        //跳转到自己的基地岛上
        if (_ok == true)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            QuicklySkipProcessor.OpenUgcMyselfBaseBuild();
        }
    }

    /// <summary>
    /// Closes every window, not only this one. The dungeon type is set to UGCMode before
    /// TeamEditWin opens with an attacker team for UGC mode, and the view mode is then marked as a
    /// test.
    /// </summary>
    private void TestFightCallBack(bool _ok)
    {
        //跳转到模拟战斗
        if (_ok == true)
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
            TeamEditBiz workBiz = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
            Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", workBiz);
            UGCModuleDungeon.viewMode = UGCModuleDungeon.ViewMode.Test;
        }
    }

    /// <summary>
    /// OnSwitchState runs before OnSelectedHeroChange. A hero already selected on open therefore
    /// ends with the skill panel shown, even outside Station. The counts panel is filled only in
    /// All mode; the 0 arguments are unused by both handlers.
    /// </summary>
    private void InitWindowInfo()
    {
        OnSwitchState();
        OnSelectedHeroChange();
        if (biz.functionType == UGCTileEditBiz.FunctionType.All)
        {
            goTip.SetActive(true);
            RefreshTileCount(0);
            RefreshPathNodeCount(0);
        }
        else
        {
            goTip.SetActive(false);
        }
    }

    private void OnCurrentTileCandidateGroupChange()
    {
        tileCandidatePanel.DisplayCandidateTile();
    }

    private void OnCurrentHeroCandidateGroupChange()
    {
        heroCandidatePanel.DisplayCandidateHero();
    }

    /// <summary>
    /// Limits come from floatIsLandRankInfo, and the barrier limit is HorseFenceNum. With
    /// trapCostLimit 5, a trap count of 4 shows white and a count of 5 shows red, so reaching the
    /// limit already turns the text red.
    /// </summary>
    private void RefreshTileCount(int _index)
    {
        int trapCount = biz.CountTrap();
        int barrierCount = biz.CountBarrier();
        int turretCount = biz.CountTurret();
        txtTrapCount.text = StringUtil.StringBuild(trapCount, "/", biz.floatIsLandRankInfo.trapCostLimit);
        txtTurretCount.text = StringUtil.StringBuild(turretCount, "/", biz.floatIsLandRankInfo.turretCostLimit);
        txtBarrierCount.text = StringUtil.StringBuild(barrierCount, "/", biz.floatIsLandRankInfo.HorseFenceNum);
        txtTrapCount.color = trapCount < biz.floatIsLandRankInfo.trapCostLimit ? Constant.CatColorWhite : Constant.CatColorRed;
        txtBarrierCount.color = barrierCount < biz.floatIsLandRankInfo.HorseFenceNum ? Constant.CatColorWhite : Constant.CatColorRed;
        txtTurretCount.color = turretCount < biz.floatIsLandRankInfo.turretCostLimit ? Constant.CatColorWhite : Constant.CatColorRed;
    }

    /// <summary>
    /// Same rule for path nodes. nodeCount 9 with layoutGroundNum 10 is white, and nodeCount 10 is
    /// red.
    /// </summary>
    private void RefreshPathNodeCount(int _index)
    {
        txtSpaceCount.text = StringUtil.StringBuild(biz.nodeCount, "/", biz.floatIsLandRankInfo.layoutGroundNum);
        txtSpaceCount.color = biz.nodeCount < biz.floatIsLandRankInfo.layoutGroundNum ? Constant.CatColorWhite : Constant.CatColorRed;
    }

    /// <summary>
    /// Repaints the controls for the current functionType and state. The Tile, Station and Fight
    /// buttons exist only in All. The active mode's button is scaled to 1.1 and shows its mask, and
    /// the other mode's button is reset to scale 1.
    /// </summary>
    private void OnSwitchState()
    {
        // The layout tip shows in All mode while the state is None or Path, and the first tip
        // shows only in OnlyView.
        txtOperationTip2.gameObject.SetActive(biz.functionType == UGCTileEditBiz.FunctionType.All && (biz.state == UGCTileEditBiz.State.None || biz.state == UGCTileEditBiz.State.Path));
        txtOperationTip1.gameObject.SetActive(biz.functionType == UGCTileEditBiz.FunctionType.OnlyView);
        imgTileMask.gameObject.SetActive(biz.state == UGCTileEditBiz.State.Tile);
        imgStationMask.gameObject.SetActive(biz.state == UGCTileEditBiz.State.Station);
        btnTile.transform.localScale = biz.state == UGCTileEditBiz.State.Tile ? Vector3.one * 1.1f : Vector3.one;
        btnStation.transform.localScale = biz.state == UGCTileEditBiz.State.Station ? Vector3.one * 1.1f : Vector3.one;
        btnTile.gameObject.SetActive(biz.functionType == UGCTileEditBiz.FunctionType.All);
        btnStation.gameObject.SetActive(biz.functionType == UGCTileEditBiz.FunctionType.All);
        btnFight.gameObject.SetActive(biz.functionType == UGCTileEditBiz.FunctionType.All);
        tileCandidatePanel.SetActive(biz.functionType == UGCTileEditBiz.FunctionType.All && biz.state == UGCTileEditBiz.State.Tile);

        // The tile candidates are refilled each time Tile becomes the shown state, so they match
        // the biz's current group.
        if (biz.functionType == UGCTileEditBiz.FunctionType.All && biz.state == UGCTileEditBiz.State.Tile)
        {
            tileCandidatePanel.DisplayCandidateTile();
        }
        // In OnlyStation the hero panel shows whatever the state is; in All it needs the Station
        // state.
        heroCandidatePanel.SetActive((biz.functionType == UGCTileEditBiz.FunctionType.All && biz.state == UGCTileEditBiz.State.Station)
                                      || biz.functionType == UGCTileEditBiz.FunctionType.OnlyStation);

        if ((biz.functionType == UGCTileEditBiz.FunctionType.All && biz.state == UGCTileEditBiz.State.Station)
                                      || biz.functionType == UGCTileEditBiz.FunctionType.OnlyStation)
        {
            heroCandidatePanel.DisplayCandidateHero();
        }
        // Leaving Station hides the skill panel, but entering Station does not show it. The panel
        // stays hidden until OnSelectedHeroChange sees a hero id above 0.
        if (biz.state != UGCTileEditBiz.State.Station)
        {
            ugcSkillPanel.SetActive(false);
        }
    }

    /// <summary>
    /// selectedHero is a hero id: any value above 0 shows that hero's skills, and 0 or less hides
    /// the panel.
    /// </summary>
    private void OnSelectedHeroChange()
    {
        if (biz.selectedHero > 0)
        {
            ugcSkillPanel.SetActive(true);
            ugcSkillPanel.DisplaySkillInfo(biz.selectedHero);
        }
        else
        {
            ugcSkillPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Throttles the warning to one every 3 seconds. At Time.time 10 with nextHeartTime 0 it
    /// pulses, shows the tip and sets 13. A call at 12 is ignored, and a call at 13.5 fires again.
    /// </summary>
    private void OnMaxPathErrorNotify()
    {
        if (Time.time > nextHeartTime)
        {
            maxNodeHeartBeat.Trigger(1.3f, 0.3f);
            nextHeartTime = Time.time + 3f;
            GameMessage.TipsMessage(GameMessage.GetLang("UgcRoadMaxTips"));
        }
    }

    // ---------------------------------------- Event ---------------------------------------

    public bool OnEscapeClick()
    {
        // Escape behaves exactly like the back button, including its saves and confirm boxes, but
        // only while the window is Opened. In any other window state the key is reported as not
        // handled.
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        return false;
    }
}
