/// <summary>
/// Skill button a guide step waits for.
/// </summary>
public enum GuideSkillType
{
	None = 0,
	NormalAttack = 1,
	RageSkill = 2,
	RageSkill2 = 3,
	RageSkill3 = 4,
	MobaSkill = 5,
	MobaSkill2 = 6,
	TeamSkill = 7,
	SpecialSkill = 8,
}
