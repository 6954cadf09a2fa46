/*
 * Drives a knocked-down actor on the network client. A hit sets the knock-down clip speed, the
 * push direction and the slide speed, and each frame the actor slides along that direction, scaled
 * by a speed curve, while the clip plays. When the clip ends, control passes to the
 * NetLieStateProcessor found through ActorCache.AttackedDeal, together with the control time still
 * left; if the control time runs out first, the idle state is played. DoHurtPresentation must run
 * before DoAction so its fields are in place, and DoExit clears them for the next knock-down.
 */
using UnityEngine;

///AttackedAttackedDealState of Knock down
public class NetKnockDownStateProcessor : AttackedDealProcessorBase
{
    /// <summary>
    /// Seconds of control the attacker imposed; counted down each frame, and once it reaches about
    /// zero the actor is sent to idle.
    /// </summary>
    private float f_controlDuration;
    /// <summary>
    /// Base slide speed, KnockDownSpeed divided by ActorMass, so a heavier actor slides slower;
    /// near zero means no slide at all.
    /// </summary>
    private float f_velocity;

    private Vector3 v_dir = Vector3.zero;

    /// <summary>
    /// Animator speed that makes the knock-down clip fill its share of the control time; reapplied
    /// every frame in DoAction.
    /// </summary>
    private float f_AttackedDown_21_speed = 1;
    

	public NetKnockDownStateProcessor(){}

	public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
	{
        ActorCache.SetActorState(EActorBodyState.KnockDown, true);
    }

	public override void DoAction(AnimatorState _state)
	{
        ActorCache.AnimatorSpeed = f_AttackedDown_21_speed; //动画速度
        f_controlDuration -= Time.deltaTime;
        if (f_controlDuration <= 0.00001f)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
        }

        // The KnockDown tag is checked rather than a state name, so any clip carrying that tag
        // counts as the knock-down part.
        if (ActorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.KnockDownTag))
        {
            //如果Knockdown的部分播放结束，进入lie状态或者起身
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.99f)
            {
                // Once the clip has almost finished, the lie processor takes over with _hurt
                // false, so it plays the plain lie and stand-up using the default lie time.
                AttackedDealState lie = ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Lie);
                if (lie != null)
                {
                    var lieProcessor = lie.processor as NetLieStateProcessor;

                    if (lieProcessor != null)
                    {
                        lieProcessor.EnterState(f_controlDuration, false);
                    }
                    else
                    {
                        CatDebugger.LogError("processor is null");
                    }
                }
                else
                {
                    CatDebugger.LogError("can not found state processor");
                }
            }  
            // The slide runs on every frame the tagged clip is active, including the frame of the
            // handoff.
            PorcessKnockDown();
        }
    }

	public override void DoExit(AnimatorState _enter, AnimatorState _exit)
	{
        // Clearing everything here means the next knock-down starts with no leftover control time,
        // slide or clip speed.
        f_controlDuration = 0;
        f_velocity = 0;
        v_dir = Vector3.zero;
        f_AttackedDown_21_speed = 1;
    }

	public override void DoHurtPresentation(AttackInfo _attackInfo)
	{
        f_controlDuration = _attackInfo.ControlDuration;   // 攻击者给予的受控制时间

        // With no control time there is nothing to show, so the actor goes straight to idle; this
        // also keeps the speed formula below from dividing by zero.
        if (f_controlDuration < 0.00001f)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
            return;
        }

        // A hit on an actor that is already knocked down and on the ground skips the fall and
        // makes the lie processor play its lie-hurt clips instead.
        if (IsActiveState && ActorCache.IsGround())
        {
            AttackedDealState lie = ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Lie); 
            if (lie != null)
            {
                var lieProcessor = lie.processor as NetLieStateProcessor;
                if (lieProcessor != null)
                {
                    lieProcessor.EnterState(f_controlDuration, true);
                }
                else
                {
                    CatDebugger.LogError("processor is null");
                }
            }
            else
            {
                CatDebugger.LogError("can not found state processor");
            }
        }
        else
        {
            float AttackedDown_21 = ActorCache.AttackedAnimInfo.AttackedDown_21; //被击倒动作时长
            float StandUp_20 = ActorCache.AttackedAnimInfo.StandUp_20; //起身动作时长;
            float TotalAniLen = AttackedDown_21 + this.ActorAttackedDeal.LieDuration + StandUp_20;
            // The speed reduces to TotalAniLen / f_controlDuration, so the clip takes the same
            // share of the control time as it has of the fall, lie and stand-up sequence. Example:
            // down 0.5 s, lie 1 s, stand-up 0.5 s give 2 s; with 4 s of control the speed is 0.5
            // and the 0.5 s clip lasts 1 s.
            f_AttackedDown_21_speed = AttackedDown_21 / (AttackedDown_21 / TotalAniLen * f_controlDuration);
            ActorCache.AnimatorSpeed = f_AttackedDown_21_speed;
            ActorCache.Play(ActorCache.AttackedDown_StateName, Actor.AttackedDownAction);

            Vector3 dest = ActorCache.Position;
            Vector3 hitPoint = _attackInfo.casterActor.Position;
            //固定打击方向
            if (_attackInfo.hitData.KnockBack_FixedDir)
            {
                // With a fixed direction the push follows the caster's facing; otherwise it points
                // from the caster to this actor.
                v_dir = _attackInfo.casterActor.transform.forward;
            }
            else
            {
                v_dir = (dest - hitPoint).normalized;
            }
            // Facing the reverse of the push turns the actor toward where the blow came from.
            ActorCache.FaceDirectionImmediately(-v_dir);

            f_velocity = _attackInfo.hitData.KnockDownSpeed / ActorCache.ActorMass;

            // The curve is only replaced when the actor has one; PorcessKnockDown skips movement
            // while the curve has no data.
            if (ActorCache.KnockDownSpeedCurve != null)
            {
                knockDownSpeedCurve.data = ActorCache.KnockDownSpeedCurve;
                knockDownSpeedCurve.Start(true, 1);
            }
        }
	
	}

    private void PorcessKnockDown() 
    {
        if (f_velocity < 0.00001f)
        {
            return;
        }

        if (knockDownSpeedCurve.data == null)
        {
            return;
        }

        // Sampling by the clip's normalized time ties the slide to the animation's progress, so a
        // faster clip also shortens the slide.
        float normalizedTime = Mathf.Clamp01(ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime);

        float _speedScale = knockDownSpeedCurve.Step(normalizedTime);

        // Example: KnockDownSpeed 10 and mass 2 give f_velocity 5; a curve value of 0.5 gives 2.5
        // units per second, or 0.05 units in a 0.02 s frame.
        float _speed = f_velocity * _speedScale;

        float deltaPos = _speed * Time.deltaTime;
        // motion is an absolute target point, the current position plus this frame's step, and
        // that point is what MoveToDest receives.
        Vector3 motion = ActorCache.transform.position + v_dir.normalized * deltaPos;
        // 移动
        ActorCache.MoveToDest(motion, false);
    }
}
