/*
 * Keeps the editable state of one defence map: a row-major grid of cells, the hero bound to each
 * station point, and a list of placed traps and turrets. The constructor builds the grid from the
 * map template, then replays server units through the same checks used for live edits. Placement
 * goes through CanTileId and Tile, and removal goes through UnTile; both keep the grid cells and
 * the placed list in step, with each shape anchored at the index passed in. The GetSerilize and
 * GetBattle methods turn this state into flat records or a fresh battle map.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UniRx;
using static HeroModule;

public class UGCBaseEditMap
{
    //地图id
    private int mMapId;
    //所需玩家城市等级
    private int mLevel;
    //地图行
    private int mRow;
    //地图列
    private int mColumn;
    //网格地图信息
    private UGCMapGrid[] mMapGrid;
    //存储关键建筑位置信息，主要是加快速度
    private int mHqPosIndex;
    /// <summary>
    /// Both HQ indices stay 0 if the template has no such building; the serialisation methods then
    /// read index 0 as a station key.
    /// </summary>
    private int mAtkHqPosIndex;

    //建筑布置的信息，记录位置和配置信息
    private List<UGCGridSerilizeData> mSerilizeData = new List<UGCGridSerilizeData>();

    //驻守点绑定英雄的信息  索引index ： 0 或 英雄Id
    private Dictionary<int, int> mStationHeroDict = new Dictionary<int, int>();

    /// <summary>
    /// Source of trap definitions; every footprint, tile type and cost lookup goes through
    /// GetTrapById on it.
    /// </summary>
    private BoUGCItem mBoUGCItem;

    public UGCBaseEditMap(UGCBuildingMapInfo rawData, int level, List<ServerMapUnitData> serverMapUnitDataList, BoUGCItem boUGCItem, bool owen = false)
    {
        // GetBattleMapInfo loads its template by this id, whichever map rawData came from.
        mMapId = 1;
        mLevel = level;
        mRow = rawData.mapRows;
        mColumn = rawData.mapColumns;
        mBoUGCItem = boUGCItem;
        // Cells are row-major, with index = row * mColumn + column, so with 10 columns index 23 is
        // row 2, column 3.
        mMapGrid = new UGCMapGrid[mRow * mColumn];
        Dictionary<int, UGCBuildingMapInfo.UGCBuildingBase> buildingDict = rawData.GetAllBuildingDict();
        for (int i = 0; i < mRow * mColumn; i++)
        {
            mMapGrid[i] = new UGCMapGrid(UGC_BUILDING_TYPE.TYPE_NONE, i);
            // Only indices listed in the template get a type and an active level; every other cell
            // stays TYPE_NONE, which CanTileId refuses.
            if (buildingDict.ContainsKey(i))
            {
                //设置对应类型
                mMapGrid[i].TileType = buildingDict[i].type;
                UGC_BUILDING_TYPE type = buildingDict[i].type;
                if (type == UGC_BUILDING_TYPE.TYPE_BARRACK || type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ)
                {
                    // Barracks and the defend HQ start with hero 0, meaning empty; only keys added
                    // here are accepted later by StationHero and UnStationHero.
                    mStationHeroDict.Add(buildingDict[i].index, 0);
                }

                if (type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ)
                {
                    mHqPosIndex = buildingDict[i].index;
                }

                if (type == UGC_BUILDING_TYPE.TYPE_ATTACK_HQ)
                {
                    mAtkHqPosIndex = buildingDict[i].index;
                }
                mMapGrid[i].ActiveLevel = buildingDict[i].activeLevel;
            }
        }


        // 进行初始化
		for (int i = 0; i < serverMapUnitDataList.Count; i++)
        {
            ServerMapUnitData serverMapUnitData = serverMapUnitDataList[i];
            int index;
            // Server units give mX as the row and mZ as the column; a unit whose index falls off
            // the grid is logged and skipped.
            if (!RowColumnToIndex(serverMapUnitData.mX, serverMapUnitData.mZ, out index))
            {
                CatDebugger.LogError(string.Format("行列数据超出地图边界 x = {0}, z = {1}", serverMapUnitData.mX, serverMapUnitData.mZ));
                continue;
            }


            //检测是否在地图上
            if (!buildingDict.ContainsKey(index))
            {
                continue;
            }
            
            // Units on cells absent from the template are dropped without logging.
            UGC_BUILDING_TYPE type = buildingDict[index].type;
            if (type == UGC_BUILDING_TYPE.TYPE_NONE || type == UGC_BUILDING_TYPE.TYPE_TURRENT) //陷阱
            {
                // Goes through the full CanTileId checks, including level gating chosen by owen;
                // the result is ignored, so a unit that fails them is dropped silently.
                Tile(index, serverMapUnitData.mId, owen);
            }
            else if (type == UGC_BUILDING_TYPE.TYPE_BARRACK || type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ) //驻守点
            {
                if (!mStationHeroDict.ContainsKey(index))
                {
                    CatDebugger.LogError(string.Format("mStationHeroDict数据错误"));
                    continue;
                }

                // No callback is passed, so restoring saved heroes notifies no one.
                StationHero(index, serverMapUnitData.mId, null);
            }
        }

        if (owen)
        {
            // Only the owner's map follows the FloatIsland level; mLevel then tracks it and
            // decides StrongholdCount in GetBattleMapInfo.
            IMainCityData mainCityWindowData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
            BuildingData ownBuildingData = mainCityWindowData.GetBuildingData(BuildingType.FloatIsland);
            ownBuildingData.Level.Subscribe((x) => {
                OnOwnBuildingLevelChanged(x);
            });
        }
    }
        

    public int Rows { get { return mRow; } }
    public int Columns { get { return mColumn; } }

    /// <summary>
    /// mLevel only feeds the StrongholdCount lookup in GetBattleMapInfo; the placement and cost
    /// checks read the level directly.
    /// </summary>
    private void OnOwnBuildingLevelChanged(int level)
    {
        mLevel = level;
    }

    //检查index是否在地图内
    public bool CheckInside(int index)
    {
        // Tests the linear index against the array length, so with 10 columns and 5 rows the valid
        // range is 0 to 49.
        if (index < 0 || index >= mMapGrid.Length)
        {
            return false;
        }
        return true;
    }

    //index转row和column
    public bool IndexToRowColumn(int index,out int row,out int column)
    {
        if (!CheckInside(index))
        {
            row = -1;
            column = -1;
            return false;
        }

        // Inverse of RowColumnToIndex: with 10 columns, index 23 gives row 2 and column 3.
        row = index / mColumn;
        column = index % mColumn;
        return true;
    }

    public bool RowColumnToIndex(int row,int column,out int index)
    {
        // index is written even when false is returned, so callers must check the result before
        // using it.
        index = row * mColumn + column;
        return CheckInside(index);
    }

    //检查id种类trap在index位置是否处于地图内
    public bool CheckInside(int index, int id)
    {
        if (!CheckInside(index))
        {
            return false;
        }
        // id must resolve through GetTrapById; the trap's unit_x and unit_z give its footprint.
        UGCItemTrap uGCItemTrap = mBoUGCItem.GetTrapById(id);
        RefUGCTrap refUGCTrap = uGCItemTrap.GetRefData();
        //面积
        int areaX = refUGCTrap.unit_x;
        // The footprint is an L, not a rectangle: unit_x cells along the row starting at index,
        // plus unit_z - 1 cells down the same column. With 10 columns, unit_x 3 and unit_z 2 at
        // index 23 cover cells 23, 24, 25 and 33.
        int areaZ = refUGCTrap.unit_z;

        //行列
        int row = index / mColumn;
        int column = index % mColumn;

        //检查横向是否出界
        for (int k = column; k < column + areaX; k++)
        {
            int tileIndex = row * mColumn + k;
            if (!CheckInside(tileIndex))
            {
                return false;
            }
        }

        //检查纵向是否出界 包含第一行
        for (int k = row + 1; k < row + areaZ; k++)
        {
            // Starts at row + 1 because the horizontal pass already covered the anchor row.
            int tileIndex = k * mColumn + column;
            if (!CheckInside(tileIndex))
            {
                return false;
            }
        }
        return true;
    }


    public bool CheckTileTypeMatch(int index, int id)
    {
        if (!CheckInside(index))
        {
            return false;
        }
        // Id 0 stands for removal and never matches, so footprint type checks only pass for real
        // traps.
        if (id == 0)
        {
            return false;
        }

        // Untyped cells and cells reserved for HQs or barracks never take a trap; any other cell
        // must have exactly the trap's tileType.
        UGC_BUILDING_TYPE type = GetPosTileType(index);
        if (type == UGC_BUILDING_TYPE.TYPE_NONE || type == UGC_BUILDING_TYPE.TYPE_ATTACK_HQ
            || type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ || type == UGC_BUILDING_TYPE.TYPE_BARRACK)
        {
            return false;
        }

        UGCItemTrap uGCItemTrap = mBoUGCItem.GetTrapById(id);
        RefUGCTrap refUGCTrap = uGCItemTrap.GetRefData();
        if (type != refUGCTrap.tileType)
        {
            return false;
        }

        return true;
    }

    public UGC_BUILDING_TYPE GetPosTileType(int index)
    {
        if (!CheckInside(index))
        {
            return UGC_BUILDING_TYPE.TYPE_NONE;
        }
        UGCMapGrid tileItem = mMapGrid[index];
        return tileItem.TileType;
    }

    //检查是否可以在index和其他area联通，布置id
    public bool CanTileId(int index, int id, bool isOwn = false)
    {
        // Checks run in this order: footprint bounds, anchor terrain, unlock level, occupancy,
        // then the type and vacancy of every footprint cell. The first failure returns false.
        if (!CheckInside(index, id))
        {
            return false;
        }

        UGC_BUILDING_TYPE type = GetPosTileType(index);
        if (type == UGC_BUILDING_TYPE.TYPE_NONE || type == UGC_BUILDING_TYPE.TYPE_ATTACK_HQ
            || type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ || type == UGC_BUILDING_TYPE.TYPE_BARRACK)
        {
            return false;
        }

        UGCMapGrid tileItem = mMapGrid[index];

        // The owner's own map is gated by the live FloatIsland level; otherwise the level of the
        // opponent map currently shown is used. A cell with ActiveLevel 5 is refused at level 4.
        if (isOwn)
        {
            IMainCityData mainCityWindowData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
            BuildingData ownBuildingData = mainCityWindowData.GetBuildingData(BuildingType.FloatIsland);
            if (ownBuildingData.Level.Value < tileItem.ActiveLevel)
            {
                return false;
            }
        }
        else
        {
            IUGCMapInterface ownBuildingData = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
            UGCSceneOpponentInfo oppinfo = ownBuildingData.GetCurUGCSceneOpponentInfo();
            if (oppinfo.mMapLevel < tileItem.ActiveLevel)
            {
                return false;
            }
        }


        // id 为0 表示移除建筑
        if (id == 0 && tileItem.Tiled)
        {
            return true;
        }

        // Past the removal case, an occupied anchor always fails, and id 0 on a free anchor goes
        // on to the trap lookup.
        if (tileItem.Tiled)
        {
            return false;
        }

        UGCItemTrap uGCItemTrap = mBoUGCItem.GetTrapById(id);
        RefUGCTrap refUGCTrap = uGCItemTrap.GetRefData();

        if (type != refUGCTrap.tileType)
        {
            return false;
        }

        //面积
        int areaX = refUGCTrap.unit_x;
        int areaZ = refUGCTrap.unit_z;

        //行列
        int row = index / mColumn;
        int column = index % mColumn;

        //检查横向是否出界
        for (int k = column; k < column + areaX; k++)
        {
            int tileIndex = row * mColumn + k;
            UGCMapGrid checkTileItem = mMapGrid[tileIndex];
            // Every footprint cell must carry the trap's tile type and be free; CheckTileTypeMatch
            // repeats the bounds check for each cell.
            if (!CheckTileTypeMatch(tileIndex,id) || checkTileItem.Tiled)
            {
                return false;
            }
        }

        //检查纵向是否出界 包含第一行
        for (int k = row + 1; k < row + areaZ; k++)
        {
            int tileIndex = k * mColumn + column;
            UGCMapGrid checkTileItem = mMapGrid[tileIndex];
            if (!CheckTileTypeMatch(tileIndex, id) || checkTileItem.Tiled)
            {
                return false;
            }
        }
        return true;
    }

    public bool CanReplace(int _index , int _trapId)
    {
        // Only occupied cells qualify, since GetTileBuildingId gives 0 for empty or outside
        // indices.
        int existingTrapId = GetTileBuildingId(_index);
        if (existingTrapId <= 0)
        {
            return false;
        }

        // Dry run: the existing trap is lifted so its own cells do not block the test, the new id
        // is tested against the owner's level, and the old trap is put back whatever the outcome.
        if(UnTile(_index) == -1)
        {
            return false;
        }
        bool canTile = false;
        if (CanTileId(_index, _trapId, true))
        {
            canTile = true;
        }
        else
        {
            canTile = false;
        }

        // Re-tiling appends the restored record to the end of mSerilizeData, so the list order
        // changes after every successful call.
        Tile(_index, existingTrapId, true);

        return canTile;
    }

    public bool CanUnTile(int index)
    {
        if (!CheckInside(index))
        {
            return false;
        }
        UGCMapGrid tile = mMapGrid[index];
        // A removal must start from a cell that has CenterPoint set; any other occupied cell is
        // refused.
        if (!tile.Tiled || !tile.CenterPoint)
        {
            return false;
        }

        return true;
    }

    //移除一个area 移除成功返回移除区块的id， 失败返回 -1
    public int UnTile(int index)
    {
        if (!CanUnTile(index))
        {
            return -1;
        }

        UGCMapGrid tile = mMapGrid[index];
        int id = tile.TileId;
        // The footprint is rebuilt from the stored id's definition, which gives the same L shape
        // that Tile marked.
        UGCItemTrap uGCItemTrap = mBoUGCItem.GetTrapById(id);
        RefUGCTrap refUGCTrap = uGCItemTrap.GetRefData();

        //行列
        int row = index / mColumn;
        int column = index % mColumn;

        //面积
        int areaX = refUGCTrap.unit_x;
        int areaZ = refUGCTrap.unit_z;

        //清除横向item
        for (int k = column; k < column + areaX; k++)
        {
            UGCMapGrid tileItem = mMapGrid[row * mColumn + k];
            tileItem.UnTile();
        }

        //清除纵向item 包含第一行
        for (int k = row + 1; k < row + areaZ; k++)
        {
            UGCMapGrid tileItem = mMapGrid[k * mColumn + column];
            tileItem.UnTile();
        }

        // Cells are cleared first, then the matching anchor record is removed from mSerilizeData.
        // The removed id is returned so a caller can put it back, as CanReplace does.
        UnTile(row, column);
        return id;
    }

    public int GetTileBuildingId(int index)
    {
        // An outside index gives 0, the same value as an empty cell.
        if(index < 0 || index > mMapGrid.Length - 1)
        {
            return 0;
        }

        UGCMapGrid tileItem = mMapGrid[index];
        return tileItem.TileId;
    }

    //将一个id 放置到index
    public bool Tile(int index, int id, bool isOwn = false)
    {
        // All validation lives in CanTileId; once it passes, the cells are marked with no further
        // checks.
        if (!CanTileId(index, id, isOwn))
        {
            return false;
        }

        int oriIndex = index;

        UGCItemTrap uGCItemTrap = mBoUGCItem.GetTrapById(id);
        RefUGCTrap refUGCTrap = uGCItemTrap.GetRefData();

        //行列
        int row = oriIndex / mColumn;
        int column = oriIndex % mColumn;

        //面积
        int areaX = refUGCTrap.unit_x;
        int areaZ = refUGCTrap.unit_z;

        //设置横向item
        for (int k = column; k < column + areaX; k++)
        {
            int tileIndex = row * mColumn + k;
            UGCMapGrid tileItem = mMapGrid[tileIndex];
            // Each footprint cell records the id together with the anchor index oriIndex.
            tileItem.Tile(id, oriIndex);
        }

        //设置纵向item
        for (int k = row + 1; k < row + areaZ; k++)
        {
            int tileIndex = k * mColumn + column;
            UGCMapGrid tileItem = mMapGrid[tileIndex];
            tileItem.Tile(id, oriIndex);
        }

        // Only the anchor gets a record in mSerilizeData, not the other footprint cells.
        Tile(row, column, id);
        return true;
    }

    public bool CheckTrapTotalCost(int _id)
    {
        UGCItemTrap uGCItemTrap = mBoUGCItem.GetTrapById(_id);
        RefUGCTrap _refUGCTrap = uGCItemTrap.GetRefData();

        IMainCityData curMainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        // The limit comes from the live FloatIsland level, not from mLevel.
        int ownLV = curMainCityData.GetBuildingData(BuildingType.FloatIsland).Level.Value;
        RefFloatIslandRank rankData = RefFloatIslandRank.GetRefData(ownLV);
        int TotalTrapLimit = rankData.trapCostLimit;
        int currTotalTrapCost = GetCurrentTrapCost();
        // Example: a placed cost of 8, a new trapRound of 3 and a limit of 10 give 11 > 10, so
        // false; a budget filled exactly is allowed.
        return (currTotalTrapCost + _refUGCTrap.trapRound) <= TotalTrapLimit;
    }


    public List<int> GetTileIndexList(int index, int buildingId)
    {
        UGCItemTrap uGCItemTrap = mBoUGCItem.GetTrapById(buildingId);
        RefUGCTrap refUGCTrap = uGCItemTrap.GetRefData();

        int areaX = refUGCTrap.unit_x;
        int areaZ = refUGCTrap.unit_z;

        if (refUGCTrap == null)
        {
            return new List<int>();
        }

        // Uses the same L order as Tile, row cells first and then the cells below. Positions
        // outside the grid are kept as -1, so the list has unit_x + unit_z - 1 entries when both
        // sizes are at least 1.
        List<int> indexList = new List<int>();

        //行列
        int row = index / mColumn;
        int column = index % mColumn;

        //设置横向item
        for (int k = column; k < column + areaX; k++)
        {
            int tileIndex = row * mColumn + k;
            if (CheckInside(tileIndex))
            {
                indexList.Add(tileIndex);
            }
            else
            {
                indexList.Add(-1);
            }
        }

        //设置纵向item 包含第一行
        for (int k = row + 1; k < row + areaZ; k++)
        {
            int tileIndex = k * mColumn + column;
            if (CheckInside(tileIndex))
            {
                indexList.Add(tileIndex);
            }
            else
            {
                indexList.Add(-1);
            }
        }

        return indexList;
    }

    public List<UGCGridSerilizeData> GetSerilizeDataList()
    {
        // The order is fixed: the defend HQ first, then the other station points in dictionary
        // order, then a copy of each placed trap or turret.
        List<UGCGridSerilizeData> serilizeList = new List<UGCGridSerilizeData>();
        //添加总部数据
        UGCGridSerilizeData data = new UGCGridSerilizeData();
        data.mPosIndex = mHqPosIndex;
        data.mPlaceBuildingId = 2501;
        int row = mHqPosIndex / mColumn;
        int column = mHqPosIndex % mColumn;
        data.mX = row;
        data.mZ = column;
        data.mLocalPosition = Singleton<UGCMapInfoManager>.Instance.GetLocalPosition(row, column);
        data.mBuildingType = UGC_BUILDING_TYPE.TYPE_DEFEND_HQ;
        // Throws KeyNotFoundException if mHqPosIndex is not a station key, for example when the
        // template had no defend HQ and cell 0 is not a station point.
        data.mStationHeroId = mStationHeroDict[mHqPosIndex];
        serilizeList.Add(data);

        //驻守点数据
        foreach (var item in mStationHeroDict)
        {
            if (item.Key == mHqPosIndex)
            {
                continue;
            }
            UGCGridSerilizeData barrackData = new UGCGridSerilizeData();
            barrackData.mPosIndex = item.Key;
            // Barrack records built here leave mX and mZ at their defaults;
            // GetSeriliazeStationHeroDataList fills them.
            barrackData.mPlaceBuildingId = 2401;
            int indexOfMap = item.Key;
            int rowOfMap = indexOfMap / mColumn;
            int columnOfMap = indexOfMap % mColumn;
            barrackData.mLocalPosition = Singleton<UGCMapInfoManager>.Instance.GetLocalPosition(rowOfMap, columnOfMap);
            barrackData.mBuildingType = UGC_BUILDING_TYPE.TYPE_BARRACK;
            barrackData.mStationHeroId = item.Value;
            serilizeList.Add(barrackData);
        }

        //添加陷阱和炮塔
        for (int i = 0; i < mSerilizeData.Count; i++)
        {
            UGCGridSerilizeData unitData = new UGCGridSerilizeData();
            unitData.mPosIndex = mSerilizeData[i].mPosIndex;
            unitData.mPlaceBuildingId = mSerilizeData[i].mPlaceBuildingId;
            unitData.mLocalPosition = mSerilizeData[i].mLocalPosition;
            unitData.mBuildingType = mSerilizeData[i].mBuildingType;
            // Unit copies here also leave mX and mZ at their defaults, while
            // GetSeriliazeUnitDataList copies them.
            unitData.mStationHeroId = 0;
            serilizeList.Add(unitData);
        }
        return serilizeList;
    }

    /// <summary>
    /// 只返回陷阱和炮台
    /// </summary>
    /// <returns></returns>
    public List<UGCGridSerilizeData> GetSeriliazeUnitDataList()
    {
        List<UGCGridSerilizeData> serilizeList = new List<UGCGridSerilizeData>();
        //添加陷阱和炮塔
        for (int i = 0; i < mSerilizeData.Count; i++)
        {
            // UGCGridSerilizeData is a struct declared here without new, so every field must be
            // assigned before Add; a field added to the struct has to be set here as well.
            UGCGridSerilizeData unitData;
            unitData.mPosIndex = mSerilizeData[i].mPosIndex;
            unitData.mPlaceBuildingId = mSerilizeData[i].mPlaceBuildingId;
            unitData.mLocalPosition = mSerilizeData[i].mLocalPosition;
            unitData.mBuildingType = mSerilizeData[i].mBuildingType;
            unitData.mStationHeroId = 0;
            unitData.mX = mSerilizeData[i].mX;
            unitData.mZ = mSerilizeData[i].mZ;
            serilizeList.Add(unitData);

        }
        return serilizeList;
    }
    
    /// <summary>
    /// 只返回驻扎点和英雄驻守数据
    /// </summary>
    /// <returns></returns>
    public List<UGCGridSerilizeData> GetSeriliazeStationHeroDataList()
    {
        List<UGCGridSerilizeData> serilizeList = new List<UGCGridSerilizeData>();
        //添加总部数据
        UGCGridSerilizeData data;
        data.mPosIndex = mHqPosIndex;
        data.mPlaceBuildingId = 2501;
        int row = mHqPosIndex / mColumn;
        int column = mHqPosIndex % mColumn;
        data.mX = row;
        data.mZ = column;
        data.mLocalPosition = Singleton<UGCMapInfoManager>.Instance.GetLocalPosition(row, column);
        data.mBuildingType = UGC_BUILDING_TYPE.TYPE_DEFEND_HQ;
        data.mStationHeroId = mStationHeroDict[mHqPosIndex];
        serilizeList.Add(data);

        //驻守点数据
        foreach (var item in mStationHeroDict)
        {
            if (item.Key == mHqPosIndex)
                continue;
            UGCGridSerilizeData barrackData;
            barrackData.mPosIndex = item.Key;
            barrackData.mPlaceBuildingId = 2401;
            int indexOfMap = item.Key;
            int rowOfMap = indexOfMap / mColumn;
            int columnOfMap = indexOfMap % mColumn;
            barrackData.mLocalPosition = Singleton<UGCMapInfoManager>.Instance.GetLocalPosition(rowOfMap, columnOfMap);
            barrackData.mBuildingType = UGC_BUILDING_TYPE.TYPE_BARRACK;
            barrackData.mStationHeroId = item.Value;
           
            barrackData.mX = rowOfMap;
            barrackData.mZ = columnOfMap;
            serilizeList.Add(barrackData);
        }
        return serilizeList;
    }

    public List<UGCGridSerilizeData> GetBattleSerilizeDataList()
    {
        // Defender records come first, as built by GetSerilizeDataList, and one attack HQ record
        // is appended last with its mX and mZ left at their defaults.
        List<UGCGridSerilizeData> defenderList = GetSerilizeDataList();
        //添加进攻点数据
        UGCGridSerilizeData data = new UGCGridSerilizeData();
        data.mPosIndex = mAtkHqPosIndex;
        data.mPlaceBuildingId = 2101;
        int row = mAtkHqPosIndex / mColumn;
        int column = mAtkHqPosIndex % mColumn;
        data.mLocalPosition = Singleton<UGCMapInfoManager>.Instance.GetLocalPosition(row, column);
        data.mBuildingType = UGC_BUILDING_TYPE.TYPE_ATTACK_HQ;
        data.mStationHeroId = 0;
        defenderList.Add(data);
        return defenderList;
    }

    public UGCBuildingMapInfo GetBattleMapInfo()
    {
        // The template is read, and its headquarters, barracks, traps and turrets reach refData
        // through Clone before their ids, heroes and parents are set.
        UGCBuildingMapInfo mapInfo = Singleton<UGCMapInfoManager>.Instance.Load(mMapId);
        UGCBuildingMapInfo refData = ScriptableObject.CreateInstance<UGCBuildingMapInfo>();
        refData.topWaypoints.AddRange(mapInfo.topWaypoints);
        refData.middleWaypoints.AddRange(mapInfo.middleWaypoints);
        refData.bottomWaypoints.AddRange(mapInfo.bottomWaypoints);
        refData.Initialize();
        refData.mapColumns = mapInfo.mapColumns;
        refData.mapRows = mapInfo.mapRows;
        refData.attackHeadquarters = mapInfo.attackHeadquarters.Clone();
        refData.attackHeadquarters.id = 2101;

        refData.defendHeadquarters = mapInfo.defendHeadquarters.Clone();
        refData.defendHeadquarters.id = 2501;
        // TryGetValue leaves stationHeroId at 0 when the HQ index is not a station key.
        mStationHeroDict.TryGetValue(refData.defendHeadquarters.index, out refData.defendHeadquarters.stationHeroId);

        List<UGCBuildingMapInfo.UGCBuildingBarrack> defenderList = new List<UGCBuildingMapInfo.UGCBuildingBarrack>();

        //处理驻守BOSS
        foreach (var item in mStationHeroDict)
        {
            if (item.Key == mHqPosIndex)
                continue;
            int index = item.Key;
            // A station point whose index has no barrack in the template is skipped and does not
            // appear on the battle map.
            UGCBuildingMapInfo.UGCBuildingBarrack barack = mapInfo.defendHeadquarters.GetBarrackByIndex(index);
            if (barack == null)
            {
                continue;
            }
            UGCBuildingMapInfo.UGCBuildingBarrack serilizeBarrack = barack.Clone();
            serilizeBarrack.id = 2401;
            serilizeBarrack.stationHeroId = item.Value;
            //处理驻守陷阱，炮塔脱离原英雄
            serilizeBarrack.traps.Clear();
            serilizeBarrack.turrents.Clear();
            // This barrack's traps and turrets are rebuilt from mSerilizeData. A placed unit is
            // attached only if the template barrack owns a trap or turret at its index, and it
            // takes the placed id.
            for (int i = 0; i < mSerilizeData.Count; i++)
            {
                UGCBuildingMapInfo.UGCBuildingBase buildingBase = null;
                // TYPE_NONE records are matched against traps and TYPE_TURRENT records against
                // turrets; records of any other type find nothing and are skipped.
                if (mSerilizeData[i].mBuildingType == UGC_BUILDING_TYPE.TYPE_NONE)
                {
                    buildingBase = barack.GetTrapByIndex(mSerilizeData[i].mPosIndex);
                }
                else if(mSerilizeData[i].mBuildingType == UGC_BUILDING_TYPE.TYPE_TURRENT)
                {
                    buildingBase = barack.GetTurrentByIndex(mSerilizeData[i].mPosIndex);
                }
                if (buildingBase == null)
                {
                    continue;
                }
                UGCBuildingMapInfo.UGCBuildingBase fTrap = buildingBase.Clone();
                fTrap.id = mSerilizeData[i].mPlaceBuildingId;
                fTrap.parent = serilizeBarrack;
                if (mSerilizeData[i].mBuildingType == UGC_BUILDING_TYPE.TYPE_NONE)
                {
                    serilizeBarrack.traps.Add(fTrap);
                }
                else if (mSerilizeData[i].mBuildingType == UGC_BUILDING_TYPE.TYPE_TURRENT)
                {
                    serilizeBarrack.turrents.Add(fTrap);
                }
            }
            defenderList.Add(serilizeBarrack);
            serilizeBarrack.parent = refData.defendHeadquarters;
        }
        //处理将领身上陷阱和炮塔
        refData.defendHeadquarters.barracks = defenderList;
        refData.defendHeadquarters.traps.Clear();
        refData.defendHeadquarters.turrents.Clear();

        // The HQ's own traps and turrets are rebuilt the same way, from placed units whose index
        // the template HQ owns.
        for (int i = 0; i < mSerilizeData.Count; i++)
        {
            UGCBuildingMapInfo.UGCBuildingBase buildingBase = null;
            if (mSerilizeData[i].mBuildingType == UGC_BUILDING_TYPE.TYPE_NONE)
            {
                buildingBase = mapInfo.defendHeadquarters.GetTrapByIndex(mSerilizeData[i].mPosIndex);
            }
            else if (mSerilizeData[i].mBuildingType == UGC_BUILDING_TYPE.TYPE_TURRENT)
            {
                buildingBase = mapInfo.defendHeadquarters.GetTurrentByIndex(mSerilizeData[i].mPosIndex);
            }
            if (buildingBase == null)
            {
                continue;
            }
            UGCBuildingMapInfo.UGCBuildingBase fTrap = buildingBase.Clone();
            fTrap.id = mSerilizeData[i].mPlaceBuildingId;
            fTrap.parent = refData.defendHeadquarters;
            if (mSerilizeData[i].mBuildingType == UGC_BUILDING_TYPE.TYPE_NONE)
            {
                refData.defendHeadquarters.traps.Add(fTrap);
            }
            else if (mSerilizeData[i].mBuildingType == UGC_BUILDING_TYPE.TYPE_TURRENT)
            {
                refData.defendHeadquarters.turrents.Add(fTrap);
            }
        }


        //判断岛屿等级，如果只有一个驻守点
        IUGCMapInterface curUGCMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        // StrongholdCount for mLevel trims the battle map. With 1, the attack HQ moves to the
        // template's second barrack position and all barracks are removed, so the template needs
        // at least two barracks. With 2 and more than one barrack, the attack HQ moves to the
        // first template barrack's position and the first barrack in the list is removed. Any
        // other count leaves the map as built.
        RefFloatIslandRank refCurFloatIslandData = RefFloatIslandRank.GetRefData(mLevel);
        if (refCurFloatIslandData.StrongholdCount == 1)
        {
            refData.attackHeadquarters.mapPosition = mapInfo.defendHeadquarters.barracks[1].mapPosition;
            refData.defendHeadquarters.barracks.Clear();
        }
        else if (refCurFloatIslandData.StrongholdCount == 2)
        {
            if (refData.defendHeadquarters.barracks.Count > 1)
            {
                refData.attackHeadquarters.mapPosition = mapInfo.defendHeadquarters.barracks[0].mapPosition;
                refData.defendHeadquarters.barracks.RemoveAt(0);
            }
        }

        return refData;
    }

    public int GetCurrentTrapCost()
    {
        int trapCost = 0;

        UGCItemTrap uGCItemTrap = null;
        RefUGCTrap _refUGCTrap = null;
        // Sums trapRound over every placed trap (TYPE_NONE) and turret; each placed id must
        // resolve through GetTrapById.
        foreach (var serilizeGridData in mSerilizeData)
        {
            if (serilizeGridData.mBuildingType == UGC_BUILDING_TYPE.TYPE_NONE
                || serilizeGridData.mBuildingType == UGC_BUILDING_TYPE.TYPE_TURRENT)
            {
                uGCItemTrap = mBoUGCItem.GetTrapById(serilizeGridData.mPlaceBuildingId);
                _refUGCTrap = uGCItemTrap.GetRefData();
                trapCost += _refUGCTrap.trapRound;
            }
        }
        return trapCost;
    }

    /// <summary>
    /// 将英雄驻扎到驻扎点
    /// </summary>
    public bool StationHero(int index, int heroId, System.Action<int> _callBack)
    {
        // Overwrites any hero already at the index; when a callback is given, it receives the new
        // heroId after the write.
        if (!mStationHeroDict.ContainsKey(index))
        {
            CatDebugger.LogError(string.Format("index = {0} 不是英雄驻扎点", index));
            return false;
        }
        mStationHeroDict[index] = heroId;

        if (_callBack != null)
        {
            _callBack(heroId);
        }
       
        return true;
    }

    public bool UnStationHero(int index)
    {
        if (!mStationHeroDict.ContainsKey(index))
        {
            CatDebugger.LogError(string.Format("index = {0} 不是英雄驻扎点", index));
            return false;
        }
        // Unstationing an empty point is logged and returns false, leaving the state unchanged.
        if (mStationHeroDict[index] == 0)
        {
            CatDebugger.LogError(string.Format("index = {0} 没有驻扎英雄", index));
            return false;
        }

        mStationHeroDict[index] = 0;
        return true;
    }

    public List<BoHeroInList> GetCandidateHeroList()
    {
        List<int> stationHeroIdList = GetStationHeroList();
        List<BoHeroInList> candidateHeroList = new List<BoHeroInList>();
        // The loop runs to GetHeroCount while indexing the list from GetHerosForList(true), so the
        // two must agree in size.
        int heroCount = BizHero.GetHeroCount();
        List<BoHeroInList> heroList = BizHero.GetHerosForList(true);
        for (int i = 0; i < heroCount; i++)
        {
            // Inactive heroes and heroes already at any station point are left out; with no
            // station filled, every active hero is returned.
            if (!heroList[i].actived.Value)
                continue;
            if (stationHeroIdList.IndexOf(heroList[i].id) != -1)
            {
                continue;
            }

            candidateHeroList.Add(heroList[i]);
        }
        return candidateHeroList;
    }

    private List<int> GetStationHeroList()
    {
        List<int> stationHeroIdList = new List<int>();

        foreach (var item in mStationHeroDict)
        {
            int heroId = item.Value;
            // 0 marks an empty point and is never collected as a hero id.
            if (heroId != 0)
            {
                stationHeroIdList.Add(heroId);
            }
        }

        return stationHeroIdList;
    }

    //设置row,column陷阱布置情况为空
    private void UnTile(int row, int column)
    {
        UGCGridSerilizeData data;
        data.mPlaceBuildingId = 0;
        data.mPosIndex = 0;
        data.mLocalPosition = Vector3.zero;
        data.mBuildingType = UGC_BUILDING_TYPE.TYPE_NONE;
        data.mStationHeroId = 0;
        data.mX = row;
        data.mZ = column;

        // Looks for the record whose mPosIndex is the anchor index; the values set above are
        // replaced by the match when one is found.
        bool findOutOfIndex = false;
        //删除此行列信息
        for (int i = 0; i < mSerilizeData.Count; i++)
        {
            UGCGridSerilizeData findData = mSerilizeData[i];
            if (findData.mPosIndex == row * mColumn + column)
            {
                data = findData;
                findOutOfIndex = true;
                break;
            }
        }

        if (!findOutOfIndex)
        {
            CatDebugger.LogError(string.Format("row = {0}, column = {1} 处没有布置建筑", row, column));
            return;
        }
        // data holds a copy of the matched record, and Remove on a list of structs compares values
        // rather than references.
        mSerilizeData.Remove(data);
    }

    //设置row、column陷阱布置情况为已经占有
    private void Tile(int row, int column, int id)
    {
        UGCGridSerilizeData data = new UGCGridSerilizeData();
        bool findInIndex = false;
        // An anchor index may appear at most once in mSerilizeData; a second record for it is
        // logged and not added.
        for (int i = 0; i < mSerilizeData.Count; i++)
        {
            if (mSerilizeData[i].mPosIndex == row * mColumn + column)
            {
                findInIndex = true;
                break;
            }
        }
        if (findInIndex)
        {
            CatDebugger.LogError(string.Format("row = {0}, column = {1} 已经布置了建筑，要先UnTile", row, column));
            return;
        }

        data.mPlaceBuildingId = id;
        data.mPosIndex = row * mColumn + column;
        data.mLocalPosition = Singleton<UGCMapInfoManager>.Instance.GetLocalPosition(row, column);
        // The record's type is read from the cell's terrain, and GetBattleMapInfo later uses it to
        // file the record as a trap or a turret.
        data.mBuildingType = GetPosTileType(data.mPosIndex);
        data.mStationHeroId = 0;
        data.mX = row;
        data.mZ = column;
        mSerilizeData.Add(data);
    }
}
