/// <summary>
/// Group a team skill acts on; the enemies are the defencer group.
/// </summary>
public enum EOperaterType
{
	ENEMY = 2,
}
