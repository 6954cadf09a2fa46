/*
 * Singleton hub for the local player's session: fight server connection details, the PlayerInfo
 * team record, assisting players and asynchronous enemy teams. Init creates PlayerInfo once and
 * forwards its leader changes to OnSetMainPlayer as a Player. Captain, second and third slot swaps
 * and deformation are passed to the current dungeon stage's BattleMgr, gated by
 * switchTeamMemberAllowable. CheckChaneNow and CheckChaneOld are per-frame timer callbacks that
 * stop the new and old leaders once they reach each other's recorded positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMgr : Singleton<PlayerMgr>
{
    public List<Player> AsyncEnemyTeam = new List<Player>();
    public bool switchTeamMemberAllowable = true;
    /// <summary> 角色改变时回调 </summary>
    public ActionCallBack<Player> OnSetMainPlayer;

    /// <summary>
    /// fight server's address
    /// </summary>
    public String FightServerAddr { get; set; }

    /// <summary>
    /// fight server's port
    /// </summary>
    public UInt16 FightServerPort { get; set; }

    /// <summary>
    /// authorizing with a token
    /// </summary>
    public String FightToken { get; set; }

    /// <summary>
    /// id representing in fight whith multiple people
    /// </summary>
    public UInt32 FightId { get; set; }

    /// <summary>
    /// identify from both sides
    /// </summary>
    public byte IdInFight { get; set; }

    public PlayerInfo PlayerInfo { get; set; }

    public List<PlayerInfo> AssisterPlayers { get; protected set; }

    /// <summary>
    /// CheckChaneOld uses this actor as its subject; Clear resets it to null.
    /// </summary>
    public Actor OldLeader { get; set; }

    public bool IsChangeLeader { get; set; }

    public Vector3 OldLeaderPos { get; set; }

    public Vector3 NowLeaderPos { get; set; }

    /// <summary>
    /// Teams are numbered from 1: _team 1 returns element 0, and any value above Count returns
    /// null.
    /// </summary>
    public Player GetAsyncEnemyTeam(int _team)
    {
        if (_team > AsyncEnemyTeam.Count)
        {
            return null;
        }

        return AsyncEnemyTeam[_team - 1];
    }

    public PlayerMgr()
    {
        AssisterPlayers = new List<PlayerInfo>();
        OnSetMainPlayer = new ActionCallBack<Player>();
    }

    /// <summary>
    /// Clear runs first. PlayerInfo and its forwarding listener are created only while PlayerInfo
    /// is null, and the switching gate is reopened.
    /// </summary>
    public virtual void Init()
    {
        Clear();

        if (PlayerInfo == null)
        {
            PlayerInfo = new PlayerInfo(0, "Init");
            PlayerInfo.OnSetLeaderHero.Add(new Action<ActorInfo>(_actorInfo =>
            {
                // An actor that is not a Player is forwarded as null.
                var mp = _actorInfo.Actor != null ? _actorInfo.Actor as Player : null;
                OnSetMainPlayer.Call(mp);
            }), false);
        }
		switchTeamMemberAllowable = true;
    }

    /// <summary>
    /// Empties listeners and lists but keeps the PlayerInfo object and the fight server fields.
    /// </summary>
    public virtual void Clear()
    {
        if (AssisterPlayers != null)
        {
            AssisterPlayers.Clear();
        }
       
        if (PlayerInfo != null)
        {
            PlayerInfo.Clear();
        }
        OnSetMainPlayer.Clear();
        this.AsyncEnemyTeam.Clear();

        this.OldLeader = null;
    }

    public void AddAssisterPlayer(PlayerInfo _playerInfo)
    {
        AssisterPlayers.Add(_playerInfo);
    }

    public void DelAssisterPlayer(PlayerInfo _playerInfo)
    {
        AssisterPlayers.Remove(_playerInfo);
    }

    /// <summary>
    /// Returns the leader's actor as a Player only when every link down to its ActorData exists; a
    /// non-Player actor gives null.
    /// </summary>
    public Player GetMainHero()
    {
        if (PlayerInfo != null && this.PlayerInfo.LeaderHero != null && PlayerInfo.LeaderHero.ActorObj != null
            && PlayerInfo.LeaderHero.ActorObj.ActorData != null)
        {
            return PlayerInfo.LeaderHero.ActorObj as Player;
        }

        return null;
    }

    public Player GetSecondHero()
    {
        if (PlayerInfo != null && this.PlayerInfo.SecondHero != null
            && PlayerInfo.SecondHero.ActorObj != null && PlayerInfo.SecondHero.ActorObj.ActorData != null)
        {
            return PlayerInfo.SecondHero.ActorObj as Player;
        }

        return null;
    }

    public Player GetThirdHero()
    {
        if (PlayerInfo != null && this.PlayerInfo.ThirdHero != null
            && PlayerInfo.ThirdHero.ActorObj != null && PlayerInfo.ThirdHero.ActorObj.ActorData != null)
        {
            return PlayerInfo.ThirdHero.ActorObj as Player;
        }

        return null;
    }

	/// <summary>
	/// Ignored without notice while switching is disabled or no dungeon stage is active;
	/// IsChangeLeader is set only after the request has been passed on.
	/// </summary>
	public void SetCaptainActor(Actor _actor)
	{
		if(!switchTeamMemberAllowable){
			return;
		}
		var mCurrentDungeonStage=Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
		if(null==mCurrentDungeonStage)
		{
			return;
		}
		mCurrentDungeonStage.BattleMgr.SetCaptainActor(_actor);
        IsChangeLeader = true;
    }
    public void SetSecondActor(Actor _actor) {
		if(!switchTeamMemberAllowable){
			return;
		}
		var mCurrentDungeonStage=Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
		if(null==mCurrentDungeonStage)
		{
			return;
		}
		mCurrentDungeonStage.BattleMgr.SetSecondActor (_actor);
    }
    public void SetThirdActor(Actor _actor) {
		if(!switchTeamMemberAllowable){
			return;
		}
		var mCurrentDungeonStage=Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
		if(null==mCurrentDungeonStage)
		{
			return;
		}
		mCurrentDungeonStage.BattleMgr.SetThirdActor (_actor);
    }

    public void DoDeformation(Actor _originActor, Actor _deformationActor)
    {
        var mCurrentDungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (null == mCurrentDungeonStage)
        {
            return;
        }
        mCurrentDungeonStage.BattleMgr.DoDeformation(_originActor, _deformationActor);
    }

    /// <summary>
    /// Stops the new main hero once it is within 0.25 of OldLeaderPos and then unregisters itself;
    /// it also unregisters when there is no main hero. It runs only while registered on
    /// GameTimer.Instance.UpdateCallBack.
    /// </summary>
    public void CheckChaneNow(float _deltaTimie)
    {
        var mainHero = GetMainHero();
        if (mainHero == null)
        {
            GameTimer.Instance.UpdateCallBack.Del(this.CheckChaneNow);
            return;
        }
        if (mainHero.IsArrivePosition(Singleton<PlayerMgr>.Instance.OldLeaderPos, 0.25f))
        {
            mainHero.UsePathFinding = false;
            mainHero.PushAct(ActionCmd.Stand());
            GameTimer.Instance.UpdateCallBack.Del(this.CheckChaneNow);
        }
    }
    /// <summary>
    /// Counterpart for the old leader walking to NowLeaderPos; unregisters when OldLeader is null
    /// or has arrived. Unlike the new leader, its path-finding flag is left unchanged.
    /// </summary>
    public void CheckChaneOld(float _deltaTimie)
    {
        if (this.OldLeader == null)
        {
            GameTimer.Instance.UpdateCallBack.Del(this.CheckChaneOld);
            return;
        }
        if (this.OldLeader.IsArrivePosition(Singleton<PlayerMgr>.Instance.NowLeaderPos, 0.25f))
        {
            this.OldLeader.PushAct(ActionCmd.Stand());
            GameTimer.Instance.UpdateCallBack.Del(this.CheckChaneOld);
        }
    }

    /// <summary>
    /// Compares reference-table ids, not instance ids, against the three slots in order.
    /// </summary>
    public bool IsTeamPlayer(int _actorID)
    {
        if (this.PlayerInfo != null && this.PlayerInfo.LeaderHero != null
            && this.PlayerInfo.LeaderHero.Refdata.Id == _actorID)
        {
            return true;
        }
        else if (this.PlayerInfo != null && this.PlayerInfo.SecondHero != null
                 && this.PlayerInfo.SecondHero.Refdata.Id == _actorID)
        {
            return true;
        }
        else if (this.PlayerInfo != null && this.PlayerInfo.ThirdHero != null
                 && this.PlayerInfo.ThirdHero.Refdata.Id == _actorID)
        {
            return true;
        }

        return false;
    }
}
