/// <summary>
/// Kind of actor, read by name from the unit and actor tables and by number from AI settings.
/// </summary>
public enum EActorType
{
	None = 0,
	Player = 1,
	Mob = 2,
	Elite = 3,
	Boss = 4,
	Breakable = 5,
	DefendTower = 6,
	UGCBuild = 7,
	CrystalLight = 8,
	Unknown = 9,
}
