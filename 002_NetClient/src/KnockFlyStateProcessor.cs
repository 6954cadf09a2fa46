/*
 * Plays an actor's reaction to being knocked into the air. DoHurtPresentation, which calls
 * InitKnockFlyConfig in the evolve case, reads the hit and fills the direction, speed and arc
 * fields. DoEnter spawns a placeholder CharacterController at ground level and sets the animator
 * speed. DoAction moves the actor every frame, and DoExit restores the animator speed and returns
 * the placeholder. Evolve holds only when the hit's evolve flag is set, its duration is nonzero
 * and its distance or height is nonzero. It drives a scripted arc: backward travel at
 * distance/time, height from the actor's DeadCurve, then a landing phase. Otherwise a ballistic
 * path is used: curve-shaped horizontal speed plus a vertical velocity under GeneralDefine
 * gravity, which may be inherited from a preceding juggle state.
 */
using UnityEngine;
using PF;

public class KnockFlyStateProcessor : AttackedDealProcessorBase
{
    /// <summary>
    /// Vertical speed, positive upward, reduced by gravity on each airborne frame of the non-evolve
    /// path.
    /// </summary>
    private float verticalVelocity;

    private float horizontal_motion_duration;

    /// <summary>
    /// Spawned in DoEnter and handed back in DoExit.
    /// </summary>
    private CharacterController placeholder = null;

    /// <summary>
    /// The four values below are defaults for the scripted arc; InitKnockFlyConfig overwrites them
    /// from the hit data.
    /// </summary>
    private float m_DeadFlyDistance = 8;
    private float m_DeadFlyTime = 1.0f;
    private float m_DeadGroundTime = 0.36f;
    private float m_DeadFlyHeight = 5;
    private Vector3 m_HorizontalDistance = Vector3.zero;
    /// <summary>
    /// Seconds a dead actor has spent sinking outside every navigation polygon. After 4s, Lie is
    /// forced.
    /// </summary>
    private float m_DeadDropTime = 0f;
    /// <summary>
    /// Random 0 to 2 second pause before a living actor lies down after landing.
    /// </summary>
    private float m_RandomStandTime = 0f;
    /// <summary>
    /// Start of the arc. During flight it is the base for the curve's height; after flight it is
    /// reused as the landing target.
    /// </summary>
    private Vector3 m_RecordPosition;
    /// <summary>
    /// Time elapsed in the scripted flight. The flight phase ends when it reaches m_DeadFlyTime.
    /// </summary>
    private float m_FallTime = 0f;
    /// <summary>
    /// Ensures the landing target is computed once per arc rather than every frame.
    /// </summary>
    private bool m_HasCalculateTargetPos = false;
    /// <summary>
    /// Fall-time estimate from the landing calculation. It is used as the Lerp fraction while
    /// descending.
    /// </summary>
    private float m_LastTime;

    public KnockFlyStateProcessor()
    { 
    }

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        if (evolve)
        {          
            // Example: the defaults 0.36 and 1.0 give an animator speed of 0.36. The guard avoids
            // dividing by a near-zero fly time.
            if (m_DeadFlyTime > 0.001f && m_DeadGroundTime > 0.001f)
            {
                ActorCache.AnimatorSpeed = m_DeadGroundTime / m_DeadFlyTime;
            }
        }
        else
        {
            if(_exit != null)
            {
                // Coming out of a juggle, the current vertical velocity is carried over so the
                // fall continues without a jump in speed. The cast expects the exiting state to be
                // an AttackedDealState holding a KnockJuggleStateProcessor.
                if (_exit.BodyState == EActorBodyState.Juggled)
                {
                    verticalVelocity = ((_exit as AttackedDealState).processor as KnockJuggleStateProcessor).VerticalVelocity;
                }
            }
        }

        placeholder = SpawnPlaceHolder();
        placeholder.gameObject.SetActive(true);

