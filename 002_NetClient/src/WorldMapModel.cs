using System;
using System.Collections.Generic;
using NetClient;

//持久化基本单元-世界地图（迷雾、地图建筑、自建岛屿）
public class WorldMapModel : IPersistent
{
	#region 定义部分

	/// <summary>
	/// 岛屿归属
	/// The server's owner byte of a resource island counts from 0 in this order.
	/// </summary>
	public enum IslandBelongType
	{
		Npc = 0,        //系统岛
		Myself = 1,     //自己占领
		Enemy = 2,      //其他玩家
	}

	/// <summary>
	/// 岛屿类型
	/// </summary>
	public enum IslandType
	{
		UgcBaseIsland = 0,  //基地岛
		UgcResIsland = 1,   //资源岛
	}

	/// <summary>
	/// What every UGC island on the world map has; the two kinds below add their own data.
	/// </summary>
	public class UGCIsland
	{
		public int baseId;
		public int prefabId;            //0 = 玩家建造，其他 = 系统预制
		public IslandType islandType;
		public IslandBelongType belongType;
		public int islandLevel;
		public int formId;
		public string playerName = string.Empty;
	}

	/// <summary>
	/// 基地岛
	/// Another player's castle (prefabId 0) or a prefabricated one (an NPC base).
	/// </summary>
	public class UgcBaseIslandInfo : UGCIsland
	{
		public int score;
		public DateTime removableTime;  //可以移除的时间

		public UgcBaseIslandInfo()
		{
			islandType = IslandType.UgcBaseIsland;
		}

		/// <summary>
		/// From the server: the castle level is the island's level, and a base island can be
		/// removed once its seconds have run out.
		/// </summary>
		public UgcBaseIslandInfo(UgcBaseIsland _island) : this()
		{
			baseId = _island._base_id;
			prefabId = _island._prefab_id;
			// Prefabricated bases are the system's; every other base belongs to another player.
			belongType = prefabId != 0 ? IslandBelongType.Npc : IslandBelongType.Enemy;
			islandLevel = _island._castle_level;
			playerName = _island._name ?? string.Empty;
			score = _island._score;
			removableTime = DateTime.Now.AddSeconds(_island._seconds_left);
		}
	}

	/// <summary>
	/// 资源岛
	/// A resource island, with the hero stationed on it and its exploit and fight timers.
	/// </summary>
	public class UgcResIslandInfo : UGCIsland
	{
		public UgcResIslandTypes resourceType;
		public bool garrisonedHero;
		public int heroId;
		public byte heroX;
		public byte heroZ;
		public int heroLevel;
		public int heroStar;
		public int starPhase;
		public int heroRankLevel;
		public int heroBreakLevel;
		public DateTime exploitEndTime;     //开采结束时间
		public DateTime fightEndTime;       //战斗结束时间

		public UgcResIslandInfo()
		{
			islandType = IslandType.UgcResIsland;
		}

		/// <summary>
		/// From the server. The hero's rune level is its rank level; its star comes packed as
		/// star * 10 + phase (as the defend forms send it), so 32 is star 3, phase 2.
		/// </summary>
		public UgcResIslandInfo(UgcResIsland _island) : this()
		{
			baseId = _island._base_id;
			prefabId = _island._prefab_id;
			resourceType = (UgcResIslandTypes)_island._res_type;
			formId = _island._form_id;
			islandLevel = _island._island_level;
			belongType = (IslandBelongType)_island._owner_type;
			playerName = _island._name ?? string.Empty;
			garrisonedHero = _island._with_garrison_hero;
			heroId = _island._hero_id;
			heroLevel = _island._hero_level;
			heroStar = _island._hero_star / 10;
			starPhase = _island._hero_star % 10;
			heroBreakLevel = _island._hero_breach_level;
			heroRankLevel = _island._hero_rune_level;
			heroX = _island._hero_x;
			heroZ = _island._hero_z;
			fightEndTime = DateTime.Now.AddSeconds(_island._fight_seconds_left);
			exploitEndTime = DateTime.Now.AddSeconds(_island._seconds_left);
		}

