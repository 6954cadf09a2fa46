/// <summary>
/// Warning shape shown before a skill lands.
/// </summary>
public enum SkillRangeShowType
{
	None = 0,
	Circle = 1,
	Rect = 2,
	Sector_90 = 3,
	Sector_120 = 4,
	Sector_180 = 5,
	Effect = 6,
	EffectId = 7,
}
