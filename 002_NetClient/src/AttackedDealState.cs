/*
 * Animator state-machine state for one hit reaction, forwarding enter, per-frame, exit and
 * hit-presentation calls to its AttackedDealProcessorBase. While active it refuses normal, skill,
 * rage and team input, and allows a special skill only during KnockBack. Entering the state queued
 * in ActorAttackedDeal clears that queue and the wait flag. Leaving KnockBack, Lie2Stand or
 * BlackHole with no further hit reaction queued reports the actor's position and yaw to its
 * NetHero.
 */
using System;

using UnityEngine;

public class AttackedDealState : AnimatorState, ICatGameInputHandler, INormalAttackHandler, ISkillHandler, IRageSkillHandler, ITeamSkillHandler, ISpecialSkillHandler, ISkillInputHandler, ISwitchCaptain
{
    public AttackedDealProcessorBase processor;

    private ActorAttackedDeal atkDeal;

    /// <summary>
    /// The processor's ActorCache and ActorAttackedDeal must be assigned before construction,
    /// because both are read here.
    /// </summary>
    public AttackedDealState(AttackedDealProcessorBase _process, EActorBodyState _actorState, fsm.State _parent, Func<bool> _onCheck) : base(_actorState, _process.ActorCache, _parent, _onCheck)
    {
        this.processor = _process;
        this.actorCache = this.processor.ActorCache;
        this.atkDeal = this.processor.ActorAttackedDeal;
        this.bodyState = _actorState;
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        this.processor.DoEnter(_enter as AnimatorState, _exit as AnimatorState);
        // Reaching the state queued as the next reaction consumes the queue and ends the wait,
        // which lets Action run the processor again.
        if (this.atkDeal != null && this.processor != null && this.processor.AtkDealState != null && this.atkDeal.NextAtkDealState == this.processor.AtkDealState.bodyState)
        {
            this.atkDeal.NextAtkDealState = EActorBodyState.None;
            this.atkDeal.WaitForHitPresent = false;
        }
        // Copied after DoEnter so that values set there take effect.
        base.SyncGroundHeight = this.processor.SyncGroundHeight;
    }

    protected override void Action(fsm.State _state)
    {
        // Per-frame processing pauses while a hit presentation is awaited.
        if (this.actorCache != null && this.atkDeal != null && this.atkDeal.WaitForHitPresent)
        {
            return;
        }
        this.processor.DoAction(_state as AnimatorState);
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        this.processor.DoExit(_enter as AnimatorState, _exit as AnimatorState);
        AttackedDealState attackedDealState = _exit as AttackedDealState;
        if (attackedDealState != null)
        {
            if (attackedDealState.bodyState == EActorBodyState.KnockBack || attackedDealState.bodyState == EActorBodyState.Lie2Stand || attackedDealState.bodyState == EActorBodyState.BlackHole)
            {
                bool noHitReactionQueued = true;
                EActorBodyState nextAtkDealState = this.actorCache.AttackedDeal.NextAtkDealState;
                // Each of these queued states is a further hit reaction, so no stop is reported.
                if (nextAtkDealState == EActorBodyState.KnockBack || nextAtkDealState == EActorBodyState.KnockDown || nextAtkDealState == EActorBodyState.KnockFly || nextAtkDealState == EActorBodyState.Juggled || nextAtkDealState == EActorBodyState.BlackHole)
                {
                    noHitReactionQueued = false;
                }
                if (noHitReactionQueued)
                {
                    NetHero netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)this.actorCache.InstId);
                    Vector3 position = this.actorCache.Position;
                    if (netHero != null)
                    {
                        netHero.OnFSSkillHitStop(position.x, position.z, this.actorCache.transform.eulerAngles.y);
                    }
                }
            }
        }
    }

    public void HurtPresentation(AttackInfo _attackInfo)
    {
        if (this.actorCache.ActorData != null && !this.actorCache.ActorData.IsDead())
        {
            // Living actors return to normal animation speed before the processor handles the hit,
            // so any speed the processor sets wins.
            this.actorCache.AnimatorSpeed = 1f;
        }
        this.processor.DoHurtPresentation(_attackInfo);
    }

    public bool OnNormalAttackInput()
    {
        return false;
    }

    public bool OnSkillInput(int _index)
    {
        return false;
    }

    public bool OnRageSkillInput(int _index)
    {
        return false;
    }

    public bool OnTeamSkillInput()
    {
        return false;
    }

    public bool OnSpecialSkillInput()
    {
        // The && short-circuit means a special skill is attempted only in KnockBack, and this
        // returns true only if DoCastSpecialSkill succeeds.
        return this.bodyState == EActorBodyState.KnockBack && this.actorCache.DoCastSpecialSkill();
    }
}