		/// <summary>
		/// Puts a hero on the island, or takes it off with an empty hero (id 0). The hero's grid
		/// index is x * 11 + z.
		/// </summary>
		public void SetStationHero(UGCStationHero _hero)
		{
			heroId = _hero.heroId;
			garrisonedHero = _hero.heroId > 0;
			heroX = (byte)(_hero.index / UGCWarModel.MAP_COLUMN);
			heroZ = (byte)(_hero.index % UGCWarModel.MAP_COLUMN);
			heroLevel = _hero.level;
			heroStar = _hero.starLevel;
			starPhase = _hero.starPhase;
			heroRankLevel = _hero.rankLevel;
			heroBreakLevel = _hero.breakLevel;
		}
	}

	/// <summary>
	/// 迷雾下的地图建筑
	/// A RefWorldBuilds row (chapter, dungeon, game play) or, for UGC, a
	/// RefUGCBaseIds row.
	/// </summary>
	public class BuildInfo
	{
		public int id;
		public WorldBuildType type;

		public BuildInfo(int _id, WorldBuildType _type)
		{
			id = _id;
			type = _type;
		}
	}

	/// <summary>
	/// 迷雾状态
	/// isUnlock once the server has opened it, isAction once its clearing has been
	/// played.
	/// </summary>
	public class FogUnlockInfo
	{
		public int fogId;
		public bool isUnlock;
		public bool isAction;

		public FogUnlockInfo(int _fogId)
		{
			fogId = _fogId;
		}
	}

	//数据集
	private Dictionary<int, FogUnlockInfo> fogDict;
	//已解锁但还未播放解雾的迷雾，最旧的在最后
	private List<FogUnlockInfo> unActionFogList;
	private Dictionary<int, List<BuildInfo>> fogBuildDict;
	private Dictionary<int, UGCIsland> ugcIslandDict;
	private List<UGCIsland> ugcIslandList;

	private int m_BaseIslandStep;
	private int m_ResIslandStep;

	//消息回调
	private Action<UGCIsland> ugcResNotifyEvent;
	private Action<bool> fogUnlockNotifyEvent;
	private Action prefabStepNotifyEvent;
	private Action<int> removeUGCBaseIslandCallBack;
	private Action<bool> removeBaseIslandCallBack;

	/// <summary>
	/// 基地岛预制进度
	/// The server's base island step.
	/// </summary>
	public int Baseislandstep
	{
		get { return m_BaseIslandStep; }
	}

	/// <summary>
	/// 资源岛预制进度
	/// </summary>
	public int Resislandstep
	{
		get { return m_ResIslandStep; }
	}

	#endregion

	#region 接口函数

	//持久化初始化
	public void Init()
	{
		fogDict = new Dictionary<int, FogUnlockInfo>();
		unActionFogList = new List<FogUnlockInfo>();
		fogBuildDict = new Dictionary<int, List<BuildInfo>>();
		ugcIslandDict = new Dictionary<int, UGCIsland>();
		ugcIslandList = new List<UGCIsland>();
		m_BaseIslandStep = 0;
		m_ResIslandStep = 0;

		// Every fog of the table has an entry, locked until the server opens it: the map looks
		// fogs up by the ids in each other's unlock text lists.
		IEnumerator<RefWorldFog> fogs = RefWorldFog.GetEnumerator();
		while (fogs.MoveNext())
		{
			fogDict[fogs.Current.id] = new FogUnlockInfo(fogs.Current.id);
		}
		IEnumerator<RefWorldBuilds> builds = RefWorldBuilds.GetEnumerator();
		while (builds.MoveNext())
		{
			AddBuild(builds.Current.fogId, new BuildInfo(builds.Current.id, builds.Current.buildType));
		}
		IEnumerator<RefUGCBaseIds> bases = RefUGCBaseIds.GetEnumerator();
		while (bases.MoveNext())
		{
			AddBuild(bases.Current.fogId, new BuildInfo(bases.Current.id, WorldBuildType.UGC));
		}

		LogicSession.Instance.RegNotifyHandler(InCodes.UpdateWorldFogUnlockNotify, OnFogUnlockNotify);
		LogicSession.Instance.RegNotifyHandler(InCodes.UgcUpdateBaseIslandNotify, OnUpdateBaseIslandNotify);
		LogicSession.Instance.RegNotifyHandler(InCodes.UgcUpdateResIslandNotify, OnUpdateResIslandNotify);
		LogicSession.Instance.RegNotifyHandler(InCodes.UgcUpdatePrefabStepNotify, OnPrefabStepNotify);
	}

