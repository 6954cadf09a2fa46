/*
 * Handles actor deaths in tower battles. OnActorDead removes the actor and registers a callback
 * that runs when its death process ends. In that callback, a dead player outside async battle
 * triggers the star-rating check and asks the tower stage for a substitute hero. If every player
 * is dead in an unfinished stage that is not a MultiDungeonStage, the stage is marked failed and
 * the loss goes to the tower model; a successful reply opens the failure window. The corpse is
 * then destroyed after a delay or once it lands.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerBattleManager : BaseBattleManager
{
    private ITowerModel towerModel;

    public override void Awake()
	{
		base.Awake ();
		towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel> ();
	}

	public override void Start ()
	{
		base.Start ();
	}

	public override void Update()
	{
		base.Update();
	}

	public override bool OnActorDead(ActorInfo _info)
	{
		// An actor in deformation state is kept and not handled as dead here; true is returned in
		// every case.
		if (_info != null &&
            HasActor(_info.InstId) &&
            false == _info.Actor.CheckIsDeformationState())
		{
			DelActor(_info.InstId);
			
			_info.Actor.OnDeadProcessEndCallBack.Add(()=>{
                DungeonStage _dungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();

                if (_info.ActorType == EActorType.Player &&
                    Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                {
                    _dungeonStage.CheckActorDeathForStarRating();
                    TowerDungeonStage _towerDungeonStage = _dungeonStage as TowerDungeonStage;
                    _towerDungeonStage.GetSubstitutionHero(_info);
                }
                if (_dungeonStage != null)
                {
                    if (false == _dungeonStage.IsCompleted.Value &&
                    _info.ActorType == EActorType.Player &&
                    Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle &&
                    Singleton<PlayerMgr>.Instance.PlayerInfo.IsAllDead() && (Singleton<StageMgr>.Instance.Stage as MultiDungeonStage) == null)
                    {
                        _dungeonStage.IsFailure.Value = true;
                        towerModel.TowerFightLose(TowerFightLoseCallBack, GetAllPlayerBattleData());
                    }
                }
				DoDestory(_info);
			}, false);
		}
		return true;
	}

    private void TowerFightLoseCallBack(bool _isOk)
	{
		if (_isOk)
		{
			Singleton<UIWindowController>.Instance.CloseAllWindow();
			Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin", null, null);
		}
	}

    /// <summary>
    /// A free-falling actor is destroyed after 10 seconds, and one with DeadGroundHeight set once
    /// that flag clears; any other actor is not destroyed here.
    /// </summary>
    public void DoDestory(ActorInfo _info)
    {
        if(_info.Actor != null)
        {
            if(_info.Actor.IsFreeFallFromGround)
            {
                StartCoroutine(CO_DoDestory(_info));   
            }
            else if(_info.Actor.DeadGroundHeight == true)
            {
                StartCoroutine(CO_DoDestory0(_info));
            }
        }
    }

	public IEnumerator CO_DoDestory(ActorInfo _info)
	{
		yield return new WaitForSeconds(10);
		_info.Destroy();
	}

    public IEnumerator CO_DoDestory0(ActorInfo _info)
    {
        while (_info.Actor.DeadGroundHeight == true)
        {
            yield return null;
        }
        _info.Destroy();
    }

    /// <summary>
    /// Pending destroy coroutines are stopped before the base cleanup, and then auto-fight state is
    /// cleared.
    /// </summary>
    public override void OnDestroy()
    {
        this.StopAllCoroutines();
        base.OnDestroy();
        Singleton<AutoFightMgr>.Instance.Clear();
    }
}
