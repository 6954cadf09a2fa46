/*
 * Keeps the roster of combat units for one battle and answers targeting and statistics queries
 * over it. Each unit is held three ways: a dictionary keyed by instance id for lookup, a flat list
 * for ordered scans, and three parallel group lists (group ids, instance ids per group, ActorInfo
 * per group) that must stay index-aligned. AddActor fills all three, hooks hurt and dead callbacks
 * back into OnActorHurt and OnActorDead, and sets collision layers; DelActor and ClearActor undo
 * this. Several query methods return the shared retList or tempActorList buffers, so the next
 * query clears what an earlier caller got. Per-player battle statistics and leader, second and
 * third hero switching go through PlayerMgr and FMOD buses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using FMODUnity;
using FMOD.Studio;

/// <summary>
/// 战斗管理器
/// </summary>
public class BaseBattleManager : MonoBehaviour
{
	

	#region 属性
	/// <summary>
	/// 战斗伤害
	/// </summary>
	int damage;

	/// <summary>
	/// 演员信息列表
	/// </summary>
	private Dictionary<long, ActorInfo> actorDict = new Dictionary<long, ActorInfo>();

	/// <summary>
	/// 演员信息列表
	/// </summary>
	private List<ActorInfo> actorList = new List<ActorInfo>();

	/// <summary>
	/// 演员组信息列表
	/// </summary>
	private List<int> actorGroupIdList = new List<int>();
	/// <summary>
	/// Index-aligned with actorGroupIdList: entry k holds the instance ids of group
	/// actorGroupIdList[k], in the same order as actorGroupList[k], so one position removes a unit
	/// from both.
	/// </summary>
	private List<List<int>> actorGroupInstIdList = new List<List<int>>();
	/// <summary>
	/// Index-aligned with actorGroupIdList and actorGroupInstIdList; entry k holds the ActorInfo
	/// objects of that group in the same order as their instance ids.
	/// </summary>
	private List<List<ActorInfo>> actorGroupList = new List<List<ActorInfo>>();


	/// <summary>
	/// One record per player instance id, created on demand by GatPlayerBattleData or
	/// CreatPlayerBattleData and emptied only by ClearActor.
	/// </summary>
	List<PlayerBattleData> playeBattleData = new List<PlayerBattleData>();

	/// <summary>
	/// 陷阱
	/// </summary>
	public List<DungeonTrapBase> trapList = new List<DungeonTrapBase>();

	/// <summary>
	/// 场景Buff list
	/// </summary>
	Dictionary<int, List<SceneBuffController>> sceneBuffDict = new Dictionary<int, List<SceneBuffController>>();

	/// <summary>
	/// 场景龙卷风list
	/// </summary>
	public List<Tornado> tornadoList = new List<Tornado>();
	/// <summary>
	/// 场景炸药桶list
	/// </summary>
	public List<PowderKeg> powderKegList = new List<PowderKeg>();

	/// <summary>
	/// Reused buffer returned by GetUnitGroupActorList; each call clears it, so callers must copy
	/// the result before calling again.
	/// </summary>
	List<ActorInfo> tempActorList = new List<ActorInfo>();


	#endregion 属性

	#region 生命周期
	public virtual void Awake()
	{

	}

	public virtual void Start()
	{
	}

	/// <summary>
	/// Stops coroutines first so none touch the roster while ClearActor tears it down.
	/// </summary>
	public virtual void OnDestroy()
	{
		StopAllCoroutines();
		ClearActor();
	}

	/// <summary>
	/// Ticks the motion-frame manager and every trap once per frame, since traps are not updated by
	/// Unity themselves.
	/// </summary>
	public virtual void Update()
	{
		Singleton<SFXMotionFrameMgr>.Instance.Update();
		// Walks backwards so a trap whose Update removes itself from trapList does not shift an
		// entry that is still to be visited.
		for(int i=trapList.Count-1;i>=0;--i)
		{
			if (trapList[i] != null)
			{
				trapList[i].Update();
			}
		}
	}
	#endregion 生命周期

	#region 行为
	/// <summary>
	/// 受伤
	/// </summary>
	/// <param name="_info">演员信息</param>
	/// <param name="_damage">受到伤害</param>
	public virtual bool OnActorHurt(ActorInfo _info, int _damage)
	{
		// Only players, defend towers and bosses pass the damage on to the current dungeon stage;
		// every other actor type is ignored here. All three branches forward the same call.
		if(_info.ActorType == EActorType.Player)
		{
			Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().OnActorHurt(_info, _damage);
		}
		if(_info.ActorType == EActorType.DefendTower)
		{
			Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().OnActorHurt(_info, _damage);
		}
		if(_info.ActorType == EActorType.Boss)
		{
			Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().OnActorHurt(_info, _damage);
		}
		// Always reports true; subclasses override this to change the result.
		return true;
	}

	/// <summary>
	/// 死亡
	/// </summary>
	/// <param name="_info">演员信息</param>
	public virtual bool OnActorDead(ActorInfo _info)
	{
		// Base version does nothing; AddActor and ChangeActorInfo route every death here, so
		// subclasses override it for win and loss handling.
		return true;
	}

	/// <summary>
	/// Scene buffs are bucketed by their reference data Id, so several controllers with the same Id
	/// add up in one list.
	/// </summary>
	public void AddSceneBuff(SceneBuffController _ctrl)
	{
		if(sceneBuffDict.ContainsKey(_ctrl.__ref_data.Id))
		{
			sceneBuffDict[_ctrl.__ref_data.Id].Add(_ctrl);
		}
		else
		{
			sceneBuffDict.Add(_ctrl.__ref_data.Id, new List<SceneBuffController>(){_ctrl});
		}
	}

	/// <summary>
	/// Removes one controller from its Id bucket; an emptied bucket stays in the dictionary, which
	/// GetSceneBuffNumById then reports as 0.
	/// </summary>
	public void DelSceneBuff(SceneBuffController _ctrl)
	{
		if(sceneBuffDict.ContainsKey(_ctrl.__ref_data.Id) && sceneBuffDict[_ctrl.__ref_data.Id].Contains(_ctrl))
		{
			sceneBuffDict[_ctrl.__ref_data.Id].Remove(_ctrl);
		}
		else
		{
			// Logs an error instead of throwing when the Id is unknown or the controller was
			// already removed.
			CatDebugger.LogError(string.Format("不存在场景buff id: {0},还要去删除!", _ctrl.__ref_data.Id));
		}
	}
	/// <summary>
	/// Count of live controllers sharing one reference Id; an Id never added yields 0.
	/// </summary>
	public int GetSceneBuffNumById(int _id)
	{
		if(sceneBuffDict.ContainsKey(_id))
		{
			return sceneBuffDict[_id].Count;
		}
		return 0;
	}
	/// <summary>
	/// 是否存在该actor id
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public bool HasActor(long _id)
	{
		return actorDict.ContainsKey(_id);
	}

	/// <summary>
	/// 根据actor id获取actor info
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public ActorInfo GetActor(long _id)
	{
		// TryGetValue leaves info null when the id is absent, so callers get null rather than an
		// exception.
		ActorInfo info = null;
		actorDict.TryGetValue(_id, out info);
		return info;
	}

	/// <summary>
	/// Shared result buffer for GetGroupActorList, GetGroupActorListExSummon,
	/// GetOtherGroupActorList and, through GetGroupActorList, GetRangeActorInfo; each call clears
	/// it first.
	/// </summary>
	List<ActorInfo> retList = new List<ActorInfo>();

	/// <summary>
	/// 按组获取成员信息
	/// </summary>
	/// <param name="_groupID"></param>
	/// <returns></returns>
	public List<ActorInfo> GetGroupActorList(int _groupID)
	{
		retList.Clear();
		// Linear search in the group id list; the found position indexes both parallel lists. An
		// unknown group gives an empty list.
		int index = actorGroupIdList.IndexOf(_groupID);
		if(index != -1)
		{
			for(int i = 0; i < actorGroupList[index].Count; i++)
			{
				retList.Add(actorGroupList[index][i]);
			}
		}
		return retList;
	}

	/// <summary>
	/// 获取组内排除Summoner的Actor（敌军专用）
	/// </summary>
	/// <param name="_groupID"></param>
	/// <returns></returns>
	public List<ActorInfo> GetGroupActorListExSummon(int _groupID, ActorInfo _info)
	{
		// Same shared buffer and lookup as GetGroupActorList, but it drops summoned actors and the
		// caller's own info, leaving the other regular members of the group.
		retList.Clear();
		int index = actorGroupIdList.IndexOf(_groupID);
		if (index != -1)
		{
			for (int i = 0; i < actorGroupList[index].Count; i++)
			{
				// Comparison is by reference, so only the exact ActorInfo passed in is excluded.
				if (actorGroupList[index][i].Actor.IsSummonActor == false && actorGroupList[index][i] != _info)
				{
					retList.Add(actorGroupList[index][i]);
				}
			}
		}
		return retList;
	}

	/// <summary>
	/// 按生成器获取成员信息
	/// </summary>
	/// <param name="_actor"></param>
	/// <returns></returns>
	public List<ActorInfo> GetUnitGroupActorList(ActorInfo _actor)
	{
		// Scans every actor and matches on the UnitData.GroupId carried in UserData, which is
		// separate from the battle group id used by the group lists.
		tempActorList.Clear();
		for(int i = 0; i < actorList.Count; i++)
		{
			UnitData data = _actor.UserData as UnitData;
			// A GroupId of 0 never matches, so an actor without spawner data, or with group 0,
			// yields an empty list even for itself.
			if(data != null
			   && actorList[i].UserData is UnitData
			   && (actorList[i].UserData as UnitData).GroupId == data.GroupId
			   && data.GroupId != 0)
			{
				tempActorList.Add(actorList[i]);
			}
		}

		return tempActorList;
	}
	
	/// <summary>
	/// 两车是否可以攻击(这两车必须
	/// 活着，非无敌，有路线搜索（有PathFindAI的才能移动）)
	/// </summary>
	/// <returns><c>true</c>, if cancan was ised, <c>false</c> otherwise.</returns>
	/// <param name="attack"> 攻击</param>
	/// <param name="defend"> 防御</param>
	public static bool isCanattack(Actor _attack, Actor _defend)
	{
		// Early exit makes the null check inside the next expression redundant but harmless.
		if(_defend == null) return false;
		// The defender must have data, be alive, not be invincible and have a path-finding AI;
		// units without PathFindingAI can never be targeted here.
		bool defenderAttackable = _defend != null 
					&& _defend.ActorData != null 
					&& !_defend.ActorData.IsDead() 
					&& !_defend.IsInvincible() 
					&& _defend.PathFindingAI != null;

		// Only melee arms types, flying or land, also need a path to the defender; ranged
		// attackers skip this and hit whatever is attackable.
		if(_attack.ActorData.Refdata.armsType == ArmsType.FlyMeele || _attack.ActorData.Refdata.armsType == ArmsType.LandMeele)
		{
			// The path search runs even when the defender already failed the checks above, and a
			// failed search returns false before defenderAttackable is read.
			if (!_attack.PathFindingAI.FindPath(_defend.Position)) return false;
		}
			
		return defenderAttackable;
	}
	
	/// <summary>
	/// 切换分组
	/// </summary>
	/// <param name="_actorInfo"></param>
	/// <param name="_new_group"></param>
	public void ChangeGroup(ActorInfo _actorInfo, int _new_group)
	{
		// Moving to the same group is a no-op, so the life bar is not rebuilt.
		if(_actorInfo.GroupID == _new_group)
		{
			return;
		}
		// The life bar is hidden before the move and rebuilt at the end, presumably so it picks up
		// the new side's look from InitLifeBar.
		_actorInfo.Actor.HideLifeBar();
		
		// The old group is expected to exist; its position is used for both parallel lists.
		int index = actorGroupIdList.IndexOf(_actorInfo.GroupID);
		
		List<int> xList = actorGroupInstIdList[index];
		// The instance id's position in the id list is also the ActorInfo's position in
		// actorGroupList, which holds only while both lists were always changed together.
		int removePos = xList.IndexOf(_actorInfo.InstId);
		// 原组移除
		actorGroupList[index].RemoveAt(removePos);
		// Removing from both lists at the same index keeps them aligned.
		actorGroupInstIdList[index].RemoveAt(removePos);
		
		// 加入新组
		int new_index = actorGroupIdList.IndexOf(_new_group);
		// The target group must already exist in actorGroupIdList; this method does not create new
		// groups.
		actorGroupList[new_index].Add(_actorInfo);
		actorGroupInstIdList[new_index].Add(_actorInfo.InstId);
		
		// Group ids and EFighterType share numeric values, so the new group id is cast straight
		// into a fighter type.
		_actorInfo.FighterType = (EFighterType)_new_group;
		_actorInfo.GroupID = _new_group;
		// Attackers go on the player layer and target the mob layer; every other side gets the
		// reverse.
		if(_actorInfo.FighterType == EFighterType.Attacker)
		{
			_actorInfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
		}
		else
		{
			_actorInfo.Actor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
		}
		_actorInfo.Actor.InitLifeBar(false, string.Empty);
	}

	/// <summary>
	/// 获取其余组成员信息
	/// </summary>
	/// <param name="_groupID"></param>
	/// <param name="_filtrate">是否过滤无敌对象</param>
	/// <returns></returns>
	public List<ActorInfo> GetOtherGroupActorList(int _groupID, bool _filtrate = false)
	{
		// Gathers every group except _groupID into the shared buffer, i.e. all units not on that
		// side.
		retList.Clear();
		
		for(int i = 0; i < actorGroupIdList.Count; i++)
		{
			if(_groupID != actorGroupIdList[i])
			{
				for(int j = 0; j < actorGroupList[i].Count; j++)
				{
					retList.Add(actorGroupList[i][j]);
				}
			}
		}
		// 是否过滤无敌对象
		if(_filtrate)
		{
			// Reverse walk keeps indexes valid while invincible units are removed from the buffer.
			for(int i = retList.Count - 1; i >= 0; --i)
			{
				if(retList[i].Actor.IsInvincible())
				{
					retList.Remove(retList[i]);
				}
			}
		}
		return retList;
	}

	/// <summary>
	/// 按组添加成员
	/// </summary>
	/// <param name="_info"></param>
	/// <returns></returns>
	protected bool AddActorToGroup(ActorInfo _info)
	{
		// Null input is rejected with false and nothing is added.
		if (_info == null)
		{
			return false;
		}
		
		List<int> instIdList = null;
		List<ActorInfo> actors = null;
		
		// A group seen for the first time creates a new aligned slot in all three group lists.
		int index = actorGroupIdList.IndexOf(_info.GroupID);
		if(index == -1)
		{
			instIdList = new List<int>();
			instIdList.Add(_info.InstId);
			
			actors = new List<ActorInfo>();
			actors.Add(_info);
			
			actorGroupIdList.Add(_info.GroupID);
			actorGroupInstIdList.Add(instIdList);
			actorGroupList.Add(actors);
			return true;
		}
		
		actors = actorGroupList[index];
		instIdList = actorGroupInstIdList[index];
		
		// Duplicate instance ids in a group are rejected and false is returned, so repeated calls
		// cannot double-add a unit.
		if(!instIdList.Contains(_info.InstId))
		{
			actors.Add(_info);
			instIdList.Add(_info.InstId);
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 获取场上所有组成员信息
	/// </summary>
	/// <returns></returns>
	public virtual void GetAllActorList(List<ActorInfo> allActorInfo)
	{
		// Fills the caller's list in place from actorList, keeping insertion order; the list is
		// cleared first.
		if(allActorInfo!=null)
			allActorInfo.Clear();
		for (int i = 0; i < actorList.Count; i++)
		{
			allActorInfo.Add(actorList[i]);
		} 
	}

	/// <summary>
	/// 获取场上所有组成员信息
	/// </summary>
	/// <returns></returns>
	public virtual List<ActorInfo> GetAllActorList()
	{
		// Returns a new copy built from the dictionary, so callers may change it freely, unlike
		// the shared-buffer queries.
		return new List<ActorInfo>(actorDict.Values);
	}

	/// <summary>
	/// 该组还剩几个成员
	/// </summary>
	/// <returns></returns>
	public int GetGroupActorCount(int _group_id)
	{
		// An unknown group reports 0 members, the same as an emptied one.
		int index = actorGroupIdList.IndexOf(_group_id);
		if (index == -1)
		{
			return 0;
		}

		return actorGroupList[index].Count;
	}

	/// <summary>
	/// 添加演员
	/// </summary>
	/// <param name="_actorInfo">演员</param>
	public bool AddActor(ActorInfo _actorInfo, int _groupID, EFighterType _fighterType)
	{
		// Rejects null and an instance id already present, so an actor can be registered only once
		// until DelActor.
		if(_actorInfo==null||actorDict.ContainsKey(_actorInfo.InstId))
		{
			return false;
		}

		//玩家变身
		if(_actorInfo.Actor.DeformationActor != null)
		{
			// A deformed form gets its own dead callback into OnActorDead and the same group and
			// side as its base actor.
			_actorInfo.Actor.DeformationActor.ActorData.ActionCallBack_OnDead.Add(() =>
			{
				OnActorDead(_actorInfo.Actor.DeformationActor.ActorData);
			});
			_actorInfo.Actor.DeformationActor.ActorData.GroupID = _groupID;
			_actorInfo.Actor.DeformationActor.ActorData.FighterType = _fighterType;
		}

		// The hurt and dead callbacks close over _actorInfo so the damage and death events reach
		// this manager with the right unit.
		_actorInfo.ActionCallBack_BeforeHurt.Add(OnBeforeHurt);
		_actorInfo.ActionCallBack_OnHurt.Add((_damage) =>
			{
				OnActorHurt(_actorInfo, _damage);
			});
		_actorInfo.ActionCallBack_OnDead.Add(() =>
			{
				OnActorDead(_actorInfo);
			});
		// GroupID must be set before AddActorToGroup below, because that method files the unit by
		// GroupID.
		_actorInfo.GroupID = _groupID;
		_actorInfo.FighterType = _fighterType;


		//组合武器变身
		if(_actorInfo.Actor is CombinedActor)
		{
			(_actorInfo.Actor as CombinedActor).AssembleActor.ActorData.GroupID = _groupID;
			(_actorInfo.Actor as CombinedActor).AssembleActor.ActorData.FighterType = _fighterType;
		}


		// Dictionary, flat list and group lists are filled in this order; DelActor removes from
		// all three.
		actorDict[_actorInfo.InstId] = _actorInfo;
		actorList.Add (_actorInfo);
		AddActorToGroup(_actorInfo);
		// Keeps the animator running even off-screen while the unit is in battle; DelActor
		// restores CullUpdateTransforms.
		if(_actorInfo.Actor.Animator!=null)
			_actorInfo.Actor.Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		// Announces the new actor only after it is registered, so listeners can already find it
		// through GetActor.
		MsgSender.SendMsg(SendType.ActorCreate,_actorInfo);
		// 修改layer(这段代码唯象极速模式津使用。因为这里是所有生成单位统一的位置。分开的TrapActor就在自己的脚本里修改layer)
		if ((_fighterType == EFighterType.Defencer) || (_fighterType == EFighterType.Thirder))
		{
			// In online play layers are not set here; in other modes defenders and third-party
			// units use the mob layer and target the player layer.
			if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
			{
				_actorInfo.Actor.InitActorLayer(Layer.MobLayer,Layer.PlayerLayer);

				if(_actorInfo.Actor.DeformationActor != null)
				{
					_actorInfo.Actor.DeformationActor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
				}
			}
		}
		else if (_fighterType == EFighterType.Attacker)
		{
			if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
			{
				_actorInfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);

				if(_actorInfo.Actor.DeformationActor != null)
				{
					_actorInfo.Actor.DeformationActor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
				}
			}
		}
		return true;
	}
    
	/// <summary>
	/// Empty hook called through ActionCallBack_BeforeHurt with the attack info before damage
	/// lands; subclasses override it.
	/// </summary>
	public virtual void OnBeforeHurt(ActorInfo _info, AttackInfo attackInfo) { }

	//切换ObjectInfo(在加入战场时，把虚拟的Pool的info的改成战场的info)
	public void ChangeActorInfo(ActorInfo _actorInfo, long _InstId, int _groupID, EFighterType _fighterType)
	{
		//要替换的角色（在GC中要考虑到位置变化）
		if (actorDict.ContainsKey(_InstId))
		{
			// Replaces the pooled placeholder with the battle info under the same key; the new
			// info is not added if the id was never registered.
			actorDict[_InstId] = _actorInfo;
		}

		// Replaces only the first flat-list entry with a matching instance id.
		for (int i = 0; i < actorList.Count; i++)
		{
			if (actorList[i].InstId == _InstId)
			{
				actorList[i] = _actorInfo;
				break;
			}
		} 

		//改组内的
		List<int> _instIdListTemp = null;
		List<ActorInfo> _actorListTemp = null;
		// The group is looked up by the new _groupID, not by the info's old group, and is expected
		// to exist already.
		int _groupIndexTemp = actorGroupIdList.IndexOf(_groupID);

		_actorListTemp = actorGroupList[_groupIndexTemp];
		_instIdListTemp = actorGroupInstIdList[_groupIndexTemp];
		// Membership is checked with the new info's InstId, while the loop below matches on
		// _InstId; both must refer to the same unit for the swap to happen.
		if (_instIdListTemp.Contains(_actorInfo.InstId))
		{
			for (int i = 0; i < _actorListTemp.Count; i++)
			{
				if (_actorListTemp[i].InstId == _InstId)
				{
					_actorListTemp[i] = _actorInfo;
				}
			}
		}

		// Callbacks are added only when their list is empty, so an info that already carries them
		// is not hooked twice.
		if (_actorInfo.ActionCallBack_OnHurt.Count == 0)
		{
			_actorInfo.ActionCallBack_OnHurt.Add((_damage) =>
			{
				OnActorHurt(_actorInfo, _damage);
			});
		}

		if (_actorInfo.ActionCallBack_OnDead.Count == 0)
		{
			_actorInfo.ActionCallBack_OnDead.Add(() =>
			{
				OnActorDead(_actorInfo);
			});
		}

		if (_actorInfo.ActionCallBack_BeforeHurt.Count == 0)
		{
			_actorInfo.ActionCallBack_BeforeHurt.Add(OnBeforeHurt);
		}

		_actorInfo.GroupID = _groupID;
		_actorInfo.FighterType = _fighterType;

		//组合武器变身
		if(_actorInfo.Actor is CombinedActor)
		{
			(_actorInfo.Actor as CombinedActor).AssembleActor.ActorData.GroupID = _groupID;
			(_actorInfo.Actor as CombinedActor).AssembleActor.ActorData.FighterType = _fighterType;
		}


		// Compares the group id with fighter type values; only Defencer and Attacker groups get
		// layers here, Thirder does not.
		if (_groupID == (int)EFighterType.Defencer)
		{
			if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
			{
				_actorInfo.Actor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
			}
		}
		else if (_groupID == (int)EFighterType.Attacker)
		{
			if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
			{
				_actorInfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
			}
		}
	}
	
	/// <summary>
	/// 移除演员
	/// </summary>
	/// <param name="_id">actor id</param>
	public ActorInfo DelActor(int _id)
	{
		// Uses the same dictionary lookup as GetActor, so an unknown id returns null and nothing
		// is changed.
		ActorInfo info = GetActor(_id);
		if (info != null)
		{
			// The dead message goes out before removal so listeners still see the actor in the
			// roster.
			MsgSender.SendMsg(SendType.ActorDead,info);
			actorDict.Remove(_id);
			actorList.Remove(info);
			
			//分组
			int group_index = actorGroupIdList.IndexOf(info.GroupID);
			// Position of the id inside its group's id list, reused for the ActorInfo list to keep
			// both aligned.
			int removeIndex = actorGroupInstIdList[group_index].IndexOf(_id);
			actorGroupInstIdList[group_index].RemoveAt(removeIndex);
			actorGroupList[group_index].RemoveAt(removeIndex);
			
			// Reverses the AlwaysAnimate set in AddActor so removed units no longer animate
			// off-screen.
			if(info.Actor.Animator!=null)
				info.Actor.Animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
            
			//队伍预览用
			if (CatGame.IsUnitTest() && info.ActorType == EActorType.Player && info.FighterType == EFighterType.Attacker)
			{
				// In unit-test mode, removing an attacking player hero also takes it out of the
				// attacker battle team for the current dungeon type.
				BattleTeamBiz biz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType,EDungeonTeamType.Attacker));
				biz.RemoveHero(info.Refdata.Id);
				CatDebugger.Log(string.Format("英雄{0}已经移除", info.Refdata.Id));
			}
		}
		return info;
	}

	/// <summary>
	/// 清除所有
	/// </summary>
	public void ClearActor()
	{
		// Iterates over a copy because DelActor removes entries from actorDict during the loop.
		List<ActorInfo> actorInfo = new List<ActorInfo>(actorDict.Values);
		for (int i = 0; i < actorInfo.Count; i++)
		{
			ActorInfo info = actorInfo[i];
			// Each DelActor call sends a dead message, so clearing announces every remaining
			// actor.
			DelActor(info.InstId);
		}
		// Clears the containers again after the loop, then resets stats, traps, scene buffs,
		// tornadoes and powder kegs.
		actorDict.Clear();
		actorList.Clear();
		actorGroupIdList.Clear();
		actorGroupInstIdList.Clear();
		actorGroupList.Clear();
		
		playeBattleData.Clear();
		
		trapList.Clear();
		sceneBuffDict.Clear();
		
		tornadoList.Clear();
		
		powderKegList.Clear();
	}


	/// <summary>
	/// 根据距离获取可攻击的演员列表
	/// </summary>
	public static void GetActorListByDistance(List<ActorInfo> _actorInfoList, ActorInfo _info, ref List<ActorInfo> retList, float minDis = float.MaxValue, int _maxCount = int.MaxValue)
	{
		// Clears the caller's list, then adds attackable units from _actorInfoList in list order
		// until _maxCount is reached.
		retList.Clear();

		for (int i = 0; i < _actorInfoList.Count; i++)
		{
			ActorInfo actorInfo = _actorInfoList[i];
			// Uses isCanattack, so melee attackers also run a path search for each candidate.
			if(isCanattack(_info.Actor, actorInfo.Actor))
			{
				// minDis is compared with a squared XZ distance, so it is a squared upper bound:
				// passing 25 keeps units within 5 units on the ground plane.
				float sqrDistance = VectorUtil.GetSqrMagnitudeFromXZ(_info.Position, actorInfo.Position);
				if (CatMathUtil.CompareTo(sqrDistance, minDis) <= 0)
				{
					retList.Add(actorInfo);
					// With the default int.MaxValue there is no count cap; a cap of 1 stops after
					// the first unit in range, not the nearest.
					if (retList.Count >= _maxCount)
					{
						break;
					}
				}
			}
		}
	}
	//找一个距离地点最近的，不考虑其他，不关心actorInfo种类
	public static ActorInfo GetActorByMinDistance(List<ActorInfo> _actorInfoList, Vector3 _srcPos, float _minSqlDistance = float.MaxValue)
	{
		// Returns the first living unit in list order within the squared bound, not necessarily
		// the nearest one.
		for (int i = 0; i < _actorInfoList.Count; i++)
		{
			ActorInfo actorInfo = _actorInfoList[i];
			if(actorInfo.Actor != null && !actorInfo.IsDead())
			{
				float sqrDistance = VectorUtil.GetSqrMagnitudeFromXZ(_srcPos, actorInfo.Position);
				if (CatMathUtil.CompareTo(sqrDistance, _minSqlDistance) <= 0)
				{
					return actorInfo;
				}
			}
		}
		return null;
	}
	//找一个距离地点最近的，不考虑其他，不关心actorInfo种类
	public static ActorInfo GetActorByMinDistanceHit(List<ActorInfo> _actorInfoList, Vector3 _srcPos, float _minSqrDistance = float.MaxValue)
	{
		// Tracks the smallest squared XZ distance seen so far; the unit that passes the filters at
		// that distance is returned.
		ActorInfo ret=null;
		float dis = float.MaxValue;
		
		for (int i = 0; i < _actorInfoList.Count; i++)
		{
			ActorInfo actorInfo = _actorInfoList[i];
			if(actorInfo.Actor != null && !actorInfo.IsDead())
			{
				float sqrDistance = VectorUtil.GetSqrMagnitudeFromXZ(_srcPos, actorInfo.Position);
				// Uses <= against dis, so on a tie the later unit in the list wins.
				if (CatMathUtil.CompareTo(sqrDistance, _minSqrDistance) <= 0 && sqrDistance <= dis)
				{
					// ! 不打无敌单位
					if(actorInfo != null && actorInfo.Actor != null && !actorInfo.IsDead() 
					   && !actorInfo.Actor.IsInvincible() && actorInfo.Actor as TrapActor == null)
					{
						// Invincible units and trap actors never become the result even when
						// nearest.
						dis = sqrDistance;
						ret = actorInfo;
					}
				}
			}
		}
		return ret;
	}

	//求距离内的enemy 或 mate
	
	/// <summary>
	/// 取得范围单位(敌军或友军)
	/// </summary>
	public List<ActorInfo> GetRangeActorInfo(int _groupId, Vector3 _center, float _range)
    {
		// Works on the shared retList from GetGroupActorList and removes from it in place, so the
		// result is that shared buffer.
		List<ActorInfo> retList = GetGroupActorList(_groupId);
        
        // Squares the range once to compare with squared distances: range 5 gives 25.
        float theDelta = _range * _range;
        for (int i = retList.Count - 1; i >= 0; --i)
        {
			// Null and dead entries are dropped before the distance test.
			if (retList[i] == null || retList[i].IsDead())
            {
                retList.RemoveAt(i);
                continue;
            }
            float distance = (retList[i].Position - _center).sqrMagnitude;
            // Uses full 3D distance, unlike the XZ helpers, and a unit exactly at the range is
            // removed: at distance 5 with range 5, 25 >= 25 drops it.
            if (distance >= theDelta)
            {
                retList.RemoveAt(i);
            }
        }

        return retList;
    }
	
	/// <summary>
	///根据距离获取攻击目标(力量型怪物)
	/// </summary>
	/// <returns></returns>
	public static Actor GetShooterAtkTarget(List<ActorInfo> _actorInfoList, Vector3 _pos, Vector3 _dir,
	                                        List<int> _ranges, float _priorTargetAngle = 360)
	{
		//根据range数，生成二级列表
		//1：找到最近距离单位
		//2：若近距离（1.5）存在两个（或者更多单位），优先角度（30）>=90为最佳
		//3：若没有角度>=90的，则取最近的
		
		List<List<ActorInfo>> rangeActorList = new List<List<ActorInfo>>();
		// Parallel to rangeActorList: each bucket keeps the squared distance of each unit at the
		// same position.
		List<List<float>> rangeDisList = new List<List<float>>();

		for (int i=0; i<_ranges.Count; i++) 
		{
			rangeActorList.Add (new List<ActorInfo> ());
			rangeDisList.Add (new List<float> ());
		}

		ActorInfo info = null;
		Actor retActor = null;
		//优先2为最近,因为中和距离为1.5-1.7
		float dis = float.MaxValue;
		float angleTemp;
		
		// Bucket index for the current unit; reset to 0 after each unit so the search restarts
		// from the nearest band.
		int i_rangeIndex=0;
		
		//区分distance

		Vector3 actorPos;
		// First pass: buckets units that lie inside a band and within 30 degrees of _dir;
		// invincible units and units without path-finding AI are skipped.
		for (int i = 0; i < _actorInfoList.Count; i++)
		{
			info = _actorInfoList[i];
			if (info.Actor.IsInvincible())
			{
				continue;
			}

			//√ 工程单位iob 没有PathFindingAI, OnDead()会调用iob.IsIdle，报空
			if (info.Actor.PathFindingAI == null) continue;

			actorPos = info.Position;
			// In UGC mode the defending HQ is measured from its rendered body position instead of
			// its actor position.
			if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
			{
				UGCModuleBattleManager battleMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
				if (info.InstId == battleMgr.defendHq.ActorCache.InstId)
				{
					actorPos = battleMgr.defendHq.ActorCache.BodyRender.transform.position;
				}
			}

			// Squared XZ distance, so the _ranges values are squared bounds as well.
			dis = VectorUtil.GetSqrMagnitudeFromXZ(actorPos, _pos);

			// Bands are consecutive: bucket 0 is dis < ranges[0], bucket k is ranges[k-1] <= dis <
			// ranges[k]. With ranges 4, 16, 36 a unit 3 units away has dis 9 and lands in bucket
			// 1.
			for (; i_rangeIndex < _ranges.Count; i_rangeIndex++) 
			{
				// Absolute angle between facing and the direction to the unit on the XZ plane.
				angleTemp = Mathf.Abs(VectorUtil.GetVectorAngleXZ(_dir, actorPos-_pos));

				if(i_rangeIndex==0)
				{
					// A unit outside the 30 degree cone falls through all bands and is not
					// bucketed in this pass.
					if (dis < _ranges[i_rangeIndex] && angleTemp <= 30)
					{
						rangeActorList[0].Add(info);
						rangeDisList[0].Add(dis);

						break;
					}
				}
				else
				{
					if (dis >= _ranges[i_rangeIndex - 1] && dis < _ranges[i_rangeIndex] && angleTemp <= 30)
					{
						rangeActorList[i_rangeIndex].Add(info);
						rangeDisList[i_rangeIndex].Add(dis);

						break;
					}
				}
			}
			// Reset because the for loop shares this variable across units.
			i_rangeIndex = 0;
		}
		
		
		// Closest squared distance found so far; it is not reset between buckets.
		float sqrDistance = float.MaxValue;
		// Buckets are checked nearest band first, and the first band that yields a living target
		// ends the search.
		for (int i = 0; i < rangeActorList.Count; i++)
		{
			for (int j = 0; j < rangeActorList[i].Count; j++)
			{
				info = rangeActorList[i][j];
				if (info.Actor.IsInvincible())
				{
					continue;
				}

				//√CubeTrap等工程单位没有飞行 PathFindingAI
				if (info.IsDead())
				{
					continue;
				}

				actorPos = info.Position;
				if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
				{
					UGCModuleBattleManager battleMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
					if (info.InstId == battleMgr.defendHq.ActorCache.InstId)
					{
						actorPos = battleMgr.defendHq.ActorCache.BodyRender.transform.position;
					}
				}

				angleTemp = Mathf.Abs(VectorUtil.GetVectorAngleXZ(_dir, actorPos - _pos));
				// A boss in the band is taken at once and ends the scan of that band, whatever its
				// distance.
				if (info.ActorType == EActorType.Boss)
				{
					retActor = info.Actor;
					break;
				}

				// With the default _priorTargetAngle of 360 every cone unit passes the angle test,
				// so the nearest one in the band wins.
				if (angleTemp < _priorTargetAngle && sqrDistance > rangeDisList[i][j])
				{
					sqrDistance = rangeDisList[i][j];
					retActor = info.Actor;
				}
			}
			// Stops at the first band that produced a living target, so a nearer band always beats
			// a farther one.
			if(retActor != null && retActor.ActorData != null && !retActor.ActorData.IsDead())
			{
				break;
			}
		}
		
		//第2次判断:如果上面没找到攻击目标,再在正常范围里找目标

		if (retActor == null)
		{
			// Second pass runs only when the cone search found nothing and uses the same bands for
			// units outside the 30 degree cone.
			List<List<ActorInfo>> rangeActorList2 = new List<List<ActorInfo>>();
			List<List<float>> rangeDisList2 = new List<List<float>>();
			
			for (int i=0; i<_ranges.Count; i++) 
			{
				rangeActorList2.Add (new List<ActorInfo> ());
				rangeDisList2.Add (new List<float> ());
			}
			
			info = null;
			dis = float.MaxValue;
			i_rangeIndex=0;
			
			for (int i = 0; i < _actorInfoList.Count; i++)
			{
				info = _actorInfoList[i];
				if (info.Actor.IsInvincible())
				{
					continue;
				}

				//√CubeTrap等工程单位没有飞行 PathFindingAI
				if (info.Actor.PathFindingAI == null)
				{
					continue;
				}

				actorPos = info.Position;
				if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
				{
					UGCModuleBattleManager battleMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
					if (info.InstId == battleMgr.defendHq.ActorCache.InstId)
					{
						actorPos = battleMgr.defendHq.ActorCache.BodyRender.transform.position;
					}
				}

				dis = VectorUtil.GetSqrMagnitudeFromXZ(actorPos, _pos);
				
				for (; i_rangeIndex < _ranges.Count; i_rangeIndex++) 
				{
					angleTemp = Mathf.Abs(VectorUtil.GetVectorAngleXZ(_dir, actorPos-_pos));
					
					if(i_rangeIndex==0)
					{
						// The inverse of the first-pass cone test, so each unit can qualify in
						// only one of the two passes.
						if (dis < _ranges[i_rangeIndex] && angleTemp > 30)
						{
							rangeActorList2[0].Add(info);
							rangeDisList2[0].Add(dis);
							
							break;
						}
					}
					else
					{
						if (dis >= _ranges[i_rangeIndex - 1] && dis < _ranges[i_rangeIndex] && angleTemp > 30)
						{
							rangeActorList2[i_rangeIndex].Add(info);
							rangeDisList2[i_rangeIndex].Add(dis);
							
							break;
						}
					}
				}
				i_rangeIndex = 0;
			}
			
			angleTemp = 0;
			
			sqrDistance = float.MaxValue;
			for (int i = 0; i < rangeActorList2.Count; i++)
			{
				for (int j = 0; j < rangeActorList2[i].Count; j++)
				{
					info = rangeActorList2[i][j];
					if (info.Actor.IsInvincible())
					{
						continue;
					}

					//√CubeTrap工程单位没有飞行 PathFindingAI
					if (info.IsDead())
					{
						continue;
					}

					// Unlike the first pass, the angle here uses info.Position, without the UGC HQ
					// body override.
					angleTemp = Mathf.Abs(VectorUtil.GetVectorAngleXZ(_dir,info.Position-_pos));
					
					if (info.ActorType == EActorType.Boss)
					{
						retActor = info.Actor;
						break;
					}
					
					if (angleTemp < _priorTargetAngle && sqrDistance > rangeDisList2[i][j])
					{
						sqrDistance = rangeDisList2[i][j];
						retActor = info.Actor;
					}
				}
				if(retActor != null && retActor.ActorData != null && !retActor.ActorData.IsDead())
				{
					break;
				}
			}
		}
		
		// Null when neither pass found a target, for example when the list is empty or every unit
		// lies beyond the last band.
		return retActor;
	}
	#endregion 行为

	#region 统计
	/// <summary>
	/// Returns false only for an attacking player that is not the captain; every other actor,
	/// enemies included, returns true.
	/// </summary>
	public static bool IsTeammate(ActorInfo _info)
	{
		if (_info.ActorType == EActorType.Player
		    && _info.FighterType == EFighterType.Attacker
		    && !_info.IsCaptain.Value)
		{
			return false;
		}
		return true;
	}
	
	public void AddDamage(ActorInfo _actorInfo, int _value)
	{
		// Statistics are kept only for real players, not spirits or summons; the same filter
		// guards every Add method below.
		if (_actorInfo.ActorType == EActorType.Player && !_actorInfo.Actor.isSpirit && !_actorInfo.Actor.IsSummonActor)
		{
            // Negative damage values are ignored here; the other Add methods accept any sign.
            if (_value < 0)
            {
                return;
            }
		
            // Gets or creates this player's record, so the first hit also registers the player
            // with its reference id and side.
            GatPlayerBattleData(_actorInfo.InstId,_actorInfo.Refdata.Id,_actorInfo.FighterType).Damage += _value;
		}
	}
	
	/// <summary>
	/// 累计受到伤害
	/// </summary>
	/// <param name="_actor">Actor</param>
	/// <param name="_value">Value.</param>
	public void AddUndertakeDamage(ActorInfo _actorInfo, int _value)
	{
		// Adds to the record's UndertakeDamage total, creating the record on first use.
		if (_actorInfo.ActorType == EActorType.Player && !_actorInfo.Actor.isSpirit && !_actorInfo.Actor.IsSummonActor)
			GatPlayerBattleData(_actorInfo.InstId,_actorInfo.Refdata.Id,_actorInfo.FighterType).UndertakeDamage += _value;

	}
	
	/// <summary>
	/// 累计治疗
	/// </summary>
	/// <param name="_actor">Actor</param>
	/// <param name="_value">Value.</param>
	public void AddCure(ActorInfo _actorInfo, int _value)
	{
		
		if (_actorInfo.ActorType == EActorType.Player && !_actorInfo.Actor.isSpirit && !_actorInfo.Actor.IsSummonActor)
		{
			GatPlayerBattleData(_actorInfo.InstId,_actorInfo.Refdata.Id,_actorInfo.FighterType).Cure += _value;
		}
	}
	
	/// <summary>
	/// 累计治疗
	/// </summary>
	/// <param name="_actor">Actor</param>
	/// <param name="_value">Value.</param>
	public void AddUndertakeCure(ActorInfo _actorInfo, int _value)
	{
		
		if (_actorInfo.ActorType == EActorType.Player && !_actorInfo.Actor.isSpirit && !_actorInfo.Actor.IsSummonActor)
		{
			GatPlayerBattleData(_actorInfo.InstId,_actorInfo.Refdata.Id,_actorInfo.FighterType).UndertakeCure += _value;
		}
	}
	
	/// <summary>
	/// 累计辛能量
	/// </summary>
	/// <param name="_actor">Actor</param>
	/// <param name="_value">Value.</param>
	public void AddRage(ActorInfo _actorInfo, int _value)
	{
		if (_actorInfo.ActorType == EActorType.Player && !_actorInfo.Actor.isSpirit && !_actorInfo.Actor.IsSummonActor)
		{
			GatPlayerBattleData(_actorInfo.InstId,_actorInfo.Refdata.Id,_actorInfo.FighterType).AccumRageValue += _value;
		}
	}
	/// <summary>
	/// 累计队伍能量
	/// </summary>
	/// <param name="_actor">Actor</param>
	/// <param name="_value">Value.</param>
	public void AddTeamEngery(ActorInfo _actorInfo, int _value)
	{
		if (_actorInfo.ActorType == EActorType.Player && !_actorInfo.Actor.isSpirit && !_actorInfo.Actor.IsSummonActor)
		{
			GatPlayerBattleData(_actorInfo.InstId,_actorInfo.Refdata.Id,_actorInfo.FighterType).AccumTeamEngeryValue += _value;
		}
	}
	
	/// <summary>
	/// 攻击次数
	/// </summary>
	/// <param name="_actor">Actor</param>
	/// <param name="_value">Value.</param>
	public void AddAttackTime(ActorInfo _actorInfo, int _value)
	{
		
		if (_actorInfo.ActorType == EActorType.Player && !_actorInfo.Actor.isSpirit && !_actorInfo.Actor.IsSummonActor)
		{
			GatPlayerBattleData(_actorInfo.InstId,_actorInfo.Refdata.Id,_actorInfo.FighterType).AttackTime += _value;
		}
	}
	
	/// <summary>
	/// 累计受击次数
	/// </summary>
	/// <param name="_actor">Actor</param>
	/// <param name="_value">Value.</param>
	public void AddAttackedTime(ActorInfo _actorInfo, int _value)
	{
		if (_actorInfo.ActorType == EActorType.Player && !_actorInfo.Actor.isSpirit && !_actorInfo.Actor.IsSummonActor)
		{
			GatPlayerBattleData(_actorInfo.InstId,_actorInfo.Refdata.Id,_actorInfo.FighterType).AttackedTime += _value;
		}
	}
	
	/// <summary>
	/// 暴击次数
	/// </summary>
	/// <param name="_actor">Actor.</param>
	/// <param name="_value">Value.</param>
	public void AddCritTime(ActorInfo _actorInfo, int _value)
	{
		
		if (_actorInfo.ActorType == EActorType.Player && !_actorInfo.Actor.isSpirit && !_actorInfo.Actor.IsSummonActor)
		{
			GatPlayerBattleData(_actorInfo.InstId,_actorInfo.Refdata.Id,_actorInfo.FighterType).CritTime += _value;
		}
	}
	
	/// <summary>
	/// 通过Actor id获取Actor辛能量
	/// </summary>
	/// <returns>The rage.</returns>
	/// <param name="_InstId">Actor id</param>
	public int GetHeroAccumRage(long _InstId)
	{
		// Linear search; a player with no record reports 0 without creating one.
		for (int i = 0; i < playeBattleData.Count; i++)
		{
			if (playeBattleData[i].InstId == _InstId)
			{
				return playeBattleData[i].AccumRageValue;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// 获取总的队伍辛能量
	/// </summary>
	/// <returns>The rage.</returns>
	public int GetAccumTeamEngeryValue()
	{
		// Sums team energy across all recorded players on both sides; an empty list gives 0.
		int value = 0;
		for (int i = 0; i < playeBattleData.Count; i++)
		{
			value += playeBattleData[i].AccumTeamEngeryValue;
		}
		return value;
	}
	
	/// <summary>
	/// 统计尾声数据的存储
	/// </summary>
	/// <returns>The actor_battle.</returns>
	/// <param name="_InstId">actor</param>
	public PlayerBattleData GatPlayerBattleData(long _InstId,int _actorID = -1,EFighterType _fighterType = EFighterType.Attacker)
	{
		// Returns the existing record for the instance id if present; otherwise creates and
		// appends one with the given actor id and side.
		PlayerBattleData info = null;
		for (int i = 0; i < playeBattleData.Count; i++)
		{
			if (playeBattleData[i].InstId == _InstId)
			{
				return playeBattleData[i];
			}
		}

		// The defaults -1 and Attacker are stored when the caller omits them, and they are not
		// updated on later calls.
		info = new PlayerBattleData();
		info.InstId = _InstId;
		info.ActorId = _actorID;
		info.FighterType = _fighterType;
		playeBattleData.Add(info);
		return info;
	}
	
	/// <summary>
	/// Registers a record ahead of time without touching an existing one; FighterType is not set
	/// here.
	/// </summary>
	public void CreatPlayerBattleData(long _InstId, int _actorID)
	{
		for(int i=0;i<playeBattleData.Count;i++)
		{
			if(playeBattleData[i].InstId == _InstId)
			{
				return;
			}
		}
		PlayerBattleData info = new PlayerBattleData();
		
		info.InstId = _InstId;
		info.ActorId = _actorID;
		playeBattleData.Add(info);
	}



	/// <summary>
	/// 获取尾声所有统计数据
	/// </summary>
	/// <returns>The all data.</returns>
	public List<PlayerBattleData> GetAllPlayerBattleData()
	{
		// Returns the live list, not a copy, so ClearActor empties what callers hold.
		return playeBattleData;
	}


	/// <summary>
	/// 主角变身
	/// </summary>
	public void SpecialSetCaptainActor(Actor _actor)
	{			
		// Finds the team entry whose ActorObj is the given actor; with no match it logs and
		// changes nothing.
		TeamMateInfo info = null;
		for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
		{
			if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].ActorObj == _actor)
			{
				info = Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i];
				break;
			}
		}
		if (info == null)
		{
			Debug.Log("SetCaptainActor错误");
			return;
		}
		
		// Unlike SetCaptainActor, this skips the same-actor check, AI handover and input change,
		// and only switches audio and the leader record.
		Player oldCaptain = Singleton<PlayerMgr>.Instance.GetMainHero();
		
		// The old leader's bus returns to level 1 and the new leader's is raised to 1.3; the new
		// bus is adjusted only when the old one is found.
		Bus bus = RuntimeManager.GetBus (string.Format("bus:/master/sfx/actor_hero/{0}", oldCaptain.ActorData.Refdata.Id));
		if (bus != null)
		{
			bus.setFaderLevel (1f);
			
			bus = RuntimeManager.GetBus (string.Format("bus:/master/sfx/actor_hero/{0}", info.Refdata.Id));
			if (bus != null)
			{
				bus.setFaderLevel (1.3f);
			}
		}
		
		// Plays the new leader's switch event built from its reference id.
		RuntimeManager.PlayOneShot (string.Format("event:/{0}/{1}_switch", info.Refdata.Id,info.Refdata.Id));
		
		// Updates the leader record last, after the old leader was read through GetMainHero above.
		Singleton<PlayerMgr>.Instance.PlayerInfo.SetLeaderHero(info.InstID);
	}
	
	/// <summary>
	/// 设置主角
	/// </summary>
	public virtual void SetCaptainActor(Actor _actor)
	{
		TeamMateInfo info = null;
		for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
		{
			if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].ActorObj == _actor)
			{
				info = Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i];
				break;
			}
		}
		if (info == null)
		{
			Debug.Log("SetCaptainActor错误");
			return;
		}
		
		// The switch only runs when a current leader exists and differs from the chosen actor.
		Player oldCaptain = Singleton<PlayerMgr>.Instance.GetMainHero();
		//设置同一个自己不做切换
		if (oldCaptain != null && !oldCaptain.Equals(info.ActorObj))
		{
			//剑士-换主角的提示音
            Singleton<SFXPlay>.Instance.Play(_actor.gameObject, "E_ChangeLeader_1", 1, true, false);

            //先保存旧主角坐标，做错开
            Singleton<PlayerMgr>.Instance.OldLeaderPos = oldCaptain.Position;
			// Old leader, its position and the new leader's position are stored so PlayerMgr can
			// stagger the two heroes afterward.
			Singleton<PlayerMgr>.Instance.OldLeader = oldCaptain;
			Singleton<PlayerMgr>.Instance.NowLeaderPos = info.ActorObj.Position;
			Singleton<PlayerMgr>.Instance.PlayerInfo.SetLeaderHero(info.InstID);
		
			//战斗持有者
			if(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().InputCtr != null)
				Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().InputCtr.MainPlayer = info.ActorObj;
			
			// Same fader swap as in SpecialSetCaptainActor: old leader bus to 1, new leader bus to
			// 1.3.
			Bus bus = RuntimeManager.GetBus (string.Format("bus:/master/sfx/actor_hero/{0}", oldCaptain.ActorData.Refdata.Id));
			if (bus != null)
			{
				bus.setFaderLevel (1f);
				
				bus = RuntimeManager.GetBus (string.Format("bus:/master/sfx/actor_hero/{0}", info.Refdata.Id));
				if (bus != null)
				{
					bus.setFaderLevel (1.3f);
				}
			}
			
			RuntimeManager.PlayOneShot (string.Format("event:/{0}/{1}_switch", info.Refdata.Id,info.Refdata.Id));
			
			//AImodel
			oldCaptain.EnableAIControl(true);

            // The old leader is handed to AI and marked as a follower; the new leader's AI is
            // turned off for player input.
            oldCaptain.AI.IsNonecaptain = false;
            info.ActorObj.EnableAIControl(false);

            // Flags auto-fire to reinitialise for the new leader.
            Singleton<AutoFightMgr>.Instance.IsInitAutoFire = true;
			
			//跟随旧leader坐标（做错位）
			if (!Singleton<AutoFightMgr>.Instance.IsAutoFire && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice)
			{
				// Outside auto-fire and the novice dungeon, an idle or moving new leader walks to
				// the old leader's spot, and two per-frame checks are registered to end that
				// forced move.
				if (info.ActorObj.IsMoving || info.ActorObj.IsIdle)
				{
					info.ActorObj.UsePathFinding = true;
					// ! 取消正常随队形改变。保持之前暂停。
					info.ActorObj.PushAct(ActionCmd.TrackingPosition(Singleton<PlayerMgr>.Instance.OldLeaderPos));
					//判断改变后，停止强制方式
					GameTimer.Instance.UpdateCallBack.Add(Singleton<PlayerMgr>.Instance.CheckChaneNow);
					// Both checks are added to the global update list on every switch; removing
					// them is left to PlayerMgr.
					GameTimer.Instance.UpdateCallBack.Add(Singleton<PlayerMgr>.Instance.CheckChaneOld);
				}
			}
		}
	}
	
	/// <summary>
	/// 设置副手
	/// </summary>
	public virtual void SetSecondActor(Actor _actor)
	{
		TeamMateInfo info = null;
		for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
		{
			if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].ActorObj == _actor)
			{
				info = Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i];
				break;
			}
		}
		if (info == null)
		{
			Debug.Log("SetSecondActor错误");
			return;
		}
		
		//设置同一个自己不做切换
		if (Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero!=null && !Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero.Equals(info))
		{
            // Replaces the second hero only when one is already set and differs; with no current
            // second hero nothing happens.
            Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero = info;
			Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero.ActorObj.EnableAIControl(true);
		}
	}
	
	
	/// <summary>
	/// 设置第三
	/// </summary>
	public virtual void SetThirdActor(Actor _actor)
	{
		TeamMateInfo info = null;
		for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
		{
			if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].ActorObj == _actor)
			{
				info = Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i];
				break;
			}
		}
		if (info == null)
		{
			Debug.Log("SetSecondActor错误");
			return;
		}
		
		//设置同一个自己不做切换
		if (Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero!=null && !Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero.Equals(info))
		{
            // Same rule as SetSecondActor, applied to the third slot; its error log reuses the
            // SetSecondActor text.
            Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero = info;
			Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero.ActorObj.EnableAIControl(true);
		}
	}

	/// <summary>
	/// 变身具体实现
	/// </summary>
	/// <param name="_originActor">变身前的角色</param>
	/// <param name="_deformationActor">变身后的角色</param>
	public virtual void DoDeformation(Actor _originActor, Actor _deformationActor)
	{
		// Builds a new team entry from the deformed actor's data and swaps it in wherever the
		// original actor was referenced.
		TeamMateInfo info = new TeamMateInfo(_deformationActor.ActorData);

		for(int i=0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
		{
			if(Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].ActorObj == _originActor)
			{
				// Only the first matching entry in each list is replaced.
				Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i] = info;
				break;
			}
		}

		for(int i=0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList.Count; i++)
		{
			if(Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList[i].ActorObj == _originActor)
			{
				Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList[i] = info;
				break;
			}
		}

		// The role dictionary stays keyed by the original actor's instance id and now maps to the
		// deformed info.
		if(Singleton<PlayerMgr>.Instance.PlayerInfo.allRoleInfoDict.ContainsKey(_originActor.InstId))
		{
			Singleton<PlayerMgr>.Instance.PlayerInfo.allRoleInfoDict[_originActor.InstId] = info;
		}


		//主角
		if (Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero != null && !Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.Equals(info) 
		    && Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorObj == _originActor)
		{
			// When the leader deforms, the new form becomes leader and input owner, except in
			// async battle where it stays under AI.
			Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero = info;

			if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
			{
				Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().InputCtr.MainPlayer = info.ActorObj;
				Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorObj.EnableAIControl(false);
			}
			else
			{
				//异步战斗主角继续AI
				Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorObj.EnableAIControl(true);
			}

			// The leader has no parent; second and third heroes are re-parented to the new leader
			// data so followers track the deformed form.
			Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorData.Parent = null;
			if (Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero != null)
			{
				Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero.ActorData.Parent = Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorData;
			}

			if (Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero != null)
			{
				Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero.ActorData.Parent = Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorData;
			}
		}
		//副手
		if (Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero != null && !Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero.Equals(info)
		    && Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero.ActorObj == _originActor)
		{
			// A deformed second or third hero stays AI-controlled and follows the current leader.
			Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero = info;
			Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero.ActorObj.EnableAIControl(true);
			Singleton<PlayerMgr>.Instance.PlayerInfo.SecondHero.ActorData.Parent = Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorData;
		}
		//第三由
		if (Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero != null && !Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero.Equals(info)
		    && Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero.ActorObj == _originActor)
		{
			Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero = info;
			Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero.ActorObj.EnableAIControl(true);
			Singleton<PlayerMgr>.Instance.PlayerInfo.ThirdHero.ActorData.Parent = Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorData;
		}

		//异步持久玩家设置为none-captain属性
		if(Singleton<DungeonMgr>.Instance.EDungeonType==EDungeonType.AsyncBattle)
		{
			// In async battle every deformed actor is marked as a follower, the leader included.
			info.ActorObj.AI.IsNonecaptain=true;
		}
	}

	#endregion 统计
}
