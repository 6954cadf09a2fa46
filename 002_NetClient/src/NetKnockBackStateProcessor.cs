/*
 * Plays a networked knockback. A hit sets the control, push and stagger times, a push direction
 * and speed, and an animation speed that fits the clip into the control time. Each frame then runs
 * the push, freezes the animator for the stagger, and sends the actor to idle when control time
 * runs out. Exit clears all of it.
 */
using UnityEngine;

public class NetKnockBackStateProcessor : AttackedDealProcessorBase
{
	float f_controlDuration = 0;
	float f_staggerDuration = 0;
	float f_totalStaggerDuration = 0;
	float f_knockBackDuration = 0;
	float f_totalBackDuration = 0;
	Vector3 f_konckBackDir = Vector3.zero;

	/// <summary>
	/// Animator speed fitted in DoHurtPresentation and reapplied at the start of every frame.
	/// </summary>
	float f_AttackedBack_24_speed = 1;

	public override void DoEnter (AnimatorState _enter, AnimatorState _exit)
	{
		this.ActorCache.SetActorState(EActorBodyState.KnockBack,true);
	}

	public override void DoAction(AnimatorState _state)
	{
		this.ActorCache.Animator.speed = f_AttackedBack_24_speed;

		f_controlDuration -= Time.deltaTime;
		// Reaching zero plays idle, but the push and stagger steps still run this frame.
		if(f_controlDuration <= 0.00001f)
		{
			this.ActorCache.Play(ActorCache.Idle_StateName,BaseActionObj.IdleState);
		}
		
		// The push comes first; the stagger freeze starts only after the push has ended.
		if(f_totalBackDuration < f_knockBackDuration)
		{
			ProcessKnockBack(f_totalBackDuration,f_knockBackDuration,f_konckBackDir);
			f_totalBackDuration += Time.deltaTime;
		}
		else if(f_totalStaggerDuration < f_staggerDuration)
		{
			if(ActorCache.AnimatorSpeed > 0.0f)
			{
				ActorCache.AnimatorSpeed = 0;
                
			}

			f_totalStaggerDuration += Time.deltaTime;
		}
	}
	
	public override void DoExit (AnimatorState _enter, AnimatorState _exit)
	{
		ActorCache.AnimatorSpeed = 1.0f;
		f_controlDuration = 0;
		f_staggerDuration = 0;
		f_totalStaggerDuration = 0;
		f_knockBackDuration = 0;
		f_totalBackDuration = 0;
		f_konckBackDir = Vector3.zero;
		f_AttackedBack_24_speed = 1;
	}
	
	public override void DoHurtPresentation (AttackInfo _attackInfo)
	{
		// Every timer is reset, so a repeated hit restarts from zero.
		ActorCache.AnimatorSpeed = 1.0f;
		f_controlDuration = 0;
		f_staggerDuration = 0;
		f_totalStaggerDuration = 0;
		f_knockBackDuration = 0;
		f_totalBackDuration = 0;
		f_konckBackDir = Vector3.zero;
		
		f_controlDuration = _attackInfo.ControlDuration;
		f_staggerDuration = _attackInfo.hitData.StaggeredDuration;
		f_knockBackDuration = _attackInfo.hitData.knockBackDuration;
		// A fixed direction uses the caster's forward; otherwise the actor is pushed straight away
		// from the caster.
		if(_attackInfo.hitData.KnockBack_FixedDir)
		{
			f_konckBackDir = _attackInfo.casterActor.transform.forward;
		}
		else
		{
			var pos = ActorCache.transform.position;
			var hitCasterPos = _attackInfo.casterActor.Position;
			f_konckBackDir = (pos - hitCasterPos).normalized;
		}
		f_konckBackDir.y = 0;
		ActorCache.FaceDirectionImmediately(-f_konckBackDir);
		ActorCache.SetHitDir(_attackInfo.hitDir);
		knockBackVelocity = _attackInfo.hitData.KnockBackSpeed / ActorCache.ActorMass;
		if(ActorCache.KnockBackSpeedCurve != null)
		{
			knockBackSpeedCurve.data = ActorCache.KnockBackSpeedCurve;
			knockBackSpeedCurve.Start(true, f_knockBackDuration);
		}
		{
			float AttackedBack_24_AnimTime = ActorCache.AttackedAnimInfo.AttackedBack_24;
			float totalTime = AttackedBack_24_AnimTime + f_staggerDuration;
			// This reduces to totalTime / controlDuration. A 0.5 s clip with 0.5 s stagger and 0.5
			// s of control gives speed 2, so the clip plays in 0.25 s, its half share of the
			// control time.
			f_AttackedBack_24_speed = AttackedBack_24_AnimTime / (AttackedBack_24_AnimTime / totalTime * f_controlDuration);
			ActorCache.AnimatorSpeed = f_AttackedBack_24_speed;
		}
		ActorCache.Play(ActorCache.AttackedBack_StateName, Actor.AttackedBackAction);
		
	}
}
