/*
 * Simulates the actor being thrown into the air and falling back on the network client.
 * DoHurtPresentation resets per-hit values and, depending on whether the actor is already juggled
 * and on the hit effect, sets a horizontal push with a speed curve, a hang time, a juggle height
 * and a starting vertical speed. Each frame DoAction turns the push and gravity into a motion
 * vector, moves the actor through processMove while it is airborne, and steps the KnockJuggle_1,
 * _2 and _3 animator states, which rise to juggleHeight, fall until grounded and finally lie down.
 * restartJuggle ties a new hit to the rise and to the single snap to the peak.
 */
using UnityEngine;

///AttackedAttackedDealState of Knock juggle
public class NetKnockJuggleStateProcessor : AttackedDealProcessorBase
{



    /// <summary>
    /// Length in seconds of the horizontal push; the speed curve is sampled over this span.
    /// </summary>
    private float horizontalMoveDuration;
    /// <summary>
    /// Seconds of push elapsed so far; it is counted up before each sample, and the push stops on
    /// the first frame after it passes horizontalMoveDuration.
    /// </summary>
    private float totalHorizotalMoveDuration;
    /// <summary>
    /// Hang time in the air: while it is positive and not used up, the actor does not fall.
    /// </summary>
    private float staggerDuration;
    /// <summary>
    /// Height above GroundHeight that the actor is raised to in KnockJuggle_1 and snapped to in
    /// KnockJuggle_2.
    /// </summary>
    private float juggleHeight;

    private float totalStaggerDuration;

    private float horizontalVelocity; //水平速度
    private float verticalVelocity; // 垂直速度
    private Vector3 horizontalMoveDir = Vector3.zero; //水平移动方向
    private exTimebasedCurve horizontalVelocityCurve = new exTimebasedCurve();
    /// <summary>
    /// True after a juggle hit; lets KnockJuggle_1 drive the height and KnockJuggle_2 snap to the
    /// peak once, then stays false so gravity takes over and KnockJuggle_3 may lie the actor down.
    /// </summary>
    private bool restartJuggle = true;




    public NetKnockJuggleStateProcessor()
    {

    }

	public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
	{
        ActorCache.SetActorState(EActorBodyState.Juggled, true);
    }

