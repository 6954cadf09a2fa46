/*
 * Splits one battle's GvG player stats into the local side and the enemy side by the red-team
 * flag. It then sorts each side so the best performer comes first. The comparer ranks by kills
 * (more first), then by deaths (fewer first), then by total damage (more first).
 */
using System.Collections.Generic;
using NetClient;
using UnityEngine;
public class GuildWarBattleDateInfoBiz : CatBizBase
{
    public string myTeamName;
    public string enemyTeamName;

    public bool isMyTeamWin;
    /// <summary>
    /// Initialised at declaration, so an empty player list still yields two empty lists rather than
    /// nulls.
    /// </summary>
    public List<FSGvGPlayerStat> myTeamDataList=new List<FSGvGPlayerStat>();
    public List<FSGvGPlayerStat> enemyTeamDataList = new List<FSGvGPlayerStat>();

    /// <summary>
    /// _playerList must not be null. Each player lands in exactly one list. Example: six players,
    /// three flagged _red_team, with _isMyTeamIsRed true, puts those three in myTeamDataList and
    /// the other three in enemyTeamDataList.
    /// </summary>
    public GuildWarBattleDateInfoBiz(string _myTeamName, string _enemyTeamName, List<FSGvGPlayerStat> _playerList, bool _isMyTeamWin,bool _isMyTeamIsRed)
    {
        myTeamName = _myTeamName;
        enemyTeamName = _enemyTeamName;
        isMyTeamWin = _isMyTeamWin;
        if (_isMyTeamIsRed)
        {
            for (int i = 0; i < _playerList.Count; i++)
            {
                if (_playerList[i]._red_team)
                {
                    myTeamDataList.Add(_playerList[i]);
                }
                else
                {
                    enemyTeamDataList.Add(_playerList[i]);
                }
            }
        }
        else
        {
            for (int i = 0; i < _playerList.Count; i++)
            {
                if (_playerList[i]._red_team)
                {
                    enemyTeamDataList.Add(_playerList[i]);
                }
                else
                {
                    myTeamDataList.Add(_playerList[i]);
                }
            }
        }
        // Trace: A has 5 kills and 2 deaths, B has 5 kills and 1 death; the kills tie, so B sorts
        // first on fewer deaths. Full ties return 0, and List.Sort is unstable, so the relative
        // order of fully tied players is not fixed.
        myTeamDataList.Sort((a, b) => {
            if (a._num_kills > b._num_kills)
            {
                return -1;
            }else if (a._num_kills < b._num_kills)
            {
                return 1;
            }else if (a._num_killed < b._num_killed)
            {
                return -1;
            }else if (a._num_killed > b._num_killed)
            {
                return 1;
            }else if (a._total_hurt < b._total_hurt)
            {
                return 1;
            }else if (a._total_hurt > b._total_hurt)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        });
        // Uses the same ranking as the local side, so index 0 of each list is that side's top
        // performer.
        enemyTeamDataList.Sort((a, b) =>
        {
            if (a._num_kills > b._num_kills)
            {
                return -1;
            }
            else if (a._num_kills < b._num_kills)
            {
                return 1;
            }
            else if (a._num_killed < b._num_killed)
            {
                return -1;
            }
            else if (a._num_killed > b._num_killed)
            {
                return 1;
            }
            else if (a._total_hurt < b._total_hurt)
            {
                return 1;
            }
            else if (a._total_hurt > b._total_hurt)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        });
    }
}
