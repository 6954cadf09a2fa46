/*
 * Drives the knock-back hit reaction in two phases. DoHurtPresentation computes a horizontal push
 * direction and speed from the hit. DoAction pushes the actor for knockBackDuration seconds and
 * then, for non-evolve hits, slows the animator for StaggerDuration seconds. Evolve hits push at a
 * constant speed derived from distance, mass and duration, while other hits follow the actor's
 * knock-back speed curve.
 */
using UnityEngine;

public class KnockBackStateProcessor : AttackedDealProcessorBase
{
    private float StaggerDuration;

    private float totalStaggerDuration;

    private float knockBackDuration;

    private float totalBackDuration;

    private float StaggerAnimtorSpeed = 1f;

    private Vector3 konckBackDir = Vector3.zero;


    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        this.ActorCache.SetActorState(EActorBodyState.KnockBack, true);
        base.SyncGroundHeight = true;
        if (!this.evolve)
        {
            this.StaggerAnimtorSpeed = 1f;
            // The stagger animation speed spreads the rest of a 0.4 s window over the stagger.
            // Knock-back 0.1 and stagger 0.3 give 0.3 / 0.6 = 0.5; a knock-back of 0.4 s or more
            // leaves it at 1.
            float timeLeft = 0.4f - this.knockBackDuration;
            if (timeLeft > 0f)
            {
                this.StaggerAnimtorSpeed = timeLeft / (timeLeft + this.StaggerDuration);
            }
        }
        if (this.ActorCache.ActorData.IsDead())
        {
            this.ActorCache.AnimatorSpeed = 0.3f;
        }
    }

    public override void DoAction(AnimatorState _state)
    {
        // The push phase runs first. Elapsed time is added after the move, so the curve is first
        // sampled at progress 0.
        if (this.totalBackDuration < this.knockBackDuration)
        {
            if (this.evolve)
            {
                this.ProcessKnockBack_2(this.knockBackVelocity, this.konckBackDir);
            }
            else
            {
                this.ProcessKnockBack(this.totalBackDuration, this.knockBackDuration, this.konckBackDir);
            }
            this.totalBackDuration += Time.deltaTime;
        }
        else if (!this.evolve && this.totalStaggerDuration < this.StaggerDuration)
        {
            // Stagger phase, for non-evolve hits only, once the push time is used up.
            this.ActorCache.AnimatorSpeed = this.StaggerAnimtorSpeed;
            this.totalStaggerDuration += Time.deltaTime;
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        if (!this.ActorCache.ActorData.IsDead())
        {
            this.ActorCache.AnimatorSpeed = 1f;
        }
        this.totalBackDuration = 0f;
        this.totalStaggerDuration = 0f;
    }

    /// <summary>
    /// Resetting the elapsed counters makes a new hit restart both phases.
    /// </summary>
    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        if (!this.ActorCache.ActorData.IsDead())
        {
            this.ActorCache.AnimatorSpeed = 1f;
        }
        this.ActorCache.knockBack(-1f);
        this.totalBackDuration = 0f;
        this.totalStaggerDuration = 0f;
        // Without hit data or a caster, the actor is pushed straight back from its facing.
        if (_attackInfo.hitData == null || _attackInfo.casterActor == null)
        {
            this.konckBackDir = -this.ActorCache.transform.forward;
        }
        else
        {
            this.evolve = _attackInfo.hitData.evolve;
            if (_attackInfo.hitData.KnockBack_FixedDir)
            {
                this.konckBackDir = _attackInfo.hitCasterDirection;
            }
            else
            {
                Vector3 position = this.ActorCache.transform.position;
                Vector3 a = new Vector3(position.x, 0f, this.ActorCache.transform.position.z);
                Vector3 b = new Vector3(_attackInfo.hitCasterPosition.x, 0f, _attackInfo.hitCasterPosition.z);
                // Direction away from the caster's hit-time position, measured on the ground
                // plane.
                this.konckBackDir = (a - b).normalized;
            }
            if (_attackInfo.hitData.evolve)
            {
                this.knockBackDuration = _attackInfo.hitData.new_space_duration;
                // Evolve speed is distance / mass / duration; for example, distance 3, mass 1 and
                // 0.5 s give 6 units per second. Durations up to 0.001 give zero speed, so no push
                // happens.
                if (this.knockBackDuration > 0.001f)
                {
                    this.knockBackVelocity = _attackInfo.hitData.new_space_distance / this.ActorCache.ActorMass / this.knockBackDuration;
                }
                else
                {
                    this.knockBackVelocity = 0f;
                }
            }
            else
            {
                this.StaggerDuration = _attackInfo.hitData.StaggeredDuration;
                this.knockBackDuration = _attackInfo.hitData.knockBackDuration;
                // Knock-back speed is divided by mass, so heavier actors are pushed more slowly.
                // The curve restarts with this hit's duration.
                this.knockBackVelocity = _attackInfo.hitData.KnockBackSpeed / this.ActorCache.ActorMass;
                if (this.ActorCache.KnockBackSpeedCurve != null)
                {
                    this.knockBackSpeedCurve.data = this.ActorCache.KnockBackSpeedCurve;
                    this.knockBackSpeedCurve.Start(true, this.knockBackDuration);
                }
            }
        }
        // The push stays horizontal, and the actor turns to face the attacker, opposite to the
        // push.
        this.konckBackDir.y = 0f;
        this.ActorCache.FaceDirectionImmediately(-this.konckBackDir);
        this.ActorCache.SetHitDir(_attackInfo.hitDir);
    }
}
