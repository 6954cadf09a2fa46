/*
 * Reacts to an actor being hit in two ways. RealAttackDealwith rejects the hit through a chain of
 * immunity and filter gates, has ActorData fill in the result, then adds control, buffs and
 * energy. NetRealAttackDealwith applies an AttackResultInfo that already holds its values to both
 * the target and the caster. Both paths end in DealAttackPresentation, which starts the timed
 * white flash that ShowHitEffect and Update drive together. It also picks a body state into
 * NextAtkDealState, hands it to the matching AttackedDealState, and spawns a hit effect that stays
 * cached until its completion callback clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Actor))]
public class ActorAttackedDeal : UnderAttackDealwithBase
{
    public bool PrintStateInfo = false;

    /// <summary>
    /// Searched in order by BodyState, both in GetStateProcessor and at the end of HitPresentation;
    /// if two entries share a BodyState, only the first one is ever used.
    /// </summary>
    public List<AttackedDealState> attackedDealStateList = new List<AttackedDealState>();

    public Transform hitPos;

    /// <summary>
    /// Excluded from Unity serialization, so it is null after every load until something assigns it
    /// at runtime.
    /// </summary>
    [System.NonSerialized]
    public GameObject placeholderGO;

    /// <summary>
    /// Body state chosen by the latest hit, where None means no change. HitPresentation only ever
    /// assigns it, and nothing in this class sets it back to None, so a value left by an earlier
    /// hit still counts in the checks that follow the switch.
    /// </summary>
    private EActorBodyState nextAtkDealState = EActorBodyState.None;

    /// <summary>
    /// Id of the last skill that reached RealAttackDealwith, immune or not, so that a run of immune
    /// hits from one skill shows the immunity notice only once.
    /// </summary>
    private int lastSkillId = 0;

    /// <summary>
    /// Set to true when a hurt presentation moves the actor into a body state other than its
    /// current one.
    /// </summary>
    private bool __waitForHitPresent = false;

    /// <summary>
    /// Length in scaled seconds of the white flash driven by Update. It is static, so all instances
    /// share it.
    /// </summary>
    private static float __hitColorDuration = 0.2f;

    /// <summary>
    /// Set to -1 until the "_Hit" shader property id is resolved lazily, on the first ShowHitEffect
    /// or DoShowHitEffect call.
    /// </summary>
    private int __hitHitPropertyId = -1;

    /// <summary>
    /// At most one body hit effect and one shield hit effect are tracked. A new one stops the
    /// previous one first, and each completion callback resets its own field to null.
    /// </summary>
    private EffectCtrl _current_hit_effect;
    private EffectCtrl _current_shield_effect;

    /// <summary>
    /// Linear scan returning the first processor whose BodyState matches, or null when none
    /// matches.
    /// </summary>
    public AttackedDealState GetStateProcessor(EActorBodyState _actorBodyState)
    {
        for (int i = 0; i < attackedDealStateList.Count; i++)
        {
            if (attackedDealStateList[i].BodyState == _actorBodyState)
            {
                return attackedDealStateList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Set to the GeneralDefine default in Init.
    /// </summary>
    public float LieDuration
    {
        get;
        set;
    }

    /// <summary>
    /// Time.time at the moment the flash started; Update compares the current time against it.
    /// </summary>
    float m_HitEffectBeganTime;

    bool hitEffectShowed;

    /// <summary>
    /// Curve stepped frame by frame by DoShowHitEffect. Its data is set once, in Init.
    /// </summary>
    exTimebasedCurve hitEffectCurve;

    /// <summary>
    /// Returns null whenever the current stage is not a DungeonStage, and the curve then has no
    /// data.
    /// </summary>
    public exTimebasedCurveInfo HitEffectCurve
    {
        get
        {
            DungeonStage ds = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (ds != null)
            {
                return ds.HitEffectCurve;
            }

            return null;
        }
    }

    /// <summary>
    /// Runs from Awake, so the curve data is captured from whatever stage is current at that
    /// moment, and later stage changes do not reach it. RequireComponent guarantees that the Actor
    /// lookup finds a component.
    /// </summary>
    void Init()
    {
        LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;

        hitEffectCurve = new exTimebasedCurve();
        hitEffectCurve.data = HitEffectCurve;

        actorCache = transform.GetComponent<Actor>();
        _current_hit_effect = null;
    }

    /// <summary>
    /// Compared with realtimeSinceStartup and starting at 0, so any flash requested within
    /// intervalTime real seconds of startup is skipped. For example, with an interval of 0.5 a
    /// request at 0.3 s does nothing.
    /// </summary>
    float lastShowHitEffectTime;
    float intervalTime;
    protected override void Awake()
    {
        base.Awake();
        // Minimum number of real seconds between two flashes; it defaults to 0.5 when the config
        // has no value.
        intervalTime = RefGeneral.GetFloatValue("ShowWhiteInterval", 0.5f);
        Init();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Puts one blood effect into the pool. PlayBloodEffect plays only when that pool has an
    /// available instance.
    /// </summary>
    public void PreloadResource()
    {
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(GeneralDefine.MobBloodEffectName, 1);
    }

    /// <summary>
    /// Runs the gates in order: gender target type, UGC barrack protection, invincibility or boss
    /// show, team skill casting, the UGC global skill filter, then the caster being blinded. Any
    /// gate that rejects the hit returns before damage is applied or anything is shown.
    /// </summary>
    protected override void RealAttackDealwith(AttackInfo _attackInfo)
    {
        RefSkillPhase sp = _attackInfo.skillPhaseInfo;
        bool isImmuneSkill = false;
        if (sp != null)
        {
            // Neutral actors pass both gendered filters. A Man-only phase makes a Women actor
            // immune but not a Neutral one, and a Women-only phase does the reverse.
            switch (sp.TargetType)
            {
                case SkillPhaseTargetType.All:
                    break;
                case SkillPhaseTargetType.Man:
                    if (actorCache.ActorData.Refdata.ActorGenderType != ActorGenderType.Man
                        && actorCache.ActorData.Refdata.ActorGenderType != ActorGenderType.Neutral)
                    {
                        isImmuneSkill = true;
                    }
                    break;
                case SkillPhaseTargetType.Women:
                    if (actorCache.ActorData.Refdata.ActorGenderType != ActorGenderType.Women
                        && actorCache.ActorData.Refdata.ActorGenderType != ActorGenderType.Neutral)
                    {
                        isImmuneSkill = true;
                    }
                    break;
            }
        }
        // The notice appears only when the immune skill id differs from lastSkillId. The id is
        // stored either way before the early return.
        if (isImmuneSkill && _attackInfo.skillInfo != null)
        {
            if (lastSkillId != _attackInfo.skillInfo.Id)
            {
                Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(actorCache, GameMessage.GetLang("BattleImmuneTips"), false);
            }

            lastSkillId = _attackInfo.skillInfo.Id;
            return;
        }
        else
        {
            // Non-immune hits also record the id. So after skill A lands normally, a later immune
            // hit from A shows no notice, because lastSkillId already equals A.
            if (_attackInfo.skillInfo != null)
            {
                lastSkillId = _attackInfo.skillInfo.Id;
            }
        }

        if(Singleton<DungeonMgr>.Instance.EDungeonType==EDungeonType.UGCMode && actorCache is BarrackActor && actorCache.IsProtecting)
        {
            return;
        }

        // An invincible actor, or any actor hit during a boss show, takes neither damage nor
        // presentation.
        if (actorCache.IsInvincible() ||
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsInBossShow)
        {
            return;
        }

        //拥有了魔盾的队友不能受击
        if (actorCache.CastingTeamSkill)
        {
            return;
        }

        //UGC module Global Skill Manager
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && _attackInfo.skillInfo != null && _attackInfo.skillInfo.Id % 100 == 81)
        {
            RefHeroGlobalSkill refHero = RefHeroGlobalSkill.GetRefData(_attackInfo.casterActorInfo.Refdata.Id);
            RefUGCGlobalSkill refSkillInfo = RefUGCGlobalSkill.GetRefData(refHero.globalSkillId*100+1);
            switch (refSkillInfo.HitFliter)
            {
                case UGCModuleGlobalSkillManager.HitFliter.None:
                    break;
                case UGCModuleGlobalSkillManager.HitFliter.AnyActor:
                    if (actorCache.ActorData.Refdata.ActorType == EActorType.UGCBuild)
                    {
                        return;
                    }
                    break;
                case UGCModuleGlobalSkillManager.HitFliter.AnyBuilding:
                    if (actorCache.ActorData.Refdata.ActorType != EActorType.UGCBuild)
                    {
                        return;
                    }
                    break;
                // The actor must be a UGCBuild and must not be a TrapActor. OnlyTrap and
                // OnlyTurret below instead require the build to be that exact actor type.
                case UGCModuleGlobalSkillManager.HitFliter.AnyBuildingExceptTrap:
                    if (actorCache.ActorData.Refdata.ActorType != EActorType.UGCBuild)
                    {
                        return;
                    }
                    else
                    {
                        if(actorCache is TrapActor)
                        {
                            return;
                        }
                    }
                    break;
                case UGCModuleGlobalSkillManager.HitFliter.OnlyHero:
                    if (actorCache.ActorData.Refdata.ActorType != EActorType.Player)
                    {
                        return;
                    }
                    break;
                case UGCModuleGlobalSkillManager.HitFliter.OnlyTrap:
                    if (actorCache.ActorData.Refdata.ActorType != EActorType.UGCBuild)
                    {
                        return;
                    }else
                    {
                        if (!(actorCache is TrapActor))
                        {
                            return;
                        }
                    }
                    break;
                case UGCModuleGlobalSkillManager.HitFliter.OnlyTurret:
                    if (actorCache.ActorData.Refdata.ActorType != EActorType.UGCBuild)
                    {
                        return;
                    }
                    else
                    {
                        if(!(actorCache is Turret))
                        {
                            return;
                        }
                    }
                    break;
            }
        }

        //blind 不能攻击
        if (_attackInfo.casterActor != null && 
            _attackInfo.casterActor.ActorType != EActorType.UGCBuild &&
            _attackInfo.casterActor.UnderControlMgr.HasUnderControl(UnderControl.Blind) &&
            _attackInfo.casterActor.ActorData.SkillMgr.normalAttackInfoDict.ContainsKey(_attackInfo.casterActor.GetCurrentSkillId()))
        {
            // A blinded caster misses only when its current skill is a normal attack, and casters
            // that are UGC builds are never checked. A miss shows the notice and returns before
            // the Hold removal and any damage.
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(actorCache, GameMessage.GetLang("Miss"), false);

            return;
        }

        //hold 解除
        actorCache.UnderControlMgr.DelUnderControl(UnderControl.Hold);

        // DealAttacked fills _attackInfo.result. Without ActorData, the raw hitData is copied and
        // the damage negated, so damage 120 becomes hurt -120. This matches the hurt < 0 test in
        // DealAttackPresentation.
        if (actorCache.ActorData != null)
        {
            actorCache.ActorData.DealAttacked(_attackInfo);
        }
        else
        {
            _attackInfo.result.attackResult = EAttackResult.Normal;
            _attackInfo.result.hitEffect = _attackInfo.hitData.hitEffect;
            _attackInfo.result.hurt = -_attackInfo.hitData.damage;
            _attackInfo.result.superArmorDamage = _attackInfo.hitData.SuperArmorDamage;
        }

        // Defend towers take the damage computed above but receive no control, buffs, energy or
        // presentation.
        if (actorCache.ActorType == EActorType.DefendTower)
        {
            return;
        }

        if (sp != null)
        {
            // The network path passes controlDurationSec * 1000f to this same call, so LastTime is
            // given in the unit that product produces.
            if (sp.EffectType != UnderControl.None && actorCache.UnderControlMgr != null)
            {
                actorCache.UnderControlMgr.AddUnderControl(sp.EffectType, sp.LastTime,
                    _attackInfo.casterActor, sp.CtrlEffectId);
            }

            // Buff and dot ids are only appended to the result here; this method does not apply
            // them.
            _attackInfo.result.buffIds.AddRange(_attackInfo.skillPhaseInfo.Buffs);
            _attackInfo.result.dotIds.AddRange(_attackInfo.skillPhaseInfo.Dots);

            // Energy goes to the caster's manager, not to the actor that was hit.
            if (sp != null && sp.gainEnergyId != 0)
            {
                _attackInfo.casterActorInfo.energyPointManager.Add(sp.gainEnergyId);
            }
        }

        // Presentation comes last so that it sees the completed result, including the hitEffect
        // set by DealAttacked.
        if (_attackInfo != null)
        {
            DealAttackPresentation(_attackInfo);
        }
    }

    /// <summary>
    /// Applies a result that is already filled in, with no immunity or filter gates. The order is:
    /// target hurt, target death or effects, presentation, leech and reflect, then the caster's own
    /// death or effects.
    /// </summary>
    protected override void NetRealAttackDealwith(AttackInfo _attackInfo)
    {
        AttackResultInfo resultInAttacked = _attackInfo.result;
        ActorInfo attackedActor = actorCache.ActorData;
        Actor caserActor = _attackInfo.casterActor;
        ActorInfo caserActorInfo = _attackInfo.casterActorInfo;

        // The last argument is true only when the phase's ComboCount is non-zero.
        attackedActor.NetDealHurt(resultInAttacked.hurt, resultInAttacked.superArmorDamage, resultInAttacked.attackResult, _attackInfo.result.enhanceDamageBuffId, _attackInfo.skillPhaseInfo.ComboCount != 0);

        // If the local target is already dead, the hit is presented as KnockDead. If the result
        // says dead but the local target is alive, the target is killed to match. Buffs, dots,
        // shields and control are added only when neither case applies.
        if (attackedActor.IsDead())
        {
            resultInAttacked.hitEffect = EHitEffect.KnockDead;
        }
        else if (resultInAttacked.dead == true)
        {
            CatDebugger.Log("受施者血量不同步");
            attackedActor.DeadBySelf();
        }
        else
        {
            for (int j = 0; j < resultInAttacked.buffIds.Count; j++)
            {
                attackedActor.BuffMgr.AddBuff(_attackInfo.result.buffIds[j], _attackInfo.skillInfo.Id, actorCache, 0);
            }
            for (int j = 0; j < resultInAttacked.dotIds.Count; j++)
            {
                attackedActor.DotMgr.Add(resultInAttacked.dotIds[j], caserActorInfo, _attackInfo.skillInfo.Id);
            }
            for (int j = 0; j < resultInAttacked.shieldsIds.Count; j++)
            {
                attackedActor.ShieldMgr.Add(resultInAttacked.shieldsIds[j], caserActorInfo);
            }

            if (resultInAttacked.underControl != UnderControl.None)
            {
                int effectId = _attackInfo.skillPhaseInfo.CtrlEffectId;
                // A stun replaces the phase's CtrlEffectId with the fixed effect id 304.
                if (resultInAttacked.underControl == UnderControl.Stun)
                {
                    effectId = 304;
                }

                // Converts seconds to the unit passed by the local path, so 1.5 becomes 1500.
                actorCache.UnderControlMgr.AddUnderControl(resultInAttacked.underControl, resultInAttacked.controlDurationSec * 1000f,
                    caserActor, effectId);
            }
        }

        // Here the blinded normal attack counts as a miss only when it also dealt no hurt. Any
        // other hit removes Hold and runs the presentation.
        if (_attackInfo.hitData != null)
        {
            if (_attackInfo.casterActor.UnderControlMgr.HasUnderControl(UnderControl.Blind) &&
                _attackInfo.casterActor.ActorData.SkillMgr.normalAttackInfoDict.ContainsKey(_attackInfo.casterActor.GetCurrentSkillId()) && resultInAttacked.hurt == 0)
            {
                Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(actorCache, GameMessage.GetLang("Miss"), false);
            }
            else
            {
                actorCache.UnderControlMgr.DelUnderControl(UnderControl.Hold);
                DealAttackPresentation(_attackInfo);
            }
        }

        if (resultInAttacked.leech != 0)
        {
            caserActorInfo.HealBySelf(resultInAttacked.leech);
        }

        // The reflect value is passed negated, so a reflect of 30 reaches HurtBySelf as -30.
        if (resultInAttacked.reflect != 0)
        {
            caserActorInfo.HurtBySelf(-resultInAttacked.reflect);
        }

        // The caster's own buffs, dots and shields are applied only while it is alive, with the
        // same out-of-sync death handling used for the target.
        if (caserActorInfo.IsDead() == false)
        {
            if (resultInAttacked.casterDead == true)
            {
                CatDebugger.Log("释放者血量不同步");
                caserActorInfo.DeadBySelf();
            }
            else
            {
                for (int j = 0; j < resultInAttacked.casterBuffIds.Count; j++)
                {
                    caserActorInfo.BuffMgr.AddBuff(_attackInfo.result.casterBuffIds[j], _attackInfo.skillInfo.Id, actorCache, 0);
                }
                for (int j = 0; j < resultInAttacked.casterDotIds.Count; j++)
                {
                    caserActorInfo.DotMgr.Add(resultInAttacked.casterDotIds[j], caserActorInfo, _attackInfo.skillInfo.Id);
                }
                for (int j = 0; j < resultInAttacked.casterShieldsIds.Count; j++)
                {
                    caserActorInfo.ShieldMgr.Add(resultInAttacked.casterShieldsIds[j], caserActorInfo);
                }
            }
        }
    }

    public EActorBodyState NextAtkDealState
    {
        get
        {
            return nextAtkDealState;
        }
        set
        {
            nextAtkDealState = value;
        }
    }

    public bool WaitForHitPresent
    {
        get
        {
            return __waitForHitPresent;
        }
        set
        {
            __waitForHitPresent = value;
        }
    }

    /// <summary>
    /// Stops when there is no hit effect, when the actor does not accept hit effects, while it is
    /// rolling, or while it is under full control. Otherwise it maps the hit effect to a body
    /// state. A resist flag blocks that mapping unless a team skill is being cast.
    /// </summary>
    private void HitPresentation(AttackInfo _attackInfo)
    {
        if (_attackInfo.result.hitEffect == EHitEffect.None)
        {
            return;
        }

        if (actorCache.IsAcceptHitEffect() == false)
        {
            return;
        }

        if (actorCache.AnimatorStateInfo_BaseLayer.IsTag("Roll"))
        {
            return;
        }

        if (actorCache.ActorData.Properties.AllUnderControl == true)
        {
            return;
        }

        actorCache.currentWaittingTime = 0;

        switch (_attackInfo.result.hitEffect)
        {
            case EHitEffect.KnockJuggled:
                // Unlike the other resists, KnockJuggled resistance downgrades the hit to
                // Staggered instead of cancelling it.
                if (actorCache.ActorData.Properties.KnockJuggledResist && !TeamSkillManager.Instance.IsTeamSkillCasting)
                {
                    if (actorCache.IsCanSetNewState(EActorBodyState.Staggered))
                    {
                        NextAtkDealState = EActorBodyState.Staggered;
                    }
                }
                else
                {
                    if (actorCache.IsCanSetNewState(EActorBodyState.Juggled))
                    {
                        NextAtkDealState = EActorBodyState.Juggled;
                    }
                }
                break;
            case EHitEffect.KnockDown:
                // A resisted hit returns here, which also skips the star-rating messages, the hit
                // sound and the state handler below.
                if (actorCache.ActorData.Properties.KnockDownResist && !TeamSkillManager.Instance.IsTeamSkillCasting)
                {
                    return;
                }

                if (actorCache.IsCanSetNewState(EActorBodyState.KnockDown))
                {
                    NextAtkDealState = EActorBodyState.KnockDown;
                }
                break;
            case EHitEffect.KnockFly:
                if (actorCache.ActorData.Properties.KnockFlyResist && !TeamSkillManager.Instance.IsTeamSkillCasting)
                {
                    return;
                }

                if (actorCache.IsCanSetNewState(EActorBodyState.KnockFly))
                {
                    NextAtkDealState = EActorBodyState.KnockFly;
                }
                break;
            case EHitEffect.KnockDead:
                if (actorCache.IsCanSetNewState(EActorBodyState.Dead))
                {
                    NextAtkDealState = EActorBodyState.Dead;
                }
                break;
            case EHitEffect.Hurt:
                if (actorCache.ActorData.Properties.StaggerResist && !TeamSkillManager.Instance.IsTeamSkillCasting)
                {
                    return;
                }

                if (actorCache.IsCanSetNewState(EActorBodyState.Staggered))
                {
                    NextAtkDealState = EActorBodyState.Staggered;
                }
                break;
            case EHitEffect.KnockBack:
                if (actorCache.ActorData.Properties.KnockBackResist && !TeamSkillManager.Instance.IsTeamSkillCasting)
                {
                    return;
                }

                if (actorCache.IsCanSetNewState(EActorBodyState.KnockBack))
                {
                    NextAtkDealState = EActorBodyState.KnockBack;
                }
                break;
            case EHitEffect.BlackHole:
                if (actorCache.ActorData.Properties.BlackHoleResist && !TeamSkillManager.Instance.IsTeamSkillCasting)
                {
                    return;
                }

                if (actorCache.IsCanSetNewState(EActorBodyState.BlackHole))
                {
                    NextAtkDealState = EActorBodyState.BlackHole;
                }

                break;
        }


        // Rating messages fire for knock-type states. Defender actors report the knockdown, plus a
        // boss message when the actor is a boss, and the main hero reports its own knockdown.
        if (NextAtkDealState == EActorBodyState.KnockFly ||
            NextAtkDealState == EActorBodyState.KnockDown ||
            NextAtkDealState == EActorBodyState.Juggled)
        {
            if (actorCache.ActorData.FighterType == EFighterType.Defencer)
            {
                if (actorCache.ActorData.ActorType == EActorType.Boss)
                {
                    MsgSender.SendMsg(SendType.StarRatingBossKnockDown);
                }
                if (_attackInfo.skillInfo != null)
                {
                    MsgSender.SendMsg(SendType.StarRatingKnockDownNumber, new object[] { _attackInfo.skillInfo.Id });
                }
            }
            if (actorCache == Singleton<PlayerMgr>.Instance.GetMainHero())
            {
                MsgSender.SendMsg(SendType.StarRatingPlayerKnockDown);
            }
        }

        // The hit sound plays only when some body state is pending and the actor's reference data
        // names a sound.
        if (NextAtkDealState != EActorBodyState.None && !string.IsNullOrEmpty(actorCache.ActorData.Refdata.HitedSound))
        {
            FMODBankManager.GetInstances().PlayOneShot(actorCache.ActorData.Refdata.HitedSound, actorCache.Position);
        }

        //击倒的下一个状态是0时，设置成Lie
        if (actorCache.ActorState == EActorBodyState.KnockDown && NextAtkDealState == EActorBodyState.None)
        {
            NextAtkDealState = EActorBodyState.Lie;
        }

        // With no new state, the handler for the current state runs again, so an actor that is
        // already staggered replays its stagger reaction.
        EActorBodyState usedState = NextAtkDealState;
        if (usedState == EActorBodyState.None)
        {
            usedState = actorCache.ActorState;
        }

        // A Force skill that hits an actor which is in KnockFly inside a TeamSkillState is
        // presented as Juggled instead.
        if (_attackInfo.skillInfo != null 
            && _attackInfo.skillInfo.Force 
            && actorCache.GetCurrentAnimatorState() is TeamSkillState
            && actorCache.ActorState == EActorBodyState.KnockFly)
        {
            usedState = EActorBodyState.Juggled;
        }

        // Only the first matching processor runs. __waitForHitPresent is set only when that state
        // differs from the current one.
        for (int i = 0; i < attackedDealStateList.Count; i++)
        {
            if (attackedDealStateList[i].BodyState == usedState)
            {
                attackedDealStateList[i].HurtPresentation(_attackInfo);
                if (actorCache.ActorState != usedState)
                {
                    __waitForHitPresent = true;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns at once when the result is not a success. The flash and body reaction run only when
    /// the skill is null or no shield covers its damage type: magic is blocked by mag or phyMag,
    /// physical by phy or phyMag, and Both only by phyMag. For example, a physical hit on an actor
    /// with only a mag shield still reacts. The hit effect below plays in every case where hitData
    /// exists.
    /// </summary>
    private void DealAttackPresentation(AttackInfo _attackInfo)
    {
        if (_attackInfo.result.IsSucceed() == false) return;
        if (_attackInfo.skillInfo == null ||
                    (
                      _attackInfo.skillInfo.SkillDmgType == SkillDmgType.MagicDmg &&
                      !actorCache.ActorData.ShieldMgr.Has(ShieldType.mag) &&
                      !actorCache.ActorData.ShieldMgr.Has(ShieldType.phyMag)
                    ||
                      _attackInfo.skillInfo.SkillDmgType == SkillDmgType.PhysDmg &&
                      !actorCache.ActorData.ShieldMgr.Has(ShieldType.phy) &&
                      !actorCache.ActorData.ShieldMgr.Has(ShieldType.phyMag)
                    ||
                      _attackInfo.skillInfo.SkillDmgType == SkillDmgType.Both &&
                      !actorCache.ActorData.ShieldMgr.Has(ShieldType.phyMag)
                    )
                )

        {
            // A negative hurt means damage was dealt. Damage to super armor alone also triggers
            // the flash.
            if (_attackInfo.result.hurt < 0 || _attackInfo.result.superArmorDamage != 0)
            {
                ShowHitEffect();
            }
            if (_attackInfo.result.hitEffect != EHitEffect.None)
            {
                HitPresentation(_attackInfo);
            }
        }

        if (_attackInfo.hitData != null)
        {
            PlayHitSFX(_attackInfo);
        }
    }

    /// <summary>
    /// Shield types are tried in the order hit, mag, phy, phyMag, sArm, and the first one found
    /// decides. A shield effect is spawned on the actor facing the caster. Without any shield, the
    /// named hit effect is spawned at the hit position instead.
    /// </summary>
    protected void PlayHitSFX(AttackInfo _attackInfo)
    {
        if (string.IsNullOrEmpty(_attackInfo.hitData.hitEffectName))
        {
            return;
        }

        // LookRotation needs a non-zero direction, so a zero hitDir_by_sp keeps the identity
        // rotation.
        Quaternion q = Quaternion.identity;
        if (_attackInfo.hitDir_by_sp != Vector3.zero)
        {
            q = Quaternion.LookRotation(_attackInfo.hitDir_by_sp);
        }
        EffectCtrl sfx = null;
        Vector3 hitPostion = _attackInfo.hitPos;

        ShieldEffect shield = actorCache.ActorData.ShieldMgr.Get(ShieldType.hit);
        if (shield == null)
        {
            shield = actorCache.ActorData.ShieldMgr.Get(ShieldType.mag);
            if (shield == null)
            {
                shield = actorCache.ActorData.ShieldMgr.Get(ShieldType.phy);
                if (shield == null)
                {
                    shield = actorCache.ActorData.ShieldMgr.Get(ShieldType.phyMag);
                    if (shield == null)
                    {
                        shield = actorCache.ActorData.ShieldMgr.Get(ShieldType.sArm);
                    }
                }
            }
        }

        //播放护盾受击特效
        if (shield != null)
        {
            if (!string.IsNullOrEmpty(shield.RefData.hitedEffectString))
            {

                // Unsubscribing before stopping the old effect keeps its completion callback from
                // clearing the field after it holds the new effect.
                if (_current_shield_effect != null)
                {
                    _current_shield_effect.EffectCompleteEvent -= this.OnShieldHitEffectPlayCompelete;
                    Singleton<SFXPlay>.Instance.StopSfx(_current_shield_effect);
                    _current_shield_effect = null;
                }

                sfx = Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, shield.RefData.hitedEffectString, Vector3.zero,
                Quaternion.LookRotation(_attackInfo.casterActor.Position - actorCache.Position),
                actorCache.ActorData.Refdata.BuffScale);

                Transform tf = sfx.transform.Find("all/OnHit");
                if (tf != null)
                {
                    hitPostion = sfx.transform.TransformPoint(tf.localPosition);
                }

                _current_shield_effect = sfx.GetComponent<EffectCtrl>();
                if (_current_shield_effect != null)
                {
                    _current_shield_effect.EffectCompleteEvent += this.OnShieldHitEffectPlayCompelete;
                }
            }
        }
        else
        {
            //播放actor受击特效
            if (_current_hit_effect != null)
            {
                _current_hit_effect.EffectCompleteEvent -= this.OnHitEffectPlayCompelete;
                Singleton<SFXPlay>.Instance.StopSfx(_current_hit_effect);
                _current_hit_effect = null;
            }

            // These three effect names receive the attack's isPlayHitAudio as the last argument,
            // and every other name receives 1f.
            if (_attackInfo.hitData.hitEffectName == "E_Hit_Blade_1" || _attackInfo.hitData.hitEffectName == "E_Hit_Blunt_1" || _attackInfo.hitData.hitEffectName == "E_Combo_Hit_1")
            {
                sfx = Singleton<SFXPlay>.Instance.PlayInPos(hitPostion, q, _attackInfo.hitData.hitEffectName, _attackInfo.isPlayHitAudio);
            }
            else
            {
                sfx = Singleton<SFXPlay>.Instance.PlayInPos(hitPostion, q, _attackInfo.hitData.hitEffectName, 1f);
            }

            _current_hit_effect = sfx.GetComponent<EffectCtrl>();
            if (_current_hit_effect != null)
            {
                _current_hit_effect.EffectCompleteEvent += this.OnHitEffectPlayCompelete;
            }
        }
    }

    /// <summary>
    /// Logs when the finished effect is not the cached one, but the cache is cleared in either
    /// case. The callback also unsubscribes itself, so each effect fires it at most once.
    /// </summary>
    private void OnHitEffectPlayCompelete(EffectCtrl _effect_ctrl)
    {
        if (_current_hit_effect != null && _current_hit_effect != _effect_ctrl)
        {
            CatDebugger.Log(string.Format("播放完成的受击特效 {0} 与缓存的受击特效 {1}不相同, 请检测", _effect_ctrl.name, _current_hit_effect.name));
        }
        if (_effect_ctrl != null)
        {
            _effect_ctrl.EffectCompleteEvent -= OnHitEffectPlayCompelete;
        }
        _current_hit_effect = null;
    }

    private void OnShieldHitEffectPlayCompelete(EffectCtrl _effect_ctrl)
    {
        if (_current_shield_effect != null && _current_shield_effect != _effect_ctrl)
        {
            CatDebugger.Log(string.Format("播放完成的受击特效 {0} 与缓存的受击特效 {1}不相同, 请检测", _effect_ctrl.name, _current_shield_effect.name));
        }
        if (_effect_ctrl != null)
        {
            _effect_ctrl.EffectCompleteEvent -= OnShieldHitEffectPlayCompelete;
        }
        _current_shield_effect = null;
    }

    /// <summary>
    /// Skipped when no blood effect name is set or the pool has no free instance. The effect faces
    /// from the actor toward hitCasterPosition, falling back to identity when the two positions
    /// coincide.
    /// </summary>
    protected void PlayBloodEffect(AttackInfo _attackInfo)
    {
        if (!string.IsNullOrEmpty(GeneralDefine.MobBloodEffectName))
        {
            exEffectPool mobBloodPool = Singleton<LocalAssetMgr>.Instance.GetEffectPoolByName(GeneralDefine.MobBloodEffectName);

            if (mobBloodPool != null && mobBloodPool.GetAvaliableCount > 0)
            {
                Vector3 xToDir = _attackInfo.hitCasterPosition - transform.position;
                Quaternion q = Quaternion.identity;

                if (xToDir != Vector3.zero)
                    q = Quaternion.LookRotation(xToDir);
                Singleton<SFXPlay>.Instance.PlayInPos(_attackInfo.hitPos, q, GeneralDefine.MobBloodEffectName, 1f);
            }
        }
    }

    /// <summary>
    /// Holds the HitWhiteParam value on the "_Hit" property for __hitColorDuration, then writes 0.
    /// For a flash started at 10.0, a frame at 10.15 writes the param and a frame at 10.2 resets
    /// it.
    /// </summary>
    void Update()
    {
        if (hitEffectShowed)
        {
            if (UnityEngine.Time.time - m_HitEffectBeganTime < __hitColorDuration)
            {
                actorCache.BodyRender.material.SetFloat(__hitHitPropertyId, RefGeneral.GetFloatValue("HitWhiteParam", 0f));
            }
            else
            {
                actorCache.BodyRender.material.SetFloat(__hitHitPropertyId, 0);
                hitEffectShowed = false;
            }
        }
    }

    /// <summary>
    /// Throttled by real time, while the flash length is measured in scaled time. For example, with
    /// an interval of 0.5, a last flash at 3.0 and a request at 3.3, the call does nothing. Calling
    /// it again during a flash restarts the duration.
    /// </summary>
    public void ShowHitEffect()
    {
        if ((UnityEngine.Time.realtimeSinceStartup - lastShowHitEffectTime) < intervalTime)
        {
            return;
        }

        if (__hitHitPropertyId == -1)
        {
            __hitHitPropertyId = Shader.PropertyToID("_Hit");
        }

        hitEffectShowed = true;
        m_HitEffectBeganTime = UnityEngine.Time.time;
        lastShowHitEffectTime = UnityEngine.Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Each frame it steps the curve and writes the value, then writes 0 once the curve's time is
    /// up. It does nothing without an actor, a body renderer and curve data, and curve data is
    /// missing outside a DungeonStage.
    /// </summary>
    IEnumerator DoShowHitEffect()
    {
        if (__hitHitPropertyId == -1)
        {
            __hitHitPropertyId = Shader.PropertyToID("_Hit");
        }

        if (actorCache != null &&
            actorCache.BodyRender != null &&
            hitEffectCurve.data != null)
        {
            hitEffectShowed = true;
            float t = 2f;
            while (true)
            {
                t = hitEffectCurve.Step();
                if (hitEffectCurve.IsTimeUp())
                {
                    actorCache.BodyRender.material.SetFloat(__hitHitPropertyId, 0);
                    hitEffectShowed = false;

                    break;
                }

                actorCache.BodyRender.material.SetFloat(__hitHitPropertyId, t);

                yield return null;
            }
        }
    }


}
