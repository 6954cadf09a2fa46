/*
 * Combines an Animator, a CharacterController and a BaseActionController into an actor. The actor
 * is driven by writing an integer action id to the "BaseLayerAction" Animator parameter, and it
 * moves either toward a destination point or along a direction. OnInit gathers the components,
 * makes sure an action controller exists, then calls the virtual InitAnimatorConroller for
 * subclass hashes; OnStart seeds DestDir and DestPos from the transform. Each OnUpdate first eases
 * speed down after a speed cut, then turns toward DestDir through the virtual OnUpdateRotate.
 * Every move passes through DoMove, which rejects targets outside the pathfinding polygons. In
 * Online gameplay MoveSpeed is pinned to RunSpeed and the parameterless ProcessMove does nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PF;

public class BaseActionObj : BaseGameObject, ICoroutineDisposable
{
    #region AnimatorState's Tag BaseLayer that named 'Move'
    public const string AnimationStateTag_Move = "Move";
    #endregion

	// --- The action state's name
  	public static int IdleState =  0;
    public static int RunState =   IdleState+1;
	private static string idleStateName = "Idle_0";
	public string Idle_StateName
	{
		get
		{
			return idleStateName;
		}
	}
	private static string run2StopStateName = "RunStop_1";
	public string Run2Stop_StateName
	{
		get
        {
            return run2StopStateName;
		}
	}


	private static string run1State = "Run_1";
    private static string runState = "Run";
    public string Run_StateName
    {
        get
        {
            // Mob instances use "Run_1" and every other actor uses "Run".
            return this is Mob ? run1State : runState;
        }
    }

    private static string batteryStateName = "Base Layer.RageSkill.Skill_1_M";
    public string Battery_StateName
    {
        get
        {
            return batteryStateName;

        }
    }

    /// <summary>
    /// AnimationEnd sets this to true, and nothing in this class resets it to false.
    /// </summary>
    private bool isTrrigerAnimationEnd;
    /// <summary>
    /// Trriger Side Animation's EndEvent(Base on the Animation).
    /// </summary>
    public bool IsTrrigerAnimationEnd
    {
        get
        {
            return isTrrigerAnimationEnd;
        }
        set
        {
            isTrrigerAnimationEnd = value;
        }
    }

    [NonSerialized]
    public System.Action<int> OnAnimationState ;
    /// <summary>
    /// 物体在接触到的时候的重物的高度值,用于控制重力脱落
    /// </summary>
    protected float groundHeight = 0f;
    /// <summary>
    /// Getter Setter for ground height value of this object
    /// </summary>
    public float GroundHeight
    {
        get
        {
            return groundHeight;
        }

        set
        {
            groundHeight = value;
        }
    }

    //是否设置过Ground值
    protected bool groundHeightValidate = false;
    public bool GroundHeightValidate
    {
        get
        {
            return groundHeightValidate;
        }
    }
    /// <summary>
    /// Dead后的状态是否是Onground状态。对象会以这个高度求得，体在死后是否才利于显示在地下
    /// </summary>
    [NonSerialized]
    public bool DeadGroundHeight = false;
    [NonSerialized]
    public bool IsOnSky = false;
    /// <summary>
    /// at Ground and have no BRS animation
    /// </summary>
    [NonSerialized]
    public bool IsFreeFallFromGround = false;

    /// <summary>
    /// Animator for animation change
    /// </summary>
    protected Animator animator;
    /// <summary>
    /// Action Controller of Action Object
    /// </summary>
    protected BaseActionController actionController;

    public ActionCallBack<int, AnimatorStateInfo, AnimatorStateInfo> OnAnimationStateChange = new ActionCallBack<int, AnimatorStateInfo, AnimatorStateInfo>();
    public ActionCallBack<int, AnimatorStateInfo> OnAnimationTransitionBegin = new ActionCallBack<int, AnimatorStateInfo>();
    public ActionCallBack<int, AnimatorStateInfo> OnAnimationBegin = new ActionCallBack<int, AnimatorStateInfo>();
    public ActionCallBack<int, AnimatorStateInfo> OnAnimationEnd = new ActionCallBack<int, AnimatorStateInfo>();

    /// <summary>
    /// Holds a normalized direction when written through DestDir. OnInit assigns it directly, which
    /// leaves actorRotating untouched.
    /// </summary>
    private Vector3 destDir = Vector3.zero;
    /// <summary>
    /// the speed of moving
    /// </summary>
    public float MoveSpeed
    {
        // In Online gameplay both the getter and the setter force RunSpeed, so setting 3 online
        // still stores 7 with the default runSpeed.
        get
        {
            if (DungeonMgr.Instance.CurrentGameplayType == GameplayType.Online)
            {
                return RunSpeed;
            }
            return moveSpeed;
        }
        set
        {
            if (DungeonMgr.Instance.CurrentGameplayType == GameplayType.Online)
            {
                value = RunSpeed;
            }
            moveSpeed = value;
        }
    }
    protected float runSpeed = 7f;
    public float RunSpeed
    {
        get
        {
            return runSpeed;
        }
    }

    protected float walkSpeed = 2.8f;
    public float WalkSpeed
    {
        get
        {
            return walkSpeed;
        }
    }

    protected float flySpeed = 30f;
    public float FlySpeed
    {
        get { return flySpeed; }
    }

    protected float moveSpeed;
    /// <summary>
    /// Compared with NextBaseLayerAction in AnimationEnd. It starts at -1, which equals none of the
    /// action ids defined here.
    /// </summary>
    [NonSerialized]
    public int currentAction = -1;
	/// <summary>
	/// With the default 0.1, the parameterless ProcessMove skips movement while MoveSpeed is below
	/// this.
	/// </summary>
	[NonSerialized]
	public float MoveMinSpeed = 0.1f;
	/// <summary>
	/// This and the next two fields drive UpdateSpeedCut: two thresholds on NormalizeSpeed and the
	/// per-second rate of the Lerp step.
	/// </summary>
	[NonSerialized]
	public float WalkMaxSpeedFactor = 0.4f;
	[NonSerialized]
	public float ImmediatelyToRunSpeedFactor = 0.9f;
    [NonSerialized]
    public float MoveAcceleratedVelocity = 30;
    protected float expectMoveSpeed = 0;
    /// <summary>
    /// UpdateSpeedCut acts only while this is true, and clears it once NormalizeSpeed is at or
    /// below 0.4 or above 0.9.
    /// </summary>
    protected bool speedCut = false;
    /// <summary>
    /// Reads and writes the Animator's "NormalizeSpeed" float, so it needs the Animator found in
    /// OnInit.
    /// </summary>
    public float NormalizeSpeed {
        get {
            return Animator.GetFloat(norlizeSpeedName);
        }
        set {
            Animator.SetFloat(norlizeSpeedName, value);
        }
    }

    protected float chargeDuration = 0.2f;
    public float ChargeDuration
    {
        get { return chargeDuration; }
    }

    protected virtual bool SyncGroundHeight
    {
        get { return false; }
    }

    public bool IsKnockJuggle
    {
        // These three checks read the current base-layer state, which during a transition is still
        // the source state.
        get { return AnimatorStateInfo_BaseLayer.IsTag(knockJuggleTag); }
    }

    public bool IsKnockFly
    {
        get { return AnimatorStateInfo_BaseLayer.IsTag(knockFlyTag); }
    }

    public bool IsBlackHole
    {
        get { return AnimatorStateInfo_BaseLayer.IsTag(BlackHoleTag); }
    }

    public virtual bool IsGround()
    {
        return true;
    }

    protected virtual void InitAnimatorConroller()
    {
    }

    protected AnimatorStateInfo lastStateInfo;

    public Animator Animator
    {
        get
        {
            return animator;
        }
    }

    public AnimatorStateInfo AnimatorStateInfo_BaseLayer
    {
        get
        {
            // Queried fresh on every access, so each call returns a new snapshot rather than a
            // cached value.
            return animator.GetCurrentAnimatorStateInfo(BaseLayerIndex);
        }
    }

    public AnimatorTransitionInfo AnimatorTransitionInfo_BaseLayer
    {
        get
        {
            return animator.GetAnimatorTransitionInfo(BaseLayerIndex);
        }
    }

    #region Animation's Index for quick accessing.
    public const int BaseLayerIndex = 0;
    /// <summary>
    /// Static hashes are computed once for the type and shared by every instance.
    /// </summary>
    protected static int nextActionParamterHash_BaseLayer = Animator.StringToHash("BaseLayerAction");
    // --- Animator parameter hash.
    public static int idleStateHash = Animator.StringToHash("Base Layer.Idle_0");
    public static int showStateHash = Animator.StringToHash("Base Layer.Show_5");
    protected static int baseLayer_IdleToRun_Hash = Animator.StringToHash("Base Layer.Idle_0 -> Base Layer.Run_1");
    protected static int baseLayer_RunToIdle_Hash = Animator.StringToHash("Base Layer.Run_1 -> Base Layer.Idle_0");
    protected static int baseLayer_AnyStateToRun_Hash = Animator.StringToHash("AnyState -> Move.Run");
    protected static int Combo_1002_Hash = Animator.StringToHash("Combo.Combo_1002");
    protected static int Combo_1003_Hash = Animator.StringToHash("Combo.Combo_1003");
    protected static int Combo_1004_Hash = Animator.StringToHash("Combo.Combo_1004");
    #endregion

    public int NextBaseLayerAction
    {
        // This is the requested action, not the playing state; the Animator's transitions read it
        // to choose the next state.
        get
        {
            return animator.GetInteger(nextActionParamterHash_BaseLayer);
        }
        set
        {
            animator.SetInteger(nextActionParamterHash_BaseLayer, value);
        }
    }

    // --- Get the action normaliez time by action id, if action id not current action, will return 0.0f.
    public float GetActionNormalizeTime(int _actionId)
    {
        // The check is against the requested action, so a state still finishing its transition can
        // report another action's time. For a looping state the integer part counts loops, so the
        // third pass at 40% returns 2.4.
        if (NextBaseLayerAction == _actionId)
        {
            return AnimatorStateInfo_BaseLayer.normalizedTime;
        }
        return 0.0f;
    }

    /// <summary>
    /// this action length(have compute normalizespeed)
    /// </summary>
    /// <param name="_actionId"></param>
    /// <returns></returns>
    public float GetActionLengthTime(int _actionId)
    {
        // Returns 0 when a different action is requested, so a result of 0 also means "not the
        // current action".
        if (NextBaseLayerAction == _actionId)
        {
            return AnimatorStateInfo_BaseLayer.length;
        }
        return 0.0f;
    }


    /// <summary>
    /// The id always matches itself, so this returns the current base-layer normalizedTime.
    /// </summary>
    public float GetCurActionNormalizeTime()
    {
        return GetActionNormalizeTime(NextBaseLayerAction);
    }

    // --- Get Action Controller
    public BaseActionController ActionController
    {
        get
        {
            return actionController;
        }
    }

    #region Animation's parameter's name
    private static string norlizeSpeedName = "NormalizeSpeed";
    #endregion

    #region Animation's tag's name
    private static string knockJuggleTag = "KnockJuggle";
    #endregion

    private static string knockFlyTag = "knockFly";

    private static string BlackHoleTag = "BlackHole";

    public Vector3 DestDir
    {
        get
        {
            return destDir;
        }
        set
        {
            // An exactly equal forward direction is stored and cancels rotation;
            // any other direction, however close, starts a rotation.
            Vector3 normalized = value.normalized;
            if (transform.forward == normalized)
            {
                destDir = normalized;
                actorRotating = false;
                return;
            }

            // A zero vector stored here leaves actorRotating true, but UpdateRotate returns before
            // turning whenever the flattened direction is zero.
            destDir = normalized;
            actorRotating = true;
        }
    }

    /// <summary>
    /// actor's destnation position
    /// </summary>
    Vector3 destination;
    public Vector3 DestPos
    {
        get
        {
            return destination;
        }
        set
        {
            destination = value;
        }
    }

    /// <summary>
    /// this actor is set 'destination'(move to the destination)
    /// </summary>
    bool isSetDesternation = false;
    public bool IsSetDesternation
    {
        get
        {
            return isSetDesternation;
        }
        set
        {
            isSetDesternation = value;
        }
    }

    /// <summary>
    /// Index of the pathfinder node whose polygon last contained a tested point, or -1; InPolygon
    /// tries this node before a full search.
    /// </summary>
    private int lastPolygonIndex = -1;

    public virtual void ResetMoveState()
    {
        // Leaves destination mode and pins both targets to the current transform. DestDir then
        // equals forward exactly, so rotation stops, and later ProcessMove calls go along forward
        // instead of toward an old target.
        IsSetDesternation = false;
        DestPos = transform.position;
        DestDir = transform.forward;
    }

    protected override void OnStart()
    {
        base.OnStart();

        // DestDir is assigned exactly forward here, so the setter leaves actorRotating false.
        DestDir = transform.forward;
        DestPos = transform.position;
    } 

    #region action command

    /// <summary>
    /// List of Action cmd , Cache it before controller initialize then add them to controller's list.
    /// </summary>
    protected List<ActionCmd> presetActionCmdList = new List<ActionCmd>();     

    public virtual bool PushAct(ActionCmd _cmd)
    {
        if (actionController == null)
        {
            return false;
        }

        // Returns false when no controller exists; otherwise the controller decides whether the
        // command is accepted.
        return actionController.PushCommand(_cmd);
       
    }

    /// <summary>
    /// Update this action object.
    /// </summary>
    public void RefreshAct()
    {
        if (actionController != null)
        {
            actionController.Update();
        }
    }

    public void AddPresetActionCmd(ActionCmd _cmd)
    {
        presetActionCmdList.Add(_cmd);
    }

    public List<ActionCmd> GetPresetActionCmdList()
    {
        return presetActionCmdList;
    }

    public void ClearPresetActionCmdList()
    {
        presetActionCmdList.Clear();
    }
    #endregion

    #region special skill data
    public struct RotationSkill
    {
        //攻击方向
        public Vector3 direction;
        //攻击速度
        public float speed;
        //最后一次转身的时间
        public DateTime lastRotTime;
    }
    #endregion


	#region base action
    /// <summary>
    /// Stand still.
    /// </summary>
    /// <returns></returns>
    public virtual bool Stand()
    {
        // Targets are reset before Idle is requested, so a stale destination or turn does not
        // survive into the idle state.
        ResetMoveState();

        NextBaseLayerAction = IdleState;
        return true;
    }

    /// <summary>
    /// Run.
    /// </summary>
    /// <returns></returns>
    public virtual bool Run()
    {
        // Clears destination mode so ProcessMove follows DestDir.
        IsSetDesternation = false;
        
        NextBaseLayerAction = RunState;
        return true;
    }

    /// <summary>
    /// Run to the destination.
    /// </summary>
    /// <param name="_dstPos"></param>
    /// <returns></returns>
    public virtual bool Run(Vector3 _dstPos,float _speed = 0f)
    {
        IsSetDesternation = true;
        DestPos = _dstPos;
        // A speed of 0 or less keeps the current MoveSpeed. Run(p, 5) stores 5 offline, but online
        // the setter stores RunSpeed instead.
        MoveSpeed = _speed <= 0 ? MoveSpeed : _speed;
        NextBaseLayerAction = RunState;
        return true;
    }

    public virtual bool Play(string animatorStateName, int baseLayerAction = 0)
    {
        // The parameter is written first, IdleState by default, and then the named state starts
        // from time 0 on the base layer without waiting for a transition.
        NextBaseLayerAction = baseLayerAction;
        Animator.Play(animatorStateName, BaseLayerIndex, 0);
        return true;
    }
    #endregion

    #region properties

    public bool IsMoving
    {
        get
        {
            var result = AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Move);
            return result;
        }
    }

    public bool IsIdle
    {
        get
        {
            return AnimatorStateInfo_BaseLayer.IsTag("Idle");
        }
    }
    #endregion

	/// <summary>
	/// Set by the DestDir setter; cleared by UpdateRotate within 0.01 rad of the target and by the
	/// Stop methods.
	/// </summary>
	private bool actorRotating = false;
    /// <summary>
    /// 转向角度
    /// </summary>
    protected float rotateSpeed = 0f;

    /// <summary>
    /// A zero direction or zero speed is ignored and keeps the previous target and speed; other
    /// values, including negative speeds, are stored.
    /// </summary>
    public void FaceDirectionWithSpeed(Vector3 _direction, float _speed)
    {
        if (_direction == Vector3.zero || _speed == 0)
        {
            return;
        }

        DestDir = _direction;
        rotateSpeed = _speed;
    }

    public void StopFaceDirection()
    {
        // The DestDir setter runs after the flag is cleared, so the final flag depends on whether
        // Direction equals transform.forward exactly.
        actorRotating = false;
        DestDir = Direction;
    }

    public void StopFactDirectionWithSpeed()
    {
        actorRotating = false;
        DestDir = Direction;
    }

    /// <summary>
    /// 判断转向目标是否旋转结束
    /// </summary>
    /// <returns>bool</returns>
    public bool IsRotationEnd()
    {
        // The angle is the arc cosine of the dot product, in radians, and the exact equality check
        // handles identical vectors directly. A target 10° off gives acos(cos 10°) ≈ 0.175, which
        // is under 0.25 (about 14.3°), so the turn counts as finished.
        if (DestDir == transform.forward || Mathf.Acos(Vector3.Dot(DestDir, transform.forward)) < 0.25f)
        {
            return true;
        }
        return false;
    }

    public bool IsArrivePosition(Vector3 _dstPos, float _distance = 0.25f)
    {
        // Only horizontal distance counts, and squared lengths avoid a square root. An offset of
        // (0.2, 5, 0.1) drops y and gives 0.05 ≤ 0.0625, so the actor has arrived.
        Vector3 motion = _dstPos - transform.position;
        motion.y = 0;
        if (motion.sqrMagnitude > _distance * _distance)
        {
            return false;
        }
        return true;
    }

    public bool IsArrivePosition(float _distance = 0.25f)
    {
        return IsArrivePosition(DestPos, _distance);
    }

    public bool InPolygon(Vector3 _pos)
    {
        // The test is 2D on x and z. The cached polygon is tried first, with its index
        // bounds-checked against the current node list. On a miss, a full search updates the
        // cache. Without a PathFinder instance the cache is reset and the result is false.
        bool result = false;
        if (PF.PathFinder.Instance != null)
        {
			PF.Vector v = new PF.Vector(_pos.x,_pos.z);
            if (lastPolygonIndex != -1 && lastPolygonIndex < PF.PathFinder.Instance._nodes.Count)
            {
                result = PF.PathFinder.Instance._nodes[lastPolygonIndex]._polygon.IncludePoint(v);
            }

            if (!result)
            {
                lastPolygonIndex = PF.MovingObject.GetPointInPolygonIndex(_pos);
                if (lastPolygonIndex != -1)
                {
                    result = true;
                }
            }

        }
        else
        {
            lastPolygonIndex = -1;
        }

        return lastPolygonIndex == -1 ? false : result;
    }

    public virtual bool IsActorCanMove(Vector3 _dstPos)
    {
        //闪现技能
        if (TeamSkillManager.Instance != null && TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            return true;
        }
        //点是否在导航网络内
        if (!InPolygon(_dstPos))
        {
            return false;
        }
		return true;
    }

	/// <summary>
	/// Used by the actiongroup to move
	/// </summary>
	/// <param name="_motion">The relative position to add into current position.</param>
	/// <returns></returns>
	protected virtual bool DoMove(Vector3 _motion, bool _force = false)
	{
		// Only the end point is validated, not the path to it. Forced moves and Online gameplay
		// set Position directly; otherwise the CharacterController found in OnInit moves, and
		// collisions can shorten that move while this still returns true.
		Vector3 pos = transform.position + _motion;
		if (!IsActorCanMove(pos))
		{
			return false;
		}
		//可以force到指定的位置，(这里不考虑碰撞墙壁)

		if (_force || DungeonMgr.Instance.CurrentGameplayType == GameplayType.Online)
		{
			Position = pos;
		}
		else
		{
			myController.Move(_motion);
		}
		return true;
	}

    /// <summary>
    /// Move by the current move speed, to the destination if one is set, otherwise along DestDir.
    /// </summary>
    public virtual void ProcessMove()
    {
        // Online gameplay skips this method entirely; offline, movement goes to DestPos in
        // destination mode, otherwise along DestDir.
        if (DungeonMgr.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return;
        }

        if (MoveSpeed >= MoveMinSpeed)
        {
            if (IsSetDesternation)
            {
                ProcessMove(DestPos, MoveSpeed);
            }
            else
            {
                ProcessMoveDir(DestDir, MoveSpeed);
            }
        }
    }

    /// <summary>
    /// Use DestDir to calculate the real motion and then move.
    /// </summary>
    /// <param name="_dstDir">The destination directory.</param>
    /// <param name="_speed">Move speed.</param>
    /// <returns></returns>
	public bool ProcessMoveDir(Vector3 _dstDir,float _speed)
	{
		// The step scales with the direction's length. A normalized DestDir at 7 units/s and dt
		// 0.02 gives 0.14 per frame.
		Vector3 motion = _dstDir * _speed * Time.deltaTime;
		return DoMove(motion);
	}


    /// <summary>
    /// Use desternation position to calculate the real motion then move to left the destnation a little.
    /// </summary>
    /// <param name="_dstPos">Destnation.</param>
    /// <param name="_speed">The speed to move.</param>
    public bool ProcessMove(Vector3 _dstPos, float _speed)
    {
		// The step length is speed × dt whatever distance remains: at 7 units/s and dt 0.02 it
		// moves 0.14 even when 0.05 remains. At the destination itself normalized yields zero, so
		// the motion is zero. Unlike MoveToDest, the vertical difference counts here.
		Vector3 motion = (_dstPos - transform.position).normalized * _speed * Time.deltaTime;
		return DoMove(motion);
    }

    /// <summary>
    /// 传送？
    /// </summary>
    /// <param name="_dstPos"></param>
    /// <param name="_force"></param>
    /// <returns></returns>
    public bool MoveToDest(Vector3 _dstPos, bool _force = false)
    {
        // Covers the whole horizontal offset in one move and keeps the current height. The target
        // still has to pass the polygon check.
        Vector3 remain = _dstPos - transform.position;
        remain.y = 0.0f;
		return DoMove(remain, _force);
    }

    void UpdateSpeedCut()
    {
        // Lerp clamps its factor to 1. With NormalizeSpeed 0.7, dt 0.02 and rate 30 the factor is
        // 0.6, giving NormalizeSpeed 0.28 and MoveSpeed 7 → 4.48; on the next frame 0.28 ≤ 0.4
        // clears the flag. A frame of 1/30 s or longer jumps fully to 0 and to WalkSpeed.
        if (speedCut)
        {
			float spped = NormalizeSpeed;
            if (spped > ImmediatelyToRunSpeedFactor)
            {
                speedCut = false;
            }
            else if (spped > WalkMaxSpeedFactor)
            {
                NormalizeSpeed = spped = Mathf.Lerp(spped, 0, UnityEngine.Time.deltaTime * MoveAcceleratedVelocity);
                MoveSpeed = Mathf.Lerp(MoveSpeed, WalkSpeed, UnityEngine.Time.deltaTime * MoveAcceleratedVelocity);
            }
            else
            {
                speedCut = false;              
            }
        }
    }

    void UpdateRotate()
    {
        // The alignment test runs before y is flattened and clears the flag, yet this frame still
        // calls OnUpdateRotate. A rotateSpeed of 0 is replaced by 15 and stored. The base
        // OnUpdateRotate is empty, so subclasses perform the turn.
        if (actorRotating)
        {
            Vector3 newDir = DestDir;
            if (Mathf.Acos(Vector3.Dot(newDir, transform.forward)) < 0.01f)
            {
                actorRotating = false;
            }
            newDir.y = 0;
            if(newDir == Vector3.zero)
            {
                return;
            }

            Quaternion quaternion = Quaternion.LookRotation(newDir);
            rotateSpeed = rotateSpeed != 0 ? rotateSpeed : 15;
            OnUpdateRotate(quaternion, rotateSpeed);
        }
    }

    /// <summary>
    /// 转向
    /// </summary>
    /// <param name="lookRotate"></param>
    /// <param name="rotateSpeed"></param>
    /// <returns></returns>
    protected virtual void OnUpdateRotate(Quaternion lookRotate, float rotateSpeed)
    {
    }

    /// <summary>
    /// Speed easing runs before rotation each frame. Position is not advanced here, so ProcessMove
    /// has to be called separately.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        // --- update speed.
        UpdateSpeedCut();
        // --- update rotate.
        UpdateRotate();		
    }

    protected override void OnInit()
    {
        // Components are gathered before InitAnimatorConroller so subclass overrides can use
        // animator. A null controller is only logged, and later calls guard against it.
        base.OnInit();
        // --- Get the Animator.
        animator = GetComponent<Animator>();
		myController = GetComponent<CharacterController>();
        // --- Get the Action Group.
        actionController = UGUITool.AddMissingComponent<BaseActionController>(this);
        if (actionController == null)
        {
            CatDebugger.LogError("Actor has not Action Controller Component!!");
        }
        // --- Init the Animator's parameter like hash index.
        InitAnimatorConroller();

        IsDestoryed = false;
        destDir = transform.forward;

    }

    protected virtual void AnimationStateChange(int _layer, AnimatorStateInfo _oldStateInfo, AnimatorStateInfo _newStateInfo)
    {
        // The Count check skips the call when nothing is registered; AnimationBegin and
        // AnimationEnd use the same pattern.
        if (OnAnimationStateChange.Count > 0)
        {
            OnAnimationStateChange.Call(_layer, _oldStateInfo, _newStateInfo);
        }
    }

    [System.Obsolete]
    protected virtual void AnimationTransitionBegin(int _layer, AnimatorStateInfo _stateInfo)
    {
        if (OnAnimationTransitionBegin.Count > 0)
        {
            OnAnimationTransitionBegin.Call(_layer, _stateInfo);
        }
    }

    protected virtual void AnimationBegin(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        // Only the entered state is forwarded; the exit info is dropped.
        if (OnAnimationBegin.Count > 0)
        {
            OnAnimationBegin.Call(_layer, _enterStateInfo);
        }
    }

    protected virtual void AnimationEnd(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        // When Idle is entered while the parameter still requests currentAction, the parameter is
        // reset to IdleState so it no longer asks for the finished action. Listeners then receive
        // the exit state.
        IsTrrigerAnimationEnd = true;

        if (_enterStateInfo.nameHash == idleStateHash && NextBaseLayerAction == currentAction)
        {
            NextBaseLayerAction = IdleState;
        }

        if (OnAnimationEnd.Count > 0)
        {
            OnAnimationEnd.Call(_layer, _exitStateInfo);
        }
    }

    protected virtual void OnAnimatorMove()
    {
    }

    #region Callback event
    private void OnBecameInvisible()
    {
    }

    private void OnBecameVisible()
    {
    }
    #endregion 
    #region Stop coroutine
    public void CoroutineDispose(string methodName)
    {
        
    }
    public void CoroutineDispose(Coroutine coroutine)
    {

    }
    public void AllCoroutineDispose()
    {
        
    }
    #endregion

    /// <summary>
    /// These explicit interface members forward to MonoBehaviour's own coroutine methods, so code
    /// holding the interface starts and stops coroutines on this component.
    /// </summary>
    Coroutine ICoroutineDisposable.StartCoroutine(IEnumerator routine)
    {
        return base.StartCoroutine(routine);
    }

    Coroutine ICoroutineDisposable.StartCoroutine(string methodName)
    {
        return base.StartCoroutine(methodName);
    }

    Coroutine ICoroutineDisposable.StartCoroutine(string methodName, object value)
    {
        return base.StartCoroutine(methodName, value);
    }

    Coroutine ICoroutineDisposable.StartCoroutine_Auto(IEnumerator routine)
    {
        return base.StartCoroutine_Auto(routine);
    }

    void ICoroutineDisposable.StopAllCoroutines()
    {
        base.StopAllCoroutines();
    }

    void ICoroutineDisposable.StopCoroutine(Coroutine routine)
    {
        base.StopCoroutine(routine);
    }

    void ICoroutineDisposable.StopCoroutine(IEnumerator routine)
    {
        base.StopCoroutine(routine);
    }

    void ICoroutineDisposable.StopCoroutine(string methodName)
    {
        base.StopCoroutine(methodName);
    }
    
    public override void DestroyObject()
    {
        // Override point for subclasses; ActionObj tears down the action controller before calling
        // this.
        base.DestroyObject();
    }
}
