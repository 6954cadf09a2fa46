/*
 * Wraps one Unity Actor component together with its RefActor configuration row, and holds that
 * actor's combat state: properties, the buff, DOT, shield, skill, summon, halo, mark, energy and
 * star-soul managers, rage, a key/value blackboard, threat records and super-armor recovery
 * timers. CreateActor fetches a pooled GameObject, attaches the Actor subclass named by its
 * ActorPresentInfo, and Init links both sides through Actor.ActorData, so code holding either
 * object can reach the other. In standalone play a hit goes through DealAttacked. DealAttacked
 * first runs CalculateAttackResult and CalulateShield to fill AttackInfo.result, then applies HP,
 * super armor, callbacks, buffs and battle statistics. NetDealHurt applies results that were
 * computed elsewhere. UpdateRecoverSuperArmor and UpdateHurtFrozen advance by Time.deltaTime or
 * compare against Time.time, so they expect a per-frame caller; Clear and Destroy tear the state
 * down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// 角色类。角色数据成员容器，组合了Actor 和 BaseRefActor （配置表数据）
/// </summary>
public class ActorInfo
{
	//解锁技能参数，用于判断技能是否解锁
	public static bool Moba1_Unlock = false;
	public static bool Moba2_Unlock = false;
	public static bool SpecialSkill_Unlock = false;
	public static bool Rage1_Unlock = false;
	public static bool Rage2_Unlock = false;
	public static bool Rage3_Unlock = false;

	/// <summary>
	/// Actor基础类
	/// </summary>
    protected Actor actor;

    /// <summary>
    /// Copied from the actor's InstId in Init. The public InstId property does not use it; that
    /// property reads the live Actor instead.
    /// </summary>
    private int __instId;

	/// <summary>
	/// Actor表现及配置数据
	/// </summary>
	protected RefActor refdata;

    /// <summary>
    /// Set through Parent. CalculateAttackResult uses it so that a summon's skill takes its level
    /// from the parent hero's skill of the same slot.
    /// </summary>
    private ActorInfo parent;

    /// <summary>
    /// Set through Owner. When a player summon or spirit deals damage, CalculateAttackResult
    /// credits that damage to this actor in the battle statistics. Clear resets it to null.
    /// </summary>
    private ActorInfo __owner;

    /// <summary>
    /// 黑板数据
    /// </summary>
    private Dictionary<string, object> m_Blackboard = new Dictionary<string, object>();

    /// <summary>
    /// 是否属于临时角色 ，用于自由召唤出来的角色 
    /// </summary>
    public bool IsSubstitutionHero = false;

    /// <summary>
    /// 可以进入待机动作？
    /// </summary>
    public bool IsInFight = false;


    /// <summary>
    /// Backing field for Rage. AddRage and the anger-reducing effects in
    /// DealSkillExtraEffectBeforeHurt write its Value directly.
    /// </summary>
    private ActorReactiveProperty __rage;

    /// <summary>
    /// 是否是组合角色中的一个?
    /// </summary>
    [NonSerialized]
    public bool IsPartActor = false;        // 是否是组合角色中的一个
    [NonSerialized]
    public UGCBarrackType BarrackType = UGCBarrackType.None;
    [NonSerialized]
    public int BarrackId = 0;

    // 角色受击时的回调函数
    public ActionCallBack<int> ActionCallBack_OnHurt = new ActionCallBack<int>();
    // 角色受击(处理完受击效果前)时的回调函数
    public ActionCallBack<ActorInfo, AttackInfo> ActionCallBack_BeforeHurt = new ActionCallBack<ActorInfo, AttackInfo>();
    // 角色死亡时的回调函数
    public ActionCallBack ActionCallBack_OnDead = new ActionCallBack();

	/// <summary>
    /// 所有UnitID相同的英雄为同一组（敌我）
	/// </summary>
    public int UnitID = -1;


    public static bool isFightScenes = false;
  
    /// <summary>
    /// Both constructors are private, so instances only come from the static factories. CreateActor
    /// already holds the resolved RefActor and calls the other overload; this one looks the row up
    /// by id first.
    /// </summary>
    private ActorInfo(int _refDataID, Actor _actor)
	{
        Init(RefActor.GetRefData(_refDataID), _actor);
	}

	private ActorInfo(RefActor _refData, Actor _actor)
    {
        Init(_refData, _actor);
	}

	/// <summary>
	/// Actor基础类
	/// </summary>
	public Actor Actor
	{
		get { return actor; }
	}

	/// <summary>
	/// 角色对象实例ID
	/// </summary>
	public int InstId
	{
		// Uses UnityEngine.Object's implicit bool, so a missing or destroyed actor yields 0
		// instead of throwing.
		get { return actor ? actor.InstId : 0; }
	}

	/// <summary>
	/// 角色类型
	/// </summary>
    public EActorType ActorType
	{
		get
		{
			return actor ? actor.ActorType : EActorType.None;
		}
		set
		{
			// Unlike the getter and the Position setter, this writes through without a null check,
			// so it needs a live actor.
			actor.ActorType = value;
		}
	}

	/// <summary>
	/// 角色世界坐标
	/// </summary>
	public Vector3 Position
	{
		get
		{
			return actor ? actor.Position : Vector3.zero;
		}
		set
		{
			// Writes are silently dropped when there is no actor, while the getter falls back to
			// Vector3.zero.
			if (actor != null)
			{
				actor.Position = value;
			}
		}
	}

	/// <summary>
	/// 表现及配置数据
	/// </summary>
	public RefActor Refdata
	{
		get
		{
			return refdata;
		}
	}

	/// <summary>
	/// 角色名称
	/// </summary>
    public string Name
	{
		get
		{
            // Reads straight from refdata, so it requires Init to have run with a non-null
            // RefActor.
            return refdata.Name;
		}
	}

    public ActorInfo Parent
    {
        get
        {
            return parent;
        }
        set
        {
            parent = value;
        }
    }

    public ActorInfo Owner
    {
        get
        {
            return __owner;
        }
        set
        {
            __owner = value;
        }
    }

    //黑板键值存取 
    public object GetValue(string key)
    {
        // A missing key and a key stored with a null value both return null here. TryGetValue is
        // the way to tell them apart.
        if (m_Blackboard.ContainsKey(key))
        {
            return m_Blackboard[key];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The cast throws InvalidCastException when the stored object is not a T. For a value-type T
    /// it throws NullReferenceException when the stored object is null. A missing key returns false
    /// and leaves value at default(T).
    /// </summary>
    public bool TryGetValue<T>(string key, out T value)
    {
        value = default(T);
        if (m_Blackboard.ContainsKey(key))
        {
            value = (T)m_Blackboard[key];
            return true;
        }
        return false;
    }

    public void SetValue(string key, object value)
    {
        // Adds the key or overwrites it. Clear empties the whole blackboard.
        m_Blackboard[key] = value;
    }
    /// <summary>
    /// Holds the final uniform scale applied by CreateActor, that is the RefActor scale times the
    /// caller's multiplier.
    /// </summary>
    public float ActorScle { get; set; }

    //用户标记
    public int UserTag { get; set; }

    //用户数据
    public System.Object UserData { get; set; }

    //组ID，每个无尽夜都包含了两个组 1：天辉方；2：前天方 
    public int GroupID { get; set; }

    /// <summary>
    /// Read by InitBattleProperties to pick the async-PVP property setup for defenders. Also read
    /// by the star-rating checks and the async skill-level lookup in CalculateAttackResult.
    /// </summary>
    public EFighterType FighterType { get; set; }

    /// <summary>
    /// A negative value means "not computed yet". The getter below fills it on first use and caches
    /// the result.
    /// </summary>
    private float attack_1_Distance = -1;

	/// <summary>
	/// 1号技能施攻击距离（没有则取普攻距离）
	/// </summary>
	public float Attack_1_Distance {
		get {

			// The value stays -1 and is recomputed on every read when refdata exists but has no
			// normal attack, no moba skill ids, or no moba row. Callers must tolerate -1 in those
			// cases.
			if (attack_1_Distance < 0)
			{
				if (Refdata != null)
				{
					if (Refdata.normalAttack != null && Refdata.normalAttack.Count > 0)
					{
						// Distances are stored as fixed-point integers scaled by 10000. A
						// Distance_f of 25000 gives 2.5 world units.
						attack_1_Distance = RefSkill.GetRefData(Refdata.normalAttack[0]).Distance_f / 10000f;
					}
					else if (Refdata.mobaSkillIds.Count > 0)
					{
						// Falls back to the first skill of the first moba skill set. This branch
						// is used only when the normal-attack list is missing or empty.
						RefMobaSkill mobaSkill = RefMobaSkill.GetMobaSkill(Refdata.mobaSkillIds[0]);
						if (mobaSkill != null)
						{
							attack_1_Distance = RefSkill.GetRefData(mobaSkill.mobaSkill[0]).Distance_f / 10000f;
						}
					}
				}
				else
				{
					// With no configuration row, the distance is fixed at 0 so later reads skip
					// the lookup.
					attack_1_Distance = 0;
				}
			}
			return attack_1_Distance;
		}

	}


	/// <summary>
	/// 角色属性数据
	/// </summary>
    public ActorPropertiesInfo Properties
    {
        // CreateActor replaces this on a deformation partner with the main actor's
        // ActorPropertiesInfo instance, so both forms share one set of HP and other stats.
        get;
        set;
    }


    /// <summary>
    /// 角色buff管理类
    /// </summary>
    public ActorBuffManager BuffMgr
    {
        get;
        protected set;
    }

    /// <summary>
    /// 角色DOT管理类
    /// </summary>
    public ActorDotManager DotMgr
    {
        get;
        protected set;
    }

    /// <summary>
    /// 角色护盾管理类
    /// </summary>
    public ActorShieldManager ShieldMgr
    {
        get;
        protected set;
    }

    /// <summary>
    /// 角色技能管理类
    /// </summary>
    public ActorSkillManager SkillMgr
    {
        get;
        protected set;
    }

    /// <summary>
    /// 角色召唤物（或召唤）管理类，有召唤初始化和管理召唤物的数据成员
    /// </summary>
    public ActorSummonManager SummonMgr
    {
        get;
        protected set;
    }

    /// <summary>
    /// 角色能量管理类
    /// </summary>
    public EnergyPointManager energyPointManager
    {
        get;
        protected set;
    }

    /// <summary>
    /// 角色光环管理类
    /// </summary>
    public ActorHaloManager HaloMgr
    {
        get;
        protected set;
    }

    /// <summary>
    /// 角色印记管理类
    /// </summary>
    public ActorMarksManager MarksMgr
    {
        get;
        protected set;
    }


    /// <summary>
    /// 角色星之力管理类
    /// </summary>
    public StarSoulManager StarSoulMgr
    {
        get;
        protected set;
    }

    /// <summary>
    /// 角色当前的Hp是否大于0
    /// </summary>
    public ReactiveProperty<bool> IsAlive { get; private set; }

	/// <summary>
	/// 是否是队长
	/// </summary>
	public ReactiveProperty<bool> IsCaptain { get; private set; }


    /// <summary>
    /// 角色怒气
    /// </summary>
    public ActorReactiveProperty Rage
    {
        // Private setter. Init replaces the property object only once. Everything else changes
        // Value.
        get { return __rage; }
        private set
        {
            __rage = value;
        }
    } 

    //追加角色怒气,需要检测怒气技能阶段封顶
    public void AddRage(int value, bool _isStatistics = true)
    {
        // Rage never changes in UGC dungeons, and the statistics line below is skipped there as
        // well.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            return;
        // The raw sum, before any stage ceiling is applied. The amount recorded in statistics is
        // the requested gain, even when the stored rage is later clamped.
        int newRage = __rage.Value + value;
        // With _isStatistics, rage gains are recorded in battle stats through the cure counter,
        // before any clamping.
        if (_isStatistics)
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddCure(this, value);        //增加战力统计怒气值
        // In NewHero dungeons, in unit tests, and for any actor whose configured type is not
        // Player, rage is stored uncapped here. The stage ceilings below only limit player heroes.
        bool activateAllRageSkill = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.NewHero || CatGame.IsUnitTest();
        if (activateAllRageSkill || refdata.ActorType != EActorType.Player)
        {
            __rage.Value = newRage;
            return;
        }
        // The ceilings are checked from highest to lowest. Example with ceilings 100/200/300: 90 +
        // 130 = 220 reaches stage 02. The value is kept only if the hero has at least three rage
        // skills and RageSkill03 is unlocked; otherwise rage is clamped to 200.
        if (newRage >= RefGeneral.GetIntValue("RageSkillStageCeiling03"))
        {
            if (refdata.RageSkill_1_Ids.Count > 2 && HeroModule.BizHero.IsSkillUnlock(SkillCategory.RageSkill03))
            {
                __rage.Value = newRage;
            }
            else
            {
                __rage.Value = RefGeneral.GetIntValue("RageSkillStageCeiling03");
            }
        }
        else if (newRage >= RefGeneral.GetIntValue("RageSkillStageCeiling02"))
        {
            // Between ceiling 02 and ceiling 03, passing the stage-02 cap needs the third rage
            // skill. So this branch checks the same RageSkill03 condition as the one above.
            if (refdata.RageSkill_1_Ids.Count > 2 && HeroModule.BizHero.IsSkillUnlock(SkillCategory.RageSkill03))
            {
                __rage.Value = newRage;
            }
            else
            {
                __rage.Value = RefGeneral.GetIntValue("RageSkillStageCeiling02");
            }
        }
        else if (newRage >= RefGeneral.GetIntValue("RageSkillStageCeiling01"))
        {
            // Between ceiling 01 and ceiling 02, keeping the value needs a second rage skill and
            // RageSkill02 unlocked. Otherwise rage is held at ceiling 01. Below ceiling 01 the
            // value is always stored as is.
            if (refdata.RageSkill_1_Ids.Count > 1 && HeroModule.BizHero.IsSkillUnlock(SkillCategory.RageSkill02))
            {
                __rage.Value = newRage;
            }
            else
            {
                __rage.Value = RefGeneral.GetIntValue("RageSkillStageCeiling01");
            }
        }
        else
        {
            __rage.Value = newRage;
        }
    }

    /// <summary>
    /// One slot on a ring around this actor. It is a struct inside arrays, so code updates fields
    /// through arr[i].field. That writes the array element in place, while copying it into a local
    /// would not.
    /// </summary>
    struct AttackPosInfo
    {
        public int occupiedActorInstId;
        public Vector3 position;
    }

    /// <summary>
    /// Hands a requester one of 16 standing slots on a ring of the given radius around this actor.
    /// Slots already held by other requesters are skipped. Among the rest, the one nearest the
    /// requester is picked and reserved under its InstId. If no slot is usable, this actor's own
    /// position is returned.
    /// </summary>
    public Vector3 GetStandPosition(ActorInfo actorInfo, float distance)
    {
        // Rings are keyed by the truncated distance. Requests at 2.2 and 2.9 share key 2. The
        // ring's slots are placed with the float distance of whichever request created it.
        int _dis = (int)distance;
        if (!m_DistanceToPosIndexDict.ContainsKey(_dis))
        {
            //预创建这个距离的16坐标点
            AttackPosInfo[] arr = new AttackPosInfo[16];
            for (int i = 0; i < arr.Length; ++i)
            {
                arr[i].occupiedActorInstId = 0;
                // Each slot is this actor's current position plus one of the 16 direction vectors,
                // scaled by the radius.
                arr[i].position = Position + Constant.STAND_POS_VECTOR[i] * distance;
            }
            // m_KeepDistanceList records every ring ever created, so the refresh, death-release
            // and gizmo loops can walk the dictionary in a fixed order.
            m_KeepDistanceList.Add(_dis);
            m_DistanceToPosIndexDict.Add(_dis, arr);
        }

        //查看离当前坐标点最近的点
        if (m_RequestIdToDistance.ContainsKey(actorInfo.InstId) && m_RequestIdToDistance[actorInfo.InstId] != _dis)
        {
            //释放上一个距离位置
            AttackPosInfo[] arr = m_DistanceToPosIndexDict[m_RequestIdToDistance[actorInfo.InstId]];
            for (int i = 0; i < arr.Length; ++i)
            {
                if (arr[i].occupiedActorInstId == actorInfo.InstId)
                {
                    arr[i].occupiedActorInstId = 0;
                    break;
                }
            }
            m_RequestIdToDistance[actorInfo.InstId] = _dis;
        }
        AttackPosInfo[] arrAttackPosInfo = m_DistanceToPosIndexDict[_dis];
        float minDistance = float.MaxValue;
        int minIndex = -1;
        int repeatIndex = -1;
        for (int i = 0; i < arrAttackPosInfo.Length; ++i)
        {
            // A slot outside the pathfinding polygons cannot be stood on. It is cleared rather
            // than skipped, so any reservation left on it is dropped.
            if (PF.MovingObject.GetPointInPolygonIndex(arrAttackPosInfo[i].position) == -1)
            {//造成坐标点在寻路网格范围外，判定未占位
                arrAttackPosInfo[i].occupiedActorInstId = 0;
                continue;
            }
            // A slot held by someone else is never a candidate. The requester's own current slot
            // stays a candidate and is remembered in repeatIndex.
            if (arrAttackPosInfo[i].occupiedActorInstId > 0)
            {
                if (arrAttackPosInfo[i].occupiedActorInstId != actorInfo.InstId)
                {
                    continue;
                }
                repeatIndex = i;
            }
            // Squared distance avoids a square root. It is only used to compare candidates, so the
            // ordering stays the same.
            float sqrDistance = Vector3.SqrMagnitude(actorInfo.Position - arrAttackPosInfo[i].position);
            if (sqrDistance < minDistance)
            {
                minIndex = i;
                minDistance = sqrDistance;
            }
        }
        actorInfo.ActionCallBack_OnDead.Del(() => { OnRequestStandPositionActorDead(actorInfo); });
        if (minIndex != -1)
        {
            // Hooks the requester's death callbacks so that OnRequestStandPositionActorDead frees
            // its slot if it dies while holding one.
            actorInfo.ActionCallBack_OnDead.Add(() => { OnRequestStandPositionActorDead(actorInfo); }, false);

            if (repeatIndex != -1)
            {//找到之前已经预约过的坐标位置
                // The requester keeps its reserved slot when that slot is still the closest, so it
                // does not jitter between neighbouring slots.
                if (repeatIndex == minIndex)
                {//有预约过此坐标并且目前的距离最近
                    return arrAttackPosInfo[repeatIndex].position;
                }
                else
                {
                    // The old reservation on this ring is released before the closer slot is
                    // claimed below.
                    arrAttackPosInfo[repeatIndex].occupiedActorInstId = 0;
                }
            }
            m_RequestIdToDistance[actorInfo.InstId] = _dis;
            arrAttackPosInfo[minIndex].occupiedActorInstId = actorInfo.InstId;
            return arrAttackPosInfo[minIndex].position;
        }
        // No free on-mesh slot exists on this ring, so the requester is sent to this actor's
        // centre and nothing is reserved.
        return Position;
    }

    /// <summary>
    /// Searches every ring and frees the first slot held by the dead actor, then stops. This relies
    /// on GetStandPosition keeping a requester to one slot.
    /// </summary>
    private void OnRequestStandPositionActorDead(ActorInfo actorInfo)
    {
        for (int i = 0; i < m_KeepDistanceList.Count; ++i)
        {
            AttackPosInfo[] arr = m_DistanceToPosIndexDict[m_KeepDistanceList[i]];
            for (int j = 0; j < arr.Length; ++j)
            {
                if (arr[j].occupiedActorInstId == actorInfo.InstId)
                {
                    arr[j].occupiedActorInstId = 0;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 刷新占位信息，当攻击半径为0时不刷新
    /// </summary>
    public void UpdateStandPosition()
    {
        // Moves every ring to this actor's current position while keeping reservations. Here the
        // radius is the integer ring key, so a ring first built at distance 2.7 is rebuilt at
        // radius 2.
        for (int i = 0; i < m_KeepDistanceList.Count; ++i)
        {
            AttackPosInfo[] arr = m_DistanceToPosIndexDict[m_KeepDistanceList[i]];
            for (int j = 0; j < arr.Length; ++j)
            {
                arr[j].position = Position + Constant.STAND_POS_VECTOR[j] * m_KeepDistanceList[i];
            }
        }
    }

    /// <summary>
    /// Integer radii of all rings created so far, in creation order. Entries are never removed in
    /// the code shown.
    /// </summary>
    private List<int> m_KeepDistanceList = new List<int>();
    
    /// <summary>
    /// Maps each integer radius to its 16 slots. The arrays are mutated in place by the methods
    /// above.
    /// </summary>
    private Dictionary<int, AttackPosInfo[]> m_DistanceToPosIndexDict = new Dictionary<int, AttackPosInfo[]>();
    
    private Dictionary<int, int> m_RequestIdToDistance = new Dictionary<int, int>();	// actorInstId和距离的映射关系。 再次请求时会和这个值比较，如果这个值不同，而表示距离发生了变化

    /// <summary>
    /// Set by CreateActor from its _needShow argument.
    /// </summary>
    public bool IsNeedShow = true;
	/// <summary>
	/// Draws each ring through Unity's Gizmos API: red lines and spheres for reserved slots, green
	/// for free ones. Gizmos calls only render when issued from a gizmo-drawing callback.
	/// </summary>
	public void DrawStandPosition()
	{
		for (int i = 0; i < m_KeepDistanceList.Count; ++i)
		{
			AttackPosInfo[] arr = m_DistanceToPosIndexDict[m_KeepDistanceList[i]];
			for (int j = 0; j < arr.Length; ++j)
            {
                if (arr[j].occupiedActorInstId > 0)
                {
                    Gizmos.color = Color.red;
                }
                else
                {
                    Gizmos.color = Color.green;
                }
                Gizmos.DrawLine(Position, arr[j].position);
                Gizmos.DrawWireSphere(arr[j].position, 0.3f);
			}
		}
	}


    //创建一个新的角色
    public static ActorInfo CreateActor(long _instId, int _refActorId, bool _active = true, bool _needShow = true, float _scaleMultiple = 1.0f, ActorInfo _deformationActorInfo = null, ActorMatType _matType = ActorMatType.InGame)
    {
        // A missing row and a row whose Id is -1 are both treated as "not found". The error is
        // logged and null is returned before any GameObject is taken from the pool.
        RefActor refActorInfo = RefActor.GetRefData(_refActorId);
        if (refActorInfo == null || refActorInfo.Id == -1)
        {
            CatDebugger.LogError(string.Format("角色RefActor id {0} 不存在", _refActorId));
            return null;
        }
        // The prefab scale from configuration is multiplied by the caller's factor. ActorScale 1.2
        // with _scaleMultiple 1.5 gives 1.8 on every axis.
        float scaleFinal = refActorInfo.ActorScale * _scaleMultiple;
        // Create returns null when the prefab's class type is not handled, so the type assignment
        // on the next line depends on Create succeeding.
        Actor actor = ActorInfo.Create(_instId, refActorInfo, _active, _matType);
        actor.ActorType = refActorInfo.ActorType;

        if (actor != null)
        {
            ActorInfo actorInfo = new ActorInfo(refActorInfo, actor);
            actor.ScaleParticles(scaleFinal);
            // In UGC dungeons shadows stay on only at High quality and only for non-Mob actors.
            // Otherwise the body and weapon renderers neither cast nor receive shadows.
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            {
                var disableShadows = Singleton<CatQualitySetting>.Instance.GetQualityLevel() != QualityLevel.High;
                if (!disableShadows)
                {
                    if(refActorInfo.ActorType == EActorType.Mob)
                    {
                        disableShadows = true;
                    }
                }

                if (disableShadows)
                {
                    if (actor.BodyRender != null)
                    {
                        actor.BodyRender.castShadows = false;
                        actor.BodyRender.receiveShadows = false;
                    }

                    if (actor.WeaponRender != null)
                    {
                        actor.WeaponRender.castShadows = false;
                        actor.WeaponRender.receiveShadows = false;
                    }
                }
            }
            


            if (actorInfo != null)
            {
                actorInfo.Actor.transform.localScale = new Vector3(scaleFinal, scaleFinal, scaleFinal);
                actorInfo.ActorScle = scaleFinal;
                actorInfo.IsNeedShow = _needShow;
                // When the model should appear, ShowModel(false) is called and a Show command is
                // queued, so the reveal goes through the action queue. Otherwise ShowModel(true)
                // is called directly.
                if (_needShow)
                {
                    actorInfo.Actor.ShowModel(false);
                    actorInfo.Actor.AddPresetActionCmd(ActionCmd.Show());
                }
                else
                {
                    actorInfo.Actor.ShowModel(true);
                }
            }


            // Actors configured with a deformation form get a paired second actor, except in UGC
            // and Guild dungeons.
            if (refActorInfo.deformationActorId > 0 && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode && 
                Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Guild)
            {
                if (_deformationActorInfo == null)
                {
                    // The partner is built with the same instance id and with visibility off.
                    // Passing the current ActorInfo as _deformationActorInfo stops the recursion:
                    // in the nested call that argument is non-null, so a partner that itself names
                    // a deformation only links back instead of creating a third actor.
                    _deformationActorInfo = CreateActor(_instId, refActorInfo.deformationActorId, true, false, 1.0f, actorInfo);
                    // The partner takes over the main actor's ActorPropertiesInfo object, so
                    // damage or healing on either form changes the same stats.
                    _deformationActorInfo.Properties = actor.ActorData.Properties;
                    // The unused form is parked at a fixed far-away position and flagged as being
                    // in the deformation state until it is swapped in.
                    _deformationActorInfo.actor.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
                    _deformationActorInfo.actor.isDeformationState = true;
                    _deformationActorInfo.actor.isDeformationActor = true;
                }
                // The link is set on both Actors. Destroy uses it to tear the partner down and
                // unlinks both sides first.
                actor.DeformationActor = _deformationActorInfo.actor;
                _deformationActorInfo.actor.DeformationActor = actor;
                _deformationActorInfo.actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
            }
            return actorInfo;
        }
        CatDebugger.LogError(string.Format("创建角色{0}失败", refActorInfo.Name));
        return null;
    }

    /// <summary>
    /// Builds a main actor plus one part actor taken from the main row's CombinedPartId, and
    /// assembles them into a single combined actor.
    /// </summary>
    public static ActorInfo CreateCombinedActor(long _instId, int _refActorId, bool _active = true, bool _needShow = true, float _scaleMultiple = 1.0f)
	{
        ActorInfo actorInfo = CreateActor(_instId, _refActorId, _active, _needShow, _scaleMultiple);
        if (actorInfo != null)
        {

			DungeonStage dungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();


            // The part uses a fresh instance id from the current dungeon stage, starts hidden, and
            // is flagged IsPartActor. The main actor's component is cast to CombinedActor, so the
            // main prefab must declare that class type.
            ActorInfo partActorInfo = CreateActor(dungeonStage.GenerateActorInstId(), actorInfo.refdata.CombinedPartId, _active, false, _scaleMultiple);
            partActorInfo.IsPartActor = true;
            (actorInfo.actor as CombinedActor).SetAssembleActor(partActorInfo.actor);
			// Create leaves AI disabled on every new actor, so the combined actor turns its own AI
			// back on here once assembly is done.
			actorInfo.actor.EnableAIControl(true);

			// Two voice settings are passed to the hero bank loader: the language picked in the
			// language window and the one saved in the config.
			string language = VoiceConfig.GetVoice(LanguageSelectedWin.currentLanguageType);
			string language2 = VoiceConfig.GetVoice(Config.GetConfig().LanguageType);
			// Audio banks are named after the model id, so model 42 loads "42.bank". Hero models
			// use the voice-aware loader; other models use the plain one.
			if (Unity.IsHeroModel(actorInfo.refdata.Id))
			{
				FMODBankManager.GetInstances().LoadHeroBank(actorInfo.refdata.ModelId.ToString() + ".bank", language, language2);
			}
			else
			{
				FMODBankManager.GetInstances().LoadBank(actorInfo.refdata.ModelId.ToString() + ".bank", true);
			}

			if (Unity.IsHeroModel(actorInfo.refdata.Id))
			{
				FMODBankManager.GetInstances().LoadHeroBank(partActorInfo.refdata.ModelId.ToString() + ".bank", language, language2);
			}
			else
			{
				FMODBankManager.GetInstances().LoadBank(partActorInfo.refdata.ModelId.ToString() + ".bank", true);
			}
        }
        return actorInfo;
	}

	/// <summary>
	/// 最底层产生角色函数
	/// </summary>
    private static Actor Create(long _instId, RefActor _refData, bool _active = true, ActorMatType _matType = ActorMatType.InGame)
	{
        // The GameObject comes from the ActorGoFactory pool for this row. Destroy hands it back
        // with Release, so position, rotation and name are reset here for a reused object.
        GameObject actorGo = Singleton<ActorGoFactory>.Instance.Get(_refData);

		actorGo.transform.position = Vector3.zero;
        actorGo.transform.localRotation = Quaternion.identity;

        // The name is built from the model id. ModelId 42 gives "Prefab_Race_42". It is later
        // copied into ModelName.
        actorGo.name = String.Format("Prefab_Race_{0}", _refData.ModelId);


        ActorPresentInfo presentInfo = actorGo.GetComponent<ActorPresentInfo>();
        if (_refData.Id == 952 || _refData.Id == 887)//洪伤、班比
        {
            presentInfo.actorClassType = ActorPresentInfo.E_PresentInfoActoyClassType.FloodDragon;
        }
		Actor actor = null;
		// The prefab's ActorPresentInfo chooses which Actor subclass is attached.
		// AddMissingComponent lets a pooled object that already carries the component keep it
		// instead of receiving a second copy.
		switch (presentInfo.actorClassType)
		{
			case ActorPresentInfo.E_PresentInfoActoyClassType.Actor:
				actor = UGUITool.AddMissingComponent<Actor>(actorGo);
				break;
			case ActorPresentInfo.E_PresentInfoActoyClassType.Mob:
				actor = UGUITool.AddMissingComponent<Mob>(actorGo);
                break;
			case ActorPresentInfo.E_PresentInfoActoyClassType.Player:
				actor = UGUITool.AddMissingComponent<Player>(actorGo);
                break;
            case ActorPresentInfo.E_PresentInfoActoyClassType.BigSpider:
                actor = UGUITool.AddMissingComponent<BigSpider>(actorGo);
                break;
            case ActorPresentInfo.E_PresentInfoActoyClassType.BarrackActor:
                actor = UGUITool.AddMissingComponent<BarrackActor>(actorGo);
                break;
            case ActorPresentInfo.E_PresentInfoActoyClassType.TrapActor:
                actor = UGUITool.AddMissingComponent<TrapActor>(actorGo);
                break;
            case ActorPresentInfo.E_PresentInfoActoyClassType.CombinedActor:
                actor = UGUITool.AddMissingComponent<CombinedActor>(actorGo);
                break;
            case ActorPresentInfo.E_PresentInfoActoyClassType.PartActor:
                actor = UGUITool.AddMissingComponent<PartActor>(actorGo);
                break;
            case ActorPresentInfo.E_PresentInfoActoyClassType.Turret:
                actor = UGUITool.AddMissingComponent<Turret>(actorGo);
                break;
            case ActorPresentInfo.E_PresentInfoActoyClassType.FloodDragon:
                actor = UGUITool.AddMissingComponent<FloodDragon>(actorGo);
                break;
			case ActorPresentInfo.E_PresentInfoActoyClassType.BarrierActor:
				actor = UGUITool.AddMissingComponent<BarrierActor>(actorGo);
				break;
			case ActorPresentInfo.E_PresentInfoActoyClassType.PirateGoblin:
				actor = UGUITool.AddMissingComponent<PirateGoblin>(actorGo);
				break;
			case ActorPresentInfo.E_PresentInfoActoyClassType.Chest:
				actor = UGUITool.AddMissingComponent<ChestMob>(actorGo);
				break;

			// An unhandled class type logs and returns null before the object is activated, so the
			// pooled GameObject is left as the factory handed it over.
			default:
					CatDebugger.LogError(string.Format("创建角色 {0} 出错 , 找不到适合的Actor类型", presentInfo.actorClassType.ToString()));
					return null;

        }

        // The object is activated before the setup below runs. The caller's _active flag is
        // applied at the end, once setup is done.
        actor.gameObject.SetActive(true);

        if (actor != null)
		{
            if (actor.ActionController != null)
            {
                actor.ActionController.IsStarted = false;       //为了优化，actor的第一帧update的时候再进行Start
            }

			//初始化角色的上一些初始化变量
            actor.Exhibition(false, _refData, _matType);
            actor.ModelName = actor.name;
            // The long instance id is narrowed to int, so ids above int.MaxValue wrap.
            actor.InstId = (int)_instId;
            // Every actor starts with AI off. Callers such as CreateCombinedActor turn it on when
            // they need it.
            actor.EnableAIControl(false);

            if (_active != actor.gameObject.activeSelf)
			{
				actor.gameObject.SetActive(_active);
			}
            // Only online gameplay gets a guide arrow, taken from GuideArrowMgr's property-bar
            // pool.
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                actor.GuideArrow = GuideArrowMgr.RequireActorPropertyBar(actor);
            }
            if (_refData.ModelId == 115)
            {
                Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_115_Change");
            }
            return actor;
        }
        CatDebugger.LogError(string.Format("角色{0}没有Actor组件", _refData.Name));
        return null;
	}

	/// <summary>
	/// True while the break-and-refill sequence from RecoverSuperArmorImmediately runs. While it is
	/// set, DealAttacked skips super-armor damage and scales incoming damage by the
	/// "ExtraDmgByBreakSa" factor.
	/// </summary>
	public bool IsRecoverSyperArmorImmediately { get; private set; }

    public bool IsRecoverSyperArmorStep { get; private set; }

    /// <summary>
    /// 开始按10的速度回复超级霸体值
    /// </summary>
    public void RecoverSuperArmorStep()
    {
        // A gradual refill does not start while a refill is already running, while the
        // break-and-refill sequence is active, or when the actor is dead.
        if (IsRecoverSyperArmorStep) return;
        if (IsRecoverSyperArmorImmediately) return;
        if (IsDead()) return;
        // Both timers and the rhythm index restart, so each refill begins with the configured
        // delay and the first rhythm step.
        recoverSuperArmorDelay = 0;
        recoverSuperArmorInterval = 0;
        recoverSuperArmorRhythmIdx = 0;
        IsRecoverSyperArmorStep = true;
    }

    /// <summary>
    /// 停止按10的速度回复超级霸体值
    /// </summary>
    public void StopRecoverSuperArmorStep()
    {
        // Only clears the flag. Timers keep their values until the next RecoverSuperArmorStep
        // resets them. DealAttacked and NetDealHurt call this on every hit.
        IsRecoverSyperArmorStep = false;
    }


    /// <summary>
    /// 立即恢复霸体值，并且在恢复过程中设置角色成无敌状态
    /// </summary>
    public void RecoverSuperArmorImmediately()
    {
        // Starts the three-phase sequence driven by UpdateRecoverSuperArmorImmediately: a
        // one-second break, a refill lasting SuperArmorEmptyRecoveryInterval seconds, then one
        // more second before the flag clears.
        if (IsRecoverSyperArmorImmediately) return;
        if (IsDead()) return;

        // Points of super armor restored per second, so the full bar refills over
        // SuperArmorEmptyRecoveryInterval. Max 1000 with interval 5 gives 200 per second.
        recoverImmediatelySpeed = Properties.MaxSuperArmor.Value / refdata.SuperArmorEmptyRecoveryInterval;
        // The UI effect anchor is resolved once and cached until Clear. It is the hit-position
        // transform when there is one, otherwise the actor's root transform.
        if (superArmorEffectPosAdjust == null)
        {
            superArmorEffectPosAdjust = actor.AttackedDeal.hitPos;
            if (superArmorEffectPosAdjust == null)
            {
                superArmorEffectPosAdjust = actor.transform;
            }
        }
        // Players and other actors get the same break effect at half the actor's height. Bosses
        // also trigger a time slow through PostEffect first.
        if (ActorType == EActorType.Player)
        {
            superArmorEffect = Singleton<SFXPlay>.Instance.PlayWorldToUIEffect(superArmorEffectPosAdjust.gameObject, MOB_BATI_BREAK, actor.GetHeight() * 0.5f, Vector3.zero);

        }
        else
        {
            if (ActorType == EActorType.Boss)
            {
                SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(1, 0.2f);
            }
            superArmorEffect = Singleton<SFXPlay>.Instance.PlayWorldToUIEffect(superArmorEffectPosAdjust.gameObject, MOB_BATI_BREAK, actor.GetHeight() * 0.5f, Vector3.zero);
        }

        superArmorBuffEffect = Singleton<SFXPlay>.Instance.PlayBuffEffect(actor.gameObject, BUFF_BATI_BREAK, Vector3.zero, actor.GetHeight());

        // Restarts the phase machine at phase 0 and zeroes the delay and refill accumulators it
        // shares with the gradual refill.
        superArmorStep = 0;
        recoverSuperArmorDelay = 0;
        recoverSuperArmorInterval = 0;
        IsRecoverSyperArmorImmediately = true;
    }

    /// <summary>
    /// Seconds elapsed in the current wait. Both refill modes use it.
    /// </summary>
    float recoverSuperArmorDelay;

    /// <summary>
    /// In gradual mode, seconds since the last rhythm step. In break-and-refill mode, reused as the
    /// float accumulator of restored super armor.
    /// </summary>
    float recoverSuperArmorInterval;

    /// <summary>
    /// Index of the next entry in SuperArmorRecoverRhythm for the gradual refill.
    /// </summary>
    int recoverSuperArmorRhythmIdx;

    float recoverImmediatelySpeed;

    /// <summary>
    /// Cached transform the break and recovery UI effects follow. It is null until the first break.
    /// </summary>
    private Transform superArmorEffectPosAdjust;

    private EffectCtrl superArmorEffect;

    private EffectCtrl superArmorBuffEffect;

    /// <summary>
    /// Phase of the break-and-refill sequence: 0 break, 1 refill, 2 finish.
    /// </summary>
    private int superArmorStep;

    /// <summary>
    /// Stopped by OnHeal if it is still active.
    /// </summary>
    private GameObject healEffect;

    /// <summary>
    /// Effect resource names passed to SFXPlay for the break UI effect, the break buff effect and
    /// the recovery UI effect.
    /// </summary>
    public static string MOB_BATI_BREAK = "E_UI_PlayerBaiTiBreak_1";

    public static string BUFF_BATI_BREAK = "E_Buff_BaTiBreak_1";

    public static string BUFF_BATI_RECOVERY = "E_UI_PlayerBaiTiRecovery_1";

    /// <summary>
    /// Per-frame driver for both refill modes. Break-and-refill takes priority; the gradual refill
    /// only advances while no break sequence is active.
    /// </summary>
    public void UpdateRecoverSuperArmor()
    {
        if (IsRecoverSyperArmorStep && !IsRecoverSyperArmorImmediately)
        {
            UpdateRecoverSuperArmorStep();
        }
        if (IsRecoverSyperArmorImmediately)
        {
            UpdateRecoverSuperArmorImmediately();
        }

        // The break or recovery effect lives on the UI canvas. Each frame it is moved to the
        // anchor's screen position, pushed onto the normal canvas plane, and turned toward the UI
        // camera.
        if (superArmorEffect)
        {
            superArmorEffect.transform.position = UI3DWidgetManager.WorldToUgui(superArmorEffectPosAdjust.transform.position);
            superArmorEffect.transform.position = superArmorEffect.transform.position.SetZ(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform.position.z);
            superArmorEffect.transform.LookAt(SingletonMonoBehaviour<UIRootThreeD>.Instance.mCamera.transform);
        }
    }


    /// <summary>
    /// Gradual refill. It waits SuperArmorRecoverDelay seconds, then every
    /// SuperArmorRecoveryInterval milliseconds adds the next rhythm percentage of max super armor.
    /// </summary>
    void UpdateRecoverSuperArmorStep()
    {
        
        recoverSuperArmorDelay += Time.deltaTime;
        // The delay is compared in seconds. The interval on the next check is configured in
        // milliseconds and multiplied by 0.001.
        if (recoverSuperArmorDelay < refdata.SuperArmorRecoverDelay) return;
        recoverSuperArmorInterval += Time.deltaTime;
        if (recoverSuperArmorInterval < refdata.SuperArmorRecoveryInterval * 0.001f) return;

        recoverSuperArmorInterval = 0;


        // Example: max 1000 with rhythm [10,20,30,40]. The first tick adds 100 (index 1), the
        // second adds 200 (300 in total, index 2). The third adds 300 (600); the index then
        // reaches Count-1 = 3, so the bar jumps to 1000. The last rhythm entry is never added as a
        // percentage.
        var _recoverRhythm = refdata.SuperArmorRecoverRhythm;
        float recoverPercent = _recoverRhythm[recoverSuperArmorRhythmIdx] * 0.01f;
        int superArmorValue = Properties.SuperArmor.Value;
        int maxSuperArmor = Properties.MaxSuperArmor.Value;
        int value = (int)(recoverPercent * maxSuperArmor);

        superArmorValue += value;
        if (superArmorValue >= maxSuperArmor)
        {
            superArmorValue = maxSuperArmor;
        }
        else if (++recoverSuperArmorRhythmIdx >= _recoverRhythm.Count - 1)
        {
            superArmorValue = maxSuperArmor;
        }

        //满血则停止恢复
        if (superArmorValue == maxSuperArmor)
        {
            IsRecoverSyperArmorStep = false;
        }

        Properties.SuperArmor.Value = superArmorValue;
        // The regain message is sent after every step, not only when the bar is full.
        MsgSender.SendMsg(SendType.ActorSuperArmorRegain, this);
    }

    /// <summary>
    /// Advances the break-and-refill phases. From phase 1 on it also raises super armor linearly at
    /// recoverImmediatelySpeed.
    /// </summary>
    void UpdateRecoverSuperArmorImmediately()
    {
        switch(superArmorStep)
        {
            // Phase 0 waits one second after the break before the refill starts. It then sets the
            // material's super-armor shader float to 4; the end of phase 1 resets it to 0.
            case 0://auto breack apply
                recoverSuperArmorDelay += Time.deltaTime;
                if (recoverSuperArmorDelay > 1.0f)
                {
                    recoverSuperArmorDelay = 0;
                    superArmorStep = 1;

                    if (actor.BodyRender && actor.BodyRender.material)
                    {
                        actor.BodyRender.material.SetFloat(global::Actor.baTiPropertyId, 4);
                    }
                }
                break;
            case 1://auto recover
                recoverSuperArmorDelay += Time.deltaTime;
                // Phase 1 lasts SuperArmorEmptyRecoveryInterval seconds. Its end swaps the break
                // buff effect for the recovery UI effect and restores the shader value.
                if (recoverSuperArmorDelay > refdata.SuperArmorEmptyRecoveryInterval)
                {
                    recoverSuperArmorDelay = 0;
                    superArmorStep = 2;
               

                    if (actor.BodyRender && actor.BodyRender.material)
                    {
                        actor.BodyRender.material.SetFloat(global::Actor.baTiPropertyId, 0);
                    }

                    Singleton<SFXPlay>.Instance.StopSfx(superArmorBuffEffect);
                    
                    superArmorEffect = Singleton<SFXPlay>.Instance.PlayWorldToUIEffect(superArmorEffectPosAdjust.gameObject, BUFF_BATI_RECOVERY, actor.GetHeight() * 0.5f, Vector3.zero);
                }
                break;

            case 2://finish
                recoverSuperArmorDelay += Time.deltaTime;
                // Phase 2 keeps the flag set for one extra second after the bar is refilled, so
                // the damage scaling and skipped super-armor damage in DealAttacked last that long
                // as well.
                if (recoverSuperArmorDelay >= 1f)
                {
                    IsRecoverSyperArmorImmediately = false;
                }
                break;
        }

        if (superArmorStep >= 1)
        {
            int superArmorValue = Properties.SuperArmor.Value;
            int maxSuperArmor = Properties.MaxSuperArmor.Value;
            if (superArmorValue < maxSuperArmor)
            {
                // The accumulator starts at 0 and grows by speed times frame time, and super armor
                // is set to its truncated value. At 200 per second, 2.5 seconds into phase 1 gives
                // 500. Once past max, the value is clamped and the regain message is sent.
                recoverSuperArmorInterval += recoverImmediatelySpeed * Time.deltaTime;
                if (recoverSuperArmorInterval > maxSuperArmor)
                {
                    superArmorValue = maxSuperArmor;
                    MsgSender.SendMsg(SendType.ActorSuperArmorRegain, this);
                }
                else
                {
                    superArmorValue = (int)recoverSuperArmorInterval;
                }
                Properties.SuperArmor.Value = superArmorValue;
            }   
        }
    }

    /// <summary>
    /// Resets the shader value and stops both effects. The recovery flags and phase are left as
    /// they are; Clear resets those.
    /// </summary>
    public void StopRecoverSuperArmor()
    {
        if (actor.BodyRender && actor.BodyRender.material != null)
        {
            actor.BodyRender.material.SetFloat(global::Actor.baTiPropertyId, 0);
        }
        if (superArmorEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(superArmorEffect);
            superArmorEffect = null;
        }
        if (superArmorBuffEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(superArmorBuffEffect);
            superArmorBuffEffect = null;
        }
    }

    /// <summary>
    /// 析构函数
    /// </summary>
    ~ActorInfo()
    {
        // A finalizer only drops references to the owner and parent. The managers and the Unity
        // objects are released by Clear and Destroy.
        __owner = null;
        parent = null;
    }
    #region private region

    /// <summary>
    /// Seconds the corpse stays on the ground, converted in Init from the configured hundredths.
    /// </summary>
    [HideInInspector]
    public float deadGroundTime = 1f;

    /// <summary>
    /// 初始化成员
    /// </summary>
    /// <param name="_refData"></param>
    /// <param name="_actor"></param>
    private void Init(RefActor _refData, Actor _actor)
    {
        // The order matters. refdata and actor must be set before Properties and the managers,
        // which receive this ActorInfo. The back link on the last line lets the Actor reach this
        // data.
        refdata = _refData;
        // The configured value is in hundredths of a second, so 150 becomes 1.5 seconds.
        deadGroundTime = _refData.deadGroundTime * 0.01f;
        actor = _actor;
        __instId = _actor.InstId;
        Properties = new ActorPropertiesInfo(this);

        #region 管理类对象创建
        BuffMgr = new ActorBuffManager(this);
        DotMgr = new ActorDotManager(this);
        ShieldMgr = new ActorShieldManager(this);
        SkillMgr = new ActorSkillManager(this);
        SummonMgr = new ActorSummonManager(this);
        HaloMgr = new ActorHaloManager(this);
        MarksMgr = new ActorMarksManager(this);
        energyPointManager = new EnergyPointManager(this);
        StarSoulMgr = new StarSoulManager(this);
        #endregion


        #region 一些开关量的状态设置(订阅模式更新相关数据)
        IsAlive = new ReactiveProperty<bool>();
        // IsAlive follows HP through the subscription, so observers see it turn false as soon as
        // Hp.Value drops to 0 or below.
        Properties.Hp.Subscribe((int x) =>
        {        
            IsAlive.Value = (x > 0);
        });

        IsCaptain = new ReactiveProperty<bool>(false);
        #endregion


		// Rage is bounded by the fourth stage ceiling from the general config. AddRage applies the
		// lower stage ceilings itself.
		Rage = new ActorReactiveProperty(RefGeneral.GetIntValue("RageSkillStageCeiling04"),0);


        // Sets Actor.ActorData. InitBattleProperties, Destroy and DealAttacked read that link
        // back.
        actor.ActorData = this;
    }

    /// <summary>
    /// 初始化相关战斗属性
    /// </summary>
    public virtual void InitBattleProperties(int _hp = -1, int _maxHp = -1, int _superArmor = -1, int _maxSuperArmor = -1, bool _isAlwaysShowLifeBar = false, string _name = "")
    {        
        // Defenders in async battles that are not summons take their HP and super-armor setup from
        // AsyncPvpActorInitProperties. Everyone else uses InitProperties. An argument of -1 is
        // passed through unchanged to either one.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle && actor.ActorData.FighterType == EFighterType.Defencer && !actor.IsSummonActor)
        {
            Properties.AsyncPvpActorInitProperties(_hp, _maxHp, _superArmor, _maxSuperArmor);
        }
        else {
            Properties.InitProperties(_hp, _maxHp, _superArmor, _maxSuperArmor);
        }
        // Only player actors in standalone play get a life bar here. DealAttacked and NetDealHurt
        // create one for any actor that has none when it is first hit.
        if(Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone && actor.ActorType == EActorType.Player)
        {
            actor.InitLifeBar(_isAlwaysShowLifeBar, _name);
        }
        actor.OnBorn();
        
    }

    /// <summary>
    /// 角色治疗时需执行的回调
    /// </summary>
    /// <param name="_hp"></param>
    public virtual void OnHeal(int _hpChg, bool _showHeal = true)
    {
        // Pass _showHeal false to change nothing on screen except stopping the heal effect.
        if (_showHeal)
        {
            ShowHealNum(_hpChg);
        }
        if (healEffect != null && healEffect.gameObject.activeInHierarchy)
        {
            healEffect.GetComponent<EffectCtrl>().StopEffect();
            healEffect = null;
        }
    }

    /// <summary>
    /// 角色受伤时需执行的回调
    /// </summary>
    /// <param name="_value"></param>
    public virtual void OnHurt(int _value, EAttackResult _eAttRes, List<int> _buffId, bool _showDamge = true)
    {
        // Hurt callbacks fire before the death check, so listeners also hear about the killing
        // blow.
        if (ActionCallBack_OnHurt.Count > 0)
        {
            ActionCallBack_OnHurt.Call(_value);
        }

        if(IsDead())
        {///角色死了
            return;
        }


        if (_showDamge)
        {
            // Only the first buff id is passed to the floating number. The value is negated, so
            // the negative hurt from DealAttacked shows as a positive number.
            if (_buffId != null && _buffId.Count > 0)
            {
                ShowHurtNum(-_value, _eAttRes, _buffId[0]);
            }
            else
            {
                ShowHurtNum(-_value, _eAttRes, -1);
            }            
        }
    }

    /// <summary>
    /// 角色死亡时需执行的回调
    /// </summary>
    public virtual void OnDead()
    {
        // Death callbacks run first, while the managers and the callback lists are still intact.
        // Clear, called at the end of this method, then empties all of them.
        if (ActionCallBack_OnDead.Count > 0)
        {
            ActionCallBack_OnDead.Call();
        }
        PushAct(ActionCmd.Stop());
		// The FMOD event path is built once from the reference id and cached. Id 1001 gives
		// "event:/1001/1001_death".
		if (string.IsNullOrEmpty(deadSound))
		{
			deadSound = string.Format("event:/{0}/{1}_death", Refdata.Id, Refdata.Id);
		}
        FMODUnity.RuntimeManager.PlayOneShot(deadSound, this.Position);
        Clear();
    }

	string deadSound = String.Empty;

    /// <summary>
    /// 当Actor消亡时，将会销毁对应的GameObject对象（对于特殊Actor，需重写该方法，执行特殊操做，减少PREFAB 的数量）
    /// </summary>
    public virtual void Destroy()
	{
		// Without an Actor there is nothing to release, so the deformation partner is not visited
		// either.
		if (this.Actor == null) return;

		// The GameObject goes back to the factory pool under the reference id. Create takes it
		// from there again and resets it.
		Singleton<ActorGoFactory>.Instance.Release(this.Refdata.Id, this.Actor.gameObject);

		if(this.Actor.AnimatorFSM != null)
			this.Actor.AnimatorFSM.Clear();
		if(this.Actor.Animator != null)
			this.Actor.Animator.enabled = false;
        // Clears combat state after the object is returned to the pool, but before the deformation
        // partner is handled.
        Clear();

        if (actor.DeformationActor != null)
        {
            ActorInfo deformationAcotorInfo = actor.DeformationActor.ActorData;
            // Both links are cut before the partner's Destroy runs. That call then finds no
            // DeformationActor and does not come back to this actor.
            actor.DeformationActor.DeformationActor = null;
            actor.DeformationActor = null;
            if (deformationAcotorInfo != null)
            {
                deformationAcotorInfo.Destroy();
            }   
        }
    }

    /// <summary>
    /// 检测是否可以施加伤害的目标
    /// </summary>
    /// <param name="_targetInfo"></param>
    /// <returns></returns>
    public bool CheckCanDamageTarget(ActorInfo _targetInfo, HitEffectTargetType _damageTargetType)
    {
        // Enemy means a different GroupID. Enemy and Allies split on that test, All accepts any
        // target, and any other target type rejects it.
        bool isTargetEnemy = this.IsEnemy(_targetInfo);
        switch (_damageTargetType)
        {
            case HitEffectTargetType.Enemy:
                return isTargetEnemy;
            case HitEffectTargetType.Allies:
                return !isTargetEnemy;
            case HitEffectTargetType.All:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// 检测是否可以施加效果的目标
    /// </summary>
    /// <param name="_targetInfo"></param>
    /// <returns></returns>
    public bool CheckCanEffectTarget(ActorInfo _targetInfo, HitEffectTargetType _effectTargetType)
    {
        // Uses the same rule as CheckCanDamageTarget, kept as a separate entry point for effect
        // targeting.
        bool isTargetEnemy = this.IsEnemy(_targetInfo);
        switch (_effectTargetType)
        {
            case HitEffectTargetType.Enemy:
                return isTargetEnemy;
            case HitEffectTargetType.Allies:
                return !isTargetEnemy;
            case HitEffectTargetType.All:
                return true;
            default:
                return false;
        }
    }


    /// <summary>
    /// One use counter per entry in RageSkill_1_Ids, in the same order.
    /// </summary>
    List<int> rangeUseTime = new List<int>();
	public List<int> RangeUseTime
	{
		get
		{
			// Built lazily as zeros sized to the rage-skill list. With an empty rage-skill list it
			// stays empty and is rebuilt on each access.
			if(rangeUseTime.Count == 0)
			{
				rangeUseTime = new List<int>();
				for(int i = 0;i < refdata.RageSkill_1_Ids.Count;i++)
				{
					rangeUseTime.Add(0);
				}
			}
			return rangeUseTime;
		}
	}

	/// <summary>
	/// Zeroes the counters in place and keeps the list length.
	/// </summary>
	public void ClearRangeUseTime()
	{
		for(int i = 0;i < rangeUseTime.Count;i ++)
		{
			rangeUseTime[i] = 0;
		}
	}

    /// <summary>
    /// A struct. Reading it from EnmityList gives a copy, so every change has to be stored back
    /// into the dictionary.
    /// </summary>
    public struct RelativelyEnmity
    {
        public float Enmity;
    }

    /// <summary>
    /// Threat per actor, keyed by InstId. CalculateAttackResult only adds damage to entries that
    /// already exist; entries are created outside the code shown.
    /// </summary>
    public Dictionary<int, RelativelyEnmity> EnmityList = new Dictionary<int, RelativelyEnmity>();


    /// <summary>
    /// Finds the skill's position in RageSkill_1_Ids and bumps the matching counter. With ids
    /// [501,502,503], skill 502 increments index 1. Skills not in the list are ignored.
    /// </summary>
    public void GrandTotalRangeUseTime(int _skillID)
	{
		if(refdata.RageSkill_1_Ids.IndexOf(_skillID) != -1)
		{
			int useCount = RangeUseTime[refdata.RageSkill_1_Ids.IndexOf(_skillID)];
			RangeUseTime[refdata.RageSkill_1_Ids.IndexOf(_skillID)] = useCount + 1;
		}
	}

    /// <summary>
    /// 计算伤害值
    /// </summary>
    /// <param name="_attackInfo"></param>
    private void CalculateAttackResult(AttackInfo _attackInfo)
    {
        // Outcome is only computed in standalone play. Otherwise result is left as the caller
        // filled it. Output goes into _attackInfo.result, where hurt is negative for damage and
        // positive for healing.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            RefSkillPhase casterMovieRefData = _attackInfo.skillPhaseInfo;
            ActorInfo casterActorInfo = _attackInfo.casterActorInfo;

            int casterPhylAttack = casterActorInfo.Properties.PhysAtk;
            int casterMagAttack = casterActorInfo.Properties.MagicAtk;
            int beCasterPhylDefence = this.Properties.PhysDef;
            int beCasterMagDefence = this.Properties.MagicDef;
            int crit = casterActorInfo.Properties.Crit.Value;
            int critdmgBonus = casterActorInfo.Properties.CritDamage.Value;
            // Called on this actor with the caster as argument. IsEnemy only compares GroupIDs, so
            // the answer is the same either way round.
            bool checkCanDamgeTarget = this.CheckCanDamageTarget(_attackInfo.casterActorInfo, _attackInfo.hitData.effectTargetType);

            int damage = 0;
            int superArmorDamage;
            int curePoint = 0;
            int _damage4Physics= 0;int _damage4Magic= 0;
            int damageByBuff = 0;
            int damageByDot = 0;
            // Stays -1 unless the player-skill branch below looks up a level. It is also passed to
            // any scene buff dropped on a kill.
            int skillLevel =- 1;
            int skillId = -1;
            if (casterMovieRefData != null)
            {
                // Skill percentages are stored times 10000, so 15000 means 150% of the attack
                // stat.
                float physDmgPercent = casterMovieRefData.PhysDmgPercent_f / 10000f;
                float magicDmgPercent = casterMovieRefData.MagicDmgPercent_f / 10000f;
                float physFixValue = casterMovieRefData.PhysDmg;
                float magicFixValue = casterMovieRefData.MagicDmg;
                ActorInfo hangActorInfo = casterActorInfo;
                skillId = _attackInfo.skillInfo.Id;
                // A summon's skill is treated as the parent's skill of the same slot. Summon skill
                // 3415 with parent reference id 12 becomes 1215, so its level comes from the
                // parent.
                if (casterActorInfo.Actor.IsSummonActor && casterActorInfo.Parent != null)
                {
                    hangActorInfo = casterActorInfo.parent;
                    skillId = _attackInfo.skillInfo.Id % 100 + hangActorInfo.Refdata.Id * 100;
                }

                if(hangActorInfo.Refdata.ActorType == EActorType.Player)
                {
                    // The last two digits of the skill id mark its slot. Only slots 11 to 69 get
                    // skill-level scaling; other slots keep their base values.
                    int tempInt = _attackInfo.skillInfo.Id % 100;
                    if(tempInt > 10 && tempInt < 70)//是技能不是普攻
                    {
                        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                        {
                            skillLevel = HeroModule.BizHero.GetSkillLevel(hangActorInfo.refdata.Id, skillId);
                        }
                        else
                        {
                            var asyncDataInfo = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                            skillLevel = asyncDataInfo.GetPvpSkillLevel(hangActorInfo.refdata.Id,skillId, hangActorInfo.FighterType);
                        }
                        RefSkillLevel refSkillLevel = RefSkillLevel.GetRefData(skillId);
                        float physFixGrowthRate = refSkillLevel.PhyFixGrowthRate * 0.0001f;
                        float magFixGrowthRate = refSkillLevel.MagFixGrowthRate * 0.0001f;
                        float physPerGrowthRate = refSkillLevel.PhyPerGrowthRate * 0.0001f;
                        float magPerGrowthRate = refSkillLevel.MagPerGrowthRate * 0.0001f;
                        // Percent growth is linear per level above 1. At level 3 with a growth
                        // rate of 500 (0.05), the percentage is multiplied by 1.1.
                        physDmgPercent *= (1 + (skillLevel - 1) * physPerGrowthRate);
                        magicDmgPercent *= (1 + (skillLevel - 1) * magPerGrowthRate);
                        // Flat growth uses a power. Level 3 with a rate of 5000 (0.5) multiplies
                        // by 1 + 2^0.5, about 2.41. At level 1 with a positive rate, Pow returns 0
                        // and the flat value is unchanged.
                        physFixValue *= (1 + Mathf.Pow((skillLevel - 1), physFixGrowthRate));
                        magicFixValue *= (1 + Mathf.Pow((skillLevel - 1), magFixGrowthRate));
                    }

                    // Skills that cost team energy are also boosted by the caster's unique weapon
                    // level. The growth rates are applied as plain fractions.
                    if (_attackInfo.skillInfo.CostTeamSkillEnerge > 0)
                    {
                        // One reference id is mapped to another before the weapon lookup. All
                        // other ids are used as they are.
                        var _heroId = _attackInfo.casterActorInfo.refdata.Id != 1151 ? _attackInfo.casterActorInfo.refdata.Id : 115;
                        var itemLevel = HeroModule.BizHero.GetUniqueWeaponLevelById(_heroId);
                        // The weapon row key is level plus hero id times 100. Hero 12 at weapon
                        // level 3 reads row 1203. An id of 0 means no row, and no bonus is
                        // applied.
                        var refData = RefUniqueWeaponConf.GetRefData(itemLevel + _heroId * 100);
                        if(refData.id != 0)
                        {
                            physDmgPercent *= (1 + refData.perGrowthRate);
                            magicDmgPercent *= (1 + refData.perGrowthRate);
                            physFixValue *= (1 + refData.conGrowthRate);
                            magicFixValue *= (1 + refData.conGrowthRate);
                        }
                        
                    }
                }

                // Physical hits use physical defence for both the physical and the magical attack
                // parts. Only the flat physical value is added.
                if (casterMovieRefData.DamageType == DamageType.PhysDmg)
                {
                    
                    int physDmgReduction = this.Properties.Get(ActorPropertyType.PhysDmgReduction).Value;
                    // A reduction of 9999 or more shows an immunity notice. The damage itself
                    // still goes through the multipliers below.
                    if(physDmgReduction >= 9999)//免疫物理伤害飘字
                    {
                        Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(actor,GameMessage.GetLang("ImmunePhysicalDamage"));
                    }

                    // Each part is the larger of attack minus half the defence and a tenth of the
                    // attack. Physical attack 1000 against defence 600 gives max(700, 100) = 700;
                    // at 150% that is 1050, plus a flat 50 gives 1100.
                    damage = (int)(Mathf.Max(casterPhylAttack - beCasterPhylDefence * 0.5f, (int)(casterPhylAttack * 0.1f)) * physDmgPercent +
                                    Mathf.Max(casterMagAttack - beCasterPhylDefence * 0.5f, (int)(casterMagAttack * 0.1f)) * magicDmgPercent
                                    + physFixValue);
                    // Defence ignore is applied here as a flat multiplier after the formula. 1000
                    // points raises damage by 10%.
                    damage = (int)(damage * (1 + casterActorInfo.Properties.PhyDefIgnore / 10000f));
                    if (casterMovieRefData.AttackType == AttackType.Normal)
                    {
                        //普攻属性加成
                        damage = (int)(damage * (1 + casterActorInfo.Properties.NormalAtkDmgBounus / 10000f - Properties.NormalAtkDmgReduction / 10000f));
                    }
                    else if (casterMovieRefData.AttackType == AttackType.Skill)
                    {
                        //技能属性加成
                        damage = (int)(damage * (1 + casterActorInfo.Properties.SkillDmgBounus / 10000f - Properties.SkillDmgReduction / 10000f));
                    }
                    //物理伤害属性加成
                    damage = (int)(damage * (1 + casterActorInfo.Properties.PhysDmgBounus / 10000f - Properties.PhysDmgReduction / 10000f));
                    // Shields run last, after all bonus and reduction multipliers. Whatever they
                    // do not absorb stays in damage.
                    this.CalulateShield(DamageType.PhysDmg, ref damage, casterMovieRefData);

                    _damage4Physics = damage;
                }
                else if (casterMovieRefData.DamageType == DamageType.MagicDmg)
                {
                    int magicDmgReduction = this.Properties.Get(ActorPropertyType.MagicDmgReduction).Value;
                    if (magicDmgReduction >= 9999)//免疫魔法伤害飘字
                    {
                        Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(actor, GameMessage.GetLang("ImmuneMaigcDamage"));
                    }

                    // Magic hits use the same shape with magic defence against both attack stats,
                    // and add the flat magic value.
                    damage = (int)(Mathf.Max(casterPhylAttack - beCasterMagDefence * 0.5f, (int)(casterPhylAttack * 0.1f)) * physDmgPercent + 
                                    Mathf.Max(casterMagAttack - beCasterMagDefence * 0.5f, (int)(casterMagAttack * 0.1f)) * magicDmgPercent 
                                    + magicFixValue);
                    damage = (int)(damage * (1 + casterActorInfo.Properties.MagicDefIgnore / 10000f));
                    if (casterMovieRefData.AttackType == AttackType.Normal)
                    {
                        //普攻属性加成
                        damage = (int)(damage * (1 + casterActorInfo.Properties.NormalAtkDmgBounus / 10000f - Properties.NormalAtkDmgReduction / 10000f));
                    }
                    else if (casterMovieRefData.AttackType == AttackType.Skill)
                    {
                        //技能属性加成
                        damage = (int)(damage * (1 + casterActorInfo.Properties.SkillDmgBounus / 10000f - Properties.SkillDmgReduction / 10000f));
                    }
                    //魔法法伤害属性加成
                    damage = (int)(damage * (1 + casterActorInfo.Properties.MagicDmgBounus / 10000f - Properties.MagicDmgReduction / 10000f));
                    this.CalulateShield(DamageType.MagicDmg, ref damage, casterMovieRefData);
                    _damage4Magic = damage;
                }
                else if (casterMovieRefData.DamageType == DamageType.Both)
                {
                    // Mixed hits are computed as two separate parts, each against its own defence
                    // and with its own flat value and bonuses. Then the magic part passes the
                    // shields first, and the physical part after it.
                    int physDmgReduction = this.Properties.Get(ActorPropertyType.PhysDmgReduction).Value;
                    if (physDmgReduction >= 9999)//免疫物理伤害飘字
                    {
                        Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(actor, GameMessage.GetLang("ImmunePhysicalDamage"));
                    }

                    int magicDmgReduction = this.Properties.Get(ActorPropertyType.MagicDmgReduction).Value;
                    if (magicDmgReduction >= 9999)//免疫魔法伤害飘字
                    {
                        Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(actor, GameMessage.GetLang("ImmuneMaigcDamage"));
                    }

                    _damage4Physics = (int)(Mathf.Max(casterPhylAttack - beCasterPhylDefence * 0.5f, (int)(casterPhylAttack * 0.1f)) * physDmgPercent + physFixValue);
                    _damage4Magic = (int)(Mathf.Max(casterMagAttack - beCasterMagDefence * 0.5f, (int)(casterMagAttack * 0.1f)) * magicDmgPercent + magicFixValue);

                    _damage4Magic = (int)(_damage4Magic * (1 + casterActorInfo.Properties.MagicDefIgnore / 10000f));
                    _damage4Physics = (int)(_damage4Physics * (1 + casterActorInfo.Properties.PhyDefIgnore / 10000f));
                    if (casterMovieRefData.AttackType == AttackType.Normal)
                    {
                        //普攻属性加成
                        _damage4Physics = (int)(_damage4Physics * (1 + casterActorInfo.Properties.NormalAtkDmgBounus / 10000f - Properties.NormalAtkDmgReduction / 10000f));
                        _damage4Magic = (int)(_damage4Magic * (1 + casterActorInfo.Properties.NormalAtkDmgBounus / 10000f - Properties.NormalAtkDmgReduction / 10000f));
                    }
                    else if (casterMovieRefData.AttackType == AttackType.Skill)
                    {
                        //技能属性加成
                        _damage4Physics = (int)(_damage4Physics * (1 + casterActorInfo.Properties.SkillDmgBounus / 10000f - Properties.SkillDmgReduction / 10000f));
                        _damage4Magic = (int)(_damage4Magic * (1 + casterActorInfo.Properties.SkillDmgBounus / 10000f - Properties.SkillDmgReduction / 10000f));
                    }
                    _damage4Physics = (int)(_damage4Physics * (1 + casterActorInfo.Properties.PhysDmgBounus / 10000f - Properties.PhysDmgReduction / 10000f));
                    _damage4Magic = (int)(_damage4Magic * (1 + casterActorInfo.Properties.MagicDmgBounus / 10000f - Properties.MagicDmgReduction / 10000f));
                    this.CalulateShield(DamageType.MagicDmg, ref _damage4Magic, casterMovieRefData);
                    this.CalulateShield(DamageType.PhysDmg, ref _damage4Physics, casterMovieRefData);
                    damage = _damage4Physics + _damage4Magic;
                }
                else if (casterMovieRefData.DamageType == DamageType.Cure)
                {
                    // Healing ignores defence: both attack stats times their percentages plus both
                    // flat values. The caster's CureFix and the target's CureBounus, both per
                    // 10000, then scale it.
                    curePoint = (int)(casterPhylAttack * physDmgPercent + physFixValue + (int)(casterMagAttack * magicDmgPercent) + magicFixValue);
                    curePoint = (int)(curePoint * (1 + casterActorInfo.Properties.CureFix / 10000f + Properties.CureBounus / 10000f));
                }

                // 超级霸体伤害值，SuperDamage < 0时不做加成换算
                if (casterMovieRefData.SuperDamage >= 0)
                {
                    // Super-armor damage scales with the caster's bonus minus the target's
                    // reduction, with the factor never below 0.1. Base 200 with reduction 15000
                    // gives max(0.1, -0.5) × 200 = 20. A negative base is kept as is.
                    superArmorDamage = (int)(casterMovieRefData.SuperDamage * Mathf.Max(0.1f, 1.0f + casterActorInfo.Properties.SuperArmorDmgBounus / 10000f - Properties.SuperArmorDmgReduction / 10000f));
                }
                else
                {
                    superArmorDamage = casterMovieRefData.SuperDamage;
                }

                // Super armor has its own shield type and is processed for every configured hit.
                this.CalulateShield(DamageType.SuperAmmor, ref superArmorDamage, casterMovieRefData);

            }
            else
            {
                //此处为代码手动写的技能伤害，抛射物或瞬移打人时
                damage = _attackInfo.hitData.damage;
                // Hits without a skill phase, such as projectiles or dashes, take their damage
                // straight from hitData. Only the super-armor part is scaled, with the same floor
                // of 0.1 as above.
                superArmorDamage = (int)(_attackInfo.hitData.SuperArmorDamage * Mathf.Max(0.1f, 1.0f + casterActorInfo.Properties.SuperArmorDmgBounus / 10000f - Properties.SuperArmorDmgReduction / 10000f));//换算成超级霸体系数
                // The Both type here only hits the combined shield, not the separate physical or
                // magic shields.
                this.CalulateShield(DamageType.Both, ref damage, casterMovieRefData);
                this.CalulateShield(DamageType.SuperAmmor, ref superArmorDamage, casterMovieRefData);
            }

            
            if (casterMovieRefData != null)
            {
                // skillId is reset to the raw skill id, replacing the summon remap used for the
                // level lookup.
                skillId = _attackInfo.skillInfo.Id;
                // The first configured buff found on the target adds one bonus, equal to damage
                // times ExtraDamageByBuff_f per 10000. The ids of that buff's effects are recorded
                // in the result.
                foreach (int buffSet in casterMovieRefData.BuffSetForDamage)
                {
                    bool foundBuff = false;
                    foreach (int buffId in BuffMgr.BuffDict.Keys)
                    {
                        if (buffId == buffSet)
                        {
                            damageByBuff = damage * casterMovieRefData.ExtraDamageByBuff_f / 10000;
                            List<BuffEffect> buffEffect = BuffMgr.BuffDict[buffId];
                            List<int> tempList = new List<int>();
                            for (int i = 0; i < buffEffect.Count; ++i)
                            {
                                tempList.Add(buffEffect[i].BuffId);
                            }
                            _attackInfo.result.enhanceDamageBuffId = tempList;
                            foundBuff = true;
                            break;
                        }
                    }
                    if (foundBuff)
                    {
                        break;
                    }
                }

                // Dot sets are 1-based pile indices, and each active pile adds its own bonus.
                // Damage 1000 with ExtraDamageByDot_f 2000 and two active piles adds 400.
                foreach (int dotSet in casterMovieRefData.DotSetForDamage)
                {
                    int curIndex = dotSet - 1;
                    if (curIndex < DotMgr.DotPileArray.Length && DotMgr.DotPileArray[curIndex] != null)
                    {
                        damageByDot += damage * casterMovieRefData.ExtraDamageByDot_f / 10000;
                    }
                }


                // If the target carries any buff from BuffSetForBuff, every id in ExtraBuffByBuff
                // is added to it as a buff, credited to the caster.
                foreach (int buffSet in casterMovieRefData.BuffSetForBuff)
                {
                    bool foundBuff = false;
                    foreach (int buffId in BuffMgr.BuffDict.Keys)
                    {
                        if (buffId == buffSet)
                        {
                            foundBuff = true;
                            break;
                        }
                    }
                    if (foundBuff)
                    {
                        foreach (int buff in casterMovieRefData.ExtraBuffByBuff)
                        {
                            BuffMgr.AddBuff(buff, skillId, casterActorInfo.Actor);
                        }
                        break;
                    }
                }


                // If the target carries any buff from BuffSetForDot, each id in ExtraBuffByBuff is
                // given to the target's DOT manager, with the caster as source.
                foreach (int dotSet in casterMovieRefData.BuffSetForDot)
                {
                    bool foundBuff = false;
                    foreach (int buffId in BuffMgr.BuffDict.Keys)
                    {
                        if (buffId == dotSet)
                        {
                            foundBuff = true;
                            break;
                        }
                    }
                    if (foundBuff)
                    {
                        foreach (int buff in casterMovieRefData.ExtraBuffByBuff)
                        {
                            DotMgr.Add(buff, casterActorInfo.Actor.ActorData, skillId);
                        }
                        break;
                    }
                }
            }


            // The buff and DOT bonuses were computed from the damage before either was added, so
            // they do not compound.
            damage = damage + damageByBuff;
            damage = damage + damageByDot;

            // Only an existing threat entry for the caster grows, by the damage before crits. A
            // caster with no entry gains no threat here.
            if (EnmityList.Count>0)
            {
                if (EnmityList.ContainsKey(casterActorInfo.InstId))
                {
                    var RelativelyEnmity = EnmityList[casterActorInfo.InstId];
                    RelativelyEnmity.Enmity = RelativelyEnmity.Enmity + damage;
                    EnmityList[casterActorInfo.InstId] = RelativelyEnmity;
                }
            }

            EAttackResult eAttackRes = EAttackResult.Normal;

			// Star-soul effects can change the crit chance before the roll.
			_attackInfo.casterActorInfo.StarSoulMgr.TriggerWhenCalCulateCritRate(this, ref crit);
		

            // Random.Range with ints excludes the upper bound, so the roll is 1 to 9999. Crit 3000
            // against resist 500 crits on rolls 1 to 2499, about 25%.
            int critcalRandom = UnityEngine.Random.Range(1, 10000);
            if (critcalRandom < crit - Properties.CritResist.Value)
            {
                // A crit replaces damage with damage times (crit damage minus crit damage resist)
                // per 10000. 15000 minus 2000 turns 1000 into 1300.
                damage = (int)((critdmgBonus / 10000f - Properties.CritDmgResist/10000f  ) * damage);
                eAttackRes = EAttackResult.Critical;
                Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddCritTime(_attackInfo.casterActorInfo, 1);
                _attackInfo.casterActorInfo.StarSoulMgr.TriggerWhenCritDamage(this, ref damage);
            }

            int stealAttackValue = 0;
            int reflectDMgValue = 0;
            // From here damage is treated as a positive amount. Leech, reflect and the final
            // negation depend on that.
            damage = Mathf.Abs(damage);
            if (casterMovieRefData != null)
            {
                // Leech depends on the attack type. Normal attacks use NormalAtkLeech and skills
                // use SkillLeech, both per 10000 of the final damage.
                if (casterMovieRefData.AttackType == AttackType.Normal)
                {
                    stealAttackValue = (int)(damage * (casterActorInfo.Properties.NormalAtkLeech / 10000f));
                }
                else if (casterMovieRefData.AttackType == AttackType.Skill)
                {
                    stealAttackValue = (int)(damage * (casterActorInfo.Properties.SkillLeech / 10000f));
                }
            }
            // Reflect comes off the same damage, and the net value decides the result. Damage 1000
            // with 10% leech and 5% reflect gives +50, which heals the caster; a negative net
            // damages it instead.
            reflectDMgValue = (int)(damage * (Properties.DmgRefelect / 10000f));
            int stealValue = stealAttackValue - reflectDMgValue;
            // 伤害结果
            this.DealWithMarksEffect(_attackInfo, ref damage, ref eAttackRes);
            if (stealValue > 0)
            {
                AttackResultInfo _hurtInfoAttacker = new AttackResultInfo();
                _hurtInfoAttacker.hurt = stealValue;
                casterActorInfo.Properties.Hp.Value += stealValue;
                casterActorInfo.OnHeal(_hurtInfoAttacker.hurt);
            }
            else if (stealValue < 0)
            {
                // Reflected damage skips casters that are invincible, already dead, or traps. The
                // number is hidden for phases whose ComboCount is 0.
                if (!casterActorInfo.actor.IsInvincible() && !casterActorInfo.IsDead() && !(casterActorInfo.Actor is TrapActor))
                {
                    AttackResultInfo _hurtInfoAttacker = new AttackResultInfo();
                    _hurtInfoAttacker.hurt = stealValue;
                    casterActorInfo.Properties.Hp.Value += stealValue;
                    bool showDamage = true;
                    if (casterMovieRefData != null)
                    {
                        showDamage = casterMovieRefData.ComboCount != 0;
                    }
                    // The caster only plays a hurt reaction and hit effect when it has no super
                    // armor at all, or is in the break-and-refill sequence.
                    if (casterActorInfo.Properties.Get(ActorPropertyType.MaxSuperArmor).Value != 0 && casterActorInfo.IsRecoverSyperArmorImmediately || casterActorInfo.Properties.Get(ActorPropertyType.MaxSuperArmor).Value == 0)
                    {
                        casterActorInfo.Actor.Hurt();
                        //被反伤的受击震屏
                        if (casterActorInfo.Actor.AttackedDeal != null)
                        {
                            casterActorInfo.Actor.AttackedDeal.ShowHitEffect();
                        }
                    }
                    casterActorInfo.OnHurt(_hurtInfoAttacker.hurt, _hurtInfoAttacker.attackResult, _hurtInfoAttacker.enhanceDamageBuffId, showDamage);
                }
            }
            if (_attackInfo.hitData != null)
            {
                _attackInfo.result.hitEffect = _attackInfo.hitData.hitEffect;
            }
            // A positive heal makes this a healing result whatever the targeting. Only player
            // casters record cure statistics. Star-soul hooks on both sides can then change the
            // amount.
            if (curePoint > 0)
            {
                _attackInfo.result.hurt = curePoint;
                _attackInfo.result.superArmorDamage = superArmorDamage;
                _attackInfo.result.attackResult = eAttackRes;
				if(casterActorInfo.ActorType == EActorType.Player)
				{
					Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddCure(casterActorInfo, curePoint);
					Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddUndertakeCure(this, curePoint);
				}
                if (casterMovieRefData != null)
                {
                    for (int i = 0; i < casterMovieRefData.Buffs.Count; ++i)
                    {
                        _attackInfo.result.buffIds.Add(casterMovieRefData.Buffs[i]);
                    }
                }
				_attackInfo.casterActorInfo.StarSoulMgr.TriggerWhenAddCure(this, ref _attackInfo.result.hurt);
				this.StarSoulMgr.TriggerWhenReceiveCure(_attackInfo.casterActorInfo, ref _attackInfo.result.hurt);
            }
            else if (checkCanDamgeTarget && _attackInfo.hitData.effectTargetType == HitEffectTargetType.Enemy)
            {
                //处理受击者的身体状态对伤害的影响
                DealWithBodyStateHurt(_attackInfo, ref damage, ref eAttackRes);
                // Before this hit is applied, checks whether it will be lethal. If so it sends the
                // boss-death message, may drop the skill's scene buff, and flags rage-skill kills
                // on defenders.
                if (Properties.Hp.Value - damage <= 0 && _attackInfo.skillInfo != null)
                {
                    if (ActorType == EActorType.Boss)
                    {
                        MsgSender.SendMsg(SendType.BossDeathByActorOrSkill, casterActorInfo.refdata.Id, _attackInfo.skillInfo.Id);
                    }

                    // The drop chance is a 0-1 fraction compared with a uniform roll. A rate of
                    // 0.3 drops on about 30% of kills.
                    if (_attackInfo.skillInfo.DropItemWhenKill != 0 && _attackInfo.skillInfo.DropItemRate >= UnityEngine.Random.Range(0f,1f))
                    {
                        RefSceneBuff.CreateSceneBuff(_attackInfo.skillInfo.DropItemWhenKill, actor.Position, skillLevel);
                    }
                    if(FighterType == EFighterType.Defencer && (casterActorInfo.Refdata.RageSkill_1_Ids.Contains(_attackInfo.skillInfo.Id) || casterActorInfo.Refdata.RageSkill_2_Ids.Contains(_attackInfo.skillInfo.Id)))
                    {//使角色死亡的是怒气技能
                        MsgSender.SendMsg(SendType.StarRatingRageKill);
                    }
                }
                // Damage dealt while the target is lying down and damage dealt during its break
                // sequence go to the star-rating system.
                if (actor.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Lie"))
                {
                    MsgSender.SendMsg(SendType.StarRatingKnockDownDamage, damage);
                }
                if(IsRecoverSyperArmorImmediately && ActorType == EActorType.Boss && FighterType == EFighterType.Defencer)
                {
                    MsgSender.SendMsg(SendType.StarRatingPobatiDamage, damage);
                }
                    
                // 判断PowerStorage
                if (_attackInfo.skillPhaseInfo != null)
                {
					// Energy use is configured as three values: the energy point id followed by
					// two arguments for UseEnergyPointCalculateDamge.
					var useEnergyId = _attackInfo.skillPhaseInfo.useEnergyId;
					if (useEnergyId != null && useEnergyId.Count == 3 )
					{
						var energyPoint = _attackInfo.casterActorInfo.energyPointManager.Get(_attackInfo.skillPhaseInfo.useEnergyId[0]);
						if (energyPoint != null)
						{
							energyPoint.UseEnergyPointCalculateDamge(useEnergyId[1], useEnergyId[2], ref damage);
						}
					}
				
                }
                // Damage is stored as negative hurt. DealAttacked adds hurt to HP, so negative
                // values take HP away.
                _attackInfo.result.hurt = -damage;
                _attackInfo.result.superArmorDamage = superArmorDamage;
                _attackInfo.result.attackResult = eAttackRes;
                if (_attackInfo.result.hurt < 0)
                {
                    // hitDir points from the caster to this actor. A non-negative dot product with
                    // this actor's facing means the hit came from behind or from the side; only
                    // then is the SpecailSkill control removed.
                    Vector3 myDir = this.actor.Direction;
                    Vector3 hitDir = this.actor.Position - _attackInfo.hitCasterPosition;
                    myDir.y = 0;
                    hitDir.y = 0;
                    if (Vector3.Dot(myDir, hitDir) >= 0)
                    {
                        //判定角色是否处于说话状态，处于说话状态则停止技能
                        if (this.actor.UnderControlMgr.HasUnderControl(UnderControl.SpecailSkill))
                        {
                            this.actor.UnderControlMgr.DelUnderControl(UnderControl.SpecailSkill);
                        }
                    }
                }
				// Player summons and spirits credit damage to their Owner. Other player actors
				// credit themselves and also record the damage this actor took.
				if (casterActorInfo.ActorType == EActorType.Player)
				{
					if (casterActorInfo.actor.IsSummonActor || casterActorInfo.actor.isSpirit )
					{
						Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddDamage(casterActorInfo.Owner, damage);
					}
					else
					{
						Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddDamage(casterActorInfo, damage);
						Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddUndertakeDamage(this, damage);
					}
				}
                if (casterMovieRefData != null)
                {
                    for (int i = 0; i < casterMovieRefData.Buffs.Count; ++i)
                    {
                        _attackInfo.result.buffIds.Add(casterMovieRefData.Buffs[i]);
                    }
                }


				Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddAttackTime(_attackInfo.casterActorInfo,1);
				Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddAttackedTime(this, 1);	
            }
            else
            {
                // Neither healing nor a valid hostile hit, for example an ally hit by an
                // enemy-only phase, so the result is zeroed.
                _attackInfo.result.hurt = 0;
                _attackInfo.result.superArmorDamage = 0;
                _attackInfo.result.attackResult = EAttackResult.Normal;
            }

            // Hit reactions are considered only when the target is alive and still has super armor
            // after the phase's IgnoreSuperArmor.
            bool hideHitEffect = this.IsDead();
            if (casterMovieRefData != null)
            {
                hideHitEffect = hideHitEffect || this.Properties.MaxSuperArmor.Value - casterMovieRefData.IgnoreSuperArmor <= 0;
            }
            if (!hideHitEffect)
            {
                // A break-sequence actor configured with hitEffectRes suppresses the hit reaction,
                // as does any other actor with super armor. In both cases hitEffect becomes None.
                if ((this.IsRecoverSyperArmorImmediately && refdata.hitEffectRes) || (!this.IsRecoverSyperArmorImmediately && this.Properties.MaxSuperArmor.Value > 0))
                {
                    _attackInfo.result.hitEffect = EHitEffect.None;
                }
            }
            #region 巨型boss不能击退
            // Giant actors turn any effect ranked above None in the enum into a plain Hurt.
            if (this.refdata.giant && (int)(_attackInfo.result.hitEffect) > (int)(EHitEffect.None))
            {
                _attackInfo.result.hitEffect = EHitEffect.Hurt;
            }
            #endregion
        }
    }

    /// <summary>
    /// 计算护盾对伤害的影响
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_dmgValue"></param>
    /// <param name="_skill_phase"></param>
    private void CalulateShield(DamageType _type, ref int _dmgValue, RefSkillPhase _skill_phase)
    {
        //物理/魔法免疫盾：免疫1帧受击蓝色BUFF护盾
        ShieldEffect shield = this.ShieldMgr.Get(ShieldType.hit);
        // The instant "hit" shield takes priority. It absorbs the whole hit whatever its type, at
        // a cost of one life point.
        if (shield == null)
        {
            if (_type == DamageType.Both || _type == DamageType.MagicDmg || _type == DamageType.PhysDmg)
            {
                //魔法综合护盾：HP护盾 ＝ 魔法综合护盾ShiledID*1000
                shield = ShieldMgr.Get(ShieldType.phyMag);
                if (shield != null)
                {
                    // When a shield's Life goes below zero, the negative part comes back as
                    // leftover damage. A shield with 300 life against 500 damage ends at -200 and
                    // passes 200 on; if Life stays at 0 or above, the hit is fully absorbed.
                    shield.ReduceShieldLife(_dmgValue, _skill_phase);
                    if (shield.Life < 0)
                    {
                        _dmgValue = -(int)shield.Life;
                    }
                    else
                    {
                        _dmgValue = 0;
                        return;
                    }
                }
                // The typed physical or magic shield only sees what the combined shield let
                // through, and only when that amount is positive.
                if (_type == DamageType.PhysDmg)
                {
                    //物理护盾：物理伤害护盾 ＝ 物理护盾Shiled ID*100
                    shield = ShieldMgr.Get(ShieldType.phy);
                    if (shield != null && _dmgValue > 0)
                    {
                        shield.ReduceShieldLife(_dmgValue, _skill_phase);
                        if (shield.Life < 0)
                        {
                            _dmgValue = -(int)shield.Life;
                        }
                        else
                        {
                            _dmgValue = 0;
                            return;
                        }
                    }
                }
                else if(_type == DamageType.MagicDmg)
                {
                    //魔法护盾
                    shield = ShieldMgr.Get(ShieldType.mag);
                    if (shield != null && _dmgValue > 0)
                    {
                        shield.ReduceShieldLife(_dmgValue, _skill_phase);
                        if (shield.Life < 0)
                        {
                            _dmgValue = -(int)shield.Life;
                        }
                        else
                        {
                            _dmgValue = 0;
                            return;
                        }
                    }
                }
            }
            else
            {
                //霸体护盾：霸体护盾 ＝ 霸体护盾Shiled ID*10
                shield = ShieldMgr.Get(ShieldType.sArm);
                // Super-armor damage only meets the super-armor shield.
                if (shield != null && _dmgValue > 0)
                {
                    shield.ReduceShieldLife(_dmgValue, _skill_phase);
                    if (shield.Life < 0)
                    {
                        _dmgValue = -(int)shield.Life;
                    }
                    else
                    {
                        _dmgValue = 0;
                    }
                }
            }
        }
        else
        {
            // The hit shield turns all damage of this call to zero and loses one life point.
            _dmgValue = 0;
            shield.ReduceShieldLife(1, _skill_phase);
        }
    }

    /// <summary>
    /// 处理印记带来的伤害效果
    /// </summary>
    /// <param name="_attackInfo"></param>
    /// <param name="_damage"></param>
    private void DealWithMarksEffect(AttackInfo _attackInfo, ref int _damage, ref EAttackResult _attackResult)
    {
        // Called from CalculateAttackResult after crits and before the result is stored, so mark
        // bonuses multiply the post-crit damage.
        if (_attackInfo == null || _attackInfo.skillPhaseInfo == null)
        {
            return;
        }
        switch (_attackInfo.skillPhaseInfo.marksType)
        {
            case MarksType.AddHurtByMask:
                // Damage grows per mark level on the target. Level 2 with marksValue2 1500
                // multiplies by 1.3 and marks the result as a Buff hit.
                int level = this.MarksMgr.GetMarkLevel(_attackInfo.skillPhaseInfo.marksValue1);
                if (level > 0)
                {
                    _damage = (int)(_damage * (1 + level * _attackInfo.skillPhaseInfo.marksValue2 / 10000f));
                    _attackResult = EAttackResult.Buff;
                }
                break;
            case MarksType.AddMaskByHitTarget:
                // Each hit adds the mark named by marksValue2 to the target, without changing
                // damage.
                this.MarksMgr.AddMark(_attackInfo.skillPhaseInfo.marksValue2);
                break;
            case MarksType.AddMaskBySelfMask:
                // The target gets the mark only if the caster carries the mark named by
                // marksValue1.
                int casterMarkLevel = _attackInfo.casterActorInfo.MarksMgr.GetMarkLevel(_attackInfo.skillPhaseInfo.marksValue1);
                if (casterMarkLevel > 0)
                {
                    this.MarksMgr.AddMark(_attackInfo.skillPhaseInfo.marksValue2);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 处理因为角色身体状态对伤害带来的影响
    /// </summary>
    /// <param name="_attackInfo"></param>
    /// <param name="_damage"></param>
    private void DealWithBodyStateHurt(AttackInfo _attackInfo, ref int _damage, ref EAttackResult _attackResult)
    {
        // Runs only for hostile damage results, on the positive damage before it is negated.
        if (_attackInfo == null || _attackInfo.skillPhaseInfo == null)
        {
            return;
        }

        switch (_attackInfo.skillPhaseInfo.AddHurtByBodyState)
        {
            case HurtByBodyStateType.knockDown:
                if (actor.Animator.GetCurrentAnimatorStateInfo(0).IsTag("knockDown") ||
                    actor.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Lie") ||
                    actor.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Lie2Stand"))
                {
                    // A bonus percentage of 0.5 with a flat 100 turns 1000 into 1600. The
                    // percentage is used as a plain fraction. Animator tags show whether the
                    // target is knocked down or lying.
                    _damage = (int)(_damage * (1 + _attackInfo.skillPhaseInfo.AddHurtByBodyStateDmgPer)) + _attackInfo.skillPhaseInfo.AddHurtByBodyStateDmgVal;
                    _attackResult = EAttackResult.Buff;
                }
                break;
            case HurtByBodyStateType.knockFly:
                if (actor.Animator.GetCurrentAnimatorStateInfo(0).IsTag("knockFly") ||
                    actor.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Lie") ||
                    actor.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Lie2Stand"))
                {
                    _damage = (int)(_damage * (1 + _attackInfo.skillPhaseInfo.AddHurtByBodyStateDmgPer)) + _attackInfo.skillPhaseInfo.AddHurtByBodyStateDmgVal;
                    _attackResult = EAttackResult.Buff;
                }
                break;
        }
    }
    #endregion

    #region public region

    /// <summary>
    /// 处理所受的攻击
    /// </summary>
    /// <param name="_attackInfo"></param>
    public virtual void DealAttacked(AttackInfo _attackInfo)
    {

        // The outcome is computed only when both caster objects exist. Otherwise the result
        // already on the AttackInfo is used, such as the preset ones from HealByBuff and
        // HurtByBuff.
        if (_attackInfo.casterActor != null && _attackInfo.casterActorInfo != null)
        {
            CalculateAttackResult(_attackInfo);
        }

        //记录此次伤害
        DealSkillExtraEffectBeforeHurt(_attackInfo);
        // Any actor gets its life bar on its first hit.
        if (actor.LifeBar == null)
        {
            actor.InitLifeBar();
        }
        // Before-hurt callbacks see the computed result and can still change it before HP is
        // touched.
        if (ActionCallBack_BeforeHurt.Count > 0)
        {
            ActionCallBack_BeforeHurt.Call(this, _attackInfo);
        }

        // During the break-and-refill sequence damage is multiplied by the "ExtraDmgByBreakSa"
        // factor from the general config.
        if (_attackInfo.result.hurt < 0 && IsRecoverSyperArmorImmediately)
        {
            _attackInfo.result.hurt = Mathf.RoundToInt(RefGeneral.GetFloatValue("ExtraDmgByBreakSa") * _attackInfo.result.hurt);
        }

        // 累计下当前行为产生的伤害（策划限制ugc 使用的伤害小技巧，即增伤。）
        var _temp_m_hurt = _attackInfo.result.hurt;

        //ugc增伤
        if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode
            && _attackInfo.result.hurt < 0)
        {
            // UGC battles let their manager rescale the damage. _temp_m_hurt holds the value from
            // before that, so a reduced hit can later be shown as Resist.
            var _mgr =  Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;

            _mgr.CalculateHurtPersent(_attackInfo.casterActorInfo, this, ref _attackInfo.result.hurt);
        }
		int index = -1;
		if(_attackInfo.skillInfo != null)
		{
			// If the target's arms type is in the skill's restrainType list, hurt is multiplied by
			// the matching restrainDamagePer entry. With [2,5] and [1.5,0.8], a type-5 target
			// takes 80%.
			index = _attackInfo.skillInfo.restrainType.IndexOf(refdata.armsType);
		}
		
		if(index != -1)
        {
			_attackInfo.result.hurt = (int)(_attackInfo.result.hurt * _attackInfo.skillInfo.restrainDamagePer[index]);
		}  
		if(_attackInfo.casterActorInfo != null)
		{
			// Star-soul hooks on both sides can change the final amount, caster first and then
			// this actor.
			_attackInfo.casterActorInfo.StarSoulMgr.TriggerWhenHurtTarget(this,ref _attackInfo.result.hurt);
			this.StarSoulMgr.TriggerWhenHitted( _attackInfo.casterActorInfo,ref _attackInfo.result.hurt);
		}

        // HP is clamped at 0, and the life bar is hidden as soon as HP would go below zero.
        int hpValue = Properties.Hp.Value;

        hpValue += _attackInfo.result.hurt;

        if (hpValue < 0)
        {
            hpValue = 0;
            actor.HideLifeBar();
        }

        Properties.Hp.Value = hpValue;
        // Every hit stops a gradual super-armor refill.
        this.StopRecoverSuperArmorStep();
        //霸体值计算
        if (!IsRecoverSyperArmorImmediately)
        {
            // Super-armor damage is scaled per stage by caster type: boss, elite or mob. Other
            // casters, or a stage with no row, keep a factor of 1. During the break sequence no
            // super armor is taken.
            var guanqia = RefClgMobPropFix.GetRefData(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().StageData.Id);
            var dmgPropFix = 1f;//玩家攻击造成的霸体值伤害修正
            if (guanqia != null && _attackInfo.casterActor != null)
            {
                if (_attackInfo.casterActor.ActorType == EActorType.Boss)
                {
                    dmgPropFix = guanqia.bossSpArmDmgFix;
                }
                else if (_attackInfo.casterActor.ActorType == EActorType.Elite)
                {
                    dmgPropFix = guanqia.eliteSpArmDmgFix;
                }
                else if (_attackInfo.casterActor.ActorType == EActorType.Mob)
                {
                    dmgPropFix = guanqia.mobSpArmDmgFix;
                }
            }
            _attackInfo.result.superArmorDamage = (int)(_attackInfo.result.superArmorDamage * dmgPropFix);
            Properties.SuperArmor.Value -= _attackInfo.result.superArmorDamage;
        }

        bool showDmg = true;
        // UGC battles hide damage numbers unless a branch below turns them back on.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            showDmg = false;

		if (IsDead())
        {
            // Killing blows only report damage, never healing. Combo-less phases hide the number.
            if (_attackInfo.result.hurt <= 0)
            {
                if (_attackInfo.skillPhaseInfo != null)
                {
                    showDmg = _attackInfo.skillPhaseInfo.ComboCount != 0;
                }

                //UGC 模式下不计入真实伤害
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && _attackInfo.result.hurt > _temp_m_hurt)
                    _attackInfo.result.attackResult = EAttackResult.Resist;

                OnHurt(_attackInfo.result.hurt, _attackInfo.result.attackResult, _attackInfo.result.enhanceDamageBuffId, showDmg);
            }
            

            // Kill effects run, then all controls on the dead actor are removed.
            DealSkillExtraEffectWhenDead(_attackInfo);
            // 被击杀处理，去除所有控制
            actor.UnderControlMgr.DellAllUnderControl();

        }
        else
        {
            // A surviving target shows healing or damage depending on the sign of hurt.
            if (_attackInfo.result.hurt > 0)
            {
                this.OnHeal(_attackInfo.result.hurt, true);
            }
            else if (_attackInfo.result.hurt < 0)
            {
                if (_attackInfo.skillPhaseInfo != null)
                {
                    showDmg = _attackInfo.skillPhaseInfo.ComboCount != 0;
                }
				
                //UGC 模式下不计入真实伤害
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && _attackInfo.result.hurt > _temp_m_hurt)
                    _attackInfo.result.attackResult = EAttackResult.Resist;
                
                OnHurt(_attackInfo.result.hurt, _attackInfo.result.attackResult, _attackInfo.result.enhanceDamageBuffId, showDmg);
            }

            // 附加Buff,DOT,Shield
            if (_attackInfo.skillPhaseInfo != null)
            {
                // Buffs, DOTs and shields of the phase are applied only to a target that survived.
                // The phase's caster lists go to the caster's own managers.
                for (int i = 0; i < _attackInfo.skillPhaseInfo.Buffs.Count; ++i)
                {
                    this.BuffMgr.AddBuff(_attackInfo.skillPhaseInfo.Buffs[i], _attackInfo.skillInfo.Id, _attackInfo.casterActor);
                }

                for (int i = 0; i < _attackInfo.skillPhaseInfo.Dots.Count; ++i)
                {
                    this.DotMgr.Add(_attackInfo.skillPhaseInfo.Dots[i], _attackInfo.casterActor.ActorData, _attackInfo.skillInfo.Id);
                }

                for (int i = 0; i < _attackInfo.skillPhaseInfo.Shields.Count; ++i)
                {
                    this.ShieldMgr.Add(_attackInfo.skillPhaseInfo.Shields[i], _attackInfo.casterActor.ActorData);
                }

                // 被施法者身上的Buff，Dot，Shield
                for (int i = 0; i < _attackInfo.skillPhaseInfo.CasterBuffs.Count; ++i)
                {
                    _attackInfo.casterActor.ActorData.BuffMgr.AddBuff(_attackInfo.skillPhaseInfo.CasterBuffs[i], _attackInfo.skillInfo.Id, _attackInfo.casterActor);
                }

                for (int i = 0; i < _attackInfo.skillPhaseInfo.CasterDots.Count; ++i)
                {
                    _attackInfo.casterActor.ActorData.DotMgr.Add(_attackInfo.skillPhaseInfo.CasterDots[i], _attackInfo.casterActor.ActorData, _attackInfo.skillInfo.Id);
                }

                for (int i = 0; i < _attackInfo.skillPhaseInfo.CasterShields.Count; ++i)
                {
                    _attackInfo.casterActor.ActorData.ShieldMgr.Add(_attackInfo.skillPhaseInfo.CasterShields[i], _attackInfo.casterActor.ActorData);
                }
            }
        }
        // Combo hits count for any phase by the main hero. The second and third heroes only count
        // with their team skill.
        if (_attackInfo != null
            && _attackInfo.casterActorInfo != null
            && _attackInfo.skillPhaseInfo != null
            && _attackInfo.skillPhaseInfo.ComboCount > 0)
        {
            Actor player = Singleton<PlayerMgr>.Instance.GetMainHero();
            Actor player2 = Singleton<PlayerMgr>.Instance.GetSecondHero();
            Actor player3 = Singleton<PlayerMgr>.Instance.GetThirdHero();
            if (player != null && _attackInfo.casterActorInfo.Actor == player)
            {
                Singleton<HitCountMgr>.Instance.AddHitCount(_attackInfo.skillPhaseInfo.ComboCount, _attackInfo.skillPhaseInfo.hitBonusAdd);
            }
            if (player2 != null && _attackInfo.casterActorInfo.Actor == player2 &&
                _attackInfo.skillInfo.Id == player2.ActorData.Refdata.TeamSkillId)
            {
                Singleton<HitCountMgr>.Instance.AddHitCount(_attackInfo.skillPhaseInfo.ComboCount, _attackInfo.skillPhaseInfo.hitBonusAdd);
            }
            if (player3 != null && _attackInfo.casterActorInfo.Actor == player3 &&
                _attackInfo.skillInfo.Id == player3.ActorData.Refdata.TeamSkillId)
            {
                Singleton<HitCountMgr>.Instance.AddHitCount(_attackInfo.skillPhaseInfo.ComboCount, _attackInfo.skillPhaseInfo.hitBonusAdd);
            }
        }

        // 增加小队技能能量值
        if (Singleton<DungeonMgr>.Instance.TeamSkillAllowable && Singleton<PlayerMgr>.Instance.GetSecondHero() != null
            && Singleton<PlayerMgr>.Instance.IsTeamPlayer(actor.ActorData.refdata.Id))
        {
            // Team energy is gained when a team hero takes a hit. Limit 100, comboHurtM 1.5, hurt
            // 600 and max HP 3000 give 100 × 1.5 × (600/3000/3) = 10, before the hero's energy
            // bonus.
            int teamSkillEnergyAdd = (int)(TeamSkillManager.Instance.TeamEnergyUpperLimit * TeamSkillManager.Instance.comboHurtM
                * ((float)Mathf.Abs(_attackInfo.result.hurt) / (float)Properties.MaxHp.Value / 3f)
                  * (1 + Properties.TeamSkillEnergeBounus / 10000f));
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddTeamEngery(this, teamSkillEnergyAdd);
            TeamSkillManager.Instance.TeamEnergy += teamSkillEnergyAdd; 
        }
    }

    /// <summary>
    /// 处理受击前的额外效果
    /// </summary>
    /// <param name="_attackInfo"></param>
    private void DealSkillExtraEffectBeforeHurt(AttackInfo _attackInfo)
    {
        // Runs after the result is computed but before HP changes. Arguments come from the phase's
        // semicolon-separated extraEffectVals, and values that do not parse become 0.
        if (_attackInfo.skillPhaseInfo == null)
        {
            return;    
        }
        float argsValue = 0;
        float tempArgsValue = 0;
        float checkAngerVal = 0;
        UnderControl underControl;
        string[] argsArray = _attackInfo.skillPhaseInfo.extraEffectVals.Split(';');

        switch (_attackInfo.skillPhaseInfo.extraEffectType)
        {
            // Damage grows with distance from the caster. An argument of 0.1 at distance 5
            // multiplies hurt by 1.5.
            case AttackExtraEffectType.hurtByDis:
                float.TryParse(argsArray[0], out argsValue);
                float disToCaster = Vector3.Distance(_attackInfo.hitCasterPosition, this.Position);
                _attackInfo.result.hurt = (int)(_attackInfo.result.hurt * (1 + disToCaster * argsValue));
                break;
            // Rage drops by the argument and is clamped at 0.
            case AttackExtraEffectType.reduceAnger:
                float.TryParse(argsArray[0], out argsValue);
                checkAngerVal = __rage.Value;
                checkAngerVal -= argsValue;
                if (checkAngerVal < 0)
                {
                    checkAngerVal = 0;
                }
                __rage.Value = (int)checkAngerVal;
                break;
            // Same rage drain, but only when this actor is taunted by this caster.
            case AttackExtraEffectType.reduceAngerTauntBySelf:
                IUnderControl underControlEffect = actor.UnderControlMgr.GetEffect(UnderControl.Taunted);
                if (underControlEffect != null && underControlEffect.Caster != null && underControlEffect.Caster.InstId == _attackInfo.casterActor.InstId)
                {
                    float.TryParse(argsArray[0], out argsValue);
                    checkAngerVal = __rage.Value;
                    checkAngerVal -= argsValue;
                    if (checkAngerVal < 0)
                    {
                        checkAngerVal = 0;
                    }
                    __rage.Value = (int)checkAngerVal;
                }
                break;
            // Applies when this actor's HP fraction is above the caster's: hurt is multiplied by 1
            // + argument.
            case AttackExtraEffectType.addHurtWhenHpLowerThenTarget:
                if (HpRelationBetweenSelfAndCaster(_attackInfo.casterActorInfo) == E_RELATION.GreatThan)
                {
                    float.TryParse(argsArray[0], out argsValue);
                    _attackInfo.result.hurt = (int)(_attackInfo.result.hurt * (1 + argsValue));
                }
                break;
            // Applies when this actor's HP fraction is below the caster's.
            case AttackExtraEffectType.addHurtWhenHpHigherThenTarget:
                if (HpRelationBetweenSelfAndCaster(_attackInfo.casterActorInfo) == E_RELATION.LessThan)
                {
                    float.TryParse(argsArray[0], out argsValue);
                    _attackInfo.result.hurt = (int)(_attackInfo.result.hurt * (1 + argsValue));
                }
                break;
            // Arguments are a control name, parsed with Enum.Parse so an unknown name throws, and
            // a duration. Durations of 0.0001 or less are ignored.
            case AttackExtraEffectType.addControlDurationWhenHpLowerThenTarget:
                if (HpRelationBetweenSelfAndCaster(_attackInfo.casterActorInfo) == E_RELATION.GreatThan)
                {
                    underControl = (UnderControl)((int)(Enum.Parse(typeof(UnderControl), argsArray[0])));
                    float.TryParse(argsArray[1], out argsValue);
                    if (argsValue > 0.0001f)
                    {
                        actor.UnderControlMgr.AddUnderControl(underControl, argsValue, _attackInfo.casterActor, _attackInfo.skillPhaseInfo.CtrlEffectId);
                    }
                }
                break;
            // Duration is the argument times the number of Burn stacks. Three stacks at 1.5 give
            // 4.5.
            case AttackExtraEffectType.addControlDurationByDotLayer:
                ActorDotPile pileData = this.DotMgr.GetDotPile(DotType.Burn);
                if (pileData != null)
                {
                    underControl = (UnderControl)((int)(Enum.Parse(typeof(UnderControl), argsArray[0])));
                    float.TryParse(argsArray[1], out argsValue);
                    argsValue = argsValue * pileData.DotList.Count;
                    if (argsValue != 0)
                    {
                        actor.UnderControlMgr.AddUnderControl(underControl, argsValue, _attackInfo.casterActor, _attackInfo.skillPhaseInfo.CtrlEffectId);
                    }
                }
                break;
            // Arguments are chance, control name and duration. A chance of 0.25 applies the
            // control on about a quarter of hits.
            case AttackExtraEffectType.oddsControl:
                float.TryParse(argsArray[0], out tempArgsValue);
                underControl = (UnderControl)((int)(Enum.Parse(typeof(UnderControl), argsArray[1])));
                float.TryParse(argsArray[2], out argsValue);
                if (UnityEngine.Random.Range(0f, 1f) < tempArgsValue)
                {
                    if (argsValue > 0.0001f)
                    {
                        actor.UnderControlMgr.AddUnderControl(underControl, argsValue, _attackInfo.casterActor, _attackInfo.skillPhaseInfo.CtrlEffectId);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Compares HP as a fraction of max HP, so 500/1000 equals 1000/2000 and gives Equal.
    /// </summary>
    private E_RELATION HpRelationBetweenSelfAndCaster(ActorInfo _caster)
    {
        float casterHpPer = _caster.Properties.Hp.Value * 1.0f / _caster.Properties.MaxHp.Value;
        float thisHpPer = this.Properties.Hp.Value * 1.0f / this.Properties.MaxHp.Value;
        if (thisHpPer < casterHpPer)
        {
            CatDebugger.Log("受击方的血量低于攻击方血量");
            return E_RELATION.LessThan;
        }
        else if (thisHpPer > casterHpPer)
        {
            CatDebugger.Log("受击方的血量高于攻击方血量");
            return E_RELATION.GreatThan;
        }
        else
        {
            CatDebugger.Log("受击方的血量等于攻击方血量");
            return E_RELATION.Equal;
        }
    }

    /// <summary>
    /// 处理击杀后的额外效果
    /// </summary>
    /// <param name="_attackInfo"></param>
    private void DealSkillExtraEffectWhenDead(AttackInfo _attackInfo)
    {
        if (_attackInfo.skillPhaseInfo == null)
        {
            return;
        }

        ActorSkillInfo skillInfo;
        AttackExtraEffectType passiveTriggerType = _attackInfo.skillPhaseInfo.extraEffectType; 
        switch (passiveTriggerType)
        {
            // A kill with this phase resets the cooldown of the caster's skill.
            case AttackExtraEffectType.reduceCdWhenKill:
                skillInfo = _attackInfo.casterActor.ActorData.SkillMgr.GetSkillInfo(_attackInfo.skillInfo.Id);
                skillInfo.SetSkillCDTime(0);
                break;
        }
    }


    /// <summary>
    /// 将伤害结果作用于角色，同步结果需要使用到，因为服务器只进行同步结果计算
    /// </summary>
    /// <param name="_hurt"></param>
    public void NetDealHurt(int _hurt, int _superArmorDamage, EAttackResult _attackRes, List<int> _buffId,  bool _showDmg)
    {
        // Applies a result computed elsewhere, without CalculateAttackResult, shields, star souls
        // or buffs. Both values are added, so damage and super-armor loss arrive negative.
        this.StopRecoverSuperArmorStep();
        if (actor.LifeBar == null)
        {
            actor.InitLifeBar();
        }
        Properties.Hp.Value += _hurt;
        Properties.SuperArmor.Value += _superArmorDamage; 

        //角色死了
        if (IsDead())
        {
            // Death only sets the Dead body state; no hurt callback or number is shown.
            actor.SetActorState (EActorBodyState.Dead,false);
        }
        else if (_hurt != 0)
        {
            if (_hurt < 0)
            {
                OnHurt(_hurt, _attackRes, _buffId, _showDmg);
            }
            else
            {
                OnHeal(_hurt, _showDmg);
            }
        }
    }
    #endregion
   
    /// <summary>
    /// While set, UpdateHurtFrozen keeps checking the elapsed time and turns the Animator back on
    /// once it passes.
    /// </summary>
    private bool m_HitFrozen;

    private float m_HitFrozenStartTime;

    //处理击中技能产生的顿帧效果
    //作用只是为了避免连续的击中攻击，角色进行再次的刷新动作
    public void UpdateHurtFrozen()
    {
        // The wait is "HitFrozeTime" from the general config, 0.5 seconds when not set. The freeze
        // only ends when the actor is not both Frozen and Held.
        if (m_HitFrozen && Time.time - m_HitFrozenStartTime > RefGeneral.GetFloatValue("HitFrozeTime", 0.5f))       //大概就是设置了顿帧，避免角色动作未及时刷新
        {
            if (!actor.UnderControlMgr.HasUnderControl(UnderControl.Frozen) || !actor.UnderControlMgr.HasUnderControl(UnderControl.Hold))
            {
                m_HitFrozen = false;
                actor.Animator.enabled = true;
            }
        }
    }


    public virtual int GetSkillIdFromSkillIndex(int _skillIndex)
	{
        // Returns 0 when there is no live Actor.
        return this.Actor ? this.Actor.GetSkillIdFromSkillIndex(_skillIndex) : 0;
	}
    //在角色的世界坐标点，创建伤害浮动文字，并渲染在interfacePanel上，递增回收
    protected void ShowHurtNum(int _value, EAttackResult _eAttRes, int _buffId)
    {
        this.Actor.ShowDamageNum(_value, _eAttRes, _buffId);
    }

    protected void ShowHealNum(int _hp)
    {
        this.Actor.ShowHealNum(_hp);
    }


    /// <summary>
    /// 处理某角色属性的改变
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_value"></param>
    public void ChangeProp(ActorPropertyType _type, int _value)
    {
        // The stored property changes first, then the Actor reacts to the same change.
        Properties.Add(_type, _value);
        this.Actor.ChangeProp(_type, _value);
    }

    /// <summary>
    /// Heals through the normal hit queue with a preset positive result, a Buff label and no hit
    /// effect. Dead or actor-less targets are skipped, as are actors without AttackedDeal.
    /// </summary>
    public void HealByBuff(BuffEffect _buffEffect, int _hp)
    {
        if (this.IsDead() || this.Actor == null)
        {
            return;
        }

        AttackInfo _attackInfo = AttackInfo.Spawn();
        _attackInfo.casterActorInfo = _buffEffect.Caster;
        _attackInfo.casterActor = _buffEffect.Caster.Actor;
        _attackInfo.hitCasterPosition = _buffEffect.Caster.Position;
        _attackInfo.hitCasterDirection = _buffEffect.Caster.Actor.Direction;
        _attackInfo.hitDir = 0;
        _attackInfo.hitPos = Actor.Position;
        if (Actor.AttackedDeal != null)
        {
            _attackInfo.result.attackResult = EAttackResult.Buff;
            _attackInfo.result.hitEffect = EHitEffect.None;
            _attackInfo.result.hurt = _hp;
            Actor.AttackedDeal.PushAttacked(_attackInfo);
        }
    }

    /// <summary>
    /// Same as HealByBuff with hurt negated, matching DealAttacked's rule that negative hurt is
    /// damage.
    /// </summary>
    public void HurtByBuff(BuffEffect _buffEffect, int _damage)
    {
        if (this.IsDead() || this.Actor == null)
        {
            return;
        }

        AttackInfo _attackInfo = AttackInfo.Spawn();
        _attackInfo.casterActorInfo = _buffEffect.Caster;
        _attackInfo.casterActor = _buffEffect.Caster.Actor;
        _attackInfo.hitCasterPosition = _buffEffect.Caster.Position;
        _attackInfo.hitCasterDirection = _buffEffect.Caster.Actor.Direction;
        _attackInfo.hitDir = 0;
        _attackInfo.hitPos = Actor.Position;
        if (Actor.AttackedDeal != null) {
            _attackInfo.result.attackResult = EAttackResult.Buff;
            _attackInfo.result.hitEffect = EHitEffect.None;
            _attackInfo.result.hurt = -_damage;
            Actor.AttackedDeal.PushAttacked(_attackInfo);
        }
    }

    /// <summary>
    /// Changes HP directly, outside the hit queue, and shows the heal. A negative amount is logged
    /// but still applied.
    /// </summary>
    public void HealBySelf(int _chgHp)
    {
        if (this.IsDead() || this.Actor == null)
        {
            CatDebugger.LogError("角色已经死亡");
            return;
        }

        if (_chgHp < 0)
        {
            CatDebugger.LogError("治疗值小于零");
        }

        Properties.Hp.Value += _chgHp;
        this.OnHeal(_chgHp);
    }

	/// <summary>
	/// Subtracts directly, outside the hit queue. OnHurt gets the positive amount, so it is shown
	/// negated.
	/// </summary>
	public void HurtBySelf(int _hurt)
    {
        if (this.IsDead() || this.Actor == null)
        {
            return;
        }

        Properties.Hp.Value -= _hurt;
        this.OnHurt(_hurt, EAttackResult.Normal, null);
    }

    public void DeadPropertiesHp()
    {
        Properties.Hp.Value = 0;
    }

    /// <summary>
    /// 角色自我死亡--缩地穿刺
    /// </summary>
    public void DeadBySelf()
    {
        // Hurts by exactly the current HP, taking it to 0 and showing that number.
        this.HurtBySelf(Properties.Hp.Value);
    }

    public bool PushAct(ActionCmd _cmd)
    {
        // Returns false without an actor, otherwise whatever the Actor's queue reports.
        return actor == null ? false : this.actor.PushAct(_cmd);
    }

    public bool IsEnemy(ActorInfo actorInfo)
    {
        // Team membership is just GroupID. Two actors with the same GroupID are never enemies.
        return this.GroupID != actorInfo.GroupID;
    }

    public bool CanAttackTarget(ActorInfo actorInfo)
    {
        return this.IsEnemy(actorInfo);
    }

	/// <summary>
	/// 与目标位置间的距离平方（投影在XZ平面）
	/// </summary>
	/// <param name="_pos"></param>
	/// <returns></returns>
    public float GetSqrDistance(Vector3 _pos)
	{
        // Both distance helpers ignore height.
        return VectorUtil.GetSqrMagnitudeFromXZ(this.Position, _pos);
	}

    /// <summary>
    /// 与目标位置间的距离 （投影在XZ平面）
    /// </summary>
    /// <param name="_pos"></param>
    /// <returns></returns>
    public float GetDistance(Vector3 _pos)
    {
        return VectorUtil.GetMagnitudeFromXZ(this.Position, _pos);
    }

    public bool IsDead()
    {
        // A missing HP property counts as dead.
        return Properties.Hp == null || Properties.Hp.Value <= 0;
    }

    public bool IsSuperArmor()
    {
		
        return this.Properties.SuperArmor.Value > 0 ;
    }

    /// <summary>
    /// Clears all per-battle state: shader value, blackboard, managers, controls, queued commands,
    /// callbacks, threat and links. OnDead and Destroy both call it.
    /// </summary>
    public void Clear()
    {
		if (actor.BodyRender && actor.BodyRender.material)
		{
			actor.BodyRender.material.SetFloat(global::Actor.baTiPropertyId, 0f);
		}
		m_Blackboard.Clear();

        //霸体值渐变相关
        superArmorEffectPosAdjust = null;
        superArmorEffect = null;
        superArmorBuffEffect = null;

        BuffMgr.Clear();
        DotMgr.Clear();
        ShieldMgr.Clear();
        SkillMgr.Reset();
        SummonMgr.ClearAllSummon();
        energyPointManager.Clear();
        StarSoulMgr.Clear();
        this.actor.UnderControlMgr.DellAllUnderControl();
        HaloMgr.Clear();
		MarksMgr.Clear();
        actor.ClearPresetActionCmdList();
        if (actor.ActionController != null)
        {
            actor.ActionController.ClearCommand();
        }
        // Callbacks are cleared after the managers, so none fire while the state is being torn
        // down.
        this.ClearCallback();

        ClearEnmity();//清除敌对

		Owner = null;
		parent = null;

        if (superArmorBuffEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(superArmorBuffEffect);
            superArmorBuffEffect = null;
        }
        if (superArmorEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(superArmorEffect);
            superArmorEffect = null;
        }

        // Both refill modes stop and the phase resets, so a reused actor starts with no break
        // sequence.
        IsRecoverSyperArmorImmediately = false;
        IsRecoverSyperArmorStep = false;
        superArmorStep = 0;
    }

    private void ClearCallback()
    {
        ActionCallBack_OnHurt.Clear();
        ActionCallBack_BeforeHurt.Clear();
        ActionCallBack_OnDead.Clear();
    }
    
	/// <summary>
	/// Threat for a target. Ranged player heroes, outside defence mode, score (physical + magic
	/// attack) × 2.5 + 5% of HP, times their coefficient; attacks 500+300 and HP 4000 give 2200 ×
	/// coefficient.
	/// </summary>
	public float CheckDistanceEnmity(ActorInfo actorinfo)
	{
		if(actorinfo.ActorType == EActorType.Player && actorinfo.refdata.Class == 2 && Singleton<DungeonMgr>.Instance.CurrenCompleteType != CompleteType.DefenceMode)//边缘锁敌--目标为远程职业
		{
            return ((actorinfo.Properties.PhysAtk + actorinfo.Properties.MagicAtk) * 2.5f + actorinfo.Properties.Hp.Value * 0.05f) * actorinfo.refdata.EnmityCoefficient;
        }
		else if (actorinfo.ActorType == EActorType.DefendTower || actorinfo.ActorType == EActorType.CrystalLight)//绿标敌人锁定水晶塔和水晶能量块100码
		{
            // Towers and crystal light blocks get 150 from real mobs. Summons fall through to the
            // default 100.
            if (!actor.IsSummonActor)//作用于真实Mob
            {
                return 150;
            }
        }
		return 100;
	}

    /// <summary>
    /// Reused buffers so the threat searches below do not allocate each call.
    /// </summary>
    private List<ActorInfo> sameEnmity = new List<ActorInfo>();
    private List<int> enmityKeysList = new List<int>();

    private void ClearEnmity()
	{
		EnmityList.Clear();
        sameEnmity.Clear();
        enmityKeysList.Clear();
    }

	//敌对列表优先级
	public ActorInfo CheckEnmityList(ActorInfo actorinfo,float _scaler)
	{
		// Returns null if the given actor has no threat entry. Otherwise it picks the nearest live
		// actor whose threat beats that entry by the _scaler share.
		DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
		if(EnmityList.ContainsKey(actorinfo.InstId))
		{
            RelativelyEnmity relativelyenmity;
			EnmityList.TryGetValue(actorinfo.InstId, out relativelyenmity);
            enmityKeysList.Clear();
            enmityKeysList.AddRange(EnmityList.Keys);
            sameEnmity.Clear();
			for (int i = 0;i < EnmityList.Count;i ++ )
			{
				// Qualifies when threat is at least reference × (1 + _scaler). With reference 100
				// and scaler 0.1 that is 110. The reference actor itself qualifies only when
				// _scaler is 0 or less.
				if(EnmityList[enmityKeysList[i]].Enmity - relativelyenmity.Enmity >= relativelyenmity.Enmity * _scaler)
				{
					ActorInfo enmityActorInfo = stage.BattleMgr.GetActor(enmityKeysList[i]);
                    if (enmityActorInfo != null && !enmityActorInfo.IsDead())
                    {
                        sameEnmity.Add(enmityActorInfo); 
                    }       
				}
			}

			// Starting limit for squared distance minus radii. Actors at 20000 or more are never
			// picked.
			float shortestDistance = 200 * 100;
			ActorInfo result = null;
			for (int i = 0; i < sameEnmity.Count; i ++)
			{
				if (sameEnmity[i] == null || sameEnmity[i].actor == null)
                {
                    continue;
                }
                float sDistance = actor.ActorData.GetSqrDistance(sameEnmity[i].Position);
                sDistance -= BaseGameObject.GetRadiusBetweenTowObj(actor, sameEnmity[i].actor);
                if (sDistance < shortestDistance)
                {
                    shortestDistance = sDistance;
					result = sameEnmity[i];
				}
			}
			return result;
		}
        return null;
	}

	/// <summary>
	/// Among live threat entries within the alert range, picks the farthest. With isChang, it
	/// raises that actor's threat to the current highest.
	/// </summary>
	public ActorInfo CheckEnmitfarthest(float __alertRange,bool isChang = true)
	{
		DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        // The range is squared to match the squared distances, so 10 becomes 100.
        float alertRange = (__alertRange)*(__alertRange);
		float longestDistance = 0;
		ActorInfo result = null;
		float emnityMax = 0;
        enmityKeysList.Clear();
        enmityKeysList.AddRange(EnmityList.Keys);
        //赋值仇恨最大
        for (int i = 0;i < EnmityList.Count;i ++ )
		{
			ActorInfo Actorinfo = stage.BattleMgr.GetActor(enmityKeysList[i]);
			if(Actorinfo != null && !Actorinfo.IsDead())
			{
				float Sdistance = actor.ActorData.GetSqrDistance(Actorinfo.Position);
				Sdistance -= BaseGameObject.GetRadiusBetweenTowObj(actor,Actorinfo.actor);
				RelativelyEnmity relativelyenmity = EnmityList[enmityKeysList[i]];
				if (relativelyenmity.Enmity > emnityMax)
				{
					emnityMax = EnmityList[enmityKeysList[i]].Enmity;
                }
				if(Sdistance < alertRange && Sdistance > longestDistance)
				{
					longestDistance = Sdistance;
					result = Actorinfo;
				}
			}
		}
		if(result != null)
		{
			RelativelyEnmity relativelyenmity;
			EnmityList.TryGetValue(result.InstId, out relativelyenmity);
			if (isChang == true)
			{
				relativelyenmity.Enmity = emnityMax * 1;
				EnmityList[result.InstId] = relativelyenmity;
			}
			
		}
		return result;
	}

	/// <summary>
	/// Raises the given actor's threat to 1.1 times the current highest. Actors that are missing or
	/// at zero threat stay unchanged.
	/// </summary>
	public void GetMaxEnmity(ActorInfo _info)
	{
        float emnityMax = 0;
        enmityKeysList.Clear();
        enmityKeysList.AddRange(EnmityList.Keys);
        //赋值仇恨最大
        for (int i = 0; i < EnmityList.Count; i++)
        {
            RelativelyEnmity relativelyenmity = EnmityList[enmityKeysList[i]];
            if (relativelyenmity.Enmity > emnityMax)
            {
                emnityMax = EnmityList[enmityKeysList[i]].Enmity;
            }
        }
        //找工仇恨基值来那个最高的仇恨乘以系例1.1；
        RelativelyEnmity tempdata;
        EnmityList.TryGetValue(_info.InstId, out tempdata);
        if(tempdata.Enmity != 0)
        {
            tempdata.Enmity = emnityMax * 1.1f;
            EnmityList[_info.InstId] = tempdata;
        }
    }

}
