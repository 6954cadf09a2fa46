/*
 * Battle manager for multi-player stages: NetBattleMgr fills the actor list, and SetCaptainActor
 * changes the leader hero within the player's team, moving input control and rebalancing the hero
 * sound buses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

/// <summary>
///     多人战斗管理,通过OnActorDeath,
///     区分是玩家死亡还是怪物死亡,调用SendFirstTimePassStageData
/// </summary>
public class MultiPlayerBattleManager : BaseBattleManager 
{
    public MultiPlayerBattleManager()
    {

    }

    public override void GetAllActorList(List<ActorInfo> allActorInfo)
    {
        // The caller's list is cleared first, so it ends up holding only what NetBattleMgr adds.
        if (allActorInfo != null)
        {
            allActorInfo.Clear();
        }

        Singleton<NetBattleMgr>.Instance.AllActors(allActorInfo);
    }

    public override void SetCaptainActor(Actor _actor)
    {
        // Finds the team entry whose actor object is _actor; if none matches, the call logs and
        // changes nothing.
        TeamMateInfo leaderInfo = null;
        for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
        {
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].ActorObj == _actor)
            {
                leaderInfo = Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i];
                break;
            }
        }

        if (leaderInfo == null)
        {
            Debug.Log("SetCaptainActor错误");
            return;
        }

        // Read before the leader changes, so the sound step below compares the old main hero with
        // the new leader.
        Player tempActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        // The leader is replaced only when one is already set and differs; the stage's input
        // controller then drives the new hero's actor.
        if (Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero != null
            && !Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.Equals(leaderInfo))
        {
            Debug.Log("SetCaptainActor成功");
            Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero = leaderInfo;
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().InputCtr.MainPlayer = leaderInfo.ActorObj;
        }

        // play sfx
        if (tempActor != null && !tempActor.Equals(leaderInfo.ActorObj))
        {
            Singleton<SFXPlay>.Instance.Play(_actor.gameObject, "E_ChangeLeader_1", 1.0f);
            Bus oldBus = RuntimeManager.GetBus(string.Format("bus:/master/sfx/actor_hero/{0}", tempActor.ActorData.Refdata.Id));
            if (oldBus != null)
            {
                oldBus.setFaderLevel(1.0f);
                
                Bus newBus = RuntimeManager.GetBus(string.Format("bus:/master/sfx/actor_hero/{0}", leaderInfo.Refdata.Id));
                if (newBus != null)
                {
                    newBus.setFaderLevel(1.3f);
                }
            }
        }
    }
}
