/*
 * Base for a dungeon trap that exists as an actor. The constructor creates the trap's ActorInfo
 * and actor, places it, and loads its attack from the actor's TeamSkillId, using the first hit
 * data and its skill phase. Update forwards to the subclass's ProcessUpdate only while the trap
 * actor exists and is alive. Subclasses call CalculateTargets to fill __range_actor with living
 * opposing actors inside a circle or a polygon, then call HitTarget to push an attack onto each of
 * them. The trap actor's death is routed to the virtual OnDeadHandler.
 */
using UnityEngine;
using System.Collections.Generic;

//地城陷阱基类
public class DungeonTrapBase {
    #region 数据
    //Actor缓存
    protected Actor actorCache;
    //ActorInfo缓存
    protected ActorInfo actorInfoCache;

    #region 状态切换
    protected int __attack_phase;
    #endregion

    #region 计算用变量
    protected float __attack_delay_time;
    #endregion

    public UGCTrapType trapType;
    protected RefUGCTrap __refdata;
    protected HitEvent __hit_event;                                             //命中事件列表
    protected HitData __hit_data;                                               //命中事件
    protected RefSkill __refSkill;                                              //技能信息
    protected RefSkillPhase __refSkillPhase;                                    //技能阶段信息
    /// <summary>
    /// Copied from the hit data's maxHitCount; HitTarget compares it against that limit.
    /// </summary>
    protected float __max_hit_count;
    protected float __interval;
    protected float __began_time;
    /// <summary>
    /// Outline of a rect hit area on the ground plane, in world X/Z coordinates. It is built only
    /// when the hit data has more than two sweep points.
    /// </summary>
    protected PF.Polygon __polygon;
    protected List<Actor> __range_actor = new List<Actor>();                    //范围内Actor列表
    protected GameObject __attack_effect;
    protected Transform __shoot_point;
    protected DungeonStage __stage;
    protected BaseBattleManager __battle_manager;
    protected float __delay_time;
    #endregion

    #region 构造、析构
    /// <summary>
    /// 构造陷阱基类对象
    /// </summary>
    /// <param name="_trap_refdata"></param>陷阱表数据
    /// <param name="_pos"></param>位置
    /// <param name="_dir"></param>朝向
    /// <param name="_fightType"></param>战斗类型
    public DungeonTrapBase(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir, EFighterType _fightType, Vector3 _scale = default(Vector3)) {
        // The stage and battle manager are taken from whichever stage DungeonMgr reports as
        // current at construction time.
        __refdata = _trap_refdata;
        trapType = __refdata.triggerType;
        __stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        __battle_manager = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;

        // The trap gets a fresh instance id from the stage. Its group id equals its fighter type,
        // and CalculateTargets uses that group to look up opponents.
        actorInfoCache = ActorInfo.CreateActor(__stage.GenerateActorInstId(), __refdata.actorID, true, false, 1f, null, ActorMatType.InGame);
        actorInfoCache.FighterType = _fightType;
        actorInfoCache.GroupID = (int)_fightType;
        // Death runs OnDeadHandler through OnDead. Every hurt event calls RandomShake on the actor
        // cast as a Turret.
        actorInfoCache.ActionCallBack_OnDead.Add(() => { OnDead(); });
        actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => {
            (actorCache as Turret).RandomShake();
        });
        actorInfoCache.InitBattleProperties();
        actorCache = actorInfoCache.Actor;
        // AI is turned off so the actor does only what the subclass drives.
        actorCache.EnableAIControl(false);
        actorCache.Position = _pos;
        actorCache.transform.eulerAngles = _dir;
        // A zero scale, which is the default argument, keeps the actor's existing scale; any
        // non-zero component applies the given scale.
        if(_scale.x != 0 || _scale.y != 0 || _scale.z != 0) {
            actorCache.transform.localScale = _scale;
        }
        actorCache.RefreshGroundHeight();

