/*
 * Plays an actor's knock-down reaction to a hit. DoHurtPresentation reads the hit data. It picks a
 * horizontal push direction, either away from the attacker or along the attacker's own direction
 * when the hit fixes it, turns the actor to face back along that direction, and stores a speed.
 * DoAction then moves the actor a little each frame and calls Lie once the "knockDown"-tagged
 * animation passes 95%. The evolve flag, copied from the hit, picks between two movement models: a
 * constant speed for a set number of seconds (PorcessKnockDown_2), or a speed shaped by a curve
 * sampled at the animation's normalized time (PorcessKnockDown).
 */
using UnityEngine;

public class KnockDownStateProcessor : AttackedDealProcessorBase
{
    /// <summary>
    /// Push direction set by DoHurtPresentation. It is flat when computed from positions, but it
    /// may carry a Y component when copied from hitCasterDirection.
    /// </summary>
    private Vector3 konckDownDir = Vector3.zero;
    /// <summary>
    /// Push speed in units per second, already divided by the actor's mass.
    /// </summary>
    private float knockDownVelocity;

    /// <summary>
    /// Seconds of constant-speed motion left in the evolve path. It is counted down in DoAction.
    /// </summary>
    private float horizontal_motion_duration;

    public KnockDownStateProcessor()
    {
    }

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        // Also turns off ground-height syncing and resets the animator to normal speed, whatever
        // speed a previous state left behind.
        ActorCache.SetActorState(EActorBodyState.KnockDown, true);

