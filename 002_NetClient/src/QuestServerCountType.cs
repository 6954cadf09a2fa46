/// <summary>
/// Server-side quest counter ids 1 to 143, declared in ascending value order. Each number matches
/// the QuestContent member with the same value, so casting through int maps one enum onto the
/// other. There is no member for 160 or for 161 to 189, so a QuestContent value in that range cast
/// into this enum has no name, and ToString returns just its digits.
/// </summary>
public enum QuestServerCountType
{
    /// <summary>
    /// The same gaps as in QuestContent apply below 62 (3 to 8, 10 to 12, 16 to 22, 33, 36, 42 to
    /// 44, 55 to 56, 60 to 61); 62 through 143 are all defined.
    /// </summary>
    MLNormalStage = 1,    //诚通过(在探索中打过的区域，冒险中打过的章节 当做通过 算通过阿历奥哦，并不检测星级)
    MLToughStage = 2,    //精英副本
    MLHeroTrain = 9,  //任意英雄练度达到1(当前最小练度)
    MLHeroSwordTwo = 13,    //任意英雄觉醒次数达到1
    MLHeroSwordThree = 14,  //任意英雄觉醒次数达到2
    MLMLlineloot = 15,    //主线掉落（主线相关掉落）
    MLGoldSummonOnceTimes = 23,  //金币单抽
    MLDiamondSummonOnceTimes = 24,  //钻石单抽
    MLGoldSummonTenTimes = 25, //金币十连
    MLDiamondSummonTenTimes = 26,   //钻石十连
    MLUgcParticipate = 27, //地图大作战挑战1次
    MLTowerParticipate = 28,  //勇者之塔挑战1次
    MLBossParticipate = 29, //魔物狩猎挑战1次
    MLAddFriendCount = 30,  //添加好友
    MLSynchronizedBattle = 31, //synchronizedBattle；
    MLArenaCount = 32,            //挑战竞技场任意对手(这任务每个玩家每玩一次只是一个任务)
    MLDailyQuest = 34,      //完成日常任务(这任务每个玩家每玩一次只是一个任务)
    MLTrialCount = 35,         //挑战通过试炼之地关卡6(这任务每个玩家每玩一次只是一个任务)
    MLAchievement = 37,       //完成成就任务
    MLUgcCardlevelup = 38,   //自建攻防升级，点击此任务直接跳转到攻防系统，判断打开攻防界面
    MLUgcBuildlevelup = 39,  //自建建筑升级,点击此任务直接跳转到攻防系统，判断打开攻防界面
    MLAtkPyxLevelup = 40,    //阵盘升级点击此任务直接跳转到攻防系统，判断打开阵盘界面
    MLAtkPyxbreakthrough = 41, //阵盘突破点击此任务直接跳转到攻防系统，判断打开阵盘界面   
    AhGoldSummonTimes = 45,  //累计进行多少次金币单抽,多少次金币十连
    AhDiamondSummonTimes = 46, //累计进行多少次钻石单抽，多少次与十连
    AhUgcVictory = 47, //累计在地图大作战胜利多少次
    AhMaxTower = 48, //通关第勇者之塔第某一层
    AhDonateEnergy = 49, //累计捐献体力多少次 
    AhBossDefeat = 50, //累计击败多少次魔物达到某种品阶
    AhBossAssitant = 51, //累计助战魔物狩猎多少次
    AhBossDefeatQuality = 52, //击败米开朗基罗品阶的魔物达到多少次
    AhArenaRank = 53,
    AhHeroTrain = 54,
    AhUpEquipmentCount = 57,
    AhUpStarEquipmentCount = 58,
    AhRefineEquipmentCount = 59,
    AhHeroSwordTwosuccess = 62,
    AhHeroSwordThreesuccess = 63,

    /// <summary>
    /// Daily counters occupy 64 to 85 without gaps, and 86 follows directly as
    /// MLTowerParticipateNum.
    /// </summary>
    Dailyloot = 64,
    DailyToughStageCount = 65,
    DailyStageCount = 66,
    DailySynchronizedBattle = 67,
    DailyArenaCount = 68,
    DailyTowerCount = 69,
    DailyUpEquipmentCount = 70,
    DailyUpStarEquipmentCount = 71,
    DailyRefineEquipmentCount = 72,
    DailyTrialCount = 73,
    DailyUgcBattle = 74,
    DailySummonCount = 75,
    DailyUgcBox = 76,
    DailyBossDefeat = 77,
    DailyPayDiamond = 78,
    DailyConsumeDiamond = 79,
    DailyBuyEnergy = 80,
    DailyObtainIron = 81,
    DailyMobaSkillUpGrade = 82,
    /// <summary>
    /// Value 83 here is spelled DailyDonateEnery, while QuestContent uses DailyDonateEnergy for 83,
    /// so a string-based lookup across the two enums misses it.
    /// </summary>
    DailyDonateEnery = 83,
    DailyBuyGold = 84,
    DailyBuyVigor = 85,
    MLTowerParticipateNum = 86,

    AhPyxLevelup = 87,
    AhPyxBreakThrough = 88,
    AhHeroRuneUp = 89,
    AhHeroBreakThrough = 90,
    AhNormalStage = 91,
    AhToughStageCount = 92,
    AhArenaWin = 93,
    AhUgcDefense = 94,
    AhBossKillAll = 95,
    AhBossKill_01 = 96,
    AhBossKill_02 = 97,
    AhBossKill_03 = 98,
    AhBossKill_04 = 99,
    AhBossKill_05 = 100,
    AhBossKill_06 = 101,
    AhBossKill_07 = 102,
    AhBossKill_08 = 103,
    AhBossKill_09 = 104,
    AhBossKill_10 = 105,
    AhBossLevel_01 = 106,
    AhBossLevel_02 = 107,
    AhBossLevel_03 = 108,
    AhBossLevel_04 = 109,
    AhBossLevel_05 = 110,
    AhBossLevel_06 = 111,
    AhBossLevel_07 = 112,
    AhBossLevel_08 = 113,
    AhBossLevel_09 = 114,
    AhBossLevel_10 = 115,
    AhBossDamage_01 = 116,
    AhBossDamage_02 = 117,
    AhBossDamage_03 = 118,
    AhBossDamage_04 = 119,
    AhBossDamage_05 = 120,
    AhBossDamage_06 = 121,
    AhBossDamage_07 = 122,
    AhBossDamage_08 = 123,
    AhBossDamage_09 = 124,
    AhBossDamage_10 = 125,
    MLGuildJoin = 126,
    AhArenaGroupRank = 127,
    AhUgcCastleUp = 128,
    DailyBuyPetroleum = 129,
    MLUGCGuideStage = 130,
    DailySmelt = 131,
    MLRushStage = 132,
    MLGetItem = 133,
    MLUGCResStage = 134,
    MLStarSoulUp = 135,
    AhStarSoulUpTimes = 136,
    AhStarSoulQuality = 137,
    DailyStarSoulUpTimes = 138,
    AhLoginCount = 139,
    /// <summary>
    /// Value 140 is DailyWeaponDraw here but DailyWeaponsDraw in QuestContent; 141 to 143 follow in
    /// value order with the same names in both enums.
    /// </summary>
    DailyWeaponDraw = 140,          //每日抽取武器
    DailyUgcCardDraw = 141,         //每日自建建筑抽取
    DailyCommunityShare = 142,      //每日社区分享
    DailyWorldBossCount = 143,      //每日世界BOSS挑战
}