        //构造战斗信息
        if (0 == actorInfoCache.Refdata.TeamSkillId) {
            CatDebugger.LogError(string.Format("陷阱{0}的TeamSkill上技能数据没有配置！", actorCache.name));
            return;
        }
        // Each check around here logs and returns. A misconfigured trap therefore still exists as
        // an actor, but the skill fields assigned after the failed check stay unset.
        __refSkill = RefSkill.GetRefData(actorInfoCache.Refdata.TeamSkillId);
        __hit_event = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(actorInfoCache.Refdata.TeamSkillId);
        if (null == __hit_event) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitEvent！", actorCache.name, __refSkill.Id));
            return;
        }
        if (0 == __hit_event.HitDataList.Count) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitData！", actorCache.name, __refSkill.Id));
            return;
        }
        __hit_data = __hit_event.HitDataList[0];
        if (0 == __hit_data.SkillPhaseId) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置SkillPhase数据！", actorCache.name, __refSkill.Id));
            return;
        }
        if (0 == __hit_data.SweepPos.Count) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置扫描点！", actorCache.name, __refSkill.Id));
            return;
        }
        // A rect area needs at least three sweep points to form a polygon.
        if (CheckCollideType.Rect == __hit_data.HitTestType && 3 > __hit_data.SweepPos.Count) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}范围检测类型为RECT，但是配置的点少于3个", actorCache.name, __refSkill.Id));
            return;
        }

        //构造范围信息
        if (2 < __hit_data.SweepPos.Count) {
            List<PF.Vector> pos_list = new List<PF.Vector>();
            for (int i = 0; i < __hit_data.SweepPos.Count; ++i) {
                Vector3 _pos_info = actorCache.transform.TransformPoint(__hit_data.SweepPos[i]);
                pos_list.Add(new PF.Vector(_pos_info.x, _pos_info.z));
            }
            __polygon = new PF.Polygon(pos_list);
        }

        __refSkillPhase = RefSkillPhase.GetRefData(__hit_data.SkillPhaseId);
        __max_hit_count = __hit_data.maxHitCount;
        // The table interval is multiplied by 0.001, so 1500 becomes 1.5.
        __interval = __refdata.intervalTime * 0.001f;
    }
    #endregion

    #region 外部属性

    public ActorInfo TrapActorInfo {
        get {
            return actorInfoCache;
        }
    }
    #endregion

    #region 外部方法
    /// <summary>
    /// Skips all processing when the trap has no actor info or is dead.
    /// </summary>
    public void Update() {
        if (null == actorInfoCache || actorInfoCache.IsDead()) {
            return;
        }
        ProcessUpdate();
    }
    #endregion

    #region 中部方法
    /// <summary>
    /// 创建后的Update方法
    /// </summary>
    protected virtual void ProcessUpdate() {

    } 
    /// <summary>
    /// 计算这个陷阱攻击范围内的目标
    /// </summary>
    protected void CalculateTargets()
    {
        // __range_actor is rebuilt from scratch on every call.
        __range_actor.Clear();
        List<ActorInfo> _others = __battle_manager.GetOtherGroupActorList(actorInfoCache.GroupID);

        // Skill distance is multiplied by 0.0001 and then squared, so it can be compared with
        // squared distances without a square root. Example: Distance_f 25000 gives a radius of 2.5
        // and a compared value of 6.25.
        float _max_radio = __refSkill.Distance_f * 0.0001f;
        _max_radio *= _max_radio;

        // Radius checks use the full 3D offset, so height difference counts toward the distance.
        if (CheckCollideType.Radius == __hit_data.HitTestType) {          //圆形范围
            for (int i = 0; i < _others.Count; ++i) {
                if (null == _others[i] || _others[i].IsDead()) {
                    continue;
                }

                Vector3 _temp_pos = _others[i].Position - actorCache.Position;
                float _radio = _temp_pos.sqrMagnitude;

                if (_radio <= _max_radio) {
                    __range_actor.Add(_others[i].Actor);
                }
            }
        } else if (CheckCollideType.Rect == __hit_data.HitTestType) {     //矩形范围
            Actor temp_actor;
            for (int i = 0; i < _others.Count; ++i) {
                temp_actor = _others[i].Actor;
                //在飞的敌人是不会触发地刺等陷阱的
                if (temp_actor.ActorData.Refdata.ifFly)
                {
                    // Shoot traps still consider flying enemies.
                    if (__refdata.triggerType != UGCTrapType.Shoot) { 
                    continue;
                    }
                }
                if (null != temp_actor && null != temp_actor.ActorData && !temp_actor.ActorData.IsDead()) {
                    // Only the actor's X/Z position is tested against the polygon.
                    if (__polygon.IncludePoint(new PF.Vector(temp_actor.Position.x, temp_actor.Position.z))) {
                        __range_actor.Add(temp_actor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds an AttackInfo from the trap's skill, hit data, position and direction, then pushes it
    /// to one target. Targets without actor data or already dead are ignored.
    /// </summary>
    protected void HitTarget(Actor _target)
    {
        if (null == _target.ActorData) {
            return;
        }
        if (_target.ActorData.IsDead()) {
            return;
        }

        // A maxHitCount of zero or less means no limit.
        if (0 < __hit_data.maxHitCount && __max_hit_count > __hit_data.maxHitCount) {
            return;
        }
        UnderAttackDealwithBase _target_deal_base = _target.GetComponent<UnderAttackDealwithBase>();
        AttackInfo _attack_info = AttackInfo.Spawn();
        _attack_info.casterActorInfo = actorInfoCache;
        _attack_info.casterActor = actorCache;
        _attack_info.hitCasterPosition = actorCache.Position;
        _attack_info.hitCasterDirection = actorCache.Direction;
        _attack_info.hitData = __hit_data;
        // The target's hit handler is cast to ActorAttackedDeal to read hitPos, which becomes the
        // hit position.
        _attack_info.hitPos = ((ActorAttackedDeal)_target_deal_base).hitPos.position;
        _attack_info.hitDir = 0;
        _attack_info.skillInfo = __refSkill;
        _attack_info.skillPhaseInfo = __refSkillPhase;

        _target_deal_base.PushAttacked(_attack_info);
        // Hits on the main hero also send HeroHurtByTrap.
        if (Singleton<PlayerMgr>.Instance.GetMainHero().InstId == _target.InstId) {
            MsgSender.SendMsg(SendType.HeroHurtByTrap);
        }
    }

    #endregion

    #region 回调处理

    /// <summary>
    /// Adapter for the death callback list. It hands off to OnDeadHandler and always returns true.
    /// </summary>
    bool OnDead() {
        OnDeadHandler();
        return true;
    }

    /// <summary>
    /// Subclasses override this to react to the trap's death; the base does nothing.
    /// </summary>
    protected virtual void OnDeadHandler() {

    }
    #endregion
}
