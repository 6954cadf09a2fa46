/// <summary>
/// How one value compares with another.
/// </summary>
public enum E_RELATION
{
	LessThan = -1,
	Equal = 0,
	GreatThan = 1,
}
