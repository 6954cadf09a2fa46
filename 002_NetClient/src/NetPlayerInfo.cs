/*
 * Stores the match details of one networked player, such as id, group, name, level and guild,
 * together with the heroes that player brings. Everything except loading progress is fixed by the
 * constructor, while heroes are appended later through AddNetHeroInfo. Total power, first hero id
 * and the hero id list are all computed on demand from that hero list, and Score is a reactive
 * value that other code can subscribe to.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class NetPlayerInfo
{
    private bool b_mainPlayer;    //是否是主玩家

    private byte b_playerId;
    private byte b_loadingProgress;
    private int i_groupId;
    private string s_name;
    private byte b_level;
    private string s_guildName;
    private uint i_sgId;
    private int i_guildIcon;
    /// <summary>
    /// Kept in insertion order, which matters because GetHeroId reads index 0.
    /// </summary>
    private List<NetHeroInfo> l_netHeroInfos = new List<NetHeroInfo>();

    /// <summary>
    /// A UniRx ReactiveProperty, so setting Score.Value notifies subscribers when the value
    /// changes; it starts at 0.
    /// </summary>
    public ReactiveProperty<int> Score = new ReactiveProperty<int>();

    public NetPlayerInfo(
        byte _loadingProgress,
        bool _mainPlayer,
        byte _playerId,
        int _groupId,
        string _name,
        byte _level,
        string _guildName,
        uint _sgId,
        int _guildIcon)
    {
        this.b_loadingProgress = _loadingProgress;
        this.b_mainPlayer = _mainPlayer;
        this.b_playerId = _playerId;
        this.i_groupId = _groupId;
        this.s_name = _name;
        this.b_level = _level;
        this.s_guildName = _guildName;
        this.i_sgId = _sgId;
        this.i_guildIcon = _guildIcon;
    }

    /// <summary>
    /// The only writable field, so progress can be updated after construction.
    /// </summary>
    public byte LoadingProgress
    {
        get
        {
            return b_loadingProgress;
        }

        set
        {
            b_loadingProgress = value;
        }
    }

    public bool MainPlayer
    {
        get
        {
            return this.b_mainPlayer;
        }
    }

    public byte PlayerId
    {
        get
        {
            return this.b_playerId;
        }
    }

    public int GroupId
    {
        get
        {
            return this.i_groupId;
        }
    }

    public string Name
    {
        get
        {
            return this.s_name;
        }
    }

    public byte Level
    {
        get
        {
            return this.b_level;
        }
    }

    public string GuildName
    {
        get
        {
            return this.s_guildName;
        }
    }

    public uint SgId
    {
        get
        {
            return this.i_sgId;
        }
    }

    public int GuildIcon
    {
        get
        {
            return this.i_guildIcon;
        }
    }

    /// <summary>
    /// Sums Power over every hero added so far, so heroes of 1200 and 800 give 2000; with no heroes
    /// the total is 0.
    /// </summary>
    public int GetPower()
    {
        int power = 0;
        for (int i = 0; i < l_netHeroInfos.Count; i++)
        {
            power += l_netHeroInfos[i].Power;
        }
        return power;
    }

    //获取首条阵型英雄Id
    public int GetHeroId()
    {
        // Returns 0 when no hero has been added yet.
        if (l_netHeroInfos.Count > 0)
        {
            return l_netHeroInfos[0].HeroId;
        }
        return 0;
    }

    public void AddNetHeroInfo(NetHeroInfo _netHeroInfo)
    {
        l_netHeroInfos.Add(_netHeroInfo);
    }

    public List<NetHeroInfo> GetAllHeroInfo()
    {
        // Returns a new list on each call, so adding to or removing from the result leaves this
        // player's list untouched, though the NetHeroInfo objects themselves are shared.
        return new List<NetHeroInfo>(l_netHeroInfos);
    }

    public List<int> HeroIds
    {
        get
        {
            List<int> heroIdList = new List<int>();
            for (int i = 0; i < l_netHeroInfos.Count; i++)
            {
                NetHeroInfo netHeroInfo = l_netHeroInfos[i];
                // Null entries are skipped here, so the result can be shorter than the hero list.
                if (netHeroInfo == null)
                    continue;
                heroIdList.Add(netHeroInfo.HeroId);
            }
            return heroIdList;
        }
    }


    /// <summary>
    /// Per-hero summary for a player's lineup; each value is set once by the constructor and only
    /// read afterwards.
    /// </summary>
    public class NetHeroInfo
    {
        private int i_heroId;
        private int i_level;
        private int i_star;
        private int i_power;
        private int i_rank;

        private int i_breachLevel;

        public NetHeroInfo(
            int _heroId,
            int _level,
            int _star,
            int _power,
            int _rank,
            int _breachLevel)
        {
            this.i_heroId = _heroId;
            this.i_level = _level;
            this.i_star = _star;
            this.i_power = _power;
            this.i_rank = _rank;
            this.i_breachLevel = _breachLevel;
        }

        public int HeroId
        {
            get
            {
                return this.i_heroId;
            }
        }

        public int Level
        {
            get
            {
                return this.i_level;
            }
        }

        public int Star
        {
            get
            {
                return this.i_star;
            }
        }

        public int Power
        {
            get
            {
                return this.i_power;
            }
        }

        public int Rank
        {
            get
            {
                return this.i_rank;
            }
        }

        public int BreachLevel
        {
            get
            {
                return this.i_breachLevel;
            }
        }
    }
}
