/// <summary>
/// Kind of command an action controller carries out.
/// </summary>
public enum ActionType
{
	Stand = 0,
	FaceTo = 1,
	RunForward = 2,
	MoveDir = 3,
	MoveTo = 4,
	Tracking = 5,
	TrackingStand = 6,
	Farfrom = 7,
	Attack = 8,
	GainSkill = 9,
	Roll = 10,
	Show = 11,
	Victory = 12,
	FlashSkill = 13,
	AuToAttack = 14,
	Stop = 15,
	Play = 16,
}
