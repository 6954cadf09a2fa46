/*
 * Keeps the control effects active on one actor, one slot per UnderControl value, and combines
 * them into the actor's overall permissions. AddUnderControl first rejects immune or ineligible
 * targets. It then scales the requested millisecond duration by a per-type coefficient, any
 * star-soul trigger and a challenge resistance factor. Finally it either refreshes the effect
 * already in that slot or creates one through CreateNewEffect and calls Enter with seconds.
 * Process must run each frame: it calls each live effect's Process, or removes the effect through
 * DelUnderControl once Over is true. Every nested effect class holds this manager and reaches the
 * actor through actorCache, and the aggregate properties AND together, or for IsStopAnimator OR
 * together, the matching flag of every active effect.
 */
using System;
using UnityEngine;

/// <summary>
/// Owns a fixed array of effects for the actor given to the constructor. An effect's slot index is
/// its UnderControl value cast to int, and the nested classes read actorCache directly through
/// their mgr reference.
/// </summary>
public class UnderControlManager : IRestrict, IUnderControlMgr {
    /// <summary>
    /// Indexed by (int)UnderControl; a null entry means that type is not active. The loops below
    /// walk indices 1 to 15 only, so slot 0 is never processed, removed in bulk or aggregated.
    /// </summary>
    IUnderControl[] UnderControlArray;
    /// <summary>
    /// The controlled actor; every nested effect takes ActorData, Animator, position and effects
    /// from it.
    /// </summary>
    Actor actorCache;
    public UnderControlManager(Actor _actor) {
        this.actorCache = _actor;
        // Sixteen slots. GetEffect and HasUnderControl treat larger enum values as absent, but
        // AddUnderControl and DelUnderControl index the array directly, so any type that reaches
        // creation must be below 16.
        int arrayLen = 16;
        this.UnderControlArray = new IUnderControl[arrayLen];
        for (int i = 0; i < arrayLen; ++i) {
            this.UnderControlArray[i] = null;
        }
    }

    /// <summary>
    /// Returns the active effect for a type, or null when none is active or the value lies past the
    /// end of the array.
    /// </summary>
    public IUnderControl GetEffect(UnderControl _type) {
        int type = (int)_type;
        if( type >= this.UnderControlArray.Length)
        {
            return null;
        }
        return this.UnderControlArray[type];
    }

    /// <summary>
    /// True only when the type's slot holds an effect, and out-of-range values count as absent. The
    /// guards in NeedMorphingWalk and NeedFearRun, and the refresh-or-create choice in
    /// AddUnderControl, all go through here.
    /// </summary>
    public bool HasUnderControl(UnderControl _type) {
        int type = (int)_type;
        if( type >= this.UnderControlArray.Length )
        {
            return false;
        }
        return this.UnderControlArray[type] != null;
    }

    /// <summary>
    /// Maps each type to its nested effect class and passes this manager and the caster to each
    /// one. Only Morphing, Blind, Fear, Silent, Stun, Tangled, Taunted and Betray receive the
    /// effect id, and the Morphing and Tangled constructors do not keep it. Any value not listed,
    /// such as None, yields null.
    /// </summary>
    IUnderControl CreateNewEffect(UnderControl _effectType, Actor _castor = null, int _ctrl_effect_id = 0) {
        IUnderControl effect = null;
        switch (_effectType) {
            case UnderControl.Morphing:     effect = new Morphing(this, _castor, _ctrl_effect_id); break;
            case UnderControl.Blind:        effect = new Blind(this, _castor, _ctrl_effect_id); break;
            case UnderControl.Frozen:       effect = new Frozen(this, _castor); break;
            case UnderControl.Fear:         effect = new Fear(this, _castor, _ctrl_effect_id); break;
            case UnderControl.Imprison:     effect = new Imprison(this, _castor); break;
            case UnderControl.Silent:       effect = new Silent(this, _castor, _ctrl_effect_id); break;
            case UnderControl.Stun:         effect = new Stun(this,  _castor, _ctrl_effect_id); break;
            case UnderControl.Tangled:      effect = new Tangled(this, _castor, _ctrl_effect_id); break;
            case UnderControl.Hold:         effect = new Hold(this, _castor); break;
            case UnderControl.Taunted:      effect = new Taunted(this, _castor, _ctrl_effect_id); break;
            case UnderControl.SpecailSkill: effect = new SpecailSkill(this, _castor); break;
            case UnderControl.Betray:       effect = new Betray(this, _castor, _ctrl_effect_id); break;
            case UnderControl.ReturnHome:   effect = new ReturnHome(this, _castor); break;

            case UnderControl.Petrifaction: effect = new Petrifaction(this, _castor); break;
            case UnderControl.Stabbed:      effect = new Stabbed(this, _castor); break;
        }
        return effect;
    }

    /// <summary>
    /// A morphed actor wanders only when it is grounded and none of Fear, Tangled, Frozen,
    /// Petrifaction, Imprison, Stun, Hold, Stabbed or Taunted is active. Fear and Taunted steer the
    /// actor themselves and the others veto movement. Morphing.Process reads this every frame.
    /// </summary>
    bool NeedMorphingWalk() {
        return
            this.actorCache.IsGround() &&
            this.HasUnderControl(UnderControl.Morphing) &&
            !this.HasUnderControl(UnderControl.Fear) &&
            !this.HasUnderControl(UnderControl.Tangled) &&
            !this.HasUnderControl(UnderControl.Frozen) &&
            !this.HasUnderControl(UnderControl.Petrifaction) &&
            !this.HasUnderControl(UnderControl.Imprison) &&
            !this.HasUnderControl(UnderControl.Stun) &&
            !this.HasUnderControl(UnderControl.Hold) &&
            !this.HasUnderControl(UnderControl.Stabbed) &&
            !this.HasUnderControl(UnderControl.Taunted);
    }

    /// <summary>
    /// The same test as NeedMorphingWalk but keyed on Fear, and Morphing is not excluded, so a
    /// feared and morphed actor runs under Fear. Fear turns AI off, which also stops
    /// Morphing.Process from steering. When this is false, Fear.Process makes the actor stand.
    /// </summary>
    bool NeedFearRun() {
        return
            this.actorCache.IsGround() &&
            this.HasUnderControl(UnderControl.Fear) &&
            !this.HasUnderControl(UnderControl.Tangled) &&
            !this.HasUnderControl(UnderControl.Frozen) &&
            !this.HasUnderControl(UnderControl.Petrifaction) &&
            !this.HasUnderControl(UnderControl.Imprison) &&
            !this.HasUnderControl(UnderControl.Stun) &&
            !this.HasUnderControl(UnderControl.Hold) &&
            !this.HasUnderControl(UnderControl.Stabbed) &&
            !this.HasUnderControl(UnderControl.Taunted);
    }

    /// <summary>
    /// Applies a control of the given type for _duration milliseconds, with an optional caster and
    /// a RefBuffEffect id used for visuals. The guards return silently. After them the duration is
    /// scaled, and then an existing effect is refreshed or a new one is created and entered. The
    /// value is converted to seconds only at the last step, so every value before that is in
    /// milliseconds.
    /// </summary>
    public void AddUnderControl(UnderControl _effectType, float _duration, Actor _castor = null, int _ctrl_effect_id = 0) {
        // Invincible actors ignore every control, including ReturnHome and SpecailSkill, because
        // all types are applied through this one method.
        if (this.actorCache.IsInvincible()) {
            return;
        }
        // An actor whose base animator layer is in a state tagged Roll is immune at that moment;
        // the control is dropped, not queued.
        AnimatorStateInfo info = actorCache.AnimatorStateInfo_BaseLayer;
        if (info.IsTag("Roll")) {
            return;
        }

        // When AllUnderControl is set on the actor's properties, every control is refused for this
        // actor.
        if (this.actorCache.ActorData.Properties.AllUnderControl) {
            return;
        }
        // In UGCMode the main hero ignores controls while GetUGCGuideMission returns a positive
        // value.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode &&
            this.actorCache.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId && UGCModuleBattleManager.GetUGCGuideMission() > 0 ) {
            return;
        }
        // Dead actors take no new controls.
        if( this.actorCache.ActorData == null || this.actorCache.ActorData.IsDead() )
        {
            return;
        }

        // None has no effect class; CreateNewEffect would return null for it.
        if( _effectType == UnderControl.None )
        {
            return;
        }

        // A defending boss sends this message before the rate check, so it is sent even when the
        // coefficient later makes the boss immune.
        if(this.actorCache.ActorData.ActorType == EActorType.Boss && this.actorCache.ActorData.FighterType == EFighterType.Defencer)
        {
            MsgSender.SendMsg(SendType.StarRatingBossDebuff);
        }


        bool isNoUnderControl = false;
        // rate is a coefficient in units of 1/10000: 10000 keeps the full duration, 5000 halves
        // it, and -1 makes the actor immune to that type. Hold, SpecailSkill, Betray, ReturnHome
        // and Stabbed always use 10000, and so does any type not listed in the switch.
        int rate = 10000;
        switch (_effectType) {
            case UnderControl.Morphing:     rate = this.actorCache.ActorData.Refdata.morphingCoef; break;   
            case UnderControl.Frozen:       rate = this.actorCache.ActorData.Refdata.frozenCoef; break;   
            case UnderControl.Imprison:     rate = this.actorCache.ActorData.Refdata.imprisonCoef; break;   
            case UnderControl.Tangled:      rate = this.actorCache.ActorData.Refdata.tangledCoef; break;
            case UnderControl.Silent:       rate = this.actorCache.ActorData.Refdata.silentCoef; break;
            case UnderControl.Fear:         rate = this.actorCache.ActorData.Refdata.fearCoef; break;
            case UnderControl.Blind:        rate = this.actorCache.ActorData.Refdata.blindCoef; break;
            case UnderControl.Stun:         rate = this.actorCache.ActorData.Refdata.stunCoef; break;
            case UnderControl.Taunted:      rate = this.actorCache.ActorData.Refdata.tauntCoef; break;
            case UnderControl.Hold:         rate = 10000; break;
            case UnderControl.SpecailSkill: rate = 10000; break;
            case UnderControl.Betray:       rate = 10000; break;
            case UnderControl.ReturnHome:   rate = 10000; break;

            case UnderControl.Petrifaction: rate = this.actorCache.ActorData.Refdata.petrifactionCoef; break;
            case UnderControl.Stabbed:      rate = 10000; break;
        }

