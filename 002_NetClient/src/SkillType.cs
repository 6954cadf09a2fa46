/// <summary>
/// How a skill is aimed; 0 means not set.
/// </summary>
public enum SkillType
{
	Ground = 1,
	Directional = 2,
	Target = 3,
	Self = 4,
	NoumenonChg2assist = 5,
	AssistChg2noumenon = 6,
}
