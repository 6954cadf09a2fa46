/*
 * Edits the defence layout of one island on an 11 by 11 grid: a path of cells, traps and barriers
 * on that path, turrets on cells next to it, and one stationed hero. Each constructor loads a
 * UGCDefendForm through ParseDefendForm, which fills the path list and the placed-tile list and
 * derives born cells and turret cells. Depending on FunctionType, it then builds the tile and hero
 * pools that the selection UI pages through in groups of seven. Every Try method checks its rules,
 * changes the shared lists and raises an event, and path edits tear down tiles or the hero that
 * the new path leaves in a forbidden cell. RequestSaveDefendForm writes the live lists back into
 * the form and sends it through the war model.
 */
using System;
using System.Collections.Generic;
using static HeroModule;

public class UGCTileEditBiz : CatBizBase
{
	/// <summary>
	/// Chooses which pools are built: All parses tiles and heroes, OnlyStation parses only heroes,
	/// and OnlyView parses neither.
	/// </summary>
	public enum FunctionType {
		All,
		OnlyStation,
		OnlyView
	}
	public enum State {
		None,
		Path,
		Tile,
		Station
	}
	public delegate void UGCTileEditHandler();
	public delegate void UGCTileEditHandler2(int _index);

	/// <summary>
	/// Cells are numbered row * COLUMN + column, from 0 to 120; index / COLUMN gives the row and
	/// index % COLUMN gives the column throughout this class.
	/// </summary>
	public const int ROW = 11;
	public const int COLUMN = 11;
	private const int GROUP_COUNT = 7; // 分组列表的单个分组的数量

	private State m_State;
	private bool m_DrawPathNode;

	private System.Action<bool> saveDefendCallBack;
	private System.Action<bool> saveStationHeroCallBack;
	private WorldMapModel worldMapModel;
	private UGCCultivateModel cultivateModel;
	private UGCWarModel warModel;

	// Tile池
	private List<UGCTile> tilePool;
	// 陷阱和路障池
	private List<UGCTile> trapBarrierPool;
	// 炮台池
	private List<UGCTile> turretPool;
	// 英雄池
	private List<int> heroPool;
	// 其他岛屿防守的英雄池
	private List<int> otherStationHeroPool;

	// 布阵数据中的一个
	private UGCDefendForm defendForm;

	private FunctionType m_Type;
	private int m_BaseId;
	private UGCTile m_SelectedTile;
	private int m_CurrentTileGroupIndex;
	private int m_TileGroupCount;
	private int m_SelectedHeroId;
	private int m_CurrentHeroGroupIndex;
	private int m_HeroGroupCount;
	private RefFloatIslandRank m_FloatIslandRank;
	private int m_StartingPointPathNode;
	private UGCStationHero m_StationHero;
	private bool m_IsRankView;

	/// <summary>
	/// Events that take an int pass the grid cell that changed; RemovePathNodeEvent passes the cell
	/// that was dropped from the path.
	/// </summary>
	public event UGCTileEditHandler2 TileEvent;
	public event UGCTileEditHandler2 TearDownEvent;
	public event UGCTileEditHandler2 StationHeroEvent;
	public event UGCTileEditHandler2 UnStationHeroEvent;
	public event UGCTileEditHandler2 AddPathNodeEvent;
	public event UGCTileEditHandler2 RemovePathNodeEvent;
	public event UGCTileEditHandler EditStateChangeEvent;
	public event UGCTileEditHandler TileGroupChangeEvent;
	public event UGCTileEditHandler SelectedTileChangeEvent;
	public event UGCTileEditHandler HeroGroupChangeEvent;
	public event UGCTileEditHandler SelectedHeroChangeEvent;
	public event UGCTileEditHandler MaxPathNodeErrorEvent;

	public State state {
		get { return m_State; }
		// EditStateChangeEvent fires only when the value actually changes, so assigning the
		// current state again is silent.
		set {
			if (m_State != value) {
				m_State = value;
				if (EditStateChangeEvent != null) {
					EditStateChangeEvent();
				}
			}
		}
	}
	// 当前功能类型
	public FunctionType functionType {
		get { return m_Type; }
		private set { m_Type = value; }
	}
	// 当前编辑的防守岛Id
	public int baseId {
		get { return m_BaseId; }
		private set { m_BaseId = value; }
	}
	// 是否显示路径节点
	public bool drawPathNode {
		get { return m_DrawPathNode; }
		// Writes are ignored unless functionType is All, so view and station-only modes can never
		// turn path drawing on.
		set {
			if (functionType == FunctionType.All) {
				m_DrawPathNode = value;
			}
		}
	}
	// 当前选中的Tile
	public UGCTile selectedTile {
		get { return m_SelectedTile; }
		private set { m_SelectedTile = value; }
	}
	// 当前选中的Tile分组Index
	public int currentTileGroupIndex {
		get { return m_CurrentTileGroupIndex; }
		private set { m_CurrentTileGroupIndex = value; }
	}
	// 当前Tile分组数量
	public int tileGroupCount {
		get { return m_TileGroupCount; }
		private set { m_TileGroupCount = value; }
	}
	// 当前选中的英雄
	public int selectedHero {
		get { return m_SelectedHeroId; }
		private set { m_SelectedHeroId = value; }
	}
	// 当前英雄分组index
	public int currentHeroGroupIndex {
		get { return m_CurrentHeroGroupIndex; }
		private set { m_CurrentHeroGroupIndex = value; }
	}
	// 当前英雄分组数量
	public int heroGroupCount {
		get { return m_HeroGroupCount; }
		private set { m_HeroGroupCount = value; }
	}
	// 当前浮空岛等级数据
	public RefFloatIslandRank floatIsLandRankInfo {
		get { return m_FloatIslandRank; }
		private set { m_FloatIslandRank = value; }
	}