        // Only the exact value -1 means immunity. A rate of 0 still enters the effect with zero
        // length, so Enter's side effects run and the next Process removes it.
        isNoUnderControl = rate == -1;

        if (isNoUnderControl) {
            return;
        }
        // The caster's star-soul triggers may rewrite the duration. The value is passed by ref as
        // an int, so any fraction is dropped first: 1500.7 becomes 1500 before the trigger sees
        // it.
        if(_castor != null)
        {
            int duration_int = (int)_duration;
            _castor.ActorData.StarSoulMgr.TriggerWhenAddUnderControll(this.actorCache.ActorData, ref duration_int);
            _duration = duration_int;
        }

        // Stays at 1.0 under unit tests, outside the Dungeon stage, on stages that belong to no
        // challenge and for actor types other than mob, boss and elite.
        float _resistance_value = 1.0f;
        if (!CatGame.IsUnitTest() && Singleton<StageMgr>.Instance.GameScene == GameStage.Dungeon)
        {
            // A return of -1 means the current stage is not part of a challenge.
            int challenge_id = RefChallenge.GetChallengeIdFromStageId(DungeonStage.stageData.Id);
            if (challenge_id != -1)
            {
                RefChallenge _ref = RefChallenge.GetRefdata(challenge_id);
                // Each of the three actor types reads its own factor from the challenge row.
                switch (this.actorCache.ActorData.ActorType)
                {
                    case EActorType.Mob:
                        _resistance_value = _ref.ControlFix;
                        break;
                    case EActorType.Boss:
                        _resistance_value = _ref.bossControlFix;
                        break;
                    case EActorType.Elite:
                        _resistance_value = _ref.eliteControlFix;
                        break;
                }
            }
        }
        // Example: _duration 2000 ms, rate 5000 and resistance 0.8 give 2000 × 0.5 × 0.8 = 800 ms,
        // which is passed on below as 0.8 seconds.
        float _controlMS = _duration * (rate * 0.0001f) * _resistance_value;

