/// <summary>
/// Window a team edit was opened for.
/// </summary>
public enum TeamEditType
{
	Dungeon = 0,
	Duelist = 1,
	AsyncArena = 2,
	DefendAsyncArena = 3,
	UGCMode = 4,
	BossInvade = 5,
	Tower = 6,
	Trial = 7,
	GuildWar5V5 = 8,
	WorldBoss = 9,
	MeleeBattle = 10,
	GlobalDungeon = 11,
	SynPVE = 12,
}
