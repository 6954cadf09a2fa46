/*
 * Runs an actor's knock-up (juggle) hit reaction. A hit sets knockback, stagger and lift values,
 * and each frame then moves the actor by a curve-shaped horizontal push plus a gravity arc, while
 * the KnockJuggle_1, _2 and _3 clips drive the rise, the fall and lying down. A
 * CharacterController placeholder is spawned on enter, unparented, and returned on exit; it
 * carries the horizontal movement, so x and z come from it while y is integrated separately.
 * DoHurtPresentation fills the fields that DoAction consumes, and restartJuggle links the two by
 * marking that the next KnockJuggle_1/_2 frames must replay the rise from the ground.
 */
using UnityEngine;

public class KnockJuggleStateProcessor : AttackedDealProcessorBase
{
	float horizontalMoveDuration;
	float totalHorizotalMoveDuration;
	float staggerDuration;
	float juggleHeight;
	float totalStaggerDuration;
	/// <summary>
	/// Flat push direction set per hit. It points from the caster toward the actor, and the actor
	/// is turned to face the opposite way.
	/// </summary>
	Vector3 horizontalMoveDir = Vector3.zero;
	CharacterController placeholder;
	exTimebasedCurve horizontalVelocityCurve = new exTimebasedCurve();
	float horizontalVelocity;
	float verticalVelocity;
	/// <summary>
	/// True after a juggle hit until the first KnockJuggle_2 frame snaps the actor to the peak.
	/// KnockJuggle_3 lays the actor down only once this is false.
	/// </summary>
	bool restartJuggle = true;

	#region BaseProcesser
	public override void DoEnter (AnimatorState _enter, AnimatorState _exit)
	{
		ActorCache.SetActorState (EActorBodyState.Juggled, true);
		placeholder = SpawnPlaceHolder ();
		placeholder.gameObject.SetActive (true);
		placeholder.gameObject.transform.SetParent (null);
		// When the ground height is known, the placeholder sits on the ground below the actor
		// rather than at the airborne actor's height.
		if (ActorCache.GroundHeightValidate) {
			placeholder.gameObject.transform.position = new Vector3 (ActorCache.Position.x, ActorCache.GroundHeight, ActorCache.Position.z);
		} else {
			placeholder.gameObject.transform.position = ActorCache.Position;
		}
		placeholder.enabled = true;
		// Ground-height syncing stays off for the juggle; the stand-up state, and the lie state
		// for a living actor, turn it back on.
		SyncGroundHeight = false;
	}

