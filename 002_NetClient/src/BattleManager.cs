/*
 * Holds the data of a player-built castle map as a Unity ScriptableObject: grid size, walkable
 * cells, waypoints for three lanes, monster cards, buff monsters and a defending headquarters that
 * owns its traps, turrets, barriers, station heroes and barracks. After loading, BuildRelation or
 * UGCMapInfoManager.Load links the child buildings to that headquarters through parent.
 * GetAllBuildingDict indexes the headquarters and their children by grid index in a cache that is
 * built once. TryCoverToDefnedForm turns a map into a UGCDefendForm, mirroring columns and taking
 * levels from a RefUgcForm by card rarity. UGCMapInfoManager loads maps through LocalAssetMgr,
 * keeps one per map id, lists the trap and turret slots open at an island level and maps a terrain
 * point to its cell.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Grid size, with the cells and the three lane paths stored as raw byte arrays.
/// </summary>
public class UGCBaseMapData : ScriptableObject
{
    public int mapID;
    public int columns;
    public int rows;
    public byte[] mapData;
    public byte[] topWay;
    public byte[] midWay;
    public byte[] bottomWay;
}

public class UGCBuildingMapInfo : ScriptableObject
{
    //外部数据
    public int mapId;
    public int mapLevel;
    public int mapRows;
    public int mapColumns;
    /// <summary>
    /// A plain building: unlike the defending headquarters, it owns no child buildings.
    /// </summary>
    public UGCBuildingBase attackHeadquarters;
    public UGCBuildingHeadquarters defendHeadquarters;
    public List<MonsterCard> attackMonsterCards; //对应怪物牌
    public List<DefendMonsterCards> defendMonsterCards; //对应怪物牌
    public List<Vector2> walkableList;
    //三条出兵路线的路点
    public List<Vector2> topWaypoints = new List<Vector2>();
    public List<Vector2> middleWaypoints = new List<Vector2>();
    public List<Vector2> bottomWaypoints = new List<Vector2>();
    //进攻方与防守方的怪物卡（卡牌ID，0为空位）
    public int[] monsterCard;
    public int[] defMonsterCard;
    //地图上的增益怪物，死亡后随机给予一组增益
    public BuffMonster[] buffMonsters;
    public RandomBuff[] randomBuff;
    //
    private Dictionary<int, UGCBuildingBase> buildingDict = new Dictionary<int, UGCBuildingBase>();
    //服务器数据
    public List<TileData> tileData = new List<TileData>();
    //------------------------
    public void Initialize()
    {
        // Replaces the walkable list, both card lists and both headquarters with new empty ones,
        // so anything loaded before is dropped. Waypoints, tileData and the card id arrays keep
        // their values. buildingDict is not cleared, so a cache built earlier still points at the
        // old headquarters.
        walkableList = new List<Vector2>();
        //--------
        attackMonsterCards = new List<MonsterCard>();
        defendMonsterCards = new List<DefendMonsterCards>();
        attackHeadquarters = new UGCBuildingBase();
        attackHeadquarters.type = UGC_BUILDING_TYPE.ATTACK_HQ;
        defendHeadquarters = new UGCBuildingHeadquarters();
        defendHeadquarters.type = UGC_BUILDING_TYPE.DEFEND_HQ;
    }

    /// <summary>
    /// Sets parent on each direct child of the defending headquarters. Barracks and the buildings
    /// inside them are not touched. Returns at once when there is no defending headquarters.
    /// </summary>
    public void BuildRelation()
    {
        //防守地图数据设置其模块父级数据
        if (defendHeadquarters == null)
        {
            return;
        }

        for (int i = 0; i < defendHeadquarters.traps.Count; i++)
        {
            defendHeadquarters.traps[i].parent = defendHeadquarters;
        }

        for (int i = 0; i < defendHeadquarters.turrents.Count; i++)
        {
            defendHeadquarters.turrents[i].parent = defendHeadquarters;
        }

        for (int i = 0; i < defendHeadquarters.barriers.Count; i++)
        {
            defendHeadquarters.barriers[i].parent = defendHeadquarters;
        }

        for (int i = 0; i < defendHeadquarters.stationHeros.Count; i++)
        {
            defendHeadquarters.stationHeros[i].parent = defendHeadquarters;
        }
    }

    public Dictionary<int, UGCBuildingBase> GetAllBuildingDict()
    {
        // Built once: both headquarters go in first, so after one full pass later calls return
        // this cache and miss any buildings added or moved since. Keys are grid indices, and two
        // buildings with the same index make Dictionary.Add throw ArgumentException. Barracks and
        // their contents are not entered.
        if (buildingDict.Count > 0)
        {
            return buildingDict;
        }

        buildingDict.Add(attackHeadquarters.index, attackHeadquarters);
        buildingDict.Add(defendHeadquarters.index, defendHeadquarters);
        
        for (int i = 0; i < defendHeadquarters.traps.Count; i++)
        {
            buildingDict.Add(defendHeadquarters.traps[i].index, defendHeadquarters.traps[i]);
        }

        for (int i = 0; i < defendHeadquarters.turrents.Count; i++)
        {
            buildingDict.Add(defendHeadquarters.turrents[i].index, defendHeadquarters.turrents[i]);
        }

        for (int i = 0; i < defendHeadquarters.barriers.Count; i++)
        {
            buildingDict.Add(defendHeadquarters.barriers[i].index, defendHeadquarters.barriers[i]);
        }

        for (int i = 0; i < defendHeadquarters.stationHeros.Count; i++)
        {
            buildingDict.Add(defendHeadquarters.stationHeros[i].index, defendHeadquarters.stationHeros[i]);
        }
        
        return buildingDict;
    }

    /// <summary>
    /// Zeroes the id of both headquarters and of every direct child of the defending one; grid
    /// indices, positions and barracks are left as they are.
    /// </summary>
    public void ResetBuildingId()
    {
        attackHeadquarters.id = 0;
        defendHeadquarters.id = 0;

        for (int i = 0; i < defendHeadquarters.traps.Count; i++)
        {
            defendHeadquarters.traps[i].id = 0;
        }

        for (int i = 0; i < defendHeadquarters.turrents.Count; i++)
        {
            defendHeadquarters.turrents[i].id = 0;
        }

        for (int i = 0; i < defendHeadquarters.barriers.Count; i++)
        {
            defendHeadquarters.barriers[i].id = 0;
        }

        for (int i = 0; i < defendHeadquarters.stationHeros.Count; i++)
        {
            defendHeadquarters.stationHeros[i].id = 0;
        }
    }

    /// <summary>
    /// Builds a new defend form from the map: terrain from the walkable cells, one combat matrix
    /// per defend card group, a tile per trap, turret and barrier, and the station hero. Each
    /// column is mirrored as mapColumns - 1 - column.
    /// </summary>
    public static void TryCoverToDefnedForm(UGCBuildingMapInfo mapInfo,RefUgcForm ugcForm,out UGCDefendForm defendForm)
    {
        defendForm = new UGCDefendForm();
        //--------地形------------
        for (int i = 0; i < mapInfo.walkableList.Count; i++)
        {
            int row;
            int col;
            int newCol;
            int newRow;
            int index;
            Vector2 point = mapInfo.walkableList[i];
            row = (int)point.y;
            col = (int)mapInfo.walkableList[i].x;
            // With 10 columns, walkable point (2, 3) gives col 2, row 3, newCol 10 - 2 - 1 = 7 and
            // index 7 * 10 + 3 = 73.
            newCol = mapInfo.mapColumns - col - 1;
            newRow = row;
            index = newCol * mapInfo.mapColumns + newRow;
            defendForm.terrainSet.Add(index);
        }
        //-------------怪物牌子---------
        for (int i = 0; i < mapInfo.defendMonsterCards.Count; i++)
        {
            // Each DefendMonsterCards entry becomes one UGCCombatMartix, holding a UGCMonsterGroup
            // with count and id for each card; the card's own level field is not used.
            UGCCombatMartix m;
            m = new UGCCombatMartix();
            for (int j = 0; j < mapInfo.defendMonsterCards[i].monsterCards.Count; j++)
            {
                UGCMonsterGroup monster_group;
                monster_group = new UGCMonsterGroup();
                monster_group.count = mapInfo.defendMonsterCards[i].monsterCards[j].count;
                monster_group.monster.id = mapInfo.defendMonsterCards[i].monsterCards[j].id;
                RefMosterCard cfg = RefMosterCard.GetRefData(monster_group.monster.id, 1);
                // The level comes from the player's form by rarity: cardRare 1 reads cardLevel[0],
                // so rarity must run from 1 up to the array length.
                monster_group.monster.level = ugcForm.cardLevel[cfg.cardRare - 1];
                m.monsterGroupSet.Add(monster_group);
            }
            defendForm.combatMartixSet.Add(m);
        }
        //-------基地------
        for (int i = 0; i < mapInfo.defendHeadquarters.traps.Count; i++)
        {
            // Traps, turrets and barriers each become a grid tile whose level is read by rarity
            // through the RefUGCTrap config. Turrets use turretLevel; traps and barriers both use
            // trapLevel.
            UGCTileGridData grid;
            grid = new UGCTileGridData();
            grid.tile.id = mapInfo.defendHeadquarters.traps[i].id;
            RefUGCTrap refData = RefUGCTrap.GetRefData(grid.tile.id, 1);
            grid.tile.level = ugcForm.trapLevel[refData.cardRare - 1];
            //------
            grid.x = (int)(mapInfo.mapColumns - mapInfo.defendHeadquarters.traps[i].mapPosition.x - 1);
            grid.z = (int)mapInfo.defendHeadquarters.traps[i].mapPosition.y;
            //------
            defendForm.tileSet.Add(grid);
        }
        //------
        for (int i = 0; i < mapInfo.defendHeadquarters.turrents.Count; i++)
        {
            UGCTileGridData grid;
            grid = new UGCTileGridData();
            grid.tile.id = mapInfo.defendHeadquarters.turrents[i].id;
            RefUGCTrap refData = RefUGCTrap.GetRefData(grid.tile.id, 1);
            grid.tile.level = ugcForm.turretLevel[refData.cardRare - 1];
            //------
            grid.x = (int)(mapInfo.mapColumns - mapInfo.defendHeadquarters.turrents[i].mapPosition.x - 1);
            grid.z = (int)mapInfo.defendHeadquarters.turrents[i].mapPosition.y;
            defendForm.tileSet.Add(grid);
        }
        //-------
        for (int i = 0; i < mapInfo.defendHeadquarters.barriers.Count; i++)
        {
            UGCTileGridData grid;
            grid = new UGCTileGridData();
            grid.tile.id = mapInfo.defendHeadquarters.barriers[i].id;
            RefUGCTrap refData = RefUGCTrap.GetRefData(grid.tile.id, 1);
            grid.tile.level = ugcForm.trapLevel[refData.cardRare - 1];
            //------
            grid.x = (int)(mapInfo.mapColumns - mapInfo.defendHeadquarters.barriers[i].mapPosition.x - 1);
            grid.z = (int)mapInfo.defendHeadquarters.barriers[i].mapPosition.y;
            defendForm.tileSet.Add(grid);
        }
        //------
        for (int i = 0; i < mapInfo.defendHeadquarters.stationHeros.Count; i++)
        {
            // The form has one hero slot, so with several station heroes the last one sets both id
            // and index; with none, the hero is left as the new form made it.
            defendForm.hero.heroId = mapInfo.defendHeadquarters.stationHeros[i].id;
            //------
            int row;
            int col;
            int newCol;
            int newRow;
            int index;
            row = (int)mapInfo.defendHeadquarters.stationHeros[i].mapPosition.y;
            col = (int)mapInfo.defendHeadquarters.stationHeros[i].mapPosition.x;
            newCol = mapInfo.mapColumns - col - 1;
            newRow = row;
            index = newCol * mapInfo.mapColumns + newRow;
            //
            defendForm.hero.index = index;
        }
    }

    [Serializable]
    public class TileData
    {
        public Vector2 mapPosition;
        public int index;
    }

    /// <summary>
    /// One placed building or slot. TryCoverToDefnedForm reads mapPosition.x as column and y as
    /// row, and the manager below packs index as row * mapColumns + column.
    /// </summary>
    [Serializable]
    public class UGCBuildingBase
    {
        public int id;
        public UGC_BUILDING_TYPE type;
        public Vector2 mapPosition;
        public Vector2 frontPosition;
        public int index;
        public UGCBuildingBase parent;
        public int level = 1;
        //格子开放所需的浮岛等级
        public int activeLevel;
        //-----------------------
        public UGCBuildingBase Clone()
        {
            // Copies every field, but parent is the same reference, so the copy still points at
            // the original owner.
            UGCBuildingBase clone;
            clone = new UGCBuildingBase();
            //-------
            clone.parent = parent;
            clone.id = id;
            clone.type = type;
            clone.mapPosition = mapPosition;
            clone.frontPosition = frontPosition;
            clone.index = index;
            clone.level = level;
            clone.activeLevel = activeLevel;
            //-------
            return clone;
        }
    }

    /// <summary>
    /// The Clone methods in this hierarchy are declared new, not override, so the one that runs
    /// depends on the variable's static type: a headquarters or barrack held as UGCBuildingBase is
    /// copied by the base Clone, without its child lists.
    /// </summary>
    [Serializable]
    public class UGCBuildingHeadquarters : UGCBuildingBase
    {
        public List<UGCBuildingBase> turrents = new List<UGCBuildingBase>();
        public List<UGCBuildingBase> traps = new List<UGCBuildingBase>();
        public List<UGCBuildingBase> barriers = new List<UGCBuildingBase>();
        public List<StationHero> stationHeros = new List<StationHero>();
        //驻守点（兵营）及驻守英雄
        public List<UGCBuildingBarrack> barracks = new List<UGCBuildingBarrack>();
        public int stationHeroId;
        //---
        public new UGCBuildingHeadquarters Clone()
        {
            // Deep copies the four child lists through each element's Clone. The turret, trap and
            // barrier copies keep parent on this original headquarters, station hero copies get no
            // parent, and the clone's barracks list starts empty.
            UGCBuildingHeadquarters clone;
            clone = new UGCBuildingHeadquarters();
            //-------
            clone.parent = parent;
            clone.id = id;
            clone.type = type;
            clone.mapPosition = mapPosition;
            clone.frontPosition = frontPosition;
            clone.index = index;
            clone.level = level;
            for (int i = 0; i < turrents.Count; i++)
            {
                clone.turrents.Add(turrents[i].Clone());
            }
            for (int i = 0; i < traps.Count; i++)
            {
                clone.traps.Add(traps[i].Clone());
            }
            for (int i = 0; i < barriers.Count; i++)
            {
                clone.barriers.Add(barriers[i].Clone());
            }
            for (int i = 0; i < stationHeros.Count; i++)
            {
                clone.stationHeros.Add(stationHeros[i].Clone());
            }
            //---
            return clone;
        }

        /// <summary>
        /// These lookups scan one list and return the first entry with the given grid index, or
        /// null. Unlike GetAllBuildingDict, they always see the current lists, and only they reach
        /// barracks.
        /// </summary>
        public UGCBuildingBase GetStationHeroIndex(int _index)
        {
            for (int i = 0; i < stationHeros.Count; i++)
            {
                if(stationHeros[i].index == _index)
                {
                    return stationHeros[i];
                }
            }
            return null;
        }

        public UGCBuildingBase GetTurrentByIndex(int _index)
        {
            for (int i = 0; i < turrents.Count; ++i)
            {
                if(turrents[i].index == _index)
                {
                    return turrents[i];
                }
            }
            return null;
        }

        public UGCBuildingBase GetTrapByIndex(int _index)
        {
            for (int i = 0; i < traps.Count; ++i)
            {
                if (traps[i].index == _index)
                {
                    return traps[i];
                }
            }
            return null;
        }
        public UGCBuildingBase GetBarrierIndex(int _index)
        {
            for (int i = 0; i < barriers.Count; i++)
            {
                if (barriers[i].index == _index)
                {
                    return barriers[i];
                }
            }
            return null;
        }

        public UGCBuildingBarrack GetBarrackByIndex(int _index)
        {
            for (int i = 0; i < barracks.Count; i++)
            {
                if (barracks[i].index == _index)
                {
                    return barracks[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 驻守点（兵营）
    /// A stronghold in front of the headquarters with its own traps, turrets and
    /// stationed hero.
    /// </summary>
    [Serializable]
    public class UGCBuildingBarrack : UGCBuildingHeadquarters
    {
        /// <summary>
        /// Runs after the headquarters field initializers, so a new barrack starts with empty child
        /// lists and the barrack type.
        /// </summary>
        public UGCBuildingBarrack()
        {
            this.type = UGC_BUILDING_TYPE.TYPE_BARRACK;
        }

        public new UGCBuildingBarrack Clone()
        {
            // The same deep copy as the headquarters Clone, also keeping activeLevel and
            // stationHeroId; barracks nested inside a barrack are not copied.
            UGCBuildingBarrack clone = new UGCBuildingBarrack();
            clone.parent = parent;
            clone.id = id;
            clone.type = type;
            clone.mapPosition = mapPosition;
            clone.frontPosition = frontPosition;
            clone.index = index;
            clone.level = level;
            clone.activeLevel = activeLevel;
            clone.stationHeroId = stationHeroId;
            for (int i = 0; i < turrents.Count; i++)
            {
                clone.turrents.Add(turrents[i].Clone());
            }
            for (int i = 0; i < traps.Count; i++)
            {
                clone.traps.Add(traps[i].Clone());
            }
            for (int i = 0; i < barriers.Count; i++)
            {
                clone.barriers.Add(barriers[i].Clone());
            }
            for (int i = 0; i < stationHeros.Count; i++)
            {
                clone.stationHeros.Add(stationHeros[i].Clone());
            }
            return clone;
        }
    }

    /// <summary>
    /// 增益怪物
    /// Actor id and where it stands.
    /// </summary>
    [Serializable]
    public class BuffMonster
    {
        public int id;
        public Vector3 position;
    }

    /// <summary>
    /// 随机增益
    /// The buffs given together, with the icon and text of the notice.
    /// </summary>
    [Serializable]
    public class RandomBuff
    {
        public int[] buffIds;
        public int iconId;
        public string descript;
    }

    [Serializable]
    public class StationHero : UGCBuildingBase
    {
        public int starLevel = 1;
        public int breakLevel = 1;
        //------
        public StationHero()
        {
            this.type = UGC_BUILDING_TYPE.STATION_HERO;
        }

        public new StationHero Clone()
        {
            // Copies id, position, index and levels. type comes from the constructor, and parent
            // stays null until BuildRelation runs on a map that holds the copy.
            StationHero clone;
            clone = new StationHero();
            //-------
            clone.id = id;
            clone.mapPosition = mapPosition;
            clone.index = index;
            clone.level = level;
            clone.starLevel = starLevel;
            clone.breakLevel = breakLevel;
            //-------
            return clone;
        }
    }

    [Serializable]
    public class DefendMonsterCards
    {
        public List<MonsterCard> monsterCards;
    }

    [Serializable]
    public struct MonsterCard
    {
        public int id;
        public int level;
        public int count;
    }
}

public class UGCMapInfoManager : Singleton<UGCMapInfoManager>
{
    /// <summary>
    /// Filled once, on the first read of ClientRobot or by InitializeClientRobot, and then kept; a
    /// later change of the guide phase does not reload it.
    /// </summary>
    private UGCBuildingMapInfo __clientRobot;

    public UGCBuildingMapInfo ClientRobot
    {
        get
        {
            if (__clientRobot == null)
            {
                InitializeClientRobot();
            }
            return __clientRobot;
        }
    }
    //----
    private Dictionary<int, Dictionary<int, UGCBuildingMapInfo>> __building_mapInfo_dict = new Dictionary<int, Dictionary<int, UGCBuildingMapInfo>>();

    /// <summary>
    /// Guide phase 0 loads map id 1 and phase 1 loads map id 2, passing "pve_" where Load passes an
    /// empty string.
    /// </summary>
    public void InitializeClientRobot()
    {
        if (__clientRobot == null)
        {
            //-------
            __clientRobot = Singleton<LocalAssetMgr>.Instance.Load_UGCBuildingMapInfo(UGCModuleDungeon.CurrentGuidePhase + 1,"pve_");
        }
    }

    /// <summary>
    /// Always reads the asset again and overwrites the cached entry, even when one exists. The
    /// outer dictionary key is the map id, and the inner dictionary only ever holds key 1.
    /// </summary>
    public UGCBuildingMapInfo Load(int _map_id)
    {
        if (!__building_mapInfo_dict.ContainsKey(_map_id))
        {
            __building_mapInfo_dict.Add(_map_id, new Dictionary<int, UGCBuildingMapInfo>());
        }

        UGCBuildingMapInfo _info = Singleton<LocalAssetMgr>.Instance.Load_UGCBuildingMapInfo(_map_id, string.Empty);
        //----------
        for (int m = 0; m < _info.defendHeadquarters.turrents.Count; m++)
		{
            // Links turrets, traps and barriers to the defending headquarters; station heroes and
            // barracks get no parent here.
            _info.defendHeadquarters.turrents[m].parent = _info.defendHeadquarters;
		}

        for (int m = 0; m < _info.defendHeadquarters.traps.Count; m++)
        {
            _info.defendHeadquarters.traps[m].parent = _info.defendHeadquarters;
        }

        for (int m = 0; m < _info.defendHeadquarters.barriers.Count; m++)
        {
            _info.defendHeadquarters.barriers[m].parent = _info.defendHeadquarters;
        }
        //-------------
        __building_mapInfo_dict[_map_id][1] = _info;
        //-----------
        return __building_mapInfo_dict[_map_id][1];
    }

    /// <summary>
    /// Centre of a map cell on the castle terrain: the row gives x and the column gives z, as a
    /// building's map position is placed in battle. With a tile size of 6, row 2 and column 3 give
    /// (15, 0, 21).
    /// </summary>
    public Vector3 GetLocalPosition(int _row, int _column)
    {
        return new Vector3(_row * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE * 0.5f, 0, _column * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE * 0.5f);
    }

    /// <summary>
    /// The trap and turret slots of a map that are open at the island level, each with its grid
    /// index and cell centre.
    /// </summary>
    public List<NewUGCBuildPosInfo> GetBuildingPosInfoList(int _map_id, int _map_level)
    {
        // Load runs on every call, so each call rereads the asset and replaces the cached map.
        UGCBuildingMapInfo info = Load(_map_id);
        List<NewUGCBuildPosInfo> list = new List<NewUGCBuildPosInfo>();
        foreach (UGCBuildingMapInfo.UGCBuildingBase building in info.GetAllBuildingDict().Values)
        {
            // Only trap and turret slots pass, and only when their activeLevel is at most the
            // island level: at level 3, a slot with activeLevel 4 is skipped. Barracks never
            // appear, since GetAllBuildingDict does not hold them.
            if ((building.type != UGC_BUILDING_TYPE.TYPE_TRAP && building.type != UGC_BUILDING_TYPE.TYPE_TURRENT) || building.activeLevel > _map_level)
            {
                continue;
            }
            NewUGCBuildPosInfo posInfo = new NewUGCBuildPosInfo();
            posInfo.index = building.index;
            posInfo.buildingType = building.type;
            // The index is split back into a cell: with 10 columns, index 47 gives row 4 and
            // column 7.
            posInfo.localPosition = GetLocalPosition(building.index / info.mapColumns, building.index % info.mapColumns);
            list.Add(posInfo);
        }
        return list;
    }

    /// <summary>
    /// The cell under a terrain point and the slot it holds. A point off the map gives grid index
    /// -1; a cell with no slot, or one not yet open at the island level, reads as TYPE_NONE.
    /// </summary>
    public NewUGCBuildingData GetBuildingTileInfo(int _map_id, int _map_level, Vector3 _point)
    {
        // Uses the cached map when one is stored, and loads it only otherwise.
        UGCBuildingMapInfo info = __building_mapInfo_dict.ContainsKey(_map_id) && __building_mapInfo_dict[_map_id].ContainsKey(1) ? __building_mapInfo_dict[_map_id][1] : Load(_map_id);
        NewUGCBuildingData data = new NewUGCBuildingData();
        // FloorToInt sends points just below zero to -1 rather than 0: with tile size 6, x 14.9
        // gives row 2 and x -0.1 gives row -1, which the bounds check then rejects.
        data.row = Mathf.FloorToInt(_point.x / UGCModuleDungeon.TILE_SIZE);
        data.column = Mathf.FloorToInt(_point.z / UGCModuleDungeon.TILE_SIZE);
        // The cell centre and TYPE_NONE are filled in before the bounds check, so an off-map
        // result still carries them.
        data.localPosition = GetLocalPosition(data.row, data.column);
        data.buildingType = UGC_BUILDING_TYPE.TYPE_NONE;
        if (data.row < 0 || data.row >= info.mapRows || data.column < 0 || data.column >= info.mapColumns)
        {
            data.gridIndex = -1;
            return data;
        }
        // Same packing as the slot indices: with 10 columns, row 4 and column 7 give 47.
        data.gridIndex = data.row * info.mapColumns + data.column;
        UGCBuildingMapInfo.UGCBuildingBase building;
        if (info.GetAllBuildingDict().TryGetValue(data.gridIndex, out building) && building.activeLevel <= _map_level)
        {
            data.buildingType = building.type;
            data.trapId = building.id;
        }
        return data;
    }
}
