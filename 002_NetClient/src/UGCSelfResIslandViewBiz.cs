/*
 * Gathers view data for one of the player's own resource islands. The constructor reads the island
 * from the world map model by base id and copies its level, garrison state, stationed hero, form,
 * prefab, resource type and end time into properties. It then takes the production speed from
 * config for that resource type and level. All values are fixed at construction. The id must name
 * a resource island, otherwise the cast yields null and the constructor throws.
 */
using System;

/// <summary>
/// 部队捐献的资源据点（自己的）逻辑类
/// </summary>
public class UGCSelfResIslandViewBiz : CatBizBase
{
    private WorldMapModel worldMapModel = null;

    public int baseId { get; private set; }
    public int level { get; private set; }
    public bool stationed { get; private set; }
    public UGCStationHero stationHero { get; private set; }
    public int formId { get; private set; }
    public int prefabId { get; private set; }
    public int produceRatio { get; private set; }   // 从本岛资源占领者（自己/敌人）角度看资源产出速率

    public UgcResIslandTypes type { get; private set; }
    public DateTime exploitEndTime { get; private set; }

    public UGCSelfResIslandViewBiz(int _baseId)
    {
        baseId = _baseId;

        worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        WorldMapModel.UGCIsland _islandInfo;
        worldMapModel.TryGetUGCIslandInfo(baseId, out _islandInfo);

        WorldMapModel.UgcResIslandInfo _island = _islandInfo as WorldMapModel.UgcResIslandInfo;
        level = _island.islandLevel;
        stationed = _island.garrisonedHero;
        // The hero's position is packed as x*11+z, so x 2 and z 3 give 25.
        UGCStationHero _stationHero = new UGCStationHero((int)_island.heroX * 11 + (int)_island.heroZ, _island.heroId);
        _stationHero.level = _island.heroLevel;
        _stationHero.rankLevel = _island.heroRankLevel;
        _stationHero.starLevel = _island.heroStar;
        _stationHero.breakLevel = _island.heroBreakLevel;
        _stationHero.starPhase = _island.starPhase;
        stationHero = _stationHero;
        formId = _island.formId;
        prefabId = _island.prefabId;
        type = _island.resourceType;
        exploitEndTime = _island.exploitEndTime;

        // Config is keyed by resource type and island level, so the same pair always yields the
        // same speed.
        RefUGCResIslands _refIsland = RefUGCResIslands.GetRefData(_island.resourceType, _island.islandLevel);
        produceRatio = _refIsland.prodSpeed;
    }

}