	public override void DoAction (AnimatorState _state)
	{
		ActorCache.AnimatorSpeed = 1.0f;
		Vector3 motion = Vector3.zero;
		// The push runs while elapsed time has not passed its duration. The check comes before the
		// increment, so the last frame samples the curve past 1: with duration 0.5 and 0.25 s
		// frames, the samples are 0.5, 1.0, then 1.5.
		if (horizontalMoveDuration >= totalHorizotalMoveDuration) {
			totalHorizotalMoveDuration += UnityEngine.Time.deltaTime;
			// Speeds at or below 0.0001, such as the zero left by a plain Hurt hit, leave the push
			// at zero while time still accumulates.
			if (horizontalVelocity > 0.0001f) {
				var speedScale = 1.0f;
				speedScale = horizontalVelocityCurve.Step (totalHorizotalMoveDuration / horizontalMoveDuration);
				var speed = horizontalVelocity * speedScale;
				motion = horizontalMoveDir * speed * Time.deltaTime;
			} 
		}
		// Motion is applied only while airborne, so the horizontal push also stops once IsGround
		// reports true.
		if (!IsGround ()) {
			// With a stagger time set, the actor hangs with no vertical motion until that time is
			// used up. A zero stagger goes straight to falling.
			if (staggerDuration > 0.0f && staggerDuration >= totalStaggerDuration) {
				totalStaggerDuration += UnityEngine.Time.deltaTime;
			} else {
				// Constant-acceleration step: y = v*dt - g*dt²/2, then v drops by g*dt. For
				// example, v 0, g 10 and dt 0.1 give y -0.05 and a new v of -1.
				float verticalMotion = verticalVelocity * Time.deltaTime - Singleton<GeneralDefine>.Instance.Gravity * 0.5f * Time.deltaTime * Time.deltaTime;
				motion.y = verticalMotion;
				verticalVelocity -= Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
			}
			this.processMove (motion);
		}

		// KnockJuggle_1 raises the actor in step with clip progress. With juggleHeight 2 at
		// normalizedTime 0.5 over ground 0 the height is 1, and the clamp keeps it between the
		// ground and the peak.
		if (ActorCache.AnimatorStateInfo_BaseLayer.IsName ("KnockJuggle_1")) {
			if (restartJuggle) {
				var height = juggleHeight * Mathf.Clamp01 (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime) + ActorCache.GroundHeight;
				height = Mathf.Clamp (height, ActorCache.GroundHeight, juggleHeight + ActorCache.GroundHeight);
				ActorCache.Position = new Vector3 (ActorCache.transform.position.x, height, ActorCache.transform.position.z);
			}
			// AttackedJuggleDown is called on every KnockJuggle_1 frame, and the return skips the
			// later phase checks.
			ActorCache.AttackedJuggleDown ();
			return;
		}

		// The first KnockJuggle_2 frame snaps the actor to the peak and clears restartJuggle.
		// Later frames hand over to landing once grounded, or freeze the animator past 95% so the
		// pose holds during the fall.
		if (ActorCache.AnimatorStateInfo_BaseLayer.IsName ("KnockJuggle_2")) {
			if (restartJuggle) {
				var height = juggleHeight + ActorCache.GroundHeight;
				ActorCache.Position = new Vector3 (ActorCache.transform.position.x, height, ActorCache.transform.position.z);
				restartJuggle = false;
			} else {
				if (IsGround ()) {
					ActorCache.AttackedJuggleGround ();
				} else {
					if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f) {
						ActorCache.AnimatorSpeed = 0;
					}
				}
			}
			return;
		}
		// KnockJuggle_3 lays the actor down near the end of the clip, but only after the rise has
		// finished.
		if (ActorCache.AnimatorStateInfo_BaseLayer.IsName ("KnockJuggle_3")) {
			if (!restartJuggle) {
				if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f) {
					ActorCache.Lie (true);
				}
			}
		}
	}

	public override void DoExit (AnimatorState _enter, AnimatorState _exit)
	{
		// Restores the animator speed that KnockJuggle_2 may have set to zero, then gives back the
		// placeholder spawned in DoEnter.
		ActorCache.AnimatorSpeed = 1.0f;
		ReturnPlaceHolder ();
	}

	/// <summary>
	/// Every hit clears motion and timers and resets the lie duration to the default before
	/// effect-specific values apply. a and b are the actor and caster positions flattened to y 0.
	/// </summary>
	public override void DoHurtPresentation (AttackInfo _attackInfo)
	{
		horizontalVelocityCurve.data = null;
		horizontalVelocity = 0;
		verticalVelocity = 0;
		totalHorizotalMoveDuration = 0;
		totalStaggerDuration = 0;
		staggerDuration = 0;
		this.ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
		Vector3 a = new Vector3(ActorCache.transform.position.x, 0, ActorCache.transform.position.z);
		Vector3 b = new Vector3(_attackInfo.hitCasterPosition.x, 0, _attackInfo.hitCasterPosition.z);

		// When IsActiveState is true, the juggle restarts through AttackedRestartJuggleDown and
		// the hit effect picks the new motion. Otherwise the full juggle setup runs and ends with
		// AttackedJuggle.
		if (IsActiveState) {
			ActorCache.AttackedRestartJuggleDown();
			switch (_attackInfo.result.hitEffect) {
			case EHitEffect.KnockJuggled:
				horizontalVelocity = _attackInfo.hitData.KnockBackSpeed;
				// The direction runs from the caster to the actor regardless of
				// KnockBack_FixedDir, and y is dropped after normalizing.
				horizontalMoveDir = (ActorCache.Position - _attackInfo.hitCasterPosition).normalized;
				horizontalMoveDir.y = 0;
				ActorCache.FaceDirectionImmediately (-horizontalMoveDir);
				horizontalVelocityCurve.data = ActorCache.KnockBackSpeedCurve;
				horizontalVelocityCurve.Start (false, _attackInfo.hitData.knockBackDuration);
				horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;
				staggerDuration = _attackInfo.hitData.StaggeredDuration;
				juggleHeight = _attackInfo.hitData.JuggleHeight;
				// A juggle height under 0.001 falls back to the global default.
				if (juggleHeight < 0.001f) {
					juggleHeight = Singleton<GeneralDefine>.Instance.JuggleHeight;
				}
				restartJuggle = true;
				if (_attackInfo.hitData.lieDuration > 0.001f) {
					this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
				}
				break;
			case EHitEffect.KnockBack:
				horizontalVelocity = _attackInfo.hitData.KnockBackSpeed;
				if (_attackInfo.hitData.KnockBack_FixedDir) {
					horizontalMoveDir = _attackInfo.hitCasterDirection;
				} else {
					horizontalMoveDir = (a - b).normalized;
				}
				horizontalMoveDir.y = 0;
				ActorCache.FaceDirectionImmediately (-horizontalMoveDir);
				horizontalVelocityCurve.data = ActorCache.KnockBackSpeedCurve;
				horizontalVelocityCurve.Start (false, _attackInfo.hitData.knockBackDuration);
				horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;
				// A plain knockback hangs the actor for as long as it slides, and leaves
				// juggleHeight and restartJuggle as they were.
				staggerDuration = horizontalMoveDuration;
				break;
			case EHitEffect.KnockDown:
				horizontalVelocity = _attackInfo.hitData.KnockDownSpeed;
				horizontalVelocityCurve.data = ActorCache.KnockDownSpeedCurve;
				if (_attackInfo.hitData.KnockBack_FixedDir) {
					horizontalMoveDir = _attackInfo.hitCasterDirection;
				} else {
					horizontalMoveDir = (a - b).normalized;
				}
				horizontalMoveDir.y = 0;
				ActorCache.FaceDirectionImmediately (-horizontalMoveDir);
				// Knock-down and knock-fly pushes last as long as the current base-layer clip.
				horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
				horizontalVelocityCurve.Start (false, horizontalMoveDuration);			
				if (_attackInfo.hitData.lieDuration > 0.001f) {
					this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
				}
				break;
			case EHitEffect.KnockFly:
				horizontalVelocity = _attackInfo.hitData.KnockFlySpeed;
				horizontalVelocityCurve.data = ActorCache.KnockFlySpeedCurve;
				if (_attackInfo.hitData.KnockBack_FixedDir) {
					horizontalMoveDir = _attackInfo.hitCasterDirection;
				} else {
					horizontalMoveDir = (a - b).normalized;
				}
				horizontalMoveDir.y = 0;
				ActorCache.FaceDirectionImmediately (-horizontalMoveDir);
				horizontalVelocityCurve.data = ActorCache.KnockFlySpeedCurve;
				horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
				horizontalVelocityCurve.Start (false, horizontalMoveDuration);
				// Knock-fly also starts the arc with the global initial fall velocity instead of
				// the zero set above.
				verticalVelocity = Singleton<GeneralDefine>.Instance.InitFallVelocity;
				if (_attackInfo.hitData.lieDuration > 0.001f) {
					this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
				}
				break;
			case EHitEffect.Hurt:
			default:
				// A plain hurt sets only the stagger time, so the actor hangs in place with no
				// push.
				staggerDuration = _attackInfo.hitData.StaggeredDuration;
				break;
			} 
		} else {
				// First juggle hit: same setup as the KnockJuggled case, followed by
				// AttackedJuggle.
				horizontalVelocity = _attackInfo.hitData.KnockBackSpeed;
				horizontalMoveDir = (ActorCache.Position - _attackInfo.hitCasterPosition).normalized;
				horizontalMoveDir.y = 0;
				ActorCache.FaceDirectionImmediately (-horizontalMoveDir);
				horizontalVelocityCurve.data = ActorCache.KnockBackSpeedCurve;
				horizontalVelocityCurve.Start (false, _attackInfo.hitData.knockBackDuration);
				horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;
				staggerDuration = _attackInfo.hitData.StaggeredDuration;
				juggleHeight = _attackInfo.hitData.JuggleHeight;
				if (juggleHeight < 0.001f) {
					juggleHeight = Singleton<GeneralDefine>.Instance.JuggleHeight;
				}
				restartJuggle = true;
				if (_attackInfo.hitData.lieDuration > 0.001f) {
					this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
				}
				
				ActorCache.AttackedJuggle();
		}

	}
	#endregion
	#region property
	/// <summary>
	/// Current vertical speed from the arc in DoAction; a negative value means falling.
	/// </summary>
	public float VerticalVelocity { get {return verticalVelocity; } }
	#endregion
	#region action
	void processMove(Vector3 motion)
	{
		Vector3 desPos = ActorCache.Position + motion;
		// Horizontal motion is dropped when the destination fails IsActorCanMove, so the actor can
		// still fall but not slide there.
		if(!ActorCache.IsActorCanMove(desPos))
		{
			motion.x = 0;
			motion.z = 0;
		}
		// Offline with an enabled controller, the placeholder takes only the horizontal part and
		// the actor's controller takes the full motion. The actor then takes x and z from the
		// placeholder and adds motion.y to its own y. Online or without a controller, the motion
		// is added to the position directly.
		if(ActorCache.Controller != null && ActorCache.Controller.enabled && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
		{
			if(this.placeholder.gameObject.activeSelf)
			{
				this.placeholder.Move(new Vector3(motion.x,0, motion.z));
			}
			ActorCache.Controller.Move(motion);
			ActorCache.Position = new Vector3(placeholder.transform.position.x, ActorCache.Position.y + motion.y, placeholder.transform.position.z);
		}
		else
		{
			ActorCache.Position = ActorCache.Position + motion;
		}
		// Once grounded with a valid ground height, y is snapped to it so the fall ends exactly at
		// ground level.
		if (IsGround() && this.ActorCache.GroundHeightValidate) {
			ActorCache.Position = new Vector3(ActorCache.transform.position.x, ActorCache.GroundHeight, ActorCache.transform.position.z);
		}
	}
	#endregion
}
