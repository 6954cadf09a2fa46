/*
 * Wraps GuildCompetitionModel for the guild competition candidate stage. Each request (fight info,
 * saving the heroes team, joining or leaving a prepare slot) stores the caller's callback in a
 * field and hands the model a private callback. That private callback passes the model's bool
 * result back to the caller. Getters read stage, round and slot data straight from the model. The
 * slot helpers scan GuildSlotInfoList, where a player_id of 0 marks a free slot. The structs and
 * classes at the end carry fight records, slot contents and per-guild war data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuildCompetitionCandidateBiz : CatBizBase
{

    public delegate void CompetitionHeroes();
    /// <summary>
    /// Both events are raised only through HeroesChangeEvent and HeroesSaveEvent below, which skip
    /// the call when nobody has subscribed.
    /// </summary>
    public event CompetitionHeroes CompetitionHeroesChangeEvent;
    public event CompetitionHeroes CompetitionHeroesSaveEvent;

    public GuildCompetitionModel competitionModel;
    GuildModel guildModel;
    public BattleTeamBiz mBattleTeamBiz;
 
    /// <summary>
    /// Each field holds the callback for one pending request kind. A second request of the same
    /// kind before the reply overwrites it, so only the latest caller is notified.
    /// </summary>
    Action<bool> queryGuildFightPrepareJoinCallBack;
    Action<bool> queryGuildFightPrepareExitCallBack;
    Action<bool> saveHerosTeamCallBack;

    Action<bool> guildCompetitionCallBack;

    /// <summary>
    /// Set only through SetCurSlot in this class; nothing here reads it back.
    /// </summary>
    public int CurSlot;

    
    public GuildCompetitionCandidateBiz()
    {
        competitionModel = PersistentMgr.Instance.GetInterface<GuildCompetitionModel>();
        guildModel = PersistentMgr.Instance.GetInterface<GuildModel>();
        // Uses the attacker-side team of the GuildWar5V5 dungeon as this competition's battle
        // team.
        mBattleTeamBiz = BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.GuildWar5V5, EDungeonTeamType.Attacker));
    }

    #region 候选赛

    /// <summary>
    /// The model's reply reaches the caller through RequestQueryGuildFightInfoCallback, with the
    /// same bool.
    /// </summary>
    public void RequestCompetition(Action<bool> _callBack)
    {
        this.guildCompetitionCallBack = _callBack;
        this.competitionModel.QueryGuildFightInfo(RequestQueryGuildFightInfoCallback);
    }

    void RequestQueryGuildFightInfoCallback(bool _ok)
    {
        if(_ok)
        {

        }

        if (null != this.guildCompetitionCallBack)
        {
            this.guildCompetitionCallBack.Invoke(_ok);
        }
    }

    public GuildStageType GetStageType()
    {
        return this.competitionModel.StageType;
    }

    public int GetPlanStage()
    {
        return this.competitionModel.PlanStage;
    }

    public void SetCurSlot(int _slot)
    {
        this.CurSlot = _slot;
    }

    /// <summary>
    /// True as soon as any slot's player_id equals the local player's id; an empty slot list gives
    /// false.
    /// </summary>
    public bool isInGuildSlotInfoSlot()
    {
        for(int i = 0 ; i< this.competitionModel.GuildSlotInfoList.Count ;i++)
        {
            if(this.competitionModel.GuildSlotInfoList[i].player_id == CharacterMgr.Instance.PlayerId.Value)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the 1-based number of the first slot whose player_id is 0, or 0 when every slot is
    /// taken or the list is empty. For example, ids [5, 0, 0] stop at i = 1 and return 2.
    /// </summary>
    public int GetEmptySlot()
    {
        int slot = 0;
        for (int i = 0; i < this.competitionModel.GuildSlotInfoList.Count; i++)
        {
            if (this.competitionModel.GuildSlotInfoList[i].player_id == 0)
            {
                slot = i + 1;
                break;
            }
        }
        return slot;
    }

    public  void HeroesSaveEvent()
    {
        if (null != this.CompetitionHeroesSaveEvent)
        {
            this.CompetitionHeroesSaveEvent();
        }
    }

    public void HeroesChangeEvent()
    {
        if (null != this.CompetitionHeroesChangeEvent)
        {
            this.CompetitionHeroesChangeEvent();
        }
    }

    public void SaveHerosTeam(Action<bool> _callBack)
    {
        this.saveHerosTeamCallBack = _callBack;
        this.competitionModel.SaveHerosTeam(SaveHerosTeamCallBack);
    }

    void SaveHerosTeamCallBack(bool _isOk)
    {
        if(_isOk)
        {

        }
        if(null != this.saveHerosTeamCallBack)
        {
            this.saveHerosTeamCallBack(_isOk);
        }
    }

    public int GetCurbattleRround()
    {
        return this.competitionModel.CurbattleRround;
    }

    public void CleanBattleRround()
    {
        this.competitionModel.Clean();
    }

    public int GetShowbattleRround()
    {
        return this.competitionModel.ShowBattleRround;
    }

    /// <summary>
    /// Asks the model to remove the given player from preparation; the result is relayed by
    /// QueryGuildFightPrepareExitCallBack.
    /// </summary>
    public void QueryGuildFightPrepareExit(int _playID,Action<bool> _callBack)
    {
        this.queryGuildFightPrepareExitCallBack = _callBack;
        this.competitionModel.QueryGuildFightPrepareExit(_playID, QueryGuildFightPrepareExitCallBack);
    }

    void QueryGuildFightPrepareExitCallBack(bool _isok)
    {
        if (_isok)
        {

        }

        if(null != this.queryGuildFightPrepareExitCallBack)
        {
            this.queryGuildFightPrepareExitCallBack(_isok);
        }
    }

    

    /// <summary>
    /// Asks the model to place the local request into _slot; the result is relayed by
    /// QueryGuildFightPrepareJoinCallBack.
    /// </summary>
    public void QueryGuildFightPrepareJoin(int _slot,Action<bool> _callBack)
    {
        this.queryGuildFightPrepareJoinCallBack = _callBack;
        this.competitionModel.QueryGuildFightPrepareJoin(_slot, QueryGuildFightPrepareJoinCallBack);
    }

    void QueryGuildFightPrepareJoinCallBack(bool _isok)
    {
        if (_isok)
        {

        }
        if (null != this.queryGuildFightPrepareJoinCallBack)
        {
            this.queryGuildFightPrepareJoinCallBack(_isok);
        }
    }

    public bool IsGuildPresident()
    {
        // Looks up the local player's member record in guildModel; only the President job returns
        // true.
        GuildMember memberData = guildModel.GetGuildMemberData(CharacterMgr.Instance.PlayerId.Value);

        if (memberData.Job == GuildJob.President)
        {
            return true;
        }

        return false;
    }

    public int GetSlotNum()
    {
        // Counts slots with a non-zero player_id. For example, ids [5, 0, 7] give 2.
        int occupiedCount = 0;
        for(int i = 0 ; i < this.competitionModel.GuildSlotInfoList.Count;i++)
        {
            if(this.competitionModel.GuildSlotInfoList[i].player_id != 0)
            {
                occupiedCount++;
            }

        }
     
        return occupiedCount;
    }

    public List<GuildSlotInfo> GetGuildSlotInfoList()
    {
        return this.competitionModel.GuildSlotInfoList;
    }

    #endregion

    

    


    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }
}

public struct GuildFightRecord
{
    public int rank;
    public string bluename;
    public string redname;
    public int blueresult;
    public int redresult;
    public int stage;
    public int eventid;
    public int blueSeverID;
    public int redSeverID;

    /// <summary>
    /// Takes red before blue. Rank is fixed at 1 and stage at -1; names, scores and server ids are
    /// copied from each side.
    /// </summary>
    public GuildFightRecord(int _event, GuildWarGlobalInfo _red, GuildWarGlobalInfo _blue)
    {
        this.rank = 1;
        this.bluename = _blue.guildName;
        this.redname = _red.guildName;
        this.blueresult = _blue.score;
        this.redresult = _red.score;
        this.stage = -1;
        this.blueSeverID = _blue.serverID;
        this.redSeverID = _red.serverID;
        this.eventid = _event;
    }
}

/// <summary>
/// One competition slot. A player_id of 0 means the slot is free, which GetEmptySlot and GetSlotNum
/// rely on.
/// </summary>
public class GuildSlotInfo
{
    public int slot;
    public int player_id;
    public string _name;
    public int fightPower;
    public List<GuildSlotHeroInfo> info;

    public GuildSlotInfo(int index)
    {
        slot = index;
        player_id = 0;
        _name = String.Empty;
        info = new List<GuildSlotHeroInfo>();
    }
}

public class GuildSlotHeroInfo
{
    public int hero_id;
    public int level;
    public int star;
    public int rank;
}

public struct GuildWarGlobalInfo
{
    public int index;
    public int serverID;
    public int guildeID;
    public int guildLevel;
    public bool isWin;
    public int iconID;
    public string guildName;
    public string presidentName;
    public int score;

    /// <summary>
    /// Sets index to _index and clears the other fields to zero, false or empty. Score is left
    /// untouched, so it keeps its previous value.
    /// </summary>
    public void GuildWarGlobalInfoClen(int _index)
    {
        this.index = _index;
        this.serverID = 0;
        this.guildeID = 0;
        this.guildLevel = 0;
        this.isWin = false;
        this.iconID = 0;
        this.guildName = string.Empty;
        this.presidentName = string.Empty;
    }
}
