/// <summary>
/// Shape an AI range check tests.
/// </summary>
public enum SkillRange
{
	None = 0,
	Circle = 1,
	Rectangle = 2,
	Sector = 3,
	SideSpecialRectangle = 4,
	TargetCircle = 5,
	TwoRing = 6,
}
