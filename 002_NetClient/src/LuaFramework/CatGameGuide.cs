/*
 * Static helpers used by the guide flow. Guide names arrive as strings and are parsed into
 * GuideType before being forwarded to the GameGuideManager singleton, while most other members
 * read game state through the same singleton pattern (heroes, backpack, currency, buildings,
 * windows, world map) and return a bool or int that decides whether a guide step applies. A few
 * members act instead: they open or close the prompt box and windows, or move the world-map
 * camera. OpenPromptWin packs its raw parameters into the GuideInfo struct at the end of the file,
 * and that struct's constructor validates and normalises them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LuaFramework
{
    public class CatGameGuide
    {
        public static void Init()
        {
        }

        #region 功能指引

        /// <summary>
        /// Parameters are passed through unchanged to the GuideInfo constructor, which parses the
        /// click type and building name; _buildingBubble becomes GuideInfo's BuildingOpen argument.
        /// </summary>
        public static void OpenPromptWin( string _contentKey, string _clickTargetType, string _effectName, string _windowName, string _ctrlPath, float _dialogX, float _dialogY,  float _x, float _y, float _z, string _buildingBubble, string _buttonPath, string _cameraPath, string _sound,int _rewardsID = -1)
        {
            try
            {
                GuideInfo info = new GuideInfo(_contentKey, _clickTargetType, _effectName, _windowName, _ctrlPath,_dialogX,_dialogY, _x, _y, _z, _buildingBubble, _buttonPath, _cameraPath, _sound, _rewardsID);
                FuncGuideMessageBox.OpenFuncGuideMsgBox(info);
            }
            catch (System.Exception e)
            {
                // If building the info or opening the box throws, any running guide is closed with
                // false before the same exception propagates to the caller.
                Singleton<GameGuideManager>.Instance.CloseGuide(false);
                throw e;
            }
        }

        /// <summary>
        /// Null or empty names are ignored silently, and an unparseable name is only logged, so the
        /// manager's step is left unchanged in both cases.
        /// </summary>
        public static void SetGuideStep(string _curGuideName)
        {
            if (string.IsNullOrEmpty(_curGuideName) == false)
            {
                try
                {
                    // Enum.Parse matches the member name case-sensitively and also accepts a
                    // numeric string, so "3" yields value 3 even if no member has it; an unknown
                    // name throws and lands in the catch.
                    GuideType step = (GuideType)(int)System.Enum.Parse(typeof(GuideType), _curGuideName);
                    //保存完功能指引 再Update  
                    Singleton<GameGuideManager>.Instance.SetGuideStep(step);
                }
                catch (System.Exception e)
                {
                    CatDebugger.LogError("保存功能指引,  错误: {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Forwards both flags unchanged to the manager's Update; no state is kept here.
        /// </summary>
        public static void GuideUpdate(bool _updateForce, bool _getNext)
        {
            Singleton<GameGuideManager>.Instance.Update(_updateForce, _getNext);
        }

        /// <summary>
        /// Same parse-and-forward pattern as SetGuideStep, so failures are logged and otherwise
        /// skipped.
        /// </summary>
        public static void SetNextFuncGuideStep(string _curGuideName)
        {
            if (string.IsNullOrEmpty(_curGuideName) == false)
            {
                try
                {
                    GuideType step = (GuideType)(int)System.Enum.Parse(typeof(GuideType), _curGuideName);
                    Singleton<GameGuideManager>.Instance.SetNextFuncGuideStep(step);
                }
                catch (System.Exception e)
                {
                    CatDebugger.LogError("保存功能指引,  错误: {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Same parse-and-forward pattern; a bad name only produces a log line and no save point.
        /// </summary>
        public static void SavePoint(string _curGuideName)
        {
            if (string.IsNullOrEmpty(_curGuideName) == false)
            {
                try
                {
                    GuideType step = (GuideType)(int)System.Enum.Parse(typeof(GuideType), _curGuideName);

                    Singleton<GameGuideManager>.Instance.SavePoint(step);
                }
                catch (System.Exception e)
                {
                    CatDebugger.LogError("保存功能指引进度错误,  错误: {0}", e.Message);
                }
            }
        }

        //判断是否完成了新功能
        public static bool IsGuideStepFinished(string _curGuideName)
        {
            // Despite its name, error carries the finished result returned by the manager, or true
            // after a parse failure.
            bool error = false;
            if (string.IsNullOrEmpty(_curGuideName) == false)
            {
                try
                {
                    GuideType step = (GuideType)(int)System.Enum.Parse(typeof(GuideType), _curGuideName);
                    error = Singleton<GameGuideManager>.Instance.IsGuideStepFinished(step);
                }
                catch (System.Exception e)
                {
                    CatDebugger.LogError("IsGuideStepFinished 错误: {0}", e.Message);
                    // Treating a bad name as finished means a misconfigured step is skipped rather
                    // than waited on forever.
                    error = true;

                }
            }
            else
            {
                // An empty or null name counts as finished, so a missing name never blocks the
                // caller.
                return true;
            }
            return error;

        }

        /// <summary>
        /// 外部关闭活动指定
        /// </summary>
        public static void ClosedPromptWin()
        {
            Singleton<GameGuideManager>.Instance.CloseGuide(false);
        }

        /// <summary>
        /// 设置指引完成步骤
        /// </summary>
        public static void SetCurrentProgress(int _step)
        {
            // The step number is forwarded without range checks.
            Singleton<GameGuideManager>.Instance.SetCurrentProgress(_step);
        }

        public static bool IsOwnHero(int _heroID)
        {
            return Singleton<GameGuideManager>.Instance.IsOwnHero(_heroID);
        }

        /// <summary>
        /// Returns true as soon as any hero from GetBoHeroList(true, false) has a non-empty slot
        /// list, or when GetALLEquipBack returns no items. It returns false only when every listed
        /// hero's slot list is empty and the backpack holds at least one equipment item.
        /// </summary>
        public static bool IsWearequipment()
        {
            List<ItemStack> equipList = Singleton<BackpackManager>.Instance.GetALLEquipBack();
            bool error = false;
            List<HeroModule.BoHero> heros = HeroModule.BizHero.GetBoHeroList(true, false);

            for (int i = 0; i < heros.Count; i++)
            {
                List<HeroEquipSlot> slist = HeroModule.BizHero.GetDataHeroEquipSlotInList(heros[i].id);
                if (slist.Count != 0)
                {
                    error = true;
                    // The loop stops at the first hero with slots, since one is enough for true.
                    break;
                }
            }

            return error || equipList.Count == 0;
        }

        public static int GetCurrency(int _item)
        {
            // The int is cast straight to ItemType, so the caller must pass a valid ItemType
            // value.
            return Singleton<CurrencyMgr>.Instance.Data.GetCurrency( (ItemType)_item);
        }

        public static int GetHeroLevel(int _heroID)
        {
            return HeroModule.BizHero.GetHeroLevel(_heroID);
        }

        public static int GetTeamLevel()
        {
            return Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        }

        public static int GetItemNum(int _itemID)
        {
            return Singleton<ItemManager>.Instance.GetItemNum(_itemID);
        }

        /// <summary>
        /// Checks each slot's equipped item ID against _equip; a hero with no slots returns false.
        /// </summary>
        public static bool GetHeroIsHaveCurEquip(int _heroID, int _equip)
        {
            List<HeroEquipSlot> slist = HeroModule.BizHero.GetDataHeroEquipSlotInList(_heroID);
            for (int i = 0; i < slist.Count;i++)
            {
                if(slist[i].Equip.Value.Item.UniformRefdata.ItemID == _equip)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsCanUpgradeRank()
        {
            // GetCurrentHero returns -1 when there is no current hero.
            int currentHeroID = HeroModule.BizHero.GetCurrentHero();
            if(currentHeroID == -1)
            {
                // With no current hero this returns true, whereas the skill checks below return
                // false in the same case.
                return true;
            }
            return HeroModule.BizHero.IsCanUpgradeRank(currentHeroID);
        }

        public static bool GetHeroIsHaveCurRune(int _heroID, int _runeID)
        {
           return HeroModule.BizHero.GetDataHeroIsHaveCurRune(_heroID, _runeID);
        }

        public static int GetHeroSkillLevel(int _heroID,int _skillID)
        {
            return HeroModule.BizHero.GetSkillLevel(_heroID, _skillID);
        }

        public static bool GetUgcCard(int _cardID)
        {
            return true;
        }

        public static bool GetUgcTrap(int _cardID)
        {
            return true;
        }

        public static bool GetUgcSkill(int _cardID)
        {
            return true;
        }

        /// <summary>
        /// True only if the id is in the main-line quest list; other quest types are not searched.
        /// </summary>
        public static bool GetQuest(int _questID)
        {
            QuestModel questModel = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
            return questModel.GetQuestList(QuestType.mainLine).Contains(_questID);
        }

        /// <summary>
        /// 获取当前出战的英雄数量
        /// </summary>
        /// <returns></returns>
        public static int GetBattleHeroNum()
        {
            // Counts the heroes in the attacker team of the level-challenge dungeon only.
            var teamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
            return teamBiz.HeroList.Count;
        }

        /// <summary>
        /// 获取当前英雄是否可以进阶怒气技
        /// </summary>
        /// <returns></returns>
        public static bool GetCurHeroIsCanUpAngerSkill()
        {
            int currentHeroID = HeroModule.BizHero.GetCurrentHero();
            if (currentHeroID == -1)
            {
                return false;
            }
            SkillTrainData skillData = HeroModule.BizHero.GetHeroSkillTrainData(currentHeroID);
            // Passes the hero's rageLevel03 training level as the level to test.
            return HeroSkillTrainBiz.IsRageSkillCanUp(currentHeroID, skillData.rageLevel03);
        }

        /// <summary>
        /// 获取当前英雄是否可以进阶MOBA技能
        /// </summary>
        /// <returns></returns>
        public static bool GetCurHeroIsCanUpMobaSkill()
        {
            int currentHeroID = HeroModule.BizHero.GetCurrentHero();
            if (currentHeroID == -1)
            {
                return false;
            }
            SkillTrainData skillData = HeroModule.BizHero.GetHeroSkillTrainData(currentHeroID);
            //英雄MobaSkillIds只取第一个技能
            RefActor actorInfo = RefActor.GetRefData(currentHeroID);
            // Throws if the hero's mobaSkillIds array is empty.
            return HeroSkillTrainBiz.IsSpecialOrMobaSkillCanUp(currentHeroID, actorInfo.mobaSkillIds[0], skillData.mobaLevel01);
        }

        /// <summary>
        /// Returns the star data from the chapter model as an int rather than a pass flag, so
        /// callers compare the number themselves.
        /// </summary>
        public static int IsPassCust(int _challengeId)
        {
            ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            return chapterModel.GetChallengeStarData(_challengeId);
        }

        public static bool IsHaveChestAward()
        {
            return Singleton<GameGuideManager>.Instance.IsHaveChestAward();
        }

        #region MainScene


        /// <summary>
        /// These building checks require the current stage to be a MainStage and the building to be
        /// an UnStableBuilding, because the results of both as-casts are dereferenced without a
        /// null check.
        /// </summary>
        public static bool CityCanLock()
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            UnStableBuilding biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.AdministrationHall) as UnStableBuilding;
            return biz.isUnLocked;
        }
        public static bool ShopCanLock()
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            UnStableBuilding biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.MysteryStore) as UnStableBuilding;
            // True only when the mystery store is unlocked and has no free goods waiting.
            return biz.isUnLocked && IsMysteryIsHaveFreeGood() == false;
        }
        public static bool CityCanUpLevel()
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            UnStableBuilding biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.AdministrationHall) as UnStableBuilding;

            return biz.upgradable.Value;
        }

        public static bool UGCCanUpLevel()
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            UnStableBuilding biz = stage.MainCityBiz.GetBuildingBiz(BuildingType.FloatIsland) as UnStableBuilding;

            return biz.upgradable.Value;
        }

        /// <summary>
        /// Estimates the diamond cost of finishing the administration hall upgrade now from its
        /// remaining seconds, then compares it with the diamonds held. With a factor of 1: 200 s
        /// costs 0; 1800 s gives 3 + (30 - 5) / 3.1 ≈ 11.06, truncated to 11; 7200 s gives 20 + (2
        /// - 1) * 10 = 30; 172800 s gives 250 + (2 - 1) * 130 = 380.
        /// </summary>
        public static bool CityCanFastUpLevel()
        {
            int cost = 0;
            float buildingUpgradeCostFactor = RefGeneral.GetFloatValue("BuildingUpgradeCostFactor", 1);
            int time = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.AdministrationHall).upGradeRemainTime.Value;

            // Five minutes or less is free.
            if (time <= 300)
            {
                cost = 0;
            }
            else if (time <= 3600)
            {
                // From 5 minutes up to one hour, the base of 3 rises by one per 3.1 extra minutes.
                cost = (int)((3 + ((time / 60f) - 5) / 3.1f) * buildingUpgradeCostFactor);
            }
            else if (time <= 86400)
            {
                // Up to one day, the base of 20 grows by 10 per hour beyond the first.
                cost = (int)((20 + ((time / 3600f) - 1) * 10) * buildingUpgradeCostFactor);
            }
            else
            {
                float tempNum = (time / 86400f);
                // Beyond one day, the base of 250 grows by 130 per day beyond the first, including
                // fractional days.
                cost = (int)((250 + (tempNum - 1) * 130) * buildingUpgradeCostFactor);
            }
            // Since the cost is truncated to int before comparing, an equal diamond count is
            // enough.
            return cost <= Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        }

        /// <summary>
        /// Returns false when the config forbids stationing, the stage is not a MainStage, or the
        /// building is not a StationBuilding. Otherwise it returns the building's live stationable
        /// value.
        /// </summary>
        public static bool GetBuildingStationState(int _buildingId)
        {
            // Unlike GetBuildingAward, this reads the config first, so the id must exist in
            // RefBuildingInfo.
            RefBuildingInfo buildingInfo = RefBuildingInfo.GetRefData(_buildingId);
            if (buildingInfo.CanBeStationed == false)
            {
                return false;
            }

            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (stage == null)
            {
                return false;
            }
            BuildingBase biz = stage.MainCityBiz.GetBuildingBiz((BuildingType)_buildingId);
            StationBuilding b = biz as StationBuilding;
            if (b == null)
            {
                return false;
            }
            return b.stationable.Value;
        }
        /// <summary>
        /// True only when the station building's state is Award; a non-main stage or a non-station
        /// building gives false.
        /// </summary>
        public static bool GetBuildingAward(int _buildingId)
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (stage == null)
            {
                return false;
            }
            BuildingBase biz = stage.MainCityBiz.GetBuildingBiz((BuildingType)_buildingId);
            StationBuilding b = biz as StationBuilding;
            if (b == null)
            {
                return false;
            }

            return b.buildingData.stationState == BuildingStationState.Award;

        }

        //zoom 
        public static bool IsInInTransitioningOrZoom()
        {
            // Returns false outside MainStage instead of throwing.
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            return stage != null && stage.AreaConverter.isInTransitioning;
        }
        #endregion

        public static void CloseFunGuideMsgBox()
        {
            FuncGuideMessageBox.CloseFunGuideMsgBox();
        }

        public static bool IsWinOpened(string _win)
        {
            UIBaseWindow win = Singleton<UIWindowController>.Instance.GetWindow<UIBaseWindow>(_win);
            // A window that exists but is in any state other than Opened counts as not open.
            return win != null && win.windowState == UIBaseWindow.WindowState.Opened;
        }

        /// <summary>
        /// 配置定制的绑定ID
        /// </summary>
        public static void BindingGuideAgree(int _code)
        {
            // Passes the code to the manager's listener; this method does no validation.
            Singleton<GameGuideManager>.Instance.GuideListenCode(_code);
        }

        public static bool UgcCardIsOnBattle(int _UgcID)
        {
            UGCWarModel warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
            // GetMyAttackForm is called again on each iteration and for each comparison, and the
            // monster ids in the current attack form are scanned linearly.
            for (int i = 0; i < warModel.GetMyAttackForm().monsterSet.Count; i++)
            {
                if (warModel.GetMyAttackForm().monsterSet[i].id == _UgcID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 云迷宫ID是否解锁了
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public static bool IsCloudsIDUnlock(int _id)
        {
            WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            return worldMapModel.GetUnlockFogId(_id);
        }

        public static void ClosedWin(string _win)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(_win);
        }

        /// <summary>
        /// True only on Elite difficulty; every other difficulty returns false.
        /// </summary>
        public static bool IsOnElite()
        {
            return Singleton<DungeonMgr>.Instance.ChallengeDifficulty == ChapterLevelType.Elite;
        }

        #region MainWin

        public static bool IsInCustomsPass()
        {
            // Returns true whenever the current stage is not a DungeonStage, including a null
            // stage.
            DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            return dungeonStage == null;
        }

        /// <summary>
        /// A missing MainWin or popup list reads as closed.
        /// </summary>
        public static bool IsPopupListIsOpen()
        {
            MainWin win = Singleton<UIWindowController>.Instance.GetWindow<MainWin>("MainWin");
            if (win != null)
            {
                PopupList list = win.GetPopupList();
                if (list != null)
                {
                    return list.isUnfold.Value;
                }
            }

            return false;
        }

        public static bool IsActivityMenuIsOpen()
        {
            MainWin win = Singleton<UIWindowController>.Instance.GetWindow<MainWin>("MainWin");
            // Returns whatever GetIsActivityMenuRetractState reports when MainWin exists, and
            // false when it does not.
            return win != null && win.GetIsActivityMenuRetractState();
        }

        public static bool IsMysteryIsHaveFreeGood()
        {
            ShopModel model = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
            return model.MysteryIsHaveFreeGood();
        }

        #endregion

        public static bool IsInGuild()
        {
            // A guild id of zero or less means no guild.
            return Singleton<CharacterMgr>.Instance.GuildId.Value > 0;
        }
        /// <summary>
        /// Has a side effect: when the backpack is over its stack limit it shows the full-backpack
        /// tip and returns true immediately. Otherwise it returns true when current vigor is below
        /// the configured duel attack cost.
        /// </summary>
        public static bool IsDuelistOpen()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f);
                return true;
            }
            int vigorValue = Singleton<CurrencyMgr>.Instance.Vigor.Value;
            return vigorValue < RefGeneral.GetIntValue("VigorDuelistAttackCost", 0);
        }

        #region 

        public static bool GetUgcIslandIsOpen(int _index)
        {
            WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            // Exact equality with the island step, so a later step than _index returns false.
            return worldMapModel.Baseislandstep == _index;
        }

        public static bool GetResislandIsOpen(int _index)
        {
            WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            // Same exact-equality test against the resource island step.
            return worldMapModel.Resislandstep == _index;
        }

        public static bool IsUgcLandHaveHero(int _index)
        {
            return Singleton<GameGuideManager>.Instance.IsUgcLandHaveHero(_index);
        }
        #endregion

        //在主城
        public static bool IsInCity()
        {
            // Needs both a MainStage and the static area set to AirShip; the area value alone is
            // not trusted when the stage is something else.
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            return stage != null && MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip;
        }
        public static bool IsOpenMelee()
        {
            TangledWarfareModel model = Singleton<PersistentMgr>.Instance.
                GetInterface<TangledWarfareModel>();
            TangledWarfareModel.E_ChallengeStatu statu = model.GetChallengeStatu();
            return (statu == TangledWarfareModel.E_ChallengeStatu.Ok);
        }

        /// <summary>
        /// 从关卡返回基地不能直接返回空岛
        /// </summary>
        public static void SetBackAirShip()
        {
            // Only sets the manager flag; the manager reads it when leaving a level challenge.
            Singleton<GameGuideManager>.Instance.IsLevelChallengeToAirShip = true;
        }

        /// <summary>
        /// 获取通用卡牌保存点 为玩家关闭Nov界面提供需求  只有这里写/写在Next处无效
        /// </summary>
        public static void FreeCardSavepoint()
        {
            //在无尽虚空玩家关闭了进度条界面后发送进度 为0的PHP打点 因为是无引导的玩家 将播放引导过程
            if (Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.GuideAward))
            {
                // Sent only when the GuideAward step is finished; the URL is the platform's PHP
                // base plus the guide path.
                UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70400);
            }
        }

        public static void GotoUgcMyselfBaseBuild()
        {
            QuicklySkipProcessor.GotoUgcMyselfBaseBuild();
        }

        /// <summary>
        /// Does nothing outside MainStage; the id is handed to the world map to place the camera.
        /// </summary>
        public static void GotoChapter(int _id)
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (stage != null)
            {
                stage.WorldMapBiz.SetCameraPosition(_id);
            }
        }

        public static void SetUGCGuideMission(int _id)
        {
            UGCModuleBattleManager.SetUGCGuideMission(_id);
        }

        #region 主界面摄像机靠近探索 劫掠 竞技场
        /// <summary>
        /// Each Goto method moves the world-map camera to a fixed position and does nothing when
        /// the stage is not a MainStage.
        /// </summary>
        public static void GotoRob()
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (stage != null)
            {
                stage.WorldMapPerformanceMgr.SetWorldMapCameraPosition(new Vector3(38f, 0f, -118f));
            }
        }

        public static void GotoAsy()
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (stage != null)
            {
                stage.WorldMapPerformanceMgr.SetWorldMapCameraPosition(new Vector3(-32.5f, 0f, 32f));
            }
        }

        public static void GotoTower()
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (stage != null)
            {
                stage.WorldMapPerformanceMgr.SetWorldMapCameraPosition(new Vector3(151f, 0f, -33f));
            }
        }

        public static void GotoDuel()
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (stage != null)
            {
                stage.WorldMapPerformanceMgr.SetWorldMapCameraPosition(new Vector3(50f, 0f, -61f));
            }
        }
        #endregion

        #endregion
    }
}

/// <summary>
/// Holds only the text of a novice guide entry, set once by the constructor.
/// </summary>
public class NoviceGuideBiz : CatBizBase
{
    public string content;
    public NoviceGuideBiz(string _content)
    {
        content = _content;
    }

}

/// <summary>
/// Carries everything a UGC guide bubble needs: text, screen offset, a callback for closing, and
/// the component to highlight.
/// </summary>
public class UGCGuideBiz : CatBizBase
{

    public string content;
    public Vector2 offset;

    /// <summary>
    /// Stored as given; it may be null if the caller passes none.
    /// </summary>
    public UnityEngine.Events.UnityAction closeCallback;
    /// <summary>
    /// 高亮组件 顶级节点应为UI Guide(Clone) 便于双倍高亮矩形框
    /// </summary>
    public Transform highLightComponent;

    /// <summary>
    /// Not set by the constructor, so it stays null until another caller assigns it.
    /// </summary>
    public List<GameObject> highLightGoList;

    public UGCGuideBiz(string _content, Vector2 _offset, UnityEngine.Events.UnityAction _callback, Transform _highLightComponent)
    {
        content = _content;
        offset = _offset;
        closeCallback = _callback;
        highLightComponent = _highLightComponent;
    }
    
}

/// <summary>
/// Built by CatGameGuide.OpenPromptWin and handed to FuncGuideMessageBox. The constructor turns the
/// string click type and building name into enums and assigns every field on every path.
/// </summary>
public struct GuideInfo
{
    public string Content;
    public NewGuideClickType ClickTargetType;
    public string EffectName;
    public string WindowName;
    public string CtrlPath;
    /// <summary>
    /// Taken from _dialogX and _dialogY.
    /// </summary>
    public UnityEngine.Vector2 DialogOffset;
    /// <summary>
    /// Holds the _x, _y and _z parameters as one vector.
    /// </summary>
    public UnityEngine.Vector3 OffSetx;
    public BuildingType BuildingOpen;
    public string buttonPath;//建筑的指引界面按钮path
    public string cameraPath;//摄像机看向模型path
    public string sound;
    public int rewardsID;

    public GuideInfo(string _content, string _clickTargetType, string _effectName, string _windowName, string _ctrlPath, float _dialogX ,float _dialogY, float _x,float _y,float _z, string _buildingOpen, string _buttonPath, string _cameraPath, string _sound, int _rewardsID = -1)
    {
        Content = _content;
        rewardsID = _rewardsID;
        // Starts at None so a missing or invalid click type still leaves a defined value.
        ClickTargetType = NewGuideClickType.None;

        if (string.IsNullOrEmpty(_clickTargetType) == false)
        {
            try
            {
                // A bad name is logged by the catch and ClickTargetType stays None, so
                // construction still succeeds.
                NewGuideClickType type = (NewGuideClickType)(int)System.Enum.Parse(typeof(NewGuideClickType), _clickTargetType);
                ClickTargetType = type;
            }
            catch(System.Exception e)
            {
                CatDebugger.LogError("ClickTargetType 配置错误 " + e.Message);
            }

        }
        else
        {
            // An empty click type is only logged; the struct is still returned with None.
            CatDebugger.LogError("_clickTargetType 没有填, 无法启动指引!");
        }

        // These strings are stored as given and may be null, unlike sound, buttonPath and
        // cameraPath below.
        EffectName = _effectName;
        WindowName = _windowName;
        CtrlPath = _ctrlPath;
        DialogOffset = new Vector2(_dialogX, _dialogY);
        OffSetx = new Vector3(_x, _y, _z);

        //如果BuildingOpen不为空 必须是正确的建筑类型
        BuildingOpen = BuildingType.None;
        // An empty or null sound becomes string.Empty, so readers can test length without a null
        // check.
        if (string.IsNullOrEmpty(_sound) == false)
        {
            sound = _sound;
        }
        else
        {
            sound = string.Empty;
        }
        // Only a non-empty name is parsed; an unknown name is logged and BuildingOpen stays None.
        if (string.IsNullOrEmpty(_buildingOpen) == false)
        {
            try
            {
                BuildingType type = (BuildingType)(int)System.Enum.Parse(typeof(BuildingType), _buildingOpen);
                BuildingOpen = type;
            }
            catch (System.Exception e)
            {
                CatDebugger.LogError("BuildingOpen 配置错误 " + e.Message);
            }
        }
        // A null button path is stored as string.Empty, the same as an empty one.
        if (string.IsNullOrEmpty(_buttonPath) == false)
        {
            buttonPath = _buttonPath;
        }
        else
        {
            buttonPath = string.Empty;
        }
        // A null camera path is also stored as string.Empty, matching buttonPath.
        if (string.IsNullOrEmpty(_cameraPath) == false)
        {
            cameraPath = _cameraPath;
        }
        else
        {
            cameraPath = string.Empty;
        }
    }
}
