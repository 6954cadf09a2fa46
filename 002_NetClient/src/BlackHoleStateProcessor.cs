/*
 * Drives the black-hole hit reaction. The hit stores the pull parameters, and entry lifts the
 * actor and aims it at the caster or a center point. Each frame then pulls it with rising speed
 * until it reaches the target, after which it drops under gravity. Once the duration has run out,
 * the actor is grounded, the clip is near its end and the actor is alive, it is made to stand.
 * Every frame's motion passes through processMove, which drops horizontal movement that would
 * leave the walkable polygon.
 */
using System;
using UnityEngine;

public class BlackHoleStateProcessor : AttackedDealProcessorBase
{
    private float duration;

    private float velocity;

    /// <summary>
    /// Speed gained per second of pull.
    /// </summary>
    private float acceleratedVelocity;

    /// <summary>
    /// Height above ground at which the actor is placed on entry; it is also added to the center
    /// point's y.
    /// </summary>
    private float height;

    private bool attractToCaster;

    private Vector3 centerPos = Vector3.zero;

    private Vector3 normalizeDir = Vector3.zero;

    private float verticalDeltaHeigth;

    private Vector3 tempDir = Vector3.zero;

    private Actor caster;

    /// <summary>
    /// Fall speed accumulated from GeneralDefine gravity once the pull target is reached; reset on
    /// entry.
    /// </summary>
    private float verticalVelocity;

    private Vector3 effectPos;

    private Vector3 motion = Vector3.zero;

    /// <summary>
    /// The direction is fixed here for the center-point mode; only the caster mode re-aims each
    /// frame.
    /// </summary>
    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        this.ActorCache.SetActorState(EActorBodyState.BlackHole, true);
        this.verticalVelocity = 0f;
        if (this.attractToCaster)
        {
            this.normalizeDir = Vector3.Normalize(this.caster.transform.position - this.ActorCache.transform.position);
        }
        else
        {
            this.normalizeDir = Vector3.Normalize(this.centerPos - this.ActorCache.transform.position);
        }
        // Lifts the actor to ground height plus the configured height.
        this.ActorCache.Position = new Vector3(this.ActorCache.transform.position.x, this.ActorCache.GroundHeight + this.height, this.ActorCache.transform.position.z);
        this.SyncGroundHeight = true;
        if (this.ActorCache.ActorData.IsDead())
        {
            this.ActorCache.AnimatorSpeed = 0.5f;
        }
    }

    public override void DoAction(AnimatorState _state)
    {
        this.duration -= Time.deltaTime;
        if (this.attractToCaster)
        {
            this.normalizeDir = Vector3.Normalize(this.caster.transform.position - this.ActorCache.transform.position);
            // The reach threshold is both skin widths plus 0.1, compared squared. Widths 0.3 and
            // 0.4 give 0.8, so the pull stops within a squared distance of 0.64.
            float f = this.caster.SkinWidth + this.ActorCache.SkinWidth + 0.1f;
            if (Vector3.SqrMagnitude(this.caster.transform.position - this.ActorCache.transform.position) > f * f)
            {
                // Pull step with speed rising each frame. Speed 4, acceleration 10 and a 0.02 s
                // frame move 0.08 units and raise the speed to 4.2.
                this.motion = this.normalizeDir * this.velocity * Time.deltaTime;
                this.velocity += this.acceleratedVelocity * Time.deltaTime;
            }
            else
            {
                this.verticalVelocity += Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
                // Once the target is reached, the actor only moves vertically, by
                // -verticalVelocity each frame.
                this.verticalDeltaHeigth = -this.verticalVelocity * Time.deltaTime;
                this.motion = new Vector3(0f, this.verticalDeltaHeigth, 0f);
            }
        }
        else
        {
            this.tempDir = Vector3.Normalize(this.ActorCache.transform.position - this.centerPos);
            // tempDir points from the center to the actor and normalizeDir from the actor to the
            // center. Their dot product stays negative until the actor reaches or passes the
            // center.
            if (Vector3.Dot(this.tempDir, this.normalizeDir) < 0f)
            {
                this.motion = this.normalizeDir * this.velocity * Time.deltaTime;
                this.velocity += this.acceleratedVelocity * Time.deltaTime;
            }
            else
            {
                this.verticalVelocity += Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
                this.verticalDeltaHeigth = -this.verticalVelocity * Time.deltaTime;
                this.motion = new Vector3(0f, this.verticalDeltaHeigth, 0f);
            }
        }
        // Standing requires all four conditions: duration spent, grounded, clip past 98 percent,
        // and alive.
        if (this.duration < 1E-05f && this.ActorCache.IsGround() && this.ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.98f && !this.ActorCache.IsDead)
        {
            this.ActorCache.Stand();
        }
        this.processMove(this.motion);
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        base.DoExit(_enter, _exit);
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        // A hit while the black hole is already active is ignored, so the running pull keeps its
        // parameters.
        if (this.IsActiveState)
        {
            return;
        }
        this.duration = _attackInfo.hitData.BlackHoleDuration;
        this.velocity = _attackInfo.hitData.BlackHoleVelocity;
        this.acceleratedVelocity = _attackInfo.hitData.BlackHoleAcceleratedVelocity;
        this.height = _attackInfo.hitData.BlackHoleHeight;
        this.caster = _attackInfo.casterActor;
        this.attractToCaster = _attackInfo.hitData.attractToCaster;
        if (!this.attractToCaster)
        {
            // The center comes from the hit effect generator's local offset and is raised to the
            // actor's height plus the configured height.
            this.centerPos = _attackInfo.hitEffectGenerater.TransformPoint(_attackInfo.hitData.BlackHoleCenterPos);
            this.centerPos = new Vector3(this.centerPos.x, this.ActorCache.transform.position.y + this.height, this.centerPos.z);
        }
        else
        {
            this.centerPos = _attackInfo.hitCasterPosition;
        }
        // If the animator already plays BlackHole_40, the new parameters are kept without
        // triggering the reaction again.
        if (this.ActorCache.AnimatorStateInfo_BaseLayer.IsName("BlackHole_40"))
        {
            return;
        }
        this.ActorCache.BlackHole();
    }

    /// <summary>
    /// Cancels x and z when the destination is outside the actor's polygon, keeping vertical
    /// motion. With a controller, the actor is snapped to ground height once grounded with a valid
    /// height.
    /// </summary>
    private void processMove(Vector3 motion)
    {
        Vector3 dest = this.ActorCache.Position + motion;
        if (!this.ActorCache.InPolygon(dest))
        {
            motion.x = 0f;
            motion.z = 0f;
        }
        if (this.ActorCache.Controller != null)
        {
            this.ActorCache.Controller.Move(motion);
            if (this.IsGround() && this.ActorCache.GroundHeightValidate)
            {
                this.ActorCache.Position = new Vector3(this.ActorCache.transform.position.x, this.ActorCache.GroundHeight, this.ActorCache.transform.position.z);
            }
        }
        else
        {
            this.ActorCache.Position += motion;
        }
    }
}
