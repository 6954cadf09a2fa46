using System.Collections.Generic;

/// <summary>
/// 竞技场获取队伍详细信息进入对战界面
/// </summary>
public interface IAsyncBattleHeroData
{
    /// <summary> 请求挑战者信息 </summary>
    void RequestChallengerInformation();

    /// <summary> 获取挑战者信息 </summary>
    PvpFightInfo GetChallengerTeaminfo();

    /// <summary> 获取挑战者排名 </summary>
    /// <returns></returns>
    int GetGetChallengerRank();

    /// <summary> 设置竞技场挑战者排名，由点击列表调用 </summary>
    /// <param name="_opponentInfo"></param>
    void SetChallengerRank(OpponentInfo _opponentInfo);

    /// <summary> 打开战斗结束 </summary>
    void OpenAsyncBattleWin();

    /// <summary> 获取挑战结束数据列表   </summary>
    /// <returns></returns>
    List<ArenaHeroFightData> GetPVPFightDataList();
}
