/// <summary>
/// Numbering starts at 1, so default(ItemType), which is 0, matches no member.
/// </summary>
public enum ItemType
{
    Diamond = 1,//钻石 
    Gold = 2,//金币 
    Energy = 3,//体力 
    TeamExp = 4,//徽章经验 
    CardTeamExp = 5,//卡牌徽章经验 
    ExpBook = 6,//经验书 
    Card = 7,//任意卡片 
    CardShard = 8,//卡片碎片 
    Equip = 9,//战甲 
    EquipShard = 10,//战甲碎片 
    Gem = 11,//徽章 
    Rune = 12,//符文
    RuneShard = 13,//符文碎片
    Consumable = 14,//消耗品
    Flag = 15,//旗帜 
    EssenceShard = 16,//精炼石碎片 
    Essence = 17,//精炼石 
    ChargeDiamond = 18,//魔晶 
    Crystal = 19,//魂晶 
    Vigour = 20,//活力 
    BindingDiamond = 21,//类钻 
    Activity = 22,//活力
    BreakStone = 23,//突破石
    Pyx = 24,//随身星球
    PyxShard = 25,//随身星球碎片
    Reputation = 26,//荣誉点 
    VigourDan = 27,//活力丹 
    EnergyDan = 28,//体力丹 
    RefinedStone = 29,//卡片精炼石 
    ActivityDan = 30,//活动的活力丹
    Treasure = 31,//珠宝 
    StarStone = 32,//星石 
    TrainStone = 33,//锻造石 
    GlyphsStone = 34,//符印石 
    GlyphsShard = 35,//符印碎片 
    PyxExp = 36,//随身星球经验 
    PyxBreakStone = 37,//随身星球突破石 
    GlyphsRandomStone = 38,//符印随机碎片 
    /// <summary>
    /// Values jump from 38 to 41, leaving 39 and 40 unassigned.
    /// </summary>
    CloudIron = 41,//玄铁 
    Mineral = 42,//矿石 
    SkillElite = 43,//技能精英 
    SkillBook = 44,//技能书 
    SkillBead = 45,//技能珠 
    BossCoin = 46,//公会战币
    TowerCoin = 47,//重生币 
    OnlyWeapon = 48,//神装 
    PhysicStone = 49,//物理宝石 
    MagicStone = 50,//魔攻宝石 
    TankStone = 51,//物法坦宝石 
    AssistStone = 52,//辅助宝石 
    CurseStone = 53,//诅咒宝石 
    OnlyScroll = 54,//符文神谕 
    DuelistCoin = 55,//决斗币 
    Protection = 56,//觉醒保护卡 
    RefreshBrand = 57,//天赋刷新令
    MagicSpar = 58,//魔力火星 
    VipExp = 59,//贵族经验 
    WeaponMaterial = 60,//武器锻造材料
    EquipEssence = 61,//战甲炼化精华 
    GuildMedal = 62,//公会勋章 
    GiftBag = 63,//礼包物品 
    UGCCard = 64,//UGC卡片
    OtherCurrency = 65,//周边虚拟币
    BossSummonScroll = 66,//虚空召唤卷轴
    FestivalGoods = 67,//节日限时货币 
    SelectGiftBag = 68,//选择礼包物品
    Valuables = 69,//宝物 
    UGCCardShard = 70,//UGC卡片碎片
    Petroleum = 71,//原油
    RefStone = 72,//精炼石
    SummonBook = 73,//召唤集
    StarSoul = 74,//星魂
    SoulStone = 75,// 魂石
    MysteryWater = 76,//神秘之水
    MultipleCard = 77,//多功能卡
    ArrayStone = 78,//次元晶石
    /// <summary>
    /// This value leaves 79 through 354 unassigned; since numbers are set explicitly rather than by
    /// order, keep existing ones unchanged when adding types.
    /// </summary>
    DiamondPrize = 355,//简易兑换砖石
}