	// 当前已经布置的岛屿路径节点的最后一个节点
	public int startingPointPathNode {
		get { return m_StartingPointPathNode; }
		set { m_StartingPointPathNode = value; }
	}

	// 已经布置的岛屿了路径节点数量
	public int nodeCount {
		get { return nodeList != null ? nodeList.Count : 0; }
	}

	// 当前设置的防守英雄
	public UGCStationHero stationHero {
		get { return m_StationHero; }
		private set { m_StationHero = value; }
	}

	// 防守基地核心数据
	public UGCCastleData castleBaseData {
		get { return cultivateModel.castleData; }
	}
	// 是否是排行榜查看
	public bool isRankView {
		get { return m_IsRankView; }
		private set { m_IsRankView = value; }
	}

	/// <summary>
	/// Default layout editor for the player's own form; the rank data comes from the castle level.
	/// The order matters: floatIsLandRankInfo must be set before ParseDefendForm, because an empty
	/// form makes it call TryAddPathNode, which reads layoutGroundNum.
	/// </summary>
	public UGCTileEditBiz() {
		functionType = FunctionType.All;
		drawPathNode = false;
		state = State.None;
		isRankView = false;
		worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
		cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
		warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
		// The rank row is looked up by castleBaseData.level, so cultivateModel must be assigned on
		// the line above first.
		floatIsLandRankInfo = RefFloatIslandRank.GetRefData(castleBaseData.level);
		defendForm = warModel.GetMyDefendForm();
		ParseDefendForm(defendForm);
		switch (functionType) {
		case FunctionType.All:
			ParseTilePool();
			ParseHeroPool(null);
			break;
		case FunctionType.OnlyStation:
			ParseHeroPool(null);
			break;
		case FunctionType.OnlyView:
			break;
		}
	}

	/// <summary>
	/// Editor for a specific island, baseId. OnlyStation starts directly in State.Station, and when
	/// the island is a resource island its recommendHeroes list is used to order the hero pool.
	/// </summary>
	public UGCTileEditBiz(FunctionType _type, int _baseId, UGCDefendForm _defendForm) {
		functionType = _type;
		baseId = _baseId;
		drawPathNode = false;
		isRankView = false;
		if (_type == FunctionType.OnlyStation) {
			state = State.Station;
		} else {
			state = State.None;
		}
		worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
		cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
		warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
		// This overload and the rank-view one fetch the rank row with key 9 instead of the castle
		// level.
		floatIsLandRankInfo = RefFloatIslandRank.GetRefData(9);
		// defendForm must be set before ParseHeroPool runs, because that method reads
		// defendForm.hero.heroId to keep the current hero out of otherStationHeroPool.
		defendForm = _defendForm;
		ParseDefendForm(_defendForm);
		WorldMapModel.UGCIsland island;
		worldMapModel.TryGetUGCIslandInfo(baseId, out island);
		List<int> recommondList = null;
		if (island.islandType == WorldMapModel.IslandType.UgcResIsland) {
			var resIsland = island as WorldMapModel.UgcResIslandInfo;
			var resInfo = RefUGCResIslands.GetRefData(resIsland.resourceType, resIsland.islandLevel);
			recommondList = resInfo.recommendHeroes;
		}
		switch (functionType) {
		case FunctionType.All:
			ParseTilePool();
			ParseHeroPool(recommondList);
			break;
		case FunctionType.OnlyStation:
			ParseHeroPool(recommondList);
			break;
		case FunctionType.OnlyView:
			break;
		}
	}

	/// <summary>
	/// Read-only viewer for a ranking entry: it has OnlyView mode, isRankView true, and no pools,
	/// so only the path, tile and hero queries are meaningful here.
	/// </summary>
	public UGCTileEditBiz(UGCDefendForm _defendForm) {
		functionType = FunctionType.OnlyView;
		drawPathNode = false;
		state = State.None;
		isRankView = true;
		worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
		cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
		warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
		floatIsLandRankInfo = RefFloatIslandRank.GetRefData(9);
		defendForm = _defendForm;
		ParseDefendForm(_defendForm);
	}

	// 路径节点列表
	private List<int> nodeList = new List<int>();
	// 生成点出现的路径节点索引
	private List<int> bornNode = new List<int>();
	// 炮台位置
	private List<int> turretNode = new List<int>();
	// 单个的岛屿布阵数据Index
	private List<UGCTileGridData> tileGridDataList = new List<UGCTileGridData>();

	public bool IsPathNode(int _index) {
		return nodeList.Contains(_index);
	}

	public bool IsTrapOrBarrierNode(int _index) {
		// These are the same three conditions that TryTileTrapOrBarrier enforces: the cell is on
		// the path, is not a born cell, and is not the path end.
		return nodeList.Contains(_index) && !bornNode.Contains(_index) && startingPointPathNode != _index;
	}

	public bool IsTurretNode(int _index) {
		return turretNode.Contains(_index);
	}

	public bool IsBornPathNode(int _index) {
		return bornNode.Contains(_index);
	}

	public int GetBornPathNodeIndex(int _index) {
		return bornNode.IndexOf(_index);
	}
	
	public bool IsOtherStationHero(int _heroId) {
		return otherStationHeroPool.Contains(_heroId);
	}

	/// <summary>
	/// Returns null for an index outside the list. ParseDefendForm pads combatMartixSet so there is
	/// an entry for every born cell that existed at load time.
	/// </summary>
	public UGCCombatMartix GetCombatMartix(int _index) {
		if (_index >= 0 && _index < defendForm.combatMartixSet.Count) {
			return defendForm.combatMartixSet[_index];
		}
		return null;
	}

