/// <summary>
/// Gender of an actor; Man and Men are the same value.
/// </summary>
public enum ActorGenderType
{
	Neutral = 0,
	Man = 1,
	Men = 1,
	Women = 2,
}
