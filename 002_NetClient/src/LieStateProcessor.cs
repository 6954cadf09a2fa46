/*
 * Handles an actor lying on the ground. Hits while lying play LieHurt_1 then LieHurt_2, the Lie_30
 * clip counts lie time until the actor stands up, and knockback-type hits slide it through the
 * base ProcessKnockBack. LieDuration lives on ActorAttackedDeal and is shared with the states that
 * lead here, which may set it before the actor lies; exit resets it to the default.
 */
using UnityEngine;

public class LieStateProcessor : AttackedDealProcessorBase {
	/// <summary>
	/// Seconds spent in Lie_30 since entering or since the last hit.
	/// </summary>
	float totalLieDuration;
	/// <summary>
	/// Length of the current slide. It stays zero until a knockback-type hit, so entering alone
	/// never slides the actor.
	/// </summary>
	float horizontalMoveDuration;
	float totalHorizotalMoveDuration;
	Vector3 horizontalMoveDir = Vector3.zero;
	
	#region BaseProcesser
	public override void DoEnter (AnimatorState _enter, AnimatorState _exit)
	{
		totalLieDuration = 0;
		ActorCache.SetActorState(EActorBodyState.Lie, true);
		// Dead actors keep ground syncing off; living ones turn it on.
		if(ActorCache.ActorData.IsDead())
		{
			SyncGroundHeight = false;
		}
		else
		{
			SyncGroundHeight = true;
		}
	}
	
	public override void DoAction (AnimatorState _state)
	{
		// Chained hurt clips: LieHurt_1 requests LieHurt_2, which requests the return to Lie.
		if(ActorCache.AnimatorStateInfo_BaseLayer.IsName( "LieHurt_1" ))
		{
			ActorCache.LieHurt_2();
		}
		else if(ActorCache.AnimatorStateInfo_BaseLayer.IsName( "LieHurt_2" ))
		{
			ActorCache.Lie();
		}
		else if(ActorCache.AnimatorStateInfo_BaseLayer.IsName( "Lie_30" ))
		{
			var lieTimeUp = true;
			// Once Lie_30 has lasted LieDuration, a living actor, or one with no ActorData, stands
			// up and the frame ends without sliding. A dead actor stays down while the timer keeps
			// counting.
			lieTimeUp = totalLieDuration>=this.ActorAttackedDeal.LieDuration;
			if(lieTimeUp)
			{
				//tell processor need stand,notify ActorCache...
				if(ActorCache.ActorData == null || !ActorCache.ActorData.IsDead())
				{
					ActorCache.StandUp();
					return;
				}
			}
			totalLieDuration += Time.deltaTime;
			
		}
		// Slide progress advances in any clip until its duration is reached.
		if(totalHorizotalMoveDuration < horizontalMoveDuration)
		{
			this.ProcessKnockBack(totalHorizotalMoveDuration, horizontalMoveDuration, horizontalMoveDir);
			totalHorizotalMoveDuration += Time.deltaTime;
		}
	}
		
	public override void DoExit (AnimatorState _enter, AnimatorState _exit)
	{
		this.ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
	}
	
	public override void DoHurtPresentation (AttackInfo _attackInfo)
	{
		// Hits on a dead actor are ignored. Otherwise the hurt clip plays, and the lie timer and
		// duration restart, so a lying actor hit again lies the full time afresh. Effects other
		// than the three below leave any unfinished slide running.
		if(ActorCache.IsDead)
		{
			return;
		}
		ActorCache.LieHurt();
		totalLieDuration = 0;
		this.ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
		
		Vector3 a = Vector3.zero;
		Vector3 b = Vector3.zero;
		switch(_attackInfo.result.hitEffect)
		{
		case EHitEffect.KnockBack:
			horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;
			totalHorizotalMoveDuration = 0;
			a = new Vector3(ActorCache.transform.position.x, 0, ActorCache.transform.position.z);
			b = new Vector3(_attackInfo.hitCasterPosition.x, 0, _attackInfo.hitCasterPosition.z);
			if(_attackInfo.hitData.KnockBack_FixedDir)
			{
				horizontalMoveDir = _attackInfo.casterActor.transform.forward;
			}
			else
			{
				horizontalMoveDir = (a - b).normalized;
			}
			horizontalMoveDir.y = 0;
			ActorCache.FaceDirectionImmediately(-horizontalMoveDir);

			// Push speed is divided by mass, so KnockBackSpeed 6 on mass 2 gives 3. The curve is
			// set only when the actor has one.
			knockBackVelocity = _attackInfo.hitData.KnockBackSpeed / ActorCache.ActorMass;
			if(ActorCache.KnockBackSpeedCurve != null)
			{
				knockBackSpeedCurve.data = ActorCache.KnockBackSpeedCurve;
				knockBackSpeedCurve.Start(true, horizontalMoveDuration);
			}
			break;
		case EHitEffect.KnockDown:
			// KnockDown and KnockFly always push directly away from the caster, last as long as
			// the current clip, and may override LieDuration; a plain KnockBack keeps the default.
			horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
			totalHorizotalMoveDuration = 0;
			a = new Vector3(ActorCache.transform.position.x, 0, ActorCache.transform.position.z);
			b = new Vector3(_attackInfo.hitCasterPosition.x, 0, _attackInfo.hitCasterPosition.z);
			horizontalMoveDir = (a - b).normalized;
			horizontalMoveDir.y = 0;
			ActorCache.FaceDirectionImmediately(-horizontalMoveDir);
			knockBackVelocity = _attackInfo.hitData.KnockDownSpeed / ActorCache.ActorMass;
			if(ActorCache.KnockDownSpeedCurve != null)
			{
				knockBackSpeedCurve.data = ActorCache.KnockDownSpeedCurve;
				knockBackSpeedCurve.Start(true, horizontalMoveDuration);
			}
			if(_attackInfo.hitData.lieDuration > 0.001f)
			{
				this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
			}
			break;
		case EHitEffect.KnockFly:
			horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
			totalHorizotalMoveDuration = 0;
            a = new Vector3(ActorCache.transform.position.x, 0, ActorCache.transform.position.z);
			b = new Vector3(_attackInfo.hitCasterPosition.x, 0, _attackInfo.hitCasterPosition.z);
			horizontalMoveDir = (a - b).normalized;
			horizontalMoveDir.y = 0;
			ActorCache.FaceDirectionImmediately(-horizontalMoveDir);
			knockBackVelocity = _attackInfo.hitData.KnockFlySpeed / ActorCache.ActorMass;
			if(ActorCache.KnockFlySpeedCurve != null)
			{
				knockBackSpeedCurve.data = ActorCache.KnockFlySpeedCurve;
				knockBackSpeedCurve.Start(true, horizontalMoveDuration);
			}
			if(_attackInfo.hitData.lieDuration > 0.001f)
			{
				this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
			}
			break;
		}
	}
	#endregion
}