	/// <summary>
	/// Error 1 means the cell is already on the path or not next to the current end; error 2 means
	/// the path is at layoutGroundNum and also raises MaxPathNodeErrorEvent. The first node is
	/// accepted anywhere and skips the born and turret recalculation.
	/// </summary>
	public bool TryAddPathNode(int _index, out int error) {
		if (nodeList.Contains(_index)) {
			error = 1;
			return false;
		}
		if (nodeList.Count >= floatIsLandRankInfo.layoutGroundNum) {
			error = 2;
			if (MaxPathNodeErrorEvent != null) {
				MaxPathNodeErrorEvent();
			}
			return false;
		}
		if (nodeList.Count == 0) {
			nodeList.Add(_index);
			error = 0;
			startingPointPathNode = _index;
			if (AddPathNodeEvent != null) {
				AddPathNodeEvent(_index);
			}
			return true;
		}
		int prev = nodeList[nodeList.Count - 1];
		// The new cell must touch the end cell: either it differs by 1 within the same row, or it
		// differs by 11, one full row. Example: with the end at 10 (row 0, column 10), cell 11
		// differs by 1 but is in row 1, so it is rejected, while cell 21 is accepted.
		if ((UnityEngine.Mathf.Abs(_index - prev) == 1 && _index / COLUMN == prev / COLUMN) || UnityEngine.Mathf.Abs(_index - prev) == 11) {
			nodeList.Add(_index);
			error = 0;
			startingPointPathNode = _index;
			// Born cells are counted back from the end, so they all shift when the path grows; the
			// turret cells change as well.
			CalculateBornNode();
			CalculateTurretNode();
			// The loop runs backwards because TryTearDown removes entries from tileGridDataList,
			// and walking from the end keeps the unvisited indices valid. A turret on the cell
			// just added to the path is no longer a turret cell, so it is removed here.
			for (int i = tileGridDataList.Count - 1; i >= 0; i--) {
				int tileGridIndex = tileGridDataList[i].index;
				RefUGCTrap tileInfo = RefUGCTrap.GetRefData(tileGridDataList[i].tile.id, tileGridDataList[i].tile.level);
				switch (tileInfo.tileType) 
				{
				case UGC_BUILDING_TYPE.TURRET:
					if (!turretNode.Contains(tileGridIndex)) {
						error = 0;
						TryTearDown(tileGridIndex, out error);
					}
					break;
				case UGC_BUILDING_TYPE.BARRIER:
				case UGC_BUILDING_TYPE.TRAP:
					if (bornNode.Contains(tileGridIndex)) {
						error = 0;
						TryTearDown(tileGridIndex, out error);
					}
					break;
				}
			}
			// The hero cannot be on the new cell, which was off the path, but it can end up on a
			// cell that has just become a born cell.
			if (stationHero.index >= 0 && bornNode.Contains(stationHero.index)) {
				error = 0;
				TryUnStationHero(stationHero.index, out error);
			}
			if (AddPathNodeEvent != null) {
				AddPathNodeEvent(_index);
			}
			return true;
		}
		error = 1;
		return false;
	}

	/// <summary>
	/// _index is the node just before the end; the end node itself is removed. Example: with path
	/// [5, 16, 27], passing 16 removes 27 and makes 16 the new end. Error 2 keeps at least one
	/// node.
	/// </summary>
	public bool TryRemoveLastPathNode(int _index, out int error) {
		error = 0;
		if (!nodeList.Contains(_index)) { // 必须是路径节点, 并且是路径上的结尾节点
			error = 1;
			return false;
		}
		if (nodeList.Count <= 1) { // 最起码两个节点
			error = 2;
			return false;
		}
		if (nodeList[nodeList.Count - 2] != _index) { // 这个节点必须是最后一个节点之前的一个节点
			error = 3;
			return false;
		}
		int lastNode = nodeList[nodeList.Count - 1];
		nodeList.RemoveAt(nodeList.Count - 1);
		startingPointPathNode = nodeList.Count <= 0 ? -1 : nodeList[nodeList.Count - 1];
		CalculateBornNode();
		CalculateTurretNode();
		// The loop runs backwards so that TryTearDown can remove entries safely. Traps and
		// barriers are removed when their cell has left the path, has become a born cell or has
		// become the new end; turrets are removed when their cell no longer borders the path.
		for (int i = tileGridDataList.Count - 1; i >= 0; i--) {
			int tileGridIndex = tileGridDataList[i].index;
			RefUGCTrap tileInfo = RefUGCTrap.GetRefData(tileGridDataList[i].tile.id, tileGridDataList[i].tile.level);
			switch (tileInfo.tileType) 
			{
			case UGC_BUILDING_TYPE.TURRET:
				if (!turretNode.Contains(tileGridIndex)) {
					error = 0;
					TryTearDown(tileGridIndex, out error);
				}
				break;
			case UGC_BUILDING_TYPE.BARRIER:
			case UGC_BUILDING_TYPE.TRAP:
				if (!nodeList.Contains(tileGridIndex) || bornNode.Contains(tileGridIndex) || startingPointPathNode == tileGridIndex) {
					error = 0;
					TryTearDown(tileGridIndex, out error);
				}
				break;
			}
		}
		// A stationed hero whose cell has left the path, or is now the starting point or a born
		// node, is unstationed as well.
		if (stationHero.index >= 0) {
			if (!nodeList.Contains(stationHero.index) || bornNode.Contains(stationHero.index) || startingPointPathNode == stationHero.index) {
				error = 0;
				TryUnStationHero(stationHero.index, out error);
			}
		}
		if (RemovePathNodeEvent != null) {
			RemovePathNodeEvent(lastNode);
		}
		return true;
	}
	
	/// <summary>
	/// Returns the path predecessor of _index, or null when _index is the first node or not on the
	/// path, because IndexOf returns -1 there and the check is &gt; 0.
	/// </summary>
	public int? GetLastNodeIndex(int _index) {
		int nodeIndex = nodeList.IndexOf(_index);
		if (nodeIndex > 0) {
			return nodeList[nodeIndex - 1];
		}
		return null;
	}

