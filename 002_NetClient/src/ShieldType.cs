/// <summary>
/// Shield kinds 0 to 5; zero means None and is the default.
/// </summary>
public enum ShieldType
{
	None = 0,
	phy = 1,
	mag = 2,
	sArm = 3,
	phyMag = 4,
	hit = 5,
}
