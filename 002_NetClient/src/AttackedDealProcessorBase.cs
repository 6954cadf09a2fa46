/*
 * Shared base for the hit-reaction processors that an AttackedDealState drives. The state forwards
 * its enter, per-frame and exit calls and hit events to the virtual DoEnter, DoAction, DoExit and
 * DoHurtPresentation, which subclasses override. The protected helpers move ActorCache each frame:
 * a horizontal knock-back, a knock-fly scaled by a speed curve, and a death fly that either slides
 * the body or integrates a free fall with gravity and quadratic drag. Hit handlers write per-hit
 * values such as knockFlyVelocity, knockBackVelocity and konckFlyDir, and the per-frame helpers
 * read them. DoExit zeroes the velocities so the helpers stop moving the actor until the next hit
 * sets them again.
 */
using UnityEngine;

public class AttackedDealProcessorBase
{
    /// <summary>
    /// Speed multiplier that ProcessKnockBack samples at the elapsed fraction of the knock-back.
    /// Its data comes from the actor, and it is restarted on each non-evolve knock-back hit.
    /// </summary>
    protected exTimebasedCurve knockBackSpeedCurve = new exTimebasedCurve();

    /// <summary>
    /// ProcessKnockFly samples this at the animator's normalized time. DeadFly loads it only when
    /// the body does not land in a free-fall area, and ProcessKnockFly does nothing while its data
    /// is null.
    /// </summary>
    protected exTimebasedCurve knockFlySpeedCurve = new exTimebasedCurve();

    protected exTimebasedCurve knockDownSpeedCurve = new exTimebasedCurve();

    /// <summary>
    /// Base fly speed in units per second. DeadFly takes it from hitData and DeadFly_2 derives it
    /// from distance, mass and duration; both fall back to 1 when there is no hitData.
    /// </summary>
    protected float knockFlyVelocity;

    protected float knockJuggleFlyVelocity;

    protected float knockBackVelocity;

    /// <summary>
    /// Horizontal unit direction from the hit source to the actor, so the body is pushed away from
    /// the attacker.
    /// </summary>
    protected Vector3 konckFlyDir = Vector3.zero;

    /// <summary>
    /// Seconds left in which ProcessKnockFly still moves the actor; DoEnter restores it to 1.
    /// </summary>
    private float dealflyTime = 1f;

    /// <summary>
    /// Velocity carried between frames by the free-fall integrators. Vector3.zero marks it as not
    /// yet seeded, so the next free-fall frame builds it from the fly direction and speed.
    /// </summary>
    private Vector3 lastKnockDeadDropSpeed = Vector3.zero;

    /// <summary>
    /// Subclasses set this from hit data. When true, the reaction uses the distance-and-duration
    /// path instead of the curve-based one.
    /// </summary>
    protected bool evolve;

    private bool syncGroundHeight = true;

    private Actor actorCache;

    /// <summary>
    /// Set by DeadFly or DeadFly_2 so that ProcessKnockDeadFly runs the integrator matching how the
    /// fly was started.
    /// </summary>
    private bool m_UseDeadFly2;

    private ActorAttackedDeal actorAttackedDeal;

    private AttackedDealState atkDealState;

    /// <summary>
    /// True while this processor's own state is the active one in its parent state machine.
    /// BlackHoleStateProcessor uses it to ignore hits that arrive mid-pull.
    /// </summary>
    protected bool IsActiveState
    {
        get
        {
            return this.AtkDealState.parent.IsActiveState(this.AtkDealState, true);
        }
    }

    public ActorAttackedDeal ActorAttackedDeal
    {
        get
        {
            return this.actorAttackedDeal;
        }
        set
        {
            this.actorAttackedDeal = value;
        }
    }

    public Actor ActorCache
    {
        get
        {
            return this.actorCache;
        }
        set
        {
            this.actorCache = value;
        }
    }

    public AttackedDealState AtkDealState
    {
        get
        {
            return this.atkDealState;
        }
        set
        {
            this.atkDealState = value;
        }
    }

    ~AttackedDealProcessorBase()
    {
        this.actorCache = null;
    }

