/// <summary>
/// Holds a read-only snapshot of one hero's battle stats for a networked match: owning player,
/// instance and template ids, group, level, current and maximum hp, leader flag, stars, rank, power
/// and cooldown. All values are copied in through the constructor and exposed through getters only.
/// BindPlayer is the one way to change anything afterwards, and it only reassigns the owning player
/// id, so a record can be built first and attached to its player later.
/// </summary>
public class NetHeroBaseData
{
    private int playerId;
    private ushort heroInstId;
    private ushort heroId;
    private int groupId;
    private byte level;
    private uint hp;
    private uint hpMax;
    private bool isLeader;
    private int stars;
    private int rank;

    private int power;
    private float coolDown;

    public NetHeroBaseData(
        int _playerId,
        ushort _heroInstId,
        ushort _heroId,
        int _groupId,
        byte _level,
        uint _hp,
        uint _hpMax,
        bool _isLeader,
        int _stars,
        int _rank,
        int _power,
        float _coolDown)
    {
        this.playerId = _playerId;
        this.heroInstId = _heroInstId;
        this.heroId = _heroId;
        this.groupId = _groupId;
        this.level = _level;
        this.hp = _hp;
        this.hpMax = _hpMax;
        this.isLeader = _isLeader;
        this.stars = _stars;
        this.rank = _rank;
        this.power = _power;
        this.coolDown = _coolDown;
    }

    /// <summary>
    /// Overwrites the owner given to the constructor; every other field keeps its constructed
    /// value, so PlayerId is the only property that can differ from the original snapshot.
    /// </summary>
    public void BindPlayer(int _pid)
    {
        this.playerId = _pid;
    }

    public int PlayerId
    {
        get
        {
            return playerId;
        }
    }

    public ushort HeroInstId
    {
        get
        {
            return heroInstId;
        }
    }

    public ushort HeroId
    {
        get
        {
            return heroId;
        }
    }

    public int GroupId
    {
        get
        {
            return groupId;
        }
    }

    public byte Level
    {
        get
        {
            return level;
        }
    }

    public uint Hp
    {
        get
        {
            return hp;
        }
    }

    public uint HpMax
    {
        get
        {
            return hpMax;
        }
    }

    public bool IsLeader
    {
        get
        {
            return isLeader;
        }
    }

    public int Stars
    {
        get
        {
            return stars;
        }
    }

    public int Rank
    {
        get
        {
            return rank;
        }
    }

    public int Power
    {
        get
        {
            return power;
        }
    }

    public float CoolDown
    {
        get
        {
            return coolDown;
        }
    }
}
