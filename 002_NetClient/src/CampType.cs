/// <summary>
/// Side a castle-mode position belongs to.
/// </summary>
public enum CampType
{
	atkSide = 0,
	defSide = 1,
}
