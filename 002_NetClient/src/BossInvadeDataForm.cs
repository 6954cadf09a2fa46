/*
 * Turns boss invade network messages into plain client structs and holds small biz objects for the
 * loading and lucky hero views. Each struct constructor copies fields from its message and
 * converts some on the way. Ids and powers are cast to int, star values are divided by 10, and
 * seconds left become a local end time. Relations and break levels come from local models rather
 * than the message. BITeammateBiz builds BIBattleTeam and LuckyHeroInfo values, and
 * BossInvadeLuckyHeroBiz turns LuckyHeroInfo into the challenge model's lucky hero type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static HeroModule;
using NetClient;

#region structures

public struct BIHero
{
    public int heroId;
    public int level;
    public int starLevel;
    public int rankLevel;
    public int breakLevel;

    public BIHero(BossHero _hero)
    {
        heroId = _hero._hero_id;
        level = _hero._level;
        // Integer division, so a star value of 35 gives 3.
        starLevel = _hero._star / 10;
        rankLevel = _hero._rank;
        // breakLevel comes from HeroModule for the hero id, not from the message, and is 0 when
        // IsHeroActived is false for that id.
        if (HeroModule.BizHero.IsHeroActived(heroId))
        {
            breakLevel = HeroModule.BizHero.GetHeroBreakLevel(heroId);
        }
        else
        {
            breakLevel = 0;
        }
    }
}

public struct BIData
{
    public int BossId;
    public int BossLevel;
    public DateTime EndTime;

    public BIData(int _bossId, int _bossLevel, int _timeLeft)
    {
        BossId = _bossId;
        BossLevel = _bossLevel;
        // Seconds are turned into ticks (10,000,000 per second) with a long multiply, so 90
        // becomes 900,000,000 ticks without int overflow. The end is fixed against the local clock
        // at construction.
        EndTime = DateTime.Now + new TimeSpan(_timeLeft * 10000000L);
    }

    public BIData(BossTriggerNotify _bossTriggerNotify)
    {
        BossId = _bossTriggerNotify._boss_id;
        BossLevel = _bossTriggerNotify._level;
        EndTime = DateTime.Now + new TimeSpan(_bossTriggerNotify._seconds_left * 10000000L);
    }

    /// <summary>
    /// Sets EndTime to now so a derived seconds-left reads about 0. Because this is a struct, Reset
    /// changes only the instance it is called on.
    /// </summary>
    public void Reset()
    {
        BossId = 0;
        BossLevel = 0;
        EndTime = DateTime.Now;
    }
}

public struct BIInviteeData
{
    public int PlayerId;
    public int Level;
    public string PlayerName;
    public int Relation;
    public int HeadIconId;
    public int Power;

    public BIInviteeData(BossInvitee2 _bossInviteeInfo)
    {
        // Explicit int casts; in the default unchecked context an out-of-range value wraps instead
        // of throwing.
        PlayerId = (int)_bossInviteeInfo._player_id;
        Level = _bossInviteeInfo._level;
        PlayerName = _bossInviteeInfo._name;
        Power = (int)_bossInviteeInfo._power;
        Relation = _bossInviteeInfo._relation;
        HeadIconId = _bossInviteeInfo._icon;
    }
}

public struct BIInviteJoinNotify
{
    public int PlayerId;
    public string Name;
    public int PlayerIcon;
    public int PlayerLevel;
    public int BossId;
    public int BossLevel;
    public string Token;

    public BIInviteJoinNotify (BossInviteJoinNotify _notify)
    {
        PlayerId = (int)_notify._inviter_player_id;
        Name = _notify._inviter_name;
        PlayerIcon = _notify._inviter_icon;
        PlayerLevel = _notify._inviter_level;
        BossId = _notify._boss_id;
        BossLevel = _notify._boss_level;
        Token = _notify._token;
    }
}

public struct BITeammate
{
    public int PlayerId;
    public string Name;
    public string GuildName;
    public int Level;
    public byte Relation;
    public int Power;
    public bool Ready;
    public byte AssistTimesLeft;
    public List<BIHero> HeroList;

    public BITeammate(BossTeammate _teammate)
    {
        PlayerId = (int)_teammate._player_id;
        Name = _teammate._name;
        GuildName = _teammate._guild_name;
        Level = _teammate._level;
        Power = (int)_teammate._power;
        Ready = _teammate._ready;
        AssistTimesLeft = _teammate._assist_times_left;
        HeroList = new List<BIHero>();
        // Converting each hero also looks up its break level through HeroModule.
        for (int i = 0; i < _teammate._heros.Count; i++)
        {
            HeroList.Add(new BIHero(_teammate._heros[i]));
        }
        GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        bool isGuild = guildModel.IsGuildMember(PlayerId);

        FriendModel friendModel = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
        bool isFriend = friendModel.IsFriend(PlayerId);

        // 0 none, 1 friend, 2 guild, 3 both, taken from this client's GuildModel and FriendModel
        // at construction. Later friend or guild changes don't update it. GetRelationRewardRate
        // reads these codes.
        Relation = (byte)(isGuild && isFriend ? 3 : (isGuild ? 2 : (isFriend ? 1 : 0)));
    }

    public void Reset()
    {
        PlayerId = 0;
        Name = string.Empty;
        GuildName = string.Empty;
        Level = 0;
        Relation = 0;
        Power = 0;
        Ready = false;
        AssistTimesLeft = 0;
        // HeroList becomes null, not empty; SetReady checks for null before counting heroes.
        HeroList = null;
    }
}

public struct BossRankListData
{
    public int myRank;
    public int myHurt;
    public List<BossRankInfo>rankInfo;
    public BossRankListData(BossQueryRankListOk _rankList)
    {
        myRank = _rankList._my_rank;
        myHurt = (int)_rankList._my_hurt;
        // Copies the message's list into a new list, so adding to or removing from one doesn't
        // change the other.
        rankInfo = new List<BossRankInfo>(_rankList._rank_infos);

    }
}

public struct BIProgress
{
    public int BossId;
    public int BossLevel;
    public bool Available;

    public BIProgress(BossProgress _progress)
    {
        BossId = _progress._boss_id;
        BossLevel = _progress._boss_level;
        Available = _progress._available;
    }
}

public struct BIBattleTeam
{
    public int PlayerId;
    public int Power;
    public List<BIHero> Heros;

    public BIBattleTeam(int _playerId, int _power, List<BIHero>_heroes)
    {
        PlayerId = _playerId;
        Power = _power;
        // Stores the given hero list reference as is.
        Heros = _heroes;
    }
}

public struct BIFightResult
{
    public int BossId;
    public int BossLevel;
    public int BossNewLevel;
    public int FightTime;
    public bool IsWin;
    public int damage;
    public bool isHistoryMax;
    public bool isTodayMax;
    public List<PlayerBattleRecorder> BattleRecorder;
    public GainItemBatch Rewards;
    public int BossRewardTimes;
  
    public BIFightResult(BossFightResult _result)
    {
        BossId = _result._boss_id;
        BossLevel = _result._boss_level;
        BossNewLevel = _result._new_boss_level;
        FightTime = _result._fight_duration;
        IsWin = _result._win;
        damage = (int)_result._my_boss_hurt;
        isHistoryMax = _result._his_max;
        isTodayMax = _result._today_max;
        BattleRecorder = new List<PlayerBattleRecorder>();
        {
            // PlayerBattleRecorder is a struct, since it is filled field by field without new, so
            // Add stores a copy. Each iteration gives it fresh lists, so entries don't share them.
            PlayerBattleRecorder playerOneBattleRecorder;
            for (int i=0;i<_result._player_stats.Count;i++)
            {
                playerOneBattleRecorder.Name = _result._player_stats[i]._name;
                playerOneBattleRecorder.HeroId = new List<int>();
                playerOneBattleRecorder.HeroHurt = new List<int>();
                playerOneBattleRecorder.heroLevel = new List<int>();
                playerOneBattleRecorder.heroRankLevel = new List<int>();
                playerOneBattleRecorder.heroStarLevel = new List<int>();
                playerOneBattleRecorder.heroBreakLevel = new List<int>();
                {
                    // The six lists are parallel: index j in each describes the same hero. Star is
                    // divided by 10 as in BIHero.
                    for (int j=0;j<_result._player_stats[i]._hero_stats.Count;j++)
                    {
                        playerOneBattleRecorder.HeroId.Add(_result._player_stats[i]._hero_stats[j]._hero_id);
                        playerOneBattleRecorder.HeroHurt.Add((int)(_result._player_stats[i]._hero_stats[j]._hurt));
                        playerOneBattleRecorder.heroLevel.Add(_result._player_stats[i]._hero_stats[j]._level);
                        playerOneBattleRecorder.heroRankLevel.Add(_result._player_stats[i]._hero_stats[j]._rank);
                        playerOneBattleRecorder.heroStarLevel.Add((_result._player_stats[i]._hero_stats[j]._star / 10));
                        playerOneBattleRecorder.heroBreakLevel.Add(_result._player_stats[i]._hero_stats[j]._breach_level);
                    }
                }
                BattleRecorder.Add(playerOneBattleRecorder);
            }
        }
        Rewards = _result._rewards;
        BossRewardTimes = _result._boss_reward_times;

    }
}

public struct BILuckyHero
{
    public int heroId;
    public float attackFix;

    public BILuckyHero(BossLuckyHero _luckyHero)
    {
        heroId = _luckyHero._hero_id;
        attackFix = _luckyHero._atk_fix;
    }
}

#endregion

#region biz

public class BossInvadeLoadingBiz : CatBizBase
{
    private NetPlayerInfo __mySelf;
    private NetPlayerInfo __player01;
    private NetPlayerInfo __player02;
    private int __bossModelId;

    /// <summary>
    /// Of the boss actor, only its model id is kept, resolved through RefActor at construction; the
    /// three players are stored as given.
    /// </summary>
    public BossInvadeLoadingBiz(int _bossActorId, NetPlayerInfo _mySelf, NetPlayerInfo _player01, NetPlayerInfo _player02)
    {
        mySelf = _mySelf;
        player01 = _player01;
        player02 = _player02;

        RefActor actorData = RefActor.GetRefData(_bossActorId);
        bossModelId = actorData.ModelId;
    }

    #region datas

    public  NetPlayerInfo mySelf
    {
        get { return __mySelf; }
        private set { __mySelf = value; }
    }

    public NetPlayerInfo player01
    {
        get { return __player01; }
        private set { __player01 = value; }
    }

    public NetPlayerInfo player02
    {
        get { return __player02; }
        private set { __player02 = value; }
    }

    public int bossModelId
    {
        get { return __bossModelId; }
        private set { __bossModelId = value; }
    }

    #endregion
}

public class BossInvadeLuckyHeroBiz : CatBizBase
{
    /// <summary>
    /// Either constructor replaces this initial empty list.
    /// </summary>
    public List<BossChallengeLuckyHero> luckyHeroes = new List<BossChallengeLuckyHero>();
    public BossInvadeLuckyHeroBiz()
    {
        // Reads all lucky heroes from the BossChallengeModel.
        luckyHeroes = model.GetAllLuckyHero();
    }

    /// <summary>
    /// The lucky heroes a boss invade team or info page keeps (hero and attack ratio).
    /// </summary>
    public BossInvadeLuckyHeroBiz(List<LuckyHeroInfo> _infoList)
    {
        // Keeps only heroId and ratio from each info; rank, level, star and break levels are
        // dropped.
        luckyHeroes = _infoList.ConvertAll(x => new BossChallengeLuckyHero { id = x.heroId, ratio = x.ratio });
    }

    /// <summary>
    /// Fetched from PersistentMgr on every access rather than cached.
    /// </summary>
    private BossChallengeModel model
    {
        get
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
        }
    }

    /// <summary>
    /// BITeammateBiz.QueryLuckyHeroInfoList builds these from hero data, with the attack fix
    /// becoming ratio.
    /// </summary>
    public struct LuckyHeroInfo
    {
        public int heroId;
        public int rankLevel;
        public int level;
        public int starLevel;
        public int breakLevel;
        public float ratio;
        public LuckyHeroInfo(HeroModule.BoHeroInfoStruct _heroData, float _attackFix)
        {
            heroId = _heroData.id;
            rankLevel = _heroData.rankLevel;
            level = _heroData.level;
            starLevel = _heroData.starLevel;
            breakLevel = _heroData.breakLevel;
            ratio = _attackFix;
        }
    }
}
#endregion
