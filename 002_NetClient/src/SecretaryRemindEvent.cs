/// <summary>
/// Values 12 to 14 are implicit, counting on from StarRating-free StarSoul at 11.
/// </summary>
public enum SecretaryRemindEvent
{
	None = 0,
	SkillUp = 1,    //技能升级提示
	HeroLevelUp = 2,    //英雄升级提示
	EquipUpgrade = 3,    //装备强化提示
	RankLevelUp = 4,    //英雄突破提示
	EquipRefine = 5,    //神器精炼提示
	ExclusiveWeapon = 6,    //专属武器提示
	HeroBreak = 7,    //英雄进阶提示
	PyxUpgrade = 8,    //阵盘升阶、突破提示
	EquipStarUp = 9,    //强化升星提示
	HeroTrain = 10,    //英雄练度提示
    StarSoul = 11,
    /// <summary>
    /// Implicitly 12; inserting a member before it shifts this value and the two after it.
    /// </summary>
    UGCCard,
    MysteryStore,
    DailyQuest,
}
