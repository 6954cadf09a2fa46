/*
 * Turns a finish-fight notification from red/blue terms into "my side" and "enemy side" values for
 * the result windows. The constructor picks the mapping from the group id: 1 means our team is
 * red, and 2 means blue. It copies server ids, names, icons and scores for each side. It then sums
 * kills and damage over every player stat row, using each row's red-team flag to pick the side.
 * All values are exposed through read-only properties. The notification itself is also kept so
 * that the per-player rows can reach the statistics window.
 */
using NetClient;
using UnityEngine;

public class GuildWar5V5FightResBiz : CatBizBase
{
    #region 成员变量

    private bool myTeamIsRed;//我方队伍是否为红队
    private bool win;//是否赢得了战斗
    private uint mySgId;   // 我方服务器Id
    private uint enemySgId; // 敌方服务器id
    private string myGuildName;  // 我方工会名
    private string enemyGuildName;//敌方工会名
    private byte myGuildIcon;    // 我方工会Icon
    private byte enemyGuildIcon;  // 敌方工会Icon
    private byte myScore;  // 我方得分
    private byte enemyScore;  // 敌方得分
    private ushort myTotalKill; // 我方总杀敌数
    private ushort enemyTotalKill;  // 敌方总杀敌数
    private uint myTotalHurt;  // 我方总伤害
    private uint enemyTotalHurt; // 敌方总伤害

    /// <summary>
    /// Kept whole because the statistics window needs its _player_stats list, not just the team
    /// totals.
    /// </summary>
    private NetClient.FSGvGFinishFightNotify finishFightData;

    #endregion

    public GuildWar5V5FightResBiz(NetClient.FSGvGFinishFightNotify _fRes, int _myGroupId)
    {
        finishFightData = _fRes;

        win = _fRes._win;

        // Group 1 means our side is red, so red fields become "my" values and blue fields become
        // "enemy" values.
        if(_myGroupId == 1)
        {
            mySgId = _fRes._red_sg_id;
            enemySgId = _fRes._blue_sg_id;
            myGuildName = _fRes._red_guild_name;
            enemyGuildName = _fRes._blue_guild_name;
            myGuildIcon = _fRes._red_guild_icon;
            enemyGuildIcon = _fRes._blue_guild_icon;
            myScore = _fRes._red_score;
            enemyScore = _fRes._blue_score;
            // These totals are zero before the loop; the group 2 branch relies on the field
            // defaults for the same start.
            myTotalKill = 0;
            enemyTotalKill = 0;
            myTotalHurt = 0;
            enemyTotalHurt = 0;
            myTeamIsRed = true;

            // Each row adds to one side by its _red_team flag; for example, red rows with 3 and 5
            // kills give myTotalKill 8. In the default unchecked context the ushort kill total
            // wraps past 65535, and the uint damage total wraps past uint.MaxValue.
            for (int i = 0, max = _fRes._player_stats.Count; i < max; i++)
            {
                if (_fRes._player_stats[i]._red_team)
                {
                    myTotalKill += _fRes._player_stats[i]._num_kills;
                    myTotalHurt += _fRes._player_stats[i]._total_hurt;
                }
                else
                {
                    enemyTotalKill += _fRes._player_stats[i]._num_kills;
                    enemyTotalHurt += _fRes._player_stats[i]._total_hurt;
                }
            }
        }
        else if(_myGroupId == 2)
        {
            // This is the mirror of the group 1 branch: blue is ours, so rows flagged _red_team
            // count for the enemy.
            mySgId = _fRes._blue_sg_id;
            enemySgId = _fRes._red_sg_id;
            myGuildName = _fRes._blue_guild_name;
            enemyGuildName = _fRes._red_guild_name;
            myGuildIcon = _fRes._blue_guild_icon;
            enemyGuildIcon = _fRes._red_guild_icon;
            myScore = _fRes._blue_score;
            enemyScore = _fRes._red_score;
            myTeamIsRed = false;

            for (int i = 0, max = _fRes._player_stats.Count; i < max; i++)
            {
                if (_fRes._player_stats[i]._red_team)
                {
                    enemyTotalKill += _fRes._player_stats[i]._num_kills;
                    enemyTotalHurt += _fRes._player_stats[i]._total_hurt;
                }
                else
                {
                    myTotalKill += _fRes._player_stats[i]._num_kills;
                    myTotalHurt += _fRes._player_stats[i]._total_hurt;
                }
            }
        }
        else
        {
            // Any other group id is only logged, so win and finishFightData are set but every
            // side-specific field keeps its default: 0, null or false.
            CatDebugger.LogError("GuildWar5V5FightResBiz() _myGroupId != 1 && _myGroupId != 2");
        }
    }

    #region Property

    /// <summary>
    /// True only when the constructor got group id 1.
    /// </summary>
    public bool MyTeamIsRed
    {
        get { return myTeamIsRed; }
    }

    public bool Win
    {
        get { return win; }
    }

    public uint MySgId
    {
        get { return mySgId; }
    }

    public uint EnemySgId
    {
        get { return enemySgId; }
    }

    public string MyGuildName
    {
        get { return myGuildName; }
    }

    public string EnemyGuildName
    {
        get { return enemyGuildName; }
    }

    public byte MyGuildIcon
    {
        get { return myGuildIcon; }
    }

    public byte EnemyGuildIcon
    {
        get { return enemyGuildIcon; }
    }

    public byte MyScore
    {
        get { return myScore; }
    }

    public byte EnemyScore
    {
        get { return enemyScore; }
    }

    public ushort MyTotalKill
    {
        get { return myTotalKill; }
    }

    public ushort EnemyTotalKill
    {
        get { return enemyTotalKill; }
    }

    public uint MyTotalHurt
    {
        get { return myTotalHurt; }
    }

    public uint EnemyTotalHurt
    {
        get { return enemyTotalHurt; }
    }

    public NetClient.FSGvGFinishFightNotify FinishFightData
    {
        get { return finishFightData; }
    }
   #endregion

    #region 方法

    public void Clear()
    {

    }

    #endregion
}
