/// <summary>
/// Relation of a teammate as the server sends it: friend 1, guild 2, both 3.
/// </summary>
public enum Relation
{
	FRIEND = 1,
	GUILD = 2,
	BOTH = 3,
}
