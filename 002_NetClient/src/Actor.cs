/*
 * Drives one battle character on top of ActionObj: it turns configured skill ids into animator
 * action ids, declares the next base-layer action and plays animator states, and gates body states
 * through ActorState and an animator FSM. Assigning ActorData runs OnInitActorData, which fills
 * the two action/skill dictionaries, subscribes to the speed properties and adds skill states to
 * the FSM before starting it. OnBorn subscribes to HP so that a value at or below zero enters
 * DeadProcess and the DoDeadProcess coroutine, and OnReborn undoes what OnDead switched off so a
 * pooled object can be used again. Each frame OnUpdate and LateUpdate tick the data managers,
 * ground height, queued damage numbers and the walkable-area check. OnAnimatorMove compares
 * animator states to fire AnimationEnd and AnimationBegin and applies root motion. Split copies in
 * Splits receive the same commands, facing, movement and animation events through their
 * BodySplitController.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// ExecuteInEditMode makes Unity run this component's callbacks in the editor as well as in play
/// mode, so every lifecycle method below can also run outside a game session.
/// </summary>
[ExecuteInEditMode]
public class Actor : ActionObj, ICoroutineDisposable
{
    /// <summary>
    /// Filled in OnInit with every SkinnedMeshRenderer under this object, and emptied and set to
    /// null in OnDestroy.
    /// </summary>
    [NonSerialized]
    public SkinnedMeshRenderer[] ActorRenders;

    /// <summary>
    /// Set by AddComponects from ActorPresentInfo.mountPointParent; if it is still null, OnInit
    /// searches for a child named "MountPoint", except on objects whose name contains either of the
    /// two race prefab names it tests.
    /// </summary>
    public Transform MountPoint;

    /// <summary>
    /// Source of the current and last skill id; when it is null, GetCurrentSkillId and
    /// GetLastSkillId both return 0.
    /// </summary>
    [NonSerialized]
    public SFXEventHelper SFXEventHelperCache;

    [NonSerialized]
    public ComboTrail ComboTrailCache;

    [NonSerialized]
    public bool donotNeedEffect;

    /// <summary>
    /// Animator state tags; IsAttacking, IsCastSkill, IsComboing and AnimationBegin test the base
    /// layer state against these strings, so they must match the tags set in the animator
    /// controllers.
    /// </summary>
    public static string AnimationStateTag_AttackCombo = "Attack_Combo";
    public static string AnimationStateTag_Skill = "Skill";
    public static string AnimationStateTag_UGCSkill = "UGCSkill";
    public static string AnimationStateTag_TeamSkill = "TeamSkill";
    public static string AnimationStateTag_Invincible = "Invincible";
    public static string AnimationStateTag_Roll = "Roll";

    /// <summary>
    /// Action id bases. Normal attack i is registered as action ActorAttackIdBase + i + 1, so the
    /// first normal attack is 1001 and the third is 1003; the team skill becomes 3001, and skill
    /// index n is looked up as action 2000 + n.
    /// </summary>
    public static int ActorAttackIdBase = 1000;
    public static int ActorSkillIdBase = 2000;
    /// <summary>
    /// Assault declares action 1000, the same value as the attack base, which no normal attack uses
    /// because their ids start at 1001.
    /// </summary>
    public static int ActorAssaultState = ActorAttackIdBase;
    public static int ActorTeamSkillBase = 3000;
    public static int ActorRageSkillBase = 4000;
    /// <summary>
    /// The roll (offsetting) skill is always registered under action 4, whatever its own configured
    /// action is, so Run and Roll can test for this fixed value.
    /// </summary>
    public static int RollAction = 4;
    public static int ShowAction = 5;
    public static int VictoryAction = 6;
    public static int VertigoAction = 5000;
    /// <summary>
    /// Hit reactions are numbered from 20: stand up 20, knocked down 21, knocked flying 22, juggled
    /// 23 and knocked back 24; the juggle sub-phases are 23 * 10 + 1 = 231 and 23 * 10 + 2 = 232.
    /// </summary>
    public static int AttackedBaseAction = 20;
    public static int StandUpAction = AttackedBaseAction;
    public static int AttackedDownAction = AttackedBaseAction + 1;
    public static int AttackedFlyAction = AttackedBaseAction + 2;
    public static int AttackedJuggleAction = AttackedBaseAction + 3;
    public static int AttackedBackAction = AttackedBaseAction + 4;
    public static int AttackedJuggleDownAction = AttackedJuggleAction * 10 + 1;
    public static int AttackedJuggleGroundAction = AttackedJuggleAction * 10 + 2;
    /// <summary>
    /// Lying is action 30 and its two hurt reactions are 30 * 10 + 1 = 301 and 30 * 10 + 2 = 302.
    /// </summary>
    public static int LieAction = 30;
    public static int LieHurtAction_1 = LieAction * 10 + 1;
    public static int LieHurtAction_2 = LieAction * 10 + 2;
    public static int BlackHoleAction = 40;

    /// <summary>
    /// Animator state names used with Animator.Play; a name missing from the controller makes Play
    /// log a warning instead of switching state.
    /// </summary>
    public static string StandUp20StateName = "StandUp_20";
    public static string AttackedDownStateName = "AttackedDown_21";
    public static string AttackedFly22StateName = "AttackedFly_22";
    public static string AttackedBack24StateName = "AttackedBack_24";
    public static string Lie30StateName = "Lie_30";
    public static string LieHurt1StateName = "LieHurt_1";
    public static string LieHurt2StateName = "LieHurt_2";
    public static string BlackHole40StateName = "BlackHole_40";
    public static string VertigoStateName = "Vertigo";

    /// <summary>
    /// Animator tags tested in OnAnimatorMove and LieHurt to tell hit, knock-down, lie and move
    /// states apart.
    /// </summary>
    public static string ShowTag = "Show";
    public static string HurtTag = "Hurt";
    public static string KnockBackTag = "knockBack";
    public static string KnockDownTag = "knockDown";
    public static string DeadTag = "Dead";
    public static string KnockFlyTag = "knockFly";
    public static string KnockJuggleTag = "KnockJuggle";
    public static string Lie2StandTag = "Lie2Stand";
    public static string LieTag = "Lie";
    public static string BlackHoleTag = "BlackHole";
    public static string IdleTag = "Idle";
    public static string CombinedTag = "Combined";
    public static string MoveTag = "Move";

    /// <summary>
    /// Static, so every actor shares the value the most recently initialised actor wrote: OnInit
    /// sets it from the general config for players and to 1 for everyone else, and Run and
    /// OnAttackAction multiply the animator speed by it.
    /// </summary>
    private static float m_AnimatorSpeedFix = 1f;
    /// <summary>
    /// Shader property ids, resolved once in OnInit; 0 is the "not yet resolved" marker that OnInit
    /// checks before calling Shader.PropertyToID.
    /// </summary>
    public static int __dissolvePropertyId = 0;
    public static int baTiPropertyId = 0;

    //浮动文字行距
    public Vector3 lifeBarNameOffset = new Vector3(0, 0.35f, 0);

    public bool AllowTurnInAttaking = true;

    public Transform bindedTargetBone;

    public Renderer BodyRender;

    public Renderer WeaponRender;

    public bool showSkillEffect = true;

    /// <summary>
    /// Inverse lookups between animator action ids and skill ids, rebuilt by OnInitActorData;
    /// actionToSkillIdDict is filled with Add, so two skills sharing one action id throw while it
    /// is built.
    /// </summary>
    protected Dictionary<int, int> actionToSkillIdDict = new Dictionary<int, int>();
    protected Dictionary<int, int> skillToActionIdDict = new Dictionary<int, int>();

    #region 各种数据
    private ActorInfo actorData;

    private AttackedAnimInfo attackedAnimInfo;

    /// <summary>
    /// Square of AlertRange, kept so range tests can compare squared distances without a square
    /// root.
    /// </summary>
    protected float sqrAlertRange;
    #endregion  各种数据

    protected ComboInputState comboInput;
    /// <summary>
    /// Backing field of TargetActor; the setter refuses invincible actors and records the old value
    /// in LastTargetActor.
    /// </summary>
    private Actor targetActor;

    public Actor DeformationActor;
    public bool isDeformationActor = false;

    private BreakableAttackedDeal __target_breakable;

    public bool isCtrlByTornado = false;

    [NonSerialized]
    public bool CastingTeamSkill = false;

    private PatternType __pattern_type;

    /// <summary>
    /// Last position known to lie inside a pathfinding polygon, written by the Position setter and
    /// used by LateUpdate to pull the actor back.
    /// </summary>
    private Vector3 m_PrevValidPosition = Vector3.zero;
    /// <summary>
    /// Becomes true the first time the Position setter records a valid position and is cleared on
    /// OnEnable, so the out-of-area check in LateUpdate only runs after a valid position exists.
    /// </summary>
    private bool m_FixPositionValid = false;
    /// <summary>
    /// Seconds accumulated since the last out-of-area check; LateUpdate runs the check once it
    /// passes 0.5 and resets it to 0.
    /// </summary>
    private float m_CheckOutofMoveArea;

    private Vector3 _prev_pos;
    private Vector3 _prev_dir;

    [NonSerialized]
    public GuideArrow GuideArrow;

    [NonSerialized]
    public List<Actor> Splits = new List<Actor>();

    [NonSerialized]
    public float AlertRange;

    [NonSerialized]
    public float KonckDeadFlyTime = 0.38f;

    [NonSerialized]
    public float KonckFlyStrength = 1f;

    [NonSerialized]
    public Vector3 KonckDeadFlyBaseSpeed = new Vector3(0f, 1f, 0f);

    [NonSerialized]
    public float KnockDeadDropStrength = 40f;

    [NonSerialized]
    public float KnockDeadDropFactor = 1f;

    [NonSerialized]
    public List<int> AlertRanges;

    [NonSerialized]
    public bool UsePathFinding = false;

    [NonSerialized]
    public bool exhibition;

    /// <summary>
    /// Stored as 1 + value / 10000 by the subscriptions in OnInitActorData, so a property value of
    /// 2000 becomes 1.2; it stays 0 until the subscription first delivers a value.
    /// </summary>
    private float __movementSpeedBounus;

    private float __atkSpeedBounus;

    /// <summary>
    /// Animator speed factor for the current skill: OnAttackAction resets it to 1 and only raises
    /// it to the attack speed bonus for non-mob actors using a skill outside the special
    /// categories.
    /// </summary>
    private float __skillSpeed = 1f;

    /// <summary>
    /// Default of 0.08, replaced by Refdata.SkinWidth / 10000 when that value is non-zero.
    /// </summary>
    private float skinWidth = 0.08f;

    /// <summary>
    /// Default mass of 1, replaced by Refdata.MassFator_f / 10000 when that value is non-zero.
    /// </summary>
    private float actorMass = 1f;

    private EActorBodyState actorState = EActorBodyState.Normal;

    protected ActorPresentInfo m_ActorPresentInfo = null;

    /// <summary>
    /// Subscription created in OnBorn that calls DeadProcess when HP drops to zero or below;
    /// DeadProcess and PVPDispose dispose it.
    /// </summary>
    private IDisposable deadSubscribe;
    /// <summary>
    /// Subscription to the BodyChage property created in OnBorn; disposed in DeadProcess and
    /// PVPDispose.
    /// </summary>
    private IDisposable changeBodySubscribe;

    public bool doDeadFly;
    public float deadFlyTime;
    public float deadFlyDistance;
    public float deadFlyHeight;
    public float currentWaittingTime;

    /// <summary>
    /// Layer saved by IgnoreUnitCollisions before it moves the object to the collision-ignoring
    /// layer, and restored from here when collisions are turned back on.
    /// </summary>
    private int backupLayer;

    private long __currentSkillInstId;

    [NonSerialized]
    public bool IsSummonActor;

    private bool __born_protecting;

    [NonSerialized]
    public bool IsProtecting;

    protected PF.MovingObject pathFindingAI;

    private List<bool> showStep;

    /// <summary>
    /// Holds the controller that was active before ChangeAnimationClip installed an override, so
    /// the next call can restore it.
    /// </summary>
    private RuntimeAnimatorController __cacheRuntimeAnimatorController;

    public bool isDeformationState;

    public Action<uint, byte, byte, List<NetClient.FSSkillHitTarget>> OnSkillHit;
    public Action<uint, uint, byte, byte, byte, float, float, List<NetClient.FSBulletHitTarget>> OnBulletHit;
    public Action<uint, byte, byte, float, float, float> OnBulletSummon;
    public Action<uint, uint, byte, byte, byte, float, List<NetClient.FSTrapHitTarget>> OnTrapHit;
    public Action<uint, uint, byte, byte, byte, float, float, float, List<NetClient.FSTrapHitTarget>> OnCasterTrapHit;
    public Action<uint, byte, float, float, float, Action<float, float, float>> OnCreateBulletGroundTrap;

    /// <summary>
    /// Plain damage numbers waiting to be shown; ShowDamageNum enqueues them and LateUpdate shows
    /// one per headUpInterval.
    /// </summary>
    private Queue<int> headUpNumQueue = new Queue<int>();
    /// <summary>
    /// Read from GeneralDefine once, when the component is constructed, so later changes to
    /// BloodNumInterval do not reach existing actors.
    /// </summary>
    private float headUpInterval = Singleton<GeneralDefine>.Instance.BloodNumInterval;

    /// <summary>
    /// Every UniRx subscription added by OnInitActorData; OnDestroy disposes each one and empties
    /// the list.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();
    /// <summary>
    /// Behaviours switched off by OnDead and switched back on by OnReborn, which then empties the
    /// list; null entries are skipped both ways.
    /// </summary>
    private List<Behaviour> disableObjList = new List<Behaviour>();

    /// <summary>
    /// Reused two-slot payload for MsgSender: slot 0 holds a skill id and slot 1 this actor, and
    /// each message overwrites both slots.
    /// </summary>
    private object[] objParams = new object[2];

    /// <summary>
    /// Active weapon effects keyed by weapon effect id; weaponEffectKey is a scratch list that
    /// CleanWeapon fills with the keys before walking them.
    /// </summary>
    private Dictionary<int, List<EffectCtrl>> weaponEffect = new Dictionary<int, List<EffectCtrl>>();
    private List<int> weaponEffectKey = new List<int>();

    #region 动画
    protected ActorAttackedDeal attackedDeal;

    /// <summary>
    /// 状态机，目前只处理上半身
    /// </summary>
    protected AnimatorFSM animatorFSM;
    #endregion 动画

    #region 状态名
    public string StandUp_StateName
    {
        get { return AttackedDownStateName; }
    }

    public string AttackedDown_StateName
    {
        get { return AttackedDownStateName; }
    }

    public string AttackedFly_StateName
    {
        get { return AttackedFly22StateName; }
    }

    public string AttackedBack_StateName
    {
        get { return AttackedBack24StateName; }
    }

    public string Lie_StateName
    {
        get { return Lie30StateName; }
    }

    public string LieHurt1_StateName
    {
        get { return LieHurt1StateName; }
    }

    public string LieHurt2_StateName
    {
        get { return LieHurt2StateName; }
    }

    public string BlackHole_StateName
    {
        get { return BlackHole40StateName; }
    }
    #endregion 状态名

    #region 属性
    public EActorType ActorType { get; set; }

    /// <summary>
    /// A non-null value on any actor except a TrapActor runs OnInitActorData on every assignment,
    /// which rebuilds the skill dictionaries and adds another set of property subscriptions; null
    /// only clears the field.
    /// </summary>
    public ActorInfo ActorData
    {
        get { return actorData; }
        set
        {
            actorData = value;
            if (actorData == null || this is TrapActor)
            {
                return;
            }
            OnInitActorData();
        }
    }

    /// <summary>
    /// Loaded on first read from the attacked-animation clip info of the actor's model, then
    /// cached; actorData must be set before the first read.
    /// </summary>
    public AttackedAnimInfo AttackedAnimInfo
    {
        get
        {
            if (attackedAnimInfo == null)
            {
                AttackAnimClipInfo clipInfo = Singleton<LocalAssetMgr>.Instance.Load_AttackedAnimClipInfo(actorData.Refdata.ModelId);
                attackedAnimInfo = clipInfo.AttAnimInfo;
            }
            return attackedAnimInfo;
        }
    }

    public float SqrAlertRange
    {
        get { return sqrAlertRange; }
    }

    public ComboInputState ComboInputState
    {
        get { return comboInput; }
    }

    public Actor LastTargetActor { get; set; }

    /// <summary>
    /// A null value is always accepted, but an invincible actor is ignored and leaves both the
    /// current and the last target unchanged; otherwise the previous target is moved into
    /// LastTargetActor first.
    /// </summary>
    public Actor TargetActor
    {
        get { return targetActor; }
        set
        {
            if (value != null && value.IsInvincible())
            {
                return;
            }
            LastTargetActor = targetActor;
            targetActor = value;
        }
    }

    public BreakableAttackedDeal TargetBreakable
    {
        get { return __target_breakable; }
        set { __target_breakable = value; }
    }

    public Actor TargetActorObserverable { get; private set; }

    /// <summary>
    /// Distance from ActorData to the target's feet position; with no target it returns NaN, and
    /// every comparison against NaN is false.
    /// </summary>
    public float TargetDistance
    {
        get
        {
            if (TargetActor != null)
            {
                return ActorData.GetDistance(TargetActor.GetFeetPosition());
            }
            return float.NaN;
        }
    }

    /// <summary>
    /// Direction between the two feet positions, which use ground height when it is valid; a null
    /// target gives the actor's own forward, and two actors at the same point give the zero vector.
    /// </summary>
    public Vector3 CalcTargetDir(Actor _targetActor)
    {
        if (_targetActor == null)
        {
            return transform.forward;
        }
        return (_targetActor.GetFeetPosition() - GetFeetPosition()).normalized;
    }

    public Vector3 TargetDir
    {
        get
        {
            if (TargetActor != null)
            {
                return CalcTargetDir(TargetActor);
            }
            return transform.forward;
        }
    }

    public PatternType PatternType
    {
        get { return __pattern_type; }
        set { __pattern_type = value; }
    }

    public LifeBar LifeBar { get; protected set; }

    public ScenePlayBubble playBubble { get; private set; }

    /// <summary>
    /// Before moving, records the new value as the last valid position, but only when it differs,
    /// the stage is a DungeonStage, play is not online, the actor is alive and the point is inside
    /// a pathfinding polygon (index other than -1).
    /// </summary>
    public override Vector3 Position
    {
        get { return base.Position; }
        set
        {
            if (m_PrevValidPosition != value
                && Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() is DungeonStage
                && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online
                && actorData != null
                && !actorData.IsDead()
                && PF.MovingObject.GetPointInPolygonIndex(value) != -1)
            {
                m_FixPositionValid = true;
                m_PrevValidPosition = value;
            }
            base.Position = value;
        }
    }

    public HeadUpBuffGroupCtrl HeadUpBuffGroup { get; protected set; }

    public float MovementSpeedBounus
    {
        get { return __movementSpeedBounus; }
    }

    public float AtkSpeedBounus
    {
        get { return __atkSpeedBounus; }
    }

    public float SkillSpeed
    {
        get { return __skillSpeed; }
    }

    /// <summary>
    /// Body state values 0 through 9 hand control back to the AI; any other value takes AI control
    /// away, stops pathfinding and pushes a Stop command, so setting a state of 10 or more halts
    /// the actor at once.
    /// </summary>
    public EActorBodyState ActorState
    {
        get { return actorState; }
        protected set
        {
            actorState = value;
            if ((int)actorState > -1 && (int)actorState < 10)
            {
                EnableSelf(true);
            }
            else
            {
                EnableSelf(false);
                PushAct(ActionCmd.Stop());
            }
        }
    }

    public ReactiveProperty<ActionCmd> LastCmd { get; private set; }

    /// <summary>
    /// With _force the new state is taken unconditionally; otherwise IsCanSetNewState decides and a
    /// refused state leaves ActorState unchanged.
    /// </summary>
    public void SetActorState(EActorBodyState _newActorState, bool _force = false)
    {
        if (_force)
        {
            ActorState = _newActorState;
        }
        else if (IsCanSetNewState(_newActorState))
        {
            ActorState = _newActorState;
        }
    }

    /// <summary>
    /// States win by their enum order: a new state is accepted only when its value is greater than
    /// the current one. While a team skill is casting, Dead is refused; while a hit presentation is
    /// pending, the new state is compared with the queued NextAtkDealState instead; and Juggled is
    /// always accepted over KnockFly.
    /// </summary>
    public bool IsCanSetNewState(EActorBodyState _newActorState)
    {
        if (_newActorState == EActorBodyState.Dead && TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            return false;
        }
        if (attackedDeal != null && attackedDeal.WaitForHitPresent)
        {
            return _newActorState > attackedDeal.NextAtkDealState;
        }
        if (_newActorState == EActorBodyState.Juggled && actorState == EActorBodyState.KnockFly)
        {
            return true;
        }
        return _newActorState > actorState;
    }

    public float SkinWidth
    {
        get { return skinWidth; }
    }

    public float ActorMass
    {
        get { return actorMass; }
    }

    public void SetPresentInfo(ActorPresentInfo presentInfo)
    {
        m_ActorPresentInfo = presentInfo;
    }

    public ActorPresentInfo GetActorPresentInfo()
    {
        return m_ActorPresentInfo;
    }

    /// <summary>
    /// True only when the animator side is normal and the actor is alive; actorData must be set,
    /// because it is read without a null check.
    /// </summary>
    public bool IsNormal
    {
        get { return IsAnimatorNormal && !actorData.IsDead(); }
    }

    /// <summary>
    /// False when the FSM has no current state, when that state is a hit-reaction state, or when a
    /// hit reaction is still queued on AttackedDeal.
    /// </summary>
    public bool IsAnimatorNormal
    {
        get
        {
            AnimatorState animatorState = GetCurrentAnimatorState();
            if (animatorState == null)
            {
                return false;
            }
            bool notAttacked = !(animatorState is AttackedDealState);
            return notAttacked && AttackedDeal.NextAtkDealState == EActorBodyState.None;
        }
    }

    /// <summary>
    /// Grounded when Position.y minus a 0.01 tolerance compares at or below GroundHeight, so an
    /// actor hovering 0.005 above the ground still counts as grounded.
    /// </summary>
    public override bool IsGround()
    {
        float compare = CatMathUtil.CompareTo(Position.y - 0.01f, GroundHeight);
        if (compare <= 0f)
        {
            return true;
        }
        return false;
    }

    public ActorAttackedDeal AttackedDeal
    {
        get { return attackedDeal; }
    }

    public AnimatorFSM AnimatorFSM
    {
        get { return animatorFSM; }
    }

    /// <summary>
    /// An actor without data counts as dead, so callers can use this before ActorData is assigned.
    /// </summary>
    public bool IsDead
    {
        get
        {
            if (actorData == null)
            {
                return true;
            }
            return actorData.IsDead();
        }
    }
    #endregion 属性

    #region 打击感相关

    //打击感管理
    private UnderControlManager underControlMgr;
    /// <summary>
    /// Created on first read if OnInit has not created it yet; members that read underControlMgr
    /// directly, such as IsActorCanMove and CheckCanMove, rely on OnInit having run.
    /// </summary>
    public UnderControlManager UnderControlMgr
    {
        get
        {
            if (underControlMgr == null)
            {
                underControlMgr = new UnderControlManager(this);
            }
            return underControlMgr;
        }

        private set { underControlMgr = value; }
    }

    #endregion 打击感相关

    #region 分身技能

    [NonSerialized]
    public BodySplitController SplitController;

    public Color splitColor;

    [NonSerialized]
    public bool isUnderSplit = false;

    [NonSerialized]
    public bool isSpirit = false;

    [NonSerialized]
    public byte spiritIndex = 0;

    /// <summary>
    /// 生成分身
    /// </summary>
    /// <param name="_num">分身数量</param>
    /// <param name="_delay">从父级开始移动到创建分身的时间</param>
    /// <param name="_duration">分身存活时间</param>
    private void CreateSplit(int _num, float _delay, float _duration)
    {
        // Each split gets a new instance id from the dungeon stage and its own ActorInfo built
        // from the same ref id, then half of the parent's physical and magic attack, truncated to
        // int (301 becomes 150), the same fighter type and group, and the parent's data as Owner.
        for (int i = 0; i < _num; i++)
        {
            long instID = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().GenerateActorInstId();
            var actorinfo = ActorInfo.CreateActor(instID, ActorData.Refdata.Id, true, false, 1f);
            actorinfo.InitBattleProperties();

            actorinfo.Properties.Set(ActorPropertyType.PhysAtk, (int)(actorData.Properties.Get(ActorPropertyType.PhysAtk).Value * 0.5f));
            actorinfo.Properties.Set(ActorPropertyType.MagicAtk, (int)(actorData.Properties.Get(ActorPropertyType.MagicAtk).Value * 0.5f));
            actorinfo.FighterType = ActorData.FighterType;
            actorinfo.GroupID = ActorData.GroupID;
            actorinfo.Owner = actorData;

            // Layers are only assigned outside online play; enemies collide as mobs against
            // players and friends the other way round.
            if (actorinfo.GroupID == (int)GroupID.Enemy)
            {
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    actorinfo.Actor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
                }
            }
            else if (actorinfo.GroupID == (int)GroupID.Friend)
            {
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    actorinfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
                }
            }

            actorinfo.Actor.Position = Position;
            // isSpirit makes IsInvincible return true and makes OnAttackAction skip caster buffs,
            // DOTs and shields for the copy.
            actorinfo.Actor.isSpirit = true;
            actorinfo.Actor.spiritIndex = (byte)i;
            actorinfo.Actor.transform.rotation = transform.rotation;
            actorinfo.Actor.gameObject.SetActive(true);
            actorinfo.Actor.EnableAIControl(false);
            actorinfo.Actor.ShowModel(true);
            actorinfo.Actor.name = ActorData.Actor.name + "_split_" + i;
            actorinfo.Actor.HideLifeBar();
            // Reading Renderer.material gives the split its own material instance, so the shader
            // and colour change here do not alter the parent; m_ActorPresentInfo must be set,
            // because it is read without a null check.
            if (actorinfo.Actor.BodyRender)
            {
                if (m_ActorPresentInfo.splitShader != null)
                {
                    actorinfo.Actor.BodyRender.material.shader = m_ActorPresentInfo.splitShader;
                }
                else
                {
                    CatDebugger.LogWarning("没有在ActorPresentInfo中配置分身的Shader.");
                    actorinfo.Actor.BodyRender.material.shader = Shader.Find("Mivito FX/Character/ Spirit (贵)");
                }
                actorinfo.Actor.BodyRender.material.SetColor("_Color", splitColor);
            }
            if (actorinfo.Actor.WeaponRender)
            {
                if (m_ActorPresentInfo.splitShader != null)
                {
                    actorinfo.Actor.WeaponRender.material.shader = m_ActorPresentInfo.splitShader;

                }
                else
                {
                    CatDebugger.LogWarning("没有在ActorPresentInfo中配置分身的Shader.");
                    actorinfo.Actor.WeaponRender.material.shader = Shader.Find("Mivito FX/Character/ Spirit (贵)");
                }
                actorinfo.Actor.WeaponRender.material.SetColor("_Color", splitColor);
            }
            // Registered in Splits so that facing, movement, attacks, commands and animation
            // events reach this copy; its controller is told its parent, a 1-based index, the
            // delay and the lifetime.
            Splits.Add(actorinfo.Actor);
            actorinfo.Actor.SplitController = UGUITool.AddMissingComponent<BodySplitController>(actorinfo.Actor);
            actorinfo.Actor.SplitController.Init(this, i + 1, _delay, _duration);
        }
    }
    #endregion 分身技能

    #region 击退参数
    /// <summary>
    /// This and the four curve properties below all read the curve from the current stage when it
    /// is a DungeonStage and return null on any other stage.
    /// </summary>
    public exTimebasedCurveInfo KnockBackSpeedCurve
    {
        get
        {
            DungeonStage currentStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (currentStage != null)
            {
               return currentStage.KnockBackSpeedCurve;
            }
            return null;
        }
    }

    public exTimebasedCurveInfo DeadCurve
    {
        get
        {
            DungeonStage currentStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (currentStage != null)
            {
               return currentStage.DeadCurve;
            }
            return null;
        }
    }

    public exTimebasedCurveInfo KnockFlySpeedCurve
    {
        get
        {
            DungeonStage currentStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (currentStage != null)
            {
               return currentStage.KnockFlySpeedCurve;
            }
            return null;
        }
    }

    public exTimebasedCurveInfo KnockFlySpeedCurve_2
    {
        get
        {
            DungeonStage currentStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (currentStage != null)
            {
               return currentStage.KnockFlySpeedCurve_2;
            }
            return null;
        }
    }

    public exTimebasedCurveInfo KnockDownSpeedCurve
    {
        get
        {
            DungeonStage currentStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (currentStage != null)
            {
               return currentStage.KnockDownSpeedCurve;
            }
            return null;
        }
    }
    #endregion 击退参数

    #region 层数

    //Layer索引值
    protected int actorlayer;

    //Layer对应的值
    public int ActorLayer
    {
        // ActorLayer holds a layer index; ActorLayerMask turns it into a single bit, so layer 9
        // gives 1 << 9 = 512.
        get { return actorlayer; }
    }

    //层级的Mask值
    public int ActorLayerMask
    {
        get { return 1 << actorlayer; }
    }

    //Layer索引值
    protected int enemyLayer;

    //Layer对应的值
    public int EnemyLayer
    {
        get { return enemyLayer; }
    }

    //敌人层级的Mask值
    public int EnemyLayerMask
    {
        // Bit of the enemy layer combined with the bit at index Layer.BreakableLayerMask, so
        // physics queries with this mask hit both enemies and breakables.
        get { return (1 << enemyLayer) | (1 << Layer.BreakableLayerMask); }
    }

    /// <summary>
    /// Must run before the mask properties are used; for a CombinedActor the attached AssembleActor
    /// receives the same own and enemy layers so both parts collide alike.
    /// </summary>
    public void InitActorLayer(int _selfLayer, int _enemyLayer)
    {
        Layer.SetMaskLayer(gameObject, _selfLayer);
        actorlayer = _selfLayer;
        enemyLayer = _enemyLayer;
        if (this is CombinedActor)
        {
            Layer.SetMaskLayer((this as CombinedActor).AssembleActor.gameObject, _selfLayer );
            (this as CombinedActor).AssembleActor.actorlayer = _selfLayer;
            (this as CombinedActor).AssembleActor.enemyLayer = _enemyLayer;
        }
    }
    #endregion 层数

    #region AI
    protected ActorAI ai;
    /// <summary>
    /// Fetched on first use and again whenever the cached reference reads as false, which Unity
    /// reports for a destroyed component.
    /// </summary>
    public ActorAI AI
    {
        get
        {
            if (!ai)
            {
                ai = GetComponent<ActorAI>();
            }
            return ai;
        }
    }
    #endregion AI

    /// <summary>
    /// Invoked once per OnUpdate while the actor is alive, after the summon, buff and super-armor
    /// updates.
    /// </summary>
    public Action OnFrameUpdate;

    /// <summary>
    /// Seconds since the last queued damage number was released; see LateUpdate.
    /// </summary>
    float headUpTimer = 0f;

    #region 生命周期函数
    /// <summary>
    /// Outside multi-dungeon stages and exhibition, a top-level mob or elite (no Parent) in a
    /// dungeon that is neither UGC nor novice is hidden and protected when IsNeedShow is set;
    /// PushAct reveals it on its first command.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        RefreshGroundHeight();
        if ((Singleton<StageMgr>.Instance.Stage as MultiDungeonStage) == null && !exhibition)
        {
            if (ActorType == EActorType.Mob || ActorType == EActorType.Elite)
            {
                if (ActorData != null && ActorData.Parent == null
                    && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode
                    && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice)
                {
                    ShowModel(!ActorData.IsNeedShow, ActorData.IsNeedShow);
                }
            }
        }
        // Exhibition models only play animations, so hit handling, effect events, the FSM and the
        // character controller are switched off.
        if (exhibition)
        {
            if (attackedDeal)
            {
                attackedDeal.enabled = false;
            }
            if (SFXEventHelperCache)
            {
                SFXEventHelperCache.enabled = false;
            }
            if (animatorFSM)
            {
                animatorFSM.enabled = false;
            }
            if (myController)
            {
                myController.enabled = false;
            }
        }
        // Cleared so the out-of-area check waits for the Position setter to record a fresh valid
        // position after re-enabling.
        m_FixPositionValid = false;
    }

    /// <summary>
    /// Needs an ActorPresentInfo on the object; without one it logs an error and returns before any
    /// renderer, controller or mount point is set up.
    /// </summary>
    protected override void AddComponects()
    {
        if (m_ActorPresentInfo == null)
        {
            m_ActorPresentInfo = GetComponent<ActorPresentInfo>();
        }
        if (m_ActorPresentInfo == null)
        {
            CatDebugger.LogError(string.Format("{0} 身上找不到 ActorPresentInfo 组件", name));
            return;
        }
        if (!string.IsNullOrEmpty(m_ActorPresentInfo.bodyRenderName))
        {
            Transform bodyT = transform.Find(m_ActorPresentInfo.bodyRenderName);
            if (bodyT)
            {
                BodyRender = bodyT.GetComponent<Renderer>();
            }
        }
        if (!string.IsNullOrEmpty(m_ActorPresentInfo.weaponRenderName))
        {
            Transform weaponT = transform.Find(m_ActorPresentInfo.weaponRenderName);
            if (weaponT)
            {
                WeaponRender = weaponT.GetComponent<Renderer>();
            }
        }
        // Adds a CharacterController only if none exists, then always overwrites its radius,
        // height, step offset, slope limit and center with the configured values.
        myController = UGUITool.AddMissingComponent<CharacterController>(transform);
        myController.radius = m_ActorPresentInfo.radius;
        myController.height = m_ActorPresentInfo.height;
        myController.stepOffset = m_ActorPresentInfo.stepOffset;
        myController.slopeLimit = m_ActorPresentInfo.slopeLimit;
        myController.center = m_ActorPresentInfo.center;
        if (!string.IsNullOrEmpty(m_ActorPresentInfo.mountPointParent))
        {
            MountPoint = transform.Find(m_ActorPresentInfo.mountPointParent);
        }
        splitColor = m_ActorPresentInfo.splitColor;
    }

    /// <summary>
    /// Writes the next action before playing, so AnimationBegin copies it into currentAction when
    /// the new state starts; a failing Animator.Play is caught and logged, and the method still
    /// returns true and clears any queued hit reaction.
    /// </summary>
    public override bool Play(string animatorStateName, int baseLayerAction = 0)
    {
        NextBaseLayerAction = baseLayerAction;
        try
        {
            Animator.Play(animatorStateName, 0, 0f);
        }
        catch (Exception)
        {
            CatDebugger.LogWarning(string.Format("{0} 的状态机里找不到名称为 {1} 的状态", name, animatorStateName));
        }
        if (attackedDeal)
        {
            attackedDeal.NextAtkDealState = EActorBodyState.None;
            attackedDeal.WaitForHitPresent = false;
        }
        return true;
    }

    /// <summary>
    /// Plays "Dead_3" and declares ActionObj.DeadState through Play, which also clears the queued
    /// hit reaction.
    /// </summary>
    public override bool Dead()
    {
        return Play("Dead_3", ActionObj.DeadState);
    }

    /// <summary>
    /// Runs base initialisation first, then takes rotate speed and the shared animator speed fix
    /// from the actor data when it is present.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        if (ActorData != null)
        {
            rotateSpeed = ActorData.Refdata.RotateSpeed_f;
            if (ActorData.Refdata.ActorType == EActorType.Player)
            {
                m_AnimatorSpeedFix = RefGeneral.GetFloatValue("GereralAnimatorSpeedFix");
            }
            else
            {
                m_AnimatorSpeedFix = 1f;
            }
        }

        if (__dissolvePropertyId == 0)
        {
            __dissolvePropertyId = Shader.PropertyToID("_Dissolve");
        }

        if (baTiPropertyId == 0)
        {
            baTiPropertyId = Shader.PropertyToID("_BaTi");
        }

        // Collects renderers including those on inactive children? No: GetComponentsInChildren
        // without the includeInactive flag collects only active ones, so the list reflects the
        // hierarchy as it is at this moment.
        ActorRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (MountPoint == null)
        {
            if (!name.Contains("Prefab_Race_1") && !name.Contains("Prefab_Race_2"))
            {
                MountPoint = CommonUtility.FindChildTransform(transform, "MountPoint");
                if (MountPoint == null)
                {
                    CatDebugger.LogWarning(name + " MountPoint = null!");
                }
            }
        }

        ComboTrailCache = GetComponent<ComboTrail>();

        // Always replaces any manager created earlier through the lazy UnderControlMgr getter.
        underControlMgr = new UnderControlManager(this);

        // LastCmd is created here, so PushAct checks it for null in case a command arrives before
        // OnInit.
        LastCmd = new ReactiveProperty<ActionCmd>();

        // A HeadLookController on the object is switched off at initialisation.
        HeadLookController headLookController = gameObject.GetComponent<HeadLookController>();
        if (headLookController != null)
        {
            headLookController.enabled = false;
        }
    }

    /// <summary>
    /// Nothing below runs for a missing or dead actor; the order is summons, buffs, super-armor
    /// recovery, hurt freeze, the frame callback, crowd-control processing, then the pathfinding
    /// position.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (ActorData == null || ActorData.IsDead())
            return;

        if (actorData.SummonMgr != null)
        {
            actorData.SummonMgr.Update();
        }

        if (actorData.BuffMgr != null)
        {
            actorData.BuffMgr.Update();
        }
        actorData.UpdateRecoverSuperArmor();

        actorData.UpdateHurtFrozen();

        // 添加每帧update回调
        if (OnFrameUpdate != null)
        {
            OnFrameUpdate();
        }

        if (underControlMgr != null)
        {
            underControlMgr.Process();
        }

        if (PathFindingAI != null)
        {
            // Only x and z are copied into the pathfinding agent; the edited value is assigned
            // back as a whole so the change reaches PathFindingAI even if PF.Vector is a value
            // type.
            PF.Vector pos = PathFindingAI._pos;
            pos._x = Position.x;
            pos._z = Position.z;
            PathFindingAI._pos = pos;
        }

        // A mob or boss whose height exceeds 3000 is moved onto the main hero and takes its ground
        // height, unless a team skill is being cast.
        if (actorData.Refdata.ActorType == EActorType.Mob || actorData.Refdata.ActorType == EActorType.Boss)
        {
            if (!TeamSkillManager.Instance.IsTeamSkillCasting)
            {
                if (Position.y > 3000.0f)
                {
                    var player = Singleton<PlayerMgr>.Instance.GetMainHero();
                    if (player)
                    {
                        Position = player.Position;
                        groundHeight = player.groundHeight;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ground height, stand-up timing, damage numbers and the walkable-area check run here, after
    /// animation, and are skipped entirely for a missing or dead actor.
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (ActorData == null || ActorData.IsDead())
            return;

        // groundHeight的刷新 不能急于这一时，还是需要延迟到实现的更新函数中刷新
        RefreshGroundHeight();

        //每个 Actor状态属性的更新 ，例如 坠地后多少时间变成站立状态 。
        if (actorData != null)
        {
            actorData.UpdateStandPosition();
        }

        // Releases at most one queued number per interval: with an interval of 0.1 and five hits
        // in one frame, the five numbers appear over about half a second; the timer resets even
        // when the queue is empty.
        headUpTimer += Time.deltaTime;
        if (headUpTimer > headUpInterval)
        {
            headUpTimer = 0;
            if (headUpNumQueue.Count > 0)
            {
                HeadUpNumMgr.ShowDamageNum(this, headUpNumQueue.Dequeue());
            }
        }

        // 防穿墙 为什么不在OnUpdate中? 为了角色能从地面高度落地
        if (m_FixPositionValid
            && TeamSkillManager.Instance != null
            && !TeamSkillManager.Instance.IsTeamSkillCasting       // 结果未返回前不判断
            && !isDeformationState
            && actorData.Refdata.ActorType != EActorType.UGCBuild)
        {
            // Runs once more than 0.5 seconds have accumulated; if the actor now stands outside
            // every pathfinding polygon, x and z go back to the last valid position while y is
            // kept so falling onto the ground still works.
            m_CheckOutofMoveArea += Time.deltaTime;
            if (m_CheckOutofMoveArea > 0.5f)
            {
                if (Position != m_PrevValidPosition
                    && Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() is DungeonStage
                    && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online
                    && actorData != null
                    && !actorData.IsDead()
                    && PF.MovingObject.GetPointInPolygonIndex(Position) == -1)
                {
                    Position = new Vector3(m_PrevValidPosition.x, Position.y, m_PrevValidPosition.z);
                }

                m_CheckOutofMoveArea = 0.0f;
            }
        }
    }

    /// <summary>
    /// Speeds are fixed-point with four decimals: RunSpeed_f 45000 with a bonus of 1500 gives
    /// (int)(45000 * 1.15) = 51750, and 51750 / 10000 = 5.175; the int cast drops any fraction
    /// before the final division.
    /// </summary>
    private void OnMoveSpeedChange(float _MovementSpeedBounus)
    {
        runSpeed = ((int)(actorData.Refdata.RunSpeed_f * (1 + _MovementSpeedBounus / 10000.0f))) / 10000.0f;
        MoveSpeed = runSpeed;
    }

    /// <summary>
    /// Called from the ActorData setter; the subscription fires once right away with the current
    /// bonus, so run speed is set before the skill tables are built.
    /// </summary>
    protected virtual void OnInitActorData()
    {
        subscribe.Add(
            actorData.Properties.Get(ActorPropertyType.MovementSpeedBounus).Subscribe(x => 
            {
                OnMoveSpeedChange((float)x);
            }));

        // 从配表读技能name和数据结构一对一关系
        flySpeed = actorData.Refdata.FlySpeed_f / 10000.0f;
        // Config values are stored times 10000, so 12000 becomes 1.2 seconds or units.
        chargeDuration = actorData.Refdata.ChargeDuration_f / 10000.0f;
        AlertRange = actorData.Refdata.AlertRange_f / 10000.0f;
        // Built only the first time; each configured range is integer-divided by 10000 and then
        // squared, so 35000 becomes 3 and is stored as 9.
        if (AlertRanges == null)
        {
            AlertRanges = new List<int>(actorData.Refdata.AlertRanges.Count);
            for (int i = 0; i < actorData.Refdata.AlertRanges.Count; i++)
            {
                AlertRanges.Add(actorData.Refdata.AlertRanges[i] / 10000);
                AlertRanges[i] = AlertRanges[i] * AlertRanges[i];
            }
        }
        sqrAlertRange = AlertRange * AlertRange;

        //添加常规技能到技能
        actionToSkillIdDict.Clear();
        // Both dictionaries are cleared first so a repeated call rebuilds them instead of throwing
        // on duplicate keys.
        skillToActionIdDict.Clear();
        if (ActorData.Refdata.normalAttack != null)
        {
            for (int i = 0; i < ActorData.Refdata.normalAttack.Count; i++)
            {
                // Normal attack i maps both ways to action 1000 + i + 1, so a list [101, 102]
                // gives 1001 to 101 and 1002 to 102.
                actionToSkillIdDict.Add(ActorAttackIdBase + i + 1, ActorData.Refdata.normalAttack[i]);
                skillToActionIdDict.Add(ActorData.Refdata.normalAttack[i], ActorAttackIdBase + i + 1);
            }
        }

        AddSkillBodyState(ActorData.SkillMgr.normalAttackInfoDict);

        // Everyone except UGC-mode players takes the regular skill set; UGC-mode players only get
        // states for the UGC global skills.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode || (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && ActorData.Refdata.ActorType != EActorType.Player))
        {
            for (int i = 0; i < actorData.Refdata.mobaSkillIds.Count; i++)
            {
                RefMobaSkill refMobaSkill = RefMobaSkill.GetMobaSkill(actorData.Refdata.mobaSkillIds[i]);
                if (refMobaSkill != null)
                {
                    for (int j = 0; j < refMobaSkill.mobaSkill.Count; j++)
                    {
                        // Each moba skill uses the base-layer action from its skill config; the
                        // action dictionary throws if two skills share an action, while the skill
                        // dictionary keeps the first action it sees for a skill.
                        int actionId = RefSkill.GetRefData(refMobaSkill.mobaSkill[j]).BaseLayerAction;
                        actionToSkillIdDict.Add(actionId, refMobaSkill.mobaSkill[j]);
                        if (!skillToActionIdDict.ContainsKey(refMobaSkill.mobaSkill[j]))
                        {
                            skillToActionIdDict.Add(refMobaSkill.mobaSkill[j], actionId);
                        }
                    }
                }
            }
            // 添加技能到技能状态
            // 闪避技能的Action ID应该是固定的
            actionToSkillIdDict.Add(RollAction, ActorData.Refdata.OffsettingSkillId);
            // The roll action is fixed at 4, and the team skill, when its id is non-zero, at 3001.
            skillToActionIdDict.Add(ActorData.Refdata.OffsettingSkillId, RollAction);

            if (actorData.Refdata.TeamSkillId != 0)
            {
                actionToSkillIdDict.Add(ActorTeamSkillBase + 1, actorData.Refdata.TeamSkillId);
                skillToActionIdDict.Add(actorData.Refdata.TeamSkillId, ActorTeamSkillBase + 1);
            }

            // Rage skills use their configured base-layer action; both lists use Add, so a
            // repeated skill or action id throws.
            for (int i = 0; i < actorData.Refdata.RageSkill_1_Ids.Count; i++)
            {
                var actionId = RefSkill.GetRefData(actorData.Refdata.RageSkill_1_Ids[i]).BaseLayerAction;
                actionToSkillIdDict.Add(actionId, actorData.Refdata.RageSkill_1_Ids[i]);
                skillToActionIdDict.Add(actorData.Refdata.RageSkill_1_Ids[i], actionId);
            }

            for (int i = 0; i < actorData.Refdata.RageSkill_2_Ids.Count; i++)
            {
                var actionId = RefSkill.GetRefData(actorData.Refdata.RageSkill_2_Ids[i]).BaseLayerAction;
                actionToSkillIdDict.Add(actionId, actorData.Refdata.RageSkill_2_Ids[i]);
                skillToActionIdDict.Add(actorData.Refdata.RageSkill_2_Ids[i], actionId);
            }

            // FSM states are added for every skill group whose skills declare a body state; see
            // AddSkillBodyState.
            AddSkillBodyState(ActorData.SkillMgr.mobaSkillInfoDict);
            AddSkillBodyState(ActorData.SkillMgr.offSettingSkillInfoDict);
            AddSkillBodyState(ActorData.SkillMgr.teamSkillInfoDict);
            AddSkillBodyState(ActorData.SkillMgr.finalSkillInfoDict);
            AddSkillBodyState(ActorData.SkillMgr.rage1SkillInfoDict);
            AddSkillBodyState(ActorData.SkillMgr.rage2SkillInfoDict);
        }
        else
        {
            AddSkillBodyState(ActorData.SkillMgr.ugcGlobalSkillInfoDict);
        }

        // Zero in the config keeps the field defaults of 0.08 and 1.
        if (actorData != null && actorData.Refdata.SkinWidth != 0)
        {
            skinWidth = actorData.Refdata.SkinWidth / 10000.0f;
        }
        if (actorData != null && actorData.Refdata.MassFator_f != 0)
        {
            actorMass = actorData.Refdata.MassFator_f / 10000.0f;
        }

        // 状态机启动
        if (animatorFSM != null)
        {
            // Started only after all skill states have been added, so the FSM begins with its full
            // state set.
            animatorFSM.StartFSM();
        }

        if (actorData != null)
        {
            // The movement bonus is subscribed a second time here to keep MovementSpeedBounus as a
            // multiplier (1 + value / 10000), alongside the run-speed subscription above.
            subscribe.Add(actorData.Properties.Get(ActorPropertyType.MovementSpeedBounus)
                .Subscribe(x => __movementSpeedBounus = 1 + x / 10000.0f));

            subscribe.Add(actorData.Properties.Get(ActorPropertyType.AtkSpeedBounus)
                .Subscribe(x => __atkSpeedBounus = 1 + x / 10000.0f));
        }
    }

    /// <summary>
    /// True while the base layer plays the named state and the attack has not completed; the
    /// lambdas in AddSkillBodyState repeat this test inline.
    /// </summary>
    private bool ToSkillState(string _animatorStateName)
    {
        return AnimatorStateInfo_BaseLayer.IsName(_animatorStateName) && !IsAttackComplete;
    }

    /// <summary>
    /// For each skill whose body state is not None, adds an FSM state whose activation test checks
    /// the skill's animator state; body states other than the six handled below add nothing.
    /// </summary>
    private void AddSkillBodyState(Dictionary<int, ActorSkillInfo> _dict)
    {
        var e = _dict.Keys.GetEnumerator();
        while (e.MoveNext())
        {
            ActorSkillInfo skillInfo = _dict[e.Current];
            if (skillInfo.Refdata.BodyState != EActorBodyState.None)
            {
                switch (skillInfo.Refdata.BodyState)
                {
                    case EActorBodyState.Tornado:
                        // skillInfo is declared inside the loop body, so each lambda keeps its own
                        // skill and checks that skill's state name, not the last one in the loop.
                        var tornadoState = new TornadoState(EActorBodyState.Tornado, this, animatorFSM.stateMachine, () =>
                        {
                            return AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName) && !IsAttackComplete;
                        });
                        animatorFSM.AddState(tornadoState);
                        break;
                    case EActorBodyState.Turret:
                        var turretState = new TurretState(EActorBodyState.Turret, this, animatorFSM.stateMachine, () =>
                        {
                            return AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName) && !IsAttackComplete;
                        });
                        animatorFSM.AddState(turretState);
                        break;
                    case EActorBodyState.Unreal:
                        var unrealState = new UnRealState(EActorBodyState.Unreal, this, animatorFSM.stateMachine, () =>
                        {
                            return AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName) && !IsAttackComplete;
                        });
                        animatorFSM.AddState(unrealState);
                        break;
                    case EActorBodyState.TeamSkill:
                        var teamSkillState = new TeamSkillState(EActorBodyState.TeamSkill, this, animatorFSM.stateMachine, () =>
                        {
                            return AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName) && !IsAttackComplete;
                        });
                        animatorFSM.AddState(teamSkillState);
                        break;
                    // Movement skills also count as active while the animator is transitioning
                    // into their state, and online play uses the network-aware state class.
                    case EActorBodyState.Movement:
                        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                        {
                            NetSkillMovementState skillmoveMent = new NetSkillMovementState(EActorBodyState.Movement, this, animatorFSM.stateMachine, () =>
                            {
                                AnimatorStateInfo stateInfo = AnimatorStateInfo_BaseLayer;
                                return (stateInfo.IsName(skillInfo.Refdata.AnimatorStateName) || (Animator.IsInTransition(0) && Animator.GetNextAnimatorStateInfo(0).IsName(skillInfo.Refdata.AnimatorStateName))) && !IsAttackComplete;
                            });
                            animatorFSM.AddState(skillmoveMent);
                        }
                        else
                        {
                            SkillMovementState skillmove = new SkillMovementState(EActorBodyState.Movement, this, animatorFSM.stateMachine, () =>
                            {
                                return (AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName) || (Animator.IsInTransition(0) && Animator.GetNextAnimatorStateInfo(0).IsName(skillInfo.Refdata.AnimatorStateName))) && !IsAttackComplete;
                            });
                            animatorFSM.AddState(skillmove);
                        }
                        break;
                    // The combined state is active on either tag, "Combined" or "Chg2Combined",
                    // regardless of which skill added it.
                    case EActorBodyState.Combined:
                        var cs = new CombinedState(EActorBodyState.Combined, this, animatorFSM.stateMachine, () =>
                        {
                            return AnimatorStateInfo_BaseLayer.IsTag("Combined") || AnimatorStateInfo_BaseLayer.IsTag("Chg2Combined");
                        });
                        animatorFSM.AddState(cs);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Returns pooled objects (guide arrow, life bar, bubble), drops references so destroyed
    /// objects are not kept alive, disposes every subscription and clears the FSM.
    /// </summary>
    protected virtual void OnDestroy()
    {
        bindedTargetBone = null;
        if (GuideArrow != null)
        {
            GuideArrowMgr.Recycle(GuideArrow);
            GuideArrow = null;
        }
        targetActor = null;

        if (underControlMgr != null)
        {
            underControlMgr.DellAllUnderControl();
        }

        if (actorData != null)
        {
            actorData.Clear();
        }

        if (LifeBar != null)
        {
            LifeBar.Recycle();
            LifeBar = null;
        }

        if (Splits != null)
        {
            for (int i = 0; i < Splits.Count; i++)
            {
                Splits[i] = null;
            }
            Splits.Clear();
        }

        if (ActorRenders != null)
        {
            for (int i = 0; i < ActorRenders.Length; i++)
            {
                ActorRenders[i] = null;
            }
            ActorRenders = null;
        }

        if (weaponArr != null)
        {
            for (int i = 0; i < weaponArr.Length; i++)
            {
                weaponArr[i] = null;
            }
        }
        BodyRender = null;
        WeaponRender = null;
        attackedDeal = null;

        HideBubble();


        // 取消数据订阅引用
        for (int i = 0; i < subscribe.Count; i++)
        {
            // Each subscription is disposed so the property streams stop calling into this
            // destroyed object.
            subscribe[i].Dispose();
        }
        subscribe.Clear();

        disableObjList.Clear();

        if (actorData != null)
        {
            actorData.Clear();
            actorData = null;
        }

        if (animatorFSM != null)
        {
            animatorFSM.Clear();
            animatorFSM = null;
        }

    }
    #endregion 生命周期函数

    #region 机会点
    /// <summary>
    /// True when the declared next action belongs to some skill but not to the skill now playing:
    /// with skill 101 playing on action 1001 and NextBaseLayerAction set to 1002, it is true.
    /// </summary>
    public bool IsNextToAttack
    {
        get
        {
            int skillId = GetCurrentSkillId();
            bool retval = (GetSkillActionId(skillId) != NextBaseLayerAction) && actionToSkillIdDict.ContainsKey(NextBaseLayerAction);
            return retval;
        }
    }
    #endregion

    #region 行为
    /// <summary>
    /// 当前action_tag是否是在攻击，用于PreFCB
    /// </summary>
    public bool IsAttacking
    {
        // Includes rolling and combo attacks as well as skills, so the root-motion code treats a
        // roll as an attack.
        get
        {
            bool retval = AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Skill) ||
                            AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_AttackCombo) ||
                            AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_TeamSkill) ||
                            AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Roll) ||
                            AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_UGCSkill);

            return retval;
        }
    }
    /// <summary>
    /// 当前Tag是否是连击动作
    /// </summary>
    public virtual bool IsComboing
    {
        get
        {
            bool retval = AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_AttackCombo);
            return retval;
        }
    }
    /// <summary>
    /// 除了通用攻击 是否是在释放技能
    /// </summary>
    public virtual bool IsCastSkill
    {
        get
        {
            bool retval = AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Skill) ||
                         AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_TeamSkill) ||
                         AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_UGCSkill);
            return retval;
        }
    }

    public virtual bool IsCastTeamSkill
    {
        get
        {
            bool retval = AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_TeamSkill);
            return retval;
        }
    }

    /// <summary>
    /// With no FSM state the actor always follows the ground height; otherwise the current state
    /// decides.
    /// </summary>
    protected override bool SyncGroundHeight
    {
        get
        {
            AnimatorState currentAnimatorState = GetCurrentAnimatorState();
            return currentAnimatorState == null || currentAnimatorState.SyncGroundHeight;
        }
    }

    /// <summary>
    /// Stops pathfinding only while it is moving, then falls through to the base stand behaviour
    /// even for a dead actor, which is only logged.
    /// </summary>
    public override bool Stand()
    {
        if (IsDead)
        {
            CatDebugger.Log("{0} 死亡被 stand ", actorData.Refdata.Id);
        }
        if (UsePathFinding && PathFindingAI != null)
        {
            if (PathFindingAI.MovingState == PF.MovingState.Move)
                PathFindingAI.Stop();
        }
        return base.Stand();
    }

    /// <summary>
    /// Refuses to run while an attack or roll action is declared and not complete, or when the
    /// actor is not normal: with NextBaseLayerAction 1001 and the attack unfinished it returns
    /// false without turning.
    /// </summary>
    public override bool Run()
    {
        #region 处于攻击状态时不能更新朝向FaceDirection(DestDir)
        if (NextBaseLayerAction >= ActorAttackIdBase && !IsAttackComplete ||
            NextBaseLayerAction == RollAction && !IsAttackComplete ||
                !IsNormal)
        {
            return false;
        }
        #endregion 处于攻击状态时不能更新朝向FaceDirection(DestDir)
        // Animator speed is the skill speed times the shared speed fix, so running inherits a
        // raised attack speed.
        animator.speed = __skillSpeed * m_AnimatorSpeedFix;
        FaceDirection(DestDir);
        return base.Run();
    }
    /// <summary>
    /// 对外调用 立即旋转角色方向
    /// </summary>
    public override bool Run(Vector3 _dstPos, float _speed = 0)
    {
        // Turns to face the destination at once before the base run starts.
        FaceDirectionImmediately(_dstPos - transform.position);
        return base.Run(_dstPos, _speed);
    }

    /// <summary>
    /// 此函数可以从 comboInput 或者攻击类的行为中调用
    /// 会对实体有真正的作用
    /// </summary>
    /// <param name="_skillId"></param>
    public override bool Attack(int _skillId)
    {
        // Only an actor that is neither splitting now nor a split itself can spawn splits; any
        // split type other than None marks the actor as splitting.
        if (!isUnderSplit)
        {
            if (SplitController == null)//分身不再创建分身
            {
                RefSkill sd = RefSkill.GetRefData(_skillId);
                if (sd.SplitType != SplitType.None)
                {
                    isUnderSplit = true;
                }

                switch (sd.SplitType)
                {
                    case SplitType.Follow:
                        // Split delay and duration are configured in milliseconds, so 1500 becomes
                        // 1.5 seconds.
                        CreateSplit(sd.SplitNum, sd.SplitDelay_f / 1000.0f, sd.SplitDuration_f / 1000.0f);
                        break;
                    case SplitType.AI:
                        break;
                }
            }
        }
        // The base receives the action id, not the skill id; an unknown skill maps to action 0.
        return base.Attack(GetSkillActionId(_skillId));
    }

    #region 寻路攻击
    /// <summary>
    /// 追踪目标
    /// </summary>
    /// <param name="_TargetActor">行走的目的地</param>
    /// <param name="_distance">停下来的距离</param>
    public bool TrackingTargetActor(Actor _TargetActor, float _distance)
    {
        // Needs both this actor and the target to have a pathfinding agent; Run is only called
        // when a route was found.
        if (PathFindingAI == null)
        {
            CatDebugger.LogError("pathFindingAI == null");
            return false;
        }
        bool routeResult = PathFindingAI.GoToTarget(_TargetActor.PathFindingAI, _distance);
        return routeResult && Run();
    }
    /// <summary>
    /// 追踪目标位置
    /// </summary>
    /// <param name="_Dest">移动的目标位置</param>
    public bool TrackingTargetPosition(Vector3 _Dest)
    {
        bool routeResult = true;
        // Only x and z of the destination reach the pathfinder; PathFindingAI is used without a
        // null check here.
        routeResult = PathFindingAI.GoToPosition(new PF.Vector(_Dest.x, _Dest.z));

        return routeResult && Run();
    }
    #endregion 寻路攻击

    #region 声明动作函数
    // 入口时play动画，声明将要执行的动作，并且只有声明将要执行的动作，才会在下个Update周期触发动作。

    /// <summary>
    /// 被打的动作 并不会对实体产生作用
    /// </summary>
    public virtual bool Hurt()
    {

        // Each declaration method below follows one pattern: it writes the action id that
        // AnimationBegin will copy into currentAction, then restarts the matching state on layer 0
        // from normalized time 0.
        NextBaseLayerAction = ActionObj.HurtState;
        Animator.Play(baseLayer_HurtHash, 0, 0f);
        return true;
    }

    public virtual bool AttackedFly()
    {
        NextBaseLayerAction = AttackedFlyAction;
        #region animatorFSM
        Animator.Play("AttackedFly_22", 0, 0f);
        #endregion animatorFSM
        return true;
    }

    /// <summary>
    /// 击飞后的再入
    /// </summary>
    public virtual bool AttackedJuggle()
    {
        NextBaseLayerAction = AttackedJuggleAction;
        #region animatorFSM
        Animator.Play("KnockJuggle_1", 0, 0f);
        #endregion animatorFSM
        return true;
    }

    public virtual bool AttackedRestartJuggleDown()
    {
        // Declares the same action, 231, and plays the same state as AttackedJuggleDown.
        NextBaseLayerAction = AttackedJuggleDownAction;
        #region animatorFSM
        Animator.Play("KnockJuggle_2", 0, 0f);
        #endregion animatorFSM
        return true;
    }

    /// <summary>
    /// 击飞后下落状态
    /// </summary>
    public virtual bool AttackedJuggleDown()
    {
        NextBaseLayerAction = AttackedJuggleDownAction;
        #region animatorFSM
        Animator.Play("KnockJuggle_2", 0, 0f);
        #endregion animatorFSM

        return true;
    }

    /// <summary>
    /// 击飞落地
    /// </summary>
    public virtual bool AttackedJuggleGround()
    {
        NextBaseLayerAction = AttackedJuggleGroundAction;
        #region animatorFSM
        Animator.Play("KnockJuggle_3", 0, 0f);
        #endregion animatorFSM
        return true;
    }

    /// <summary>
    /// 击倒
    /// </summary>
    public virtual bool AttackedDown()
    {
        NextBaseLayerAction = AttackedDownAction;
        Animator.Play("AttackedDown_21", 0, 0f);
        return true;
    }

    public virtual bool BlackHole()
    {
        NextBaseLayerAction = BlackHoleAction;
        #region animatorFSM
        Animator.Play("BlackHole_40", 0, 0f);
        #endregion animatorFSM
        return true;
    }

    /// <summary>
    /// 倒地站起来
    /// </summary>
    public virtual bool StandUp()
    {
        // Only declares action 20 and plays no state.
        NextBaseLayerAction = StandUpAction;
        return true;
    }

    public virtual bool Roll()
    {
        #region animatorFSM
        Animator.Play("Roll_4", 0, 0f);
        #endregion animatorFSM
        NextBaseLayerAction = RollAction;
        return true;
    }

    public virtual bool Show()
    {
        #region animatorFSM
        // Goes through Play, which also clears any queued hit reaction; the result of Play is not
        // passed on.
        Play("Show_5", ShowAction);
        #endregion animatorFSM
        return true;
    }

    public virtual bool Vertigo()
    {
        #region animatorFSM
        return Play("Vertigo", VertigoAction);
        #endregion animatorFSM
    }

    public virtual bool Victory()
    {
        // Turns toward the camera first; the actor whose ref id is 1151 stops there and plays no
        // victory state.
        FaceDirectionImmediately(OrbitFollowCameraCtrl.Instance.cam.transform.position - Position);

        if (ActorData.Refdata.Id == 1151)
        {
            return true;
        }
        #region animatorFSM
        Animator.Play("Victory_6", 0, 0f);
        #endregion animatorFSM
        return true;
    }

    public virtual bool Lie(bool _now = true)
    {
        // With _now false, only the action is declared and the state is left to the animator.
        NextBaseLayerAction = LieAction;
        if (_now)
        {
            #region animatorFSM
            Animator.Play("Lie_30", 0, 0f);
            #endregion animatorFSM
        }
        return true;
    }

    public virtual bool LieHurt()
    {
        // Already in a lie-hurt state leads to LieHurt_2, lying leads to LieHurt_1, and knocked
        // down or flying plays LieHurt_1 but still returns false; any other state plays nothing
        // and returns false.
        if (AnimatorStateInfo_BaseLayer.IsName("LieHurt_1") ||
            AnimatorStateInfo_BaseLayer.IsName("LieHurt_2"))
        {
            LieHurt_2(true);
        }
        else if (AnimatorStateInfo_BaseLayer.IsTag("Lie"))
        {
            LieHurt_1(true);
        } 
        else if (AnimatorStateInfo_BaseLayer.IsTag("knockDown") || AnimatorStateInfo_BaseLayer.IsTag("knockFly"))
        {
            LieHurt_1(true);
            return false;
        }
        else
        {
            return false;
        }
        return true;
    }

    public virtual bool LieHurt_1(bool _now = true)
    {
        NextBaseLayerAction = LieHurtAction_1;
        if (_now)
        {
            #region animatorFSM
            Animator.Play("LieHurt_1", 0, 0f);
            #endregion animatorFSM
        }
        return true;
    }

    public virtual bool LieHurt_2(bool _now = true)
    {

        NextBaseLayerAction = LieHurtAction_2;
        if (_now)
        {
            #region animatorFSM
            Animator.Play("LieHurt_2", 0, 0f);
            #endregion animatorFSM
        }
        return true;
    }

    /// <summary>
    /// 击退
    /// </summary>
    public virtual bool knockBack(float _normalTime = -1f)
    {
        NextBaseLayerAction = AttackedBackAction;
        // A negative time starts the state from the beginning; 0.5 starts it halfway through.
        if (_normalTime < 0)
        {
            Animator.Play("AttackedBack_24", 0, 0f);
        }
        else
        {
            Animator.Play("AttackedBack_24", 0, _normalTime);
        }
        return true;
    }

    /// <summary>
    /// 朝目标方向移动一步
    /// </summary>
    public virtual bool Assault()
    {

        // Declares action 1000 without playing a state.
        NextBaseLayerAction = ActorAssaultState;
        return true;
    }
    #endregion 声明动作函数

    #region 完全打击感允许连击的Trigger
    /// <summary>
    /// Set by OnNextTeamComboTrigger and cleared at the start of each OnAttackAction, so it only
    /// reports triggers since the last attack began.
    /// </summary>
    private bool __nextTeamComboTrigger;
    public bool NextTeamComboTrigger { get { return __nextTeamComboTrigger; } }
    public void OnNextTeamComboTrigger()
    {
        __nextTeamComboTrigger = true;
    }
    #endregion

    /// <summary>
    /// 获取角色正在播放的技能Id
    /// </summary>
    public virtual int GetCurrentSkillId()
    {
        if (SFXEventHelperCache != null)
        {
            return SFXEventHelperCache.CurrentSkillId;
        }
        return 0;
    }

    public virtual int GetLastSkillId()
    {
        if (SFXEventHelperCache != null)
        {
            return SFXEventHelperCache.LastSkillId;
        }
        return 0;
    }

    /// <summary>
    /// 停止当前播放的技能
    /// </summary>
    public void StopCurrentSkill()
    {
        // Does nothing when no skill is playing; otherwise stops the skill's effect and, for
        // non-mob actors, sends an interruption message carrying the skill id.
        if (GetCurrentSkillId() != 0)
        {
            ActorSkillInfo skillInfo = ActorData.SkillMgr.GetSkillInfo(GetCurrentSkillId());
            if (skillInfo != null)
            {
                if (!string.IsNullOrEmpty(skillInfo.skillEffectName))
                {
                    Singleton<SFXPlay>.Instance.Stop(gameObject, skillInfo.skillEffectName);
                }
            }
            if (ActorType != EActorType.Mob)
            {
                objParams[0] = GetCurrentSkillId();
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorSkillInterruptted, objParams);
            }
        }
    }

    private void DeadProcess(int _hp)
    {
        // The subscription is disposed first so further HP values at or below zero do not run the
        // death process again.
        if (deadSubscribe != null)
        {
            deadSubscribe.Dispose();
        }

        // The stage's fight count goes down by one per death and never below zero.
        DungeonStage currentStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (currentStage != null)
        {
            if (currentStage.FightNum != null && currentStage.FightNum.Value > 0)
            {
                currentStage.FightNum.Value -= 1;
            }
        }

        if (changeBodySubscribe != null)
        {
            changeBodySubscribe.Dispose();
        }

        // The coroutine only starts on an active, enabled object; otherwise the rest of the death
        // sequence is skipped.
        if (gameObject != null && isActiveAndEnabled)
        {
            StartCoroutine(DoDeadProcess());
        }

        // A deformation partner dies together with this actor: it is marked not alive, loses its
        // HP subscription and controller, and runs its own death coroutine if active.
        if (DeformationActor != null)            //变身物体同步死亡
        {
            DeformationActor.ActorData.IsAlive.Value = false;
            if (DeformationActor.deadSubscribe != null)
            {
                DeformationActor.deadSubscribe.Dispose();
            }

            if (DeformationActor.Controller != null)
            {
                DeformationActor.Controller.enabled = false;
            }

            if (DeformationActor.gameObject != null && DeformationActor.isActiveAndEnabled)
            {
                DeformationActor.DoDeadProcessByDeformationActor();
            }

        }
    }

    /// <summary>
    /// Lets a deformation partner start this actor's death coroutine from its own DeadProcess.
    /// </summary>
    public void DoDeadProcessByDeformationActor()
    {
        StartCoroutine(DoDeadProcess());
    }

    #region PVP专用方法
    /// <summary>
    /// Ends both property subscriptions without running any death logic.
    /// </summary>
    public void PVPDispose()
    {
        if (deadSubscribe != null)
        {
            deadSubscribe.Dispose();
        }
        if (changeBodySubscribe != null)
        {
            changeBodySubscribe.Dispose();
        }
    }
    #endregion PVP专用方法

    /// <summary>
    /// 死亡流程
    /// </summary>
    protected virtual IEnumerator DoDeadProcess()
    {
        // Waits while a team skill is casting; a death deferred that way is treated like a mob
        // death below.
        animator.enabled = true;
        bool isTopDead = false;
        while (TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            isTopDead = true;
            yield return null;
        }
        // OnDead on the data runs after the wait, so the data only learns of the death once any
        // team skill is over.
        if (actorData == null)
        {
            CatDebugger.Log(name + "的ActorInfo在死亡的时候已经为空");
        }
        else
        {
            actorData.OnDead();
        }

        // Mobs and deferred deaths wait up to WaitDeadTime seconds, or until the stage completes;
        // an actor still knocked back, pulled by a black hole or staggered is then forced into
        // knock-down and slides backwards.
        if (ActorType == EActorType.Mob || isTopDead)
        {
            currentWaittingTime = 0f;

            while (currentWaittingTime < Singleton<GeneralDefine>.Instance.WaitDeadTime && !Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
            {
                currentWaittingTime += Time.deltaTime;
                yield return null;
            }
            if (ActorState == EActorBodyState.KnockBack || ActorState == EActorBodyState.BlackHole || ActorState == EActorBodyState.Staggered)
            {
                CatDebugger.Log("{0}为{1},死亡前状态为{2},执行attackdown逻辑", this.name, ActorType, ActorState);
                SetActorState(EActorBodyState.KnockDown, true);
                NextBaseLayerAction = AttackedDownAction;
                #region animatorFSM
                animator.CrossFade("AttackedDown_21", 0.3f, 0);
                #endregion animatorFSM

                // For 0.5 seconds the actor moves by -Direction per second, so a unit Direction
                // slides it 0.5 units back.
                float KnockDelta = 0.5f;
                while (KnockDelta > 0)
                {
                    KnockDelta -= Time.deltaTime;
                    DoMove(-Direction * Time.deltaTime);
                    yield return null;
                }
            }
        }

        // The dead animation only plays when the dead state is allowed, and never for UGC
        // buildings.
        if (ActorState != EActorBodyState.Dead)
        {
            if (IsCanSetNewState(EActorBodyState.Dead))
            {
                if (ActorType != EActorType.UGCBuild)
                {
                    Dead();
                    attackedDeal.NextAtkDealState = EActorBodyState.Dead;
                }
            }
        }

        // Actors in deformation state are kept in the battle manager.
        if (!isDeformationState)
        {
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.DelActor(InstId);
        }
        OnDead();
        DeadBubble();

        #region 角色死亡动画
        // The death animation length is configured in milliseconds.
        yield return new WaitForSeconds(actorData.Refdata.deadAnimDuration / 1000f);
        #endregion 角色死亡动画

        #region AABattle
        // UGC mobs other than model 116 take the attacker or defender dead material; every other
        // actor takes the common dead material.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && actorData.Refdata.ActorType == EActorType.Mob && actorData.Refdata.ModelId != 116)
        {
            if (actorData.FighterType == EFighterType.Attacker)
            {
                SwitchMatByType(ActorMatType.UGCAttackDead, actorData.Refdata);
            }
            else
            {
                SwitchMatByType(ActorMatType.UGCDefendDead, actorData.Refdata);
            }
        }
        else
        {
            SwitchMatByType(ActorMatType.Dead, actorData.Refdata);
        }
        #endregion AABattle
        #region Fix死亡后镜头自动跟踪问题
        // The camera stops following a dead actor.
        if (OrbitFollowCameraCtrl.Instance.traceTarget == transform)
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = null;
        }
        #endregion Fix死亡后镜头自动跟踪问题

        // The ground height is kept before DeadGroundHeight stops RefreshGroundHeight and
        // OnAnimatorMove from snapping the body back up, so it can sink below the ground.
        float cachedGroundHeight = GroundHeight;
        DeadGroundHeight = true;

        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }
        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Call();
        }

        HideBubble();
        // The dissolve value falls from 3 at 1.5 per second, which takes 2 seconds; once it drops
        // below 1.5, after the first second, the body also sinks by twice the radius per second.
        float lastWaitTime = 3.0f;
        float lastMoveDis = 0f;
        float checkRadius = ActorRadius * 2;

        // Actors in free fall skip both the dissolve and the sinking.
        if (!IsFreeFallFromGround)
        {
            #region 消融
            while (lastWaitTime > 0)
            {
                lastWaitTime -= Time.deltaTime * 1.5f;

                if (BodyRender != null)
                {
                    BodyRender.material.SetFloat(__dissolvePropertyId, lastWaitTime);
                }
                if (WeaponRender != null)
                {
                    WeaponRender.material.SetFloat(__dissolvePropertyId, lastWaitTime);
                }

                if (lastWaitTime < 1.5f)
                {
                    lastMoveDis = Position.y - Time.deltaTime * checkRadius;
                    #region fix死亡后报错问题
                    Position = new Vector3(Position.x, lastMoveDis, Position.z);
                    #endregion fix死亡后报错问题
                }
                #region 角色复活时进行终止操作
                // If HP turns positive during the dissolve, the actor has been revived and the
                // coroutine ends at once, skipping the cleanup below.
                if (actorData.Properties.Hp.Value > 0)
                {
                    yield break;
                }
                #endregion 角色复活时进行终止操作
                yield return null;
            }
            #endregion 消融

            // After the dissolve, the body keeps sinking until it is more than twice its radius
            // below the cached ground height.
            while (CatMathUtil.CompareTo(Position.y, cachedGroundHeight - checkRadius) >= 0)
            {
                lastMoveDis = Position.y - Time.deltaTime * checkRadius;
                Position = new Vector3(Position.x, lastMoveDis, Position.z);
                yield return null;
            }
        }
        DeadGroundHeight = false;


        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Clear();
        }

        // The pooled object is put back into idle and normal state with no queued hit reaction or
        // damage numbers, then the FSM, animator and controller are switched off until OnReborn.
        NextBaseLayerAction = BaseActionObj.IdleState;

        #region animatorFSM
        animator.Play(Idle_StateName);
        #endregion animatorFSM

        SetActorState(EActorBodyState.Normal, true);
        attackedDeal.NextAtkDealState = EActorBodyState.None;
        headUpNumQueue.Clear();

        if (animatorFSM != null)
        {
            animatorFSM.Clear();
        }
        if (Animator != null)
        {
            Animator.enabled = false;
        }
        if (Controller != null)
        {
            Controller.enabled = false;
        }
    }

    /// <summary>
    /// Only sets the HP to its dead value; the HP subscription from OnBorn runs the death process.
    /// </summary>
    public void KillSelf()
    {
        if (actorData != null)
        {
            actorData.DeadPropertiesHp();
        }
    }

    /// <summary>
    /// 当创建几个还是从内存池里取都是通过 实体工厂，当生成一个实体之后会调用OnBorn();
    /// 不可逆转的Born
    /// </summary>
    public virtual void OnBorn()
    {
        // OnReborn restores the pooled object first; AI control starts only if the actor does not
        // wait to be shown.
        OnReborn();

        EnableAIControl(!ActorData.IsNeedShow);

        DisableFreeFallFromGround();

        // Fires for every HP value at or below zero until DeadProcess disposes it.
        deadSubscribe = actorData.Properties.Hp.Where(a => a <= 0).Subscribe(DeadProcess);

        // UGC buildings never change body size, so they get no body-change subscription.
        if (ActorType == EActorType.UGCBuild)
        {
            return;
        }

        // Set to true right before subscribing, because a UniRx ReactiveProperty sends its current
        // value on subscription and ChangeBody must ignore that first value.
        isFirstTimeChangeBody = true;
        changeBodySubscribe = actorData.Properties.BodyChage.Subscribe(x => ChangeBody(x));
    }
    bool isFirstTimeChangeBody = true;
    /// <summary>
    ///  d体型系数赋值 
    /// 增加取值为0的逻辑，0恢复体型为最初状态
    /// </summary>
    /// <param name="_vale"></param>
    void ChangeBody(int _vale)
    {
        // The first value after subscribing is only the starting value and is ignored.
        if (isFirstTimeChangeBody)
        {
            isFirstTimeChangeBody = false;
            return;
        }
        // 0 scales back to the configured actor scale over 2 seconds; any other value adds value *
        // 0.0001 to each axis, so 5000 adds 0.5 over 2 seconds and repeated values keep adding.
        if (_vale == 0)
        {
            var scale = actorData.Refdata.ActorScale;
            var targetScale = new Vector3(scale, scale, scale);
            iTween.ScaleTo(gameObject, targetScale, 2);

        }
        else
        {  //体型系数/10000
            Vector3 scale = new Vector3(_vale, _vale, _vale) * 0.0001f;
            iTween.ScaleAdd(gameObject, scale, 2);
        }
    }

    /// <summary>
    /// 针对内存池里取都是通过 实体工厂的 Born
    /// 可修改 ,是一个可逆转的Born
    /// </summary>
    public virtual void OnReborn()
    {
        // Switches back on the behaviours OnDead switched off, then empties the list.
        foreach (var behaviour in disableObjList)
        {
            if (behaviour != null)
            {
                behaviour.enabled = true;
            }
        }

        // UGC mode players and other non-mob, non-building actors get the in-game material again.
        animator.enabled = true;
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && ActorData.ActorType != EActorType.UGCBuild
            && ActorData.ActorType != EActorType.Mob && ActorData.ActorType != EActorType.Elite)
        {
            SwitchMatByType(ActorMatType.InGame, ActorData.Refdata);
        }
        // The dissolve is reset to 3, the value the death dissolve starts from, and the BaTi value
        // to 0.
        if (BodyRender != null)
        {
            BodyRender.material.SetFloat(__dissolvePropertyId, 3);
            BodyRender.material.SetFloat(baTiPropertyId, 0);
        }
        if (WeaponRender != null)
        {
            WeaponRender.material.SetFloat(__dissolvePropertyId, 3);
        }

        if (Controller != null)
        {
            Controller.enabled = true;
        }

        disableObjList.Clear();

        // Any queued hit reaction from before the death is dropped.
        if (attackedDeal != null && attackedDeal.NextAtkDealState != EActorBodyState.None)
        {
            attackedDeal.NextAtkDealState = EActorBodyState.None;
        }
    }

    public virtual void OnDead()
    {
        // Switching off AI before adding it to the list also stops its pathfinding through
        // EnableAIControl.
        EnableAIControl(false);

        if (SFXEventHelperCache != null)
        {
            SFXEventHelperCache.Clear();
        }

        // Entries may be null; the loop below and OnReborn both skip them.
        disableObjList.Add(AI);
        disableObjList.Add(SFXEventHelperCache);
        disableObjList.Add(pathFindingAI);

        foreach (var behaviour in disableObjList)
        {
            if (behaviour != null)
            {
                behaviour.enabled = false;
            }
        }

        TargetActor = null;
        HideLifeBar();
        // The dead body moves to the collision-ignoring layer so other units pass through it.
        gameObject.layer = Layer.IngoreCollisionLayer;

        if (GuideArrow != null)
        {
            GuideArrowMgr.Recycle(GuideArrow);
            GuideArrow = null;
        }


        #region NeedHideEffect
        // Effects listed on a NeedHideEffect component are hidden on death.
        NeedHideEffect needHideEffect = GetComponent<NeedHideEffect>();
        if (needHideEffect != null)
        {
            if (needHideEffect.effectList.Count > 0)
            {
                for (int i = 0; i < needHideEffect.effectList.Count; i++)
                {
                    if (needHideEffect.effectList[i] != null)
                    {
                        needHideEffect.effectList[i].SetActive(false);
                    }
                }
            }
        }
        #endregion NeedHideEffect

        #region 各种timer（抬头UI）
        if (ActionController != null)
        {
            ActionController.IsStarted = false;
        }

        #endregion

        // The hit placeholder is put back under this actor and hidden.
        if (AttackedDeal != null && AttackedDeal.placeholderGO != null)
        {
            AttackedDeal.placeholderGO.transform.SetParent(transform);
            AttackedDeal.placeholderGO.SetActive(false);
        }
    }

    /// <summary>
    /// The life bar, bubble and weapon effects are released before the base class destroys the
    /// object.
    /// </summary>
    public override void DestroyObject()
    {
        HideLifeBar();
        HideBubble();
        CleanWeapon();
        base.DestroyObject();
    }

    /// <summary>
    /// 屏蔽角色间的碰撞
    /// </summary>
    /// <param name="_ignore"></param>
    public void IgnoreUnitCollisions(bool _ignore)
    {
        // Turning on twice keeps the first saved layer, because the second call returns as soon as
        // the object is already on the ignore layer.
        if (_ignore)
        {
            if (gameObject.layer == Layer.IngoreCollisionLayer)
                return;
            backupLayer = gameObject.layer;
            gameObject.layer = Layer.IngoreCollisionLayer;
        }
        else
        {
            // Restores only when a non-zero layer was saved, so turning off without turning on
            // first leaves the layer as it is.
            if (backupLayer != 0)
                gameObject.layer = backupLayer;
        }
    }

    protected override void AnimationBegin(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        // Entering any non-attack state while an attack is still running counts as an
        // interruption: a message with the last skill id is sent and both completion flags are
        // set.
        if (!(_enterStateInfo.IsTag(AnimationStateTag_Skill) ||
                _enterStateInfo.IsTag(AnimationStateTag_AttackCombo) ||
                _enterStateInfo.IsTag(AnimationStateTag_TeamSkill) ||
                _enterStateInfo.IsTag(AnimationStateTag_Roll) ||
                _enterStateInfo.IsTag(AnimationStateTag_UGCSkill)))
        {
            if (!IsAttackComplete)
            {
                int skillId = GetLastSkillId();
                objParams[0] = skillId;
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorSkillInterruptted, objParams);

                IsCommonAttackComplete = true;
                IsAttackComplete = true;
            }
        }

        // The declared action becomes the current one only now, when the new state has really
        // begun.
        IsTrrigerAnimationEnd = false;
        currentAction = NextBaseLayerAction;

        // Splits receive the same state change.
        if (Splits != null)
        {
            for (int index = 0; index < Splits.Count; index++)
            {
                BodySplitController Split = Splits[index].SplitController;
                if (Split != null)
                {
                    Split.AnimationBegin(0, _enterStateInfo);
                }
            }
        }
        base.AnimationBegin(_layer, _enterStateInfo, _exitStateInfo);

    }

    /// <summary>
    /// The end event is always reported for layer 0, whatever layer the caller passes.
    /// </summary>
    protected override void AnimationEnd(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        // 此处传回的是一个结束层级
        base.AnimationEnd(0, _enterStateInfo, _exitStateInfo);
    }

    /// <summary>
    /// Crowd control can forbid movement before the base checks run; underControlMgr must exist.
    /// </summary>
    public override bool IsActorCanMove(Vector3 _dstPos)
    {
        if (!underControlMgr.CanMove)
        {
            return false;
        }
        return base.IsActorCanMove(_dstPos);
    }

    public bool PositionInDoor(Vector3 _pos)
    {
        // Samples the straight line from here to _pos every two radii: a distance of 5 with radius
        // 1 gives (int)(5 / 2) + 1 = 3 samples, at 0, 2 and 4 units.
        float dist = Vector2.Distance(new Vector2(Position.x, Position.z), new Vector2(_pos.x, _pos.z));
        int segment = (int)(dist / (GetRadius() * 2)) + 1;
        Vector3 Target_dir = (_pos - Position).normalized;
        for (int j = 0; j < segment; j++)
        {
            Vector3 centerpos = Position + j * Target_dir * GetRadius() * 2;
            // A sample outside every pathfinding polygon counts as blocked.
            if (PF.MovingObject.GetPointInPolygonIndex(centerpos) == -1)
            {
                return true;
            }

            Collider[] doorcolliders = Physics.OverlapSphere(centerpos, GetRadius(), Layer.DefaultMask);

            for (int i = 0; i < doorcolliders.Length; i++)
            {
                // A collider whose name contains "Door" is expected to have a Door on its parent;
                // a closed door blocks.
                if (doorcolliders[i].name.IndexOf("Door") != -1)
                {
                    Door door = doorcolliders[i].transform.parent.GetComponent<Door>();
                    if (door.State == DoorState.Close)  //地图的闸门关闭时，这个区域视为障碍物
                    {
                        return true;
                    }
                }
            }
            // Also checks from _pos back towards this actor for living opposing units on the
            // opposing faction's layer.
            int unitMask = (ActorData.FighterType == EFighterType.Attacker) ? Layer.MobLayerMask : Layer.PlayerLayerMask;
            Collider[] colliders = Physics.OverlapSphere(_pos - j * Target_dir * GetRadius() * 2, GetRadius(), unitMask);
            foreach (Collider col in colliders)
            {
                Actor Temp = col.GetComponent<Actor>();
                if (Temp != null)
                {
                    if (actorData.FighterType != Temp.actorData.FighterType && !Temp.IsDead)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    protected override bool DoMove(Vector3 _motion, bool _force = false)
    {
        bool retval = base.DoMove(_motion, _force);
        return retval;
    }

    /// <summary>
    /// When the previous state was a skill or combo attack and the new one is a hit, control, roll,
    /// team skill or vertigo state, the skill was cut off: the main hero's cast bar is told and the
    /// effect helper gets the old state's hash.
    /// </summary>
    protected override void OnAnimatorMove()
    {
        if (lastStateInfo.IsTag("Skill") || lastStateInfo.IsTag("Attack_Combo"))
        {
            var stateInfo = AnimatorStateInfo_BaseLayer;
            if (stateInfo.IsTag("knockBack")
                || stateInfo.IsTag("Hurt")
                || stateInfo.IsTag("knockDown")
                || stateInfo.IsTag("knockFly")
                || stateInfo.IsTag("Dead")
                || stateInfo.IsTag("BlackHole")
                || stateInfo.IsTag("Lie")
                || stateInfo.IsTag("KnockJuggle")
                || stateInfo.IsTag("Roll")
                || stateInfo.IsTag("TeamSkill")
                || stateInfo.IsName("Vertigo"))
            {
                if (Singleton<PlayerMgr>.Instance.GetMainHero() != null && InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                {
                    MsgSender.SendMsg(SendType.HeroSkillLoadingInterrupt);
                }
                SFXEventHelperCache.OnSkillInterupt(lastStateInfo.nameHash);
            }
        }
        base.OnAnimatorMove();

        #region animatorFSM

        if (animator != null)
        {
            #region fsm trigger
            // The state callback gets the tag of the current state, before any transition is taken
            // into account.
            var stateInfo = AnimatorStateInfo_BaseLayer;
            if (OnAnimationState != null)
            {
                OnAnimationState(stateInfo.tagHash);
            }

            // During a transition the next state is used, so a state change is noticed when the
            // transition starts.
            if (animator.IsInTransition(0))
            {
                stateInfo = animator.GetNextAnimatorStateInfo(0);
            }

            // End then Begin run once per change of state name; splits are told the previous state
            // ended.
            if (lastStateInfo.nameHash != stateInfo.nameHash)
            {
                AnimationEnd(0, stateInfo, lastStateInfo);
                AnimationBegin(0, stateInfo, lastStateInfo);

                if (Splits != null)
                {
                    for (int index = 0; index < Splits.Count; index++)
                    {
                        BodySplitController Split = Splits[index].SplitController;
                        if (Split != null)
                        {
                            Split.OnAnimationEnd(0, lastStateInfo);
                        }
                    }
                }
            }

            // Move-state processing waits until the transition has finished.
            if (AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Move))
            {
                if (!animator.IsInTransition(0))
                {
                    ProcessMove();
                }
            }
            // Stored so the next frame compares against this state.
            lastStateInfo = stateInfo;
            #endregion fsm trigger
        }
        #endregion animatorFSM

        // Root motion moves the actor only while not idle, when the animator has and applies root
        // motion, the actor is alive, the environment is not Present, and the body state is Normal
        // or TeamSkill.
        if (!IsIdle && animator.hasRootMotion && animator.applyRootMotion && ActorData != null && !ActorData.IsDead() && GeneralDefine.actorEnvironment != ActorEnvironment.Present)
        {
            if (ActorState == EActorBodyState.Normal || ActorState == EActorBodyState.TeamSkill)
            {
                var rootPos = animator.rootPosition;
                if (rootPos != Position)
                {
                    #region  根骨骼在移动时检测与杂物的碰撞。
                    // An attacking actor not on the collision-ignoring layer does not move when
                    // the next position collides with another group, and also skips the ground
                    // snap below.
                    if (IsAttacking)
                    {
                        if (gameObject.layer != Layer.IngoreCollisionLayer)
                        {
                            Vector3 nextPos = Position + animator.deltaPosition;
                            var route = pathFindingAI.CollideWithOtherGroup(nextPos, 0);
                            if (route != null)
                            {
                                return;
                            }
                        }
                    }
                    #endregion 根骨骼在移动时检测与杂物的碰撞。
                    if (ActorType == EActorType.Mob || ActorType == EActorType.Elite)
                    {
                        DoMove(animator.deltaPosition);
                    }
                    else
                    {
                        // In multi-dungeon stages, non-mob actors ignore root motion during
                        // "RunStop_1", "RunIdle" or the transition whose name hash equals the
                        // literal in this condition.
                        if (Singleton<StageMgr>.Instance.Stage is MultiDungeonStage)
                        {
                            if (AnimatorStateInfo_BaseLayer.IsName("RunStop_1") || AnimatorStateInfo_BaseLayer.IsName("RunIdle") || AnimatorTransitionInfo_BaseLayer.nameHash == 1895795889)
                            {
                                return;
                            }
                        }
                        DoMove(animator.deltaPosition);
                    }
                }

                // Snaps height to the ground unless the dead sinking is running or a team skill is
                // casting.
                if (GroundHeightValidate && DeadGroundHeight == false && TeamSkillManager.Instance != null && !TeamSkillManager.Instance.IsTeamSkillCasting)
                {
                    float tmpHeight = groundHeight;
                    Position = new Vector3(this.Position.x, tmpHeight, this.Position.z);
                }
            }
        }
    }
    #endregion 行为

    #region 战斗模块
    public virtual void OnHit(HitData _hitData)
    {
    }

    public long CurrentSkillInstId
    {
        get { return __currentSkillInstId; }
    }

    /// <summary>
    /// 创建小怪
    /// </summary>
    /// <param name="_basePosition">生成点</param>
    /// <param name="_summon_pos">相对坐标</param>
    /// <param name="_summonId"></param>
    /// <param name="_coefficient"></param>
    /// <param name="_life_time">召唤物存在时间(毫秒)</param>
    public void CreateSummon(Transform _basePosition, List<Vector3> _summon_pos, int _summonId, float _coefficient, int _life_time, int _skill_id, bool _needShow)
    {
        // Ref actor 116 summons only one copy when it has no splits, even if several positions are
        // given.
        int summonCount = _summon_pos.Count;
        if (actorData.Refdata.Id == 116 && Splits != null && Splits.Count == 0 && _summon_pos.Count > 1)
        {
            summonCount = 1;
        }
        RefSkill skillD = RefSkill.GetRefData(_skill_id);
        for (int i = 0; i < summonCount; i++)
        {
            // Positions are local to _basePosition and then moved to the nearest reachable point
            // from this actor.
            Vector3 summon_position = _basePosition.TransformPoint(_summon_pos[i]);

            summon_position = PF.MovingObject.GetNearestPosition(Position, summon_position, GetRadius(), false);

            //Fix AABattle召唤物召唤问题

            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            {
                // In UGC mode, a point on a non-walkable tile is replaced by this actor's own
                // position.
                UGCModuleBattleManager currentStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
                Vector2 tilePos = currentStage.GetTileByVector3(summon_position);
                int index = currentStage.StageCache.mapInfo.walkableList.IndexOf(tilePos);
                if (index == -1)
                {
                    summon_position = this.Position;
                }
            }

            ActorSummonInfo actor = ActorData.SummonMgr.CreateSummonInfo(_summonId, summon_position, _coefficient, _needShow);
            // A summon of the same model takes the caster's unique weapon; defenders always use
            // weapon 1.
            if (actor.ActorData.Refdata.ModelId == actorData.Refdata.ModelId)
            {
                int weaponId = HeroModule.BizHero.GetUniqueWeapon(actorData.Refdata.Id);
                if (actorData != null && actorData.FighterType == EFighterType.Defencer)
                {
                    weaponId = 1;
                }
                actor.ActorData.Actor.Changeweapon(actorData.Refdata, weaponId);
            }
            // Integer division of milliseconds: 2500 gives 2 seconds, and anything below 1000
            // gives 0.
            actor.duration = _life_time / 1000;
            ActorData.SummonMgr.AddSummonInfo(actor);
            // The appear effect only plays when SummonEffect is set, and the disappear effect name
            // is only copied then.
            if (!string.IsNullOrEmpty(ActorData.Refdata.SummonEffect))
            {
                actor.DisappearEffect = ActorData.Refdata.SummonDisappearEffect;
                Singleton<SFXPlay>.Instance.PlayInPos(summon_position, ActorData.Refdata.SummonEffect, transform.localScale.x);
            }
            // The summon is hidden for one frame and then shown.
            actor.ActorData.Actor.WaitForShowModel();

            // Summons of ref actor 116 start the caster's skill state at the caster's current
            // normalized time, so both animations stay in step.
            if (ActorData.Refdata.Id == 116)
            {
                actor.ActorData.Actor.Animator.Play(UnityEngine.Animator.StringToHash(skillD.AnimatorStateName), 0, Animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
            }
            actor.ActorData.Actor.Direction = this.Direction;
            actor.ActorData.Parent = ActorData;
        }
    }
    #endregion 战斗模块

    #region 召唤小怪的隐藏逻辑
    /// <summary>
    /// Hides now and shows on the next frame; the coroutine is started by name, so StopCoroutine
    /// with the same name can cancel it.
    /// </summary>
    public void WaitForShowModel()
    {
        #region animatorFSM
        ShowModel(false);
        #endregion animatorFSM
        StartCoroutine("_WaitForShowModel");
    }

    IEnumerator _WaitForShowModel()
    {
        yield return null;
        #region animatorFSM
        ShowModel(true);
        #endregion animatorFSM
    }
    #endregion 召唤小怪的隐藏逻辑

    #region Utility
    public void ScaleParticles(float _size)
    {
        // Includes inactive particle systems; the factors compound, so scaling by 2 twice gives 4
        // times the original.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startSpeed *= _size;
            particles[i].startSize *= _size;
        }
    }
    #endregion Utility

    #region 技能阶段
    /// <summary>
    /// Reads true only when the animator flag and IsCommonAttackComplete are both set; in
    /// exhibition reads are always true and writes are ignored.
    /// </summary>
    public bool IsAttackComplete
    {
        set
        {
            if (exhibition)
            {
                return;
            }
            Animator.SetBool(attackCompleteParamterHash, value);
        }

        get
        {
            if (exhibition)
            {
                return true;
            }

            return animator.GetBool(attackCompleteParamterHash) && IsCommonAttackComplete;
        }
    }

    /// <summary>
    /// Backed by its own animator bool; exhibition behaves as above.
    /// </summary>
    public bool IsCommonAttackComplete
    {
        set
        {
            if (exhibition)
            {
                return;
            }
            Animator.SetBool(commonAttackCompleteParamterHash, value);
        }

        get
        {
            if (exhibition)
            {
                return true;
            }

            return animator.GetBool(commonAttackCompleteParamterHash);
        }
    }

    public virtual void OnAttackComplete(int _skillId)
    {
        if (ActorData != null)
        {
            int skillIdTemp = _skillId;
            // 0 means the skill now playing.
            if (skillIdTemp == 0)
            {
                skillIdTemp = GetCurrentSkillId();
            }
            // Normal attacks complete the common flag; every other skill completes the attack
            // flag.
            if (ActorData.Refdata.normalAttack.Contains(skillIdTemp))
            {
                IsCommonAttackComplete = true;
            }
            else
            {
                IsAttackComplete = true;
            }
            // Non-mob actors report completion by skill category; a skill in none of the
            // categories reports only when its id ends in 81 (id % 100 == 81, for example 10581),
            // and the message carries the original argument.
            if (ActorType != EActorType.Mob)
            {
                if (actorData.Refdata.OffsettingSkillId == skillIdTemp)
                {
                    objParams[0] = skillIdTemp;
                    objParams[1] = this;
                    MsgSender.SendMsg(SendType.ActorCastOffsettingSkillComplete, objParams);
                }
                else if (actorData.SkillMgr.mobaSkillInfoDict.ContainsKey(skillIdTemp))
                {
                    objParams[0] = skillIdTemp;
                    objParams[1] = this;
                    MsgSender.SendMsg(SendType.ActorCastSkillComplete, objParams);
                }
                else if (actorData.Refdata.TeamSkillId == skillIdTemp)
                {
                    if (ActorType == EActorType.Player)
                    {
                        objParams[0] = skillIdTemp;
                        objParams[1] = this;
                        MsgSender.SendMsg(SendType.ActorCaskTeamSkillComplete, objParams);
                    }
                }
                else if (ActorData.Refdata.RageSkill_1_Ids.Contains(skillIdTemp))
                {
                    objParams[0] = skillIdTemp;
                    objParams[1] = this;
                    MsgSender.SendMsg(SendType.ActorCaskRageSkillComplete, objParams);
                }
                else
                {
                    
                    if (skillIdTemp % 100 == 81)
                    {
                        objParams[0] = _skillId;
                        objParams[1] = this;
                        MsgSender.SendMsg(SendType.ActorCastSkillComplete, objParams);
                    }
                }
            }
        }

        // A target that died during the attack is dropped.
        if (TargetActor != null)
        {
            if (TargetActor.ActorData != null)
            {
                if (TargetActor.ActorData.IsDead())
                    TargetActor = null;
            }
        }

        // An all-under-control buff removes buff effect 9999; actorData must be set, because this
        // part runs even when the data was null above.
        if (actorData.BuffMgr.Has(ActorPropertyType.AllUnderControl))
        {
            actorData.BuffMgr.DelBuffEffect(9999);
        }

    }
    #endregion 技能阶段
    /// <summary>
    /// 包含一切释放动作交互
    ///     1.出发释放Moba技能等待战场事件
    /// </summary>
    public virtual void OnAttackAction(int _skillId)
    {
        #region 技能相关
        // The skill speed is reset before the null check, so even an actor without data leaves
        // here with speed 1.
        __skillSpeed = 1f;
        if (actorData == null)
            return;

        // Clears the team combo trigger for the attack that starts now.
        __nextTeamComboTrigger = false;

        ActorSkillInfo skillInfo = actorData.SkillMgr.GetSkillInfo(_skillId);
        // Moba skill cooldown starts here, before checking that skill info exists.
        if (actorData.Refdata.mobaSkillIds.Contains(_skillId))
        {
            ActorMobaSkillInfo mobaskillinfo = actorData.SkillMgr.GetMobaSkillInfo(_skillId);
            mobaskillinfo.SetMobaSkillCD(Time.time);
        }
        if (skillInfo == null)
        {
            CatDebugger.LogWarning("技能数据为空 " + actorData.Actor.name + ", skill id : " + _skillId);
        }
        else
        {
            // Normal attacks clear only the common flag; other skills clear the attack flag and
            // force the common flag true, so IsAttackComplete then depends only on the attack
            // flag.
            if (ActorData.Refdata.normalAttack.Contains(_skillId))
            {
                IsCommonAttackComplete = false;
            }
            else
            {
                IsAttackComplete = false;
                if (!IsCommonAttackComplete)
                {
                    IsCommonAttackComplete = true;
                }
            }
            // Only skills with a cooldown start one.
            if (skillInfo.GetSkillCDTime() != 0f)
            {
                skillInfo.SetSkillCDTime(Time.time);
            }

            // The main hero's cast bar starts for skills with a cast time.
            if (skillInfo.Refdata.CastTime > 0 && Singleton<PlayerMgr>.Instance.GetMainHero() != null && Singleton<PlayerMgr>.Instance.GetMainHero().InstId == InstId)
            {
                MsgSender.SendMsg(SendType.HeroSkillLoadingStart, skillInfo.Refdata.CastTime);
            }
        }

        // Non-mob actors announce the cast by category; rage skills also spend their
        // AngerRequirement, and only first-pattern rage skills count their use.
        if (ActorType != EActorType.Mob)
        {
            if (actorData.Refdata.OffsettingSkillId == _skillId)
            {
                objParams[0] = _skillId;
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorCastSpecialSkill, objParams);
            }
            else if (actorData.SkillMgr.mobaSkillInfoDict.ContainsKey(_skillId))
            {
                objParams[0] = _skillId;
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorCastSkill, objParams);
            }
            else if (actorData.Refdata.TeamSkillId == _skillId)
            {
                if (ActorType == EActorType.Player)
                {
                    objParams[0] = _skillId;
                    objParams[1] = this;
                    MsgSender.SendMsg(SendType.ActorCastTeamSkill, objParams);
                }
            }
            else if (ActorData.Refdata.RageSkill_1_Ids.Contains(_skillId))
            {
                objParams[0] = _skillId;
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorCastRageSkill, objParams);
                actorData.AddRage(-skillInfo.Refdata.AngerRequirement, false);
                actorData.GrandTotalRangeUseTime(_skillId);
            }
            else if (ActorData.Refdata.RageSkill_2_Ids.Contains(_skillId))
            {
                objParams[0] = _skillId;
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorCastRageSkill, objParams);
                actorData.AddRage(-skillInfo.Refdata.AngerRequirement, false);
            }
            else
            {
                if (_skillId % 100 == 81)
                {
                    objParams[0] = _skillId;
                    objParams[1] = this;
                    MsgSender.SendMsg(SendType.ActorCastSkill, objParams);
                }
                else
                {
                    // Any other skill, including normal attacks, whose id does not end in 81 runs
                    // at the attack speed multiplier; mobs never reach this branch and stay at
                    // speed 1.
                    __skillSpeed = __atkSpeedBounus;
                }
            }
        }
        // With an attack bonus of 1.3 and a speed fix of 1, the animator plays at 1.3.
        AnimatorSpeed = __skillSpeed * m_AnimatorSpeedFix;

        #endregion 技能相关
        // Caster buffs, DOTs and shields apply only in standalone play and never for split copies.
        if (skillInfo != null)
        {
            if (!isSpirit)    //分身不产生任何技能BUFF
            {
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    for (int i = 0; i < skillInfo.Refdata.CasterBuff.Count; i++)
                    {
                        actorData.BuffMgr.AddBuff(skillInfo.Refdata.CasterBuff[i], skillInfo.SkillId, this);
                    }

                    for (int i = 0; i < skillInfo.Refdata.CasterDot.Count; i++)
                    {
                        actorData.DotMgr.Add(skillInfo.Refdata.CasterDot[i], actorData, _skillId);
                    }

                    for (int i = 0; i < skillInfo.Refdata.CasterShields.Count; i++)
                    {
                        actorData.ShieldMgr.Add(skillInfo.Refdata.CasterShields[i], actorData);
                    }
                }
            }
        }

        #region 攻击时顶住目标
        // In standalone play, an actor overlapping a live target steps away by one frame's
        // movement so the two do not stand inside each other.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone &&
            targetActor != null && !targetActor.ActorData.IsDead())
        {
            Vector3 ch_pos = targetActor.Position;
            ch_pos.y = Position.y;

            float distanceSqr = Vector3.SqrMagnitude(ch_pos - Position);
            float mRadius = GetRadius() + targetActor.GetRadius();
            float sqrMRadius = mRadius * mRadius;

            if (distanceSqr < sqrMRadius)
            {
                Vector3 movedir = Position - targetActor.Position;
                movedir.y = Position.y;
                movedir.Normalize();
                movedir = Position + movedir * MoveSpeed * Time.deltaTime;
                MoveToDest(movedir, false);
            }
        }
        #endregion 攻击时顶住目标

        int starSoulValue = 0;
        // Star soul effects are triggered on every attack.
        actorData.StarSoulMgr.TriggerWhenAttack(null, ref starSoulValue);
    }

    #region 技能接口
    /// <summary>
    /// Returns 0 for a skill with no registered action.
    /// </summary>
    public int GetSkillActionId(int _skillId)
    {
        if (skillToActionIdDict.ContainsKey(_skillId))
            return skillToActionIdDict[_skillId];
        return 0;
    }

    public int GetActionSkillId(int _actionId)
    {
        if (actionToSkillIdDict.ContainsKey(_actionId))
            return actionToSkillIdDict[_actionId];
        return 0;
    }

    public virtual int GetSkillIdFromSkillIndex(int _skillIndex)
    {
        // Indexes 9001 and 9002 are used as action ids directly and throw if missing; any other
        // index n becomes action 2000 + n, so 3 reads action 2003.
        if (_skillIndex == 9002 || _skillIndex == 9001)
            return actionToSkillIdDict[_skillIndex];
        return GetActionSkillId(ActorSkillIdBase + _skillIndex);
    }

    /// <summary>
    /// Normalized time of the action that the skill maps to.
    /// </summary>
    public float GetSkillNormalizeTime(int _skillId)
    {
        int actionId = GetSkillActionId(_skillId);
        return GetActionNormalizeTime(actionId);
    }

    #endregion 技能接口

    #region 气泡相关
    /// <summary>
    /// Does nothing without a dungeon stage, when the bubble limit is reached, or when the language
    /// table has no text for the key; Show then receives the key, not the looked-up text.
    /// </summary>
    public void InitBubble(string _content, PlayBubbleType _bubbleType)
    {
        DungeonStage dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (dungeon == null)
            return;
        if(dungeon.PlayBubbleMgr.IsMaxNum())
        {
            return;
        }
        string str = GameMessage.GetLang(_content);
        if (string.IsNullOrEmpty(str))
        {
            CatDebugger.Log("语言表找不到该KEY或者该KEY内容为空字段" + _content);
            return;
        }


        // One bubble per actor is requested and reused.
        if (playBubble == null)
        {
            playBubble = dungeon.PlayBubbleMgr.RequireActorBubble(this);
        }
        playBubble.Show(_content, _bubbleType);
    }

    /// <summary>
    /// 由于这种气泡会被获取，不再忽略
    /// </summary>
    public void DeadBubble()
    {
        // Shows the actor's configured death line, if any.
        DungeonStage dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (dungeon == null)
            return;
        string content = dungeon.PlayBubbleMgr.GetBubbleContent(actorData.Refdata.Id, PlayBubbleType.ActorDead);
        if (!string.IsNullOrEmpty(content))
        {
            InitBubble(content, PlayBubbleType.ActorDead);
        }
    }

    public void HideBubble()
    {
        DungeonStage dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (dungeon == null)
            return;
        // Without a dungeon stage the bubble is kept.
        if (playBubble != null)
        {
            playBubble.Hide();
            dungeon.PlayBubbleMgr.Recycle(playBubble.gameObject);
            playBubble = null;
        }
    }

    /// <summary>
    /// 怪物出场气泡
    /// </summary>
    public void EnemyComeBubble()
    {
        // Shows the actor's configured entrance line, if any.
        DungeonStage dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (dungeon == null)
            return;
        string content = dungeon.PlayBubbleMgr.GetBubbleContent(actorData.Refdata.Id, PlayBubbleType.EnemyCome);
        if (!string.IsNullOrEmpty(content))
        {
            InitBubble(content, PlayBubbleType.EnemyCome);
        }
    }

    #endregion 气泡相关

    #region 血条与伤害飘字
    public void InitLifeBar(bool _isAlwaysShowLifeBar = false, string _name = "")
    {
        // Split copies never get a bar, and an existing bar is kept.
        if (name.IndexOf("split") != -1)
            return;
        if (LifeBar != null)
            return;

        switch (actorData.ActorType)
        {
            case EActorType.Player:
                // Online, an actor on the mob layer gets the mob style, otherwise teammate or
                // enemy hero style.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    bool isTeammate = Singleton<NetBattleMgr>.Instance.IsMyTeammateHero((ushort)InstId);
                    bool isShowDmgNum = actorlayer == Layer.MobLayer;
                    LifeBarStyle style = isShowDmgNum ? LifeBarStyle.Mob : (isTeammate ? LifeBarStyle.TeamHero : LifeBarStyle.EnemyHero);
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, style, _isAlwaysShowLifeBar, _name);
                }
                else
                {
                    // Offline players on the player layer use the task-target style when the bar
                    // is always shown, otherwise the own-hero style; players on other layers use
                    // the enemy-hero style.
                    if (actorlayer == Layer.PlayerLayer)
                    {
                        if (_isAlwaysShowLifeBar)
                        {
                            LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.TaskTarget, _isAlwaysShowLifeBar, _name);
                        }
                        else
                        {
                            LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.OwnHero, _isAlwaysShowLifeBar);
                        }
                    }
                    else
                    {
                        LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.EnemyHero, _isAlwaysShowLifeBar);
                    }
                }

                break;
            // Mobs and elites choose in order: goblin style, super-armor bar, online style, UGC
            // faction style, then attacker or plain mob style.
            case EActorType.Mob:
            case EActorType.Elite:
                if (this is PirateGoblin)
                {
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.Goblin);
                }
                else if (ActorData.UserData != null && ((UnitData)ActorData.UserData).IsShowSuperArmorBar)
                {
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.MobWithSuperArmor);
                }
                else if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    bool isTeammate = Singleton<NetBattleMgr>.Instance.IsMyTeammateHero((ushort)InstId);
                    bool isShowDmgNum = actorlayer == Layer.MobLayer;
                    LifeBarStyle lifeBarStyle = isShowDmgNum ? LifeBarStyle.Mob : (isTeammate ? LifeBarStyle.TeamHero : LifeBarStyle.EnemyHero);
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, lifeBarStyle, _isAlwaysShowLifeBar);
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                {
                    LifeBarStyle style = actorData.FighterType == EFighterType.Attacker ? LifeBarStyle.UGCAttack : LifeBarStyle.UGCDefend;
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, style, _isAlwaysShowLifeBar);
                }
                else
                {
                    if (actorData.FighterType == EFighterType.Attacker)
                    {
                        LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.AttackMob);
                    }
                    else
                    {
                        LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.Mob);
                    }
                }

                break;
            case EActorType.Boss:
                if (ActorData.UserData != null && ((UnitData)ActorData.UserData).IsShowSuperArmorBar)
                {
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.MobWithSuperArmor);
                }
                else
                {
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.Mob, _isAlwaysShowLifeBar);
                }
                break;
            case EActorType.DefendTower:
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    bool isTeammate = Singleton<NetBattleMgr>.Instance.IsMyTeammateHero((ushort)InstId);
                    bool isShowDmgNum = actorlayer == Layer.MobLayer;
                    LifeBarStyle style = isShowDmgNum ? LifeBarStyle.Mob : (isTeammate ? LifeBarStyle.TeamHero : LifeBarStyle.EnemyHero);
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, style, _isAlwaysShowLifeBar);
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                {
                    LifeBarStyle style = actorData.FighterType == EFighterType.Attacker ? LifeBarStyle.UGCAttack : LifeBarStyle.UGCDefend;
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, style, _isAlwaysShowLifeBar);
                }
                else
                {
                    // Offline, non-UGC towers on the attacking side use the enemy-hero style.
                    LifeBarStyle style = actorData.FighterType == EFighterType.Attacker ? LifeBarStyle.EnemyHero : LifeBarStyle.Mob;
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, style, _isAlwaysShowLifeBar);
                }
                break;
            case EActorType.UGCBuild:
                // UGC buildings only get a bar outside UGC mode.
                if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode)
                {
                    LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.Mob, _isAlwaysShowLifeBar);
                }
                break;
            default:
                break;
        }
        if (LifeBar != null)
        {
            // The bar starts filled to HP over max HP, so 750 of 1000 gives 0.75.
            LifeBar.mpbBloodBar.Init((float)actorData.Properties.Get(ActorPropertyType.Hp).Value / (float)(actorData.Properties.Get(ActorPropertyType.MaxHp).Value));
        }
    }

    /// <summary>
    /// Shows (or hides) the model without a life bar, as the preloaded actors stand.
    /// </summary>
    public void ShowWithOutLifeBar(bool _show)
    {
        HideLifeBar();
        ShowModel(_show);
    }

    /// <summary>
    /// Adds the assets this actor needs in battle to _assets: its animator controller and its
    /// actor effects. Nothing is added for an actor whose id is in _ignoreIds (already loaded);
    /// _onAdded runs when the assets are listed.
    /// </summary>
    public void PreLoad(List<AssetInfo> _assets, HashSet<int> _ignoreIds, System.Action _onAdded)
    {
        RefActor refData = ActorData.Refdata;
        if (_ignoreIds == null || !_ignoreIds.Contains(refData.Id))
        {
            // The controller asset name is built from the model id, so model 12 gives
            // "Actor_12_Animator_Controller"; the second AssetInfo argument is false for the
            // controller and true for each effect.
            _assets.Add(new AssetInfo("Actor_" + refData.ModelId + "_Animator_Controller", false));
            RefActorEffects effects = RefActorEffects.GetRefData(refData.Id);
            if (effects != null)
            {
                for (int i = 0; i < effects.effectHashCode.Count; i++)
                {
                    _assets.Add(new AssetInfo(effects.effectHashCode[i], true));
                }
            }
        }
        // _onAdded also runs when the actor was skipped.
        if (_onAdded != null)
        {
            _onAdded();
        }
    }

    /// <summary>
    /// A monster kept for the stage _stageId starts it with its properties as the stage sets
    /// them and full health, armour and mana; a stage other than the one _param describes
    /// changes nothing.
    /// </summary>
    public void CacheMonsterProperty(StageGlobeParam _param, int _stageId)
    {
        if (_param == null || _param.Setting == null || _param.Setting.id != _stageId)
        {
            return;
        }
        // Properties are initialised and then reset.
        ActorData.Properties.InitProperties();
        ActorData.Properties.Reset();
    }

    public void HideLifeBar()
    {
        if (LifeBar != null)
        {
            LifeBar.Recycle();
            LifeBar = null;
        }
    }

    /// <summary>
    /// 主角飘字规则：
    ///     1.暴击飘字优先级>抵抗飘字优先级>闪避飘字优先级>加深飘字优先级>普通飘字
    /// 受击者飘字规则：
    ///     1.受击者上的飘字抵抗飘字优先级>暴击飘字优先级>闪避飘字优先级>加深飘字优先级>普通飘字
    /// </summary>
    /// <param name="_value"></param>
    /// <param name="eAttackResult"></param>
    /// <param name="_buffId"></param>
    public void ShowDamageNum(int _value, EAttackResult eAttackResult, int _buffId)
    {
        // Checks run in this order, so a critical hit that also carries a buff id shows as
        // critical; critical, resist and amplified numbers show at once, and only plain numbers
        // wait in the queue.
        if (eAttackResult == EAttackResult.Critical)
        {
            HeadUpNumMgr.ShowCritDamageNum(this, _value);
        }
        else if (eAttackResult == EAttackResult.Resist)
        {
            HeadUpNumMgr.ShowResistDamageNum(this, _value);
        }
        else if (_buffId > 0)
        {
            HeadUpNumMgr.ShowAmplifyDamageNum(this, _value, _buffId);
        }
        else
        {
            headUpNumQueue.Enqueue(_value);
        }
    }

    public void ShowHealNum(int _hp)
    {
        HeadUpNumMgr.ShowHealNum(this, _hp);
    }

    public void ChangeProp(ActorPropertyType _type, int _value)
    {
        HeadUpNumMgr.PropChange(this, _type, _value);
    }

    #endregion 血条与伤害飘字

    public override bool PushAct(ActionCmd _cmd)
    {
        // Dead actors accept no commands.
        if (actorData == null || actorData.IsDead())
        {
            return false;
        }
        // A hidden mob or elite is revealed and given AI on its first command, even if the command
        // is then refused.
        if (actorData.ActorType == EActorType.Mob || actorData.ActorType == EActorType.Elite)
        {
            if (actorData.IsNeedShow)
            {
                EnableAIControl(true);
                ShowModel(true);
                actorData.IsNeedShow = false;
            }
        }
        // While not normal, only Stop gets through.
        if (!IsNormal && _cmd.commandType != ActionType.Stop)
        {
            return false;
        }
        if (LastCmd != null)
        {
            LastCmd.Value = _cmd;
        }
        // Commands are forwarded to every split before the actor runs them itself.
        for (int index = 0; index < Splits.Count; index++)
        {
            BodySplitController Split = Splits[index].SplitController;
            if (Split != null)
            {
                Split.PushAct(_cmd);
            }
        }
        return base.PushAct(_cmd);
    }

    #region 特死逻辑
    public bool IsInvincible()
    {
        // Without a current FSM state the actor is never invincible, whatever buffs it carries.
        AnimatorState animatorState = GetCurrentAnimatorState();
        if (animatorState == null)
            return false;
        else
        {
            // Invincible while born-protected, in an unreal or team skill state, in an unfinished
            // show state, protected, a split copy, or carrying an invincibility buff.
            return (__born_protecting
                || ((animatorState is UnRealState) || (animatorState is TeamSkillState))
                || ((animatorState is ShowState) && !((ShowState)animatorState).ShowComplete)
                || IsProtecting
                    || isSpirit
                    || (actorData != null && actorData.BuffMgr != null && actorData.BuffMgr.Has(ActorPropertyType.Invincible)));
        }
    }
    #endregion 特死逻辑

    #region 属性和公布的接口
    //新的角色高度取得 ,因为角色中心点随着unity Model改变而改变
    public Vector3 GetFeetPosition()
    {
        var p = Position;
        // Height is replaced by the ground height only when the last raycast found ground.
        if (GroundHeightValidate)
            p.y = GroundHeight;
        return p;
    }

    public float ActorRadius
    {
        get
        {
            return GetRadius();
        }

    }

    public PF.MovingObject PathFindingAI
    {
        get
        {
            return pathFindingAI;
        }

    }

    public bool IsCanThrough(Vector3 _dstPos)
    {
        return true;
    }

    #endregion 属性和公布的接口

    #region 控制接口
    //用于表示玩家操作角色的特效是否允许释放
    public bool IsAcceptHitEffect()
    {
        return underControlMgr.IsAcceptHitEffect;
    }

    /// <summary>
    /// Only hands the AI flag over; disabling also stops pathfinding when pathfinding is in use.
    /// </summary>
    private void EnableSelf(bool _enable)
    {
        // AI控制权交出
        if (AI != null)
        {
            AI.AiEnbled = _enable;
        }
        // 路径规划
        if (!_enable && UsePathFinding && PathFindingAI != null)
        {
            PathFindingAI.Stop();
        }
    }

    public void EnableAIControl(bool _enable)
    {
        // Online play never turns AI on.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            if (_enable)//联机中角色不需要AI控制
            {
                return;
            }
        }

        // 角色死亡后会执行disable
        if (actorData != null && actorData.IsDead())
        {
            // A dead actor keeps its AI state.
            return;
        }

        // Pathfinding follows the AI switch, but only when an AI component exists.
        if (AI != null)
        {
            AI.enabled = _enable;
            UsePathFinding = _enable;
        }

        //取消AI的同时，去掉寻路
        if (!_enable && PathFindingAI != null && PathFindingAI.MovingState != PF.MovingState.Null)
        {
            // Turning AI off also stops any pathfinding in progress.
            PathFindingAI.Stop();

        }

        // Enabling resets the animation speed factor to 1.
        if (_enable)
        {
            NormalizeSpeed = 1.0f;
        }
    }

    public void EnableFreeFallFromGround(bool checkIsPlayer = true)
    {
        // Players are skipped unless checkIsPlayer is false; the collider is switched off so the
        // body can fall.
        if (checkIsPlayer && ActorType == EActorType.Player)
            return;

        IsFreeFallFromGround = true;
        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    public void DisableFreeFallFromGround()
    {
        IsFreeFallFromGround = false;
        if (collider != null)
        {
            collider.enabled = true;
        }
    }

    /// <summary>
    /// 获取当前所在地面的材质
    /// </summary>
    public GroundMaterial GetCurrentGroundMaterial()
    {
        // Outside a dungeon stage, or without a material graph, the ground material is Default.
        if (Singleton<StageMgr>.Instance.Stage is DungeonStage)
        {
            var graph = (Singleton<StageMgr>.Instance.Stage as DungeonStage).MaterialGraph;
            if (graph != null)
                return graph.GetMaterialTag(Position);
        }
        return GroundMaterial.Default;
    }

    #region 开关模型
    public void SyncSKillEffect(bool _force)
    {
        if (SFXEventHelperCache != null)
        {
            SFXEventHelperCache.SyncSkillEffectPostion(_force);
        }
    }

    /// <summary>
    /// IsProtecting is written on every call, so ShowModel(true) also ends protection unless
    /// _protected is passed.
    /// </summary>
    public void ShowModel(bool _show, bool _protected = false)
    {
        if (BodyRender != null)
        {
            BodyRender.gameObject.SetActive(_show);
        }
        if (WeaponRender != null)
        {
            WeaponRender.gameObject.SetActive(_show);
        }

        IsProtecting = _protected;       // 为保护模式开启，与加载后打开模型的逻辑区分开
    }

    public void HideExtraEffect(RefActor _refdata, bool _isShow)
    {
        if (BodyRender != null)
        {
            BodyRender.gameObject.SetActive(_isShow);
        }

        // The weapon-effect config row for weapon 0 lists the child paths to toggle; missing
        // children are skipped.
        RefWeaponEffect hideWeaponEffect = RefWeaponEffect.GetRefData(_refdata.ModelId, 0);
        if (hideWeaponEffect != null)
        {
            for (int i = 0; i < hideWeaponEffect.HidePart.Count; i++)
            {
                Transform hideT = transform.Find(hideWeaponEffect.HidePart[i]);
                if (hideT != null)
                {
                    hideT.gameObject.SetActive(_isShow);
                }
            }
        }
    }
    #endregion 开关模型

    /// <summary>
    /// The three weapon objects, found once in Changeweapon and cleared by CleanWeapon and
    /// OnDestroy.
    /// </summary>
    GameObject[] weaponArr = new GameObject[3];
    /// <summary>
    /// 清楚武器特效
    /// </summary>
    public void CleanWeapon()
    {
        // Keys are copied into the scratch list first, then every effect under each key is stopped
        // and the dictionary is emptied.
        weaponEffectKey.Clear();
        weaponEffectKey.AddRange(weaponEffect.Keys);
        for (int j = 0; j < weaponEffectKey.Count; j++)
        {
            for (int i = 0; i < weaponEffect[weaponEffectKey[j]].Count; i++)
            {
                Singleton<SFXPlay>.Instance.StopSfx(weaponEffect[weaponEffectKey[j]][i]);
            }
        }
        weaponEffect.Clear();
        for (int i = 0; i < weaponArr.Length; i++)
        {
            weaponArr[i] = null;
        }
    }


    /// <summary>
    /// Three weapon models per actor and four weapon-effect quality slots.
    /// </summary>
    private const int WeaponNum = 3;
    private const int WeaponEffectNum = 4;
    /// <summary>
    /// 预加载武器特效（体验场景中，为了提升资源加载速度）
    /// </summary>
    public void PreLoadWeaponEffect(RefActor _refdata, int _weapon = -1)
    {
        // -1 picks the quality level from the hero's unique weapon level.
        if (_weapon == -1)
        {
            _weapon = RefUniqueWeaponConf.GetLevelToShowQuality(_refdata.ModelId, HeroModule.BizHero.GetUniqueWeaponLevelById(_refdata.Id));
        }
        int weaponEffect_id = RefWeaponEffect.GetWeaposEffectID(_refdata.ModelId, _weapon);   // 系数使ID直接对应
        RefWeaponEffect weaponEffect = RefWeaponEffect.GetRefData(_refdata.ModelId, _weapon);
        // Each configured effect is preloaded once.
        for (int i = 0; i < weaponEffect.EffectName.Count; i++)
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(weaponEffect.EffectName[i], 1);
        }
    }

    public void ShowWeaponEffect(RefActor _refdata, int _weapon = -1)
    {
        if (_weapon == -1)
        {
            _weapon = RefUniqueWeaponConf.GetLevelToShowQuality(_refdata.ModelId, HeroModule.BizHero.GetUniqueWeaponLevelById(_refdata.Id));
        }
        // Only the selected quality slot is shown; its effects are created the first time and
        // reactivated later, while effects of every other slot are hidden.
        for (int i = 0; i < WeaponEffectNum; i++)
        {
            int weaponEffect_id = RefWeaponEffect.GetWeaposEffectID(_refdata.ModelId, i);   // 系数使ID直接对应
            RefWeaponEffect weaponEffectRef = RefWeaponEffect.GetRefData(_refdata.ModelId, i);
            List<EffectCtrl> tempOb;
            if (_weapon == i)
            {
                if (!weaponEffect.ContainsKey(weaponEffect_id))
                {
                    tempOb = new List<EffectCtrl>();
                    for (int j = 0; j < weaponEffectRef.EffectPoint.Count; j++)
                    {
                        // Effect j is attached at child path EffectPoint[j] with name
                        // EffectName[j], so both lists must line up; missing children are skipped.
                        Transform targetT = transform.Find(weaponEffectRef.EffectPoint[j]);
                        if (targetT != null)
                        {
                            GameObject targetObj = targetT.gameObject;
                            EffectCtrl effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(targetObj, weaponEffectRef.EffectName[j], Vector3.zero, Quaternion.identity, 1f, true);
                            effect.transform.localEulerAngles = Vector3.zero;
                            if (!tempOb.Contains(effect))
                            {
                                tempOb.Add(effect);
                            }
                        }
                    }
                    weaponEffect.Add(weaponEffect_id, tempOb);
                }
                else
                {
                    weaponEffect.TryGetValue(weaponEffect_id, out tempOb);
                    for (int j = 0; j < tempOb.Count; j++)
                    {
                        tempOb[j].gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                if (weaponEffect.ContainsKey(weaponEffect_id))
                {
                    weaponEffect.TryGetValue(weaponEffect_id, out tempOb);
                    for (int j = 0; j < tempOb.Count; j++)
                    {
                        tempOb[j].gameObject.SetActive(false);
                    }
                }
            }
        }
    }


    public void Changeweapon(RefActor _refdata, int _weapon)
    {
        // _weapon is 1-based and clamped to the three slots: 0 and 1 give slot 0, 3 gives slot 2,
        // and 7 also gives slot 2.
        _weapon = Mathf.Clamp(_weapon - 1, 0, 2);

        // The three weapon children are found by name once, while the first slot is still empty.
        if (weaponArr[0] == null)
        {
            for (int i = 0; i < WeaponNum; i++)
            {
                weaponArr[i] = transform.Find(StringUtil.StringBuild("Race_", _refdata.ModelId, "_Weapon_", i + 1)).gameObject;
            }
        }
        for (int i = 0; i < WeaponNum; i++)
        {
            if (weaponArr[i] != null)
                weaponArr[i].SetActive(_weapon == i);
        }

        // The old weapon material is released to the material factory before the new one is
        // assigned.
        if (WeaponRender.material)
        {
            Singleton<MaterialFactory>.Instance.Release(WeaponRender.material);
        }

        if (weaponArr[_weapon] != null)
        {
            WeaponRender = weaponArr[_weapon].renderer;
            string matname;
            // The ice material name ends in "_wep_ice_" plus the 1-based slot; otherwise
            // "_wep_GUI_" or "_wep_Game_" is used, so model 12 with slot 2 in game loads
            // "Race_12_wep_Game_2".
            if (__currentMat == ActorMatType.Ice)
            {
                matname = StringUtil.StringBuild("Race_", _refdata.ModelId, "_wep_ice_", _weapon + 1);
            }
            else
            {
                matname = StringUtil.StringBuild("Race_", _refdata.ModelId, "_wep_", exhibition ? "GUI_" : "Game_", _weapon + 1);
            }
            Material mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matname);
            if (mat != null)
            {
                WeaponRender.material = mat;
            }
        }
    }

    #region 体验场景 公布的接口
    public void Exhibition(bool _exhibition, RefActor _refdata, ActorMatType _mat = ActorMatType.InGame)
    {
        exhibition = _exhibition;
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        string AnimatorControllerName;
        // Exhibition loads the exhibition controller for the animator id (12 gives
        // "Exhibition_12_Animator_Controller"), removes AI, shows the model and uses the GUI
        // material unless another type is given.
        if (_exhibition)
        {
            AnimatorControllerName = "Exhibition_" + _refdata.animatorId + "_Animator_Controller";
            EnableAIControl(false);

            animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController(AnimatorControllerName);   //exhibition
            ShowModel(true);
            // 体验场景中,修改模型颜色
            if (_mat != ActorMatType.InGame)
            {
                SwitchMatByType(_mat, _refdata);
            }
            else
            {
                SwitchMatByType(ActorMatType.GUI, _refdata);
            }
        }
        else
        {
            // Outside exhibition, a controller is only loaded when none is assigned yet; UGC
            // players use the "_Ugc" variant, and outside UGC, animator ids 800 to 899 load
            // through the UGC loader.
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            {
                if (_refdata.ActorType == EActorType.Player)
                {
                    AnimatorControllerName = "Actor_" + _refdata.animatorId + "_Animator_Controller_Ugc";
                    if (animator.runtimeAnimatorController == null) //hack
                    {
                        animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_UGCAnimatorController(AnimatorControllerName);
                    }
                }
                else if (_refdata.ActorType == EActorType.UGCBuild)
                {
                    AnimatorControllerName = "Actor_" + _refdata.animatorId + "_Animator_Controller";
                    if (animator.runtimeAnimatorController == null) //hack
                    {
                        animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_UGCAnimatorController(AnimatorControllerName);
                    }
                }
                else
                {
                    AnimatorControllerName = "Actor_" + _refdata.animatorId + "_Animator_Controller";
                    if (animator.runtimeAnimatorController == null) //hack
                    {
                        animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(AnimatorControllerName);   //aabattle
                    }
                }
            }
            else
            {
                AnimatorControllerName = "Actor_" + _refdata.animatorId + "_Animator_Controller";
                if (_refdata.animatorId >= 800 && _refdata.animatorId < 900)
                {
                    if (animator.runtimeAnimatorController == null) 
                    {
                        animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_UGCAnimatorController(AnimatorControllerName);
                    }
                }
                else
                {
                    if (animator.runtimeAnimatorController == null) //hack
                    {
                        animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(AnimatorControllerName);   //aabattle
                    }
                }
                
            }
            
            // The requested material type is applied last.
            SwitchMatByType(_mat, _refdata);
        }
    }
    #endregion 体验场景 公布的接口

    #region Input Interface
    /// <summary>
    /// True offline, and online when no network hero exists for this instance id.
    /// </summary>
    private bool NetHeroJudgeSkillInput(uint _skillId)
    {
        bool b = true;
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            NetHero netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)InstId);
            if (netHero != null)
            {
                return netHero.JudgeSkillInput(_skillId);
            }
        }
        return b;
    }

    private bool NetHeroJudgeMoveInput()
    {
        bool b = true;
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            NetHero netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)InstId);
            if (netHero != null)
            {
                return netHero.JudgeMoveInput();
            }
        }
        return b;
    }

    protected bool CheckCanMove()
    {
        // Only the main hero is limited by crowd control's move-input flag; other actors skip that
        // check.
        bool bacceptMoveInput = Singleton<PlayerMgr>.Instance.GetMainHero() != null && Singleton<PlayerMgr>.Instance.GetMainHero().InstId == InstId;

        if (bacceptMoveInput)
        {
            bacceptMoveInput = UnderControlMgr.CanAcceptMoveInput;
        }
        else
        {
            bacceptMoveInput = true;
        }

        // Every condition must hold: stage present and not in show time, no born protection,
        // network input allowed, no team skill, normal state, no attack queued, and crowd control
        // allowing movement.
        return (Singleton<StageMgr>.Instance.Stage != null
                && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value
                && !__born_protecting
                && NetHeroJudgeMoveInput()
                && !TeamSkillManager.Instance.IsTeamSkillCasting
                && IsNormal
                && !IsNextToAttack
                && bacceptMoveInput != false
                && underControlMgr.CanMove);
    }
    /// <summary>
    /// 移动
    /// </summary>
    public ICatMoveHandler GetMoveHandler()
    {
        // The current state is handed out only when movement is allowed, and it is null when the
        // state does not implement the move handler.
        AnimatorState animatorState = GetCurrentAnimatorState();
        if (animatorState != null && CheckCanMove())
            return animatorState as ICatMoveHandler;
        return null;
    }

    public ISkillInputHandler GetSkillHandler(int _skill_id = 0)
    {
        AnimatorState animatorState = GetCurrentAnimatorState();
        bool resultB = true;

        // Unlock checks are skipped in novice and new-hero dungeons and in unit tests; skill id 0
        // and normal attacks are always allowed.
        if (((Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice)) && !CatGame.IsUnitTest() && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.NewHero)
        {
            // Attacking players follow the unlock flag of the skill's category, but the main hero
            // is always allowed; players on the defending side in async battles ask the arena
            // data.
            if (_skill_id != 0 && !ActorData.Refdata.normalAttack.Contains(_skill_id))
            {
                if (this.actorData.FighterType == EFighterType.Attacker)
                {
                    if (actorData.ActorType == EActorType.Player)
                    {
                        switch (RefSkillLevel.GetRefData(_skill_id).Category)
                        {
                            case SkillCategory.MobaSkill01:
                                resultB = ActorInfo.Moba1_Unlock;
                                break;
                            case SkillCategory.MobaSkill02:
                                resultB = ActorInfo.Moba2_Unlock;
                                break;
                            case SkillCategory.RageSkill01:
                                resultB = ActorInfo.Rage1_Unlock;
                                break;
                            case SkillCategory.RageSkill02:
                                resultB = ActorInfo.Rage2_Unlock;
                                break;
                            case SkillCategory.RageSkill03:
                                resultB = ActorInfo.Rage3_Unlock;
                                break;
                            case SkillCategory.SpecialSkill:
                                resultB = ActorInfo.SpecialSkill_Unlock;
                                break;
                        }
                        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
                        if (player.InstId == InstId)
                        {
                            resultB = true;
                        }
                    }
                }
                else
                {
                    if (actorData.ActorType == EActorType.Player && Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
                    {
                        IAsyncArenaData data = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                        resultB = data.GetHeroLevelSkillUnlock(ActorData.Refdata.Id, _skill_id);
                        
                    }
                }
            }
        }
        
        if (Singleton<StageMgr>.Instance.Stage != null
            && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value
            && !__born_protecting
            && NetHeroJudgeSkillInput((uint)_skill_id)
            && !TeamSkillManager.Instance.IsTeamSkillCasting
            && animatorState != null
            && ((animatorState as ISkillInputHandler) != null))
        {
            // Knocked-back actors may still cast; otherwise the actor must be normal, and crowd
            // control must allow casting.
            if (((!((animatorState as AttackedDealState) == null))
                && ((animatorState as AttackedDealState).BodyState == EActorBodyState.KnockBack))
                || IsNormal
                )
            {
                if (underControlMgr.CanCastSkill)
                {
                    if (resultB)
                    {
                        return animatorState as ISkillInputHandler;
                    } 
                }                
            }
        }
        return null;
    }
    #region 动画事件
    /// <summary>
    /// 获得动画Event Handler，只处理本事件
    /// </summary>
    public IAnimationEventHandler GetAnimationEventHandler()
    {
        // Returns the current state if it handles animation events, otherwise null.
        AnimatorState animatorState = GetCurrentAnimatorState();
        if (animatorState != null && animatorState is IAnimationEventHandler)
            return animatorState as IAnimationEventHandler;
        return null;
    }
    #endregion 动画事件
    /// <summary>
    /// The current state is handed out when it implements captain switching, no show time or team
    /// skill is running, and crowd control allows switching.
    /// </summary>
    public ISwitchCaptain GetSwitchHandler()
    {
        AnimatorState animatorState = GetCurrentAnimatorState();
        if (Singleton<StageMgr>.Instance.Stage != null
            && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value
            && !TeamSkillManager.Instance.IsTeamSkillCasting
            && animatorState != null
            && (animatorState is ISwitchCaptain)
            && underControlMgr.CanSwitchCaptain)
        {
            return animatorState as ISwitchCaptain;
        }
        return null;
    }

    /// <summary>
    /// The current state is handed out when it implements tracking, the actor is normal and crowd
    /// control allows movement.
    /// </summary>
    public ICatAITracking GetTrackingHandler()
    {
        AnimatorState animatorState = GetCurrentAnimatorState();
        if (Singleton<StageMgr>.Instance.Stage != null
            && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value
            && !TeamSkillManager.Instance.IsTeamSkillCasting
            && animatorState != null && (animatorState is ICatAITracking)
            && IsNormal
            && underControlMgr.CanMove)
        {
            return animatorState as ICatAITracking;
        }
        return null;
    }

    /// <summary>
    /// 获取角色正在工作的动画状态
    /// </summary>
    public AnimatorState GetCurrentAnimatorState()
    {
        if (animatorFSM == null)
        {
            return null;
        }

        // Only the first current state counts; more than one is logged as a warning.
        List<fsm.State> states = animatorFSM.stateMachine.CurrentStates;
        if (states.Count > 1)
        {
            CatDebugger.LogWarning("状态机当前状态数大于 1");
        }
        if (states.Count == 0)
        {
            return null;
        }
        return states[0] as AnimatorState;
    }

    /// <summary>
    /// 暂停动画FSM
    /// </summary>
    public void PauseAnimatorFSM()
    {
        if (animatorFSM != null)
        {
            animatorFSM.stateMachine.Pause();
        }
    }

    /// <summary>
    /// 恢复动画FSM
    /// </summary>
    public void ResumeAnimatorFSM()
    {
        if (animatorFSM != null)
        {
            animatorFSM.stateMachine.Resume();
        }
    }

    /// <summary>
    /// 清除角色负面状态
    /// </summary>
    public void ClearNegative()
    {
        // The actor stands and loses all crowd control first.
        Stand();
        underControlMgr.DellAllUnderControl();

        // Keys are copied so groups can be read safely; each group is walked backwards so deleting
        // a buff does not shift entries not yet visited.
        List<int> buffGroups = new List<int>(actorData.BuffMgr.BuffDict.Keys);
        for (int i = 0; i < buffGroups.Count; i++)
        {
            List<BuffEffect> buffList = actorData.BuffMgr.BuffDict[buffGroups[i]];
            for (int j = buffList.Count - 1; j >= 0; j--)
            {
                BuffEffect buff = buffList[j];
                // A buff counts as negative when its flat or percentage value is below zero.
                if (buff.Refdata.Val < 0 || buff.Refdata.ValPer < 0)
                {
                    actorData.BuffMgr.DelBuff(buff);
                }
            }
        }
        // Every DOT is cleared, harmful or not.
        actorData.DotMgr.Clear();

    }
    #endregion Input Interface
    #endregion 控制接口

    #region 更换模型动画clip

    /// <summary>
    /// 播放外观
    /// </summary>
    public void ChangeAnimationClip(string[] _replaced_clip_names, string[] _new_clip_names)
    {
        // Works as a toggle: when an override is active, the call restores the saved controller
        // and returns, ignoring its arguments.
        if (__cacheRuntimeAnimatorController != null)
        {
            Animator.runtimeAnimatorController = __cacheRuntimeAnimatorController;
            __cacheRuntimeAnimatorController = null;

            IsAttackComplete = true;
            IsCommonAttackComplete = true;
            return;
        }

        // Empty or missing name lists change nothing.
        if (_replaced_clip_names == null || _replaced_clip_names.Length == 0 || _new_clip_names == null || _new_clip_names.Length == 0)
        {
            return;
        }

        //备份
        __cacheRuntimeAnimatorController = Animator.runtimeAnimatorController;

        // The current controller is saved before anything changes, so the next call restores it
        // even when no clip was replaced.
        string _new_clip_name;
        string _replaced_clip_name;

        AnimatorOverrideController inAnimatorOverrideController = new AnimatorOverrideController();
        inAnimatorOverrideController.runtimeAnimatorController = __cacheRuntimeAnimatorController;

        // 角色切换动画的条数
        int _change_count = 0;

        for (int i = 0; i < _replaced_clip_names.Length; i++)
        {
            _replaced_clip_name = _replaced_clip_names[i];
            // Pairs past the end of the new-name list are skipped, and so are pairs with the same
            // name: old ["A", "B", "C"] with new ["A", "X"] replaces only B with X.
            if (i > _new_clip_names.Length - 1)
            {
                continue;
            }

            _new_clip_name = _new_clip_names[i];

            // 替换动画名称相同,则跳过
            if (_replaced_clip_name.Equals(_new_clip_name))
            {
                continue;
            }

            AnimationClip clip = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(ActorData.Refdata.animatorId, _new_clip_name);
            inAnimatorOverrideController[_replaced_clip_name] = clip;

            _change_count++;
        }

        // The override is only installed when at least one clip changed.
        if (_change_count != 0)
        {
            Animator.runtimeAnimatorController = inAnimatorOverrideController;
        }
        else
        {
            inAnimatorOverrideController = null;
        }

        // Both completion flags are set so no attack state stays waiting on the swapped clips.
        IsAttackComplete = true;
        IsCommonAttackComplete = true;
    }

    /// <summary>
    /// 播放外观
    /// </summary>
    public static void ChangeAnimationClip(Animator toChangeAnimator, int modelId, string[] _replaced_clip_names, string[] _new_clip_names)
    {
        // Unlike the instance overload, this one saves nothing and always installs the override;
        // the new-name array must be at least as long as the old one.
        string _new_clip_name;
        string _replaced_clip_name;

        AnimatorOverrideController inAnimatorOverrideController = new AnimatorOverrideController();
        inAnimatorOverrideController.runtimeAnimatorController = toChangeAnimator.runtimeAnimatorController;

        for (int i = 0; i < _replaced_clip_names.Length; i++)
        {
            _replaced_clip_name = _replaced_clip_names[i];
            _new_clip_name = _new_clip_names[i];

            AnimationClip clip = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(modelId, _new_clip_name);
            inAnimatorOverrideController[_replaced_clip_name] = clip;
        }
        toChangeAnimator.runtimeAnimatorController = inAnimatorOverrideController;
    }

    /// <summary>
    /// SwitchMatByType returns early when the requested type equals this value, so applying the
    /// same type twice does nothing.
    /// </summary>
    private ActorMatType __currentMat;

    public ActorMatType CurrentMatType { get { return __currentMat; } protected set { __currentMat = value; } }

    protected static string __suffix_ui = "GUI";
    protected static string __suffix_ice = "Ice";
    protected static string __suffix_game = "Game";
    protected static string __suffix_map = "Map";
    protected static string __suffix_dead = "Dead";
    /// <summary>
    /// Body materials are named "Race_{0}_{1}", so model 12 in game gives "Race_12_Game".
    /// </summary>
    protected static string __actorMat = "Race_{0}_{1}";
    protected static string __actorWepMat = "Race_{0}_wep_{1}";
    protected static string __actorWepIceMat = "Race_{0}_wep_ice_{1}";
    protected static string __ugc_suffix_game = "Game_{0}";
    protected static string __ugc_suffix_dead = "Dead_{0}";


    /// <summary>
    /// Releases the old material, then loads body and weapon materials by name; with
    /// _needInstantiate the renderer gets an instance from the material factory instead of the
    /// loaded asset.
    /// </summary>
    protected virtual void SwitchMat(string _part1, string _part2, bool _needInstantiate, RefActor _refData = null)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && ActorData != null)
        {
            // UGC mobs and elites use plain names: body "Race_p1_p2" and weapon
            // "Race_p1_wep_p2_2".
            if (ActorData.ActorType == EActorType.Mob || ActorData.ActorType == EActorType.Elite)
            {
                if (BodyRender != null)
                {
                    if (BodyRender.material)
                    {
                        Singleton<MaterialFactory>.Instance.Release(BodyRender.material);
                    }

                    string matname = string.Format(__actorMat, _part1, _part2);
                    Material mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matname);
                    if (mat != null)
                    {
                        BodyRender.material = !_needInstantiate ? mat : Singleton<MaterialFactory>.Instance.Get(matname);
                   }
                }
                if (WeaponRender != null)
                {
                    if (WeaponRender.material)
                    {
                        Singleton<MaterialFactory>.Instance.Release(WeaponRender.material);
                    }
                    string matname = StringUtil.StringBuild("Race_", _part1, "_wep_", _part2, "_2");
                    Material mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matname);
                    if (mat != null)
                    {
                        WeaponRender.material = !_needInstantiate ? mat : Singleton<MaterialFactory>.Instance.Get(matname);
                    }
                }
            }
            else
            {
                if (BodyRender != null)
                {
                    if (BodyRender.material)
                    {
                        Singleton<MaterialFactory>.Instance.Release(BodyRender.material);
                    }
                    string matname = string.Format(__actorMat, _part1, _part2);
                    string matname_default = matname;
                    // Unless the type is stone, an actor with a configured colour gets "_" and the
                    // colour appended: "Race_12_Game" with colour 3 becomes "Race_12_Game_3", and
                    // the plain name is tried when that fails to load.
                    if (__currentMat != ActorMatType.Stone)
                    {
                        if (_refData != null && _refData.Id != 0)
                        {
                            RefActorColor refActorColor = RefActorColor.GetRefData(_refData.Id);
                            if (refActorColor != null && refActorColor.actorId != 0 && refActorColor.color != 0)
                            {
                                matname = StringUtil.StringBuild(matname, "_", refActorColor.color);
                            }
                        }
                    }

                    Material mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matname);
                    if (mat != null)
                    {
                        BodyRender.material = !_needInstantiate ? mat : Singleton<MaterialFactory>.Instance.Get(matname);
                    }
                    else
                    {
                        mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matname_default);
                        if (mat != null)
                        {
                            BodyRender.material = !_needInstantiate ? mat : Singleton<MaterialFactory>.Instance.Get(matname_default);
                        }
                    }
                }
                if (WeaponRender != null)
                {
                    // Players outside ice and stone change weapon material through Changeweapon
                    // with their unique weapon (weapon 1 for defenders); _refData must be non-null
                    // here.
                    if (_refData.ActorType == EActorType.Player && __currentMat != ActorMatType.Ice && __currentMat != ActorMatType.Stone)
                    {
                        int weaponId = HeroModule.BizHero.GetUniqueWeapon(_refData.Id);
                        if (actorData != null && actorData.FighterType == EFighterType.Defencer)
                        {
                            weaponId = 1;
                        }
                        Changeweapon(_refData, weaponId);
                    }
                    else
                    {
                        if (WeaponRender.material)
                        {
                            Singleton<MaterialFactory>.Instance.Release(WeaponRender.material);
                        }


                        string matname;
                        // Ice and stone weapons share the body material name; other types use the
                        // weapon pattern ending in "_2".
                        if (__currentMat == ActorMatType.Ice || __currentMat == ActorMatType.Stone)
                        {
                            matname = string.Format(__actorMat, _part1, _part2);
                        }
                        else
                        {
                            matname = StringUtil.StringBuild("Race_", _part1, "_wep_", _part2, "_2");
                        }

                        Material mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matname);
                        if (mat != null)
                        {
                            WeaponRender.material = !_needInstantiate ? mat : Singleton<MaterialFactory>.Instance.Get(matname);
                        }
                    }
                }
            }
        }
        else
        {
            // Outside UGC mode, and for UGC actors other than mobs and elites, the same body and
            // weapon rules apply.
            if (BodyRender != null)
            {
                if (BodyRender.material)
                {
                    Singleton<MaterialFactory>.Instance.Release(BodyRender.material);
                }
                string matname = string.Format(__actorMat, _part1, _part2);
                string matname_default = matname;
                if (__currentMat != ActorMatType.Stone)
                {
                    if (_refData != null && _refData.Id != 0)
                    {
                        RefActorColor refActorColor = RefActorColor.GetRefData(_refData.Id);
                        if (refActorColor != null && refActorColor.actorId != 0 && refActorColor.color != 0)
                        {
                            matname = StringUtil.StringBuild(matname, "_", refActorColor.color);
                        }
                    }
                }

                Material mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matname);
                if (mat != null)
                {
                    BodyRender.material = !_needInstantiate ? mat : Singleton<MaterialFactory>.Instance.Get(matname);
                }
                else
                {
                    mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matname_default);
                    if (mat != null)
                    {
                        BodyRender.material = !_needInstantiate ? mat : Singleton<MaterialFactory>.Instance.Get(matname_default);
                    }
                }
            }
            if (WeaponRender != null)
            {
                if (_refData.ActorType == EActorType.Player && __currentMat != ActorMatType.Ice && __currentMat != ActorMatType.Stone)
                {
                    int weaponId = HeroModule.BizHero.GetUniqueWeapon(_refData.Id);
                    if (actorData != null && actorData.FighterType == EFighterType.Defencer)
                    {
                        weaponId = 1;
                    }
                    Changeweapon(_refData, weaponId);
                }
                else
                {
                    if (WeaponRender.material)
                    {
                        Singleton<MaterialFactory>.Instance.Release(WeaponRender.material);
                    }


                    string matname;
                    if (__currentMat == ActorMatType.Ice || __currentMat == ActorMatType.Stone)
                    {
                        matname = string.Format(__actorMat, _part1, _part2);
                    }
                    else
                    {
                        matname = StringUtil.StringBuild("Race_", _part1, "_wep_", _part2, "_2");
                    }

                    Material mat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(matname);
                    if (mat != null)
                    {
                        WeaponRender.material = !_needInstantiate ? mat : Singleton<MaterialFactory>.Instance.Get(matname);
                    }
                }

            }
        }


    }

    public void SwitchMatByType(ActorMatType _matType, int _modelId)
    {
        // Does nothing when the type is already current.
        if (__currentMat == _matType)
        {
            return;
        }
        RefUgcColor ugcColor;
        bool needInstantiate = false;
        string part1 = _modelId.ToString();
        string part2 = string.Empty;
        // Picks the name suffix and whether to instantiate: UGC attack with AtkColor 2 gives
        // "Game_2"; Npc leaves the suffix empty; stone replaces the model id with "Common".
        switch (_matType)
        {
            case ActorMatType.InGame:
                part2 = __suffix_game;
                needInstantiate = true;
                break;
            case ActorMatType.GUI:
                part2 = __suffix_ui;
                needInstantiate = false;
                break;
            case ActorMatType.Ice:
                part2 = __suffix_ice;
                needInstantiate = false;
                break;
            case ActorMatType.UGCAttack:
                ugcColor = RefUgcColor.GetRefData(actorData.Refdata.ModelId);
                part2 = string.Format(__ugc_suffix_game, ugcColor.AtkColor);
                needInstantiate = true;
                break;
            case ActorMatType.UGCDefend:
                ugcColor = RefUgcColor.GetRefData(actorData.Refdata.ModelId);
                part2 = string.Format(__ugc_suffix_game, ugcColor.DefColor);
                needInstantiate = true;
                break;
            case ActorMatType.Map:
                part2 = __suffix_map;
                needInstantiate = false;
                break;
            case ActorMatType.UGCAttackDead:
                ugcColor = RefUgcColor.GetRefData(actorData.Refdata.ModelId);
                part2 = string.Format(__ugc_suffix_game, ugcColor.AtkColor);
                needInstantiate = true;
                break;
            case ActorMatType.UGCDefendDead:
                ugcColor = RefUgcColor.GetRefData(actorData.Refdata.ModelId);
                part2 = string.Format(__ugc_suffix_game, ugcColor.DefColor);
                needInstantiate = true;
                break;
            case ActorMatType.Dead:
                part2 = __suffix_dead;
                needInstantiate = true;
                break;
            case ActorMatType.Npc:
                break;
            case ActorMatType.Stone:
                part1 = "Common";
                part2 = "Stone";
                needInstantiate = false;
                break;
        }
        // The type is stored before SwitchMat runs, because SwitchMat tests it for ice and stone.
        __currentMat = _matType;
        // This overload looks the RefActor up by the model id it was given, while the UGC colours
        // come from the actor's own data.
        RefActor refActor = RefActor.GetRefData(_modelId);
        SwitchMat(part1, part2, needInstantiate, refActor);
    }

    public virtual void SwitchMatByType(ActorMatType _matType, RefActor _refActor)
    {
        if (__currentMat == _matType)
        {
            return;
        }
        RefUgcColor ugcColor;
        bool needInstantiate = false;
        // This overload names materials by the ref actor's material id.
        string part1 = _refActor.materialId.ToString();
        string part2 = string.Empty;
        switch (_matType)
        {
            case ActorMatType.InGame:
                part2 = __suffix_game;
                needInstantiate = true;
                break;
            case ActorMatType.GUI:
                part2 = __suffix_ui;
                needInstantiate = false;
                break;
            case ActorMatType.Ice:
                part2 = __suffix_ice;
                needInstantiate = false;
                break;
            case ActorMatType.UGCAttack:
                ugcColor = RefUgcColor.GetRefData(_refActor.ModelId);
                part2 = string.Format(__ugc_suffix_game, ugcColor.AtkColor);
                needInstantiate = true;
                break;
            case ActorMatType.UGCDefend:
                ugcColor = RefUgcColor.GetRefData(_refActor.ModelId);
                part2 = string.Format(__ugc_suffix_game, ugcColor.DefColor);
                needInstantiate = true;
                break;
            case ActorMatType.Map:
                part2 = __suffix_map;
                needInstantiate = false;
                break;
            case ActorMatType.UGCAttackDead:
                // A UGC death keeps the coloured game material when the current type is the
                // matching live UGC type, and falls back to "Dead" otherwise; the test reads the
                // old type, so it must stay before the assignment below.
                if (__currentMat == ActorMatType.UGCAttack)
                {
                    ugcColor = RefUgcColor.GetRefData(_refActor.ModelId);
                    part2 = string.Format(__ugc_suffix_game, ugcColor.AtkColor);
                }
                else
                {
                    part2 = __suffix_dead;
                }
                needInstantiate = true;
                break;
            case ActorMatType.UGCDefendDead:
                if (__currentMat == ActorMatType.UGCDefend)
                {
                    ugcColor = RefUgcColor.GetRefData(_refActor.ModelId);
                    part2 = string.Format(__ugc_suffix_game, ugcColor.DefColor);
                }
                else
                {
                    part2 = __suffix_dead;
                }
                needInstantiate = true;
                break;
            case ActorMatType.Dead:
                part2 = __suffix_dead;
                needInstantiate = true;
                break;
            case ActorMatType.Npc:
                break;
            case ActorMatType.Stone:
                part1 = "Common";
                part2 = "Stone";
                needInstantiate = false;
                break;
        }
        __currentMat = _matType;
        SwitchMat(part1, part2, needInstantiate, _refActor);
    }

    /// <summary>
    /// Reads 0 and ignores writes when there is no animator.
    /// </summary>
    public float AnimatorSpeed
    {
        get
        {
            if (Animator != null)
            {
                return Animator.speed;
            }
            return 0f;
        }

        set
        {
            if (Animator != null)
            {
                Animator.speed = value;
            }
        }
    }

    //首帧不进行射线检测
    Vector3 lastPosition;
    public void RefreshGroundHeight()
    {
        // Casts from 50 units above the actor straight down for 120 units, so ground between 50
        // above and 70 below is found; it only casts when the transform moved since the last snap.
        if (lastPosition != transform.position)
        {
            //更新groundHeight 不再是 DeathNoteFSM的职责
            Ray ray = new Ray(transform.position + new Vector3(0, 50, 0), Vector3.down);
            RaycastHit raycastInfo;
            if (Physics.Raycast(ray, out raycastInfo, 120.0f, Layer.GroundMask))
            {
                groundHeight = raycastInfo.point.y;
                groundHeightValidate = true;
            }
            else
            {
                groundHeightValidate = false;
            }
        }


        // The snap is skipped when the current state does not follow the ground or when the dead
        // body is sinking.
        if (!SyncGroundHeight)
        {
            return;
        }
        if (DeadGroundHeight)
        {
            return;
        }

        // Snaps height to the ground: an actor at y = 2 over ground at 0.5 moves to y = 0.5.
        if (groundHeightValidate)
        {
            lastPosition = Position;
            float tmpHeight = groundHeight;
            Position = new Vector3(transform.position.x, tmpHeight, transform.position.z);
        }
    }
    #endregion 更换模型动画clip

    #region 外部可调用方法
    public virtual void FaceDirection(Vector3 direction)
    {
        // A zero direction is ignored; otherwise it is stored as the target direction, rotate
        // speed is refreshed from config, and splits get the same direction.
        if (direction == Vector3.zero)
            return;

        DestDir = direction;

        if (ActorData != null)
        {
            rotateSpeed = ActorData.Refdata.RotateSpeed_f;
        }

        if (Splits != null)
        {
            for (int index = 0; index < Splits.Count; index++)
            {
                BodySplitController Split = Splits[index].SplitController;
                if (Split != null)
                {
                    Split.FaceDirection(direction);
                }
            }
        }
    }

    /// <summary>
    /// 对外调用 立即旋转角色方向
    /// </summary>
    /// <param name="direction"></param>
    public virtual void FaceDirectionImmediately(Vector3 direction)
    {
        // Flattens the direction to the horizontal plane and turns at once; a straight up or down
        // direction becomes zero and only stops the turning.
        StopFaceDirection();
        direction.y = 0;
        if (direction != Vector3.zero)
        {
            DestDir = direction.normalized;
            transform.rotation = Quaternion.LookRotation(DestDir);
            if (Splits != null)
            {
                for (int index = 0; index < Splits.Count; index++)
                {
                    BodySplitController Split = Splits[index].SplitController;
                    if (Split != null)
                    {
                        Split.FaceDirectionImmediately(direction);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets yaw in degrees; splits are not turned.
    /// </summary>
    public virtual void FaceDirectionImmediately(float rot)
    {
        StopFaceDirection();
        transform.rotation = Quaternion.Euler(0f, rot, 0f);
    }
    #endregion 外部可调用方法

    #region 返回原位总接口
    /// <summary>
    /// 返回战斗原位总接口
    /// </summary>
    public IEnumerator ReturnToFire()
    {
        // After half a second the main hero gets its run speed back and auto-fight opens fire.
        yield return new WaitForSeconds(0.5f);
        Singleton<PlayerMgr>.Instance.GetMainHero().MoveSpeed = Singleton<PlayerMgr>.Instance.GetMainHero().runSpeed;
        Singleton<AutoFightMgr>.Instance.Openfire();
    }

    /// <summary>
    /// 停止移动播放stand动作
    /// </summary>
    public void StopMove()
    {
        // speedCut is only marked when the actor was moving; expected speed drops to 0 and splits
        // are told to stop.
        PathFindingAI.Stop();
        if (IsMoving)
        {
            speedCut = true;
        }
        Stand();
        expectMoveSpeed = 0;
        if (Splits != null)
        {
            for (int index = 0; index < Splits.Count; index++)
            {
                BodySplitController Split = Splits[index].SplitController;
                if (Split != null)
                {
                    Split.OnStopMoveInput();
                }
            }
        }
    }

    #endregion 返回原位总接口

    #region 外部可调用技能释放前的条件判断
    public virtual void ProcessInputMove(Vector3 _direction, float _speedFactor)
    {
        speedCut = false;
        // Offline, while the controller moves slower than walk speed, the factor is replaced by
        // WalkMaxSpeedFactor.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            if (myController != null)
            {
                if (myController.velocity.sqrMagnitude < (walkSpeed * walkSpeed))
                {
                    _speedFactor = WalkMaxSpeedFactor;
                }
            }
        }
        // Below 0.999 the speeds ease toward RunSpeed times the factor (a run speed of 6 at 0.5
        // eases toward 3); otherwise they snap to run speed.
        if (_speedFactor < 0.999f)
        {
            NormalizeSpeed = Mathf.Lerp(NormalizeSpeed, _speedFactor, Time.deltaTime * MoveAcceleratedVelocity);
            expectMoveSpeed = RunSpeed * _speedFactor;
            MoveSpeed = Mathf.Lerp(MoveSpeed, expectMoveSpeed, Time.deltaTime * MoveAcceleratedVelocity);
        }
        else
        {
            NormalizeSpeed = 1f;
            MoveSpeed = expectMoveSpeed = RunSpeed;
        }

        // Speed never drops below walk speed.
        if (MoveSpeed < WalkSpeed)
        {
            MoveSpeed = WalkSpeed;
        }
        Run();

        if (Splits != null)
        {
            for (int index = 0; index < Splits.Count; index++)
            {
                BodySplitController Split = Splits[index].SplitController;
                if (Split != null)
                {
                    Split.OnMoveInput(_direction, _speedFactor);
                }
            }
        }
    }

    public bool CheckComboAttack()
    {
        if (!IsNormal)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A knocked-back actor may still roll; otherwise the actor must be normal, and the roll skill
    /// must exist and be usable now.
    /// </summary>
    public bool CheckSpecialSkill()
    {
        AnimatorState animatorState = GetCurrentAnimatorState();
        if (!IsNormal)
        {
            if ((!((animatorState as AttackedDealState) == null)) && ((animatorState as AttackedDealState).BodyState == EActorBodyState.KnockBack))
            {

            }
            else
            {
                return false;
            }

        }

        ActorSkillInfo skillInfo = actorData.SkillMgr.GetSkillInfo(actorData.Refdata.OffsettingSkillId);

        if (skillInfo == null || !skillInfo.CheckSkillCanUse(Time.time, 0f))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 检测Moba技能能否被释放
    /// </summary>
    public bool CheckMobaSkill(ActorMobaSkillInfo _info)
    {
        // The actor must be normal and the moba skill must exist and be usable now.
        if (!IsNormal)
        {
            return false;
        }
        if (_info == null || !_info.CheckMobaSkillCanUse(Time.time))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 普通攻击
    /// </summary>
    public bool DoCommonAttack()
    {
        if (!CheckComboAttack())
        {
            return false;
        }
        // Online, attack 0 is sent to the server; offline, the command goes to the target, or to
        // one Direction ahead of the actor, and splits attack too.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            Singleton<NetBattleMgr>.Instance.CastAttack((ushort)InstId, 0u);
        }
        else
        {
            if (TargetActor != null)
            {
                PushAct(ActionCmd.Attack(TargetActor, 0));
            }
            else
            {
                PushAct(ActionCmd.Attack(Position + Direction, 0));
            }
            RefreshAct();
            for (int index = 0; index < Splits.Count; index++)
            {
                BodySplitController Split = Splits[index].SplitController;
                if (Split != null)
                {
                    Split.DoCommonAttack();
                }
            }
        }
        return true;
    }

    /// <summary>
    /// 释放闪现技能
    /// </summary>
    public bool DoCastSpecialSkill()
    {
        // The main hero rolls in the joystick direction when the stick is pushed; the roll goes to
        // one Direction ahead of the actor.
        if (!CheckSpecialSkill())
        {
            return false;
        }
        DungeonStage currentStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (currentStage != null)
        {
            Actor hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (InstId == hero.InstId)
            {
                PlayerInputListener input = currentStage.InputCtr;
                if (input.JoystickDir != Vector3.zero)
                {
                    Direction = input.JoystickDir;
                }
            }
        }
        Vector3 dest = Position + Direction;
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            NetHero netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)InstId);
            netHero.CastSpecialSkill(dest);
        }
        else
        {
            (actionController as ActorActionCtrl).Stop();
            (actionController as ActorActionCtrl).CMD_Roll(ActionCmd.Roll(dest));
        }
        return true;
    }

    /// <summary>
    /// 释放moba技能
    /// </summary>
    public bool DoCastMobaSkill(int _index)
    {
        // An index past the configured moba skills returns false; otherwise the moba skill manager
        // casts the skill id found at that index.
        if (_index >= actorData.Refdata.mobaSkillIds.Count)
        {
            return false;
        }
        int _id = actorData.Refdata.mobaSkillIds[_index];
        if (Singleton<MobaSkillManager>.Instance.CastMobaSkill(_id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 检测怒气技能能否被释放
    /// </summary>
    private bool CheckRageSkill(ActorSkillInfo _skillInfo)
    {
        // Same rule as the moba check: normal state and a usable skill.
        if (!IsNormal)
        {
            return false;
        }
        if (_skillInfo == null || !_skillInfo.CheckSkillCanUse(Time.time, 0f))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 释放怒气技能
    /// </summary>
    public bool DoRageSkill(int _index)
    {
        int skillId = actorData.Refdata.RageSkill_1_Ids[_index];
        ActorSkillInfo skillInfo = actorData.SkillMgr.GetRageSkill_1_Info(skillId);
        // Pattern 2 uses the second rage list at the same index.
        if (__pattern_type == global::PatternType.Pattern2)
        {
            skillId = actorData.Refdata.RageSkill_2_Ids[_index];
            skillInfo = actorData.SkillMgr.GetRageSkill_2_Info(skillId);
        }
        if (CheckRageSkill(skillInfo))
        {
            // Online, the cast goes to the server; offline, the attack command goes to the target
            // or one Direction ahead, and splits cast the same skill.
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                (actionController as ActorActionCtrl).Stop();
                Singleton<NetBattleMgr>.Instance.CastAttack((ushort)InstId, (uint)skillInfo.SkillId);
                return true;
            }
            else
            {
                (actionController as ActorActionCtrl).Stop();
                if (TargetActor != null)
                {
                    (actionController as ActorActionCtrl).CMD_Attack(ActionCmd.Attack(TargetActor, skillInfo.SkillId));
                }
                else
                {
                    (actionController as ActorActionCtrl).CMD_Attack(ActionCmd.Attack(Position + Direction, skillInfo.SkillId));
                }
                for (int index = 0; index < Splits.Count; index++)
                {
                    BodySplitController Split = Splits[index].SplitController;
                    if (Split != null)
                    {
                        Split.DoRageSkill(skillInfo.SkillId);
                    }
                }
                return true;
            }
        }
        return false;
    }

    public bool CheckIsDeformationState()
    {
        return isDeformationState;
    }

    public void DoDeformation(int _skillId)
    {
        // Flags are set before the coroutine starts, so a second call during the half-second wait
        // is refused.
        if (DeformationActor != null && !isDeformationState && !TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            isDeformationState = true;
            DeformationActor.isDeformationState = false;
            StartCoroutine("Co_DoDeformation", _skillId);
        }
    }

    IEnumerator Co_DoDeformation(int _skillId)
    {
        // The partner is shown and plays "DeformationShow"; the swap itself happens half a second
        // later.
        DeformationActor.gameObject.SetActive(true);
        DeformationActor.Animator.Play("DeformationShow");
        yield return new WaitForSeconds(0.5f);
        DeformationActor.Position = Position;
        DeformationActor.transform.rotation = transform.rotation;

        // The partner gets this actor's Properties value, rage, AI state, captain and alive flags,
        // a life bar, and loses protection.
        DeformationActor.ActorData.Properties = ActorData.Properties;
        DeformationActor.ActorData.Rage.Value = ActorData.Rage.Value;

        DeformationActor.EnableAIControl(AI.enabled);
        DeformationActor.ActorData.IsCaptain.Value = ActorData.IsCaptain.Value;
        DeformationActor.ActorData.IsAlive.Value = ActorData.IsAlive.Value;
        DeformationActor.InitLifeBar();
        DeformationActor.IsProtecting = false;

        #region Fix死亡后镜头自动跟踪问题
        if (OrbitFollowCameraCtrl.Instance.traceTarget == transform)
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = DeformationActor.transform;
        }
        #endregion Fix死亡后镜头自动跟踪问题

        // The skill id keeps its last two digits under the partner's ref id: partner 205 with
        // skill 10103 gives 20503.
        _skillId = DeformationActor.ActorData.Refdata.Id * 100 + _skillId % 100;
        ActorSkillInfo skillInfo = DeformationActor.actorData.SkillMgr.GetSkillInfo(_skillId);
        if (skillInfo == null)
        {
            CatDebugger.LogWarning("技能数据为空 " + actorData.Actor.name + ", skill id : " + _skillId);
        }
        else
        {
            if (skillInfo.GetSkillCDTime() != 0f)
            {
                skillInfo.SetSkillCDTime(Time.time);
            }
        }
        // Cooldowns start for the remapped skill in each category it belongs to.
        if (DeformationActor.ActorData.Refdata.OffsettingSkillId == _skillId)
        {
            ActorSkillInfo skillInfoOff = DeformationActor.ActorData.SkillMgr.GetSpecialSkillInfo();
            if (skillInfoOff != null)
            {
                skillInfoOff.SetSkillCDTime();
            }
        }

        if (DeformationActor.ActorData.Refdata.mobaSkillIds.Contains(_skillId))
        {
            ActorMobaSkillInfo mobaskillinfo = DeformationActor.ActorData.SkillMgr.GetMobaSkillInfo(_skillId);
            if (mobaskillinfo != null)
            {
                mobaskillinfo.SetMobaSkillCD(Time.time);
            }
        }

        if (DeformationActor.ActorData.Refdata.RageSkill_1_Ids.Contains(_skillId))
        {
            ActorSkillInfo skillInfoRage1 = DeformationActor.ActorData.SkillMgr.GetRageSkill_1_Info(_skillId);
            if (skillInfoRage1 != null)
            {
                skillInfoRage1.SetSkillCDTime();
            }
        }
        if (DeformationActor.ActorData.Refdata.RageSkill_2_Ids.Contains(_skillId))
        {
            ActorSkillInfo skillInfoRage2 = DeformationActor.ActorData.SkillMgr.GetRageSkill_2_Info(_skillId);
            if (skillInfoRage2 != null)
            {
                skillInfoRage2.SetSkillCDTime();
            }
        }

        // The partner takes this actor's instance id, group and fighter type in the battle
        // manager.
        Singleton<PlayerMgr>.Instance.DoDeformation(this, DeformationActor);
        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.ChangeActorInfo(DeformationActor.ActorData, InstId, ActorData.GroupID, ActorData.FighterType);

        // Unfinished buffs move to the partner with their total duration; then this actor loses
        // all buffs and DOTs, AI, and is protected and moved to the hide position.
        for (int j = ActorData.BuffMgr.GroupList.Count - 1; j >= 0; j--)
        {
            List<BuffEffect> Buffs = ActorData.BuffMgr.BuffDict[ActorData.BuffMgr.GroupList[j]];
            for (int situ = Buffs.Count - 1; situ >= 0; situ--)
            {
                if (!Buffs[situ].IsOver)
                {
                    DeformationActor.ActorData.BuffMgr.AddBuff(Buffs[situ].BuffId, _skillId, Buffs[situ].Caster != null ? Buffs[situ].Caster.Actor : null, Buffs[situ].total_second);
                }
            }
        }
        ActorData.BuffMgr.ClearAllBuff();
        ActorData.DotMgr.Clear();
        EnableAIControl(false);
        IsProtecting = true;
        Position = Constant.SPECIAL_POSITION_FOR_HIDE;

        MsgSender.SendMsg(SendType.HeroDeformation, this, DeformationActor);
    }

    /// <summary>
    /// Same rule as the other checks: normal state and a usable skill.
    /// </summary>
    private bool CheckTeamSkill(ActorSkillInfo _skillInfo)
    {
        if (!IsNormal)
        {
            return false;
        }
        if (_skillInfo == null || !_skillInfo.CheckSkillCanUse(Time.time, 0f))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 释放群体技
    /// </summary>
    public bool DoTeamSkill()
    {
        // Skips the team skill check: stops the current action, attacks with the team skill, and
        // plays its state directly.
        int skillId = actorData.Refdata.TeamSkillId;
        ActorSkillInfo skillInfo = actorData.SkillMgr.GetSkillInfo(skillId);
        (actionController as ActorActionCtrl).Stop();
        Attack(skillId);
        animator.Play(skillInfo.Refdata.AnimatorStateName);
        return true;
    }

    public virtual bool RefreshTargetActor(float _sqrDist)
    {
        // Clears the target and returns true for a missing or dead actor; any other call returns
        // false.
        if (ActorData == null || ActorData.IsDead())
        {
            TargetActor = null;
            return true;
        }
        if (TargetActor != null && TargetActor.IsInvincible() && false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for land and flying melee arms; false without data.
    /// </summary>
    public bool IsMeleeType()
    {
        bool resultB = false;
        if(actorData!=null)
        {
            resultB = actorData.Refdata.armsType == ArmsType.LandMeele ||
                                   actorData.Refdata.armsType == ArmsType.FlyMeele;
        }
        return resultB;
    }

    /// <summary>
    /// Stops this actor's coroutines and those of its effect helper.
    /// </summary>
    public void StopAllCo()
    {
        StopAllCoroutines();
        if (SFXEventHelperCache != null)
        {
            SFXEventHelperCache.StopAllCoroutines();
        }
    }
    #endregion 外部可调用技能释放前的条件判断
}
