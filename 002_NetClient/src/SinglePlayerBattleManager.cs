/*
 * Battle manager for single-player stages. When an actor it holds dies, it waits for the death
 * process to end, then checks star rating, dungeon failure or async-battle substitutes, and
 * finally schedules removal of the body. Tearing the manager down stops its coroutines and clears
 * AutoFightMgr.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     单机战斗管理,通过OnActorDeath,
///     区分是玩家死亡还是怪物死亡,调用SendFirstTimePassStageData
/// </summary>
public class SinglePlayerBattleManager : BaseBattleManager {

    public SinglePlayerBattleManager()
    {

    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();

    }

    public override void OnDestroy()
    {
        // Coroutines are stopped first, so no pending body removal runs during teardown.
        StopAllCoroutines();
        base.OnDestroy();
        Singleton<AutoFightMgr>.Instance.Clear();
    }

    public override bool OnActorDead(ActorInfo _info)
    {
        // Null actors and actors this manager does not hold are ignored, and true is returned
        // either way. The work waits for OnDeadProcessEndCallBack so it runs after the death
        // process ends.
        if (_info != null && HasActor(_info.InstId))
        {
            _info.Actor.OnDeadProcessEndCallBack.Add(() => { 
                DungeonStage ds =  Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
                if(_info.ActorType == EActorType.Player && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                {
                    ds.CheckActorDeathForStarRating();
                }

                // Failure is sent only for a player death in an unfinished stage, outside
                // async-battle and novice dungeons and multi-dungeon stages, once every player
                // hero is dead.
                if (ds!=null && !ds.IsCompleted.Value && _info.ActorType == EActorType.Player && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice && Singleton<PlayerMgr>.Instance.PlayerInfo.IsAllDead() && Singleton<StageMgr>.Instance.Stage as MultiDungeonStage ==null)
                {
                    MsgSender.SendMsg(SendType.DungeonFail, ds.DungeonId);
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle && _info.ActorType == EActorType.Player) 
                { 
                    AsyncBattleDungeonStage asyncBattleDungeonStage = ds as AsyncBattleDungeonStage; 
                    // In async battles the dead hero's side picks the lookup: attackers get an
                    // attack substitute, everyone else a defence substitute.
                    if (_info.FighterType == EFighterType.Attacker) 
                    {
                        asyncBattleDungeonStage.GetAttackSubstitutionHero(_info); 
                    }
                    else 
                    { 
                        asyncBattleDungeonStage.GetDefencerSubstitutionHero(_info); 
                    } 
                }
                
                DoDestory(_info); }, false);
        }
        
        return true;
    }

	public void DoDestory(ActorInfo _info)
	{
		// Free-falling actors are destroyed after 10 seconds; actors with DeadGroundHeight set are
		// destroyed once it clears; any other actor is not destroyed here.
		if (_info.Actor != null)
		{
			if ( _info.Actor.IsFreeFallFromGround) 
				StartCoroutine( CO_DoDestory(_info));
			else if ( _info.Actor.DeadGroundHeight) 
				StartCoroutine( CO_DoDestory0(_info));
		}
	}

	public IEnumerator CO_DoDestory(ActorInfo _info)
	{
        yield return new WaitForSeconds(10f);
		_info.Destroy();
	}

	public IEnumerator CO_DoDestory0(ActorInfo _info)
	{
		// Checks the flag once per frame.
		while ( _info.Actor.DeadGroundHeight)
		{
			yield return null;
		}
		_info.Destroy();
	}
}
