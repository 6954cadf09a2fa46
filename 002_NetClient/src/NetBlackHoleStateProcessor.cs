/*
 * Pulls a networked actor toward a point after a black-hole hit, then drops it and hands over to
 * the net lie state. DoHurtPresentation records the pull settings and the target, which is either
 * the caster or a point relative to the hit effect. It also sets the share of control time the
 * pull gets and plays the BlackHole clip. DoEnter needs a_caster from that call; it fixes the
 * direction and lifts the actor. Each frame DoAction counts down both timers, pulls with
 * acceleration until arrival or until the actor passes the centre, then lets it fall, and finally
 * passes the remaining control time to NetLieStateProcessor.
 */
using System;
using UnityEngine;

public class NetBlackHoleStateProcessor : AttackedDealProcessorBase {
	/// <summary>
	/// Seconds of control left; when this runs out, the actor is sent to idle.
	/// </summary>
	float f_controlDuration = 0;
	bool b_attractToCaster = false;
	/// <summary>
	/// Pull time, rescaled in DoHurtPresentation to a share of the control time.
	/// </summary>
	float f_blackHoleDuration = 0;
	float f_blackHoleHeight = 0;
	float f_velocity;
	float f_verticalVelocity;
	float f_acceleration;
	Vector3 v_centerPos = Vector3.zero;
	Vector3 v_dir = Vector3.zero;
	Actor a_caster = null;
	#region BaseProcesser
	public override void DoEnter (AnimatorState _enter, AnimatorState _exit)
	{
		ActorCache.SetActorState(EActorBodyState.BlackHole, true);

		Vector3 actorPos = this.ActorCache.Position;
		// a_caster is dereferenced even for a fixed centre, so DoHurtPresentation must run before
		// entry.
		Vector3 centerPos = a_caster.Position;
		if(this.b_attractToCaster)
		{
			v_dir = Vector3.Normalize(centerPos - actorPos);
		}
		else
		{
			v_dir = Vector3.Normalize(v_centerPos - actorPos);
		}

		// Lifts the actor to the configured hover height above the ground.
		ActorCache.Position = new Vector3(actorPos.x, ActorCache.GroundHeight + f_blackHoleHeight, actorPos.z);
	}
	
	public override void DoAction (AnimatorState _state)
	{
		f_controlDuration -= Time.deltaTime;
		// Reaching zero plays idle, but the rest of the frame still runs.
		if(f_controlDuration <= 0.00001f)
		{
			this.ActorCache.Play(ActorCache.Idle_StateName,BaseActionObj.IdleState);
		}
		
		f_blackHoleDuration -= Time.deltaTime;
		
		
		Vector3 motion = Vector3.zero;
		float verticalMotion = 0;
		
		if(this.b_attractToCaster)
		{
			v_dir = Vector3.Normalize(a_caster.transform.position - ActorCache.transform.position);
			// The pull stops once the gap is within both skin widths plus 0.1. The actor then
			// falls, with speed growing by gravity each frame.
			float thresholdDis = a_caster.SkinWidth + this.ActorCache.SkinWidth + 0.1f;
			if(Vector3.SqrMagnitude(a_caster.transform.position - ActorCache.transform.position) > thresholdDis * thresholdDis)
			{
				motion = v_dir * f_velocity * Time.deltaTime;
				f_velocity += f_acceleration*Time.deltaTime;
			}
			else
			{
				f_verticalVelocity += Singleton<GeneralDefine>.Instance.Gravity*Time.deltaTime;
				verticalMotion = -f_verticalVelocity*Time.deltaTime;
				motion = new Vector3(0,verticalMotion,0);
			}
		}
		else
		{
			var currentDir = Vector3.Normalize(ActorCache.transform.position - v_centerPos);
			// v_dir is fixed at entry, so a negative dot product means the actor is still short of
			// the centre. Once it passes the centre, the pull stops and the fall begins.
			if(Vector3.Dot(currentDir,v_dir) < 0)
			{
				motion = v_dir * f_velocity*Time.deltaTime;
				f_velocity += f_acceleration*Time.deltaTime;
			}
			else
			{
				f_verticalVelocity += Singleton<GeneralDefine>.Instance.Gravity*Time.deltaTime;
				verticalMotion = -f_verticalVelocity*Time.deltaTime;
				motion = new Vector3(0,verticalMotion,0);
			}
		}
		// When the pull time is up, the net lie processor takes over with the remaining control
		// time.
		if(f_blackHoleDuration < 0.00001f)
		{
			AttackedDealState state = ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Lie);
			if(state != null)
			{
				NetLieStateProcessor pro = state.processor as NetLieStateProcessor;
				if(pro != null)
				{
					pro.EnterState(f_controlDuration, false);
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
		
		this.processMove(motion);
	}
	
	public override void DoExit (AnimatorState _enter, AnimatorState _exit)
	{
		base.DoExit(_enter, _exit);
	}
	
	public override void DoHurtPresentation (AttackInfo _attackInfo)
	{
		if(ActorCache.IsDead)
		{
			return;
		}
		f_controlDuration = _attackInfo.ControlDuration;
		b_attractToCaster = _attackInfo.hitData.attractToCaster;
		v_centerPos = Vector3.zero;
		f_blackHoleDuration = _attackInfo.hitData.BlackHoleDuration;
		f_blackHoleHeight = _attackInfo.hitData.BlackHoleHeight;
		f_velocity = _attackInfo.hitData.BlackHoleVelocity;
		f_verticalVelocity = 0;
		f_acceleration = _attackInfo.hitData.BlackHoleAcceleratedVelocity;
		this.a_caster = _attackInfo.casterActor;
		v_dir = Vector3.zero;
		if(!b_attractToCaster)
		{
			// A fixed centre comes from BlackHoleCenterPos in the hit effect's local space, raised
			// to the actor's current y plus the hover height.
			v_centerPos = _attackInfo.hitEffectGenerater.TransformPoint(_attackInfo.hitData.BlackHoleCenterPos);
			v_centerPos = new Vector3(v_centerPos.x,this.ActorCache.transform.position.y + f_blackHoleHeight, v_centerPos.z);
		}
		else
		{
			v_centerPos = _attackInfo.casterActor.transform.position;
		}
		this.ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
		
		float standAnimTime = this.ActorCache.AttackedAnimInfo.StandUp_20;
		// The pull gets its share of the control time. Lie 2, stand-up 1 and pull 1 give a total
		// of 4; with control 2, the pull lasts 1/4 × 2 = 0.5 s.
		float totalTime = this.ActorAttackedDeal.LieDuration + standAnimTime + f_blackHoleDuration;
		f_blackHoleDuration /= totalTime;
		f_blackHoleDuration *= f_controlDuration;
		ActorCache.Play(ActorCache.BlackHole_StateName, Actor.BlackHoleAction);
	}
	#endregion
	#region action
	void processMove(Vector3 motion)
	{
		Vector3 desPos = ActorCache.Position + motion;
		// Horizontal motion that would leave ActorCache.InPolygon is dropped; vertical motion
		// still applies.
		if(!ActorCache.InPolygon(desPos))
		{
			motion.x = 0;
			motion.z = 0;
		}
		if(ActorCache.Controller != null)
		{
			ActorCache.Controller.Move(motion);
			if (IsGround() && this.ActorCache.GroundHeightValidate) {
				ActorCache.Position = new Vector3(ActorCache.transform.position.x, ActorCache.GroundHeight, ActorCache.transform.position.z);
			}
		}
		else
		{
			ActorCache.Position = ActorCache.Position + motion;
		}
	}
	#endregion
}
