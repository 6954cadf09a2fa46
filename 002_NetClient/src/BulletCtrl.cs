/*
 * Drives one projectile from launch to removal. Initialize must run before the object is enabled;
 * OnEnable then runs Start to derive speeds and lifetime, and each Update moves the bullet, tests
 * for hits and checks expiry, in that order. Hits come from a sphere query in ProcessHit or from
 * trigger callbacks, and each passes through CountHit so maxHitCount can end the flight. Depending
 * on the gameplay type, a hit is either applied locally through the target's
 * UnderAttackDealwithBase or reported, as target ids, hit indexes and positions, to the caster's
 * OnBulletHit callback. Once the destroy flag is set, LateUpdate creates summons and traps and
 * stops the effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetClient;

public class BulletCtrl : MonoBehaviour
{
    #region 属性
    //子弹发射者
    protected Actor __caster;
    /// <summary>
    /// Caster's target captured in Initialize; used for turret aim and for homing while it lives.
    /// </summary>
    private Actor __shoot_target;

    //对应的技能ID
    protected int __Skill_Id;
    //对应的技能实例ID
    protected uint __skillInstId;
    //碰撞时的数据
    protected HitData __Hit_Data;
    //飞行状态开始时间
    protected float __Start_Time;
    //命中间隔时间
    protected float __Inteval_Time;
    //飞行速度
    private float __Z_Axis_Speed;
    /// <summary>
    /// Vertical speed for non-turret curve throws, also used as the per-frame ground threshold;
    /// Start sets it to 10 times the flight duration and curve flight lowers it by 10 per second.
    /// </summary>
    private float __Y_Axis_Speed;
    //是否需要销毁
    private bool __Is_Need_Destory = false;
    //是否开始了活动
    private bool __Is_Started = false;
    //是否已经初始化
    private bool __Is_Initialized = false;
    //命中次数
    private int __Hit_Count = 0;

    /// <summary>
    /// Private and never changed in this class, so CountHit always applies the maxHitCount limit.
    /// </summary>
    private bool __Is_Hit_Check = true;
    
    //是否播放了地面特效
    private bool __Is_PlayGroundEffect = false;
    //地面子弹是否命中了，可以防止地面子弹多次命中
    private bool __Is_Ground_Hited = false;

    //发射方向
    public Vector3 __ShootDirection = Vector3.zero;

    //飞行状态持续时间
    private float __real_duration = 0;

    //发射id
    protected byte __emitId;
    //保存命中事件对象
    protected HitEvent __hit_event;

    //--直线子弹参数
    private Vector3 __start_position;   //初始位置
    private Vector3 __speed;            //根据曲线子弹初始目标位置计算的目标速度
    private Vector3 __gravity;          //重力参数
    private float __calu_move_time;     //使子弹落地需要的时间
    private float __move_duration;      //子弹移动时间
    private float __start_time;         //子弹装弹时间
    private Vector3 __move_position;    //移动的终点位置

    //--是否忽略风墙
    protected bool IsIgnoreWindWall;
    //记录获取的碰撞体信息为效率提升
    private SphereCollider __sphereCollider;

    //被命中的目标列表
    protected List<ActorInfo> m_AllActor = new List<ActorInfo>();

    /// <summary>
    /// Ground height, refreshed from the main hero's GroundHeight whenever a hero exists; otherwise
    /// it keeps its last value, 0 before any refresh.
    /// </summary>
    private float groundY;
    #endregion

    #region 公开接口
    //以连发，穿透等特殊属性命中的目标记录
    protected List<FSBulletHitTarget> __curHitTargetInfoList = new List<FSBulletHitTarget>();
    /// <summary>
    /// One hit record per target for the whole flight, keyed by InstId cast to ushort; LateUpdate
    /// clears it once the bullet must be destroyed.
    /// </summary>
    protected Dictionary<ushort, FSBulletHitTarget> __curBulletHitTargetInfoDic = new Dictionary<ushort, FSBulletHitTarget>();

    //命中对象字典
    protected Dictionary<int, Actor> __HitActorDict = new Dictionary<int, Actor>();
    #endregion

    #region 方法
    /// <summary>
    /// 初始化子弹发射者,发射目标
    /// 技能ID,子弹碰撞数据
    /// </summary>
    public virtual void Initialize(Actor _shooter, int _skill_id, HitData _hit_data, byte _emitId, uint _skillInstId, HitEvent _hitEvent)
    {
        // Cleared here and not in OnDisable, so a pooled bullet forgets earlier targets only when
        // it is initialized again.
        __HitActorDict.Clear();

        //发射者，发射目标
        __caster = _shooter;
        __ShootDirection = transform.forward;
        // Only turret casters with a target get the ballistic path; __speed and __gravity are set
        // nowhere else.
        if (__caster.TargetActor != null)
        {
            __shoot_target = __caster.TargetActor;

            if(__caster is Turret)
            {
            
                __start_position = transform.position;
                __move_position = __start_position;
                __ShootDirection = transform.forward;
                float dis = Vector3.Distance(__shoot_target.Position, transform.position);
                // Flight time t is distance over speed; the landing point lies that distance along
                // the bullet's forward, at height 0.
                __calu_move_time = dis / _hit_data.Speed;
                Vector3 to_pos = __start_position + __ShootDirection * dis;
                to_pos.y = 0;
                // Vertical speed is the drop over t plus 5t, which cancels the -5t² fall from the
                // gravity ProcessUpdate integrates, so the bullet reaches height 0 at time t.
                // Example: start height 2, distance 10, speed 5 give t 2 and vertical speed 9; 2 +
                // 9·2 − 5·2² = 0.
                __speed = new Vector3((to_pos.x - __start_position.x) / __calu_move_time, (to_pos.y - __start_position.y) / __calu_move_time - (-5f * __calu_move_time), (to_pos.z - __start_position.z) / __calu_move_time);
                __gravity = Vector3.zero;
                __start_time = Time.time;
            }
        }

        //对应的技能ID
        __Skill_Id = _skill_id;
        //碰撞时的数据
        __Hit_Data = _hit_data;

        //已经初始化
        __Is_Initialized = true;
        //子弹实例id
        __skillInstId = _skillInstId;
        __emitId = _emitId;
        //命中次数
        __Hit_Count = 0;

        //地面爆炸是否已经命中
        __Is_Ground_Hited = false;
        //是否需要销毁
        __Is_Need_Destory = false;
        //是否播放了地面爆炸
        __Is_PlayGroundEffect = false;
        //命中事件
        __hit_event = _hitEvent;

        //设置模型尺寸
        Singleton<SFXPlay>.Instance.ScaleEffect(GetComponent<EffectCtrl>(), __caster.ActorData.Refdata.ActorScale, 1f);

        //设置是否无视风墙
        IsIgnoreWindWall = _hitEvent.IsIgnoreWindWall;

        //获得碰撞体
        if (collider != null)
        {
            // Null when the collider is not a SphereCollider; ProcessHit then falls back to
            // HitData.SphereRadius.
            __sphereCollider = collider as SphereCollider;
        }
    }

    public bool GetIsIgnoreWindWall()
    {
        return IsIgnoreWindWall;
    }

    public Actor GetShooter()
    {
        return __caster;
    }


    /// <summary>
    /// Derives speeds and lifetime from the hit data. OnDisable clears __Is_Started so that
    /// OnEnable can run this again for a reused bullet, since Unity calls Start only once per
    /// component.
    /// </summary>
    protected virtual void Start()
    {
        __Z_Axis_Speed = __Hit_Data.Speed;

        // Example: Distance 12 at Speed 6 gives a 2-second flight and a starting vertical speed of
        // 20.
        __real_duration = __Hit_Data.Distance / __Z_Axis_Speed;
        __Y_Axis_Speed = 10 * __real_duration;

        __Start_Time = Time.time;

        if (collider != null)
        {
            // Ground-detonating bullets keep a solid collider and OnTriggerEnter ignores them; all
            // others are triggers.
            collider.isTrigger = !__Hit_Data.hitWhenCollideGround;
        }
        __Is_Started = true;
    }

    void OnEnable()
    {
        // These checks only log; a bullet enabled before Initialize stays unstarted, and Update
        // does nothing until Initialize runs.
        if (!__Is_Initialized)
        {
            CatDebugger.LogError("子弹没有执行初始化Initialize方法");
            return;
        }

        if (__caster == null)
        {
            CatDebugger.LogError("子弹没有发射者");
            return;
        }

        if (!__Is_Started)
        {
            Start();
        }
    }

    /// <summary>
    /// Clears the caster and hit data and disables the component, so a pooled bullet must go
    /// through Initialize again before it moves; __HitActorDict is left until then.
    /// </summary>
    protected virtual void OnDisable()
    {
        __Hit_Data = null;
        __Is_Started = false;
        __caster = null;
        __Is_Initialized = false;
        this.enabled = false;
        m_AllActor.Clear();
    }

    private void OnDestroy()
    {
        __Hit_Data = null;
        __Is_Started = false;
        __caster = null;
        __Is_Initialized = false;
        this.enabled = false;
        m_AllActor.Clear();
    }

    /// <summary>
    /// Hits are tested at the position just moved to, and expiry is checked after hits, so a bullet
    /// can still hit on its last frame.
    /// </summary>
    void Update()
    {
        if (!__Is_Initialized)
        {
            return;
        }

        ProcessUpdate();

        ProcessHit();

        ProcessDisable();
    }

    protected virtual void ProcessUpdate()
    {
        Quaternion _quat = Quaternion.identity;

        if (__Hit_Data.IsCurveThrow)
        {
            //直线子弹
            if (__caster is Turret)
            {
                // The gravity velocity grows with elapsed time, so summing it frame by frame
                // approximates the -5t² fall that Initialize planned for.
                __move_duration = Time.time - __start_time;
                __gravity.y = -10f * __move_duration;
                __move_position += __speed * Time.deltaTime;
                __move_position += __gravity * Time.deltaTime;
                // LookAt runs before the transform moves, so the bullet faces its new point, along
                // its motion.
                transform.LookAt(__move_position);
                transform.position = __move_position;
            }
            else
            {
                // Horizontal motion uses __Z_Axis_Speed and vertical motion uses __Y_Axis_Speed,
                // each scaled by the matching part of __ShootDirection, so a level shot never
                // gains height.
                Vector3 _vector = transform.position + new Vector3(__ShootDirection.x * __Z_Axis_Speed * Time.deltaTime, __ShootDirection.y * __Y_Axis_Speed * Time.deltaTime, __ShootDirection.z * __Z_Axis_Speed * Time.deltaTime);
                // Falls by 10 per second; starting from the value Start set, it reaches zero after
                // the flight duration.
                __Y_Axis_Speed -= 10 * Time.deltaTime;

                transform.LookAt(_vector);
                transform.position = _vector;
            }
        }
        else
        {


            //追踪目标
            if (__Hit_Data.FollowActor && __shoot_target != null && __shoot_target.ActorData != null && !__shoot_target.ActorData.IsDead())
            {
                // Turns forward toward the target's mid-height each frame; a dead target or one
                // without data is not followed, and the bullet keeps its heading.
                _quat *= Quaternion.FromToRotation(transform.forward, __shoot_target.Position + new Vector3(0f, __shoot_target.GetHeight() * 0.5f, 0f) - transform.position);
                transform.rotation = _quat * transform.rotation;
            }


            // Straight bullets always move along their current forward, including after a homing
            // turn.
            transform.position += transform.forward * __Z_Axis_Speed * Time.deltaTime;

        }

        if (__Hit_Data.collideWithGround)
        {
            Player _hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (_hero != null)
            {
                groundY = _hero.GroundHeight;
            }

            Vector3 _position = transform.position;

            // Near the ground means closer than one frame of vertical movement at the current
            // __Y_Axis_Speed; the blast effect plays at most once per flight.
            if (_position.y - groundY < __Y_Axis_Speed * Time.deltaTime)
            {
                //播放地面效果
                if (string.IsNullOrEmpty(__Hit_Data.blastEffectName) == false && __Is_PlayGroundEffect == false)
                {
                    Vector3 _v = transform.position;
                    Vector3 _bubble_pos = new Vector3(_v.x, groundY, transform.position.z);

                    Singleton<SFXPlay>.Instance.PlayInPos(_bubble_pos, __Hit_Data.blastEffectName, 1f);

                    if (string.IsNullOrEmpty(__Hit_Data.EffectShakeName) == false)
                    {
                        // Camera shake is only for bosses or the main hero's own bullets.
                        if (__caster.ActorType == EActorType.Boss || __caster.Equals(Singleton<PlayerMgr>.Instance.GetMainHero()))
                        {
                            SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(__Hit_Data.EffectShakeName);
                        }
                    }

                    __Is_PlayGroundEffect = true;
                }
            }
        }
    }

    protected virtual void ProcessHit()
    {
        // A maxHitCount of 0 means unlimited hits, matching CountHit.
        if (__Hit_Data.maxHitCount != 0 && __Hit_Count >= __Hit_Data.maxHitCount)
        {
            return;
        }

        // 默认碰撞范围
        float _radius = __Hit_Data.SphereRadius;

        //获取子弹苦冲范围
        if (__sphereCollider != null)
        {
            // A sphere collider on the bullet overrides the configured radius.
            _radius = __sphereCollider.radius;
        }

        Vector3 _scale = __caster.transform.localScale;
        float i_Scale = _scale.x;

        //获取技能释放范围前端宽度配置
        if(!RefSkillRangeScale.TryGetScale(__caster.ActorData.Refdata.Id,__Skill_Id, out i_Scale))
        {
            Vector3 _localscale = __caster.transform.localScale;
            i_Scale = _localscale.x;
        }

        //考虑释放者的缩放对技能范围的影响
        Collider[] _colliders = Physics.OverlapSphere(transform.position, _radius * i_Scale);

        //不播放爆炸效果
        if (__Hit_Data.hitWhenCollideGround == true && __Is_Ground_Hited == false)
        {
            //更新高度
            Player _hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (_hero != null)
            {
                groundY = _hero.GroundHeight;
            }

            Vector3 _position = gameObject.transform.position;

            // Ground bullets resolve their hits once, on the first frame they come within one
            // vertical step of the ground. Before that, a frame tests nothing; after it, the
            // MultiHit and single-hit rules of the else branch apply.
            if (_position.y - groundY < __Y_Axis_Speed * Time.deltaTime)
            {
                //设置子弹已经无效
                __Is_Ground_Hited = true;

                _colliders = Physics.OverlapSphere(transform.position, _radius * i_Scale);

                // Standalone play applies hits locally to every other living, affectable actor in
                // the sphere; each one counts toward maxHitCount.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    for (int _col_idx = _colliders.Length - 1; _col_idx >= 0; --_col_idx)
                    {
                        Actor _target = _colliders[_col_idx].GetComponent<Actor>();

                        if (__caster != null && _target != null && __caster.InstId != _target.InstId && __caster.ActorData != null && _target.ActorData !=null )
                        {
                            //Actor死亡而且非组合技范围内的不受技能影响
                            if (TeamSkillManager.Instance.IsTeamSkillCasting || !_target.ActorData.IsDead())
                            {
                                if (__caster.ActorData.CheckCanEffectTarget(_target.ActorData, __Hit_Data.effectTargetType))
                                {
                                    CountHit();
                                    OnHit(_colliders[_col_idx], _target);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Other gameplay types collect every Actor in the sphere. Invincible ones are
                    // recorded in the dictionary but left out of the report.
                    __curHitTargetInfoList.Clear();

                    for (int _col_idx = 0; _col_idx < _colliders.Length; _col_idx++)
                    {
                        Actor _target = _colliders[_col_idx].GetComponent<Actor>();

                        if (_target == null)
                        {
                            continue;
                        }

                        ushort _targetInstId = (ushort)_target.InstId;
                        Vector3 _curHitTargetPos = _target.Position;

                        FSBulletHitTarget _curHitTargetInfo;
                        // An existing record has its _hit_idx raised; a new record starts at 0
                        // with the target's x and z at its first hit.
                        if (__curBulletHitTargetInfoDic.TryGetValue(_targetInstId, out _curHitTargetInfo))
                        {
                            _curHitTargetInfo._hit_idx++;
                        }
                        else
                        {
                            _curHitTargetInfo = new FSBulletHitTarget();
                            _curHitTargetInfo._hero_inst_id = (ushort)_target.InstId;
                            _curHitTargetInfo._hit_idx = 0;
                            _curHitTargetInfo._x = _curHitTargetPos.x;
                            _curHitTargetInfo._z = _curHitTargetPos.z;
                            __curBulletHitTargetInfoDic.Add(_targetInstId, _curHitTargetInfo);
                        }

                        if (!_target.IsInvincible())
                        {
                            __curHitTargetInfoList.Add(_curHitTargetInfo);
                        }
                    }

                    if (__caster.OnBulletHit != null)
                    {
                        // Tag is parsed as a byte, lowered by one and sent in both byte slots.
                        // Example: Tag "3" is sent as 2.
                        __caster.OnBulletHit((uint)__Skill_Id, __skillInstId, (byte)(byte.Parse(__Hit_Data.Tag) - 1), (byte)(byte.Parse(__Hit_Data.Tag) - 1),
                            __emitId, this.transform.position.x, this.transform.position.z, __curHitTargetInfoList);
                    }

                }
            }
        }
        else
        {
            // MultiHit bullets deal damage at most once per AtkInterval, and only to targets
            // already in __HitActorDict, which OnHit fills and OnTriggerExit empties, so repeated
            // damage lasts only while a target stays inside.
            if (__Hit_Data.MultiHit)
            {
                //每个一段间隔时间造成一次伤害，可以单个目标多次伤害
                if (Time.time - __Inteval_Time > __Hit_Data.AtkInterval)
                {
                    __Inteval_Time = Time.time;
                    for (int _col_idx = _colliders.Length - 1; _col_idx >= 0; _col_idx--)
                    {
                        Actor _target = _colliders[_col_idx].GetComponent<Actor>();

                        if (_target == null)
                        {
                            continue;
                        }

                        //Actor死亡而且非组合技范围内的不受技能影响
                        if (_target.ActorData == null || (_target.ActorData.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting))
                        {
                            continue;
                        }

                        if (!__HitActorDict.ContainsKey(_target.InstId))
                        {
                            continue;
                        }

                        CountHit();
                        OnHit(_colliders[_col_idx], _target);
                    }
                }
            }
            else
            {
                //一个子弹命中一个单位
                for (int _col_idx = _colliders.Length - 1; _col_idx >= 0; _col_idx--)
                {
                    Actor _target = _colliders[_col_idx].GetComponent<Actor>();
                    if (_target == null)
                    {
                        continue;
                    }

                    //Actor死亡而且非组合技范围内的不受技能影响
                    if (_target.ActorData.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting)
                    {
                        continue;
                    }

                    if (__HitActorDict.ContainsKey(_target.InstId))
                    {
                        continue;
                    }

                    if (!__caster.ActorData.CheckCanEffectTarget(_target.ActorData, __Hit_Data.effectTargetType))
                    {
                        continue;
                    }

                    CountHit();
                    OnHit(_colliders[_col_idx], _target);
                    // Only the first eligible target, walking the overlap results from the end, is
                    // hit this frame.
                    break;
                }
            }
        }
    }

    protected virtual void ProcessDisable()
    {
        // Lifetime is HitData.Duration counted from Start, whatever distance has been travelled.
        if (Time.time - __Start_Time > __Hit_Data.Duration)
        {
            __Is_Need_Destory = true;
        }
    }

    /// <summary>
    /// End-of-flight work runs after all Updates of the frame; __Is_Need_Destory is not reset here.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (__Is_Need_Destory)
        {
            __curBulletHitTargetInfoDic.Clear();
            //召唤傀儡
            if (__Hit_Data.isSummon)
            {
                // Summons are created only in online play.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    //in game summon engine target monster
                    for (int i = 0; i < __Hit_Data.SummonPoses.Count; i++)
                    {
                        // Summon offsets are given in the bullet's local space.
                        Vector3 pos = gameObject.transform.TransformPoint(__Hit_Data.SummonPoses[i]);

                        #region 检查推送Poses是否有效，如果无效，则回到怪物之前的有效位置
                        // A point outside every polygon is shifted in world -z on up to 10 passes.
                        // Pass j moves it by j tenths of the bullet-to-caster distance, stopping
                        // at the first valid point; if none is found, the last shifted point is
                        // used.
                        if (PF.MovingObject.GetPointInPolygonIndex(pos) == -1)
                        {
                            float z = Vector3.Distance(transform.position, __caster.Position);
                            float tmp_z = z / 10;
                            for (int j = 0; j < 10; j++)
                            {
                                pos = new Vector3(pos.x, pos.y, pos.z - j * tmp_z);
                                if (PF.MovingObject.GetPointInPolygonIndex(pos) != -1)
                                {
                                    break;
                                }
                            }
                        }
                        #endregion

                        ActorSummonInfo _summon = __caster.ActorData.SummonMgr.CreateSummonInfo(__Hit_Data.SummonId, pos, __Hit_Data.SummonCoefficient, false);
                        // SummonLifeTime is divided by 1000. Example: 5000 gives a duration of 5.
                        _summon.duration = __Hit_Data.SummonLifeTime / 1e3f;
                        __caster.ActorData.SummonMgr.AddSummonInfo(_summon);
                    }
                }
            }

            //触发陷阱
            if (!string.IsNullOrEmpty(__Hit_Data.triggerTrapIds))
            {
                var pos = transform.position;
                float rot = transform.rotation.eulerAngles.y;

                // Online, the caster's OnCreateBulletGroundTrap callback receives the position and
                // yaw, and the delegate creates the traps from the x, z and rotation passed to it.
                // Otherwise traps are created at once at the bullet's position.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    if (__caster != null && __caster.OnCreateBulletGroundTrap != null)
                    {
                        __caster.OnCreateBulletGroundTrap(__skillInstId, __emitId, pos.x, pos.z, rot,
                            delegate (float _x, float _z, float _rot)
                            {
                                Singleton<TrapFactory>.Instance.CreateTraps(transform, _x, _z, _rot, __caster, __hit_event,
                                    __Hit_Data.triggerTrapIds, null, true, __emitId);

                            }
                            );
                    }
                }
                else
                {
                    Singleton<TrapFactory>.Instance.CreateTraps(transform, pos.x, pos.z, rot, __caster, __hit_event,
                        __Hit_Data.triggerTrapIds, null, true, __emitId);
                }
            }

            Singleton<SFXPlay>.Instance.StopSfx(GetComponent<EffectCtrl>());
        }
    }

    /// <summary>
    /// Example: maxHitCount 3 sets the destroy flag on the third hit, after which ProcessHit
    /// returns early; 0 never ends the flight by count.
    /// </summary>
    protected void CountHit()
    {
        ++__Hit_Count;

        if (__Is_Hit_Check)
        {
            if (__Hit_Data.maxHitCount != 0 && __Hit_Count >= __Hit_Data.maxHitCount)
            {
                __Is_Need_Destory = true;
            }
        }
    }

    /// <summary>
    /// 命中对象时调用
    /// </summary>
    /// <param name="_target"></param>
    protected virtual void OnHit(Collider _target_collider, Actor _target)
    {
        // Without MultiHit, a target already recorded is never hit twice.
        if (!__Hit_Data.MultiHit)
        {
            if (_target != null && __HitActorDict.ContainsKey(_target.InstId))
            {
                return;
            }
        }

        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            UnderAttackDealwithBase _uaDdeal = _target.GetComponent<UnderAttackDealwithBase>();

            if (_uaDdeal != null)
            {
                AttackInfo _attackInfo = AttackInfo.Spawn();

                _attackInfo.casterActorInfo = __caster.ActorData;

                _attackInfo.casterActor = __caster;
                _attackInfo.hitCasterPosition = __caster.Position;
                _attackInfo.hitCasterDirection = __caster.Direction;
                _attackInfo.hitData = __Hit_Data;

                /*命中特效标签*/
                Vector3 _pos = _target_collider.ClosestPointOnBounds(transform.position);
                // Breakables use the point on the collider nearest the bullet; actors use their
                // handler's hitPos transform.
                if (_uaDdeal is BreakableAttackedDeal)
                {
                    _attackInfo.hitPos = _pos;
                }
                else if (_uaDdeal is ActorAttackedDeal)
                {
                    _attackInfo.hitPos = (_uaDdeal as ActorAttackedDeal).hitPos.position;
                }

                _attackInfo.hitDir = 0;

                if (__Skill_Id != 0)
                {
                    _attackInfo.skillInfo = RefSkill.GetRefData(__Skill_Id);
                }
                if (__Hit_Data.SkillPhaseId != 0)
                {
                    _attackInfo.skillPhaseInfo = RefSkillPhase.GetRefData(__Hit_Data.SkillPhaseId);
                }
                _attackInfo.hitEffectGenerater = transform;

                if (_target != null && _attackInfo.skillPhaseInfo != null && !_target.ActorData.IsDead())
                {
                    // Rage gain is AddAnger scaled by AngerBounus in ten-thousandths, given only
                    // for a living target. Example: AddAnger 20 with AngerBounus 5000 adds 30.
                    __caster.ActorData.AddRage((int)(_attackInfo.skillPhaseInfo.AddAnger * (1 + __caster.ActorData.Properties.AngerBounus / 10000f)));
                }
                //技能命中Actor时，累加被命中的actor
                if (_target != null && !__HitActorDict.ContainsKey(_target.InstId))
                {
                    __HitActorDict.Add(_target.InstId, _target);
                }

                _uaDdeal.PushAttacked(_attackInfo);
            }
            //新的爆炸桶处理
            PowderKeg _powderKeg = _target.GetComponent<PowderKeg>();

            // Powder kegs are primed only by player casters.
            if (_powderKeg != null)
            {
                if (__caster.ActorType == EActorType.Player)
                {
                    _powderKeg.DoPreExplosion();
                }
            }
        }
        else
        {
            // Online play records the target and reports only this one hit to OnBulletHit; with no
            // callback, nothing is reported.
            if (!__HitActorDict.ContainsKey(_target.InstId))
            {
                __HitActorDict.Add(_target.InstId, _target);
            }

            if (__caster.OnBulletHit != null)
            {
                __curHitTargetInfoList.Clear();

                ushort _targetInstId = (ushort)_target.InstId;
                Vector3 _curHitTargetPos = _target.Position;

                FSBulletHitTarget _curHitTargetInfo;
                if (__curBulletHitTargetInfoDic.TryGetValue(_targetInstId, out _curHitTargetInfo))
                {
                    _curHitTargetInfo._hit_idx++;
                }
                else
                {
                    _curHitTargetInfo = new FSBulletHitTarget();
                    _curHitTargetInfo._hero_inst_id = _targetInstId;
                    _curHitTargetInfo._hit_idx = 0;
                    _curHitTargetInfo._x = _curHitTargetPos.x;
                    _curHitTargetInfo._z = _curHitTargetPos.z;
                    __curBulletHitTargetInfoDic.Add(_targetInstId, _curHitTargetInfo);
                }

                if (!_target.IsInvincible())
                {
                    __curHitTargetInfoList.Add(_curHitTargetInfo);
                }

                __caster.OnBulletHit((uint)__Skill_Id, __skillInstId, (byte)(byte.Parse(__Hit_Data.Tag) - 1), (byte)(byte.Parse(__Hit_Data.Tag) - 1),
                    __emitId, this.transform.position.x, this.transform.position.z, __curHitTargetInfoList);
            }
        }
    }

    /// <summary>
    /// Leaving the trigger removes a MultiHit target from __HitActorDict, which stops its interval
    /// damage in ProcessHit until OnHit records it again.
    /// </summary>
    protected virtual void OnTriggerExit(Collider _collider)
    {
        Actor _target = _collider.GetComponent<Actor>();
        if (_target != null && !_target.ActorData.IsDead() && __Hit_Data != null)
        {
            if (__Hit_Data.MultiHit && __HitActorDict.ContainsKey(_target.InstId))
            {
                __HitActorDict.Remove(_target.InstId);
            }
        }
    }

    protected virtual void OnTriggerEnter(Collider _collider)
    {
        // Ground-detonating bullets resolve hits only in ProcessHit.
        if (__Hit_Data !=null &&__Hit_Data.hitWhenCollideGround)
        {
            return;
        }

        Actor _target = _collider.GetComponent<Actor>();

        bool _bEffectTarget = false;

        // The caster itself, dead targets and actors without data are never affected through this
        // path.
        if(__caster != null && _target != null && __caster.InstId != _target.InstId && __caster.ActorData !=null && _target.ActorData != null && !_target.ActorData.IsDead())
        {
            _bEffectTarget = __caster.ActorData.CheckCanEffectTarget(_target.ActorData, __Hit_Data.effectTargetType);
        }

        if (_bEffectTarget)
        {
            // The hit counts toward maxHitCount before the gameplay type is checked.
            CountHit();
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
            {
                // Restarts the MultiHit interval, so the next repeated hit waits a full
                // AtkInterval after entry.
                __Inteval_Time = Time.time;
                OnHit(_collider, _target);
            }
            else
            {
                // Non-standalone play reports this single target with the same per-target record
                // and Tag conversion as ProcessHit.
                if (__caster.OnBulletHit != null)
                {
                    __curHitTargetInfoList.Clear();

                    ushort _targetInstId = (ushort)_target.InstId;
                    Vector3 _curHitTargetPos = _target.Position;

                    FSBulletHitTarget _curHitTargetInfo;
                    if (__curBulletHitTargetInfoDic.TryGetValue(_targetInstId, out _curHitTargetInfo))
                    {
                        _curHitTargetInfo._hit_idx++;
                    }
                    else
                    {
                        _curHitTargetInfo = new FSBulletHitTarget();
                        _curHitTargetInfo._hero_inst_id = _targetInstId;
                        _curHitTargetInfo._hit_idx = 0;
                        _curHitTargetInfo._x = _curHitTargetPos.x;
                        _curHitTargetInfo._z = _curHitTargetPos.z;
                        __curBulletHitTargetInfoDic.Add(_targetInstId, _curHitTargetInfo);
                    }

                    if (!_target.IsInvincible())
                    {
                        __curHitTargetInfoList.Add(_curHitTargetInfo);
                    }

                    __caster.OnBulletHit((uint)__Skill_Id, __skillInstId, (byte)(byte.Parse(__Hit_Data.Tag) - 1), (byte)(byte.Parse(__Hit_Data.Tag) - 1),
                        __emitId, this.transform.position.x, this.transform.position.z, __curHitTargetInfoList);
                }
            }
        }
    }
    #endregion
}