    /// <summary>
    /// Called on state entry. Restoring dealflyTime gives ProcessKnockFly a fresh one-second budget
    /// for each entry.
    /// </summary>
    public virtual void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        this.SyncGroundHeight = true;
        this.dealflyTime = 1f;
    }

    public virtual void DoAction(AnimatorState _state)
    {
    }

    /// <summary>
    /// Zeroing the velocities trips the early-outs in ProcessKnockFly and ProcessKnockBack, so all
    /// motion stops until a new hit assigns them.
    /// </summary>
    public virtual void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        this.knockFlyVelocity = 0f;
        this.knockJuggleFlyVelocity = 0f;
        this.knockBackVelocity = 0f;
    }

    public virtual void DoHurtPresentation(AttackInfo _attackInfo)
    {
    }

    protected bool IsGround()
    {
        return this.actorCache.IsGround();
    }

    /// <summary>
    /// Moves the actor one frame along konckFlyDir at knockFlyVelocity, scaled by the curve value
    /// at the current animation progress. Example: velocity 8, curve value 0.5 and a 0.02 s frame
    /// move it 0.08 units.
    /// </summary>
    protected void ProcessKnockFly()
    {
        if (this.dealflyTime < 0.0001f)
        {
            return;
        }
        // The budget is spent before the velocity, animation and curve checks. It therefore runs
        // out after about one second of frames even when nothing moves.
        this.dealflyTime -= Time.deltaTime;
        if (this.knockFlyVelocity < 0.0001f)
        {
            return;
        }
        AnimatorStateInfo animatorStateInfo = this.ActorCache.AnimatorStateInfo_BaseLayer;
        // Once the clip has played through, the fly stops.
        if (animatorStateInfo.normalizedTime >= 1f)
        {
            return;
        }
        if (this.knockFlySpeedCurve.data == null)
        {
            return;
        }
        float d = this.knockFlySpeedCurve.Step(Mathf.Clamp01(this.ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime));
        float d2 = this.knockFlyVelocity * d;
        float d3 = d2 * Time.deltaTime;
        Vector3 dest = this.ActorCache.Position + this.konckFlyDir.normalized * d3;
        // Living actors move through MoveToDest, while a dead body's transform is placed directly.
        if (!this.ActorCache.ActorData.IsDead())
        {
            this.ActorCache.MoveToDest(dest, false);
        }
        else
        {
            this.ActorCache.transform.position = dest;
        }
    }

    /// <summary>
    /// Curve-free variant that moves _speed units per second along the normalized direction. It
    /// uses the same living and dead split as ProcessKnockFly.
    /// </summary>
    protected void ProcessKnockFly_2(float _speed, Vector3 _knockflykDir)
    {
        float d = _speed * Time.deltaTime;
        Vector3 dest = this.ActorCache.Position + _knockflykDir.normalized * d;
        if (!this.ActorCache.ActorData.IsDead())
        {
            this.ActorCache.MoveToDest(dest, false);
        }
        else
        {
            this.ActorCache.transform.position = dest;
        }
    }

    /// <summary>
    /// Prepares a curve-based death fly away from the hit source and decides whether the body will
    /// drop off the ground.
    /// </summary>
    protected void DeadFly(AttackInfo _attackInfo)
    {
        this.m_UseDeadFly2 = false;
        if (_attackInfo.hitData != null)
        {
            this.knockFlyVelocity = _attackInfo.hitData.KnockDeadFlySpeed;
        }
        else
        {
            this.knockFlyVelocity = 1f;
        }
        Vector3 position = this.ActorCache.Position;
        // The origin is the caster's position at hit time when a caster exists, otherwise the hit
        // position. The y value is ignored so the push stays horizontal.
        Vector3 a = (!(_attackInfo.casterActor != null)) ? _attackInfo.hitPos : _attackInfo.hitCasterPosition;
        this.konckFlyDir = new Vector3(position.x - a.x, 0f, position.z - a.z).normalized;
        // The body turns to face the attacker while flying away from it.
        this.ActorCache.FaceDirectionImmediately(-this.konckFlyDir);
        // Predicted landing point: fly speed times KonckDeadFlyTime along the direction. For
        // example, speed 5 and time 0.6 give a point 3 units away.
        Vector3 a2 = this.ActorCache.Position + this.konckFlyDir * this.knockFlyVelocity * this.ActorCache.KonckDeadFlyTime;
        DungeonStage currentDungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        // If that point lies in the stage's free-fall area, free fall is enabled and the drop
        // velocity is cleared so ProcessKnockDeadFly seeds it. Otherwise the actor's fly curve is
        // started.
        if (currentDungeonStage.FreeFallInfo != null && currentDungeonStage.FreeFallInfo.IsInFreeFallArea(a2))
        {
            this.lastKnockDeadDropSpeed = Vector3.zero;
            this.ActorCache.EnableFreeFallFromGround(true);
        }
        else
        {
            this.ActorCache.DisableFreeFallFromGround();
            if (this.ActorCache.KnockFlySpeedCurve != null)
            {
                this.knockFlySpeedCurve.data = this.ActorCache.KnockFlySpeedCurve;
                this.knockFlySpeedCurve.Start(true, 1f);
            }
        }
    }

    /// <summary>
    /// Distance-based death fly with a constant speed and no curve. The free-fall test uses
    /// new_space_distance as the predicted travel.
    /// </summary>
    protected void DeadFly_2(AttackInfo _attackInfo)
    {
        this.m_UseDeadFly2 = true;
        if (_attackInfo.hitData != null)
        {
            // The speed covers new_space_distance, divided by the actor's mass, over
            // new_space_duration seconds. For example, distance 6, mass 1.5 and duration 2 give 2
            // units per second.
            this.knockFlyVelocity = _attackInfo.hitData.new_space_distance / this.ActorCache.ActorMass / _attackInfo.hitData.new_space_duration;
        }
        else
        {
            this.knockFlyVelocity = 1f;
        }
        Vector3 position = this.ActorCache.Position;
        Vector3 a = (!(_attackInfo.casterActor != null)) ? _attackInfo.hitPos : _attackInfo.hitCasterPosition;
        this.konckFlyDir = new Vector3(position.x - a.x, 0f, position.z - a.z).normalized;
        this.ActorCache.FaceDirectionImmediately(-this.konckFlyDir);
        Vector3 a2 = this.ActorCache.Position + this.konckFlyDir * _attackInfo.hitData.new_space_distance;
        DungeonStage currentDungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (currentDungeonStage.FreeFallInfo != null && currentDungeonStage.FreeFallInfo.IsInFreeFallArea(a2))
        {
            this.lastKnockDeadDropSpeed = Vector3.zero;
            this.ActorCache.EnableFreeFallFromGround(true);
        }
        else
        {
            this.ActorCache.DisableFreeFallFromGround();
        }
    }

    /// <summary>
    /// Per-frame driver for the death fly. It runs the variant chosen by m_UseDeadFly2, leaves
    /// bosses in place, and slides the body with ProcessKnockFly while free fall from ground is
    /// off.
    /// </summary>
    protected void ProcessKnockDeadFly()
    {
        if (this.m_UseDeadFly2)
        {
            this.ProcessKnockDeadFly_2();
            return;
        }
        if (this.ActorCache.ActorType == EActorType.Boss)
        {
            return;
        }
        if (!this.ActorCache.IsFreeFallFromGround)
        {
            this.ProcessKnockFly();
            return;
        }
        // On the first free-fall frame the velocity is seeded from the fly direction and speed
        // plus the actor's base dead-fly speed, then scaled by KonckFlyStrength.
        if (this.lastKnockDeadDropSpeed == Vector3.zero)
        {
            this.lastKnockDeadDropSpeed = this.konckFlyDir * this.knockFlyVelocity + this.ActorCache.KonckDeadFlyBaseSpeed;
            this.lastKnockDeadDropSpeed *= this.ActorCache.KonckFlyStrength;
        }
        float deltaTime = Time.deltaTime;
        // The drag divisor is the actor's mass: MassFator_f in ten-thousandths, or 1 when the table
        // leaves it 0.
        float mass = this.ActorCache.ActorMass;
        // Gravity step: KnockDeadDropStrength is taken off the vertical speed each second.
        Vector3 vector = this.lastKnockDeadDropSpeed - new Vector3(0f, this.ActorCache.KnockDeadDropStrength, 0f) * deltaTime;
        // Each component is squared with its sign kept, so the drag below always opposes motion: 2
        // gives 4 and -2 gives -4.
        float d = vector.x * vector.x * ((vector.x <= 0f) ? -1f : 1f);
        float d2 = vector.y * vector.y * ((vector.y <= 0f) ? -1f : 1f);
        float d3 = vector.z * vector.z * ((vector.z <= 0f) ? -1f : 1f);
        // Quadratic drag, scaled by KnockDeadDropFactor and divided by mass. With factor 0.5, mass
        // 1 and a 0.02 s frame, a speed of 2 loses 4 × 0.5 × 0.02 = 0.04 and becomes 1.96.
        vector -= new Vector3(d, d2, d3) * this.ActorCache.KnockDeadDropFactor / mass * deltaTime;
        this.ActorCache.Position += vector * deltaTime;
        // Below y = -50, free fall from ground is turned off.
        if (this.ActorCache.Position.y < -50f)
        {
            this.ActorCache.DisableFreeFallFromGround();
            this.lastKnockDeadDropSpeed = Vector3.zero;
        }
        // The new velocity is stored as the starting point for the next frame.
        this.lastKnockDeadDropSpeed = vector;
    }

    /// <summary>
    /// Same integrator as ProcessKnockDeadFly. Before free fall, though, it moves at the constant
    /// knockFlyVelocity through ProcessKnockFly_2 instead of following the curve.
    /// </summary>
    protected void ProcessKnockDeadFly_2()
    {
        if (this.ActorCache.ActorType == EActorType.Boss)
        {
            return;
        }
        if (!this.ActorCache.IsFreeFallFromGround)
        {
            this.ProcessKnockFly_2(this.knockFlyVelocity, this.konckFlyDir);
            return;
        }
        if (this.lastKnockDeadDropSpeed == Vector3.zero)
        {
            this.lastKnockDeadDropSpeed = this.konckFlyDir * this.knockFlyVelocity + this.ActorCache.KonckDeadFlyBaseSpeed;
            this.lastKnockDeadDropSpeed *= this.ActorCache.KonckFlyStrength;
        }
        float deltaTime = Time.deltaTime;
        float mass = this.ActorCache.ActorMass;
        Vector3 vector = this.lastKnockDeadDropSpeed - new Vector3(0f, this.ActorCache.KnockDeadDropStrength, 0f) * deltaTime;
        float d = vector.x * vector.x * ((vector.x <= 0f) ? -1f : 1f);
        float d2 = vector.y * vector.y * ((vector.y <= 0f) ? -1f : 1f);
        float d3 = vector.z * vector.z * ((vector.z <= 0f) ? -1f : 1f);
        vector -= new Vector3(d, d2, d3) * this.ActorCache.KnockDeadDropFactor / mass * deltaTime;
        this.ActorCache.Position += vector * deltaTime;
        if (this.ActorCache.Position.y < -50f)
        {
            this.ActorCache.DisableFreeFallFromGround();
            this.lastKnockDeadDropSpeed = Vector3.zero;
        }
        this.lastKnockDeadDropSpeed = vector;
    }

    /// <summary>
    /// Moves the actor one frame of a knock-back whose speed follows knockBackSpeedCurve, with
    /// _duration seconds elapsed out of _knockBackDuration. The duration check keeps the progress
    /// division away from zero.
    /// </summary>
    protected void ProcessKnockBack(float _duration, float _knockBackDuration, Vector3 _knockBackDir)
    {
        if (this.actorCache.IsIdle)
        {
            return;
        }
        if (this.knockBackVelocity < 0.0001f)
        {
            return;
        }
        if (_knockBackDuration < 0.0001f)
        {
            return;
        }
        float speedFactor = 1f;
        // Example: 0.1 s into a 0.4 s knock-back, the curve is sampled at 0.25. With velocity 10,
        // factor 0.8 and a 0.02 s frame, the step is 0.16 units.
        speedFactor = this.knockBackSpeedCurve.Step(_duration / _knockBackDuration);
        // A NaN factor logs an error and skips the frame.
        if (float.IsNaN(speedFactor))
        {
            CatDebugger.LogError("击退速度系数未定义！");
            return;
        }
        speedFactor = Mathf.Clamp01(speedFactor);
        float speed = this.knockBackVelocity * speedFactor;
        if (speed < 0.0001f || float.IsNaN(speed))
        {
            return;
        }
        Vector3 vector = _knockBackDir.normalized * speed * Time.deltaTime;
        Vector3 dest = this.ActorCache.Position + vector;
        // The destination is checked before moving, and a blocked step is dropped rather than
        // shortened.
        if (!this.ActorCache.IsActorCanMove(dest))
        {
            return;
        }
        // Only the controller path loses the vertical part. dest was computed before this line, so
        // the direct-set path keeps it.
        vector.y = 0f;
        // CharacterController.Move is used only for a living actor with an enabled controller
        // outside online gameplay; otherwise the position is set directly.
        if (this.ActorCache.Controller != null && this.ActorCache.Controller.enabled && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online && !this.ActorCache.ActorData.IsDead())
        {
            this.ActorCache.Controller.Move(vector);
        }
        else
        {
            this.ActorCache.Position = dest;
        }
    }

    /// <summary>
    /// Constant-speed knock-back used by evolve hits. It has no curve and no velocity or duration
    /// guards, but follows the same move rules as ProcessKnockBack.
    /// </summary>
    protected void ProcessKnockBack_2(float _speed, Vector3 _knockBackDir)
    {
        if (this.actorCache.IsIdle)
        {
            return;
        }
        Vector3 vector = _knockBackDir.normalized * _speed * Time.deltaTime;
        Vector3 dest = this.ActorCache.Position + vector;
        if (!this.ActorCache.IsActorCanMove(dest))
        {
            return;
        }
        vector.y = 0f;
        if (this.ActorCache.Controller != null && this.ActorCache.Controller.enabled && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online && !this.ActorCache.ActorData.IsDead())
        {
            this.ActorCache.Controller.Move(vector);
        }
        else
        {
            this.ActorCache.Position = dest;
        }
    }

    /// <summary>
    /// AttackedDealState.Enter reads this right after DoEnter and copies it onto the animator
    /// state. A subclass must therefore set it inside DoEnter for it to apply on entry.
    /// </summary>
    public bool SyncGroundHeight
    {
        get
        {
            return this.syncGroundHeight;
        }
        protected set
        {
            this.syncGroundHeight = value;
        }
    }

    /// <summary>
    /// Returns a CharacterController on a placeholder kept in AttackedDeal.placeholderGO, creating
    /// it once and reusing it afterwards. A new controller is 2 units tall with its center 1 unit
    /// up, so it spans from the object's origin to 2 units above, and takes the actor's radius and
    /// layer. The placeholder is unparented before return.
    /// </summary>
    protected CharacterController SpawnPlaceHolder()
    {
        CharacterController characterController = null;
        GameObject placeholderGo;
        if (this.ActorCache.AttackedDeal.placeholderGO == null)
        {
            placeholderGo = new GameObject();
            this.ActorCache.AttackedDeal.placeholderGO = placeholderGo;
            placeholderGo.name = this.ActorCache.name + "_Placeholder";
            placeholderGo.layer = this.ActorCache.ActorLayer;
            characterController = UGUITool.AddMissingComponent<CharacterController>(placeholderGo);
            characterController.height = 2f;
            characterController.radius = this.ActorCache.GetRadius();
            characterController.center = new Vector3(0f, 1f, 0f);
        }
        else
        {
            placeholderGo = this.ActorCache.AttackedDeal.placeholderGO;
            characterController = placeholderGo.GetComponent<CharacterController>();
        }
        characterController.transform.SetParent(null);
        return characterController;
    }

    /// <summary>
    /// Counterpart of SpawnPlaceHolder: parents the placeholder back under the actor and
    /// deactivates it. placeholderGO must already exist.
    /// </summary>
    protected void ReturnPlaceHolder()
    {
        this.ActorCache.AttackedDeal.placeholderGO.transform.SetParent(this.ActorCache.transform);
        this.ActorCache.AttackedDeal.placeholderGO.SetActive(false);
    }
}
