/// <summary>
/// Arms of a unit (land/fly, melee/range/siege, turret), read by name from RefActor.
/// </summary>
public enum ArmsType
{
	Unknown = 0,
	LandMeele = 1,
	LandRange = 2,
	LandSiege = 3,
	FlyMeele = 4,
	FlyRange = 5,
	FlySiege = 6,
	Turret = 7,
}
