/// <summary>
/// A step of the novice and function guides. The number is the step's bit in the guide progress
/// the server keeps for the player (GameGuideManager: byte step / 8, bit step % 8; steps 0 to 98
/// are the novice guide, bytes 28 to 31 hold other marks). The Lua guide scripts name the steps
/// by these names. None is no step: its number is below every bit, so it is never finished and
/// never saved.
/// </summary>
public enum GuideType
{
    /// <summary> 无 </summary>
    None = -1,

    /// <summary> 首场战斗结束 </summary>
    FirstFightOver = 0,

    /// <summary> 去打第1关 </summary>
    FightToLevel1 = 1,

    /// <summary> 第1关结束 </summary>
    FightToLevel1Over = 2,

    /// <summary> 符文 </summary>
    FuWen = 3,

    /// <summary> 去打第2关 </summary>
    FightToLevel2 = 4,

    /// <summary> 第2关结束 </summary>
    FightToLevel2Over = 5,

    /// <summary> 领取任务奖励1 </summary>
    TaskAward1 = 6,

    /// <summary> 免费抽卡 </summary>
    FreeFlashCard = 7,

    /// <summary> 去打第3关 </summary>
    FightToLevel3 = 8,

    /// <summary> 第3关结束 </summary>
    FightToLevel3Over = 9,

    /// <summary> 领取任务奖励2 </summary>
    TaskAward2 = 10,

    /// <summary> 主城建筑解锁 </summary>
    BuildingUnlockMainCity = 11,

    /// <summary> 去打第4关 </summary>
    FightToLevel4 = 12,

    /// <summary> 第4关结束 </summary>
    FightToLevel4Over = 13,

    /// <summary> 自动镶嵌符文 </summary>
    FuWenZiDong = 14,

    /// <summary> 指引奖励 </summary>
    GuideAward = 15,

    /// <summary> 钻石抽卡 </summary>
    DiamondFlashCard = 16,

    /// <summary> 宝箱奖励1 </summary>
    ChestsAward1 = 17,

    /// <summary> 第5关结束 </summary>
    FightToLevel5Over = 18,

    /// <summary> 去打第6关 </summary>
    FightToLevel6 = 19,

    /// <summary> 第6关结束 </summary>
    FightToLevel6Over = 20,

    /// <summary> 关卡结束(通用) </summary>
    FightToLevelOverGeneral = 21,

    /// <summary> 关卡后回主城 </summary>
    LevelToCity = 22,

    /// <summary> 战队升级后回主城 </summary>
    TeamLevelUpBackToCity = 23,

    /// <summary> 战斗失败 </summary>
    battle_failure_1 = 24,

    /// <summary> 穿戴装备 </summary>
    Wearequipment = 25,

    /// <summary> 英雄升级 </summary>
    HeroUpgrade = 26,

    /// <summary> 升星开始 </summary>
    ShengXingStart = 27,

    /// <summary> 升星 </summary>
    ShengXing = 28,

    /// <summary> 突破 </summary>
    TuPo = 29,

    /// <summary> 培养 </summary>
    PeiYang = 30,

    /// <summary> 技能 </summary>
    Mobaskill = 31,

    /// <summary> 专属武器 </summary>
    ZhuanShu = 32,

    /// <summary> 精英关卡 </summary>
    JingYing = 33,

    /// <summary> 扫荡 </summary>
    SaoDang = 34,

    /// <summary> 世界Boss </summary>
    WorldBoss = 35,

    /// <summary> Boss挑战 </summary>
    BossRaid = 36,

    /// <summary> UGC指引101 </summary>
    UGCguide101 = 37,

    /// <summary> UGC指引102 </summary>
    UGCguide102Data = 38,

    /// <summary> UGC指引103 </summary>
    UGCguide103Data = 39,

    /// <summary> UGC指引104 </summary>
    UGCguide104Data = 40,

    /// <summary> UGC指引105 </summary>
    UGCguide105Data = 41,

    /// <summary> UGC指引106 </summary>
    UGCguide106 = 42,

    /// <summary> UGC驻守英雄 </summary>
    UGCStation = 43
}
