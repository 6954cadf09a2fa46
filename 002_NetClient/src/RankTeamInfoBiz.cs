/*
 * Holds one ranked player's team heroes, name and level, and the rank type they were looked up
 * under, all taken from the constructor.
 */
using System.Collections.Generic;

public class RankTeamInfoBiz : CatBizBase
{
    // 队伍信息
    public List<GeneralRankTeamHeroInfo> teamInfo = new List<GeneralRankTeamHeroInfo>();

    // 玩家基础信息
    public string playName;
    public int playLevel;

    public GeneralRankType rankType;

    public RankTeamInfoBiz(GeneralRankType _rankType, string _name, int _level , List<GeneralRankTeamHeroInfo> _info)
    {
        // Replaces the empty initial list with the caller's list, which is kept by reference
        // rather than copied.
        teamInfo = _info;
        playName = _name;
        playLevel = _level;
        rankType = _rankType;
    }
}
