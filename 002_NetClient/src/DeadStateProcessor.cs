/*
 * Handles hits on a dead actor and the body's death fly. DoHurtPresentation first routes the hit
 * by its hit effect. Mobs are sent into the matching hit reaction, mostly by delegating to that
 * state's processor, while other actors die or are knocked down depending on whether the current
 * dungeon stage is completed. It then picks the death fly. Without hit data, the base curve-based
 * DeadFly is prepared and DoAction runs it while the Dead_3 clip plays. With hit data carrying a
 * distance or height, the values go to the actor's dead-fly fields and DoAction moves nothing
 * itself.
 */
using UnityEngine;

public class DeadStateProcessor : AttackedDealProcessorBase
{
    private float space_duration;

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        base.DoEnter(_enter, _exit);
        this.ActorCache.SetActorState(EActorBodyState.Dead, true);
        // Cleared so that AttackedDealState.Enter copies false onto the state while dead.
        base.SyncGroundHeight = false;
    }

    public override void DoAction(AnimatorState _state)
    {
        // With evolve set, the fly is held in the actor's dead-fly fields instead, so no movement
        // happens here.
        if (this.evolve)
        {
            return;
        }
        // The body only flies while the Dead_3 clip is playing.
        if (this.ActorCache.AnimatorStateInfo_BaseLayer.IsName("Dead_3"))
        {
            this.ProcessKnockDeadFly();
        }
    }

    /// <summary>
    /// Restores the animator speed changed by other processors and turns ground syncing back on for
    /// the next state.
    /// </summary>
    public override void DoExit(AnimatorState _enter, AnimatorState _Exit)
    {
        this.ActorCache.AnimatorSpeed = 1f;
        base.SyncGroundHeight = true;
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        AttackedDealState attackedDealState;
        if (_attackInfo.hitData != null)
        {
            Debug.Log("_attackInfo.hitData.hitEffect : " + _attackInfo.hitData.hitEffect);
            // Hit effects not listed here leave the actor's state unchanged.
            switch (_attackInfo.hitData.hitEffect)
            {
                case EHitEffect.KnockDown:
                    // Only mobs take the reaction. Other actors die while the stage is still
                    // running and are knocked down once it is completed.
                    if (this.ActorCache.ActorType == EActorType.Mob)
                    {
                        this.ActorCache.AttackedDown();
                    }
                    else if (!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
                    {
                        this.ActorCache.Dead();
                    }
                    else
                    {
                        this.ActorCache.AttackedDown();
                    }
                    break;
                case EHitEffect.KnockFly:
                    if (this.ActorCache.ActorType == EActorType.Mob)
                    {
                        // The KnockFly processor is configured from this hit before AttackedFly
                        // switches the actor into it.
                        attackedDealState = this.ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.KnockFly);
                        KnockFlyStateProcessor knockFlyStateProcessor = attackedDealState.processor as KnockFlyStateProcessor;
                        if (knockFlyStateProcessor != null)
                        {
                            knockFlyStateProcessor.InitKnockFlyConfig(_attackInfo.hitData);
                        }
                        this.ActorCache.AttackedFly();
                    }
                    else if (!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
                    {
                        this.ActorCache.Dead();
                    }
                    else
                    {
                        this.ActorCache.AttackedDown();
                    }
                    break;
                case EHitEffect.KnockBack:
                    if (this.ActorCache.ActorType == EActorType.Mob)
                    {
                        attackedDealState = this.ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.KnockBack);
                        KnockBackStateProcessor knockBackStateProcessor = attackedDealState.processor as KnockBackStateProcessor;
                        // knockBack(-1) is called first, then the KnockBack processor takes the
                        // hit itself.
                        this.ActorCache.knockBack(-1f);
                        if (knockBackStateProcessor != null)
                        {
                            knockBackStateProcessor.DoHurtPresentation(_attackInfo);
                        }
                    }
                    else if (!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
                    {
                        this.ActorCache.Dead();
                    }
                    else
                    {
                        this.ActorCache.AttackedDown();
                    }
                    break;
                case EHitEffect.KnockJuggled:
                    if (this.ActorCache.ActorType == EActorType.Mob)
                    {
                        // Juggle hits go straight to the juggle processor's DoHurtPresentation.
                        attackedDealState = this.ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Juggled);
                        KnockJuggleStateProcessor knockJuggleStateProcessor = attackedDealState.processor as KnockJuggleStateProcessor;
                        if (knockJuggleStateProcessor != null)
                        {
                            knockJuggleStateProcessor.DoHurtPresentation(_attackInfo);
                        }
                    }
                    else if (!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
                    {
                        this.ActorCache.Dead();
                    }
                    else
                    {
                        this.ActorCache.AttackedDown();
                    }
                    break;
                case EHitEffect.BlackHole:
                    if (this.ActorCache.ActorType == EActorType.Mob)
                    {
                        // BlackHoleStateProcessor.DoHurtPresentation stores the pull and triggers
                        // the BlackHole reaction.
                        attackedDealState = this.ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.BlackHole);
                        BlackHoleStateProcessor blackHoleStateProcessor = attackedDealState.processor as BlackHoleStateProcessor;
                        if (blackHoleStateProcessor != null)
                        {
                            blackHoleStateProcessor.DoHurtPresentation(_attackInfo);
                        }
                    }
                    else if (!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
                    {
                        this.ActorCache.Dead();
                    }
                    else
                    {
                        this.ActorCache.AttackedDown();
                    }
                    break;
                // Hurt knocks every actor type down.
                case EHitEffect.Hurt:
                    this.ActorCache.AttackedDown();
                    break;
            }
        }
        // Without hit data, evolve is cleared and the curve-based DeadFly is prepared for DoAction
        // to run.
        if (_attackInfo.hitData == null)
        {
            this.evolve = false;
            this.DeadFly(_attackInfo);
        }
        else
        {
            // Only the last of these three assignments decides evolve: it is true when
            // new_space_distance or new_space_height is nonzero.
            this.evolve = _attackInfo.hitData.evolve;
            this.evolve = (_attackInfo.hitData.new_space_duration != 0f);
            this.evolve = (_attackInfo.hitData.new_space_distance != 0f || _attackInfo.hitData.new_space_height != 0f);
            if (this.evolve)
            {
                // The hit's distance, height and duration go to the actor's dead-fly fields, with
                // doDeadFly set.
                this.ActorCache.doDeadFly = true;
                this.ActorCache.deadFlyDistance = _attackInfo.hitData.new_space_distance;
                this.ActorCache.deadFlyHeight = _attackInfo.hitData.new_space_height;
                this.ActorCache.deadFlyTime = _attackInfo.hitData.new_space_duration;
            }
        }
    }
}
