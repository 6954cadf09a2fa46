/// <summary>
/// A hero of a lineup shown to other players (arena opponents, rankings): id, level, star count,
/// rank and the 1-based slot it stands in.
/// </summary>
public class TeamViewHeroData
{
    public int heroId;
    public int level;
    public int starNum;
    public int rankLevel;
    public int slot;
}
