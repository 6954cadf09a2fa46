/// <summary>
/// Crowd-control effects; UnderControlManager keeps one slot per value in an array of 16, slot 0
/// unused, and the fight server sends the value as a byte.
/// </summary>
public enum UnderControl
{
	None = 0,
	Morphing = 1,
	Blind = 2,
	Frozen = 3,
	Fear = 4,
	Imprison = 5,
	Silent = 6,
	Stun = 7,
	Tangled = 8,
	Hold = 9,
	Taunted = 10,
	SpecailSkill = 11,
	Betray = 12,
	ReturnHome = 13,
	Petrifaction = 14,
	Stabbed = 15,
}