	public void Unit()
	{
		LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateWorldFogUnlockNotify, OnFogUnlockNotify);
		LogicSession.Instance.UnregNotifyHandler(InCodes.UgcUpdateBaseIslandNotify, OnUpdateBaseIslandNotify);
		LogicSession.Instance.UnregNotifyHandler(InCodes.UgcUpdateResIslandNotify, OnUpdateResIslandNotify);
		LogicSession.Instance.UnregNotifyHandler(InCodes.UgcUpdatePrefabStepNotify, OnPrefabStepNotify);
	}

	private void AddBuild(int _fogId, BuildInfo _info)
	{
		List<BuildInfo> list;
		if (!fogBuildDict.TryGetValue(_fogId, out list))
		{
			list = new List<BuildInfo>();
			fogBuildDict[_fogId] = list;
		}
		list.Add(_info);
	}

	#endregion

	#region 迷雾

	//所有迷雾的状态（按迷雾ID）
	public Dictionary<int, FogUnlockInfo> GetUnlockFogList()
	{
		return fogDict;
	}

	//已解锁还未解雾的迷雾，最后一项是最旧的
	public List<FogUnlockInfo> GetUnActionFogList()
	{
		return unActionFogList;
	}

	//迷雾是否解锁
	public bool GetUnlockFogId(int _fogId)
	{
		FogUnlockInfo info;
		return fogDict.TryGetValue(_fogId, out info) && info.isUnlock;
	}

	//迷雾下的建筑（没有则为空列表）
	public List<BuildInfo> GetBuildListOnFogId(int _fogId)
	{
		List<BuildInfo> list;
		if (!fogBuildDict.TryGetValue(_fogId, out list))
		{
			return new List<BuildInfo>();
		}
		return new List<BuildInfo>(list);
	}

	/// <summary>
	/// The fog that holds the chapter's building, or 0. A chapter row of RefWorldBuilds carries
	/// its chapter id in the item column.
	/// </summary>
	public int GetChapterBuildIdInFog(int _chapterId, WorldBuildType _type = WorldBuildType.Chapter)
	{
		IEnumerator<RefWorldBuilds> builds = RefWorldBuilds.GetEnumerator();
		while (builds.MoveNext())
		{
			RefWorldBuilds build = builds.Current;
			if (build.buildType == _type && (int)build.itemType == _chapterId)
			{
				return build.fogId;
			}
		}
		return 0;
	}

	/// <summary>
	/// Tells the server that the fog's clearing is being played, so it stays cleared on the next
	/// login. Only an unlocked fog is sent.
	/// </summary>
	public void SetUnlockFogId(int _fogId)
	{
		if (!GetUnlockFogId(_fogId))
		{
			CatDebugger.LogError(string.Format("WorldMapModel.SetUnlockFogId() => 迷雾{0}还未解锁", _fogId));
			return;
		}
		WorldFogUnlock outBody = new WorldFogUnlock();
		outBody._fog_id = (ushort)_fogId;
		ProtoSend send = new ProtoSend(OutCodes.WorldFogUnlock, MessageType.Request, EncType.RSA, outBody, true);
		LogicSession.Instance.Send(send, new Action<ProtoSend, ProtoRecv>(this.FogUnlockCallBack), false);
	}

	void FogUnlockCallBack(ProtoSend _send, ProtoRecv _recv)
	{
		if (_recv.InCode != InCodes.WorldFogUnlockOk)
		{
			CatDebugger.LogError(string.Format("WorldMapModel.FogUnlockCallBack() => 服务端返回{0}", _recv.InCode));
		}
	}

	//服务器通知迷雾解锁
	void OnFogUnlockNotify(ProtoRecv _recv)
	{
		UpdateWorldFogUnlockNotify inBody = new UpdateWorldFogUnlockNotify();
		_recv.UnPack(inBody);
		UnlockFog(inBody._fog_id);
	}

	/// <summary>
	/// Opens a fog: it joins the front of the not yet cleared list (the oldest stays last) and the
	/// world map is told, which clears fogs one after another.
	/// </summary>
	private void UnlockFog(int _fogId)
	{
		FogUnlockInfo info;
		if (!fogDict.TryGetValue(_fogId, out info))
		{
			CatDebugger.LogError(string.Format("WorldMapModel.UnlockFog() => 迷雾{0}不存在", _fogId));
			return;
		}
		if (info.isUnlock)
		{
			return;
		}
		info.isUnlock = true;
		unActionFogList.Insert(0, info);
		if (fogUnlockNotifyEvent != null)
		{
			fogUnlockNotifyEvent(true);
		}
	}

	public void SetFogUnlockNotifyEvent(Action<bool> _event)
	{
		fogUnlockNotifyEvent = _event;
	}

	#endregion

	#region 自建岛屿

	public bool TryGetUGCIslandInfo(int _baseId, out UGCIsland _island)
	{
		return ugcIslandDict.TryGetValue(_baseId, out _island);
	}

	/// <summary>
	/// The model's own list, in arrival order; RemoveUGCIsland takes islands out of it.
	/// </summary>
	public List<UGCIsland> GetUGCIslandList()
	{
		return ugcIslandList;
	}

	public List<int> GetUGCIslandKeyList()
	{
		return new List<int>(ugcIslandDict.Keys);
	}

	//地图上的所有自建岛屿（按基地ID）
	public Dictionary<int, UGCIsland> GetUgcResIslandList()
	{
		return ugcIslandDict;
	}

	public RefUGCResIslands GetRefUgcResIslandData(int _level, UgcResIslandTypes _type)
	{
		return RefUGCResIslands.GetRefData(_type, _level);
	}

	/// <summary>
	/// An island with the same base id is replaced.
	/// </summary>
	private void SetUGCIsland(UGCIsland _island)
	{
		UGCIsland old;
		if (ugcIslandDict.TryGetValue(_island.baseId, out old))
		{
			ugcIslandList.Remove(old);
		}
		ugcIslandDict[_island.baseId] = _island;
		ugcIslandList.Add(_island);
	}

	public void RemoveUGCIsland(int _baseId)
	{
		UGCIsland island;
		if (ugcIslandDict.TryGetValue(_baseId, out island))
		{
			ugcIslandDict.Remove(_baseId);
			ugcIslandList.Remove(island);
		}
	}

	//请求地图上的自建岛屿，应答交给_callBack（它再调用UgcResIslandInfoResponse）
	public void RequestUgcResIslandInfo(Action<ProtoSend, ProtoRecv> _callBack)
	{
		UgcQueryScene2 outBody = new UgcQueryScene2();
		ProtoSend send = new ProtoSend(OutCodes.UgcQueryScene2, MessageType.Request, EncType.RSA, outBody, true);
		LogicSession.Instance.Send(send, _callBack, false);
	}

	/// <summary>
	/// The whole island list is replaced by the reply's base and resource islands.
	/// </summary>
	public void UgcResIslandInfoResponse(ProtoSend _send, ProtoRecv _recv)
	{
		if (_recv.InCode != InCodes.UgcQueryScene2Ok)
		{
			CatDebugger.LogError(string.Format("WorldMapModel.UgcResIslandInfoResponse() => 服务端返回{0}", _recv.InCode));
			return;
		}
		UgcQueryScene2Ok inBody = new UgcQueryScene2Ok();
		_recv.UnPack(inBody);
		ugcIslandDict.Clear();
		ugcIslandList.Clear();
		for (int i = 0; i < inBody._base_islands.Count; i++)
		{
			SetUGCIsland(new UgcBaseIslandInfo(inBody._base_islands[i]));
		}
		for (int i = 0; i < inBody._res_islands.Count; i++)
		{
			SetUGCIsland(new UgcResIslandInfo(inBody._res_islands[i]));
		}
	}

	void OnUpdateBaseIslandNotify(ProtoRecv _recv)
	{
		UgcUpdateBaseIslandNotify inBody = new UgcUpdateBaseIslandNotify();
		_recv.UnPack(inBody);
		UpdateIsland(new UgcBaseIslandInfo(inBody._island));
	}

	void OnUpdateResIslandNotify(ProtoRecv _recv)
	{
		UgcUpdateResIslandNotify inBody = new UgcUpdateResIslandNotify();
		_recv.UnPack(inBody);
		UpdateIsland(new UgcResIslandInfo(inBody._island));
	}

	private void UpdateIsland(UGCIsland _island)
	{
		SetUGCIsland(_island);
		if (ugcResNotifyEvent != null)
		{
			ugcResNotifyEvent(_island);
		}
	}

	public void SetUgcResNotifyEvent(Action<UGCIsland> _event)
	{
		ugcResNotifyEvent = _event;
	}

	public void SetRemoveUGCBaseIslandCallBackOnWorldMap(Action<int> _callBack)
	{
		removeUGCBaseIslandCallBack = _callBack;
	}

	//请求移除敌方基地岛
	public void RequestUgcRemoveBaseIsland(int _baseId, Action<bool> _callBack)
	{
		removeBaseIslandCallBack = _callBack;
		UgcRemoveBaseIsland outBody = new UgcRemoveBaseIsland();
		outBody._base_id = (byte)_baseId;
		ProtoSend send = new ProtoSend(OutCodes.UgcRemoveBaseIsland, MessageType.Request, EncType.RSA, outBody, true);
		LogicSession.Instance.Send(send, new Action<ProtoSend, ProtoRecv>(this.RemoveBaseIslandCallBack), false);
	}

	/// <summary>
	/// On success the island leaves the map first (the world map drops its building), then the
	/// caller hears of it.
	/// </summary>
	void RemoveBaseIslandCallBack(ProtoSend _send, ProtoRecv _recv)
	{
		bool ok = _recv.InCode == InCodes.OpOk;
		if (ok)
		{
			UgcRemoveBaseIsland outBody = _send.ProtoBody as UgcRemoveBaseIsland;
			int baseId = outBody._base_id;
			if (removeUGCBaseIslandCallBack != null)
			{
				removeUGCBaseIslandCallBack(baseId);
			}
			RemoveUGCIsland(baseId);
		}
		else
		{
			CatDebugger.LogError(string.Format("WorldMapModel.RemoveBaseIslandCallBack() => 服务端返回{0}", _recv.InCode));
		}
		if (removeBaseIslandCallBack != null)
		{
			Action<bool> callBack = removeBaseIslandCallBack;
			removeBaseIslandCallBack = null;
			callBack(ok);
		}
	}

	#endregion

	#region 预制进度

	/// <summary>
	/// The player's own base appears on the map once the base island step reaches the unlock
	/// step (the castle entrance unlocks at the same step).
	/// </summary>
	public bool IsCanOpenMyselfUgcBase()
	{
		return m_BaseIslandStep >= RefGeneral.GetIntValue("UGCUnlockStep", 0);
	}

	void OnPrefabStepNotify(ProtoRecv _recv)
	{
		UgcUpdatePrefabStepNotify inBody = new UgcUpdatePrefabStepNotify();
		_recv.UnPack(inBody);
		SetPrefabStep(inBody._base_island_step, inBody._res_island_step);
	}

	private void SetPrefabStep(int _baseIslandStep, int _resIslandStep)
	{
		m_BaseIslandStep = _baseIslandStep;
		m_ResIslandStep = _resIslandStep;
		if (prefabStepNotifyEvent != null)
		{
			prefabStepNotifyEvent();
		}
	}

	public void SetPrefabStepNotifyEvent(Action _event)
	{
		prefabStepNotifyEvent = _event;
	}

	#endregion
}
