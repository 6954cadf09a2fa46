/// <summary>
/// What clears a trigger or stage.
/// </summary>
public enum DungeonPassType
{
	KillAllMonster = 0,
	KillAllBoss = 1,
	KillSpecifiedMonster = 2,
}
