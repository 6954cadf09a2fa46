
/// <summary>
/// Sends the player to the screen where a quest can be worked on. The quest's reference row is read
/// by id, and its content type picks one QuicklySkipProcessor navigation call. Many content types
/// share a screen, so cases are grouped by destination, and the main-line, achievement and daily
/// variants of one activity mostly land together. A few types are listed with no action, and any
/// content type not listed falls through the switch and does nothing. The class keeps no state, so
/// each call stands alone.
/// </summary>
public class QuestGuideProcessor
{
    public QuestGuideProcessor()
    {

    }

    public void GotoQuest(int _questId)
    {
        // From here on only the reference row is used; the quest id itself is not read again.
        RefQuest refData = RefQuest.GetRefData(_questId);

        switch (refData.questContent)
        {
            // These stage quests pass the first entry of requireId1 on, so that array needs at
            // least one element for them.
            case QuestContent.MLNormalStage:
            case QuestContent.MLToughStage:
            case QuestContent.MLRushStage:
                 QuicklySkipProcessor.GotoSinglePlayerChallenge(refData.requireId1[0]);//需求ID为关卡ID 
                break;

            // Count quests with no fixed stage open the challenge screen by level type instead of
            // by stage id: Normal here and Elite in the next group.
            case QuestContent.DailyStageCount:
            case QuestContent.AhNormalStage:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(ChapterLevelType.Normal);//普通关卡
                break;

            case QuestContent.DailyToughStageCount:
            case QuestContent.AhToughStageCount:
                QuicklySkipProcessor.GotoSinglePlayerChallenge(ChapterLevelType.Elite);//精英关卡
                break;

            // Star quests are sent to the world map rather than to a stage list.
            case QuestContent.AhStageStar:
                QuicklySkipProcessor.GotoWorldMap();           //打开世界地图
                break;

            case QuestContent.MLBuildingLevel:
                QuicklySkipProcessor.GotoBuildingLevelUp();
                break;

            // Every summon quest, single or ten-draw, gold or diamond, opens the same draw screen;
            // the draw kind is not passed on.
            case QuestContent.MLGoldSummonOnceTimes:
            case QuestContent.MLDiamondSummonOnceTimes:
            case QuestContent.MLGoldSummonTenTimes:
            case QuestContent.MLDiamondSummonTenTimes:
            case QuestContent.AhGoldSummonTimes:
            case QuestContent.AhDiamondSummonTimes:
            case QuestContent.DailySummonCount:
                QuicklySkipProcessor.GotoLuckDraw();
                break;

            // Both UGC upgrade cases pass true as the second flag, while the other UGC base cases
            // below pass all three flags as false.
            case QuestContent.MLUgcBuildlevelup:
                QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false, true, false);
                break;

            case QuestContent.MLUgcCardlevelup:
                QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false, true, false);
                break;
            case QuestContent.MLPutOnEquipment:
                QuicklySkipProcessor.GotoPutOnEquipment();//打开在全部英雄中，选中英雄后进入英雄信息界面面板某个装备槽的装备选择界面
                break;
            case QuestContent.MLPutOnAtkPyx:
                QuicklySkipProcessor.GotoPutOnAttackPyx();//打开在全部英雄中，选中英雄后进入英雄信息界面面板的装备界面攻击派系面板
                break;
            case QuestContent.MLPutOnDefPyx:
                QuicklySkipProcessor.GotoPutOnDefPyx();//打开在全部英雄中，选中英雄后进入英雄信息界面面板的装备界面防御派系面板
                break;
            // Obtain-equipment quests share the star-up screen with the star-up quests further
            // down.
            case QuestContent.AhObtainEquipment:
            case QuestContent.MLObtainEquipment:
                QuicklySkipProcessor.GotoHeroEquipStarUp();//获得装备=========在装备的升星界面对应的装备
                break;
            // Refine and strengthen quests open two different equipment screens, each reached from
            // achievement, daily and main-line variants alike.
            case QuestContent.AhRefineEquipmentCount:
            case QuestContent.DailyRefineEquipmentCount:
            case QuestContent.MLRefineEquipment:
                QuicklySkipProcessor.GotoHeroEquipRefine();//对任意装备进行一次精炼
                break;
            case QuestContent.AhUpEquipmentCount:
            case QuestContent.DailyUpEquipmentCount:
            case QuestContent.MLUpEquipment:
                QuicklySkipProcessor.GotoHeroEquipStrengthen();//对任意装备进行一次强化，对应的是装备的强化界面
                break;
            case QuestContent.AhUpStarEquipmentCount:
            case QuestContent.DailyUpStarEquipmentCount:
            case QuestContent.MLUpStarEquipment:
                QuicklySkipProcessor.GotoHeroEquipStarUp();//对任意装备进行一次进阶，对应装备升星界面
                break;
            // Every glyph quest, whether unlocking, obtaining, quality or upgrading, opens one
            // glyph screen.
            case QuestContent.MLUnlockGlyphs:
            case QuestContent.MLObtainGlyphs:
            case QuestContent.MLObtainQualityGlyphs:
            case QuestContent.MLUpgradeGlyphs:
            case QuestContent.AhObtainGlyphsCount:
                QuicklySkipProcessor.GotoHeroEquipGlyphs();
                break;
            // Pyx level-up and breakthrough are kept as separate groups because they open
            // different screens.
            case QuestContent.MLAtkPyxLevelup:
            case QuestContent.AhPyxLevelup:
                QuicklySkipProcessor.GotoHeroEquipPyxUpgrade();//突破就是进阶，升级就是强化
                break;
            case QuestContent.MLAtkPyxbreakthrough:
            case QuestContent.AhPyxBreakThrough:
                QuicklySkipProcessor.GotoHeroEquipPyxBreak();
                break;
            // UGC battle, box and defense quests open the player's own base with all flags false,
            // the same call used later for iron and castle upgrades.
            case QuestContent.MLUgcParticipate:
            case QuestContent.AhUgcVictory:
            case QuestContent.DailyUgcBattle:
            case QuestContent.DailyUgcBox:
            case QuestContent.AhUgcDefense:
                QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false, false, false);
                break;
            // Tower participation, best tower and daily tower counts all open the tower screen.
            case QuestContent.MLTowerParticipate:
            case QuestContent.AhMaxTower:
            case QuestContent.DailyTowerCount:
                QuicklySkipProcessor.GotoTower();
                break;
            // All 36 labels in this group, including the numbered kill, level and damage ones, end
            // in one boss challenge screen; the number in the name is not passed on.
            case QuestContent.MLBossParticipate:
            case QuestContent.AhBossDefeat:
            case QuestContent.AhBossDefeatQuality:
            case QuestContent.DailyBossDefeat:
            case QuestContent.AhBossAssitant:
            case QuestContent.AhBossKillAll:
            case QuestContent.AhBossKill_01:
            case QuestContent.AhBossKill_02:
            case QuestContent.AhBossKill_03:
            case QuestContent.AhBossKill_04:
            case QuestContent.AhBossKill_05:
            case QuestContent.AhBossKill_06:
            case QuestContent.AhBossKill_07:
            case QuestContent.AhBossKill_08:
            case QuestContent.AhBossKill_09:
            case QuestContent.AhBossKill_10:
            case QuestContent.AhBossLevel_01:
            case QuestContent.AhBossLevel_02:
            case QuestContent.AhBossLevel_03:
            case QuestContent.AhBossLevel_04:
            case QuestContent.AhBossLevel_05:
            case QuestContent.AhBossLevel_06:
            case QuestContent.AhBossLevel_07:
            case QuestContent.AhBossLevel_08:
            case QuestContent.AhBossLevel_09:
            case QuestContent.AhBossLevel_10:
            case QuestContent.AhBossDamage_01:
            case QuestContent.AhBossDamage_02:
            case QuestContent.AhBossDamage_03:
            case QuestContent.AhBossDamage_04:
            case QuestContent.AhBossDamage_05:
            case QuestContent.AhBossDamage_06:
            case QuestContent.AhBossDamage_07:
            case QuestContent.AhBossDamage_08:
            case QuestContent.AhBossDamage_09:
            case QuestContent.AhBossDamage_10:
                QuicklySkipProcessor.GotoBossChallenge();
                break;
            // Synchronized battles go to the duelist screen, which is kept apart from the arena
            // group below.
            case QuestContent.MLSynchronizedBattle:
            case QuestContent.DailySynchronizedBattle:
                QuicklySkipProcessor.GotoDuelist();//当天同步对战次数达到X次200315
                break;
            // Arena count, rank, win and group rank quests all open the asynchronous arena.
            case QuestContent.MLArenaCount:
            case QuestContent.AhArenaRank:
            case QuestContent.DailyArenaCount:
            case QuestContent.AhArenaWin:
            case QuestContent.AhArenaGroupRank:
                QuicklySkipProcessor.GotoAsyncArea();
                break;
            case QuestContent.MLTrialCount:
            case QuestContent.DailyTrialCount:
                QuicklySkipProcessor.GotoTrial();
                break;
            case QuestContent.MLMLlineloot:     //掠夺
            case QuestContent.Dailyloot:        //每日掠夺
                QuicklySkipProcessor.GotoRob();
                break;
            // Two-sword and three-sword quests, with or without success, share the unique weapon
            // screen.
            case QuestContent.MLHeroSwordTwo:
            case QuestContent.MLHeroSwordThree:
            case QuestContent.AhHeroSwordTwosuccess:
            case QuestContent.AhHeroSwordThreesuccess:
                QuicklySkipProcessor.GotoHeroUniqueWeapon();
                break;
            case QuestContent.MLHeroTrain:
            case QuestContent.AhHeroTrain:
                QuicklySkipProcessor.GotoHeroTrain();//进入英雄选择界面直接进入魂灵培养界面
                break;
            case QuestContent.MLHeroStar:
            case QuestContent.AhHeroStar:
            case QuestContent.MLHeroesStar:
                QuicklySkipProcessor.GotoHeroStarUp();//进入英雄进阶界面
                break;
            // This group and the next both open the hero list; they are separate labels but end in
            // the same call.
            case QuestContent.MLHeroSerendipity:
            case QuestContent.AhALLHeroSerendipity:
                QuicklySkipProcessor.GotoHeroList();//直接打开英雄列表
                break;
            case QuestContent.AhHeroPart://任务完成条件中的英雄列表里面的派系
            case QuestContent.AhHeroNum:
                QuicklySkipProcessor.GotoHeroList();
                break;
            case QuestContent.MLHeroLevel:
                QuicklySkipProcessor.GotoHeroLevelUp();
                break;
            // Single-hero and all-heroes rune quests share the rune screen.
            case QuestContent.AhHeroRuneUp:
            case QuestContent.MLHeroRune:
            case QuestContent.MLHeroRuneUp:
            case QuestContent.MLHeroesRuneUp:
                QuicklySkipProcessor.GotoHeroRune();
                break;
            case QuestContent.DailyMobaSkillUpGrade:
            case QuestContent.MLHeroSkill:
                QuicklySkipProcessor.GotoHeroSkillTrain();//英雄技能培养界面
                break;
            case QuestContent.AhHeroBreakThrough:
                QuicklySkipProcessor.GotoHeroBreak();//英雄突破界面
                break;
            case QuestContent.MLStarSoulUp:
            case QuestContent.AhStarSoulUpTimes:
            case QuestContent.DailyStarSoulUpTimes:
                QuicklySkipProcessor.GotoStarSoul();//进入星魂界面
                break;
            // Team level, diamond consumption and guild join quests are listed but do nothing, so
            // choosing them leaves the player where they are.
            case QuestContent.MLTeamLevel:
                break;
            case QuestContent.MLAddFriendCount:
                QuicklySkipProcessor.GotoFriend();//打开好友面板     
                break;
            // Paying and buying energy, vigor, gold and petroleum each take their own purchase
            // path rather than a shared shop.
            case QuestContent.DailyPayDiamond:
                QuicklySkipProcessor.GotoRecharge();
                break;
            case QuestContent.DailyConsumeDiamond:
                break;
            case QuestContent.DailyBuyEnergy:
                QuicklySkipProcessor.GotoBuyEnergy();
                break;
            case QuestContent.DailyBuyVigor:
                QuicklySkipProcessor.GotoBuyVigor();
                break;
            case QuestContent.DailyObtainIron:
                QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false, false, false);
                break;
            case QuestContent.MLAchievement:
                QuicklySkipProcessor.GotoAchievement();
                break;
            case QuestContent.MLDailyQuest:
                QuicklySkipProcessor.GotoDailyQuest();//打开每日任务
                break;
            case QuestContent.MLGuildJoin:
                break;
            case QuestContent.DailyDonateEnergy:
                QuicklySkipProcessor.GotoFriend();
                break;
            case QuestContent.DailyBuyGold:
                QuicklySkipProcessor.GotoBuyGold();
                break;
            case QuestContent.AhUgcCastleUp:
                QuicklySkipProcessor.GotoUgcMyselfBaseBuild(false, false, false);
                break;
            case QuestContent.DailyBuyPetroleum:
                QuicklySkipProcessor.GotoBuyPetroleum();
                break;
            case QuestContent.MLUGCGuideStage:
                QuicklySkipProcessor.GotoUGCGuideBaseIsland();
                break;
            case QuestContent.MLUGCResStage:
                QuicklySkipProcessor.GotoUGCGuideResIsland();
                break;
            // Smelting is the one case that chooses a view inside its window, opening the smelter
            // on its recycle view.
            case QuestContent.DailySmelt:
                QuicklySkipProcessor.GotoSmelterViewWin(SmelterOpenType.RecycleWin);
                break;
            // Like the stage cases, this reads the first entry of requireId1, here passed as the
            // item to get.
            case QuestContent.MLGetItem:
                QuicklySkipProcessor.GotoGetItem(refData.requireId1[0]);
                break;
            case QuestContent.AhStarSoulQuality:
                QuicklySkipProcessor.GotoStarSoulLuckdraw(); //星魂抽卡
                break;
            #region SDK_Query
            // These cases go through platform SDK code rather than through QuicklySkipProcessor
            // alone.
            case QuestContent.MLBinding:
                QuicklySkipProcessor.GotoSDKBinding();  //绑定账号
                break;
            case QuestContent.DailyCommunityShare:
                Singleton<ThirdPlatformManager>.Instance.EfunSDKFacebookFanPages();  //社交分享
                // The fan page call returns nothing that is checked, and share completion is
                // requested straight after it from the shared QuestModel.
                QuestModel model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>(); //额外处理
                model.RequestShareComplete();
                break;
            #endregion
            // The weapon and UGC card draw quests open shops rather than the summon screen used
            // above.
            case QuestContent.DailyWeaponsDraw:
                QuicklySkipProcessor.GotoWeaponMaterialShop();
                break;
            case QuestContent.DailyUgcCardDraw:
                QuicklySkipProcessor.GotoUGCFragmentShop();
                break;
            // World boss quests have their own screen, apart from the boss challenge group.
            case QuestContent.DailyWorldBossCount:
                QuicklySkipProcessor.GotoWorldBoss();
                break;
        }
    }
}