        SyncGroundHeight = false;
        ActorCache.AnimatorSpeed = 1;
    }

    public override void DoAction(AnimatorState _state)
    {
        if(evolve)
        {
            if (ActorCache.AnimatorStateInfo_BaseLayer.IsTag("knockDown"))
            {
                if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
                {
                    ActorCache.Lie(true);
                }
            }
            // The countdown runs after the move, so the last step can overshoot the configured
            // time: 0.05s with 0.02s frames moves on three frames (0.05, 0.03, 0.01 left), 0.06s
            // in all.
            if (horizontal_motion_duration > 0)
            {
                PorcessKnockDown_2();
                horizontal_motion_duration -= Time.deltaTime;
            }
        }
        else
        {
            // The curve is sampled by this state's normalized time, so movement happens only while
            // the knockDown-tagged state is current.
            if (ActorCache.AnimatorStateInfo_BaseLayer.IsTag("knockDown"))
            {
                if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
                {
                    ActorCache.Lie(true);
                }
                PorcessKnockDown();
            }
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        // Stored so that DoAction knows which movement model to run for this knock-down.
        evolve = _attackInfo.hitData.evolve;
        if (_attackInfo.hitData.evolve)
        {
            
            ActorAttackedDeal.LieDuration = GeneralDefine.Instance.DefaultLieDurtaion;
            // A hit landing on an actor already lying in this state only plays LieHurt, keeping
            // the current direction, speed and remaining duration.
            if(IsActiveState && ActorCache.IsGround())
            {
                ActorCache.LieHurt();
            }
            else
            {
                ActorCache.AttackedDown();
                // The hit's own lie duration replaces the default only when it is greater than
                // 0.001.
                if (_attackInfo.hitData.lieDuration > 0.001f)
                {
                    ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                }
                Vector3 actorPos = ActorCache.transform.position;
                // Both points are flattened to the XZ plane so the derived direction is
                // horizontal. If the two points coincide, normalized yields zero and the actor
                // does not move.
                Vector3 posA = new Vector3(actorPos.x, 0, ActorCache.transform.position.z);
                Vector3 posB = new Vector3(_attackInfo.hitCasterPosition.x, 0, _attackInfo.hitCasterPosition.z);
                if (_attackInfo.hitData.KnockBack_FixedDir)
                {
                    konckDownDir = _attackInfo.hitCasterDirection;
                }
                else
                {
                    konckDownDir = (posA - posB).normalized;
                }
                // Facing the reverse of the push direction makes the actor look back toward where
                // the hit came from.
                ActorCache.FaceDirectionImmediately(-konckDownDir);

                horizontal_motion_duration = _attackInfo.hitData.new_space_duration;
                // Speed is distance / mass / duration: distance 3, mass 1 and duration 0.5 give 6
                // units/s, which covers 3 units in 0.5s. Mass 2 halves that. The guard avoids
                // dividing by a near-zero duration.
                if (horizontal_motion_duration > 0.001f)
                {
                    knockDownVelocity = _attackInfo.hitData.new_space_distance / ActorCache.ActorMass / horizontal_motion_duration;
                }                
            }
        }
        else
        {
            ActorAttackedDeal.LieDuration = GeneralDefine.Instance.DefaultLieDurtaion;
            if (IsActiveState && ActorCache.IsGround())
            {
                ActorCache.LieHurt();
            }
            else
            {
                ActorCache.AttackedDown();
                if (_attackInfo.hitData.lieDuration > 0.001f)
                {
                    ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                }
                Vector3 actorPos = ActorCache.transform.position;
                Vector3 posA = new Vector3(actorPos.x, 0, ActorCache.transform.position.z);
                Vector3 posB = new Vector3(_attackInfo.hitCasterPosition.x, 0, _attackInfo.hitCasterPosition.z);
                if (_attackInfo.hitData.KnockBack_FixedDir)
                {
                    konckDownDir = _attackInfo.hitCasterDirection;
                }
                else
                {
                    konckDownDir = (posA - posB).normalized;
                }
                ActorCache.FaceDirectionImmediately(-konckDownDir);
                knockDownVelocity = _attackInfo.hitData.KnockDownSpeed / ActorCache.ActorMass;

                // Without an actor curve the curve data is left as it was, and PorcessKnockDown
                // returns early while that data is null.
                if (ActorCache.KnockDownSpeedCurve != null)
                {
                    knockDownSpeedCurve.data = ActorCache.KnockDownSpeedCurve;
                    knockDownSpeedCurve.Start(true);
                }
            }
        }       
    }

    private void PorcessKnockDown()
    {
        if (knockDownVelocity < 0.0001f)
            return;

        if (knockDownSpeedCurve.data == null)
            return;

        // Normalized time is clamped because it keeps growing past 1 once the clip has ended.
        float ratio = Mathf.Clamp01(ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime);
        float curveValue = knockDownSpeedCurve.Step(ratio);

        float currentMove = knockDownVelocity * curveValue;

        // Example: speed 5, curve value 0.4 and a 0.02s frame give a 0.04-unit step.
        Vector3 targetMotion = konckDownDir.normalized * currentMove * Time.deltaTime;

        Vector3 pos = ActorCache.Position + targetMotion;
        // A blocked destination cancels the whole step for this frame instead of sliding along the
        // obstacle.
        if (!ActorCache.IsActorCanMove(pos))
        {
            return;
        }

        // Y is zeroed only after the check, so the CharacterController moves flat, while the
        // direct assignment below still uses pos computed with the unflattened step.
        targetMotion.y = 0.0f;

        // The CharacterController is used only outside Online gameplay, and only when it exists
        // and is enabled; otherwise the position is written directly.
        if (ActorCache.Controller != null && ActorCache.Controller.enabled && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            ActorCache.Controller.Move(targetMotion);
        }
        else
        {
            ActorCache.Position = pos;
        }
    }


    private void PorcessKnockDown_2()
    {
        // Constant-speed variant for the evolve path: the same blocking rules as PorcessKnockDown,
        // with no curve.
        if (knockDownVelocity < 0.0001f)
            return;
        float currentMove = knockDownVelocity;
        Vector3 targetMotion = konckDownDir.normalized * currentMove * Time.deltaTime;
        Vector3 pos = ActorCache.Position + targetMotion;
        if (!ActorCache.IsActorCanMove(pos))
        {
            return;
        }
        targetMotion.y = 0.0f;
        if (ActorCache.Controller != null && ActorCache.Controller.enabled && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            ActorCache.Controller.Move(targetMotion);
        }
        else
        {
            ActorCache.Position = pos;
        }
    }
}
