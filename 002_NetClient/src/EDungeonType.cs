/// <summary>
/// Kind of dungeon; StageMgr picks the stage and battle manager by it. The special dungeons are
/// loaded by their own value as stage id (UGCMode, CreateRole, AsyncBattle), and DungeonTeamIds
/// maps each kind to its server team slot.
/// </summary>
public enum EDungeonType
{
	None = 0,
	LevelChallenge = 1,
	Duelist = 2,
	N_3V3 = 3,
	AsyncBattle = 4,
	N_PVE = 5,
	UGCMode = 6,
	BossInvade = 7,
	Tower = 8,
	Trial = 9,
	GuildWar5V5 = 10,
	GlobalDungeon = 11,
	Guild = 12,
	NewHero = 13,
	Novice = 14,
	CreateRole = 15,
	WorldBoss = 16,
	MeleeBattle = 17,
}
