/*
 * Builds the trap and turret buildings of the UGC battle mode. The base constructor loads the
 * trap's config: ref data, team skill, and the first HitData of the skill's hit event. It
 * precomputes either a squared attack radius or a world-space polygon, scales the combat stats,
 * and gives turret cards a blood bar and looping sound. Each frame, Update skips dead or
 * controlled traps, turns the blood bar toward the main hero, then calls the virtual ProcessUpdate
 * that each subclass fills in. Subclasses share __began_time and __interval as a cooldown clock,
 * and __range_actor, which CalculateTargets rebuilds and must refresh before the list is read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewUGCTrap : NewUGCBuilding {
    protected RefUGCTrap __refdata;
    protected HitEvent __hit_event;
    protected HitData __hit_data;
    protected RefSkill __refSkill;
    protected RefSkillPhase __refSkillPhase;

    protected List<ActorInfo> __range_actor = new List<ActorInfo>();

    protected float __max_hit_count;

    protected float __interval;
    protected float __began_time;

    protected float __range;

    protected PF.Polygon __polygon;

    protected GameObject __attack_effect;
    protected Transform __shoot_point;
    protected float __attack_delay_time;

    public NewUGCStationHero stationHero;
    public UGCModuleArmyFlag belongFlag;
    public NewUGCAttackHq belongAtkHq;
    public NewUGCDefendHq belongDefHq;

    protected UGCBuildingBloodBar m_BloodBar;

    FMOD.Studio.EventInstance __event_instance;
    /// <summary>
    /// Each config check runs in order and returns early after logging. A trap with bad data keeps
    /// default interval, range, polygon and skill phase, gets no stat calculation or sound, and for
    /// turret cards no blood bar either.
    /// </summary>
    public NewUGCTrap(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null) : base(_baseBuildingInfo, _group) {
        __refdata = RefUGCTrap.GetRefData(_baseBuildingInfo.id, _baseBuildingInfo.level);
        this.parent = _parent;

        // The group number is used both as the group id and, cast, as the fighter type, so their
        // enum values must line up.
        actorInfoCache.FighterType = (EFighterType)_group;
        actorInfoCache.GroupID = _group;

        if(actorInfoCache.Refdata.TeamSkillId == 0) {
            CatDebugger.LogError(string.Format("陷阱{0}的TeamSkill上技能数据没有配置！", actorCache.name));
            return;
        }

        __refSkill = RefSkill.GetRefData(actorInfoCache.Refdata.TeamSkillId);
        __hit_event = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(actorInfoCache.Refdata.TeamSkillId);

        if(__hit_event == null) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitEvent！", actorCache.name, __refSkill.Id));
            return;
        }

        if(__hit_event.HitDataList.Count == 0) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitData！", actorCache.name, __refSkill.Id));
            return;
        }

        // Only the first HitData is used. It sets the hit-test shape, the sweep points, the skill
        // phase and the delay used by interval traps.
        __hit_data = __hit_event.HitDataList[0];

        if(__hit_data.SkillPhaseId == 0) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置SkillPhase数据！", actorCache.name, __refSkill.Id));
            return;
        }

        if(__hit_data.SweepPos.Count == 0) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置扫描点！", actorCache.name, __refSkill.Id));
            return;
        }

        // A Rect area needs at least three sweep points to form a polygon. CalculateAttackRange
        // builds one only when there are more than two, so this check guarantees __polygon exists
        // for Rect traps.
        if(__hit_data.HitTestType == CheckCollideType.Rect && __hit_data.SweepPos.Count < 3) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}范围检测类型为RECT，但是配置的点少于3个", actorCache.name, __refSkill.Id));
            return;
        }

        // Runs before the 1.25 scale below and before any subclass rotates the actor. The polygon
        // therefore uses the transform as it stands now and is not rebuilt if the trap moves.
        CalculateAttackRange();
        __refSkillPhase = RefSkillPhase.GetRefData(__hit_data.SkillPhaseId);
        // Config interval is in milliseconds, for example 1500 becomes 1.5 seconds, compared
        // against Time.time deltas.
        __interval = __refdata.intervalTime * 0.001f;
        // The skill distance is scaled by 0.0001 and then squared, so CalculateTargets can compare
        // against sqrMagnitude with no square root. For example, 50000 becomes 5 units, then 25.
        __range = __refSkill.Distance_f * 0.0001f;
        __range *= __range;
        if(__refdata.cardType == UGCCardGroupType.Card_Turret) {
            // In a guide mission the turret's level property is forced to 1, matching the level
            // override in InitBattleProperties.
            if(UGCModuleBattleManager.GetUGCGuideMission() > 0) {
                actorInfoCache.Properties.Set(ActorPropertyType.MonstetLevel, 1, 0, 0);
            } else {
                actorInfoCache.Properties.Set(ActorPropertyType.MonstetLevel, _baseBuildingInfo.level, 0, 0);
            }
            // Only turret cards get a blood bar, parented 0.6 units above the actor, so m_BloodBar
            // stays null for other trap cards. Code touching it must check for that.
            GameObject bloodBarObj = UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("UGCBuildingBloodBar"));
            m_BloodBar = bloodBarObj.GetComponent<UGCBuildingBloodBar>();
            m_BloodBar.gameObject.transform.SetParent(actorCache.transform);
            m_BloodBar.gameObject.transform.localPosition = new Vector3(0, 0.6f, 0);
            m_BloodBar.gameObject.transform.localRotation = Quaternion.identity;
            // Attackers get color02 and defenders color01 here. ChangeFightGroup assigns them the
            // other way round, keyed on the group before the switch, which nothing flips.
            if(actorInfoCache.FighterType == EFighterType.Attacker) {
                m_BloodBar.SetColor(m_BloodBar.color02);
            }else if(actorInfoCache.FighterType == EFighterType.Defencer) {
                m_BloodBar.SetColor(m_BloodBar.color01);
            }
        } else {
            // Non-turret traps are widened on X and Z only, leaving their height unchanged.
            actorCache.transform.localScale = new Vector3(1.25f, 1, 1.25f);
        }
        // Runs after the level property is set, so stat calculation sees it.
        this.CalculateProperties();
        // Only cards 101, 102, 103 and 106 get a looping sound. It is placed at the trap and
        // started here, then stopped and released in OnDeadHandler or Destroy.
        switch(__refdata.cardId) {
            case 101:
                __event_instance = FMODUnity.RuntimeManager.CreateInstance("event:/ugc/ugc_trap_fire");
                break;
            case 102:
                __event_instance = FMODUnity.RuntimeManager.CreateInstance("event:/ugc/ugc_trap_ice");
                break;
            case 103:
            case 106:
                __event_instance = FMODUnity.RuntimeManager.CreateInstance("event:/ugc/ugc_trap_wetland");
                break;
        }
        if(__event_instance != null) {
            __event_instance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(this.Position));
            __event_instance.start();
        }
    }

    /// <summary>
    /// After the base switches the group, recolors the blood bar for the new fighter type. Traps
    /// without a blood bar return right after the base call.
    /// </summary>
    public override void ChangeFightGroup() {
        base.ChangeFightGroup();
        if(m_BloodBar == null) {
            return;
        }
        if(actorInfoCache.FighterType == EFighterType.Attacker) {
            m_BloodBar.SetColor(m_BloodBar.color01);
        } else if(actorInfoCache.FighterType == EFighterType.Defencer) {
            m_BloodBar.SetColor(m_BloodBar.color02);
        }
    }

    /// <summary>
    /// Turns each local sweep point into world space and keeps only X and Z. The polygon is tested
    /// on the ground plane, so target height is ignored for Rect traps.
    /// </summary>
    public void CalculateAttackRange() {
        if(__hit_data.SweepPos.Count > 2) {
            List<PF.Vector> vertices = new List<PF.Vector>();
            for(int i = 0; i < __hit_data.SweepPos.Count; i++) {
                Vector3 vec = actorCache.transform.TransformPoint(__hit_data.SweepPos[i]);
                vertices.Add(new PF.Vector(vec.x, vec.z));
            }
            __polygon = new PF.Polygon(vertices);
        }
    }

    /// <summary>
    /// Sealed so every trap subclass gets its stats through the same path, keyed on the ref data
    /// level.
    /// </summary>
    protected sealed override void CalculateProperties() {
        CatDebugger.Log(string.Format("初始化建筑 {0} 的等级为 {1} 的属性 。", __refdata.cardId, __refdata.level));
        InitBattleProperties(__refdata.level);
    }

    /// <summary>
    /// Order matters. Growth scaling comes first, then the control passives, then guide or
    /// difficulty overrides, so the overrides replace whatever came before.
    /// </summary>
    void InitBattleProperties(int level) {

        float tmpValue = 0f;
        if(UGCModuleBattleManager.GetUGCGuideMission() > 0) {
            level = 1;
        }

        UGCCultivateModel pCultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
        // Each of the five stats is multiplied by (1 + growFix). For example, PhysAtk 200 with
        // growFix 0.25 becomes 250. Hp is then set to the new MaxHp so the trap starts at full
        // health.
        tmpValue = actorInfoCache.Properties.Get(ActorPropertyType.PhysAtk).Value;
        tmpValue = tmpValue * (1 + __refdata.growFix); 
        actorInfoCache.Properties.Set(ActorPropertyType.PhysAtk, tmpValue, 0, 0);
        tmpValue = actorInfoCache.Properties.Get(ActorPropertyType.MagicAtk).Value;         
        tmpValue = tmpValue * (1 + __refdata.growFix); 
        actorInfoCache.Properties.Set(ActorPropertyType.MagicAtk, tmpValue, 0, 0);        
        tmpValue = actorInfoCache.Properties.Get(ActorPropertyType.PhysDef).Value;         
        tmpValue = tmpValue * (1 + __refdata.growFix); 
        actorInfoCache.Properties.Set(ActorPropertyType.PhysDef, tmpValue, 0, 0);        
        tmpValue = actorInfoCache.Properties.Get(ActorPropertyType.MagicDef).Value;         
        tmpValue = tmpValue * (1 + __refdata.growFix); 
        actorInfoCache.Properties.Set(ActorPropertyType.MagicDef, tmpValue, 0, 0);       
        tmpValue = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;        
        tmpValue = tmpValue * (1 + __refdata.growFix); 
        actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, tmpValue, 0, 0);        
        actorInfoCache.Properties.Set(ActorPropertyType.Hp, tmpValue, 0, 0);

        // Applies the three control passive types in this order through the battle manager, one
        // call per type.
        List<int> ctrlPassivity = new List<int>();
        ctrlPassivity.Add((int)UGCPassvitySkillType.Ctrl_Control);
        ctrlPassivity.Add((int)UGCPassvitySkillType.Ctrl_Biochemistry);
        ctrlPassivity.Add((int)UGCPassvitySkillType.Ctrl_Boom);
        for(int i = 0; i < ctrlPassivity.Count; i++) {
            __battle_manager.CalculatePassivity(actorInfoCache, (UGCPassvitySkillType)ctrlPassivity[i]);
        }
        ctrlPassivity.Clear();
        ctrlPassivity = null;

        // Guide mission 1 fixes health at 1500. Mission 2 also cuts both attacks to a quarter, for
        // example 400 to 100. Outside guides, a stage flagged for difficulty multiplies all five
        // stats by a general config value.
        if(UGCModuleBattleManager.GetUGCGuideMission() == 1) {
            actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, 1500f, 0, 0);
            actorInfoCache.Properties.Set(ActorPropertyType.Hp, 1500f, 0, 0);
        }else if(UGCModuleBattleManager.GetUGCGuideMission() == 2) {
            actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, 1500f, 0, 0);
            actorInfoCache.Properties.Set(ActorPropertyType.Hp, 1500f, 0, 0);
            tmpValue = actorInfoCache.Properties.Get(ActorPropertyType.MagicAtk).Value;
            tmpValue /= 4;
            actorInfoCache.Properties.Set(ActorPropertyType.MagicAtk, tmpValue, 0, 0);
            tmpValue = actorInfoCache.Properties.Get(ActorPropertyType.PhysAtk).Value;
            tmpValue /= 4;
            actorInfoCache.Properties.Set(ActorPropertyType.PhysAtk, tmpValue, 0, 0);
        }else if(__stage.needToFixDifficulty) {
            float diffFix = RefGeneral.GetFloatValue("UgcDiffDegreeOfDifficulty", 0);
            float propsValue = actorInfoCache.Properties.Get(ActorPropertyType.PhysAtk).Value;
            propsValue *= diffFix;
            actorInfoCache.Properties.Set(ActorPropertyType.PhysAtk, propsValue, 0, 0);
            propsValue = actorInfoCache.Properties.Get(ActorPropertyType.MagicAtk).Value;
            propsValue *= diffFix;
            actorInfoCache.Properties.Set(ActorPropertyType.MagicAtk, propsValue, 0, 0);
            propsValue = actorInfoCache.Properties.Get(ActorPropertyType.PhysDef).Value;
            propsValue *= diffFix;
            actorInfoCache.Properties.Set(ActorPropertyType.PhysDef, propsValue, 0, 0);
            propsValue = actorInfoCache.Properties.Get(ActorPropertyType.MagicDef).Value;
            propsValue *= diffFix;
            actorInfoCache.Properties.Set(ActorPropertyType.MagicDef, propsValue, 0, 0);
            propsValue = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
            propsValue *= diffFix;
            actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, propsValue, 0, 0);
            actorInfoCache.Properties.Set(ActorPropertyType.Hp, propsValue, 0, 0);
        }
    }

    /// <summary>
    /// The base update runs first. A trap under control only counts its timer down and hides its
    /// attack effects. When the timer drops below zero, control is cleared, but ProcessUpdate still
    /// waits until the next frame.
    /// </summary>
    public override void Update() {
        base.Update();
        if(actorInfoCache == null || actorInfoCache.IsDead()) {
            return;
        }

        actorCache.UnderControlMgr.Process();
        if(underControllerTime > 0) {
            underControllerTime -= Time.deltaTime;
            if(underControllerTime < 0) {
                ClearUnderController();
            }
            DisableAttackEffect();
            return;
        }

        // Barriers never rotate their blood bar; other traps turn it each frame to face the main
        // hero.
        if(Type != UGC_BUILDING_TYPE.BARRIER && m_BloodBar) {
            Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
            Quaternion targetRot = Quaternion.LookRotation(mainHero.Position - actorCache.Position);
            m_BloodBar.transform.rotation = targetRot;
        }
        // Subclass behaviour runs only after the dead and control checks above pass.
        this.ProcessUpdate();
    }
    /// <summary>
    /// Empty by design, so subclasses may call base or not with the same effect.
    /// </summary>
    protected virtual void ProcessUpdate() {
    }
    /// <summary>
    /// Called every controlled frame. Subclasses with visible attack effects override it to hide
    /// them.
    /// </summary>
    public virtual void DisableAttackEffect() {

    }

    /// <summary>
    /// Nulling the blood bar and sound here lets a later Destroy skip releasing them a second time.
    /// </summary>
    protected override void OnDeadHandler() {
        base.OnDeadHandler();
        if(m_BloodBar) {
            GameObject.DestroyObject(m_BloodBar.gameObject);
            m_BloodBar = null;
        }
        if(__event_instance != null) {
            __event_instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            __event_instance.release();
            __event_instance = null;
        }
    }

    /// <summary>
    /// Only turret and barrier types refresh the bar. Multiplying by 1.0f forces float division, so
    /// 750 of 1500 gives 0.5 rather than 0.
    /// </summary>
    protected override void OnHurtHandler(int _value) {
        base.OnHurtHandler(_value);
        if(Type == UGC_BUILDING_TYPE.TURRET || Type == UGC_BUILDING_TYPE.BARRIER) {
            int hp = actorInfoCache.Properties.Get(ActorPropertyType.Hp).Value;
            int maxHp = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
            m_BloodBar.SetProgress(hp * 1.0f / maxHp);
        }
    }

    /// <summary>
    /// Clears and rebuilds the target list from all actors of other groups, using the shape chosen
    /// by the HitData. Actors that are null or dead are skipped in both branches.
    /// </summary>
    protected void CalculateTargets() {
        __range_actor.Clear();
        List<ActorInfo> pTargetActorInfos = __battle_manager.GetOtherGroupActorList(actorInfoCache.GroupID);
        if(__hit_data.HitTestType == CheckCollideType.Round) {
            for(int i = 0; i < pTargetActorInfos.Count; i++) {
                if(pTargetActorInfos[i] == null || pTargetActorInfos[i].IsDead()) {
                    continue;
                }

                // The Round test uses full 3D distance, including height, against the squared
                // range.
                Vector3 sub_vector = pTargetActorInfos[i].Position - actorCache.Position;
                float dis = sub_vector.sqrMagnitude;
                if(dis <= __range) {
                    __range_actor.Add(pTargetActorInfos[i]);
                }
            }
        } else if(__hit_data.HitTestType == CheckCollideType.Rect) {
            for(int i = 0; i < pTargetActorInfos.Count; i++) {
                Actor actor = pTargetActorInfos[i].Actor;
                if(actor != null) {
                    if(actor.ActorData != null && !actor.ActorData.IsDead()) {
                        // Only X and Z are tested, matching the ground-plane polygon built in
                        // CalculateAttackRange.
                        if(__polygon.IncludePoint(new PF.Vector(actor.Position.x, actor.Position.z))) {
                            __range_actor.Add(pTargetActorInfos[i]);
                        }
                    }
                }
            }
        }

        // For card 2, players sort first. Two non-building monsters sort by higher cardRound
        // first. Every other pair compares equal, so their order after List.Sort is not fixed.
        if(__refdata.cardId == 2) {
            __range_actor.Sort((ActorInfo a1, ActorInfo a2) => {
                if(a1.Refdata.ActorType == EActorType.Player && a2.Refdata.ActorType != EActorType.Player) {
                    return -1;
                } else if(a1.Refdata.ActorType != EActorType.Player && a2.Refdata.ActorType == EActorType.Player) {
                    return 1;
                } else if(a1.Refdata.ActorType != EActorType.Player && a2.Refdata.ActorType != EActorType.Player &&
                    a1.Refdata.ActorType != EActorType.UGCBuild && a2.Refdata.ActorType != EActorType.UGCBuild) {
                    UGCModuleMonster m1 = __battle_manager.idToMonsterDict[a1.InstId];
                    UGCModuleMonster m2 = __battle_manager.idToMonsterDict[a2.InstId];
                    if(m1.refMonsterCard.cardRound > m2.refMonsterCard.cardRound) {
                        return -1;
                    } else if(m1.refMonsterCard.cardRound < m2.refMonsterCard.cardRound) {
                        return 1;
                    }
                    return 0;
                }
                return 0;
            });
        }
    }

    /// <summary>
    /// Flying targets are immune unless the trap fires by Shoot, Laser or Multi. Targets whose
    /// resist list holds this card id are also immune. Both cases show a head-up notice and deal no
    /// damage.
    /// </summary>
    protected void HitTarget(ActorInfo _target) {
        if(_target.Refdata.armsType == ArmsType.FlyMeele || _target.Refdata.armsType == ArmsType.FlyRange || _target.Refdata.armsType == ArmsType.FlySiege) {
            if(__refdata.triggerType != UGCTrapType.Shoot && __refdata.triggerType != UGCTrapType.Laser && __refdata.triggerType != UGCTrapType.Multi) {
                Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(
                    _target.Actor, 
                    GameMessage.GetLang("BattleImmuneTips"), 
                    false);
                return;
            }
        }
        if(_target.Refdata.trapRes.Contains(__refdata.cardId)) {
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(
                _target.Actor,
                GameMessage.GetLang("BattleImmuneTips"), 
                false);
            return;
        }
        if(_target == null) {
            return;
        }
        if(_target.IsDead()) {
            return;
        }
        // The hit is packed into a pooled AttackInfo and queued on the target's attacked-deal
        // component. The hit position comes from that component's hitPos transform.
        UnderAttackDealwithBase underAttackBase = _target.Actor.GetComponent<UnderAttackDealwithBase>();
        AttackInfo attack_info = AttackInfo.Spawn();
        attack_info.casterActorInfo = actorInfoCache;
        attack_info.casterActor = actorCache;
        attack_info.hitCasterPosition = actorCache.Position;
        attack_info.hitCasterDirection = actorCache.Direction;
        attack_info.hitData = __hit_data;
        attack_info.hitPos = (underAttackBase as ActorAttackedDeal).hitPos.position;
        attack_info.hitDir = 0.0f;
        attack_info.skillInfo = __refSkill;
        attack_info.skillPhaseInfo = __refSkillPhase;
        underAttackBase.PushAttacked(attack_info);

        // Cards 102 and 105 play a one-shot sound at the trap for every target hit, so a volley on
        // three targets plays it three times.
        if (__refdata.cardId == 102) {
            FMODUnity.RuntimeManager.PlayOneShot("event:/ugc/ugc_trap_frozen", Position);
        }else if (__refdata.cardId == 105) {
            FMODUnity.RuntimeManager.PlayOneShot("event:/ugc/ugc_trap_twined", Position);
        }
    }

    /// <summary>
    /// Releases the same resources as OnDeadHandler. The null checks let it run after death without
    /// a second release.
    /// </summary>
    public override void Destroy() {
        base.Destroy();
        __range_actor.Clear();
        stationHero = null;
        belongFlag = null;
        if(m_BloodBar) {
            GameObject.DestroyObject(m_BloodBar.gameObject);
            m_BloodBar = null;
        }
        if(__event_instance != null) {
            __event_instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            __event_instance.release();
            __event_instance = null;
        }
    }
}

/// <summary>
/// Summon tower. ProcessUpdate returns at once while m_SummonActorID is 0. Otherwise it only
/// restarts the interval clock each time it elapses.
/// </summary>
public class NewUGCTrapBarrack : NewUGCTrap {
    int m_SummonActorID = 0;

    public NewUGCTrapBarrack(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null) : base(_baseBuildingInfo, _group, _parent) {
        if(m_SummonActorID == 0) {
            CatDebugger.LogError("(m_SummonActorID == 0) => 召唤塔配置的卡牌id有错.");
        }

        // The interval clock starts when the barrack is built, not when the battle starts.
        __began_time = Time.time;
    }

    protected override void ProcessUpdate() {
        base.ProcessUpdate();
        if(m_SummonActorID == 0) {
            return;
        }
        if(Time.time - __began_time > __interval) {
            __began_time = Time.time;
        }
    }

    protected override void OnHurtHandler(int _value) {
        base.OnHurtHandler(_value);
    }

    protected override void OnDeadHandler() {
        base.OnDeadHandler();
    }
}

/// <summary>
/// Barrier whose wall faces along the walkable path, using the tile that follows it in
/// walkableList.
/// </summary>
public class NewUGCTrapBarrier : NewUGCTrap {
    GameObject m_Wall;

    public NewUGCTrapBarrier(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null) : base(_baseBuildingInfo, _group, _parent) {
        m_Wall = ActorCache.transform.Find("Wall").gameObject;
        Vector2 curTile = __battle_manager.GetTileByVector3(Position);
        // IndexOf returns -1 when the tile is not on the path, which makes the next index 0, the
        // first tile in the list.
        int buildingIndex = __battle_manager.StageCache.mapInfo.walkableList.IndexOf(curTile);
        if(buildingIndex + 1 < __battle_manager.StageCache.mapInfo.walkableList.Count) {
            Vector2 nextTile = __battle_manager.StageCache.mapInfo.walkableList[buildingIndex + 1];
            // For example, from tile (2,5) to (3,5), dir is (1,0) and the default rotation stays.
            // To (2,6) it turns 90 degrees. The Y test runs last, so it wins if both parts are
            // nonzero.
            Vector2 dir = (nextTile - curTile);
            if(dir.x > 0) {
            } else if(dir.x < 0) {
                actorCache.transform.eulerAngles = new Vector3(0f, 180f, 0f);
            }
            if(dir.y > 0) {
                actorCache.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            } else if(dir.y < 0) {
                actorCache.transform.eulerAngles = new Vector3(0f, -90f, 0f);
            }
        }
        // Moves the blood bar 2 units along its local Z axis, on top of the 0.6 height set in the
        // base constructor.
        m_BloodBar.transform.localPosition += new Vector3(0f, 0f, 2f);
    }

    protected override void OnHurtHandler(int _value) {
        base.OnHurtHandler(_value);
    }

    /// <summary>
    /// Hides the wall on death so it no longer shows as standing.
    /// </summary>
    protected override void OnDeadHandler() {
        base.OnDeadHandler();
        if(m_Wall != null) {
            m_Wall.SetActive(false);
            m_Wall = null;
        }
    }
}

/// <summary>
/// Hits every target in range at once, then waits __interval before the next volley. __can_hit
/// starts true, so the first target to enter is hit on that frame.
/// </summary>
public class NewUGCTrapCondition : NewUGCTrap {
    bool __can_hit;

    public NewUGCTrapCondition(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null) : base(_baseBuildingInfo, _group, _parent) {
        __can_hit = true;
    }

    protected override void ProcessUpdate() {
        // Targets are recomputed every frame, even during the cooldown, so the volley uses the
        // current contents of the area.
        CalculateTargets();

        if(!__can_hit) {
            if(Time.time - __began_time > __interval) {
                __can_hit = true;
            }
            return;
        }

        if(__range_actor.Count == 0) {
            return;
        }
        for(int i = 0; i < __range_actor.Count; i++) {
            HitTarget(__range_actor[i]);

        }
        // With an interval of 2, the next volley can fire only after more than 2 seconds, and only
        // if something is then in range.
        __can_hit = false;
        __began_time = Time.time;
    }
}

/// <summary>
/// Hero temple. Drives the stationed hero's update itself and kills that hero when the temple dies.
/// </summary>
public class NewUGCTrapHeroTemple : NewUGCTrap {
    bool __has_create_hero_icon;

    public NewUGCTrapHeroTemple(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null) : base(_baseBuildingInfo, _group, _parent) {

    }

    protected override void ProcessUpdate() {
        base.ProcessUpdate();
        if(stationHero != null) {
            if(!__has_create_hero_icon) {
                // The creation message is sent once, on the first frame a stationed hero is
                // present, so the hero's icon is not duplicated.
                MsgSender.SendMsg(SendType.E_UGCActorCreated, new object[] { UGCActorType.UGCActorDefPlayer, stationHero.ActorData });
                __has_create_hero_icon = true;
            }
            stationHero.Update();
        }
    }

    protected override void OnHurtHandler(int _value) {
        base.OnHurtHandler(_value);
    }

    protected override void OnDeadHandler() {
        base.OnDeadHandler();
        if(stationHero != null) {
            // Damage of int.MaxValue is used to make sure the stationed hero dies with the temple.
            stationHero.Hurt(int.MaxValue);
        }
    }
}

/// <summary>
/// Two-phase attack. Phase 0 waits out the interval, then plays the attack animation and effect.
/// Phase 1 waits the HitData's delay, then hits up to effectCount targets in list order.
/// </summary>
public class NewUGCTrapInterval : NewUGCTrap {
    int __attack_phase;
    int __attack_count;

    public NewUGCTrapInterval(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null) : base(_baseBuildingInfo, _group, _parent) {
        __attack_phase = 0;
    }

    protected override void ProcessUpdate() {
        CalculateTargets();
        switch(__attack_phase) {
            case 0:
                // __began_time starts at 0, so the first wind-up begins as soon as Time.time
                // reaches __interval.
                if(Time.time - __began_time < __interval) {
                    return;
                }
                __attack_delay_time = __hit_data.EffectiveDelay;
                __attack_phase = 1;
                __attack_count = 0;
                if((actorCache.Animator != null)) {
                    actorCache.Animator.Play("Attack");
                }
                if(!string.IsNullOrEmpty(__refdata.attackEffectName)) {
                    Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, __refdata.attackEffectName);
                }
                break;
            case 1:
                __attack_delay_time -= Time.deltaTime;
                if(__attack_delay_time <= 0f) {
                    for(int i = 0; i < __range_actor.Count; i++) {
                        // With effectCount 2 and five targets in range, only the first two in list
                        // order are hit, which makes the card 2 sort decide who is struck.
                        if(__attack_count >= __refdata.effectCount) {
                            break;
                        }
                        HitTarget(__range_actor[i]);
                        __attack_count++;
                    }

                    if (__refdata.cardId == 104) {
                        FMODUnity.RuntimeManager.PlayOneShot("event:/ugc/ugc_trap_balde", Position);
                    }

                    // The clock restarts only after the hits land, so one full cycle lasts the
                    // interval plus the effective delay.
                    __began_time = Time.time;
                    __attack_phase = 0;
                }
                break;
        }
    }
}

/// <summary>
/// Laser turret. Locks onto a target until it leaves range, draws the beam to it, and deals damage
/// once per interval.
/// </summary>
public class NewUGCTrapShootLaser : NewUGCTrap {

    ActorInfo __shootTarget;

    LineRenderer[] lineRenders;
    Vector3 prevTargetPosition;

    EffectCtrl __effect_laser;
    EffectCtrl __effect_hit;
    bool m_Start;

    public NewUGCTrapShootLaser(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null) : base(_baseBuildingInfo, _group, _parent) {
        __shoot_point = actorCache.transform.FindChild("1000_ShotPoint_1");
        this.actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => {
            actorCache.Animator.Play("Hurt_2");
        });
        m_Start = false;
    }

    /// <summary>
    /// Passes straight through to the base, so laser turrets move like any other building.
    /// </summary>
    public override Vector3 Position {
        get {
            return base.Position;
        }
        set {
            base.Position = value;
        }
    }

    protected override void ProcessUpdate() {
        // Effects are loaded on the first processed frame, not in the constructor. lineRenders
        // stays null until then.
        if (!m_Start) {
            __effect_hit = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl("E_Race863@Guangxianta_Hit");
            __effect_laser = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(__refdata.attackEffectName);
            lineRenders = __effect_laser.GetComponentsInChildren<LineRenderer>(true);
            for (int i = 0; i < lineRenders.Length; ++i) {
                lineRenders[i].SetPosition(0, __shoot_point.position);
            }
            __effect_laser.transform.position = __shoot_point.position;
            m_Start = true;
        }

        if (lineRenders != null) {
            // The beam start is set again every frame so it follows the shoot point as the turret
            // animates.
            for (int i = 0; i < lineRenders.Length; ++i) {
                lineRenders[i].SetPosition(0, __shoot_point.position);
            }
        }

        base.ProcessUpdate();
        CalculateTargets();

        // The beam fires whenever a target is in range. Otherwise the effects are hidden and the
        // locked target is cleared.
        if(__range_actor.Count == 0) {
            this.DisableAttackEffect();
            return;
        }

        // The locked target is kept while it stays in range. The nearest target below only becomes
        // the shot target once the lock is empty.
        if(!__range_actor.Contains(__shootTarget)) {
            __shootTarget = null;
        }

        float min_sqrd = float.MaxValue;
        if(__range_actor.Count > 1) {
            float sqrd;
            for(int i = 0; i < __range_actor.Count; i++) {
                sqrd = Vector3.SqrMagnitude(__range_actor[i].Position - Position);
                if(sqrd < min_sqrd) {
                    min_sqrd = sqrd;
                    actorCache.TargetActor = __range_actor[i].Actor;
                }
            }
        } else {
            actorCache.TargetActor = __range_actor[0].Actor;
        }

        if(__shootTarget == null) {
            __shootTarget = actorCache.TargetActor.ActorData;
        }

        if(__effect_laser != null && !__effect_laser.gameObject.activeSelf) {
            __effect_laser.gameObject.SetActive(true);
        }
        if(__effect_hit != null && !__effect_hit.gameObject.activeSelf) {
            __effect_hit.gameObject.SetActive(true);
        }
        // Line ends and the hit effect are moved only when the target's hit point has changed
        // since the last frame.
        if (prevTargetPosition != __shootTarget.Actor.AttackedDeal.hitPos.position) {
            for (int i = 0; i < lineRenders.Length; ++i) {
                lineRenders[i].SetPosition(1, __shootTarget.Actor.AttackedDeal.hitPos.position);
            }
            __effect_hit.transform.position = __shootTarget.Actor.AttackedDeal.hitPos.position;
            prevTargetPosition = __shootTarget.Actor.AttackedDeal.hitPos.position;
        }
        // The beam is shown every frame, but damage is applied only once per interval.
        if(Time.time - __began_time < __interval) {
            return;
        }
        HitTarget(__shootTarget);
        __began_time = Time.time;
    }

    /// <summary>
    /// Returns both effects to the pool and removes the turret from the defending headquarters'
    /// turret lists.
    /// </summary>
    protected override void OnDeadHandler() {
        Singleton<LocalAssetMgr>.Instance.RecyleEffectCtrl(__effect_laser);
        Singleton<LocalAssetMgr>.Instance.RecyleEffectCtrl(__effect_hit);

        if(__battle_manager.defendHq.Turrents.Contains(this)) {
            __battle_manager.defendHq.Turrents.Remove(this);
        }
        if (__battle_manager.defendHq.AttackTurret.Contains(this))
        {
            __battle_manager.defendHq.AttackTurret.Remove(this);
        }
    }

    /// <summary>
    /// Also drops the lock, so the next active frame picks the nearest target again.
    /// </summary>
    public override void DisableAttackEffect() {
        if (__effect_laser != null && __effect_laser.gameObject.activeSelf) {
            __effect_laser.gameObject.SetActive(false);
        }
        if(__effect_hit != null && __effect_hit.gameObject.activeSelf) {
            __effect_hit.gameObject.SetActive(false);
        }
        __shootTarget = null;
    }
}

/// <summary>
/// Multi turret. Turns its rotation bone toward the nearest target and fires the actor's team skill
/// each interval, rather than calling HitTarget.
/// </summary>
public class NewUGCTrapShootMulti : NewUGCTrap {

    Transform __turrent_bone;

    public NewUGCTrapShootMulti(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null) : base(_baseBuildingInfo, _group, _parent) {
        __shoot_point = this.actorCache.MountPoint;
        __turrent_bone = (this.actorCache as Turret).rotationBone;
        this.actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => {
            actorCache.Animator.Play("Hurt_2");
        });
    }

    protected override void ProcessUpdate() {
        base.ProcessUpdate();
        CalculateTargets();

        if(__range_actor.Count == 0) {
            return;
        }

        float min_sqrd = float.MaxValue;
        if(__range_actor.Count > 1) {
            float sqrd;
            for(int i = 0; i < __range_actor.Count; i++) {
                sqrd = Vector3.SqrMagnitude(__range_actor[i].Position - Position);
                if(sqrd < min_sqrd) {
                    min_sqrd = sqrd;
                    this.actorCache.TargetActor = __range_actor[i].Actor;
                }
            }
        } else {
            this.actorCache.TargetActor = __range_actor[0].Actor;
        }

        if(__turrent_bone != null) {
            // Y is zeroed after normalizing, so the bone only turns around the vertical axis.
            Vector3 pos = (this.actorCache.TargetActor.Position - this.actorCache.Position).normalized;
            pos.y = 0;
            __turrent_bone.forward = pos;
        }

        if(Time.time - __began_time < __interval) {
            return;
        }
        this.actorCache.DoTeamSkill();
        __began_time = Time.time;
    }

    /// <summary>
    /// Unlike the laser turret, runs the base death handling first, then leaves the defending
    /// headquarters' turret lists.
    /// </summary>
    protected override void OnDeadHandler() {
        base.OnDeadHandler();
        if(__battle_manager.defendHq.Turrents.Contains(this)) {
            __battle_manager.defendHq.Turrents.Remove(this);
        }
        if (__battle_manager.defendHq.AttackTurret.Contains(this))
        {
            __battle_manager.defendHq.AttackTurret.Remove(this);
        }
    }
}
