/*
 * Client-side data types for the team boss challenge. Each is built from a NetClient server
 * message or from local hero data. They cover bosses, teammates with their heroes, rooms with
 * their players, lucky heroes, invitees, invitations and the activity time window. Server player
 * ids and power values are cast to int on copy. Teammates can change after construction through
 * UpdateBattleTeam and the ready, assist and leader setters.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 挑战boss对象
/// </summary>
public struct BossChallenge
{
    public int id;
    public int level;
    public bool active;

    public BossChallenge(int _id, int _level, bool _active)
    {
        id = _id;
        level = _level;
        active = _active;
    }
}

/// <summary>
/// 挑战boss队员信息
/// </summary>
public class BossChallengeTeammate
{
    private int m_Id;
    private string m_Name;
    private int m_Level;
    private int m_Power;
    private List<BossChallengeHero> m_Heroes;
    private bool m_Ready;
    private bool m_Assist;
    private bool m_Leader;

    /// <summary>
    /// Built from a create-team reply, so the player is set as leader, ready and not assisting no
    /// matter what the message holds.
    /// </summary>
    public BossChallengeTeammate(NetClient.Boss2CreateTeamOk _server)
    {
        id = (int)_server._player_id;
        name = _server._name;
        level = _server._level;
        power = (int)_server._power;
        ready = true;
        assist = false;
        leader = true;
        heroes = new List<BossChallengeHero>();
        for (int i = 0; i < _server._hero_infos.Count; i++)
        {
            BossChallengeHero _hero = new BossChallengeHero(_server._hero_infos[i]);
            heroes.Add(_hero);
        }
    }

    /// <summary>
    /// Built from team info: ready and assist come from the message, while leadership comes from
    /// the caller.
    /// </summary>
    public BossChallengeTeammate(NetClient.Boss2TeammateInfo _server, bool _isLeader)
    {
        id = (int)_server._player_id;
        name = _server._name;
        level = _server._level;
        power = (int)_server._power;
        ready = _server._ready;
        assist = _server._assist;
        leader = _isLeader;
        heroes = new List<BossChallengeHero>();
        for (int i = 0; i < _server._hero_infos.Count; i++)
        {
            BossChallengeHero _hero = new BossChallengeHero(_server._hero_infos[i]);
            heroes.Add(_hero);
        }
    }

    /// <summary>
    /// Built from an add-teammate notification, so the newcomer is never the leader.
    /// </summary>
    public BossChallengeTeammate(NetClient.Boss2AddTeammateNotify _server)
    {
        id = (int)_server._player_id;
        name = _server._name;
        level = _server._level;
        power = (int)_server._power;
        ready = _server._ready;
        assist = _server._assist;
        leader = false;
        heroes = new List<BossChallengeHero>();
        for (int i = 0; i < _server._hero_infos.Count; i++)
        {
            BossChallengeHero _hero = new BossChallengeHero(_server._hero_infos[i]);
            heroes.Add(_hero);
        }
    }

    /// <summary>
    /// Leaves every field at its default, including a null heroes list.
    /// </summary>
    public BossChallengeTeammate()
    { }


    public int id { get { return this.m_Id; } private set { this.m_Id = value; } }
    public string name { get { return this.m_Name; } private set { this.m_Name = value; } }
    public int level { get { return this.m_Level; } private set { this.m_Level = value; } }
    public int power { get { return this.m_Power; } private set { this.m_Power = value; } }
    public List<BossChallengeHero> heroes { get { return this.m_Heroes; } private  set { this.m_Heroes = value; } }
    public bool ready { get { return this.m_Ready; } set { this.m_Ready = value; } }
    public bool assist { get { return this.m_Assist; } set { this.m_Assist = value; } }
    public bool leader { get { return this.m_Leader; } set { this.m_Leader = value; } }

    /// <summary>
    /// Replaces power and rebuilds the existing hero list in place, so anyone holding that list
    /// sees the new contents.
    /// </summary>
    public void UpdateBattleTeam(int _power, List<NetClient.Boss2HeroInfo> _heroes)
    {
        power = _power;
        heroes.Clear();
        for (int i = 0; i < _heroes.Count; i++)
        {
            BossChallengeHero _hero = new BossChallengeHero(_heroes[i]);
            heroes.Add(_hero);
        }
    }

}

public struct BossChallengeTeammateBrief
{
    public int id;
    public string name;
    public int level;

    public BossChallengeTeammateBrief(int _id, string _name, int _level)
    {
        id = _id;
        name = _name;
        level = _level;
    }
}

public struct BossChallengeHero
{
    public int id;
    public int level;
    public int rank;
    public int star;
    public int breakLevel;

    /// <summary>
    /// Built from local hero data, whose star level is used as it is.
    /// </summary>
    public BossChallengeHero(HeroModule.BoHeroInfoStruct _hero)
    {
        id = _hero.id;
        level = _hero.level;
        rank = _hero.rankLevel;
        star = _hero.starLevel;
        breakLevel = _hero.breakLevel;
    }

    public BossChallengeHero(NetClient.Boss2HeroInfo _serverHero)
    {
        id = _serverHero._hero_id;
        level = _serverHero._level;
        rank = _serverHero._rank;
        // Server star values are divided by 10 with integer division, so 30 and 35 both give 3.
        star = _serverHero._star / 10;
        breakLevel = _serverHero._breach_level;
    }
}

/// <summary>
/// 组队房间
/// </summary>
public class BossChallengeRoom
{
    public int bossId;
    public int bossLevel;
    public int createrId;
    public int powerRequire;
    public int rewardId;
    /// <summary>
    /// Filled only by the server-message constructor.
    /// </summary>
    public List<BossChallengeRoomPlayer> players = new List<BossChallengeRoomPlayer>();

    /// <summary>
    /// bossId keeps its default 0 and players starts empty.
    /// </summary>
    public BossChallengeRoom()
    {
        bossLevel = 0;
        createrId = 0;
        powerRequire = 0;
        rewardId = 0;
    }

    /// <summary>
    /// Keeps only the icon and level of each listed teammate, in server order.
    /// </summary>
    public BossChallengeRoom(NetClient.Boss2TeamInfo _serverRoom)
    {
        bossId = _serverRoom._boss_id;
        bossLevel = _serverRoom._boss_level;
        createrId = (int)_serverRoom._player_id;
        powerRequire = (int)_serverRoom._power_require;
        rewardId = _serverRoom._reward_id;
        for (int i = 0; i < _serverRoom._teammate_infos.Count; i++)
        {
            NetClient.Boss2TeammateInfoBrief _playerInfo = _serverRoom._teammate_infos[i];
            players.Add(new BossChallengeRoomPlayer(_playerInfo));
        }
    }
}

/// <summary>
/// 组队房间内的用户
/// </summary>
public struct BossChallengeRoomPlayer
{
    public int icon;
    public int level;

    public BossChallengeRoomPlayer(NetClient.Boss2TeammateInfoBrief _server)
    {
        icon = _server._icon;
        level = _server._level;
    }
}


/// <summary>
/// 幸运英雄
/// </summary>
public struct BossChallengeLuckyHero
{
    public int id;
    public float ratio;
    public BossChallengeLuckyHero(NetClient.Boss2LuckyHero _serverHero)
    {
        id = _serverHero._hero_id;
        // ratio holds the server's attack fix for this hero.
        ratio = _serverHero._atk_fix;
    }
}


/// <summary>
/// 被邀请者
/// </summary>
public struct BossChallengeInvitee
{
    public int playerId;
    public int level;
    public string name;
    public int icon;
    public int power;
    public BossChallengeInvitee(NetClient.Boss2Invitee _server)
    {
        playerId = (int)_server._player_id;
        level = _server._level;
        name = _server._name;
        icon = _server._icon;
        power = (int)_server._power;
    }
}


/// <summary>
/// 邀请
/// </summary>
public struct BossChallengeInvitation
{
    /// <summary>
    /// teamId keeps the server's unsigned type, while the inviter id is cast to int.
    /// </summary>
    public uint teamId;
    public int inviterId;
    public string inviterName;
    public int inviteIcon;
    public int inviterLevel;
    public int bossId;
    public int bossLevel;

    public BossChallengeInvitation(NetClient.Boss2InviteJoinNotify _server)
    {
        teamId = _server._team_id;
        inviterId = (int)_server._inviter_player_id;
        inviterName = _server._inviter_name;
        inviteIcon = _server._inviter_icon;
        inviterLevel = _server._inviter_level;
        bossId = _server._boss_id;
        bossLevel = _server._boss_level;
    }
}

public struct BossChallengeWorldInvitation
{
    public uint teamId;
    public int inviterId;
    /// <summary>
    /// Carries only the team and inviter ids.
    /// </summary>
    public BossChallengeWorldInvitation(NetClient.Boss2WorldInviteJoinNotify _server)
    {
        teamId = _server._team_id;
        inviterId = (int)_server._inviter_player_id;
    }
}

public struct BossChallengeActivityTime
{
    public DateTime start;
    public DateTime end;

    public BossChallengeActivityTime(DateTime _start, DateTime _end)
    {
        start = _start;
        end = _end;
    }

    /// <summary>
    /// Returns the whole seconds from the client clock until end, or 0 once end has passed; for
    /// example, an end 90.7 s away gives 90. The clock is read twice, so the result can be slightly
    /// less than at the check.
    /// </summary>
    public int GetRemainderSecond()
    {
        if (end > TimeUtil.GetCurrentTimeByClient())
        {
            return (int)(end - TimeUtil.GetCurrentTimeByClient()).TotalSeconds;
        }
        return 0;
    }
}
