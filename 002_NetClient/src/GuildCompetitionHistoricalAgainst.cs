/// <summary>
/// One past guild war match: the round and both guilds with their scores, shown as
/// "score01:score02".
/// </summary>
public struct GuildCompetitionHistoricalAgainst
{
    /// <summary> 轮次 </summary>
    public int round;

    /// <summary> 军团1名称 </summary>
    public string guild01;

    /// <summary> 军团2名称 </summary>
    public string guild02;

    /// <summary> 军团1积分 </summary>
    public int score01;

    /// <summary> 军团2积分 </summary>
    public int score02;
}
