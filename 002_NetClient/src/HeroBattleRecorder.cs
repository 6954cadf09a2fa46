/// <summary>
/// Damage one hero did in a multiplayer fight, with the hero's look for the statistics list.
/// </summary>
public class HeroBattleRecorder
{
    public string playerName;
    public int heroId;
    public int heroHurt;
    public int heroLevel;
    public int heroStarLevel;
    public int heroRankLevel;
    public int heroBreakLevel;
}
