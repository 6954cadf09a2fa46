/// <summary>
/// Which team of a dungeon is edited; the value indexes the team ids of DungeonTeamIds.
/// </summary>
public enum EDungeonTeamType
{
	Attacker = 0,
	Defender = 1,
}
