/// <summary>
/// Hero class as RefActor.Class stores it. The team list groups heroes by the melee/range/assist
/// names and the windows filter by dps/tank/heals, so each pair shares one value.
/// </summary>
public enum ActorClass
{
	none = 0,
	dps = 1,
	tank = 2,
	heals = 3,
	range = 1,
	melee = 2,
	assist = 3,
	Dps = 1,
	Tank = 2,
	Ass = 3,
}
