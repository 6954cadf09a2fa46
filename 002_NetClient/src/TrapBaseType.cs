/// <summary>
/// Where a chanted trap is placed and what it follows.
/// </summary>
public enum TrapBaseType
{
	Deafult = 0,
	baseSelf = 1,
	baseTarget = 2,
	followSelf = 3,
	followTarget = 4,
	followBone = 5,
}
