/// <summary>
/// Quick-entry targets, each pinned explicitly, numbered 0 to 8 in declaration order.
/// </summary>
public enum QuickEnterType
{
    Arena = 0,
    BossInvasion = 1,
    Tower = 2,
    Trial = 3,
    DailyTask = 4,
    Duelist = 5,
    Rob = 6,
    WorldBoss = 7,
    FreePVP = 8,   

}
