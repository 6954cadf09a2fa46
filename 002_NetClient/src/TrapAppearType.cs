/// <summary>
/// How a trap appears: laid as a mine or chanted.
/// </summary>
public enum TrapAppearType
{
	Mines = 1,
	Chant = 2,
}
