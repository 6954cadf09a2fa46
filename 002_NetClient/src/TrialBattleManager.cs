/*
 * Handles actor deaths in trial battles. OnActorDead removes a known actor and registers a
 * callback that runs when its death process ends. In that callback, a dead player outside async
 * battle triggers the stage's star-rating check. When every player is dead in an unfinished stage
 * that is not a MultiDungeonStage, the loss goes to the trial model and the stage countdown stops.
 * A successful reply closes the battle window and opens the failure window, and the corpse is then
 * destroyed once it has fallen or landed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrialBattleManager : BaseBattleManager
{
    private ITrialModel trialModel;

    public override void Awake()
    {
        base.Awake();
        trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override bool OnActorDead(ActorInfo _info)
    {
        // Any actor the manager holds is removed, with no deformation check; true is returned even
        // for unknown actors.
        if (_info != null && HasActor(_info.InstId))
        {
            DelActor(_info.InstId);

            _info.Actor.OnDeadProcessEndCallBack.Add(() =>
            {
                // The cast gives null when the current stage is not a TrialDungeonStage.
                TrialDungeonStage _dungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as TrialDungeonStage;
                
                if (_info.ActorType == EActorType.Player &&
                    Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                {
                    _dungeonStage.CheckActorDeathForStarRating();
                }

                if (_dungeonStage != null)
                {
                    if (false == _dungeonStage.IsCompleted.Value &&
                        _info.ActorType == EActorType.Player &&
                        Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle &&
                        Singleton<PlayerMgr>.Instance.PlayerInfo.IsAllDead() && (Singleton<StageMgr>.Instance.Stage as MultiDungeonStage) == null)
                    {
                        trialModel.SendTrialFightLoseInfo(SendTrialFightLoseInfoCallBack, GetAllPlayerBattleData());
                        _dungeonStage.StopCountdown();
                    }
                }
                DoDestory(_info);
            }, false);
        }
        return true;
    }

    private void SendTrialFightLoseInfoCallBack(bool _isOk)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BattleWin", true);
            Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin", null, null);
        }
    }

    /// <summary>
    /// A free-falling actor is destroyed after 10 seconds, and one with DeadGroundHeight set once
    /// that flag clears; any other actor is not destroyed here.
    /// </summary>
    public void DoDestory(ActorInfo _info)
    {
        if (_info.Actor != null)
        {
            if (_info.Actor.IsFreeFallFromGround)
            {
                StartCoroutine(CO_DoDestory(_info));
            }
            else if (_info.Actor.DeadGroundHeight == true)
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

    /// <summary>
    /// Polls once per frame until DeadGroundHeight becomes false.
    /// </summary>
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
