/*
 * Holds one player's team of actor records and keeps their captain flags and Parent links
 * consistent. Each TeamMateInfo pairs an instance id and reference data with an optional live
 * ActorInfo. AddTeamHero files a hero into a dictionary and two lists. SetLeaderHero then takes
 * the chosen hero out of TeamMateInfoList, makes it captain, notifies listeners and points every
 * other member's Parent at it. The second and third slots are set separately and only have their
 * captain flag cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseActorInfoObj
{
    /// <summary>
    /// Built from an instance id and a reference-table id only; ActorData stays null until
    /// assigned, so ActorObj returns null.
    /// </summary>
    protected BaseActorInfoObj(long _instId, int _refDataID)
    {
        Init(RefActor.GetRefData(_refDataID));

        InstID = _instId;
        ActorData = null;
    }

    protected BaseActorInfoObj(ActorInfo _actorInfo)
    {
        Init(_actorInfo.Refdata);

        InstID = _actorInfo.InstId;
        ActorData = _actorInfo;
    }

    public abstract void Clear();

    public ActorInfo ActorData { get; set; }

    public RefActor Refdata { get; protected set; }

    public long InstID { get; protected set; }

    public Actor ActorObj
    {
        get
        {
            return ActorData == null ? null : ActorData.Actor;
        }
    }

    /// <summary>
    /// Both constructors call this before InstID and ActorData are set, so an override can rely
    /// only on the reference data.
    /// </summary>
    protected virtual void Init(RefActor _refData)
    {
        Refdata = _refData;
    }
}

public class TeamMateInfo : BaseActorInfoObj
{
    public TeamMateInfo(long _instId, int _refDataID)
        : base(_instId, _refDataID)
    {

    }

    public TeamMateInfo(ActorInfo _actorInfo)
        : base(_actorInfo)
    {

    }

    /// <summary>
    /// Drops only the live actor link; the instance id and reference data remain.
    /// </summary>
    public override void Clear()
    {
        ActorData = null;
    }
}

public class PetInfo : BaseActorInfoObj
{
    public PetInfo(long _instId, int _refDataID)
        : base(_instId, _refDataID)
    {

    }

    public PetInfo(ActorInfo _actorInfo) : base(_actorInfo)
    {

    }

    public override void Clear()
    {

    }
}

public class PlayerInfo
{
    public ActionCallBack<ActorInfo> OnSetLeaderHero = null;
    private TeamMateInfo leaderHero;
    private TeamMateInfo secondHero;
    private TeamMateInfo thirdHero;

    public Dictionary<long, TeamMateInfo> allRoleInfoDict;

    /// <summary>
    /// Zero means no leader has been set, and IsLeaderHero then matches no id.
    /// </summary>
    private long leaderHeroInstId = 0;

    public PlayerInfo(byte playerId, string name)
    {
        PlayerId = playerId;
        Name = name;
        AllHeroList = new List<TeamMateInfo>();
        TeamMateInfoList = new List<TeamMateInfo>();

        allRoleInfoDict = new Dictionary<long, TeamMateInfo>();

        OnSetLeaderHero = new ActionCallBack<ActorInfo>();
    }

    public byte PlayerId { get; protected set; }

    public string Name { get; protected set; }

    public TeamMateInfo LeaderHero
    {
        get { return leaderHero; }
        // Moves the captain flag from the old leader to the new one and sends an AppointCaptain
        // message. Assigning the same leader again skips the reset but still sends the message.
        // Assigning null only clears the old leader's flag. A non-null value must have ActorData.
        set
        {
            if (leaderHero != null && leaderHero != value)
            {
                leaderHero.ActorData.IsCaptain.Value = false;
            }
            leaderHero = value;
            if (leaderHero != null)
            {
                leaderHero.ActorData.IsCaptain.Value = true;

                MsgSender.SendMsg(SendType.AppointCaptain, leaderHero.ActorData);
            }
        }
    }

    public TeamMateInfo SecondHero
    {
        get { return secondHero; }
        set
        {
            secondHero = value;
            if (secondHero != null)
            {
                secondHero.ActorData.IsCaptain.Value = false;
            }
        }
    }

    public TeamMateInfo ThirdHero
    {
        get { return thirdHero; }
        set
        {
            thirdHero = value;
            if (thirdHero != null)
            {
                thirdHero.ActorData.IsCaptain.Value = false;
            }
        }
    }

    public List<TeamMateInfo> AllHeroList { get; protected set; }

    /// <summary> Contain current team mates,without leader </summary>
    public List<TeamMateInfo> TeamMateInfoList { get; protected set; }

    /// <summary>
    /// Clears the live actor links of the three slot records, empties all three collections and
    /// removes every leader-change listener.
    /// </summary>
    public void Clear()
    {
        if (leaderHero != null)
        {
            leaderHero.Clear();
            leaderHero = null;
        }
        if (secondHero != null)
        {
            secondHero.Clear();
            secondHero = null;
        }
        if (thirdHero != null)
        {
            thirdHero.Clear();
            thirdHero = null;
        }
        allRoleInfoDict.Clear();
        AllHeroList.Clear();
        TeamMateInfoList.Clear();

        OnSetLeaderHero.Clear();
    }

    /// <summary>
    /// Example: leader A, team mates [B, C]. SetLeaderHero(C) clears A's Parent, adds A and removes
    /// C to give [B, A], makes C captain, then gives B and A the Parent C. An unknown id returns
    /// false and changes nothing.
    /// </summary>
    public bool SetLeaderHero(long _instId)
    {
        if (allRoleInfoDict.ContainsKey(_instId))
        {
            ///更改领队时  所有的关联变化需要处理
            ///后面的队伍重新关联
            ///Parent清空
            if (LeaderHero != null)
            {
                LeaderHero.ActorData.Parent = null;
                TeamMateInfoList.Add(LeaderHero);
            }

            TeamMateInfoList.Remove(allRoleInfoDict[_instId]);

            LeaderHero = allRoleInfoDict[_instId];

            // Listeners run after the captain swap but before the Parent links are rebuilt.
            if (OnSetLeaderHero.Count > 0)
            {
                OnSetLeaderHero.Call(LeaderHero.ActorData);
            }
            
            for (int i = 0; i < TeamMateInfoList.Count; i++)
            {
                TeamMateInfoList[i].ActorData.Parent = LeaderHero.ActorData;
            }

            leaderHeroInstId = _instId;

            return true;
        }

        return false;
    }

    public bool IsLeaderHero(long _instId)
    {
        return leaderHeroInstId != 0 && leaderHeroInstId == _instId;
    }

    /// <summary>
    /// Returns false for an instance id that is already known. The new member joins
    /// TeamMateInfoList and gets the current leader as Parent if a leader exists.
    /// </summary>
    public bool AddTeamHero(TeamMateInfo _teamMateInfo)
    {
        if (allRoleInfoDict.ContainsKey(_teamMateInfo.InstID))
        {
            return false;
        }

        allRoleInfoDict.Add(_teamMateInfo.InstID, _teamMateInfo);
        AllHeroList.Add(_teamMateInfo);
        TeamMateInfoList.Add(_teamMateInfo);

        if (LeaderHero != null)
        {
            _teamMateInfo.ActorData.Parent = LeaderHero.ActorData;
        }

        return true;
    }

    /// <summary>
    /// Returns null for an unknown id. The removed member's Parent and captain state are left as
    /// they were.
    /// </summary>
    public TeamMateInfo DelTeamHero(long _instId)
    {
        TeamMateInfo t;
        if (allRoleInfoDict.TryGetValue(_instId, out t))
        {
            allRoleInfoDict.Remove(_instId);
            AllHeroList.Remove(t);
            TeamMateInfoList.Remove(t);
        }

        return t;
    }

    /// <summary>
    /// Returns true for an empty list, because no living member is found.
    /// </summary>
    public bool IsAllDead()
    {
        for (int i = 0; i < this.AllHeroList.Count; i++)
        {
            if (!this.AllHeroList[i].ActorData.IsDead())
            {
                return false;
            }
        }

        return true;
    }
}