        // A repeated type never stacks; the slot keeps one effect instance.
        if( HasUnderControl(_effectType) )
        {
            // Applying Betray while it is active ends it through Betray.Exit instead of refreshing
            // it. No new Betray is entered on this call, so two betrayals cancel out.
            if (_effectType == UnderControl.Betray)
            {
                DelUnderControl(_effectType);
            }
            else
            {
                // Most effects extend only when the new seconds exceed the time left. SpecailSkill
                // and ReturnHome restart with the new value unconditionally.
                this.UnderControlArray[((int)_effectType)].RefreshDuration(_controlMS/1000);
            }
        }
        else
        {
            // The effect is stored before Enter runs, so any HasUnderControl check reached during
            // Enter already sees this type as active.
            var newEffect = CreateNewEffect(_effectType, _castor, _ctrl_effect_id);
            this.UnderControlArray[((int)_effectType)] = newEffect;
            newEffect.Enter(_controlMS/1000);
        }
    }

    /// <summary>
    /// Ends one control. Exit runs while the effect is still in its slot, so HasUnderControl for
    /// this type stays true during Exit, and the slot is cleared afterwards. Types that are not
    /// active are ignored, so repeated calls do nothing.
    /// </summary>
    public void DelUnderControl(UnderControl _effectType)
    {
        if(!HasUnderControl(_effectType))
        {
            return;
        }
        var effect  = this.UnderControlArray[((int)_effectType)];
        effect.Exit();
        effect = null;
        this.UnderControlArray[((int)_effectType)] = null;
    }

    /// <summary>
    /// Ends every active control, calling Exit in slot order from 1 to 15; slot 0 is not touched.
    /// </summary>
    public void DellAllUnderControl()
    {
        for (int i = 1; i < 16; ++i)
        {
            DelUnderControl((UnderControl)i);
        }
    }

    /// <summary>
    /// Per-frame tick. An effect whose Over is already true is removed without a last Process call;
    /// any other effect is processed and checked again on the next tick. Each effect is therefore
    /// removed on the first tick after its time runs out.
    /// </summary>
    public void Process() {
        for (int i = 1; i < 16; ++i) {
            var e = this.UnderControlArray[i];
            if (e != null) {
                if (e.Over) {
                    // Removal goes through the effect's own EffectType, which each class returns
                    // as its slot index, so DelUnderControl clears this slot while the loop
                    // continues.
                    DelUnderControl(e.EffectType);
                }
                else {
                    e.Process();
                }
            }
        }
    }


    //是否支持输入操作
    public bool SuportInputHandler(ICatGameInputHandler _input) {
        // Movement handlers are always accepted here; CanAcceptMoveInput and CanAcceptRotInput are
        // the finer movement gates. Normal attacks follow CanNormalAtk, the four skill handler
        // kinds follow CanCastSkill, and any other handler is accepted.
        bool result = true;
        if (_input is ICatMoveHandler) {
            result = true;
        }
        else if(_input is INormalAttackHandler) {
            result = CanNormalAtk;
        }
        else if (_input is ISkillHandler ||
                 _input is IRageSkillHandler ||
                 _input is ISpecialSkillHandler ||
                 _input is ITeamSkillHandler) {
            result = CanCastSkill;
        }
        return result;
    }

    //可否响应移动输入
    public bool CanAcceptMoveInput {
        get {
            // Airborne actors accept no move input, even with no effects. On the ground every
            // active effect must agree, and the loop stops at the first refusal.
            bool result = this.actorCache.IsGround();
            if (result) {
                for (int i = 1; i < 16; ++i) {
                    IUnderControl uc = this.UnderControlArray[i];
                    if (uc != null) {
                        result &= uc.CanAcceptMoveInput;
                        if (!result) break;
                    }
                }
            }
            return result;
        }
    }

    //可否响应方向输入
    public bool CanAcceptRotInput {
        get {
            // Same rule as CanAcceptMoveInput, using each effect's rotation flag: airborne gives
            // false, and on the ground any single refusal gives false.
            bool result = this.actorCache.IsGround();
            if (result) {
                for (int i = 1; i < 16; ++i) {
                    IUnderControl uc = this.UnderControlArray[i];
                    if (uc != null) {
                        result &= uc.CanAcceptRotInput;
                        if (!result) break;
                    }
                }
            }
            return result;
        }
    }

    //可否移动
    public bool CanMove {
        get {
            // Starts true, so an actor with no effects can move, and a single false vetoes it.
            // Unlike the two input gates, grounding is not checked.
            bool result = true;
            for (int i = 1; i < 16; ++i) {
                IUnderControl uc = this.UnderControlArray[i];
                if (uc != null) {
                    result &= uc.CanMove;
                    if (!result) break;
                }
            }
            return result;
        }
    }

    //可否普攻
    public bool CanNormalAtk {
        get {
            // Vetoed by Morphing, Fear, Silent, Stun, Frozen, Imprison, Hold, ReturnHome,
            // Petrifaction and Stabbed. Blind, Tangled, Taunted and Betray allow it, and
            // SpecailSkill's answer comes from its configuration row.
            bool result = true;
            for (int i = 1; i < 16; ++i) {
                IUnderControl uc = this.UnderControlArray[i];
                if (uc != null) {
                    result &= uc.CanNormalAtk;
                    if (!result) break;
                }
            }
            return result;
        }
    }

    //可否释放技能
    public bool CanCastSkill {
        get {
            // Every effect returns the same value here as for CanNormalAtk, so the skill gate and
            // the attack gate always agree.
            bool result = true;
            for (int i = 1; i < 16; ++i) {
                IUnderControl uc = this.UnderControlArray[i];
                if (uc != null) {
                    result &= uc.CanCastSkill;
                    if (!result) break;
                }
            }
            return result;
        }
    }

    //可否受击
    public bool IsAcceptHitEffect {
        get {
            // Frozen, Imprison, SpecailSkill, ReturnHome, Petrifaction and Stabbed refuse hit
            // effects; every other effect accepts them.
            bool result = true;
            for (int i = 1; i < 16; ++i) {
                IUnderControl uc = this.UnderControlArray[i];
                if (uc != null) {
                    result &= uc.IsAcceptHitEffect;
                    if (!result) break;
                }
            }
            return result;
        }
    }
    //是否停止motion播放
    public bool IsStopAnimator {
        // True as soon as one effect asks for it, and only Frozen, Imprison, Hold, Petrifaction
        // and Stabbed do. With no effects the result is false.
        get {
            // This aggregate starts from false and combines with OR.
            bool result = false;
            for (int i = 1; i < 16; ++i) {
                IUnderControl uc = this.UnderControlArray[i];
                if( uc != null ) {
                    result |= uc.IsStopAnimator;
                    if (result)
                    {
                        break;
                    }
                }
            }
            return result;
        }
    }
    //能否替换主角
    public bool CanSwitchCaptain {
        get {
            // Only Taunted and SpecailSkill allow a captain switch, so any other active control
            // blocks it, even Blind.
            bool result = true;
            for (int i = 1; i < 16; ++i) {
                IUnderControl uc = this.UnderControlArray[i];
                if (uc != null) {
                    result &= uc.CanSwitchCaptain;
                    if (!result) {
                        break;
                    }
                }
            }
            return result;
        }
    }

    //behaviour

    ///<变羊>
    class Morphing : IRestrict, IUnderControl {
        /// <summary>
        /// Morphing forbids normal attacks and skills but leaves movement on. While the actor's AI
        /// is enabled it is driven forward every frame and turns at random when NeedMorphingWalk
        /// holds.
        /// </summary>
        UnderControlManager mgr;
        /// <summary>
        /// Start in Time.time seconds and length in seconds. RemainingTime and Over are both
        /// computed from these two fields, as in every effect below.
        /// </summary>
        float beginTime;
        float duration;
        /// <summary>
        /// Frame time gathered since the last random turn; it resets to 0 after each turn and on
        /// Exit.
        /// </summary>
        float __RandomTime;

        public Morphing(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0) {
            this.mgr = _mgr;
            this.__caster = _caster;
        }

        private Actor __caster = null;

        /// <summary>
        /// Records the start and shows the notice, then pushes Stop and refreshes so the current
        /// action ends. If a skill is being cast, its named effect is stopped as well.
        /// </summary>
        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(this.mgr.actorCache, GameMessage.GetLang("Morphing"));
            this.mgr.actorCache.PushAct(ActionCmd.Stop());
            this.mgr.actorCache.RefreshAct();
            if (this.mgr.actorCache.GetCurrentSkillId() != 0) {
                ActorSkillInfo skCache = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(this.mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(skCache.skillEffectName)) {
                    Singleton<SFXPlay>.Instance.Stop(this.mgr.actorCache.gameObject, skCache.skillEffectName);
                }
            }
        }

        /// <summary>
        /// Keeps whichever end is later. With 1.2 s left, a refresh of 0.8 s is ignored, while 2.0
        /// s restarts the timer from now with a duration of 2.0.
        /// </summary>
        public void RefreshDuration(float _duration) {

            if (_duration > this.RemainingTime() )
            {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        public void Process() {
            // Steering happens only while the AI component is enabled; Fear disables it, so a
            // feared morph is left to Fear.
            if (this.mgr.actorCache.AI.enabled) {
                if (this.mgr.NeedMorphingWalk()) {
                    __RandomTime += Time.deltaTime;
                    // Turns after more than 0.5 s has built up, which at 30 fps is every 16
                    // frames. The new facing is built from a random rotation's Euler angles.
                    if (__RandomTime > 0.5f)
                    {
                        this.mgr.actorCache.FaceDirectionImmediately(UnityEngine.Random.rotation.eulerAngles);
                        __RandomTime = 0;
                    }
                }
                // RunForward is pushed every frame while AI is enabled, even when NeedMorphingWalk
                // is false.
                this.mgr.actorCache.PushAct(ActionCmd.RunForward());
            }
        }

        public Transform GetHitTransform()
        {
            return null;
        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        /// <summary>
        /// Clears the timers. If the actor died during the morph it takes the death path; otherwise
        /// it returns to idle unless a hit reaction is waiting to play.
        /// </summary>
        public void Exit() {
            this.beginTime = 0;
            __RandomTime = 0;
            if( this.mgr.actorCache.ActorData != null && this.mgr.actorCache.ActorData.IsDead() )
            {
                this.mgr.actorCache.Dead();
            }
            else if (!this.mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                this.mgr.actorCache.Play(this.mgr.actorCache.Idle_StateName);
            }
        }

        public UnderControl EffectType {
            get { return UnderControl.Morphing; }
        }

        /// <summary>
        /// Over once the elapsed time reaches the duration, so a zero duration ends on the first
        /// check.
        /// </summary>
        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }

        public bool CanMove {
            get { return true; }
        }

        public bool CanNormalAtk {
            get { return false; }
        }

        public bool CanCastSkill {
            get { return false; }
        }

        public bool IsAcceptHitEffect {
            get { return true; }
        }

        public bool IsStopAnimator {
            get { return false; }
        }

        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }

        //可否响应移动输入
        public bool CanAcceptMoveInput {
            // Move and rotation input are refused only while the actor's UnderControlMgr also
            // reports Taunted.
            get {
                if (this.mgr.actorCache.UnderControlMgr.HasUnderControl(UnderControl.Taunted))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get {
                if (this.mgr.actorCache.UnderControlMgr.HasUnderControl(UnderControl.Taunted))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public Actor Caster {
            get { return this.__caster; }
        }
    }

    ///<致盲>
    class Blind : IRestrict, IUnderControl {
        /// <summary>
        /// Blind stops the current skill and can show a head effect, but it leaves every action
        /// flag open; only CanSwitchCaptain is false.
        /// </summary>
        int __ctrl_effect_id;
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        EffectCtrl __Effect;
        public Blind(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0) {
            this.mgr = _mgr;
            this.__caster = _caster;
            this.__ctrl_effect_id = _ctrl_effect_id;
        }

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            this.mgr.actorCache.StopCurrentSkill();
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(this.mgr.actorCache, GameMessage.GetLang("Blind"));
            // With a nonzero id, the head effect named in the RefBuffEffect row is mounted at
            // MountPoint, offset by BuffVector and scaled by BuffScale. A missing row or an empty
            // name leaves __Effect null.
            if( this.__ctrl_effect_id != 0 )
            {
                RefBuffEffect __Ref = RefBuffEffect.GetRefData(this.__ctrl_effect_id);
                if( __Ref != null )
                {
                    if( string.IsNullOrEmpty(__Ref.HeadEffect) == false )
                    {
                        this.__Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.mgr.actorCache.MountPoint.gameObject, __Ref.HeadEffect, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale, true);
                    }
                }
            }
            
        }

        public Transform GetHitTransform()
        {
            return null;
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime())
            {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        /// <summary>
        /// Moves the head effect each frame to the mount point plus BuffVector, so it follows the
        /// actor.
        /// </summary>
        public void Process() {
            if( this.__Effect == null )
            {
                return;
            }
            this.__Effect.transform.position = this.mgr.actorCache.MountPoint.position + this.mgr.actorCache.ActorData.Refdata.BuffVector;
        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        public void Exit() {
            this.beginTime = 0;
            Singleton<SFXPlay>.Instance.StopSfx(this.__Effect);
        }

        public UnderControl EffectType {
            get { return UnderControl.Blind; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        //可否移动
        public bool CanMove {
            get {return true;}
        }
        //可否 普通攻击
        public bool CanNormalAtk {
            get {return true;}
        }
        //可否 释放技能
        public bool CanCastSkill {
            get {return true;}
        }
        //可否 受击
        public bool IsAcceptHitEffect {
            get { return true; }
        }
        public bool IsStopAnimator
        {
            get { return false; }
        }

        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }

        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return true; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return true; }
        }

        public Actor Caster {
            get { return this.__caster; }
        }
    }

    ///<恐惧>
    class Fear : IRestrict, IUnderControl {
        /// <summary>
        /// Fear hands the actor to this effect. AI is disabled and the actor turns around and runs,
        /// picking a random heading every 0.5 s while NeedFearRun holds. AI is enabled again on
        /// Exit.
        /// </summary>
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        int __ctrl_effect_id;
        EffectCtrl __Effect;
        public Fear(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0) {
            this.mgr = _mgr;
            this.__caster = _caster;
            this.__ctrl_effect_id = _ctrl_effect_id;
        }

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(this.mgr.actorCache, GameMessage.GetLang("Fear"));
            this.mgr.actorCache.EnableAIControl(false);
            // The actor faces directly away from its current forward before the stop, so its first
            // run step moves away from where it was looking.
            this.mgr.actorCache.FaceDirectionImmediately(-this.mgr.actorCache.transform.forward);
            this.mgr.actorCache.PushAct(ActionCmd.Stop());
            this.mgr.actorCache.RefreshAct();
            if (this.mgr.actorCache.GetCurrentSkillId() != 0) {
                ActorSkillInfo skCache = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(this.mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(skCache.skillEffectName)) {
                    Singleton<SFXPlay>.Instance.Stop(this.mgr.actorCache.gameObject, skCache.skillEffectName);
                }
            }
            if (this.__ctrl_effect_id != 0)
            {
                RefBuffEffect __Ref = RefBuffEffect.GetRefData(this.__ctrl_effect_id);
                if (__Ref != null)
                {
                    if (string.IsNullOrEmpty(__Ref.EffectName) == false)
                    {
                        this.__Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.mgr.actorCache.MountPoint.gameObject, __Ref.EffectName, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale, true);
                    }
                }
            }
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime())
            {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        float __RandomTime;

        public void Process() {
            // When another control pins the actor or it leaves the ground, it stands instead of
            // running; the buff effect still follows it afterwards.
            if (this.mgr.NeedFearRun())
            {
                __RandomTime += Time.deltaTime;
                if (__RandomTime > 0.5f)
                {
                    this.mgr.actorCache.FaceDirectionImmediately(UnityEngine.Random.rotation.eulerAngles);
                    __RandomTime = 0;
                }
                this.mgr.actorCache.PushAct(ActionCmd.RunForward());
                this.mgr.actorCache.RefreshAct();
            }
            else
            {
                this.mgr.actorCache.PushAct(ActionCmd.Stand());
                this.mgr.actorCache.RefreshAct();
            }
            if( __Effect == null )
            {
                return;
            }
            __Effect.transform.position = this.mgr.actorCache.MountPoint.position + mgr.actorCache.ActorData.Refdata.BuffVector;
        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        public Transform GetHitTransform()
        {
            return null;
        }

        public void Exit() {
            this.beginTime = 0;
            // AI is switched back on whatever its state was before Fear, and then the death path
            // or idle runs as in Morphing.
            this.mgr.actorCache.EnableAIControl(true);
            Singleton<SFXPlay>.Instance.StopSfx(this.__Effect);
            if (this.mgr.actorCache.ActorData != null && this.mgr.actorCache.ActorData.IsDead())
            {
                this.mgr.actorCache.Dead();
            }
            else if (!this.mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                this.mgr.actorCache.Play(this.mgr.actorCache.Idle_StateName);
            }
        }

        public UnderControl EffectType {
            get { return UnderControl.Fear; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }

        public bool CanMove {
            get { return true; }
        }
        public bool CanNormalAtk {
            get { return false; }
        }
        public bool CanCastSkill {
            get { return false; }
        }
        public bool IsAcceptHitEffect {
            get { return true; }
        }
        public bool IsStopAnimator {
            get { return false; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return false; }
        }

        public Actor Caster {
            get { return this.__caster; }
        }
    }

    ///<冰冻>
    class Frozen : IRestrict, IUnderControl {
        /// <summary>
        /// Frozen stops the actor completely. The Animator is disabled, the animator FSM paused and
        /// the material swapped to Ice until Exit; hit effects and all input are refused.
        /// </summary>
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        public Frozen(UnderControlManager _mgr, Actor _caster = null) {
            this.mgr = _mgr;
            this.__caster = _caster;
        }

        /// <summary>
        /// Shared by every Frozen instance and filled from GameMessage on the first Enter that
        /// finds it empty; later Enters reuse the same text.
        /// </summary>
        static string __FrozenMsg = string.Empty;

        /// <summary>
        /// The material type in use when Enter ran. Exit switches back to exactly this value,
        /// whatever the material is at that time.
        /// </summary>
        ActorMatType __original_type;

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            if (string.IsNullOrEmpty(__FrozenMsg))
            {
                __FrozenMsg = GameMessage.GetLang("Frozen");
            }
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(this.mgr.actorCache, __FrozenMsg);
            this.mgr.actorCache.Animator.enabled = false;
            this.mgr.actorCache.PauseAnimatorFSM();
            if (this.mgr.actorCache.GetCurrentSkillId() != 0) {
                ActorSkillInfo skCache = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(this.mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(skCache.skillEffectName)) {
                    Singleton<SFXPlay>.Instance.Stop(this.mgr.actorCache.gameObject, skCache.skillEffectName);
                }
            }

            __original_type = mgr.actorCache.CurrentMatType;
            this.mgr.actorCache.SwitchMatByType(ActorMatType.Ice, mgr.actorCache.ActorData.Refdata);
            // A CombinedActor also gets its AssembleActor switched, so both parts show the same
            // material.
            if(this.mgr.actorCache is CombinedActor)
            {
                (this.mgr.actorCache as CombinedActor).AssembleActor.SwitchMatByType(ActorMatType.Ice, mgr.actorCache.ActorData.Refdata);
            }
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime()) {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        public void Process() {
        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        /// <summary>
        /// Unlike Imprison and Hold, this Exit runs no death path and plays no idle; it only
        /// restores animation and material.
        /// </summary>
        public void Exit() {
            this.beginTime = 0;
            this.mgr.actorCache.Animator.enabled = true;
            this.mgr.actorCache.ResumeAnimatorFSM();

            this.mgr.actorCache.SwitchMatByType(this.__original_type, mgr.actorCache.ActorData.Refdata);
            if (this.mgr.actorCache is CombinedActor)
            {
                (this.mgr.actorCache as CombinedActor).AssembleActor.SwitchMatByType(this.__original_type, mgr.actorCache.ActorData.Refdata);
            }
        }

        public UnderControl EffectType {
            get { return UnderControl.Frozen; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        public Actor Caster {
            get { return this.__caster; }
        }
        //可否移动
        public bool CanMove {
            get { return false; }
        }
        //可否 普通攻击
        public bool CanNormalAtk {
            get { return false; }
        }
        //可否 释放技能
        public bool CanCastSkill {
            get { return false; }
        }
        //可否 受击
        public bool IsAcceptHitEffect {
            get { return false; }
        }
        //是否停止播放播放Animator
        public bool IsStopAnimator {
            get { return true; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return false; }
        }

        public Transform GetHitTransform()
        {
            return null;
        }
    }

    ///<定身>
    class Imprison : IRestrict, IUnderControl {
        /// <summary>
        /// Imprison stops animation the way Frozen does but keeps the material, and it blocks every
        /// action, every input and hit effects. Exit resumes animation and then takes the death
        /// path or plays idle.
        /// </summary>
        public Imprison(UnderControlManager _mgr, Actor _caster = null) {
            this.mgr = _mgr;
            this.__caster = _caster;
        }
        UnderControlManager mgr;
        float beginTime;
        float duration;
        Actor __caster;
        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(this.mgr.actorCache, GameMessage.GetLang("Imprison"));
            this.mgr.actorCache.Animator.enabled = false;
            this.mgr.actorCache.PauseAnimatorFSM();
            if (this.mgr.actorCache.GetCurrentSkillId() != 0) {
                ActorSkillInfo skCache = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(this.mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(skCache.skillEffectName)) {
                    Singleton<SFXPlay>.Instance.Stop(this.mgr.actorCache.gameObject, skCache.skillEffectName);
                }
            }
        }

        public Transform GetHitTransform()
        {
            return null;
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime()) {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        public void Process() {

        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        public void Exit() {
            this.beginTime = 0;
            this.mgr.actorCache.Animator.enabled = true;
            this.mgr.actorCache.ResumeAnimatorFSM();
            if (this.mgr.actorCache.ActorData != null && this.mgr.actorCache.ActorData.IsDead())
            {
                this.mgr.actorCache.Dead();
            }
            else if (!this.mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                this.mgr.actorCache.Play(this.mgr.actorCache.Idle_StateName);
            }
        }

        public UnderControl EffectType {
            get { return UnderControl.Imprison; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        public Actor Caster {
            get { return this.__caster; }
        }
        //可否移动
        public bool CanMove {
            get { return false; }
        }
        //可否 普通攻击
        public bool CanNormalAtk {
            get { return false; }
        }
        //可否 释放技能
        public bool CanCastSkill {
            get { return false; }
        }
        //可否 受击
        public bool IsAcceptHitEffect {
            get { return false; }
        }
        //是否停止播放Animator
        public bool IsStopAnimator {
            get { return true; }
        }

        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }

        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return false; }
        }
    }

    ///
    /// <静默>
    ///
    class Silent : IRestrict, IUnderControl {
        /// <summary>
        /// Silent puts the actor in idle and blocks normal attacks and skills, but leaves movement
        /// and input free. It can show both a body effect and a head effect.
        /// </summary>
        int __ctrl_effect_id;
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        EffectCtrl __Effect;
        EffectCtrl __Head_Effect;
        public Silent(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0) {
            this.mgr = _mgr;
            this.__caster = _caster;
            this.__ctrl_effect_id = _ctrl_effect_id;
        }

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(this.mgr.actorCache, GameMessage.GetLang("Slient"));
            // Stop plus RefreshAct ends the current action, and the idle state is then played
            // directly.
            this.mgr.actorCache.PushAct(ActionCmd.Stop());
            this.mgr.actorCache.RefreshAct();
            this.mgr.actorCache.Play(this.mgr.actorCache.Idle_StateName);
            
            if (this.mgr.actorCache.GetCurrentSkillId() != 0) {
                ActorSkillInfo skCache = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(skCache.skillEffectName)) {
                    Singleton<SFXPlay>.Instance.Stop(this.mgr.actorCache.gameObject, skCache.skillEffectName);
                }
            }

            if( this.__ctrl_effect_id != 0)
            {
                RefBuffEffect __Ref = RefBuffEffect.GetRefData(this.__ctrl_effect_id);
                if (__Ref != null )
                {
                    if( string.IsNullOrEmpty(__Ref.EffectName) == false )
                    {
                        // The body effect has zero offset and follows Position in Process; the
                        // head effect uses BuffVector and follows MountPoint.
                        this.__Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.mgr.actorCache.gameObject, __Ref.EffectName, Vector3.zero, mgr.actorCache.ActorData.Refdata.BuffScale, true);
                    }
                    if( string.IsNullOrEmpty(__Ref.HeadEffect) == false )
                    {
                        this.__Head_Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.mgr.actorCache.gameObject, __Ref.HeadEffect, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale, true);
                    }
                }
                
            }
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime())
            {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        public Transform GetHitTransform()
        {
            return null;
        }

        public void Process() {
            if (this.__Effect != null) {
                this.__Effect.transform.position = this.mgr.actorCache.Position;
            }
            if (this.__Head_Effect != null)
            {
                this.__Head_Effect.transform.position = this.mgr.actorCache.MountPoint.position + mgr.actorCache.ActorData.Refdata.BuffVector;
            }
        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        public void Exit() {
            this.beginTime = 0;
            Singleton<SFXPlay>.Instance.StopSfx(this.__Head_Effect);
            Singleton<SFXPlay>.Instance.StopSfx(this.__Effect);
        }

        public UnderControl EffectType {
            get { return UnderControl.Silent; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        public Actor Caster {
            get { return this.__caster; }
        }
        //可否移动
        public bool CanMove {
            get { return true; }
        }
        //可否普通攻击
        public bool CanNormalAtk {
            get { return false; }
        }
        //可否释放技能
        public bool CanCastSkill {
            get { return false; }
        }
        //可否受击
        public bool IsAcceptHitEffect {
            get { return true; }
        }
        //是否停止播放Animator
        public bool IsStopAnimator {
            get { return false; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return true; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return true; }
        }
    }

    ///<眩晕>
    class Stun : IRestrict, IUnderControl {
        /// <summary>
        /// Stun calls Vertigo on the actor and blocks movement, actions and input, while still
        /// accepting hit effects; it checks for death every frame.
        /// </summary>
        int __ctrl_effect_id;
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        EffectCtrl __Effect;

        public Stun(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0) {
            this.mgr = _mgr;
            this.__caster = _caster;
            this.__ctrl_effect_id = _ctrl_effect_id;
        }

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            // An actor that is already dead only takes the death path. The timer is still set, so
            // the effect stays until Over and is then removed.
            if( this.mgr.actorCache.ActorData != null && this.mgr.actorCache.ActorData.IsDead() )
            {
                this.mgr.actorCache.Dead();
                return;
            }
            this.mgr.actorCache.StopCurrentSkill();
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, GameMessage.GetLang("Stun"));
            this.mgr.actorCache.PushAct(ActionCmd.Stop());
            this.mgr.actorCache.Vertigo();
            // Resets the attack handler's next body state to None on entry.
            this.mgr.actorCache.AttackedDeal.NextAtkDealState = EActorBodyState.None;
            if (this.__ctrl_effect_id != 0)
            {
                RefBuffEffect __Ref = RefBuffEffect.GetRefData(this.__ctrl_effect_id);
                // These early returns only skip the head effect, which is the last step of Enter.
                if (__Ref == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(__Ref.HeadEffect))
                {
                    return;
                }
                this.__Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.mgr.actorCache.gameObject, __Ref.HeadEffect, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale, true);
            }
        }
        public Transform GetHitTransform()
        {
            return null;
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime()) {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        public void Process() {
            // While the actor is dead, the head effect is stopped and Dead is called again on each
            // frame until the stun is removed.
            if( this.mgr.actorCache.ActorData != null && this.mgr.actorCache.ActorData.IsDead() )
            {
                Singleton<SFXPlay>.Instance.StopSfx(this.__Effect);
                this.mgr.actorCache.Dead();
                return;
            }

            if (this.__Effect == null) {
                return;
            }
            if(this.mgr.actorCache != null && this.mgr.actorCache.MountPoint != null)
            {
                this.__Effect.transform.position = this.mgr.actorCache.MountPoint.position + mgr.actorCache.ActorData.Refdata.BuffVector;
            }
        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        public void Exit() {
            this.beginTime = 0;
            Singleton<SFXPlay>.Instance.StopSfx(this.__Effect);
            if (this.mgr.actorCache.ActorData != null && this.mgr.actorCache.ActorData.IsDead())
            {
                this.mgr.actorCache.Dead();
            }
            else if (!this.mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                this.mgr.actorCache.Play(this.mgr.actorCache.Idle_StateName);
            }
        }

        public UnderControl EffectType {
            get { return UnderControl.Stun; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        public Actor Caster {
            get { return this.__caster; }
        }
        //可否移动
        public bool CanMove {
            get { return false; }
        }
        //可否普通攻击
        public bool CanNormalAtk {
            get { return false; }
        }
        //可否释放技能
        public bool CanCastSkill {
            get { return false; }
        }
        //可否受击
        public bool IsAcceptHitEffect {
            get { return true; }
        }
        //是否停止播放Animator
        public bool IsStopAnimator {
            get { return false; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return false; }
        }
    }

    ///<缠绕>
    class Tangled : IRestrict, IUnderControl {
        /// <summary>
        /// Tangled holds the actor in idle. Movement and move input are blocked, but attacks,
        /// skills and rotation stay open. Three vine effects play: one on entry that is not stored,
        /// one kept in __Effect until Exit, and one on Exit.
        /// </summary>
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        EffectCtrl __Effect;
        public Tangled(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0) {
            this.mgr = _mgr;
            this.__caster = _caster;
        }

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(this.mgr.actorCache, GameMessage.GetLang("Tangled"));
            this.mgr.actorCache.PushAct(ActionCmd.Stop());
            this.mgr.actorCache.RefreshAct();
            this.mgr.actorCache.Play(this.mgr.actorCache.Idle_StateName);
            if (this.mgr.actorCache.GetCurrentSkillId() != 0) {
                ActorSkillInfo skCache = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(this.mgr.actorCache.GetCurrentSkillId());
                // A missing skill info only logs a warning, and Enter carries on to the vine
                // effects.
                if(skCache == null)
                {
                    CatDebugger.LogWarning(
                        "缠绕状态下去除特效失败,当前技能Id为"+
                        this.mgr.actorCache.GetCurrentSkillId()+
                        ", 找不到ActorSkillInfo"
                        );
                }
                else if (!string.IsNullOrEmpty(skCache.skillEffectName)) {
                    Singleton<SFXPlay>.Instance.Stop(this.mgr.actorCache.gameObject, skCache.skillEffectName);
                }
            }
            // This first effect's handle is not stored; only the second one is tracked and stopped
            // in Exit.
            Singleton<SFXPlay>.Instance.Play(this.mgr.actorCache.gameObject, "E_Vines_1", mgr.actorCache.ActorData.Refdata.BuffScale, true);
            this.__Effect = Singleton<SFXPlay>.Instance.Play(this.mgr.actorCache.gameObject, "E_Vines_2", mgr.actorCache.ActorData.Refdata.BuffScale, true);
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime()) {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        public void Process() {

        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }
        public Transform GetHitTransform()
        {
            return null;
        }
        public void Exit() {
            this.beginTime = 0;
            Singleton<SFXPlay>.Instance.Play(this.mgr.actorCache.gameObject, "E_Vines_3", mgr.actorCache.ActorData.Refdata.BuffScale, true);
            if (this.__Effect != null) {
                Singleton<SFXPlay>.Instance.StopSfx(this.__Effect);
                this.__Effect = null;
            }
            if (this.mgr.actorCache.ActorData != null && this.mgr.actorCache.ActorData.IsDead())
            {
                this.mgr.actorCache.Dead();
            }
            else if (!this.mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                this.mgr.actorCache.Play(this.mgr.actorCache.Idle_StateName);
            }
        }

        public UnderControl EffectType {
            get { return UnderControl.Tangled; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        //可否移动
        public bool CanMove {
            get { return false; }
        }
        //可否 普通攻击
        public bool CanNormalAtk {
            get { return true; }
        }
        //可否 释放技能
        public bool CanCastSkill {
            get { return true; }
        }
        //可否 受击
        public bool IsAcceptHitEffect {
            get { return true; }
        }
        //是否停止播放Animator
        public bool IsStopAnimator {
            get { return false; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return true; }
        }

        public Actor Caster {
            get { return this.__caster; }
        }
    }

    ///<压制>
    class Hold : IRestrict, IUnderControl {
        /// <summary>
        /// Hold stops animation the way Imprison does and blocks every action and input, yet it
        /// still accepts hit effects. Its skill-effect lookup also copes with a missing skill info.
        /// </summary>
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        public Hold(UnderControlManager _mgr, Actor _caster = null) {
            this.mgr = _mgr;
            this.__caster = _caster;
        }

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(this.mgr.actorCache, GameMessage.GetLang("Hold"));
            this.mgr.actorCache.Animator.enabled = false;
            this.mgr.actorCache.PauseAnimatorFSM();
            int skid = this.mgr.actorCache.GetCurrentSkillId();
            if (skid != 0) {
                ActorSkillInfo skCache = this.mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(skid);
                if (skCache != null && !string.IsNullOrEmpty(skCache.skillEffectName)) {
                    Singleton<SFXPlay>.Instance.Stop(this.mgr.actorCache.gameObject, skCache.skillEffectName);
                }
            }
        }

        public Transform GetHitTransform()
        {
            return null;
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime()) {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        public void Process() {

        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        /// <summary>
        /// Resumes the Animator and FSM before choosing between the death path and idle, the same
        /// ending as Imprison.
        /// </summary>
        public void Exit() {
            this.beginTime = 0;
            this.mgr.actorCache.Animator.enabled = true;
            this.mgr.actorCache.ResumeAnimatorFSM();
            if (this.mgr.actorCache.ActorData != null && this.mgr.actorCache.ActorData.IsDead())
            {
                this.mgr.actorCache.Dead();
            }
            else if (!this.mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                this.mgr.actorCache.Play(this.mgr.actorCache.Idle_StateName);
            }
        }

        public UnderControl EffectType {
            get { return UnderControl.Hold; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        public Actor Caster {
            get { return this.__caster; }
        }
        //可否移动
        public bool CanMove {
            get { return false; }
        }
        //可否 普通攻击
        public bool CanNormalAtk {
            get { return false; }
        }
        //可否 释放技能
        public bool CanCastSkill {
            get { return false; }
        }
        //可否 受击
        public bool IsAcceptHitEffect {
            get { return true; }
        }
        //是否停止播放Animator
        public bool IsStopAnimator {
            get { return true; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return false; }
        }
    }

    ///<嘲讽>
    class Taunted : IRestrict, IUnderControl {
        /// <summary>
        /// Taunted steers the actor toward the taunter passed as caster and attacks it, except in
        /// online play. Move and rotation input are refused while attacks and skills stay allowed.
        /// It ends when time runs out or when the taunter is gone or dead.
        /// </summary>
        UnderControlManager __mgr;
        float __beginTime;
        float __duration;
        int __ctrl_effect_id;
        Actor __mocker;
        int skillId;
        /// <summary>
        /// The distance at which chasing gives way to attacking. Enter computes it, and it is 0
        /// when no attack skill is found.
        /// </summary>
        float keep_dis;
        /// <summary>
        /// 0 before the first decision in Process, 1 while chasing, 2 while attacking.
        /// </summary>
        byte _status;

        EffectCtrl __Effect;
        EffectCtrl __Head_Effect;
        public Taunted(UnderControlManager _mgr, Actor _mocker, int _ctrl_effect_id = 0) {
            this.__mgr = _mgr;
            this.__mocker = _mocker;
            this._status = 0;
            this.__ctrl_effect_id = _ctrl_effect_id;
        }

        public void Enter(float _duration) {
            __duration = _duration;
            __beginTime = Time.time;
            // Online play skips all of this setup, so skillId and keep_dis keep their default
            // values, and Process does no steering online.
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online) {
                if( __mocker == null )
                {
                    CatDebugger.LogError("嘲讽者不存在");
                }
                // AI is turned off only for actors other than the main hero, and Exit restores it
                // under the same condition.
                if(Singleton<PlayerMgr>.Instance.GetMainHero() != null && __mgr.actorCache.InstId != Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                {
                    __mgr.actorCache.EnableAIControl(false);
                }
                skillId = -1;
                // Takes the first entry the normal-attack dictionary yields and falls back to the
                // first moba skill; which entry comes first depends on each dictionary's
                // enumeration order.
                if (__mgr.actorCache.ActorData.SkillMgr.normalAttackInfoDict.Count > 0) {
                    var nor_ttk_skills = __mgr.actorCache.ActorData.SkillMgr.normalAttackInfoDict.GetEnumerator();
                    nor_ttk_skills.MoveNext();
                    skillId = nor_ttk_skills.Current.Value.SkillId;
                }
                else if (__mgr.actorCache.ActorData.SkillMgr.mobaSkillInfoDict.Count > 0) {
                    var moba_skill = __mgr.actorCache.ActorData.SkillMgr.mobaSkillInfoDict.GetEnumerator();
                    moba_skill.MoveNext();
                    skillId = moba_skill.Current.Value.SkillId;
                }

                if (skillId == -1) {
                    keep_dis = 0;
                }
                else {
                    // Example: own radius 0.5, taunter radius 0.6 and a skill Distance_f of 20000
                    // give 0.5 + 0.6 + 2 = 3.1.
                    keep_dis = __mgr.actorCache.GetRadius() + __mocker.GetRadius() + RefSkill.GetRefData(skillId).Distance_f / 10000;
                }
            }

            if( this.__ctrl_effect_id != 0 )
            {
                RefBuffEffect __Ref = RefBuffEffect.GetRefData(this.__ctrl_effect_id);
                if( __Ref == null )
                {
                    return;
                }
                if( string.IsNullOrEmpty(__Ref.EffectName) == false )
                {
                    this.__Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.__mgr.actorCache.MountPoint.gameObject, __Ref.EffectName, __mgr.actorCache.ActorData.Refdata.BuffVector, __mgr.actorCache.ActorData.Refdata.BuffScale, true);
                }
                if (string.IsNullOrEmpty(__Ref.StartEffect) == false)
                {
                    this.__Head_Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.__mgr.actorCache.MountPoint.gameObject, __Ref.StartEffect, __mgr.actorCache.ActorData.Refdata.BuffVector, __mgr.actorCache.ActorData.Refdata.BuffScale, true);
                }
            }
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime()) {
                this.__beginTime = Time.time;
                this.__duration = _duration;
            }
        }

        public Transform GetHitTransform()
        {
            return null;
        }

        public void Process() {
            // With no taunter or a dead one, Process does nothing; Over then reports true and the
            // manager removes the effect on its next tick.
            if (__mocker == null || __mocker.ActorData == null || __mocker.ActorData.IsDead()) {
                return;
            }
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online) {
                if (__mocker == null || __mocker.ActorData.IsDead()) {
                    __beginTime = Time.time;
                }
                // Once the elapsed time passes the duration nothing more is pushed and the effects
                // are not moved; removal follows through Over.
                if (Time.time - __beginTime > __duration) {
                    return;
                }
                // Acts on the state chosen in the previous frame and then decides again below, so
                // each state change takes effect one frame later; status 0 does nothing.
                switch (_status) {
                    case 1:
                        var face_dir = (__mocker.Position - __mgr.actorCache.Position).normalized;
                        __mgr.actorCache.FaceDirectionImmediately(face_dir);
                        __mgr.actorCache.PushAct(ActionCmd.RunForward());
                        __mgr.actorCache.RefreshAct();
                        break;
                    case 2:
                        // TargetActor is set to the taunter before the attack. If it still reads
                        // null afterwards, the attack aims at the point one Direction ahead
                        // instead.
                        __mgr.actorCache.TargetActor = __mocker;
                        if (__mgr.actorCache.TargetActor != null) {
                            __mgr.actorCache.PushAct(ActionCmd.Attack(__mgr.actorCache.TargetActor, skillId));
                        } else {
                            __mgr.actorCache.PushAct(ActionCmd.Attack(__mgr.actorCache.Position + __mgr.actorCache.Direction, skillId));
                        }
                        __mgr.actorCache.RefreshAct();
                        break;
                }
                var _distance = Vector3.Distance(__mgr.actorCache.Position, __mocker.Position);
                // A 0.1 margin is added: with keep_dis 3.1, a distance of 3.25 switches to chasing
                // and 3.15 switches to attacking. Entering state 2 pushes Stand once; staying in
                // state 2 pushes nothing more here.
                if (_distance >= keep_dis + 0.1f)
                    _status = 1;
                else if (_status != 2) {
                    __mgr.actorCache.PushAct(ActionCmd.Stand());
                    __mgr.actorCache.RefreshAct();
                    _status = 2;
                }
            }
            if(this.__Effect != null)
            {
                this.__Effect.transform.position = this.__mgr.actorCache.MountPoint.position + __mgr.actorCache.ActorData.Refdata.BuffVector;
            }
            if( this.__Head_Effect != null )
            {
                this.__Head_Effect.transform.position = this.__mgr.actorCache.MountPoint.position + __mgr.actorCache.ActorData.Refdata.BuffVector;
            }
        }

        public void Exit() {
            if (this.__Head_Effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(this.__Head_Effect);
            }
            if (this.__Effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(this.__Effect);
            }
            // Offline, a living actor gets its AI back unless it is the main hero, its next body
            // state is cleared and the end effect plays at scale 1. Online, the networked hero is
            // told to stop at its current x and z instead.
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online) {
                if (__mgr.actorCache != null && !__mgr.actorCache.ActorData.IsDead())
                {
                    if(__mgr.actorCache.InstId != Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                    {
                        __mgr.actorCache.EnableAIControl(true);
                    }
                    __mgr.actorCache.AttackedDeal.NextAtkDealState = EActorBodyState.None;
                    if (this.__ctrl_effect_id != 0)
                    {
                        RefBuffEffect __Ref = RefBuffEffect.GetRefData(this.__ctrl_effect_id);
                        if (__Ref == null)
                        {
                            return;
                        }
                        if (string.IsNullOrEmpty(__Ref.EndEffect) == false)
                        {
                            Singleton<SFXPlay>.Instance.PlayBuffEffect(this.__mgr.actorCache.MountPoint.gameObject, __Ref.EndEffect, __mgr.actorCache.ActorData.Refdata.BuffVector, 1, true);
                        }
                    }
                }
            } else {
                // InstId is narrowed to ushort for the network hero lookup.
                var _hero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)__mgr.actorCache.InstId);
                if (_hero != null)
                    _hero.SetStopCmd(_hero.ActorInfo.Position.x, _hero.ActorInfo.Position.z);
            }
        }

        public float RemainingTime() {
            return __duration - (Time.time - this.__beginTime);
        }

        public bool Over {
            // Unlike the other effects, Over also becomes true when the taunter is null, has no
            // ActorData or is dead.
            get { return Time.time - this.__beginTime >= __duration || __mocker == null || __mocker.ActorData == null || __mocker.ActorData.IsDead() ; }
        }

        public UnderControl EffectType {
            get {
                return UnderControl.Taunted;
            }
        }
        public Actor Caster {
            get { return this.__mocker; }
        }
        //可否移动
        public bool CanMove {
            get { return true; }
        }
        //可否 普通攻击
        public bool CanNormalAtk {
            get { return true; }
        }
        //可否 释放技能
        public bool CanCastSkill {
            get { return true; }
        }
        //可否 受击
        public bool IsAcceptHitEffect {
            get { return true; }
        }
        //是否停止播放Animator
        public bool IsStopAnimator {
            get { return false; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return true; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return false; }
        }
    }

    ///<@技能附身类 技能释放中修改技能表现>
    class SpecailSkill : IRestrict, IUnderControl {
        /// <summary>
        /// SpecailSkill swaps the actor's animation clips for the skill being cast, following
        /// RefSkillChangeAnim. It shows an effect whose child Animator under DUN plays start, hit
        /// and end animations. For the main hero it sends ActorForceSkillEnable true on Enter and
        /// false on Exit.
        /// </summary>
        UnderControlManager __mgr;
        float __beginTime;
        float __duration;
        EffectCtrl __effect = null;
        Animator __dun_animator;
        bool isPlayEndAnimation = false;
        RefSkillChangeAnim m_SkillChangeAnim;

        public SpecailSkill(UnderControlManager _mgr, Actor _caster = null)
        {
            this.__mgr = _mgr;
        }

        public void Enter(float _duration)
        {
            this.__beginTime = Time.time;
            this.__duration = _duration;

            // The row is looked up by the skill being cast when the effect enters. Clips are
            // swapped only when both name lists are non-empty and of equal length, pairing entries
            // by position.
            m_SkillChangeAnim = RefSkillChangeAnim.GetRefData(this.__mgr.actorCache.GetCurrentSkillId());
            if (m_SkillChangeAnim.toReplacedName.Count != 0 && m_SkillChangeAnim.toReplacedName.Count == m_SkillChangeAnim.newName.Count)
            {
                this.__mgr.actorCache.ChangeAnimationClip(m_SkillChangeAnim.toReplacedName.ToArray(), m_SkillChangeAnim.newName.ToArray());
                if (string.IsNullOrEmpty(m_SkillChangeAnim.effectName) == false)
                {
                    this.__effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.__mgr.actorCache.gameObject, m_SkillChangeAnim.effectName, Vector3.zero, 1f, true);
                    if (this.__effect != null)
                    {
                        // Looks for a child named DUN on the effect and uses its Animator for the
                        // start, hit and end animations.
                        __dun_animator = __effect.transform.Find("DUN").GetComponent<Animator>();
                        if (__dun_animator != null)
                        {
                            __dun_animator.speed = 1f;
                            if (string.IsNullOrEmpty(m_SkillChangeAnim.startAnimName) == false)
                            {
                                __dun_animator.Play(m_SkillChangeAnim.startAnimName);
                            }
                        }
                    }
                }
            }
            else
            {
                CatDebugger.LogWarning("SpecailSkill 要切换动画的时候发现配置为空,或者配置的对应关系不对");
            }

            if (Singleton<PlayerMgr>.Instance.GetMainHero().InstId == __mgr.actorCache.InstId)
            {
                MsgSender.SendMsg(SendType.ActorForceSkillEnable, true);
            }
            // Registered here and removed in Exit; each hurt then plays the hit animation when one
            // is configured.
            __mgr.actorCache.ActorData.ActionCallBack_OnHurt.Add(OnActorHurt);
            isPlayEndAnimation = false;
        }

        
        void OnActorHurt(int _damge)
        {
            if (__dun_animator != null && string.IsNullOrEmpty(m_SkillChangeAnim.hitAnimName) == false)
            {
                __dun_animator.Play(m_SkillChangeAnim.hitAnimName);
            }
        }

        /// <summary>
        /// Restarts unconditionally, even with a shorter time. isPlayEndAnimation is left as it is,
        /// so an end animation that already played is not repeated before Exit.
        /// </summary>
        public void RefreshDuration(float _duration)
        {
            this.__beginTime = Time.time;
            this.__duration = _duration;
        }

        public void Process() {
            if( this.__effect != null )
            {
                this.__effect.transform.forward = this.__mgr.actorCache.transform.forward;
            }
            // Plays the end animation once, 0.5 s before the end: with a 5 s duration it fires on
            // the first frame after 4.5 s have elapsed.
            if(isPlayEndAnimation == false && Time.time - this.__beginTime > this.__duration - 0.5f)
            {
                if (__dun_animator != null && string.IsNullOrEmpty(m_SkillChangeAnim.endAnimName) == false)
                {
                    __dun_animator.Play(m_SkillChangeAnim.endAnimName);
                }
                isPlayEndAnimation = true;
            }
        }

        /// <summary>
        /// The only effect that supplies a hit transform: the effect's transform while the effect
        /// exists, otherwise the actor's own.
        /// </summary>
        public Transform GetHitTransform()
        {
            if( this.__effect != null )
            {
                return this.__effect.transform;
            }
            return this.__mgr.actorCache.transform;
        }

        public void Exit()
        {
            // Calls ChangeAnimationClip with null lists as the counterpart of the swap in Enter,
            // then unregisters the hurt callback.
            this.__mgr.actorCache.ChangeAnimationClip(null, null);
            __mgr.actorCache.ActorData.ActionCallBack_OnHurt.Del(OnActorHurt);
            if (this.__effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(this.__effect);
            }
            // The end animation plays again on exit whether or not Process already played it.
            if(__dun_animator != null && string.IsNullOrEmpty(m_SkillChangeAnim.endAnimName) == false)
            {
                __dun_animator.Play(m_SkillChangeAnim.endAnimName);
            }
            if (Singleton<PlayerMgr>.Instance.GetMainHero().InstId == __mgr.actorCache.InstId)
            {
                MsgSender.SendMsg(SendType.ActorForceSkillEnable, false);
            }
        }

        public float RemainingTime()
        {
            return this.__duration - (Time.time - this.__beginTime);
        }

        public UnderControl EffectType
        {
            get { return UnderControl.SpecailSkill; }
        }

        public bool Over
        {
            get { return Time.time - this.__beginTime >= __duration; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput
        {
            get { return true; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput
        {
            get { return true; }
        }
        //可否移动
        public bool CanMove
        {
            get { return true; }
        }
        //可否 普通攻击
        public bool CanNormalAtk
        {
            get { 
                // Both attack gates read canAttack from the row and return false when no row is
                // held.
                if( m_SkillChangeAnim == null )
                {
                    return false;
                }
                return m_SkillChangeAnim.canAttack;
            }
        }
        //可否 释放技能
        public bool CanCastSkill
        {
            get {
                if (m_SkillChangeAnim == null)
                {
                    return false;
                }
                return m_SkillChangeAnim.canAttack;
            }
        }
        //能否替换主角
        public bool CanSwitchCaptain
        {
            get { return true; }
        }
        //可否 受击
        public bool IsAcceptHitEffect
        {
            get { return false; }//魔化状态不接受受击效果
        }
        //是否停止播放Animator
        public bool IsStopAnimator
        {
            get { return false; }
        }

        public Actor Caster {
            get { return this.__mgr.actorCache; }
        }
    }

    ///<@玩家撤退类>///
    class ReturnHome : IRestrict, IUnderControl {
        /// <summary>
        /// ReturnHome marks the actor as protected and blocks every action and input for the
        /// duration. On Exit it moves the actor to the battle manager's attackStrongHold, with an
        /// effect at each end.
        /// </summary>
        UnderControlManager __mgr;
        float __beginTime;
        float __duration;
        EffectCtrl __enter_effect ;
        Animator __dun_animator;
        bool isPlayEndAnimation = false;
        public ReturnHome(UnderControlManager _mgr, Actor _caster = null) { this.__mgr = _mgr; }

        public void Enter(float _duration) {
            this.__beginTime = Time.time;
            this.__duration = _duration;

            this.__enter_effect = Singleton<SFXPlay>.Instance.Play(__mgr.actorCache.gameObject, "E_BackShip_1", 1f, true);
            // IsProtecting stays true until Exit clears it.
            this.__mgr.actorCache.IsProtecting = true;
        }

        public void RefreshDuration(float _duration) {
            this.__beginTime = Time.time;
            this.__duration = _duration;
        }

        public void Process() {
        }

        public void Exit() {
            this.__mgr.actorCache.IsProtecting = false;
            // Exit reads the current stage as UGCModuleDungeon and its battle manager as
            // UGCModuleBattleManager to find the destination.
            UGCModuleDungeon mgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as UGCModuleDungeon;
            UGCModuleBattleManager battlemgr = mgr.BattleMgr as UGCModuleBattleManager;
            this.__mgr.actorCache.Position = battlemgr.attackStrongHold;
            if (this.__enter_effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(this.__enter_effect);
            }
            Singleton<SFXPlay>.Instance.Play(__mgr.actorCache.gameObject, "E_BackShip_2", 1f, true);
        }

        public Transform GetHitTransform()
        {
            return null;
        }

        public float RemainingTime() {
            return this.__duration - (Time.time - this.__beginTime);
        }

        public UnderControl EffectType {
            get { return UnderControl.ReturnHome; }
        }

        public bool Over {
            get { return Time.time - this.__beginTime >= __duration; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput { get { return false; } }
        //可否响应方向输入
        public bool CanAcceptRotInput { get { return false; } }

        //可否移动
        public bool CanMove { get { return false; } }
        //可否普通攻击
        public bool CanNormalAtk { get { return false; } }
        //可否释放技能
        public bool CanCastSkill { get { return false; } }
        //能否替换主角
        public bool CanSwitchCaptain { get { return false; } }
        //可否受击
        public bool IsAcceptHitEffect { get { return false; } }
        //是否停止播放Animator
        public bool IsStopAnimator { get { return false; } }

        public Actor Caster { get { return this.__mgr.actorCache; } }
    }

    ///<@Petrifaction,石化类 >
    class Petrifaction : IRestrict, IUnderControl {
        /// <summary>
        /// Petrifaction works like Frozen but uses the Stone material and shows no notice. It stops
        /// animation, blocks every action and input, and refuses hit effects.
        /// </summary>
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        public Petrifaction(UnderControlManager _mgr, Actor _caster = null) {
            this.mgr = _mgr;
            this.__caster = _caster;
        }

        static string _PetrifactionMsg = string.Empty;

        ActorMatType __original_type;

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            this.mgr.actorCache.Animator.enabled = false;
            this.mgr.actorCache.PauseAnimatorFSM();
            if (this.mgr.actorCache.GetCurrentSkillId() != 0) {
                ActorSkillInfo skCache = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(this.mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(skCache.skillEffectName)) {
                    Singleton<SFXPlay>.Instance.Stop(this.mgr.actorCache.gameObject, skCache.skillEffectName);
                }
            }

            // The same capture and restore of the material as in Frozen, using Stone; a
            // CombinedActor's AssembleActor switches as well.
            __original_type = mgr.actorCache.CurrentMatType;
            this.mgr.actorCache.SwitchMatByType(ActorMatType.Stone, mgr.actorCache.ActorData.Refdata);
            if (this.mgr.actorCache is CombinedActor)
            {
                (this.mgr.actorCache as CombinedActor).AssembleActor.SwitchMatByType(ActorMatType.Stone, mgr.actorCache.ActorData.Refdata);
            }
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime()) {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        public void Process() {
        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        public void Exit() {
            this.beginTime = 0;
            this.mgr.actorCache.Animator.enabled = true;
            this.mgr.actorCache.ResumeAnimatorFSM();

            this.mgr.actorCache.SwitchMatByType(this.__original_type, mgr.actorCache.ActorData.Refdata);
            if (this.mgr.actorCache is CombinedActor)
            {
                (this.mgr.actorCache as CombinedActor).AssembleActor.SwitchMatByType(this.__original_type, mgr.actorCache.ActorData.Refdata);
            }
        }

        public UnderControl EffectType {
            get { return UnderControl.Petrifaction; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        public Actor Caster {
            get { return this.__caster; }
        }
        //可否移动
        public bool CanMove {
            get { return false; }
        }
        //可否 普通攻击
        public bool CanNormalAtk {
            get { return false; }
        }
        //可否 释放技能
        public bool CanCastSkill {
            get { return false; }
        }
        //可否 受击
        public bool IsAcceptHitEffect {
            get { return false; }
        }
        //是否停止播放Animator
        public bool IsStopAnimator {
            get { return true; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return false; }
        }

        public Transform GetHitTransform()
        {
            return null;
        }
    }

    ///<@Stabbed,钉刺类 >///
    class Stabbed : IRestrict, IUnderControl {
        /// <summary>
        /// Stabbed pins the actor to bindedTargetBone. Animation is paused at speed 0, and each
        /// frame the position follows the bone, shifted along z and held inside the polygons that
        /// PF.MovingObject reports.
        /// </summary>
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        public Stabbed(UnderControlManager _mgr, Actor _caster = null) {
            this.mgr = _mgr;
            this.__caster = _caster;
        }

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            this.mgr.actorCache.PauseAnimatorFSM();
            int skid = this.mgr.actorCache.GetCurrentSkillId();
            // Speed 0 holds the pose without disabling the Animator as Frozen does; Exit sets the
            // speed back to 1, not to its earlier value.
            this.mgr.actorCache.Animator.speed = 0;
            if (skid != 0) {
                ActorSkillInfo skCache = this.mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(skid);
                if (skCache != null && !string.IsNullOrEmpty(skCache.skillEffectName)) {
                    Singleton<SFXPlay>.Instance.Stop(this.mgr.actorCache.gameObject, skCache.skillEffectName);
                }
            }

            // Subtracting (0,0,-1) moves the point 1 unit toward +z, so a bone at (3,1,4) gives
            // (3,1,5). When that point lies in no polygon, the last valid position starts as the
            // actor's own.
            Vector3 __testValue = mgr.actorCache.bindedTargetBone.position - new Vector3(0, 0, -1);
            int index = PF.MovingObject.GetPointInPolygonIndex(__testValue);
            if (index != -1)
            {
                this.m_PrevSyncPosition = __testValue;
            }
            else
            {
                this.m_PrevSyncPosition = this.mgr.actorCache.Position;
            }
        }

        Vector3 m_PrevSyncPosition;
        public Transform GetHitTransform()
        {
            return null;
        }

        public void RefreshDuration(float _duration) {
            if (_duration > this.RemainingTime()) {
                this.beginTime = Time.time;
                this.duration = _duration;
            }
        }

        public void Process() {
            // Unity's implicit check is false for a missing or destroyed bone, and the position is
            // then left alone.
            if (mgr.actorCache.bindedTargetBone)
            {
                Vector3 __testValue = mgr.actorCache.bindedTargetBone.position - new Vector3(0, 0, -1);
                int index = PF.MovingObject.GetPointInPolygonIndex(__testValue);
                // Outside every polygon, x and z fall back to the last point that was inside while
                // y follows the bone. With the bone point at (3,1,5) and the previous point at
                // (2,0,4.5), the actor goes to (2,1,4.5).
                if (index == -1)
                {
                    __testValue.x = this.m_PrevSyncPosition.x;
                    __testValue.z = this.m_PrevSyncPosition.z;
                }
                else
                {
                    this.m_PrevSyncPosition = __testValue;
                }
                this.mgr.actorCache.Position = __testValue;
            }
        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        public void Exit() {
            this.beginTime = 0;
            this.mgr.actorCache.ResumeAnimatorFSM();
            this.mgr.actorCache.Animator.speed = 1;
            if (this.mgr.actorCache.ActorData != null && this.mgr.actorCache.ActorData.IsDead())
            {
                this.mgr.actorCache.Dead();
            }
            else if (!this.mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                this.mgr.actorCache.Play(this.mgr.actorCache.Idle_StateName);
            }
        }

        public UnderControl EffectType {
            get {
                return UnderControl.Stabbed;
            }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        public Actor Caster {
            get { return this.__caster; }
        }
        //可否移动
        public bool CanMove {
            get { return false; }
        }
        //可否 普通攻击
        public bool CanNormalAtk {
            get { return false; }
        }
        //可否 释放技能
        public bool CanCastSkill {
            get { return false; }
        }
        //可否 受击
        public bool IsAcceptHitEffect {
            get { return false; }
        }
        //是否停止播放Animator
        public bool IsStopAnimator {
            get { return true; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return false; }
        }
    }

    ///
    /// <被背叛>
    ///
    class Betray : IRestrict, IUnderControl {
        /// <summary>
        /// Betray moves the actor to the other side through the battle manager's ChangeGroup and
        /// clears its target. In UGCMode, mobs and elites also swap material and leave their
        /// defending army flag. Exit switches the group again for a living actor.
        /// </summary>
        int __ctrl_effect_id;
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;

        public Betray(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0) {
            this.mgr = _mgr;
            this.__caster = _caster;
            this.__ctrl_effect_id = _ctrl_effect_id;
        }

        public void Enter(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
            DungeonStage _battle = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
            // Group 1 for any non-attacker and 2 for an attacker, judged by FighterType before the
            // change.
            int _b = this.mgr.actorCache.ActorData.FighterType != EFighterType.Attacker ? 1 : 2;
            _battle.BattleMgr.ChangeGroup(this.mgr.actorCache.ActorData, _b);
            mgr.actorCache.TargetActor = null;
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && this.mgr.actorCache != null && this.mgr.actorCache.ActorData != null)
            {
                if (mgr.actorCache.ActorData.ActorType == EActorType.Mob || mgr.actorCache.ActorData.ActorType == EActorType.Elite)
                {
                    //change mat
                    if (mgr.actorCache.ActorData.FighterType == EFighterType.Defencer)
                    {
                        // FighterType is read after ChangeGroup, so the material matches whatever
                        // side the actor is on at that moment.
                        mgr.actorCache.SwitchMatByType(ActorMatType.UGCDefend, mgr.actorCache.ActorData.Refdata);
                    }
                    else
                    {
                        mgr.actorCache.SwitchMatByType(ActorMatType.UGCAttack, mgr.actorCache.ActorData.Refdata);
                    }
                    //move actor
                    UGCModuleBattleManager battlemgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
                    // Searches defendHq's army flags and removes the actor from the first flag
                    // whose monster list holds it. index is the position inside that list, and the
                    // outer loop stops once the actor is removed. Exit does not add it back.
                    int index = -1;
                    for (int i = 0; i < battlemgr.defendHq.ArmyFlags.Count; ++i )
                    {
                        for (int j = 0; j < battlemgr.defendHq.ArmyFlags[i].MonsterList.Count; ++j )
                        {
                            if (battlemgr.defendHq.ArmyFlags[i].MonsterList[j].actorCache.InstId == mgr.actorCache.InstId)
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index != -1)
                        {
                            battlemgr.defendHq.ArmyFlags[i].MonsterList.RemoveAt(index);
                            break;
                        }
                    }
                }
            }

            if (this.__ctrl_effect_id != 0)
            {
                RefBuffEffect __Ref = RefBuffEffect.GetRefData(this.__ctrl_effect_id);
                if (__Ref == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(__Ref.HeadEffect))
                {
                    return;
                }
                // The head effect's handle is not stored, so Exit has nothing to stop.
                Singleton<SFXPlay>.Instance.PlayBuffEffect(this.mgr.actorCache.MountPoint.gameObject, __Ref.HeadEffect, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale, true);
            }
        }

        /// <summary>
        /// Restarts unconditionally. AddUnderControl never refreshes Betray, because applying
        /// Betray again deletes the active one.
        /// </summary>
        public void RefreshDuration(float _duration) {
            this.beginTime = Time.time;
            this.duration = _duration;
        }

        public void Process() {
        }

        public void Exit() {
            // An actor that dies while betrayed keeps its changed group, since Exit returns before
            // switching back.
            if (this.mgr.actorCache == null || this.mgr.actorCache.ActorData == null || this.mgr.actorCache.ActorData.IsDead())
            {
                return;
            }
            DungeonStage _battle = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
            // The same expression as in Enter, evaluated with the FighterType current at Exit; the
            // material is then chosen again in UGCMode.
            int _b = this.mgr.actorCache.ActorData.FighterType != EFighterType.Attacker ? 1 : 2;
            _battle.BattleMgr.ChangeGroup(this.mgr.actorCache.ActorData, _b);
            mgr.actorCache.TargetActor = null;
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && this.mgr.actorCache != null && this.mgr.actorCache.ActorData != null)
            {
                if (mgr.actorCache.ActorData.ActorType == EActorType.Mob || mgr.actorCache.ActorData.ActorType == EActorType.Elite)
                {
                    if (mgr.actorCache.ActorData.FighterType == EFighterType.Defencer)
                    {
                        mgr.actorCache.SwitchMatByType(ActorMatType.UGCDefend, mgr.actorCache.ActorData.Refdata);
                    }
                    else
                    {
                        mgr.actorCache.SwitchMatByType(ActorMatType.UGCAttack, mgr.actorCache.ActorData.Refdata);
                    }
                }
            }
        }

        public float RemainingTime() {
            return duration - (Time.time - this.beginTime);
        }

        public Transform GetHitTransform()
        {
            return null;
        }

        public UnderControl EffectType {
            get { return UnderControl.Betray; }
        }

        public bool Over {
            get { return Time.time - beginTime >= duration; }
        }
        //可否响应移动输入
        public bool CanAcceptMoveInput {
            get { return false; }
        }
        //可否响应方向输入
        public bool CanAcceptRotInput {
            get { return false; }
        }
        //可否移动
        public bool CanMove {
            get { return true; }
        }
        //可否 普通攻击
        public bool CanNormalAtk {
            get { return true; }
        }
        //可否 释放技能
        public bool CanCastSkill {
            get { return true; }
        }
        //能否替换主角
        public bool CanSwitchCaptain {
            get { return false; }
        }
        //可否 受击
        public bool IsAcceptHitEffect {
            get { return true; }
        }
        //是否停止播放Animator
        public bool IsStopAnimator {
            get { return false; }
        }

        public Actor Caster {
            get { return this.__caster; }
        }
    }
}