	public int? GetNextNodeIndex(int _index) {
		int nodeIndex = nodeList.IndexOf(_index);
		if (nodeIndex < nodeList.Count - 1) {
			return nodeList[nodeIndex + 1];
		}
		return null;
	}

	/// <summary>
	/// Only tiles present in tilePool can be selected, and tilePool is built only in All mode.
	/// </summary>
	public bool TrySelectTile(UGCTile _tile, out int _error) {
		_error = 0;
		if (!tilePool.Contains(_tile)) {
			_error = 1;
			return false;
		}
		selectedTile = _tile;
		if (SelectedTileChangeEvent != null) {
			SelectedTileChangeEvent();
		}
		return true;
	}

	/// <summary>
	/// Cancelling succeeds only for the tile that is currently selected; the selection then becomes
	/// UGCTile.Zero.
	/// </summary>
	public bool TryCancelSelectedTile(UGCTile _tile, out int _error) {
		_error = 0;
		if (!UGCTile.Equals(selectedTile, _tile)) {
			_error = 1;
			return false;
		}
		selectedTile = UGCTile.Zero;
		if (SelectedTileChangeEvent != null) {
			SelectedTileChangeEvent();
		}
		return true;
	}

	public bool TrySwitchTileGroup(int _groupIndex) {
		if (_groupIndex >= 0 && _groupIndex < tileGroupCount) {
			currentTileGroupIndex = _groupIndex;
			if (TileGroupChangeEvent != null) {
				TileGroupChangeEvent();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns a copy of one page of at most GROUP_COUNT tiles. Example: with 16 tiles there are 3
	/// groups, and group 2 is GetRange(14, min(7, 2)), which gives 2 tiles.
	/// </summary>
	public bool TryGetTileGroup(int _groupIndex, out List<UGCTile> _tileList) {
		if (_groupIndex < 0 || _groupIndex >= tileGroupCount) {
			_tileList = null;
			return false;
		}
		_tileList = new List<UGCTile>();
		_tileList.AddRange(tilePool.GetRange(_groupIndex * GROUP_COUNT, UnityEngine.Mathf.Min(GROUP_COUNT, tilePool.Count - _groupIndex * GROUP_COUNT)));
		return true;
	}

	public bool TrySwitchHeroGroup(int _groupIndex) {
		if (_groupIndex >= 0 && _groupIndex < heroGroupCount) {
			currentHeroGroupIndex = _groupIndex;
			if (HeroGroupChangeEvent != null) {
				HeroGroupChangeEvent();
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Same paging as TryGetTileGroup, applied to heroPool.
	/// </summary>
	public bool TryGetHeroGroup(int _groupIndex, out List<int> _heroList) {
		if (_groupIndex < 0 || _groupIndex >= heroGroupCount) {
			_heroList = null;
			return false;
		}
		_heroList = new List<int>();
		_heroList.AddRange(heroPool.GetRange(_groupIndex * GROUP_COUNT, UnityEngine.Mathf.Min(GROUP_COUNT, heroPool.Count - _groupIndex * GROUP_COUNT)));
		return true;
	}

	public bool TrySelectHero(int _heroId, out int _error) {
		_error = 0;
		if (!heroPool.Contains(_heroId)) {
			_error = 1;
			return false;
		}
		selectedHero = _heroId;
		if (SelectedHeroChangeEvent != null) {
			SelectedHeroChangeEvent();
		}
		return true;
	}

	/// <summary>
	/// Zero stands for no selection; TryStationHero rejects hero id 0 for the same reason.
	/// </summary>
	public bool TryCancelSelectedHero(int _heroId, out int _error) {
		_error = 0;
		if (selectedHero != _heroId) {
			_error = 1;
			return false;
		}
		selectedHero = 0;
		if (SelectedHeroChangeEvent != null) {
			SelectedHeroChangeEvent();
		}
		return true;
	}
	
	/// <summary>
	/// Linear scan; the first entry on the cell wins. When nothing is found, _data is the struct
	/// default.
	/// </summary>
	public bool TryGetTiledGrid(int _index, out UGCTileGridData _data) {
		for (int i = 0; i < tileGridDataList.Count; i++) {
			if (tileGridDataList[i].index == _index) {
				_data = tileGridDataList[i];
				return true;
			}
		}
		_data = default(UGCTileGridData);
		return false;
	}

	/// <summary>
	/// Error codes: 1 for an empty tile, 8 for the path end, 2 for a cell off the path, 3 for a
	/// born cell, 4 for a tile that is not a trap or barrier, 5 for a tile identical to the one
	/// already there, 6 for the trap limit and 7 for the barrier limit.
	/// </summary>
	public bool TryTileTrapOrBarrier(UGCTile _tile, int _index, out int _error) {
		_error = 0;
		if (UGCTile.Equals(_tile, UGCTile.Zero)) {
			_error = 1; // tile配置无效
			return false;
		}
		if (startingPointPathNode == _index) {
			_error = 8; // 起点人物不能被替换的
			return false;
		}
		if (!nodeList.Contains(_index)) {
			_error = 2; // 路障必须放置在路径上
			return false;
		}
		if (bornNode.Contains(_index)) {
			_error = 3; // 出生点不能放置路障
			return false;
		}
		RefUGCTrap refTrapNode = RefUGCTrap.GetRefData(_tile.id, _tile.level);
		if (refTrapNode.tileType != UGC_BUILDING_TYPE.TRAP && refTrapNode.tileType != UGC_BUILDING_TYPE.BARRIER) {
			_error = 4; // 必须放置陷阱或者路障
			return false;
		}
		int existTrapIndex = -1;
		UGCTileGridData existTrap = new UGCTileGridData();
		for (int i = 0; i < tileGridDataList.Count; i++) {
			if (tileGridDataList[i].index == _index) {
				existTrap = tileGridDataList[i];
				existTrapIndex = i;
				break;
			}
		}
		if (UGCTile.Equals(existTrap.tile, _tile)) {
			_error = 5; // 当前索引位置已经放置了一模一样的陷阱或者路障
			return false;
		}
		// Replacing a tile changes the counts only when the type changes: a barrier becoming a
		// trap adds one trap, so only that case checks trapCostLimit; a trap replacing a trap is
		// always allowed.
		if (existTrapIndex != -1) {
			var existTile = RefUGCTrap.GetRefData(existTrap.tile.id, existTrap.tile.level);
			switch (refTrapNode.tileType) {
			case UGC_BUILDING_TYPE.TRAP: // 计算已存在的路障数量, 决定是否可替换
				if (existTile.tileType == UGC_BUILDING_TYPE.BARRIER && CountTrap() >= floatIsLandRankInfo.trapCostLimit) {
					_error = 6;
					return false;
				}
				break;
			case UGC_BUILDING_TYPE.BARRIER: // 计算已存在的陷阱数量, 决定是否可替换
				if (existTile.tileType == UGC_BUILDING_TYPE.TRAP && CountBarrier() >= floatIsLandRankInfo.HorseFenceNum) {
					_error = 7;
					return false;
				}
				break;
			}
			// The entry is rebuilt from row and column; for example, cell 27 becomes (2, 5).
			tileGridDataList[existTrapIndex] = new UGCTileGridData(_index / COLUMN, _index % COLUMN, _tile);
			if (TileEvent != null) {
				TileEvent(_index);
			}
		} else {
			switch (refTrapNode.tileType) {
			case UGC_BUILDING_TYPE.TRAP:
				if (CountTrap() >= floatIsLandRankInfo.trapCostLimit) {
					_error = 6;
					return false;
				}
				break;
			case UGC_BUILDING_TYPE.BARRIER:
				if (CountBarrier() >= floatIsLandRankInfo.HorseFenceNum) {
					_error = 7;
					return false;
				}
				break;
			}
			tileGridDataList.Add(new UGCTileGridData(_index / COLUMN, _index % COLUMN, _tile));
			if (TileEvent != null) {
				TileEvent(_index);
			}
		}
		return true;
	}

	/// <summary>
	/// Error codes: 1 for an empty tile, 2 for a cell that is not a turret cell, 3 for a tile that
	/// is not a turret, 4 for an identical turret already there, and 5 for turretCostLimit reached.
	/// Replacing an existing turret skips the limit check because the count stays the same.
	/// </summary>
	public bool TryTileTurret(UGCTile _tile, int _index, out int _error) {
		_error = 0;
		if (UGCTile.Equals(_tile, UGCTile.Zero)) {
			_error = 1; // tile配置无效
			return false;
		}
		if (!turretNode.Contains(_index)) {
			_error = 2; // 炮塔必须放置在炮台位置
			return false;
		}
		RefUGCTrap refTurretNode = RefUGCTrap.GetRefData(_tile.id, _tile.level);
		if (refTurretNode.tileType != UGC_BUILDING_TYPE.TURRET) {
			_error = 3; // 只能放置炮台
			return false;
		}
		int existTurretIndex = -1;
		UGCTileGridData existTurret = new UGCTileGridData();
		for (int i = 0; i < tileGridDataList.Count; i++) {
			if (tileGridDataList[i].index == _index) {
				existTurret = tileGridDataList[i];
				existTurretIndex = i;
				break;
			}
		}
		if (UGCTile.Equals(existTurret.tile, _tile)) {
			_error = 4; // 当前索引位置已经放置了一模一样的炮台
			return false;
		}
		if (existTurretIndex != -1) {
			tileGridDataList[existTurretIndex] = new UGCTileGridData(_index / COLUMN, _index % COLUMN, _tile);
			if (TileEvent != null) {
				TileEvent(_index);
			}
		} else {
			if (CountTurret() >= floatIsLandRankInfo.turretCostLimit) {
				_error = 5; // 炮台数量到达上限
				return false;
			}
			tileGridDataList.Add(new UGCTileGridData(_index / COLUMN, _index % COLUMN, _tile));
			if (TileEvent != null) {
				TileEvent(_index);
			}
		}
		return true;
	}

	/// <summary>
	/// Removes only the first entry on the cell and fires TearDownEvent; error 1 when the cell is
	/// empty. Path edits call this to clear cells that have become invalid.
	/// </summary>
	public bool TryTearDown(int _index, out int _error) {
		_error = 0;
		for (int i = 0; i < tileGridDataList.Count; i++) {
			if (tileGridDataList[i].index == _index) {
				tileGridDataList.RemoveAt(i);
				if (TearDownEvent != null) {
					TearDownEvent(_index);
				}
				return true;
			}
		}
		_error = 1;
		return false;
	}

	/// <summary>
	/// The rules mirror the trap placement rules: error 1 for hero 0, 4 for the path end, 2 for a
	/// cell off the path and 3 for a born cell. Only one hero is stationed at a time, so any
	/// previous hero is unstationed first and its UnStationHeroEvent fires before StationHeroEvent.
	/// </summary>
	public bool TryStationHero(int _heroId, int _index, out int _error) {
		_error = 0;
		if (_heroId == 0) {
			_error = 1;
			return false;
		}
		if (startingPointPathNode == _index) {
			_error = 4;
			return false;
		}
		if (!nodeList.Contains(_index)) {
			_error = 2;
			return false;
		}
		if (bornNode.Contains(_index)) {
			_error = 3;
			return false;
		}
		if (stationHero.heroId > 0) {
			var lastStationIndex = stationHero.index;
			stationHero = new UGCStationHero(-1, 0);
            if (UnStationHeroEvent != null) {
                UnStationHeroEvent(lastStationIndex);
			}
		}
		// The level, rank, break and star values are copied from the hero data at placement time
		// into the new UGCStationHero.
		var heroData = BizHero.GetBoHeroData(_heroId);
		var newStationHero = new UGCStationHero(_index, _heroId);
		newStationHero.level = heroData.level;
		newStationHero.rankLevel = heroData.rankLevel;
		newStationHero.breakLevel = heroData.breakLevel;
		newStationHero.starLevel = heroData.starLevel;
		newStationHero.starPhase = heroData.phase;
		stationHero = newStationHero;
		if (StationHeroEvent != null) {
			StationHeroEvent(_index);
		}
        return true;
    }

	/// <summary>
	/// Succeeds only for the cell the hero is on; afterwards stationHero is (-1, 0), the same empty
	/// value ParseDefendForm uses.
	/// </summary>
	public bool TryUnStationHero(int _index, out int _error) {
		_error = 0;
		if (_index != stationHero.index) {
			_error = 1;
			return false;
		}
		stationHero = new UGCStationHero(-1, 0);
		if (UnStationHeroEvent != null) {
			UnStationHeroEvent(_index);
		}
        return true;
	}

	/// <summary>
	/// The form receives references to the live lists, so later edits are visible through
	/// defendForm as well. Only the most recent callback is kept, so a second request replaces the
	/// first callback.
	/// </summary>
	public void RequestSaveDefendForm(System.Action<bool> _callBack) {
		saveDefendCallBack = _callBack;
		defendForm.tileSet = tileGridDataList;
		defendForm.terrainSet = nodeList;
		defendForm.hero = stationHero;
		warModel.RequestSaveDefendForm(defendForm, SaveDefendFormCallback);
	}

	private void SaveDefendFormCallback(bool _ok) {
		if (saveDefendCallBack != null) {
			saveDefendCallBack(_ok);
		}
	}

	/// <summary>
	/// Sends only the current stationHero for baseId; the path and tiles are not included.
	/// </summary>
	public void RequestSaveStationHero(System.Action<bool> _callBack) {
		saveStationHeroCallBack = _callBack;
		warModel.ReqeustStationHero(baseId, stationHero, SaveStationHeroCallBack);
	}

	private void SaveStationHeroCallBack(bool _ok) {
		if (saveStationHeroCallBack != null) {
			saveStationHeroCallBack(_ok);
		}
	}
	
	/// <summary>
	/// Each count looks up the config for every placed tile, so it costs time in proportion to
	/// tileGridDataList on every placement check.
	/// </summary>
	public int CountTrap() {
		int count = 0;
		for (int i = 0; i < tileGridDataList.Count; i++) {
			var tileConfig = RefUGCTrap.GetRefData(tileGridDataList[i].tile.id, tileGridDataList[i].tile.level);
			if (tileConfig.tileType == UGC_BUILDING_TYPE.TRAP) {
				count += 1;
			}
		}
		return count;
	}
	
	public int CountBarrier() {
		int count = 0;
		for (int i = 0; i < tileGridDataList.Count; i++) {
			var tileConfig = RefUGCTrap.GetRefData(tileGridDataList[i].tile.id, tileGridDataList[i].tile.level);
			if (tileConfig.tileType == UGC_BUILDING_TYPE.BARRIER) {
				count += 1;
			}
		}
		return count;
	}

	public int CountTurret() {
		int count = 0;
		for (int i = 0; i < tileGridDataList.Count; i++) {
			var tileConfig = RefUGCTrap.GetRefData(tileGridDataList[i].tile.id, tileGridDataList[i].tile.level);
			if (tileConfig.tileType == UGC_BUILDING_TYPE.TURRET) {
				count += 1;
			}
		}
		return count;
	}

	/// <summary>
	/// A form without a path starts one at cell 5 (row 0, column 5) through TryAddPathNode;
	/// otherwise the saved path is copied and its last cell becomes the end. tileGridDataList is
	/// replaced only after this, so the teardown loop inside TryAddPathNode sees the empty initial
	/// list.
	/// </summary>
	private void ParseDefendForm(UGCDefendForm _defendForm) {
		if (_defendForm.hero.heroId > 0) {
			stationHero = _defendForm.hero;
		} else {
			stationHero = new UGCStationHero(-1,0);
		}
		nodeList = new List<int>();
		if (_defendForm.terrainSet == null || _defendForm.terrainSet.Count == 0) {
			int error = 0;
			TryAddPathNode(5, out error);
		} else {
			nodeList.AddRange(_defendForm.terrainSet);
			startingPointPathNode = nodeList[nodeList.Count - 1];
			CalculateBornNode();
			CalculateTurretNode();
		}
		// Pads the combat matrix list so it has at least one entry per born cell; surplus entries
		// are kept.
		for (int i = _defendForm.combatMartixSet.Count; i < bornNode.Count; i++) {
			_defendForm.combatMartixSet.Add(new UGCCombatMartix());
		}
        tileGridDataList = new List<UGCTileGridData>(_defendForm.tileSet);
	}

	/// <summary>
	/// Only tiles with level above 0 are kept. The pool is sorted and then paged: tileGroupCount is
	/// ceil(count / 7), so 14 tiles give (13 / 7) + 1 = 2 groups, and 0 tiles give 0 groups.
	/// </summary>
	private void ParseTilePool() {
		List<int> tileIndexList = cultivateModel.GetTileList();
		tilePool = new List<UGCTile>();
		trapBarrierPool = new List<UGCTile>();
		turretPool = new List<UGCTile>();
		for (int i = 0; i < tileIndexList.Count; i++) {
			UGCTile tile;
			if (cultivateModel.TryGetTile(tileIndexList[i], out tile) && tile.level > 0) {
				tilePool.Add(tile);
				var tileConfig = RefUGCTrap.GetRefData(tile.id, tile.level);
				switch (tileConfig.tileType) 
				{
				case UGC_BUILDING_TYPE.TRAP:
				case UGC_BUILDING_TYPE.BARRIER:
					trapBarrierPool.Add(tile);
					break;
				case UGC_BUILDING_TYPE.TURRET:
					turretPool.Add(tile);
					break;
				}
			}
		}
		SortTile(tilePool);
		currentTileGroupIndex = 0;
		tileGroupCount = tilePool.Count != 0 ? (tilePool.Count - 1) / GROUP_COUNT + 1 : 0;
	}

	/// <summary>
	/// The pools are cleared rather than reallocated when they already exist. Only active heroes
	/// enter heroPool, and the group count is computed before sorting because sorting does not
	/// change the count.
	/// </summary>
	private void ParseHeroPool(List<int> _recommondList) {
		// 解析布阵领主池数据
		otherStationHeroPool = otherStationHeroPool ?? new List<int>();
		otherStationHeroPool.Clear();
		heroPool = heroPool ?? new List<int>();
		heroPool.Clear();
		List<int> heroList = BizHero.SortOriginalHeroList();
		for (int i = 0; i < heroList.Count; i++) {
			if (BizHero.IsHeroActived(heroList[i])) {
				heroPool.Add(heroList[i]);
			}
		}
		currentHeroGroupIndex = 0;
		heroGroupCount = heroPool.Count != 0 ? (heroPool.Count - 1) / GROUP_COUNT + 1 : 0;
		
		List<int> islandKeyList = worldMapModel.GetUGCIslandKeyList();
		WorldMapModel.UGCIsland island = null;
		WorldMapModel.UgcResIslandInfo resourceIsland = null;
		// Heroes garrisoned on the player's own resource islands, other than the hero of the form
		// being edited, go into otherStationHeroPool so they can be flagged and sorted last.
		for (int i = 0; i < islandKeyList.Count; i++ ) {
			if (worldMapModel.TryGetUGCIslandInfo(islandKeyList[i], out island) && island.islandType == WorldMapModel.IslandType.UgcResIsland) {
				resourceIsland = island as WorldMapModel.UgcResIslandInfo;
				if (resourceIsland.belongType == WorldMapModel.IslandBelongType.Myself && resourceIsland.garrisonedHero && resourceIsland.heroId > 0 && resourceIsland.heroId != defendForm.hero.heroId) {
					otherStationHeroPool.Add(resourceIsland.heroId);
				}
			}
		}
		int myDefendStation = warModel.GetMyDefendStationHero();
		if (myDefendStation > 0 && myDefendStation != defendForm.hero.heroId) {
			otherStationHeroPool.Add(myDefendStation);
		}
		// Sorting must come after otherStationHeroPool is complete, because both comparers read
		// it.
		if (_recommondList == null) {
			SortHero(heroPool);
		} else {
			SortHero(heroPool, _recommondList);
		}
	}

	/// <summary>
	/// Born cells are taken every bornInterval steps back from the path end, excluding the end
	/// itself (8 is the default passed for a missing config value). Example: with 17 nodes and an
	/// interval of 8, nodeList[8] and nodeList[0] are added, in that order.
	/// </summary>
	private void CalculateBornNode() {
		bornNode.Clear();
		int bornInterval = RefGeneral.GetIntValue("ugcBornInterval", 8);
		for (int i = nodeList.Count - 1; i >= 0; i--) {
			int index = nodeList.Count - i - 1;
			if (index / bornInterval > 0 && index % bornInterval == 0) {
				bornNode.Add(nodeList[i]);
			}
		}
	}

	/// <summary>
	/// Marks every off-path cell that has a path cell to its left, to its right, above or below.
	/// Row equality uses ROW, which has the same value as COLUMN, and out-of-range neighbours such
	/// as -1 or 121 are simply never on the path.
	/// </summary>
	private void CalculateTurretNode() {
		turretNode.Clear();
		for (int i = 0; i < ROW * COLUMN; i++) {
			if (!nodeList.Contains(i)) {
				if (nodeList.Contains(i + 1) && (i / ROW == (i + 1) / ROW) ||
					nodeList.Contains(i - 1) && (i / ROW == (i - 1) / ROW) ||
					nodeList.Contains(i - ROW) || nodeList.Contains(i + ROW)) {
					turretNode.Add(i);
				}
			}
		}
	}

	/// <summary>
	/// Sorts by level from high to low, then by tile type enum value from low to high, then by
	/// config id from low to high.
	/// </summary>
	private void SortTile(List<UGCTile> _tileList) {
		_tileList.Sort(delegate(UGCTile a, UGCTile b) {
			RefUGCTrap tileInfoA = RefUGCTrap.GetRefData(a.id, a.level);
			RefUGCTrap tileInfoB = RefUGCTrap.GetRefData(b.id, b.level);
			if (a.level > b.level) {
				return -1;
			}
			if (a.level < b.level) {
				return 1;
			}
			if (tileInfoA.tileType < tileInfoB.tileType) {
				return -1;
			}
			if (tileInfoA.tileType > tileInfoB.tileType) {
				return 1;
			}
			if (tileInfoA.id < tileInfoB.id) {
				return -1;
			}
			if (tileInfoA.id > tileInfoB.id) {
				return 1;
			}
			return 0;
		});
	}

	/// <summary>
	/// Heroes free of other garrisons come first, then higher fight power; List.Sort is not stable,
	/// so ties have no guaranteed order.
	/// </summary>
	private void SortHero(List<int> _heroList) {
		_heroList.Sort(delegate(int a, int b) {
			var heroDataA = BizHero.GetBoHeroData(a);
			var heroDataB = BizHero.GetBoHeroData(b);
			if (!otherStationHeroPool.Contains(a) && otherStationHeroPool.Contains(b)) {
				return -1;
			}
			if (otherStationHeroPool.Contains(a) && !otherStationHeroPool.Contains(b)) {
				return 1;
			}
			if (heroDataA.fightPower > heroDataB.fightPower) { // 按战力从高到低排序
				return -1;
			}
			if (heroDataA.fightPower < heroDataB.fightPower) { // 按战力从高到低排序
				return 1;
			}
			return 0;
		});
	}

	/// <summary>
	/// Recommended heroes come first, in the order of the recommended list; unlisted heroes get
	/// 10000, so they tie with each other and fall back to the garrison and fight-power rules.
	/// </summary>
	private void SortHero(List<int> _heroList, List<int> _recommendHeroes) {
		_heroList.Sort(delegate(int a, int b) {
			var heroDataA = BizHero.GetBoHeroData(a);
			var heroDataB = BizHero.GetBoHeroData(b);
			int recommendIndexA = _recommendHeroes.IndexOf(a);
			int recommendIndexB = _recommendHeroes.IndexOf(b);
			if (recommendIndexA == -1) {
				recommendIndexA = 10000;
			}
			if (recommendIndexB == -1) {
				recommendIndexB = 10000;
			}
			if (recommendIndexA < recommendIndexB) { // 按推荐英雄列表排序
				return -1;
			}
			if (recommendIndexA > recommendIndexB) { // 按推荐英雄列表排序
				return 1;
			}
			if (!otherStationHeroPool.Contains(a) && otherStationHeroPool.Contains(b)) {
				return -1;
			}
			if (otherStationHeroPool.Contains(a) && !otherStationHeroPool.Contains(b)) {
				return 1;
			}
			if (heroDataA.fightPower > heroDataB.fightPower) { // 按战力从高到低排序
				return -1;
			}
			if (heroDataA.fightPower < heroDataB.fightPower) { // 按战力从高到低排序
				return 1;
			}
			return 0;
		});
	}

	/// <summary>
	/// Picks a path sprite variant from the cell's neighbours; -1 remains when no branch matches.
	/// Example: for index 16 (row 1, column 5) with last 5 and next 17, the rows and columns both
	/// differ, neither neighbour is greater than 16 on both sides, and the final branch gives 10.
	/// </summary>
	public static int CalculatePathStyle(int _index, int? _lastIndex = null, int? _nextIndex = null) {
		int lastRow = _lastIndex != null ? _lastIndex.Value / COLUMN : -1;
		int lastColumn = _lastIndex != null ? _lastIndex.Value % COLUMN : -1;
		int nextRow = _nextIndex != null ? _nextIndex.Value / COLUMN : -1;
		int nextColumn = _nextIndex != null ? _nextIndex.Value % COLUMN : -1;
		int index = _index / COLUMN;
		int column = _index % COLUMN;
		int style = -1;
		if (_lastIndex == null && _nextIndex == null) {
			style = 4;
		} else if (_lastIndex == null && _nextIndex != null) {
			if (_nextIndex != null && _nextIndex.Value < _index) {
				style = 11;
			} else {
				if (nextColumn > column) {
					style = 10;
				} else {
					style = 6;
				}
			}
		} else if (_nextIndex == null) {
			if (lastColumn < column) {
				style = 1;
			} else if (column < lastColumn) { // 左边格子列比当前格子列大, 说明是右边某个格子延伸过来的路径
				style = 3;
			} else if (lastRow < index) { // 左边格子行比当前格子行小, 说明是下边某个格子延伸过来的路径
				style = 4;
			} else if (index < lastRow) { // 左边格子行比当前格子行大, 说明是上边某个格子延伸过来的路径
				style = 2;
			}
		} else {
			 // Straight pieces come first: the same row gives 5 or 7 and the same column gives 6
			 // or 8, depending on which end has the smaller column or row.
			 if (lastRow == nextRow) {
				if (lastColumn < nextColumn) { // 右边某个格子比左边格子列比大, 说明是行样式的格子, 即--
					style = 5;
				} else {
					style = 7;
				}
			} else if (lastColumn == nextColumn) {
				if (lastRow < nextRow) {
					style = 6;
				} else {
					style = 8;
				}
			} else {
				if (_lastIndex != null && _lastIndex.Value > _index && _nextIndex != null && _nextIndex.Value > _index) {
					// 这个情况是因为, 删除了中间的路径节点, 导致了半段路需要重算开口方式
					style = 9; 
				} else {
					if (nextColumn <= column && lastColumn <= column && lastRow >= index && nextRow >= index) {
						style = 12;
					} else if (_lastIndex != null && _lastIndex.Value < _index && _nextIndex != null && _nextIndex.Value < _index) { // 两边都是小值, 即两边都需绘制开口样式
						style = 11;
					} else if (nextColumn >= column && lastColumn >= column && lastRow <= index && nextRow <= index) {
						style = 10;
					}
				}
			}
		}
		return style;
	}

	/// <summary>
	/// Returns 0 with no previous cell. In the same row, the result is 1 when the cell is at or
	/// right of the previous one, else 2; in different rows, it is 3 when the cell is at or below
	/// the previous row, else 4. Example: index 16 with last 5 gives 3.
	/// </summary>
	public static int CalculatePathPatchStyle(int _index, int? _lastIndex) {
		int style = 0;
		if (_lastIndex == null) {
			style = 0;
		} else {
			int lastRow = _lastIndex != null ? _lastIndex.Value / COLUMN : -1;
			int lastColumn = _lastIndex != null ? _lastIndex.Value % COLUMN : -1;
			int index = _index / COLUMN;
			int column = _index % COLUMN;
			if (lastRow == index) {
				if (column >= lastColumn) {
					style = 1;
				} else {
					style = 2;
				}
			} else {
				if (index >= lastRow) {
					style = 3;
				} else {
					style = 4;
				}
			}
		}
		return style;
	}
}
