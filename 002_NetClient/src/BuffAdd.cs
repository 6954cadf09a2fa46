/// <summary>
/// How a castle buff value is added, as RefData.IsPer stores it: flat 0, percent 1.
/// </summary>
public enum BuffAdd
{
	BuffAddNoPer = 0,
	BuffAddIsPer = 1,
}