	public override void DoAction(AnimatorState _state)
	{
        ActorCache.AnimatorSpeed = 1; //动画速度

        Vector3 motion = Vector3.zero;
        
        // 水平移动
        if (horizontalMoveDuration >= totalHorizotalMoveDuration)
        {
            totalHorizotalMoveDuration += Time.deltaTime;
            if (horizontalVelocity > 0.0001f)
            {
                float _speedScale = 1.0f;

                // Example: a 0.5 s push that has run 0.25 s samples the curve at 0.5; the result
                // scales horizontalVelocity and so this frame's step.
                _speedScale = horizontalVelocityCurve.Step(totalHorizotalMoveDuration / horizontalMoveDuration);
                float _speed = horizontalVelocity * _speedScale;
                motion = horizontalMoveDir * _speed * Time.deltaTime;
            }
        }

        // Motion is applied only while airborne, so a grounded actor does not slide even if push
        // time remains.
        if (!IsGround())
        {
            
            // During the hang time only the counter advances and motion.y stays 0, so the actor
            // hovers while any horizontal push still applies.
            if (staggerDuration > 0 && staggerDuration >= totalStaggerDuration)
            {
                totalStaggerDuration += Time.deltaTime;
            }
            else
            {
                // Constant-acceleration step: dy = v·dt − g·dt²/2, then v drops by g·dt. Example:
                // v 0, g 20 and dt 0.02 give dy −0.004 and a new v of −0.4.
                float deltaHeight = verticalVelocity * Time.deltaTime - GeneralDefine.Instance.Gravity * 0.5f * Time.deltaTime * Time.deltaTime;
                motion.y = deltaHeight;

                // 地心引力计算
                verticalVelocity -= GeneralDefine.Instance.Gravity * Time.deltaTime;
            }
            processMove(motion);
        }
        //KnockJuggle动作状态机

        if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("KnockJuggle_1"))
        {
            if (restartJuggle)
            {
                // The height follows the clip's progress from the ground to the peak; juggleHeight
                // 2, ground 0 and half the clip give y 1. This overwrites the vertical motion
                // applied above in the same frame.
                float y = juggleHeight * Mathf.Clamp01(ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime) + ActorCache.GroundHeight;
                y = Mathf.Clamp(y, ActorCache.GroundHeight, juggleHeight + ActorCache.GroundHeight);
                ActorCache.Position = new Vector3(ActorCache.transform.position.x, y, ActorCache.transform.position.z);
            }

            // AttackedJuggleDown is called on every frame this state is active, not just once.
            ActorCache.AttackedJuggleDown();
        }
        else if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("KnockJuggle_2"))
        {
            if (restartJuggle)
            {
                // The first KnockJuggle_2 frame after a hit puts the actor exactly at the peak and
                // clears restartJuggle, so from then on gravity lowers it.
                float y = juggleHeight + ActorCache.GroundHeight;
                ActorCache.Position = new Vector3(ActorCache.transform.position.x, y, ActorCache.transform.position.z);
                restartJuggle = false;
            }
            else if (IsGround())
            {
                ActorCache.AttackedJuggleGround();
            }
            else if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
            {
                // Pausing near the end holds the falling pose until the actor reaches the ground.
                ActorCache.AnimatorSpeed = 0;
            }
        }
        else if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("KnockJuggle_3") && !restartJuggle)
        {
            // Checked only after the peak snap has cleared restartJuggle, so a fresh hit cannot
            // lie the actor down before it has flown again.
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
            {
                ActorCache.Lie(true);
            }
        }
    }

	public override void DoExit(AnimatorState _enter, AnimatorState _exit)
	{
        // Only the animator speed is restored; the per-hit fields are reset by the next
        // DoHurtPresentation.
        ActorCache.AnimatorSpeed = 1;
    }

	public override void DoHurtPresentation(AttackInfo _attackInfo)
	{
        // Clear the previous hit's push, speeds and timers, and put the shared lie duration back
        // to the default before this hit may override it.
        horizontalVelocityCurve.data = null;
        horizontalVelocity = 0;
        verticalVelocity = 0;
        totalHorizotalMoveDuration = 0;
        totalStaggerDuration = 0;
        staggerDuration = 0;
        this.ActorAttackedDeal.LieDuration = GeneralDefine.Instance.DefaultLieDurtaion;
        // 更新属性--从哪个点击飞
        Vector3 _ap = ActorCache.transform.position;
        // Both positions are flattened to y 0 so any direction computed from them is horizontal.
        Vector3 myPosition = new Vector3(_ap.x, 0, ActorCache.transform.position.z);
        Vector3 attackerPosition = new Vector3(_attackInfo.hitCasterPosition.x, 0, _attackInfo.hitCasterPosition.z);

        // An actor already juggled is relaunched according to the hit effect; otherwise the else
        // branch starts a fresh juggle.
        if (IsActiveState)
        {
            ActorCache.AttackedRestartJuggleDown();
            switch (_attackInfo.result.hitEffect)
            {
                case EHitEffect.KnockJuggled:
                    // Unlike the knock-down and knock-fly processors, push speeds here are used
                    // without dividing by ActorMass.
                    horizontalVelocity = _attackInfo.hitData.KnockBackSpeed;
                    horizontalMoveDir = _attackInfo.hitCasterDirection;
                    horizontalMoveDir.y = 0;
                    ActorCache.FaceDirectionImmediately(-horizontalMoveDir);

                    horizontalVelocityCurve.data = ActorCache.KnockBackSpeedCurve;
                    horizontalVelocityCurve.Start(false, _attackInfo.hitData.knockBackDuration);

                    horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;
                    staggerDuration = _attackInfo.hitData.StaggeredDuration;
                    juggleHeight = _attackInfo.hitData.JuggleHeight;

                    if (juggleHeight < 0.001f)
                    {
                        juggleHeight = GeneralDefine.Instance.JuggleHeight;
                    }
                    restartJuggle = true;
                    if (_attackInfo.hitData.lieDuration > 0.001f)
                    {
                        this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                    }
                    break;

                case EHitEffect.KnockBack:
                    horizontalVelocity = _attackInfo.hitData.KnockBackSpeed;
                    //固定打击方向
                    if (_attackInfo.hitData.KnockBack_FixedDir)
                    {
                        horizontalMoveDir = _attackInfo.hitCasterDirection;
                    }
                    else
                    {
                        horizontalMoveDir = (myPosition - attackerPosition).normalized;
                    }

                    horizontalMoveDir.y = 0;
                    ActorCache.FaceDirectionImmediately(-horizontalMoveDir);

                    horizontalVelocityCurve.data = ActorCache.KnockBackSpeedCurve;
                    horizontalVelocityCurve.Start(false, _attackInfo.hitData.knockBackDuration);

                    horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;
                    // For a knock-back in the air the hang time equals the push time, so the actor
                    // hovers while it is pushed.
                    staggerDuration = horizontalMoveDuration;
                    break;
                case EHitEffect.KnockDown:
                    horizontalVelocity = _attackInfo.hitData.KnockDownSpeed;
                    horizontalVelocityCurve.data = ActorCache.KnockDownSpeedCurve;
                    //固定打击方向
                    if (_attackInfo.hitData.KnockBack_FixedDir)
                    {
                        horizontalMoveDir = _attackInfo.hitCasterDirection;
                    }
                    else
                    {
                        horizontalMoveDir = (myPosition - attackerPosition).normalized;
                    }

                    horizontalMoveDir.y = 0;
                    ActorCache.FaceDirectionImmediately(-horizontalMoveDir);
                    // The push lasts as long as the animator's current base-layer state, as read
                    // at the moment of the hit.
                    horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
                    horizontalVelocityCurve.Start(false, horizontalMoveDuration);

                    // A starting fall speed is set and staggerDuration stays 0, so the actor falls
                    // from the first frame; restartJuggle and juggleHeight keep their earlier
                    // values.
                    verticalVelocity = GeneralDefine.Instance.InitFallVelocity;
                    if (_attackInfo.hitData.lieDuration > 0.001f)
                    {
                        this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                    }
                    break;

                case EHitEffect.KnockFly:
                    horizontalVelocity = _attackInfo.hitData.KnockFlySpeed;
                    horizontalVelocityCurve.data = ActorCache.KnockFlySpeedCurve;
                    //固定打击方向
                    if (_attackInfo.hitData.KnockBack_FixedDir)
                    {
                        horizontalMoveDir = _attackInfo.hitCasterDirection;
                    }
                    else
                    {
                        horizontalMoveDir = (myPosition - attackerPosition).normalized;
                    }

                    horizontalMoveDir.y = 0;
                    ActorCache.FaceDirectionImmediately(-horizontalMoveDir);

                    horizontalVelocityCurve.data = ActorCache.KnockFlySpeedCurve;
                    horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
                    horizontalVelocityCurve.Start(false, horizontalMoveDuration);

                    verticalVelocity = GeneralDefine.Instance.InitFallVelocity;
                    if (_attackInfo.hitData.lieDuration > 0.001f)
                    {
                        this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                    }
                    break;

                default:
                    // Other effects only add hang time; the push speed was cleared above, so the
                    // actor does not move sideways.
                    staggerDuration = _attackInfo.hitData.StaggeredDuration;
                    break;
            }
        }
        else
        {
            // A fresh juggle always uses the caster's direction, as a juggle hit does, whatever
            // KnockBack_FixedDir says.
            horizontalVelocity = _attackInfo.hitData.KnockBackSpeed;
            horizontalMoveDir = _attackInfo.hitCasterDirection;
            horizontalMoveDir.y = 0;
            ActorCache.FaceDirectionImmediately(-horizontalMoveDir);

            horizontalVelocityCurve.data = ActorCache.KnockBackSpeedCurve;
            horizontalVelocityCurve.Start(false, _attackInfo.hitData.knockBackDuration);

            horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;
            staggerDuration = _attackInfo.hitData.StaggeredDuration;
            juggleHeight = _attackInfo.hitData.JuggleHeight;

            if (juggleHeight < 0.001f)
            {
                juggleHeight = GeneralDefine.Instance.JuggleHeight;
            }
            restartJuggle = true;
            if (_attackInfo.hitData.lieDuration > 0.001f)
            {
                this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
            }

            ActorCache.AttackedJuggle();
        }
    }

	private void processMove (Vector3 motion)
	{
		// 边界接触检查
		Vector3 destPoint = ActorCache.Position + motion;
		// A step that would leave the polygon loses its horizontal part but keeps y, so the actor
		// still falls at a boundary.
		if (!ActorCache.InPolygon(destPoint))
		{
			// 停止当前的位移动作
			motion.x = 0;
			motion.z = 0;
		}


		// Without an enabled controller no movement happens at all.
		if (ActorCache.Controller != null &&ActorCache.Controller.enabled)
		{
			ActorCache.Controller.Move(motion);
            // After landing, y is snapped to GroundHeight when that height is valid, so the fall
            // does not leave the actor slightly above or below the ground.
            if (IsGround() && ActorCache.GroundHeightValidate)
            {
                ActorCache.Position = new Vector3(ActorCache.transform.position.x, ActorCache.GroundHeight, ActorCache.transform.position.z);
            }
		}
		
	}
}
