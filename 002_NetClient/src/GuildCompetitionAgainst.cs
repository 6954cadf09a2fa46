/// <summary>
/// One row of the guild war list: a guild that signed up (sign-up stage, with its weekly
/// contribution) or a guild in the rank list (with its score). GuildCompetitionModel fills it
/// from the rows of the stage info.
/// </summary>
public struct GuildCompetitionAgainst
{
    /// <summary> 排名 </summary>
    public int order;

    /// <summary> 军团id </summary>
    public int guildId;

    /// <summary> 军团名称 </summary>
    public string guildName;

    /// <summary> 周贡献 </summary>
    public int weekcontribution;

    /// <summary> 积分 </summary>
    public int score;
}