        // The placeholder goes at the ground height under the actor when that height is valid;
        // otherwise it goes at the actor's own position.
        if (ActorCache.GroundHeightValidate)
        {
            placeholder.gameObject.transform.position = new Vector3(ActorCache.Position.x, ActorCache.GroundHeight, ActorCache.Position.z);
        }
        else
        {
            placeholder.gameObject.transform.position = ActorCache.Position;
        }

        placeholder.enabled = true;

        SyncGroundHeight = false;

        ActorCache.SetActorState(EActorBodyState.KnockFly, true);

        // The sinking timer restarts on every entry.
        m_DeadDropTime = 0f;
    }

    /// <summary>
    /// A blocked XZ destination drops only the horizontal part of the step and keeps the vertical
    /// part. The controller moves the actor horizontally, and Y is added by direct assignment.
    /// </summary>
    private void processMove(Vector3 motion)
    {
        Vector3  pos = ActorCache.Position + motion;
        //检查XZ移动，避让逻辑
        if (!ActorCache.IsActorCanMove(pos))
        {
            motion.x = 0;
            motion.z = 0;
        }
        
        if (ActorCache.Controller != null && ActorCache.Controller.enabled && ActorCache.Controller.gameObject.activeSelf && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online )
        {
            ActorCache.Controller.Move(new Vector3(motion.x, 0, motion.z));
            ActorCache.Position = new Vector3(ActorCache.Position.x, ActorCache.Position.y + motion.y, ActorCache.Position.z);
        }
        else
        {
            ActorCache.Position += motion;
        }

        // Once grounded, the actor is snapped to the validated ground height so it never ends up
        // floating or sunk.
        if (IsGround() && ActorCache.GroundHeightValidate)
        {
            ActorCache.Position = new Vector3(ActorCache.transform.position.x, ActorCache.GroundHeight, ActorCache.transform.position.z);
        }
    }

    /// <summary>
    /// Returns zero when the actor may not move, has no speed or no curve, or the animation has
    /// reached normalized time 1. Otherwise it returns a flat step scaled by the curve.
    /// </summary>
    private Vector3 CalcKnockFlyHorizontalMotion()
    {
        Vector3 targetMotion = Vector3.zero;

        if (ActorCache.UnderControlMgr.CanMove)
        {
            if (knockFlyVelocity < 0.0001f)
                return Vector3.zero;

            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime >= 1.0f)
            {
                return Vector3.zero; 
            }

            if (knockFlySpeedCurve.data == null)
                return Vector3.zero;

            float ratio = Mathf.Clamp01(ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime);
            float curveValue = knockFlySpeedCurve.Step(ratio);
            float currentMove = knockFlyVelocity * curveValue;

             targetMotion = konckFlyDir.normalized * currentMove * Time.deltaTime;
            targetMotion.y = 0.0f;

            
        }

        return targetMotion;
    }

    /// <summary>
    /// Constant-speed variant. It steps only while horizontal_motion_duration is positive, and the
    /// countdown runs even when the actor may not move.
    /// </summary>
    private Vector3 CalcKnockFlyHorizontalMotion_2()
    {
        Vector3 targetMotion = Vector3.zero;

        if (horizontal_motion_duration > 0)
        {
            if (ActorCache.UnderControlMgr.CanMove)
            {
                if (knockFlyVelocity < 0.0001f)
                {
                    return Vector3.zero;
                }

                float currentMove = knockFlyVelocity;

                targetMotion = konckFlyDir.normalized * currentMove * Time.deltaTime;
                targetMotion.y = 0.0f;
            }

            horizontal_motion_duration -= Time.deltaTime;
        }
        return targetMotion;
    }

    public override void DoAction(AnimatorState _state)
    {
        if (evolve)
        {
            AnimationCurve heightCurve = ActorCache.DeadCurve.animationCurve;
            float currentPercent = 0;
            // Example: distance 8 over time 1 gives 8 units/s of horizontal travel.
            var speed = (this.m_DeadFlyDistance / this.m_DeadFlyTime);
            var tempHeight = 0.0f;
            if (m_FallTime < m_DeadFlyTime)
            {
                m_FallTime += Time.deltaTime;
                // Example: 0.5s into a 1s flight gives percent 0.5, so height is m_DeadFlyHeight
                // times the curve value at 0.5.
                currentPercent = m_FallTime / this.m_DeadFlyTime;
                tempHeight = this.m_DeadFlyHeight * heightCurve.Evaluate(currentPercent);
                // The step runs opposite the actor's facing. DoHurtPresentation turned the actor
                // to face back along the push direction, so this moves it along that direction.
                var position = -speed * ActorCache.Direction * Time.deltaTime;
                position = ActorCache.Position + position;
                // The horizontal step is taken only when the destination lies inside a navigation
                // polygon; -1 means none.
                if (MovingObject.GetPointInPolygonIndex(position) != -1)
                {
                    ActorCache.MoveToDest(position,false);
                }
                // Height is measured from the recorded start, not the current Y, so the curve sets
                // an absolute offset. It is then clamped so the actor never drops below the
                // ground.
                ActorCache.Position = new Vector3(ActorCache.Position.x, m_RecordPosition.y + tempHeight, ActorCache.Position.z);
                if (this.ActorCache.Position.y < ActorCache.GroundHeight)
                {
                    ActorCache.Position = new Vector3(ActorCache.Position.x, ActorCache.GroundHeight, ActorCache.Position.z);
                }
                    
            }
            else
            {
                if (ActorCache.IsGround())
                {
                    ActorCache.AnimatorSpeed = 1;
                    // A dead actor standing outside every polygon sinks back and down at 10
                    // units/s until 4s pass; inside a polygon, it lies at once.
                    if (ActorCache.ActorData.IsDead())
                    {
                        if (MovingObject.GetPointInPolygonIndex(ActorCache.Position) == -1)
                        {
                            this.m_DeadDropTime += Time.deltaTime;
                            if (this.m_DeadDropTime > 4.0f)
                            {
                                ActorCache.Lie(true);
                            }
                            else
                            {
                                var heightPosition = ((-ActorCache.Direction) + Vector3.down).normalized;
                                ActorCache.Position += heightPosition * 10.0f * Time.deltaTime;
                            }
                        }
                        else
                        {
                            ActorCache.Lie(true);  
                        }                          
                    }
                    else
                    {
                        // A living actor waits for the clip to pass 95%, then counts down its
                        // random pause before lying.
                        if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
                        {
                            this.m_RandomStandTime -= Time.deltaTime;
                            if (this.m_RandomStandTime <= 0.0f)
                            {
                                ActorCache.Lie(true);
                            }
                        }
                    }
                }
                else
                {
                    // Still airborne after the flight time, the actor needs a landing point. A ray
                    // is cast 100 units back and down against the ground layer; with no hit, the
                    // ground height under the actor is used.
                    if (!m_HasCalculateTargetPos)
                    {
                        Ray ray = new Ray(ActorCache.Position, (-ActorCache.Direction) + Vector3.down);
                        RaycastHit hit;
                        float a, T;
                        if (Physics.Raycast(ray, out hit, 100, Layer.GroundMask))
                        {
                            m_RecordPosition = hit.point;
                            a = -Vector3.Distance(hit.point, ActorCache.Position);
                            // T = sqrt(2a/g), with a and gravity.y both negative so the root is
                            // real. With Unity's default gravity of -9.81, a drop of 4.905 gives T
                            // = 1.
                            T = Mathf.Sqrt((a * 2) / Physics.gravity.y);
                            m_LastTime = T;
                        }
                        else
                        {
                            a = -(ActorCache.Position.y - ActorCache.GroundHeight);
                            T = Mathf.Sqrt((a * 2) / Physics.gravity.y);
                            m_LastTime = T;
                            m_RecordPosition = new Vector3(ActorCache.Position.x, ActorCache.GroundHeight, ActorCache.Position.z);
                        }
                        m_HasCalculateTargetPos = true;
                    }

                    // T is used as the Lerp fraction, and Lerp clamps it to 0..1, so each frame
                    // closes that fraction of the remaining gap regardless of frame time. A T of 1
                    // or more lands the actor in one frame.
                    var nextPosition = Vector3.Lerp(ActorCache.Position, m_RecordPosition, m_LastTime);
                    // Outside every polygon, only the height follows the Lerp and X and Z stay
                    // where they are.
                    if (MovingObject.GetPointInPolygonIndex(nextPosition) == -1)
                    {
                        ActorCache.Position = new Vector3(ActorCache.Position.x, nextPosition.y, ActorCache.Position.z);
                    }
                    else
                    {
                        ActorCache.Position = nextPosition;
                    }
                }
                  
            }
        }
        else
        {
            ActorCache.AnimatorSpeed = 1;
            Vector3 targetMotion = Vector3.zero;
            targetMotion = CalcKnockFlyHorizontalMotion();
            if (!ActorCache.IsGround())
            {
                // The step is s = v·dt - ½·g·dt². Example: v = 10, g = 20 and dt = 0.02 give 0.2 -
                // 0.004 = 0.196.
                float vertMotion = verticalVelocity * Time.deltaTime - Singleton<GeneralDefine>.Instance.Gravity * 0.5f * Time.deltaTime * Time.deltaTime;
                targetMotion.y = vertMotion;

                // Velocity is updated after the step, so this frame used the speed from the start
                // of the frame.
                verticalVelocity -= Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
            }

            processMove(targetMotion);

            if (ActorCache.IsGround())
            {
                if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
                {
                    ActorCache.Lie(true);
                }
            }
            else
            {
                // The clip freezes on its last pose until landing. Speed is set back to 1 at the
                // top of each frame, so the freeze holds only while the actor stays airborne.
                if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
                    ActorCache.AnimatorSpeed = 0;
            }

        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.AnimatorSpeed = 1.0f;

        ReturnPlaceHolder();
    }

    /// <summary>
    /// Repeats the evolve gating, so it also works when called directly. It resets the arc state
    /// and takes distance, height and duration from the hit.
    /// </summary>
    public void InitKnockFlyConfig(HitData hitData)
    {
        evolve = hitData.evolve;
        if (evolve)
        {
            evolve = hitData.new_space_duration == 0 ? false : true;
        }
        if (evolve)
        {
            evolve = hitData.new_space_distance == 0 && hitData.new_space_height == 0 ? false : true;
        }
        if (evolve)
        {
            this.m_FallTime = 0;
            this.m_HorizontalDistance = Vector3.zero;
            this.m_RecordPosition = ActorCache.Position;

            this.m_DeadFlyDistance = hitData.new_space_distance;
            this.m_DeadFlyHeight = hitData.new_space_height;
            this.m_DeadFlyTime = hitData.new_space_duration;
            this.m_RandomStandTime = Random.Range(0.0f, 2.0f);

            // Jitters the distance by up to ±10%: a distance of 8 becomes something between 7.2
            // and 8.8.
            var distance = this.m_DeadFlyDistance * 0.1f;
            this.m_DeadFlyDistance += Random.Range(-distance, distance);
            this.m_DeadGroundTime = ActorCache.ActorData.deadGroundTime;
            // The gating above ensures m_DeadFlyTime is nonzero here.
            ActorCache.AnimatorSpeed = m_DeadGroundTime / m_DeadFlyTime;
            // The arc is curve-driven, so no vertical velocity is carried into it.
            this.verticalVelocity = 0;

            this.m_HasCalculateTargetPos = false;
        }
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        evolve = _attackInfo.hitData.evolve; 
        if (evolve)
        {
            evolve = _attackInfo.hitData.new_space_duration == 0 ? false : true;
        }
        if (evolve)
        {
            evolve = _attackInfo.hitData.new_space_distance == 0 && _attackInfo.hitData.new_space_height == 0 ? false : true;    
        }
        if (evolve)
        {
            InitKnockFlyConfig(_attackInfo.hitData);

            ActorAttackedDeal.LieDuration = GeneralDefine.Instance.DefaultLieDurtaion;
            // An actor that is alive, already in this state and hit by anything other than
            // KnockFly only plays LieHurt and keeps its current motion.
            if ((ActorCache.ActorData != null && !ActorCache.ActorData.IsDead() && IsActiveState && _attackInfo.result.hitEffect != EHitEffect.KnockFly))
            {
                ActorCache.LieHurt();
            }
            else
            {
                ActorCache.AttackedFly();
                if (_attackInfo.hitData.lieDuration > 0.001f)
                {
                    ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                }
                // Speed is divided by mass, so heavier actors are pushed more slowly.
                knockFlyVelocity = _attackInfo.hitData.KnockFlySpeed / ActorCache.ActorMass;
                Vector3 actorPos = ActorCache.transform.position;
                Vector3 posA = new Vector3(actorPos.x, 0, ActorCache.transform.position.z);
                Vector3 posB = new Vector3(_attackInfo.hitCasterPosition.x, 0, _attackInfo.hitCasterPosition.z);

                if (_attackInfo.hitData.KnockBack_FixedDir)
                {
                    konckFlyDir = _attackInfo.hitCasterDirection;
                }
                else
                {
                    konckFlyDir = (posA - posB).normalized;
                }
                // The direction is flattened so a fixed caster direction cannot add vertical push.
                konckFlyDir.y = 0;
                ActorCache.FaceDirectionImmediately(-konckFlyDir);
                if (ActorCache.KnockFlySpeedCurve != null)
                {
                    knockFlySpeedCurve.data = ActorCache.KnockFlySpeedCurve_2;
                    knockFlySpeedCurve.Start(true);
                }
            }

        }
        else
        {       
            ActorAttackedDeal.LieDuration = GeneralDefine.Instance.DefaultLieDurtaion;
            if ((ActorCache.ActorData != null && !ActorCache.ActorData.IsDead() && IsActiveState  && _attackInfo.result.hitEffect != EHitEffect.KnockFly ) )
            {
                ActorCache.LieHurt();
            }
            else
            {
                // A fresh knock-fly while already in this state clears the vertical velocity, so
                // the new fall starts from rest.
                if (IsActiveState)
                {
                    verticalVelocity = 0;
                }
                ActorCache.AttackedFly();
                if (_attackInfo.hitData.lieDuration > 0.001f)
                {
                    ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                }
                knockFlyVelocity = _attackInfo.hitData.KnockFlySpeed / ActorCache.ActorMass;
                Vector3 actorPos = ActorCache.transform.position;
                Vector3 posA = new Vector3(actorPos.x, 0, ActorCache.transform.position.z);
                Vector3 posB = new Vector3(_attackInfo.hitCasterPosition.x, 0, _attackInfo.hitCasterPosition.z);

                if (_attackInfo.hitData.KnockBack_FixedDir)
                {
                    konckFlyDir = _attackInfo.hitCasterDirection;
                }
                else
                {
                    konckFlyDir = (posA - posB).normalized;
                }
                konckFlyDir.y = 0;
                ActorCache.FaceDirectionImmediately(-konckFlyDir);
                if (ActorCache.KnockFlySpeedCurve != null)
                {
                    knockFlySpeedCurve.data = ActorCache.KnockFlySpeedCurve;
                    knockFlySpeedCurve.Start(true);
                }
            }
        }
    }
}
