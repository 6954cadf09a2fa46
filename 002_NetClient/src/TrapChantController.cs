/*
 * Drives a pooled trap or spell area. After Init supplies the skill and HitData, Update waits for
 * the effective delay. It then places sweep points from HitData.SweepPos relative to the trap, the
 * shooter or a target. On each attack interval it tests the segments between those points against
 * powder kegs, breakables and actors. Actors it finds go through OnHit: in standalone mode that
 * pushes an AttackInfo to the target's handler, and in online mode it collects FSTrapHitTarget
 * entries that are broadcast through the shooter. OnDisable resets the per-use state so the object
 * can come back from the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public class TrapChantController : MonoBehaviour
{
    public Actor shooter = null;
    protected int skillId;
    private uint skillInstId;
	private HitData hitData;
    private bool createByBullet;
    private byte emitId;
	/// <summary>
	/// Time.time when the trap last started. Update measures Duration from here, and setting it to
	/// 0 forces an early expiry.
	/// </summary>
	private float startTime = 0f;
	private bool started = false;
	private bool inited = false;

    private List<Vector3> _chk_pos = new List<Vector3>();                   //用于OnDrawGizmos prints out the frontal data for Charging.

    private List<Vector3> _sweep_pts = new List<Vector3>();
    private List<Transform> _hiteds = new List<Transform>();                // The records of hitted objects in the current period.
    /// <summary>
    /// Online-mode targets collected by OnHit during one scan. They are sent with the broadcast and
    /// cleared after it.
    /// </summary>
    List<FSTrapHitTarget> l_target = new List<FSTrapHitTarget>();

	/// <summary>
	/// Time.time of the last scan. It is 0 after Start, so the first scan runs as soon as the delay
	/// has passed and Time.time is at least AtkInterval.
	/// </summary>
	private float _interval;
    /// <summary>
    /// Counts broadcasts for this use of the trap. Being a byte, it wraps to 0 after 255.
    /// </summary>
    private byte hitIdx = 0;
    /// <summary>
    /// Seconds accumulated since activation, compared with EffectiveDelay. Unlike startTime, it is
    /// not changed when the shooter dies.
    /// </summary>
    private float _delay = 0f;
    //忍术系统爆炸桶的引用
    List<PowderKeg> allPowderKegList;
	/// <summary>
	/// Unity runs Start only once per component, so OnEnable calls it again when the object returns
	/// from the pool with started reset to false. On the first activation Unity calls OnEnable
	/// before its own Start call, so both run and set the same values.
	/// </summary>
	private void Start()
	{
		started = true;
		startTime = Time.time;

		_interval = 0.0f;
        _delay = 0.0f;
	}
	private void OnEnable()
    {
		if (!started)
        {
            Start();
        }
    }

    //对象池技术:需要Disable放回对象池
    private void OnDisable()
    {
		hitData = null;
        createByBullet = false;
        emitId = 0;
        started = false;

        shooter = null;
        inited = false;
        // Leaves the component itself disabled, so reactivating the game object does not resume
        // Update until something enables the component again.
        enabled = false;

        _interval = 0.0f;
        hitIdx = 0;
        _delay = 0f;
        skillId = 0;
        skillInstId = 0;
        skillInfo = null;
        skillPhaseInfo = null;
        l_target.Clear();
    }

    //碰撞检测 Collision Detection.
    void Update()
	{
        // In online play the trap stays idle until the network battle has begun. It also waits for
        // Init and for HitData.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online
            && !Singleton<NetBattleMgr>.Instance.IsNetBattleBegin())
        {
            return;
        }
		if (!inited)
        {
            return;
        }
        if (hitData == null)
        {
            CatDebugger.LogWarning("子弹控制器没有包含HitData,无法形成攻击");
            return;
        }
		// With no shooter there is no caster to scale from or broadcast through, so the effect is
		// recycled at once.
		if (null == shooter)
        {
            Singleton<LocalAssetMgr>.Instance.RecyleEffectCtrl(GetComponent<EffectCtrl>());
			return;
		}

		if (shooter.ActorData == null || shooter.ActorData.IsDead())
		{
			// Because startTime becomes 0 below, this test limits the bone lookup to the first
			// frame after the death.
			if(shooter.ActorData != null && shooter.ActorData.Refdata.Id == 920 && startTime != 0)
			{
				//该法术为天一（忍者）的直接法术，有一个投掷道具效果的骨骼，无法回收，特殊处理。
				//找到对象，手动关闭
				Transform targetT = shooter.transform.FindChild("Bone002");
				if(targetT != null)
				{
					targetT.gameObject.SetActive(false);
				}
			}
			// With startTime at 0 the elapsed time equals Time.time, so the check below removes
			// the trap as soon as Time.time exceeds Duration, unless Duration is -1.
			startTime = 0;
		}
		//针对无限时间的陷阱，需要手动设置时间为-1。

		bool isRemove = (Time.time - startTime) > hitData.Duration && hitData.Duration != -1;
		if (isRemove)
		{
            if (!string.IsNullOrEmpty(hitData.blastEffectName))
            {
                Singleton<SFXPlay>.Instance.PlayInPos(transform.position, transform.rotation, hitData.blastEffectName);
            }
            l_target.Clear();
            //播完受击特效回收
            Singleton<LocalAssetMgr>.Instance.RecyleEffectCtrl(GetComponent<EffectCtrl>());
            return;
		}

		//修改原因：当制作90度暗器的时候，需要给模型进行旋转，而碰撞器实际是直着的
		//因此所有子弹模型需要保持朝向直着的，然后碰撞器根据INI配置的方向进行旋转
		_delay += Time.deltaTime;
		if (_delay > hitData.EffectiveDelay)
		{
			// 根据legacy技能范围缩放系数转换
			float rangeScale = shooter.transform.localScale.x;
			if (!RefSkillRangeScale.TryGetScale(shooter.ActorData.Refdata.Id, skillId, out rangeScale))
			{
				rangeScale = shooter.transform.localScale.x;
			}

            // Each base type decides where the trap sits before its points are transformed.
            // followSelf moves it to the shooter, followTarget moves it to the shooter AI's
            // nearest mate, and the other types leave it where it is.
            if (hitData.TrapBaseType == TrapBaseType.followSelf)
            {
                transform.position = shooter.Position;
                if (hitData != null)
                {
                    _sweep_pts.Clear();
                    if (hitData.SweepPos.Count > 0)
                    {
                        Vector3 sweepPoint = Vector3.zero;
                        for (int i = 0; i < hitData.SweepPos.Count; i++)
                        {
                            // TransformPoint applies the trap's position, rotation and scale to
                            // the scaled offset. For example, an offset of (0,0,2) with rangeScale
                            // 1.5, no rotation and unit scale gives a point 3 units ahead of the
                            // trap.
                            sweepPoint = transform.TransformPoint(hitData.SweepPos[i] * rangeScale);
                            _sweep_pts.Add(sweepPoint);
                        }
                    }
                }

            }
            else if (hitData.TrapBaseType == TrapBaseType.followTarget)
            {
                // With no nearest mate, the position and the sweep points from the previous frame,
                // or from Init, stay in use.
                if (shooter.AI.NearestMate != null)
                {
                    transform.position = shooter.AI.NearestMate.Actor.Position;
                    if (hitData != null)
                    {
                        _sweep_pts.Clear();
                        if (hitData.SweepPos.Count > 0)
                        {
                            Vector3 sweepPoint = Vector3.zero;
                            for (int i = 0; i < hitData.SweepPos.Count; i++)
                            {
                                sweepPoint = transform.TransformPoint(hitData.SweepPos[i] * rangeScale);
                                _sweep_pts.Add(sweepPoint);
                            }
                        }
                    }
                }
            }
            else if (hitData.TrapBaseType == TrapBaseType.followBone)
            {
                if (hitData != null)
                {
                    _sweep_pts.Clear();
                    if (hitData.SweepPos.Count > 0)
                    {
                        Vector3 sweepPoint = Vector3.zero;
                        for (int i = 0; i < hitData.SweepPos.Count; i++)
                        {
                            // followBone 部分,原来的逻辑中以及写死,忽略掉pose 自己原本朝向.
                            sweepPoint = transform.position + transform.TransformDirection(hitData.SweepPos[i] * rangeScale);
                            _sweep_pts.Add(sweepPoint);
                        }
                    }
                }
            }
            else if (hitData.TrapBaseType == TrapBaseType.Deafult || hitData.TrapBaseType == TrapBaseType.baseSelf)
            {
                if (hitData != null)
                {
                    _sweep_pts.Clear();
                    if (hitData.SweepPos.Count > 0)
                    {
                        Vector3 sweepPoint = Vector3.zero;
                        for (int i = 0; i < hitData.SweepPos.Count; i++)
                        {
                            sweepPoint = transform.TransformPoint(hitData.SweepPos[i] * rangeScale);// 多段检测点
                            _sweep_pts.Add(sweepPoint);
                        }
                    }
                }
            }
            // The rotation is copied after the points were placed, so it shapes the next frame's
            // points.
            if (hitData.needToAdjustRotate&&hitData.TrapBaseType == TrapBaseType.baseSelf)
            {
                transform.rotation = shooter.transform.rotation;
            }
			// For example, with AtkInterval 0.5 and the last scan at 12.0, the next scan runs on
			// the first frame at or after 12.5.
			if (Time.time - _interval >= hitData.AtkInterval)
			{
                _chk_pos.Clear();
                // allActors is a list field reused for every scan and handed to the battle manager
                // here.
                Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(allActors);
				_interval = Time.time;
                DungeonStage dungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
                allPowderKegList = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.powderKegList;
                // If the target type matches no case, the mask is 0 and every actor is skipped
                // below.
                int _effect_target_layer = GetEffectTargetLayerMask(hitData.effectTargetType);

				// Consecutive points form segments, and the last point pairs with itself. Points
				// A, B and C give the segments AB, BC and CC, so a single point tests a sphere at
				// that point.
				for (int i = 0; i < _sweep_pts.Count; ++i)
				{
					Vector3 start_pos = _sweep_pts[i];
					Vector3 end_pos;
					if (i + 1 < _sweep_pts.Count)
					{
                        end_pos = _sweep_pts[i + 1];
					}
					else
					{
						end_pos = start_pos;					// 最后一个检测点.
					}

                    // _chk_pos is read only by OnDrawGizmos.
                    _chk_pos.Add(start_pos);
                    _chk_pos.Add(end_pos);

                    if (allPowderKegList != null)
                    {
                        for (int idx = 0; idx < allPowderKegList.Count; idx++)
                        {
                            // Kegs and breakables are tested with fixed values in the argument
                            // slots where actors pass their height and radius. A keg hit only
                            // triggers its pre-explosion.
                            if (CollisionHelper.ScanCollide(start_pos, end_pos, hitData.SphereRadius * rangeScale,
                                allPowderKegList[idx].transform.position, 3f, 0.5f))
                            {
                                allPowderKegList[idx].DoPreExplosion();
                            }
                        }
                    }
					// Walking from the end keeps the remaining indices valid if an entry leaves
					// the list during the loop; null entries are skipped.
					for (int idx = dungeonStage.breakableList.Count - 1; idx >= 0; idx --)
					{
						var item = dungeonStage.breakableList[idx];
						if (item == null)
						{
                            continue;
						}

						if (CollisionHelper.ScanCollide(start_pos, end_pos, hitData.SphereRadius * rangeScale,
							item.transform.position, 3f, 1f))
						{
							(item as BreakableAttackedDeal).DoExplosion(item.transform.position);
						}
					}

					float sph_rad = hitData.SphereRadius;
					for (int idx = 0; idx < allActors.Count; idx++)
					{
						if ((allActors[idx].Actor.ActorLayerMask & _effect_target_layer) == 0)
						{
							continue;
						}
                        // Skipping transforms already recorded means each actor is hit at most
                        // once per scan, even when several segments reach it.
                        if (_hiteds.Contains(allActors[idx].Actor.transform))
                        {
                            continue;
                        }
                        //怎么会有Sphere Radius 小于0.1的
                        if (sph_rad < 0.1f)
                        {
                            sph_rad = 1;
                        }
                        if (CollisionHelper.ScanCollide(start_pos, end_pos, sph_rad * rangeScale,
                            allActors[idx].Position, allActors[idx].Actor.GetHeight(), allActors[idx].Actor.GetRadius()))
                        {
                            _hiteds.Add(allActors[idx].Actor.transform);
                        }
                    }
				}
                //生成召唤
                if (hitData.isSummon)
                {
                    shooter.CreateSummon(
                    transform,
                    hitData.SummonPoses,
                    hitData.SummonId,
                    hitData.SummonCoefficient,
                    hitData.SummonLifeTime,
                    skillId,
                    hitData.SummonNeedShow
                    );
                }

                // OnHit receives the collider of each transform recorded in this scan, including
                // any added earlier through CheckHit.
                for (int idx = 0; idx < _hiteds.Count; idx++)
                {
                    OnHit(_hiteds[idx].GetComponent<Collider>());
                }

                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    // Rage is added once per scan that hit something, not once per target. For
                    // example, AddAnger 20 with AngerBounus 2500 gives 20 × 1.25 = 25.
                    if (_hiteds.Count > 0 && skillPhaseInfo != null)
                    {
                        //忍术部分没有策划案作为标准，这里按照核算鸣人的大招普通攻击的公式，添加怒气值
                        shooter.ActorData.AddRage((int)(skillPhaseInfo.AddAnger * (1 + shooter.ActorData.Properties.AngerBounus / 10000f)));
                    }
                }
                else
                {
                    if (shooter.OnTrapHit != null)
                    {
                        // followSelf traps broadcast through OnCasterTrapHit, which also carries
                        // the shooter's x and z. Other types use OnTrapHit and need both hit
                        // transforms and collected targets.
                        if (hitData.TrapBaseType == TrapBaseType.followSelf)
                        {
                            if (l_target.Count > 0)
                            {
                                //广播技能击中，只有一个目标
                                //广播世界陷阱技能击中
                                float rotateY = this.transform.rotation.eulerAngles.y;
                                float shootPosx = shooter.Position.x;
                                float shootPosz = shooter.Position.z;
                                // The Tag is parsed as a byte and lowered by one, so Tag "3" gives
                                // index 2. Tag "0" wraps to 255 in the default unchecked context.
                                // A non-numeric Tag makes byte.Parse throw.
                                byte emitIdx = (byte)(byte.Parse(hitData.Tag) - 1); 
                                if (createByBullet)
                                {
                                    emitIdx = emitId;
                                }
                                //广播技能击中事件
                                shooter.OnCasterTrapHit((uint)skillId, skillInstId, emitIdx, hitIdx, (byte)(byte.Parse(hitData.Tag) - 1), rotateY, shootPosx, shootPosz, l_target);
                                hitIdx++;
                            }
                        }
                        else
                        {
                            //广播技能击中
                            float rotateY = this.transform.rotation.eulerAngles.y;
                            if (_hiteds.Count > 0 && l_target.Count > 0)
                            {
                                //广播世界陷阱技能击中
                                byte emitIdx = (byte)(byte.Parse(hitData.Tag) - 1); 
                                if (createByBullet)
                                {
                                    emitIdx = emitId;
                                }
                                //广播技能击中事件
                                shooter.OnTrapHit((uint)skillId, skillInstId, emitIdx, hitIdx, (byte)(byte.Parse(hitData.Tag) - 1), rotateY, l_target);
                                hitIdx++;
                            }
                        }
                    }
                }

                // Both lists are cleared after every scan, so the same targets can be hit again on
                // the next interval.
                l_target.Clear();
                _hiteds.Clear();
			}
		}
	}

    /// <summary>
    /// Uses the unscaled SphereRadius. It records every collider in the mask except this object's
    /// own, skipping duplicates, and the next scan in Update processes them.
    /// </summary>
    public void CheckHit(Vector3 pos, int layerMask)
    {
        Collider[] colliders = Physics.OverlapSphere(pos, hitData.SphereRadius, layerMask);

        foreach (Collider co in colliders)
        {
            Transform t = co.transform;
            if (t.gameObject.GetInstanceID() != gameObject.GetInstanceID() && !_hiteds.Contains(t))
            {
                _hiteds.Add(t);
            }
        }
    }

    //获取目标层级
    private int GetEffectTargetLayerMask(HitEffectTargetType _effectTargetType)
    {
        int layerMask = 0;
        switch (_effectTargetType)
        {
            case HitEffectTargetType.Enemy:
                layerMask = shooter.EnemyLayerMask;
                break;
            case HitEffectTargetType.Allies:
                // For example, ActorLayer 9 gives the mask 512. All combines the enemy mask with
                // the bit of the shooter object's layer.
                layerMask = 1 << shooter.ActorLayer;
                break;
            case HitEffectTargetType.All:
                layerMask = shooter.EnemyLayerMask | 1 << shooter.gameObject.layer;
                break;
        }
        return layerMask;
    }

    /// <summary>
    /// A target needs both an UnderAttackDealwithBase and an Actor, and must not be a TrapActor.
    /// </summary>
    protected virtual void OnHit(Collider _colliHitOther)
    {
    
        UnderAttackDealwithBase underAttackDealwithBase = _colliHitOther.GetComponent<UnderAttackDealwithBase>();
        Actor actor = _colliHitOther.GetComponent<Actor>();
        if (underAttackDealwithBase == null)
        {
            return;
        }
        if (actor == null)
        {
            return;
        }

        if (actor is TrapActor)
        {
            return;
        }
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            //单机模式
            AttackInfo attackInfo = AttackInfo.Spawn();
            attackInfo.casterActorInfo = shooter.ActorData;
            attackInfo.casterActor = shooter;
            attackInfo.hitCasterDirection = shooter.Direction;
            attackInfo.hitCasterPosition = shooter.Position;


            attackInfo.hitData = this.hitData;
            // Breakables take the collider point nearest the trap, and actors take their handler's
            // hitPos transform. Any other handler type keeps the spawned default.
            Vector3 hitPos = _colliHitOther.ClosestPointOnBounds(transform.position);
            if (underAttackDealwithBase is BreakableAttackedDeal)
            {
                attackInfo.hitPos = hitPos;
            }
            else if (underAttackDealwithBase is ActorAttackedDeal)
            {
                attackInfo.hitPos = (underAttackDealwithBase as ActorAttackedDeal).hitPos.position;
            }

            attackInfo.hitDir = 0f;
            attackInfo.skillInfo = this.skillInfo;
            attackInfo.skillPhaseInfo = skillPhaseInfo;
            attackInfo.hitEffectGenerater = transform;
            underAttackDealwithBase.PushAttacked(attackInfo);
        }
        else
        {
            //联网模式发送hp信息

            ushort iActorInstId = (ushort)actor.InstId;


            //检测目标是否待存在列表，如果存在，则跳过
            for (int i = 0; i < l_target.Count; i++)
            {
                if (l_target != null)
                {
                    if (l_target[i]._hero_inst_id == iActorInstId)
                    {
                        return;
                    }
                }
            }
            // Invincible actors are not added, so they are left out of the broadcast.
            if (!actor.IsInvincible())
            {
                FSTrapHitTarget hittarget = new FSTrapHitTarget();
                hittarget._hero_inst_id = iActorInstId;
                hittarget._x = actor.Position.x;
                hittarget._z = actor.Position.z;
                l_target.Add(hittarget);
                return;
            }   
        }

    }

    /// <summary>
    /// Must run before Update does anything, because inited gates every frame.
    /// </summary>
    public void Init(int _skillId, uint _skillInstId, HitData _data, bool _createByBullet, byte _emitId)
    {
        skillId = _skillId;
        skillInstId = _skillInstId;
		hitData = _data;
        createByBullet = _createByBullet;
        emitId = _emitId;
		inited = true;
        _sweep_pts.Clear();
        if (hitData != null)
        {

            if (hitData.SweepPos.Count > 0)
            {
                Vector3 tempV3 = Vector3.zero;
                for (int i = 0; i < _data.SweepPos.Count; i++)
                {
                    // These first points ignore rangeScale; Update replaces them once
                    // EffectiveDelay has passed.
                    tempV3 = this.transform.TransformPoint(_data.SweepPos[i]);
                    _sweep_pts.Add(tempV3);
                }
            }
            // Reference data is looked up only for non-zero ids. Otherwise the fields keep the
            // nulls set by OnDisable or their initial values.
            if (skillId != 0)
            {
                skillInfo = RefSkill.GetRefData(skillId);
            }
            if (hitData.SkillPhaseId != 0)
            {
                skillPhaseInfo = RefSkillPhase.GetRefData(hitData.SkillPhaseId);
            }
        }
    }
    
	void OnDrawGizmos() 
    {
        if (hitData == null || shooter.ActorData == null || shooter.ActorData.IsDead())
        {
            return;
        }

        Gizmos.color = Color.blue;
        // The spheres use ActorScale rather than the rangeScale used by the hit tests.
        Gizmos.DrawWireSphere(this.transform.position, this.hitData.SphereRadius * shooter.ActorData.Refdata.ActorScale);
        for (int i = 0; i < _chk_pos.Count; ++i)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(_chk_pos[i], hitData.SphereRadius * shooter.ActorData.Refdata.ActorScale);
        }
    }

    /// <summary>
    /// Drops the actor list and the reference to the battle manager's keg list when the object is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        allActors.Clear();
        if (allPowderKegList != null)
        {
            allPowderKegList = null;
        }
    }

    private List<ActorInfo> allActors = new List<ActorInfo>();
    private RefSkill skillInfo = null;
    private RefSkillPhase skillPhaseInfo = null;
}
