/*
 * Runs the team combo. CastTeamSkill checks the stage, gathers the living leader and teammates,
 * picks a target, starts a coroutine that lays out each hero's approach point, and raises a
 * trigger that moves a four-state machine out of its idle state. The prepare state blanks the main
 * camera, holds the enemies, and waits for half a second and for the approach points. The rush
 * state only turns the heroes toward the target. The cast state then takes the heroes one at a
 * time through a rush, a cast and a hand-off. Leaving the cast state restores the camera and UI
 * through End. The effect camera's completion event moves every actor back to the lighting layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using fsm;

/// <summary>
/// 队伍技能管理。
/// </summary>
public class NewTeamSkillMgr : FSMBase
{
    public int TeamEnergyUpperLimit = 100;                              // 描述队伍技个数。
    private int teamEnergyLimit = 100;                                  // 队伍技开始能量点。
    private string PreludeEffectName = "E_SkillStart_1";                // 描述队伍技前摇。
    /// <summary>
    /// Loaded from the general table in Init; static, so any code can read it without an instance.
    /// </summary>
    public static float comboHurtM;                                     // combo加成
    /// <summary>
    /// Created once by LoadTeamSkillCameraCtrl on the first cast and kept afterwards;
    /// StartBlackDrop attaches it under the main camera and End starts its gradual fade.
    /// </summary>
    private TeamSkillEffectCameraCtrl teamSkillEffectCameraCtrl;        // 描述队伍技相机。
    /// <summary>
    /// Loaded in Awake by LoadCameraConfig; supplies the combo camera distance, the ghost count and
    /// the ghost duration.
    /// </summary>
    [NonSerialized] public TeamComboCameraConfig cameraConfig;          // 描述队伍技相机特效。
    private bool teamSkillCasting;                                      // 描述队伍技施放状态
    private EffectCtrl __teamskill_effect;                              // 描述队伍技能速度线特效。
    /// <summary>
    /// Saved by Begin and written back by End so the orbit camera returns to its pre-combo framing.
    /// </summary>
    private float initialRotside;                                       // 描述相机初始横旋转角度。
    private float initialDistance;                                      // 描述相机初始距离。
    /// <summary>
    /// Saved by BeginMainCameraCulling; a value of zero here means EndMainCameraCulling restores
    /// nothing.
    /// </summary>
    private int __originCullingMask;                                    // 描述原始剔除层。
    private Color __originCamBackgroundColor;                           // 原始背景颜色。
    /// <summary>
    /// Filled by CastTeamSkill with the leader first, then living teammates in team-list order;
    /// that order decides who plays the prelude, who drives the camera, the combo order and
    /// IsLastCaster.
    /// </summary>
    private List<Actor> aliveActor = new List<Actor>();                 // 描述在场存活人物。
    private static NewTeamSkillMgr instance;
    /// <summary>
    /// Chosen by CalcTarget: a boss in range, or else the nearest living, non-invincible enemy
    /// inside the leader's alert range.
    /// </summary>
    private Actor targetActor;                                          // 描述连击目标敌人.
    /// <summary>
    /// Point the heroes rush at; ProcessAssault keeps refreshing it to the target's current
    /// position while a target exists.
    /// </summary>
    private Vector3 targetPos;                                          // 描述连击目标位置。
    /// <summary>
    /// The target's radius, or 0.5 when there is no target; it is added to each hero's stopping
    /// distances.
    /// </summary>
    private float targetRadius;                                         // 描述连击目标半径。

    private NoneState noneState;
    private PrepareState prepareState;
    private PlayerRushState rushState;
    private CastTeamSkillState castTeamSkillState;
    /// <summary>
    /// Set on Victory and cleared on EnterStage; while it is set, CastTeamSkill returns -5.
    /// </summary>
    private bool stageVictory;
    /// <summary>
    /// Other-group actors gathered by CalcTarget; Begin stops their path finding and End clears the
    /// list.
    /// </summary>
    private List<ActorInfo> enemyList;
    /// <summary>
    /// Approach point per hero InstId, built by CalcDesiredPos; a hero without an entry skips its
    /// dash, because PlayerRush.Action returns true at once.
    /// </summary>
    private Dictionary<long, Vector3> desiredPosDic = new Dictionary<long, Vector3>();
    /// <summary>
    /// Stopping distance per hero InstId, made of skill reach plus both radii; IsArrived reads it.
    /// </summary>
    private Dictionary<long, float> desiredDistance = new Dictionary<long, float>();
    /// <summary>
    /// False while CalcDesiredPos runs; PrepareState.Ready waits for it.
    /// </summary>
    private bool desiredPosReady;
    public bool TeamSkillCasting
    {
        get { return teamSkillCasting; }
    }
    /// <summary>
    /// The team's energy. There is one store for the battle, kept by TeamSkillManager, whose cast
    /// spends it and whose button shows it; it clamps to its own upper limit.
    /// </summary>
    public int TeamEnergy
    {
        get { return TeamSkillManager.Instance.TeamEnergy; }
        set { TeamSkillManager.Instance.TeamEnergy = value; }
    }
    /// <summary>
    /// Flipped each time a teammate's approach point has to be moved, so successive corrections
    /// alternate their rotation direction.
    /// </summary>
    private bool cw = true;
    /// <summary>
    /// Begin the team skill invoation
    /// </summary>
    private void Begin()
    {
        // Called from PrepareState.Enter. Every living hero gets a Stop command and every enemy's
        // path finding is stopped, so nobody drifts while the combo is set up; while the casting
        // flag stays set, CastTeamSkill refuses with -3.
        teamSkillCasting = true;
        Singleton<StageMgr>.Instance.Stage.InShowTime.Value = true;
        for(int i = 0; i < aliveActor.Count; i++)
        {
            aliveActor[i].PushAct(ActionCmd.Stop());
        }
        if (enemyList != null)
        {
            for (int i = 0; i < enemyList.Count; i++)
            {
                if(enemyList[i].Actor.PathFindingAI != null)
                {
                    enemyList[i].Actor.PathFindingAI.Stop();
                }
            }
        }
        // 背景虚化停止。
        SingletonMonoBehaviour<PostEffect>.Instance.StopRadialBlur();
        SingletonMonoBehaviour<PostEffect>.Instance.StopTimeSlow();
        
        // 设置相机参数
        initialRotside = OrbitFollowCameraCtrl.Instance.destCameraRotSide;
        initialDistance = OrbitFollowCameraCtrl.Instance.destDistance;
        // The pre-combo rotation and distance are saved first so End can put them back; the combo
        // distance comes from the camera config loaded in Awake.
        OrbitFollowCameraCtrl.Instance.destDistance = cameraConfig.CameraDistance;
        __teamskill_effect = Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "E_SpeedLine_1", 1.0f, true, true);
        EffectCtrl effect = __teamskill_effect.GetComponent<EffectCtrl>();
        if (effect != null)
        {
            // End later stops this speed-line effect explicitly through StopSfx.
            effect.stopTime = -1.0f;
        }
        // Blanks the main camera; StartBlackDrop then places the effect camera one depth above it.
        BeginMainCameraCulling();

        BattleWin window = Singleton<UIWindowController>.Instance.GetWindow<BattleWin>("BattleWin");
        if (window != null)
        {
            window.SetControlsActiveWhenTeamCombo(false);
        }
        // Needs the effect camera from LoadTeamSkillCameraCtrl, which CastTeamSkill calls before
        // raising the trigger; without it no black drop is shown and the completion event is never
        // hooked.
        StartBlackDrop();
    }
    /// <summary>
    /// End the team skill invocation
    /// </summary>
    private void End()
    {
        CatDebugger.Log(string.Format("团队技能计数 : 当前帧 {0}", Time.frameCount));
        // Called from CastTeamSkillState.Exit. The casting flags and the enemy list are reset on
        // any stage, but the camera, hero flags, speed line, culling and UI are restored only
        // while the stage is still a DungeonStage.
        teamSkillCasting = false;
        Singleton<StageMgr>.Instance.Stage.InShowTime.Value = false;
        if(enemyList != null) { enemyList.Clear(); }
        if (Singleton<StageMgr>.Instance.Stage is DungeonStage)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = initialDistance;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = initialRotside;
            // The transform rotation is written as well as the target values, so the camera faces
            // the saved side angle at once.
            OrbitFollowCameraCtrl.Instance.gameObject.transform.rotation = Quaternion.Euler(OrbitFollowCameraCtrl.Instance.destCameraRotUp, initialRotside, 0);

            for (int i = 0; i < aliveActor.Count; i++)
            {
                aliveActor[i].CastingTeamSkill = false;
            }
            if (__teamskill_effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__teamskill_effect);
            }
            EndMainCameraCulling();
            BattleWin window = Singleton<UIWindowController>.Instance.GetWindow<BattleWin>("BattleWin");
            if (window != null)
            {
                window.SetControlsActiveWhenTeamCombo(true);
                // The leader's skill cooldown display is refreshed once the controls come back.
                window.RefreshSkillCD(Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorData);
            }
        }
        // Runs on every stage; teamSkillEffectCameraCtrl exists here because CastTeamSkill loaded
        // it before the machine could reach the cast state.
        teamSkillEffectCameraCtrl.DoBlackDropGradual();
    }
    public void BeginMainCameraCulling()
    {
        // A culling mask of 0 draws nothing, so with a black background the main camera shows only
        // black. Calling this twice before EndMainCameraCulling would save the zero mask, and the
        // later restore would then be skipped.
        __originCullingMask = OrbitFollowCameraCtrl.Instance.cam.cullingMask;
        OrbitFollowCameraCtrl.Instance.cam.cullingMask = 0;
        __originCamBackgroundColor = OrbitFollowCameraCtrl.Instance.cam.backgroundColor;
        OrbitFollowCameraCtrl.Instance.cam.backgroundColor = Color.black;
    }

    public void EndMainCameraCulling()
    {
        // A saved mask of zero counts as nothing to restore, so in that case the background colour
        // also stays black.
        if (__originCullingMask != 0)
        {
            OrbitFollowCameraCtrl.Instance.cam.cullingMask = __originCullingMask;
            OrbitFollowCameraCtrl.Instance.cam.backgroundColor = __originCamBackgroundColor;
        }
    }
    public void SetActorLayer(Actor _actor, int _layer)
    {
        // Only the body and weapon renderers change layer, plus the assembled body for a
        // CombinedActor; other child objects keep their layer.
        if (_actor == null) { return; }
        if (_actor.BodyRender != null)
        {
            _actor.BodyRender.gameObject.layer = _layer;
        }
        if (_actor.WeaponRender != null)
        {
            _actor.WeaponRender.gameObject.layer = _layer;
        }
        if (_actor is CombinedActor && (_actor as CombinedActor).AssembleActor.BodyRender)
        {
            (_actor as CombinedActor).AssembleActor.BodyRender.gameObject.layer = _layer;
        }
    }

    public static NewTeamSkillMgr Instance
    {
        get
        {
            // Does not create an instance; it only warns and returns null until Awake has run.
            if (instance == null)
            {
                CatDebugger.LogWarning(typeof (NewTeamSkillMgr) + " is null");
            }


            return instance;
        }
    }

    public Actor TargetActor
    {
        get { return targetActor; }
    }

    public override void Init()
    {
        if (stateMachine == null)
        {
            stateMachine = new fsm.Machine();
        }

        // Builds the machine. None goes to prepare only on the one-shot trigger. Prepare goes to
        // rush when Ready, or back to none on Failure. Rush goes to cast when Complete, and cast
        // returns to none when Complete.
        noneState = new NoneState(this, "NoneState", stateMachine);
        prepareState = new PrepareState(this, "PrepareState", stateMachine);
        rushState = new PlayerRushState(this, "RushState", stateMachine);
        castTeamSkillState = new CastTeamSkillState(this, "CastTeamSkillState", stateMachine);
        noneState.to(prepareState);
        prepareState.to(rushState).when(prepareState.Ready);
        prepareState.to(noneState).when(prepareState.Failure);
        rushState.to(castTeamSkillState).when(rushState.Complete);
        castTeamSkillState.to(noneState).when(castTeamSkillState.Complete);
        stateMachine.initState = noneState;
        // These config values overwrite the field defaults of 100.
        TeamEnergyUpperLimit = RefGeneral.GetIntValue("MaxTeamSkillEnerge");
        teamEnergyLimit = RefGeneral.GetIntValue("CanUseTeamSkillEnergyLimit");
        comboHurtM = RefGeneral.GetFloatValue("comboHurtM");
        // Victory stops the machine and EnterStage restarts it; OnDisable removes both handlers.
        MsgSender.RegisterMsg(SendType.Victory, OnVictory);
        MsgSender.RegisterMsg(SendType.EnterStage, OnEnterStage);
    }

    private void OnDisable()
    {
        MsgSender.UnregisterMsg(SendType.Victory, OnVictory);
        MsgSender.UnregisterMsg(SendType.EnterStage, OnEnterStage);
    }

    private void OnDestroy()
    {
        // Empties every actor reference, list and table held by the manager.
        targetActor = null;
        aliveActor.Clear();
        if(enemyList != null) { enemyList.Clear(); }
        desiredPosDic.Clear();
        desiredDistance.Clear();
    }

    private void OnVictory(params object[] _objs)
    {
        // The flag also makes CastTeamSkill refuse with -5 until the next EnterStage.
        stageVictory = true;
        StopFSM();
    }

    private void OnEnterStage(params object[] _objs)
    {
        stageVictory = false;
        StartFSM();
    }

    private void DoTeamSkill(Actor _actor)
    {
        // Faces the hero to the target while it is alive, otherwise to targetPos, then starts the
        // hero's team skill. It is called once when the dash ends, and again from the cast phase
        // while the animator has not queued a TeamSkill-tagged state.
        _actor.TargetActor = TargetActor;
        Vector3 faceDirection;
        if(targetActor != null && targetActor.ActorData != null && !targetActor.ActorData.IsDead())
        {
            faceDirection = (targetActor.Position - _actor.Position).normalized;
        }
        else
        {
            faceDirection = (targetPos - _actor.Position).normalized;
        }
        _actor.FaceDirectionImmediately(faceDirection);
        _actor.DoTeamSkill();
    }

    public int CastTeamSkill()
    {
        // Returns 0 when the combo is queued, or a negative code: -3 already casting, -8 not in a
        // dungeon, -4 show time or boss show, -5 stage won, -9 no leader, -6 leader dead, -1 no
        // target found.
        if (teamSkillCasting)
        {
            CatDebugger.LogError("队伍技能释放中!");
            return -3;
        }
        DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (dungeonStage == null)
        {
            CatDebugger.LogError("不在战斗区域中!");
            return -8;
        }
        if (dungeonStage.InShowTime.Value || dungeonStage.IsInBossShow)
        {
            CatDebugger.LogError("场景事件中!");
            return -4;
        }
        if (stageVictory)
        {
            CatDebugger.LogError("已经胜利，不需要释放队伍Combo!");
            return -5;
        }
        // The party list is rebuilt and CastingTeamSkill is set after the scene checks. A later
        // early return therefore still leaves the living heroes marked.
        aliveActor.Clear();
        Actor player = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (player == null)
        {
            CatDebugger.LogError("无队长角色,不能释放队伍combo");
            return -9;
        }
        if (!player.ActorData.IsDead())
        {
            aliveActor.Add(player);
            player.CastingTeamSkill = true;
        }
        else
        {
            CatDebugger.LogError("队长已经死亡!");
            return -6;
        }
        
        // Dead teammates are skipped, so aliveActor holds the leader at index 0 and only living
        // teammates after it.
        for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList.Count; i++)
        {
            player = Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList[i].ActorObj;
            if (player.ActorData.IsDead()) { continue; }
            aliveActor.Add(player);
            player.CastingTeamSkill = true;
        }
        // CalcTarget also sets targetPos and targetRadius, which CalcDesiredPos needs.
        CalcTarget();

        if(TargetActor == null)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("NotUltimateSkill"), 200f, 1f);
            return -1;
        }

        for (int i = 0; i < aliveActor.Count; i++) { aliveActor[i].ClearNegative(); }
        // The coroutine waits one frame before computing and then yields once per teammate, so
        // Ready stays false for several frames.
        StartCoroutine(CalcDesiredPos());
        // Order matters: the camera control must exist before PrepareState.Enter calls Begin,
        // which calls StartBlackDrop.
        LoadTeamSkillCameraCtrl();
        prepareState.trigger = true;
        return 0;
    }
    
    public bool IsLastCaster(Actor _actor)
    {
        // IndexOf returns -1 for an actor that is not in the list, so with an empty list any actor
        // counts as last (-1 == 0 - 1); with three heroes only index 2 matches.
        return aliveActor.IndexOf(_actor) == aliveActor.Count - 1;
    }

    /// <summary>
    /// 队伍技特效结束，恢复角色层级并停止黑幕。
    /// </summary>
    private void TeamSkillComplete()
    {
        // Runs from the effect camera's completion event hooked in StartBlackDrop; it moves the
        // heroes and the current enemies back to LightingLayer and unhooks itself through
        // StopBlackDrop.
        for (int i = 0; i < aliveActor.Count; i++)
        {
            SetActorLayer(aliveActor[i], Layer.LightingLayer);
        }
        List<ActorInfo> monsters = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetGroupActorList((int)EOperaterType.ENEMY);
        for (int i = 0; i < monsters.Count; i++)
        {
            SetActorLayer(monsters[i].Actor, Layer.LightingLayer);
        }
        StopBlackDrop();
    }
    
    /// <summary>
    /// Transition whose check is true once after trigger is raised, then falls back to the optional
    /// predicate given to when; with no predicate it fires only on the trigger.
    /// </summary>
    public class TeamSkillStateTransition : Transition
    {
        public bool trigger;

        private Func<bool> onDoCheck;

        public TeamSkillStateTransition()
        {
            // onCheck is the base Transition's hook; routing it through OnCheck lets the trigger
            // take priority over the predicate.
            onCheck = OnCheck;
        }

        public TeamSkillStateTransition when(Func<bool> _onCheck = null)
        {
            onDoCheck = _onCheck;
            return this;
        }

        private bool OnCheck()
        {
            if (trigger)
            {
                // Cleared before returning, so one raise fires exactly one transition.
                trigger = false;
                return true;
            }
            return onDoCheck != null ? onDoCheck() : false;
        }
    }

    /// <summary>
    /// Base for the four states: it wires Enter, Action and Exit into the base State hooks and adds
    /// to(), which registers a TeamSkillStateTransition on this state's list.
    /// </summary>
    private class TeamSkillState : State
    {

        protected NewTeamSkillMgr mgr;

        public TeamSkillState(NewTeamSkillMgr _mgr, string _name, State _parent = null) : base(_name, _parent)
        {
            this.mgr = _mgr;
            onEnter = Enter;
            onAction = Action;
            onExit = Exit;
        }

        ~TeamSkillState()
        {
            mgr = null;
        }

        protected virtual void Enter(State _exit, State _enter)
        {
        }

        protected virtual void Action(State _state)
        {
        }

        protected virtual void Exit(State _exit, State _enter)
        {
            // Init creates each state object once and reuses it on every combo, so a subclass that
            // needs mgr on later combos overrides Exit.
            mgr = null;
        }

        #region custom methods
        public TeamSkillStateTransition to(TeamSkillState _targetState)
        {
            TeamSkillStateTransition transition;
            transition = new TeamSkillStateTransition()
            {
                source = this,
                target = _targetState,
            };
            transitionList.Add(transition);
            return transition;
        }

        /// <summary>
        /// 角色播放前摇特效
        /// </summary>
        /// <param name="_actor"></param>
        protected void PlayPreludeEffect(Actor _actor)
        {
            // The prelude effect is anchored on the actor's object at half the actor's height.
            Vector3 _offset = new Vector3(0.0f, _actor.GetHeight() * 0.5f, 0.0f);
            Singleton<SFXPlay>.Instance.Play(_actor.gameObject, mgr.PreludeEffectName, _offset, 1.0f, true, false);
        }

        #endregion
    }

    private class NoneState : TeamSkillState
    {
        public NoneState(NewTeamSkillMgr _mgr, string _name, State _parent = null) : base(_mgr, _name, _parent)
        {

        }
    }

    private class PrepareState : TeamSkillState
    {
        private bool castTeamSkillFail = false;                         // 描述是否可以释放队伍技能。
        private bool ready = false;                                     // 描述相机是否移动成功。
        private float beginTime;
        private float timeOut = 0.5f;
        public PrepareState(NewTeamSkillMgr _mgr, string _name, State _parent = null) : base(_mgr, _name, _parent)
        {
            castTeamSkillFail = false;
            ready = false;
        }

        protected override void Enter(State _exit, State _enter)
        {
            // The flags are reset on every entry because the state object is reused across combos.
            ready = false;
            castTeamSkillFail = false;
            mgr.Begin();
            // aliveActor[0] is the leader; CastTeamSkill only raises the trigger after adding one.
            PlayPreludeEffect(mgr.aliveActor[0]);
            mgr.SetActorLayer(mgr.aliveActor[0], Layer.TeamSkillEffectLayer);
            if (mgr.TargetActor != null)
            {
                // The target and every enemy are held and moved to the effect layer; the enemies
                // return to LightingLayer in TeamSkillComplete.
                mgr.TargetActor.UnderControlMgr.AddUnderControl(UnderControl.Hold, 3000.0f);
                List<ActorInfo> monsters = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetGroupActorList((int)EOperaterType.ENEMY);
                for (int i = 0; i < monsters.Count; i++)
                {
                    mgr.SetActorLayer(monsters[i].Actor, Layer.TeamSkillEffectLayer);
                    monsters[i].Actor.UnderControlMgr.AddUnderControl(UnderControl.Hold, 3000.0f);
                }
            }
            
            beginTime = Time.time;
        }

        protected override void Action(State _state)
        {
            // ready becomes true 0.5 seconds after entry; the transition still also waits for
            // DesiredPosReady.
            if(Time.time - beginTime > timeOut)
            {
                ready = true;
            }
        }

        protected override void Exit(State _exit, State _enter)
        {

        }

        private void CameraMoveEnd(params object[] _objs)
        {
            ready = true;
        }

        public bool Failure()
        {
            return castTeamSkillFail;
        }

        public bool Ready()
        {
            // Both the delay and the approach points are required; with two living teammates the
            // points take three coroutine yields after CastTeamSkill.
            return ready && mgr.DesiredPosReady;
        }

        /// <summary>
        /// Raising it raises the one-shot trigger of the none state's transition into this state,
        /// so the next machine update enters it.
        /// </summary>
        public bool trigger
        {
            set
            {
                for (int i = 0; i < mgr.noneState.transitionList.Count; i++)
                {
                    TeamSkillStateTransition transition = mgr.noneState.transitionList[i] as TeamSkillStateTransition;
                    if (transition != null && transition.target == this)
                    {
                        transition.trigger = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lasts one update: Enter turns every hero toward targetPos and the first Action marks the
    /// state complete. Each hero's actual dash is run by PlayerRush inside the cast state.
    /// </summary>
    private class PlayerRushState : TeamSkillState
    {
        private bool completed;
        private float beginTime;
        private Dictionary<int, Trace> TraceDic = new Dictionary<int, Trace>();
        public PlayerRushState(NewTeamSkillMgr _mgr, string _name, State _parent = null) : base(_mgr, _name, _parent)
        {

        }

        protected override void Enter(State _exit, State _enter)
        {
            completed = false;
            beginTime = Time.time;
            TraceDic.Clear();
            for(int i = 0; i < mgr.aliveActor.Count; i++)
            {
                Actor actor = mgr.aliveActor[i];
                if(actor == null){ continue; }
                actor.FaceDirectionImmediately(mgr.targetPos - actor.Position);
            }
        }

        protected override void Action(State _state)
        {
            completed = true;
        }

        protected override void Exit(State _exit, State _enter)
        {
            TraceDic.Clear();
        }

        public bool Complete()
        {
            return completed;
        }
    }

    /// <summary>
    /// Ghost-trail bookkeeping for one dash: ghosts still to spawn, seconds between them, and when
    /// the last spawn check ran.
    /// </summary>
    private struct Trace
    {
        public int count;
        public float interval;
        public float lastTraceTime;
    }

    /// <summary>
    /// Drives one hero's dash to its approach point; Action is polled every frame and returns true
    /// when the dash is over or not needed.
    /// </summary>
    private class PlayerRush
    {
        private Trace __traceInfo = default(Trace);
        private bool __inited = false;
        private float __beginTime;
        private NewTeamSkillMgr __mgr;
        private Actor __actor;
        public PlayerRush(NewTeamSkillMgr _mgr, Actor _actor)
        {
            __mgr = _mgr;
            __actor = _actor;
        }

        ~PlayerRush()
        {
            __mgr = null;
            __actor = null;
        }

        /// <summary>
        /// 角色是否移动到指定位置
        /// </summary>
        /// <param name="_actor"></param>
        /// <returns></returns>
        private bool IsArrived(Actor _actor)
        {
            // Measures the XZ distance to the live target, or to targetPos, against the hero's
            // stopping distance; e.g. skill reach 3, hero radius 0.5 and target radius 1 give 4.5,
            // so a hero at 4.4 has arrived.
            float distance;
            if (__mgr.TargetActor != null)
            {
                distance = VectorUtil.GetMagnitudeFromXZ(_actor.Position, __mgr.TargetActor.Position);
            }
            else
            {
                distance = VectorUtil.GetMagnitudeFromXZ(_actor.Position, __mgr.targetPos);
            }
            float desiredDistance = __mgr.desiredDistance[_actor.InstId];
            float comparison = CatMathUtil.CompareTo(distance, desiredDistance);
            if (comparison <= 0.0f)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 生成残影
        /// </summary>
        /// <param name="_actor"></param>
        private void GenerateGhost(Actor _actor)
        {
            // lastTraceTime advances even when no ghost is left, keeping the checks spaced by
            // interval; once count reaches zero no more ghosts are made. A hero without a
            // ComboTrailCache changes nothing here.
            if (_actor != null && _actor.ComboTrailCache != null)
            {
                if (__traceInfo.count > 0)
                {
                    _actor.ComboTrailCache.GenerateGhost(__mgr.cameraConfig.TraceDuration);
                    __traceInfo.count--;
                }
                __traceInfo.lastTraceTime = Time.time;
            }
        }

        private void ProcessAssault(Actor _actor)
        {
            // Each frame it refreshes targetPos from a live target and moves the hero at FlySpeed
            // toward the target, or toward its approach point when there is none. It also drops a
            // ghost when the interval has passed and snaps the hero to the contact ring once it is
            // close.
            if (__mgr.desiredPosDic.ContainsKey(_actor.InstId))
            {
                if (__mgr.TargetActor != null)
                {
                    __mgr.targetPos = __mgr.TargetActor.Position;
                }
                Vector3 faceDirection;
                if (__mgr.TargetActor != null)
                {
                    faceDirection = (__mgr.TargetActor.Position - _actor.Position).normalized;
                }
                else
                {
                    faceDirection = (__mgr.desiredPosDic[_actor.InstId] - _actor.Position).normalized;
                }
                _actor.ProcessMoveDir(faceDirection, _actor.FlySpeed);
                float distance;
                if (__mgr.TargetActor != null)
                {
                    distance = VectorUtil.GetMagnitudeFromXZ(_actor.Position, __mgr.TargetActor.Position);
                }
                else
                {
                    distance = VectorUtil.GetMagnitudeFromXZ(_actor.Position, __mgr.targetPos);
                }

                // Contact ring radius is hero radius + target radius + 0.1; e.g. 0.5 + 1.0 + 0.1 =
                // 1.6.
                float radius = _actor.GetRadius() + __mgr.targetRadius + 0.1f;

                if (Time.time - __traceInfo.lastTraceTime > __traceInfo.interval)
                {
                    GenerateGhost(_actor);
                }

                if (CatMathUtil.CompareTo(distance, radius) <= 0.0f)
                {
                    Vector3 destPos;
                    if (__mgr.TargetActor != null)
                    {
                        // The point lies radius units from the target on the hero's side, so a
                        // hero that overshot into the ring is placed back on its edge.
                        destPos = (__mgr.TargetActor.Position + (_actor.Position - __mgr.TargetActor.Position).normalized * radius);
                    }
                    else
                    {
                        destPos = (__mgr.targetPos + (_actor.Position - __mgr.targetPos).normalized * radius);
                    }

                    __actor.MoveToDest(destPos, false);
                }
            }
        }
        
        /// <summary>
        /// Runs on the first Action call. Collisions with other units are turned off for the dash
        /// and turned back on when Action finishes.
        /// </summary>
        private void Init()
        {
            __beginTime = Time.time;
            __actor.IgnoreUnitCollisions(true);
            var desireV3 = __mgr.desiredPosDic[__actor.InstId];
            float distance, duration;
            Vector3 faceDirection;
            Vector3 playerPos = __actor.Position;
            distance = VectorUtil.GetMagnitude(new Vector2(playerPos.x, __actor.Position.z), new Vector2(desireV3.x, desireV3.z));

            float flySpeed = __actor.FlySpeed > 0.001f ? __actor.FlySpeed : 30.0f;

            // The expected dash time is split evenly by the ghost count: 12 units at speed 30
            // gives 0.4 s, and a TraceCount of 4 spaces ghosts 0.1 s apart. A FlySpeed at or below
            // 0.001 falls back to 30, so the division stays finite.
            duration = distance / flySpeed;
            __traceInfo.count = __mgr.cameraConfig.TraceCount;
            // With a TraceCount of 0 the interval keeps its default of 0 and no ghost is spawned,
            // because count is 0.
            if (__traceInfo.count != 0)
            {
                __traceInfo.interval = duration / __traceInfo.count;
            }
            if (__mgr.TargetActor != null)
            {
                faceDirection = __mgr.TargetActor.Position - __actor.Position;
            }
            else
            {
                faceDirection = desireV3 - __actor.Position;
            }
            __actor.FaceDirectionImmediately(faceDirection);

            __actor.Assault();
            __inited = true;
        }

        public bool Action()
        {
            // With no actor or no approach point there is nothing to dash, so it reports done at
            // once; CalcDesiredPos gives the leader no point when it is already within reach.
            if(__actor == null || !__mgr.desiredPosDic.ContainsKey(__actor.InstId)) { return true; }
            if (!__inited)
            {
                Init();
                // The first call only starts the dash; movement begins on the next call.
                return false;
            }
            // The dash ends after one second even without arrival, so a blocked hero cannot stall
            // the combo; the hero is then turned to face the target.
            if(Time.time - __beginTime > 1.0f || IsArrived(__actor))
            {
                __actor.IgnoreUnitCollisions(false);
                Vector3 faceDirection;
                if (__mgr.TargetActor != null)
                {
                    faceDirection = __mgr.TargetActor.Position - __actor.Position;
                }
                else
                {
                    faceDirection = __mgr.targetPos - __actor.Position;
                }
                __actor.FaceDirectionImmediately(faceDirection);
                return true;
            }
            ProcessAssault(__actor);
            return false;
        }
    }

    /// <summary>
    /// Runs the heroes' combos one after another through a queue of ComboProcessors. It ends when
    /// the queue and the list of heroes still casting are both empty, or after 20 seconds.
    /// </summary>
    private class CastTeamSkillState : TeamSkillState
    {
        /// <summary>
        /// A processor goes from rush to cast to casted; process has no branch for the other
        /// values.
        /// </summary>
        private enum ActorComboPhase
        {
            none,
            rush,
            prelude,
            waiting,
            cast,
            casted,
        }

        /// <summary>
        /// One hero's combo step. process is called every frame while this processor heads the
        /// queue, and returns true once the hero raises NextTeamComboTrigger, which lets the next
        /// hero start.
        /// </summary>
        private class ComboProcessor
        {
            private Actor __actor;
            private bool __preludeeffectFlag;
            private float __preludeeffectBeginTime;
            private ActorComboPhase __phase = ActorComboPhase.none;
            private CastTeamSkillState __state;
            private int __frameCount;
            private float __delay;
            private float __castTime;
            private PlayerRush __playerRush;
            private bool __needBlackDrop = true;
            public ComboProcessor(CastTeamSkillState _state, Actor _actor, float _nextComboDelay, bool _needBlackDrop)
            {
                __actor = _actor;
                __state = _state;
                __frameCount = 0;
                __delay = _nextComboDelay;
                __phase = ActorComboPhase.rush;
                __playerRush = new PlayerRush(_state.mgr, _actor);
                __needBlackDrop = _needBlackDrop;
            }

            public ActorComboPhase Phase { get { return __phase; } }
            ~ComboProcessor()
            {
                __actor = null;
                __state = null;
                __playerRush = null;
            }

            public bool process()
            {
                switch (__phase)
                {
                    case ActorComboPhase.rush:
                        {
                            // Set on every frame of the rush, so the hero stays on the effect
                            // layer until TeamSkillComplete resets it.
                            __state.mgr.SetActorLayer(__actor, Layer.TeamSkillEffectLayer);

                            if (__playerRush.Action())
                            {
                                __state.mgr.DoTeamSkill(__actor);
                                __phase = ActorComboPhase.cast;
                                // Only the leader's processor retargets the camera. It saves the
                                // orbit offset, follows the target at half its height, and uses
                                // the target's own combo distance when its data sets one above
                                // 0.001.
                                if (__actor.InstId == __state.mgr.aliveActor[0].InstId)
                                {
                                    if (__state.mgr.TargetActor != null)
                                    {
                                        __state.__originOrbitOffset = new Vector3(
                                            OrbitFollowCameraCtrl.Instance.offset.x,
                                            OrbitFollowCameraCtrl.Instance.offset.y,
                                            OrbitFollowCameraCtrl.Instance.offset.z);
                                        
                                        OrbitFollowCameraCtrl.Instance.SetTraceTarget(__state.mgr.TargetActor.transform, false);
                                        OrbitFollowCameraCtrl.Instance.offset = new Vector3(0.0f, __state.mgr.TargetActor.GetHeight() / 2.0f, 0.0f);
                                        if (__state.mgr.TargetActor.ActorData.Refdata.TeamComboCameraDis > 0.001f)
                                        {
                                            OrbitFollowCameraCtrl.Instance.destDistance = __state.mgr.TargetActor.ActorData.Refdata.TeamComboCameraDis;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    case ActorComboPhase.cast:
                        // Once IsCastTeamSkill is set the hero's skill is under way, and the
                        // camera's side angle is picked from the hero-to-target direction.
                        if (__actor.IsCastTeamSkill)
                        {
                            __phase = ActorComboPhase.casted;
                            if(__state.mgr.TargetActor != null)
                            {
                                Vector3 cameraFaceDir = (__state.mgr.TargetActor.Position - __actor.Position).normalized;
                                // The direction becomes a 0–360 angle: atan(x/z) in degrees, then
                                // 90 minus it when z > 0, else 270 minus it. E.g. direction (0.71,
                                // 0, 0.71) gives atan 45, z > 0, so the angle is 45.
                                var tanAngle = Mathf.Atan(cameraFaceDir.x / cameraFaceDir.z) * 180 / Mathf.PI;
                                if (cameraFaceDir.z > 0) { tanAngle = 90 - tanAngle; }
                                else { tanAngle = 270 - tanAngle; }
                                var cameraAngle = tanAngle;
                                // Angles at or below 45 become 60, at or above 315 become 285,
                                // between 135 and 180 become 105, and from 180 up to 235 become
                                // 250. Each is written as rot side 90 minus the new angle (45 → 60
                                // → 30). Angles in (45, 135] or [235, 315) leave the rot side
                                // unchanged.
                                if (cameraAngle <= 45.0f)
                                {
                                    cameraAngle = 60.0f;
                                    OrbitFollowCameraCtrl.Instance.destCameraRotSide = -cameraAngle + 90.0f;
                                }
                                else if (cameraAngle >= 315.0f)
                                {
                                    cameraAngle = 285.0f;
                                    OrbitFollowCameraCtrl.Instance.destCameraRotSide = -cameraAngle + 90.0f;
                                }
                                else if (cameraAngle > 135.0f && cameraAngle < 180.0f)
                                {
                                    cameraAngle = 105.0f;
                                    OrbitFollowCameraCtrl.Instance.destCameraRotSide = -cameraAngle + 90.0f;
                                }
                                else if (cameraAngle >= 180.0f && cameraAngle < 235.0f)
                                {
                                    cameraAngle = 250.0f;
                                    OrbitFollowCameraCtrl.Instance.destCameraRotSide = -cameraAngle + 90.0f;
                                }
                            }
                            __castTime = Time.time;
                        }
                        else 
                        {
                            // Until the hero has started, the skill is reissued on each frame in
                            // which the animator's next state on layer 0 lacks the TeamSkill tag.
                            AnimatorStateInfo info = __actor.Animator.GetNextAnimatorStateInfo(0);
                            if (!info.IsTag("TeamSkill"))
                            {
                                __state.mgr.DoTeamSkill(__actor);
                            }
                        }
                        break;
                    case ActorComboPhase.casted:
                        // Staying in this phase until the hero raises NextTeamComboTrigger keeps
                        // the next hero waiting.
                        if (__actor.NextTeamComboTrigger)
                        {
                            return true;
                        }
                        break;
                }
                return false;
            }
        }

        /// <summary>
        /// InstIds of player heroes whose team skill started and has not yet reported completion;
        /// because it is a list, two starts and one completion leave one entry.
        /// </summary>
        private List<long> internalStatus = new List<long>();
        /// <summary>
        /// Only the head processor runs each frame, which keeps the heroes strictly in aliveActor
        /// order.
        /// </summary>
        private Queue<ComboProcessor> porcessQueue = new Queue<ComboProcessor>();
        private DungeonStage __stage;
        private bool complete;
        private float stateBeginTime;
        private float effectBeginTime;
        private Vector3 __originOrbitOffset;


        public CastTeamSkillState(NewTeamSkillMgr _mgr, string _name, State _parent = null) : base(_mgr, _name, _parent)
        {
            this.complete = false;
        }


        protected override void Enter(State _exit, State _enter)
        {
            complete = false;
            porcessQueue.Clear();
            internalStatus.Clear();
            stateBeginTime = Time.time;
            // The handlers are registered here and removed in Exit, so start and completion
            // messages are counted only during this state.
            MsgSender.RegisterMsg(SendType.ActorCastTeamSkill, OnActorTeamSkillStart);
            MsgSender.RegisterMsg(SendType.ActorCaskTeamSkillComplete, OnActorTeamSkillComplete);
            // One processor is queued per living hero in aliveActor order, each with delay 0 and
            // no black drop.
            float nextComboDelay = 0.0f;
            for(int i = 0; i < mgr.aliveActor.Count; i++)
            {
                Actor actor = mgr.aliveActor[i];
                bool needBlackDrop = false;
                ComboProcessor processor = new ComboProcessor(this, actor, nextComboDelay, needBlackDrop);
                porcessQueue.Enqueue(processor);
            }
            __stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        }

        protected override void Action(State _state)
        {
            if (porcessQueue.Count > 0)
            {
                ComboProcessor processor = porcessQueue.Peek();
                // A processor is dequeued once it returns true; the next one starts its rush on
                // the following frame.
                if (processor.process() && porcessQueue.Count > 0)
                {
                    porcessQueue.Dequeue();
                }
            }
            else if (internalStatus.Count == 0)
            {
                // Completion waits for both an empty queue and no hero still casting.
                complete = true;
            }

            // Safety timeout: 20 seconds after entry the state completes regardless and logs an
            // error.
            if (Time.time - stateBeginTime > 20.0f)
            {
                CatDebugger.LogError("队伍技能无法正确结束，请检查队伍技能结束事件是否正确");
                complete = true;
            }
        }

        protected override void Exit(State _exit, State _enter)
        {
            complete = false;
            MsgSender.UnregisterMsg(SendType.ActorCastTeamSkill, OnActorTeamSkillStart);
            MsgSender.UnregisterMsg(SendType.ActorCaskTeamSkillComplete, OnActorTeamSkillComplete);
            
            // The camera goes back to the leader only on a DungeonStage; End then restores the
            // rest, after the message handlers are removed.
            if (Singleton<StageMgr>.Instance.Stage is DungeonStage)
            {
                Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
                if(mainHero != null)
                {
                    OrbitFollowCameraCtrl.Instance.SetTraceTarget(mainHero.transform, false);
                    OrbitFollowCameraCtrl.Instance.Apply();
                }
            }
            mgr.End();
            porcessQueue.Clear();
        }

        public bool Complete()
        {
            return complete;
        }


        private void OnActorTeamSkillStart(params object[] _objs)
        {
            // Messages carry the skill id at index 0 and the actor at index 1; only player actors
            // are tracked.
            Actor actor = _objs[1] as Actor;
            if (actor != null && actor.ActorType == EActorType.Player)
            {
                long instId = actor.ActorData.InstId;
                internalStatus.Add(instId);
                int skillId = (int)_objs[0];
                RefSkill skill = RefSkill.GetRefData(skillId);
            }
        }

        private void OnActorTeamSkillComplete(params object[] _objs)
        {
            Actor actor = _objs[1] as Actor;
            if (actor != null && actor.ActorType == EActorType.Player)
            {
                long instId = actor.ActorData.InstId;
                // List.Remove removes one matching entry, or does nothing for an id that was never
                // added.
                internalStatus.Remove(instId);
                actor.CastingTeamSkill = true;
            }
        }
    }

    private IEnumerator CalcDesiredPos()
    {
        // Cleared first so PrepareState cannot pass before this run finishes; the one-frame yield
        // moves the work past the CastTeamSkill call.
        desiredPosReady = false;
        yield return null;
        desiredPosDic.Clear();
        desiredDistance.Clear();
        Vector3 playerFaceDir = Vector3.zero;
        Actor playerActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        int skillId = playerActor.ActorData.Refdata.TeamSkillId;
        RefSkill skillRef = RefSkill.GetRefData(skillId);
        // Stopping distance is skill reach (Distance_f / 10000) plus both radii; e.g. 30000, 0.5
        // and 0.5 give 4.0.
        float distnace = skillRef.Distance_f / 10000f + playerActor.GetRadius() + targetRadius;
        desiredDistance.Add(playerActor.InstId, distnace);
        var judgeDistance = distnace * distnace;

        var sqrDistance = VectorUtil.GetSqrMagnitudeFromXZ(playerActor.Position, targetPos);
        // The leader gets an approach point only when farther than that distance. Squared 16
        // against a squared XZ distance of 25 (5 units) places the point 4 units from targetPos on
        // the leader's side; at 3 units the leader gets no point and does not dash.
        if (CatMathUtil.CompareTo(sqrDistance, judgeDistance) > 0)
        {
            var desiredPos = targetPos + (playerActor.Position - targetPos).normalized * distnace;
            desiredPosDic.Add(playerActor.InstId, desiredPos);
        }
        // Direction from the target toward the leader; a teammate whose point falls within 40
        // degrees of it would stand on the leader's side, so it is rotated away.
        playerFaceDir = (playerActor.Position - targetPos).normalized;
        // Teammates always get a distance and a point, computed like the leader's but without the
        // reach check.
        for (int i = 0; i < aliveActor.Count; i++)
        {
            if (aliveActor[i].InstId == playerActor.InstId) { continue; }
            int skId = aliveActor[i].ActorData.Refdata.TeamSkillId;
            RefSkill skRef = RefSkill.GetRefData(skId);
            float dis = skRef.Distance_f / 10000f + aliveActor[i].GetRadius() + targetRadius;
            if (!desiredPosDic.ContainsKey(aliveActor[i].InstId))
            {
                desiredDistance.Add(aliveActor[i].InstId, dis);
            }
            else
            {
                desiredDistance[aliveActor[i].InstId] = dis;
            }

            var desPos = targetPos + (aliveActor[i].Position - targetPos).normalized * dis;

            if (!desiredPosDic.ContainsKey(aliveActor[i].InstId))
            {
                desiredPosDic.Add(aliveActor[i].InstId, desPos);
            }
            else
            {
                desiredPosDic[aliveActor[i].InstId] = desPos;
            }

            var desiredPos = (desPos - targetPos).normalized;
            var angleOffset = Vector3.Angle(playerFaceDir, desiredPos);
            // Tries rotations of 60, 120, … degrees about targetPos, alternating clockwise and
            // counter-clockwise between corrected teammates, and keeps the first point inside a
            // navigation polygon. After ten failed tries the uncorrected point stays.
            if (angleOffset < 40.0f)
            {
                int times = 1;
                cw = !cw;
                while (true)
                {
                    angleOffset = cw ? times * 60 : -times * 60;
                    var correctPos = CatMathUtil.calcTargetPosByRotation(targetPos, Quaternion.LookRotation(playerFaceDir), angleOffset, dis);
                    var index = PF.MovingObject.GetPointInPolygonIndex(correctPos);
                    if (index != -1)
                    {
                        desiredPosDic[aliveActor[i].InstId] = correctPos;
                        break;
                    }
                    times++;
                    if (times > 10)
                    {
                        break;
                    }
                }
            }
            // Places one teammate per frame.
            yield return null;
        }
        // Set only after every teammate is placed; Ready then lets the machine into the rush
        // state.
        desiredPosReady = true;
    }


    public bool DesiredPosReady
    {
        get { return desiredPosReady; }
    }

    protected bool CheckInstance()
    {
        // Any component that is not the static instance destroys itself.
        if (this == Instance)
        {
            return true;
        }
        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + typeof(NewTeamSkillMgr).Name + " Already Awaked !!! ");
        Destroy(this);

        return false;
    }

    private void LoadCameraConfig()
    {
        cameraConfig = Singleton<LocalAssetMgr>.Instance.Load_TeamComboCameraConfig();
        if(cameraConfig == null)
        {
            cameraConfig = new TeamComboCameraConfig();
            CatDebugger.LogError("Combo相机配置不存在");
        }
    }

    void Awake()
    {
        // The first manager to wake becomes the static instance; later ones fail CheckInstance and
        // are destroyed.
        if (instance == null)
        {
            instance = this;
        }
        CheckInstance();
        Init();
        LoadCameraConfig();
    }

    void Update()
    {
        var curStage = Singleton<StageMgr>.Instance.Stage;
        // The machine advances only on a DungeonStage; elsewhere it is not ticked, and an active
        // combo only logs an error each frame.
        if (curStage is DungeonStage)
        {
            Tick();
        }
        else
        {
            if (teamSkillCasting)
            {
                CatDebugger.LogError("已经退出副本，但是队伍combo没有结束!");
            }
        }
    }

    void Start() { }

    /// <summary>
    /// 加载队伍技相机控制。
    /// </summary>
    void LoadTeamSkillCameraCtrl()
    {
        // Created once and kept inactive until StartBlackDrop enables it.
        if (teamSkillEffectCameraCtrl == null)
        {
            GameObject teamSkillEffectCameraCtrl_Obj = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamSkillEffectCamera", false, true));
            teamSkillEffectCameraCtrl = teamSkillEffectCameraCtrl_Obj.GetComponent<TeamSkillEffectCameraCtrl>();
            teamSkillEffectCameraCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 开始黑幕效果。
    /// </summary>
    public void StartBlackDrop()
    {
        if (teamSkillEffectCameraCtrl != null)
        {
            // Stops any running CO_BlackDropGradual from an earlier combo, parents the effect
            // camera under the main camera with the same field of view and one depth higher, and
            // hooks TeamSkillComplete. StopBlackDrop unhooks it, so each start needs exactly one
            // stop to avoid a double handler.
            teamSkillEffectCameraCtrl.StopCoroutine("CO_BlackDropGradual");
            UGUITool.SetParentEx(CameraManager.MainCamera.transform, teamSkillEffectCameraCtrl.transform);
            teamSkillEffectCameraCtrl.camera.fieldOfView = CameraManager.MainCamera.fieldOfView;
            teamSkillEffectCameraCtrl.camera.depth = OrbitFollowCameraCtrl.Instance.cam.depth + 1;
            teamSkillEffectCameraCtrl.gameObject.SetActive(true);
            teamSkillEffectCameraCtrl.TeamSkillEfffectCompleteEvent += TeamSkillComplete;
        }
    }

    /// <summary>
    ///队伍技结束，停止黑幕效果。
    /// </summary>
    public void StopBlackDrop()
    {
        if (teamSkillEffectCameraCtrl != null)
        {
            // Unparented and disabled until the next StartBlackDrop.
            teamSkillEffectCameraCtrl.transform.SetParent(null);
            teamSkillEffectCameraCtrl.gameObject.SetActive(false);
            teamSkillEffectCameraCtrl.TeamSkillEfffectCompleteEvent -= TeamSkillComplete;
        }
    }

    /// <summary>
    /// 计算发现的目标角色是否在队长角色的后方。
    /// </summary>
    /// <param name="_base">角色1。</param>
    /// <param name="_trTarget">角色2。</param>
    /// <returns>在同一平面上其他角色是不是出现在角色1是前方，如果在后方那么返回值就是true.</returns>
    private bool IsBack(Transform _base, Transform _trTarget)
    {
        // Converts the target into the base transform's local space; a local z below 0.001 means
        // behind, or almost level with, the base's facing.
        Vector3 localPos = _base.InverseTransformPoint(_trTarget.position.x, _trTarget.position.y, _trTarget.position.z);

        return (localPos.z < 0.001f);
    }

    /// <summary>
    /// 这个算法没处理当前朝向上附近的Player
    /// </summary>
    private void CalcTarget()
    {
        var mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        // The alert range is squared once so it can be compared with squared XZ distances without
        // square roots; e.g. range 10 gives 100, and an enemy 8 units away gives 64, which is in
        // range.
        var radius = mainHero.AlertRange;
        radius *= radius;
        DungeonStage ds = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        enemyList = ds.BattleMgr.GetOtherGroupActorList(mainHero.ActorData.GroupID);

        targetActor = null;

        float distnace = float.MaxValue;
        float _dis = 0.0f;
        for (int i = 0; i < enemyList.Count; i++)
        {
            ActorInfo actorInfo = enemyList[i];
            if (actorInfo.IsDead()) { continue; }

            _dis = VectorUtil.GetSqrMagnitudeFromXZ(actorInfo.Position, mainHero.Position);

            if (CatMathUtil.CompareTo(radius, _dis) >= 0)
            {
                // Invincible enemies in range are skipped.
                if (actorInfo.Actor.IsInvincible()) { continue; }
                // 敌人在范围内
                if (actorInfo.ActorType == EActorType.Boss || _dis < distnace)
                {
                    // A boss in range is taken at once and ends the search; otherwise the nearest
                    // in-range enemy wins, and a non-boss met before a boss is replaced by it.
                    distnace = _dis;
                    targetActor = actorInfo.Actor;
                    if (actorInfo.ActorType == EActorType.Boss)
                    {
                        break;
                    }
                }
            }
        }
        if(TargetActor != null)
        {
            targetPos = TargetActor.Position;
            targetRadius = TargetActor.GetRadius();
        }
        else
        {
            // 向前判定场景格子
            float checkDistance = 7.0f;
            // Without a target, points 7, 6, … 1 units ahead of the leader are tried and the first
            // on the navigation mesh is used; if none is, targetPos falls back to the leader's
            // position. CastTeamSkill still returns -1 in this case.
            while (true)
            {
                targetPos = mainHero.Position + mainHero.Direction * checkDistance;
                int cell = PF.MovingObject.GetPointInPolygonIndex(targetPos);
                if (cell != -1) { break; }
                checkDistance -= 1.0f;
                if (checkDistance <= 0.0f)
                {
                    targetPos = mainHero.Position;
                    break;
                }
            }
            targetRadius = 0.5f;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // A targetPos at the origin is not drawn.
        if(targetPos != Vector3.zero)
        {
            Gizmos.DrawSphere(targetPos, 0.2f);
        }
        Gizmos.color = Color.green;
        foreach (var point in desiredPosDic)
        {
            Gizmos.DrawSphere(point.Value, 0.2f);
        }
    }
}
