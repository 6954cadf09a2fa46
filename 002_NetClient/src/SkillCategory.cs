/// <summary>
/// Rage skills are 3 to 5 here but 0 to 2 in RangeIndex.
/// </summary>
public enum SkillCategory
{
	None = 0,
	MobaSkill01 = 1,    //英雄普通攻击1
	MobaSkill02 = 2,    //英雄普通攻击2
	RageSkill01 = 3,    //怒气必杀
	RageSkill02 = 4,    //怒气技2
	RageSkill03 = 5,    //怒气技3
	SpecialSkill = 6,    //特殊技
	TeamSkill = 7,    //队长技能
}
