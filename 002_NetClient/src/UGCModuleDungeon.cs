/*
 * Loads and runs a tile-based UGC battle stage. It picks a map layout for the island being
 * attacked and rebuilds that layout's defence from server data when there is any. It then preloads
 * the actors and materials the fight needs, spawns the attacking hero team and opens the battle
 * windows. DoLogicLoad drives the load in a fixed order: DoDungeonLoad (scene, camera, managers,
 * battle manager reference), then filling mapInfo, then PreloadFight, DoLoadMonster, DoLoadPlayer
 * and BattleBegin, with progress reported through the supplied callback. The static viewMode and
 * currentAttackBaseId must be set before loading, because they choose the layout and where the
 * defence comes from.
 */
using UnityEngine;
using PF;
using System;
using System.Collections;
using System.Collections.Generic;

public class UGCModuleDungeon : DungeonStage
{
    private static bool c_Open_Debug = false;

    /// <summary>
    /// Fight, PVE, PVP and World share one value, so no comparison on viewMode can tell them apart.
    /// Only Test and L_1_1 take their own branches in DoLogicLoad, and L_1_1 also swaps in the
    /// challenge team in DoLoadPlayer.
    /// </summary>
    public enum ViewMode
    {
        Fight,  //战斗模式
        Test,   //测试模式
        L_1_1,  //第一/第二新手引导
        // Earlier names of the fight against a world map island (currentAttackBaseId): the
        // defence, station heroes and monsters take that island's levels.
        PVE = Fight,
        PVP = Fight,
        World = Fight,
    }
    [System.NonSerialized] public static int CurrentGuidePhase = 0;
    /// <summary>
    /// Hero ids kept as strings. OnInit adds them to the attacker team only when CatGame.isUGCTest
    /// is on, and an empty or non-numeric string skips that slot.
    /// </summary>
    private static string c_FirstHero = "111";
    private static string c_SecondHero = "113";
    private static string c_ThirdHero = "110";

    private int m_CurrentRound;
    /// <summary>
    /// Set in DoDungeonLoad from the parent battle manager and used by DoLogicLoad, DoLoadPlayer
    /// and CalculatePlayerProperties afterwards, so it is null until DoDungeonLoad has run.
    /// </summary>
    private UGCModuleBattleManager m_BattleManager;

    /// <summary>
    /// Static, so the value outlives any one stage instance; it is read during DoLogicLoad and
    /// DoLoadPlayer to choose the layout and team.
    /// </summary>
    public static ViewMode viewMode;

    [System.NonSerialized]
    public UGCBuildingMapInfo mapInfo;

    [System.NonSerialized]
    public NewUGCConfigs ugcConfig;
    /// <summary>
    /// Overwritten in OnInit from the UGC config; HALF_SIZE and TILE_SPACE_SIZE are only derived
    /// from it there.
    /// </summary>
    public static int TILE_SIZE = 6;
    public static float TILE_SPACE_SIZE = 0.3f;
    public static float HALF_SIZE;

    private BattleWin m_BattleWin;
    private UGCBattleWin m_UgcBattleWin;
    private UGCBattleMiniMapWin m_MiniMap;

    /// <summary>
    /// Reset to false at the start of each DoLogicLoad and set true only for prefab base islands 1,
    /// 10 and 11 and prefab resource islands 10, 11 and 12.
    /// </summary>
    public bool needToFixDifficulty = false;

    /// <summary>
    /// 新手引导岛引导屏视觉特效显示
    /// </summary>
    public bool needShowGuidePoint = false;

    /// <summary>
    /// Holds the UGC attacker heroes while SwitchUGCTeamToChallengeTeam(true) has replaced them, so
    /// a following false call can put them back.
    /// </summary>
    private List<int> m_OriginalUGCTeam = new List<int>();

    #region UGCModule属性

    private static int s_CurrentAttackBaseId;
    /// <summary>
    /// Id of the world map island being fought. DoLogicLoad uses it to find the island info and to
    /// fetch the opponent's defend form.
    /// </summary>
    public static int currentAttackBaseId
    {
        get { return UGCModuleDungeon.s_CurrentAttackBaseId; }
        set { UGCModuleDungeon.s_CurrentAttackBaseId = value; }
    }
    /// <summary>
    /// 当前战斗资源岛类型
    /// </summary>
    private static UgcResIslandTypes s_CurrentUGCResourceIslandType;
    public static UgcResIslandTypes currentUGCResourceIslandType
    {
        get { return UGCModuleDungeon.s_CurrentUGCResourceIslandType; }
        set { UGCModuleDungeon.s_CurrentUGCResourceIslandType = value; }
    }

    #endregion


    /// <summary>
    /// 战斗测试方法
    /// </summary>
    public static void LoadUGCTestStage()
    {
        // Set before anything loads so that OnInit and DoLogicLoad take their test branches.
        CatGame.isUGCTest = true;                   //打开UGC测试开关
        viewMode = ViewMode.Fight;  //设置战斗模式

        //读取测试场景
        DungeonStage.stageData = global::StageData.GetRefData(13);
        if (null == DungeonStage.stageData)
        {
            CatDebugger.LogError("不存在的场景: " + 13);
            return;
        }
        //开启协程加载数据
        CoDelegator.Coroutine(Singleton<StageMgr>.Instance.LoadUGCTestStage(DungeonStage.stageData.sceneName));
    }
    /// <summary>
    /// Calls the base first, then reads tile sizes from the UGC config into the static fields
    /// before any tile math can use them.
    /// </summary>
    protected sealed override void OnInit()
    {
        base.OnInit();
        ugcConfig = Singleton<LocalAssetMgr>.Instance.Load_UGCConfigs();
        UGCModuleDungeon.TILE_SIZE = ugcConfig.tileSize;
        // With a config tileSize of 6, HALF_SIZE becomes 3 and TILE_SPACE_SIZE becomes 0.6.
        UGCModuleDungeon.HALF_SIZE = UGCModuleDungeon.TILE_SIZE * 0.5f;
        UGCModuleDungeon.TILE_SPACE_SIZE = UGCModuleDungeon.TILE_SIZE * 0.1f;
        if (CatGame.isUGCTest)
        {
            HeroModule.BizHero.Initialize();
            // The dungeon type must be UGCMode before the next line, because the attacker team id
            // is derived from it.
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
            BattleTeamBiz battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker));
            int heroId;
            //第一个英雄
            if (!string.IsNullOrEmpty(c_FirstHero) && int.TryParse(c_FirstHero, out heroId))
            {
                battleTeamBiz.AddHero(heroId);
                HeroModule.BizHero.CalculateProperties(heroId, true);
            }
            //第二个英雄
            if (!string.IsNullOrEmpty(c_SecondHero) && int.TryParse(c_SecondHero, out heroId))
            {
                battleTeamBiz.AddHero(heroId);
                HeroModule.BizHero.CalculateProperties(heroId, true);
            }
            //第三个英雄
            if (!string.IsNullOrEmpty(c_ThirdHero) && int.TryParse(c_ThirdHero, out heroId))
            {
                battleTeamBiz.AddHero(heroId);
                HeroModule.BizHero.CalculateProperties(heroId, true);
            }
        }
    }

    /// <summary>
    /// Builds a fresh map object from the loaded layout. Walkable cells go into a new list and both
    /// headquarters are cloned, so DoLogicLoad can clear and refill walkableList without touching
    /// the loaded layout. The monster card lists are filled by AddRange with the loaded entries.
    /// </summary>
    private UGCBuildingMapInfo GetMapInfo(int id)
    {
        UGCBuildingMapInfo reusedMapInfo = Singleton<UGCMapInfoManager>.Instance.Load(id);
        UGCBuildingMapInfo mapInfo = ScriptableObject.CreateInstance<UGCBuildingMapInfo>();
        mapInfo.Initialize();
        mapInfo.mapColumns = reusedMapInfo.mapColumns;
        mapInfo.mapRows = reusedMapInfo.mapRows;
        mapInfo.walkableList = new List<Vector2>(reusedMapInfo.walkableList);
        mapInfo.attackHeadquarters = reusedMapInfo.attackHeadquarters.Clone();
        mapInfo.defendHeadquarters = reusedMapInfo.defendHeadquarters.Clone();
        mapInfo.attackMonsterCards.AddRange(reusedMapInfo.attackMonsterCards);
        mapInfo.defendMonsterCards.AddRange(reusedMapInfo.defendMonsterCards);
        reusedMapInfo = null;
        return mapInfo;
    }

    protected sealed override IEnumerator DoLogicLoad(Stage.OnProgress onProgress)
    {
        // Must run to the end first: it sets m_BattleManager, which the branches below write
        // attackIslandName into.
        yield return StartCoroutine(DoDungeonLoad(onProgress));

        //数据计算
        float time = Time.realtimeSinceStartup;

        needToFixDifficulty = false;
        needShowGuidePoint = false;

        if (CatGame.isUGCTest)
        {
            // Layout 99 is used as loaded, not through GetMapInfo. Its attack cards are also kept,
            // because the block that replaces them sits inside the else branch.
            mapInfo = Singleton<UGCMapInfoManager>.Instance.Load(99);
        }
        else
        {
            WorldMapModel modelWorldMap = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            WorldMapModel.UGCIsland currentAttackUGCIslandInfo = null;

            UGCWarModel modelUGCWar = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
            UGCDefendForm defendInfo = null;
            RefUGCBaseIslandPrefab islandPrefabRef = null;
            RefUGCResIslandPrefab resourcePrefabRef = null;
            RefUgcForm ugcFormRef = null;

            /// --------------- 引导 ------------
            if (viewMode == ViewMode.Test)
            {
                // Test view uses a copy of layout 999 and the player's own defend form, so the
                // defence is rebuilt from that form further down; the attacker name is the
                // player's team name.
                mapInfo = GetMapInfo(999);
                defendInfo = modelUGCWar.GetMyDefendForm();
                m_BattleManager.attackIslandName = Singleton<CharacterMgr>.Instance.TeamName.Value;
            }
            else if (viewMode == ViewMode.L_1_1)
            {
                // L_1_1 uses a copy of layout 1 with no defend form, so its defence stays as
                // stored in that layout.
                mapInfo = GetMapInfo(1);
                m_BattleManager.attackIslandName = GameMessage.GetLang("UGCBasePrefabName_01");
            }
            /// 以下是正常逻辑
            else if (modelWorldMap.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out currentAttackUGCIslandInfo))
            {
                if (currentAttackUGCIslandInfo.islandType == WorldMapModel.IslandType.UgcBaseIsland)
                {
                    CatDebugger.Log(string.Format("攻打的类型为基地岛 . ID : {0}", currentAttackBaseId));
                    // A prefabId of 0 takes layout 999 and the opponent's defend form. If fetching
                    // the form fails, defendInfo stays null and the layout's own defence is kept.
                    if (currentAttackUGCIslandInfo.prefabId == 0)
                    {
                        CatDebugger.Log(string.Format("| -- 不是prefab岛", new object[0]));
                        mapInfo = GetMapInfo(999);
                        if (modelUGCWar.TryGetOpponentDefendForm(UGCModuleDungeon.currentAttackBaseId, out defendInfo))
                        {
                            CatDebugger.Log(string.Format("| -- 取得对手阵容数据成功 .", new object[0]));
                        }
                        else
                        {
                            CatDebugger.LogError(string.Format("| -- 取得对手阵容数据失败 .", new object[0]));
                        }
                    }
                    else
                    {
                        // Prefab base island: the form row is picked by the prefab's formId and
                        // level, and its level tables are applied below whichever layout is
                        // chosen.
                        islandPrefabRef = RefUGCBaseIslandPrefab.GetRefData((int)currentAttackUGCIslandInfo.prefabId);
                        ugcFormRef = RefUgcForm.GetRefData(islandPrefabRef.formId, islandPrefabRef.level);
                        if (islandPrefabRef.id == 10 || islandPrefabRef.id == 11 || islandPrefabRef.id == 1)
                        {
                            needToFixDifficulty = true;
                        }
                        if (islandPrefabRef.id == 1)
                        {
                            needShowGuidePoint = true;
                        }
                        // Guide missions 1 and 2 replace the form's layout file with layouts 1 and
                        // 2; any other mission value uses ugcFormRef.fileName.
                        if (UGCModuleBattleManager.GetUGCGuideMission() == 1)
                        {
                            CatDebugger.Log(string.Format("| -- 是第一个UGC战斗引导岛", new object[0]));
                            mapInfo = GetMapInfo(1);
                        }
                        else if (UGCModuleBattleManager.GetUGCGuideMission() == 2)
                        {
                            CatDebugger.Log(string.Format("| -- 是第二个UGC战斗引导岛", new object[0]));
                            mapInfo = GetMapInfo(2);
                        }
                        else
                        {
                            CatDebugger.Log(string.Format("| -- 是prefab岛", new object[0]));
                            mapInfo = GetMapInfo(ugcFormRef.fileName);
                            CatDebugger.Log(string.Format(
                                    "| ---- 取得本地配置数据 FormId : {0} , Level : {1} , UGCFileName : {2}",
                                    islandPrefabRef.formId, islandPrefabRef.level, ugcFormRef.fileName));
                        }
                        CalculatePrefabLevel(mapInfo, ugcFormRef);
                    }
                }
                else if (currentAttackUGCIslandInfo.islandType == WorldMapModel.IslandType.UgcResIsland)
                {
                    CatDebugger.Log(string.Format("攻打的类型为资源岛 . ID : {0}", currentAttackBaseId));
                    // Non-prefab resource island: the form row comes from the formId and
                    // islandLevel sent with the island info, not from a prefab row.
                    if (currentAttackUGCIslandInfo.prefabId == 0)
                    {
                        CatDebugger.Log(string.Format("| -- 不是prefab岛", new object[0]));
                        WorldMapModel.UgcResIslandInfo resIsland = currentAttackUGCIslandInfo as WorldMapModel.UgcResIslandInfo;
                        ugcFormRef = RefUgcForm.GetRefData(currentAttackUGCIslandInfo.formId, currentAttackUGCIslandInfo.islandLevel);
                        CatDebugger.Log(string.Format("| ---取得服务端下发的 FormID: {0},Level: {1}, UgcFileID: {2}",
                                                    currentAttackUGCIslandInfo.formId,
                                                    currentAttackUGCIslandInfo.islandLevel,
                                                    ugcFormRef.fileName));
                        //资源岛基础数据(配置的)
                        UGCBuildingMapInfo resourceMapInfo = Singleton<UGCMapInfoManager>.Instance.Load(ugcFormRef.fileName);
                        mapInfo = GetMapInfo(ugcFormRef.fileName);
                        // For an enemy-owned resource island, the layout's station heroes are
                        // dropped and replaced by the one hero from the island info, if its heroId
                        // is above 0.
                        if (currentAttackUGCIslandInfo.belongType == WorldMapModel.IslandBelongType.Enemy)
                        {
                            CatDebugger.Log(string.Format("| ---- 是敌人的资源岛", new object[0]));
                            mapInfo.defendHeadquarters.stationHeros.Clear();
                            if (resIsland.heroId > 0)
                            {
                                CatDebugger.Log(string.Format("| ------ 敌人有驻扎英雄", new object[0]));
                                UGCBuildingMapInfo.StationHero stationHero = new UGCBuildingMapInfo.StationHero();
                                stationHero.type = UGC_BUILDING_TYPE.STATION_HERO;
                                // Mirrors the column: with mapColumns 20 and heroX 4 the hero
                                // stands at x 15, while heroZ is used unchanged.
                                stationHero.mapPosition = new Vector2(mapInfo.mapColumns - resIsland.heroX - 1f, resIsland.heroZ);
                                CatDebugger.Log(string.Format("| ------ 驻扎英雄的坐标 : " + stationHero.mapPosition, new object[0]));
                                stationHero.id = resIsland.heroId;
                                mapInfo.defendHeadquarters.stationHeros.Add(stationHero);
                            }
                        }
                        CalculatePrefabLevel(mapInfo, ugcFormRef);
                    }
                    else
                    {
                        CatDebugger.Log(string.Format("| -- 是prefab岛", new object[0]));
                        // Prefab resource island: the prefab row supplies formId and level, and
                        // the log line prints the island info's values next to the form's file
                        // name.
                        resourcePrefabRef = RefUGCResIslandPrefab.GetRefData((int)currentAttackUGCIslandInfo.prefabId);
                        if (resourcePrefabRef.id == 10 || resourcePrefabRef.id == 11 || resourcePrefabRef.id == 12)
                        {
                            needToFixDifficulty = true;
                        }
                        ugcFormRef = RefUgcForm.GetRefData(resourcePrefabRef.formId, resourcePrefabRef.level);
                        CatDebugger.Log(string.Format("| -- 取得prefabId对应的 FormID: {0},Level: {1}, UGCFileName: {2}",
                                                    currentAttackUGCIslandInfo.formId,
                                                    currentAttackUGCIslandInfo.islandLevel,
                                                    ugcFormRef.fileName));
                        // Here the loaded layout is used as returned rather than copied through
                        // GetMapInfo, and CalculatePrefabLevel then writes levels into it.
                        mapInfo = Singleton<UGCMapInfoManager>.Instance.Load(ugcFormRef.fileName);
                        CalculatePrefabLevel(mapInfo, ugcFormRef);
                    }
                }
                // Only this normal branch names the attacker from the island's playerName.
                m_BattleManager.attackIslandName = currentAttackUGCIslandInfo.playerName;
            }
            /// 以下是针对modelDefend的改写
            if (defendInfo != null)
            {
                mapInfo.walkableList.Clear();
                for (int i = 0; i < defendInfo.terrainSet.Count; ++i)
                {
                    // Splits the flat index by 11 into quotient and remainder, then mirrors the
                    // column. With mapColumns 20, index 25 gives originX 2 and originZ 3, which
                    // becomes cell (17, 3).
                    int originX = defendInfo.terrainSet[i] / 11;
                    int originZ = defendInfo.terrainSet[i] % 11;
                    //转换坐标到mapInfo使用的坐标系
                    int mapInfoX = mapInfo.mapColumns - originX - 1;
                    int mapInfoZ = originZ;
                    CatDebugger.Log(string.Format("index : {0} , [ {1},{2} ]",
                                                defendInfo.terrainSet[i], mapInfoX, mapInfoZ));
                    mapInfo.walkableList.Add(new Vector2(mapInfoX, mapInfoZ));
                }
                // An empty terrain set still leaves one cell, so the last-cell reads below and the
                // leader placement in DoLoadPlayer have something to use.
                if (mapInfo.walkableList.Count == 0)
                {
                    mapInfo.walkableList.Add(new Vector2(10,5));
                }
                // The attack headquarters sits on the last walkable cell of the form's path.
                mapInfo.attackHeadquarters.mapPosition.x = mapInfo.walkableList[mapInfo.walkableList.Count - 1].x;
                mapInfo.attackHeadquarters.mapPosition.y = mapInfo.walkableList[mapInfo.walkableList.Count - 1].y;

                // Each combat matrix gets one DefendMonsterCards entry, added before it is filled.
                // This keeps defendMonsterCards[i] aligned with combatMartixSet[i] only because
                // the list was cleared first.
                mapInfo.defendMonsterCards.Clear();
                for (int i = 0; i < defendInfo.combatMartixSet.Count; ++i)
                {
                    UGCCombatMartix martix = defendInfo.combatMartixSet[i];
                    UGCBuildingMapInfo.DefendMonsterCards monsters = new UGCBuildingMapInfo.DefendMonsterCards();
                    mapInfo.defendMonsterCards.Add(monsters);
                    List<UGCBuildingMapInfo.MonsterCard> monsterCardList = new List<UGCBuildingMapInfo.MonsterCard>();
                    for (int j = 0; j < martix.monsterGroupSet.Count; ++j)
                    {
                        UGCBuildingMapInfo.MonsterCard monsterCard = new UGCBuildingMapInfo.MonsterCard();
                        monsterCard.id = martix.monsterGroupSet[j].monster.id;
                        monsterCard.level = martix.monsterGroupSet[j].monster.level;
                        monsterCard.count = martix.monsterGroupSet[j].count;
                        monsterCardList.Add(monsterCard);
                    }
                    // Stores a new list built from the collected cards, so the entry does not
                    // share the local list.
                    mapInfo.defendMonsterCards[i].monsterCards = new List<UGCBuildingMapInfo.MonsterCard>(monsterCardList);
                }

                // Only barrier, trap and turret tiles become buildings; every other tile type is
                // skipped.
                for (int i = 0; i < defendInfo.tileSet.Count; ++i)
                {
                    UGCTileGridData autoFightGrid = defendInfo.tileSet[i];
                    if (autoFightGrid.tileType == UGC_BUILDING_TYPE.BARRIER ||
                        autoFightGrid.tileType == UGC_BUILDING_TYPE.TRAP ||
                        autoFightGrid.tileType == UGC_BUILDING_TYPE.TURRET)
                    {
                        //转换坐标到mapInfo使用的坐标系
                        int mapInfoX = defendInfo.tileSet[i].z;
                        // The local names are swapped, but the stored position is (mapColumns - x
                        // - 1, z), the same mirrored convention as the walkable cells: x 2 and z 3
                        // with mapColumns 20 give (17, 3).
                        int mapInfoZ = mapInfo.mapColumns - defendInfo.tileSet[i].x - 1;
                        UGCBuildingMapInfo.UGCBuildingBase buildingBase = new UGCBuildingMapInfo.UGCBuildingBase();
                        buildingBase.type = autoFightGrid.tileType;
                        buildingBase.mapPosition = new Vector2(mapInfoZ, mapInfoX);
                        buildingBase.id = autoFightGrid.tile.id;
                        buildingBase.level = autoFightGrid.tile.level;
                        buildingBase.index = autoFightGrid.index;
                        switch (buildingBase.type)
                        {
                            case UGC_BUILDING_TYPE.BARRIER:
                                mapInfo.defendHeadquarters.barriers.Add(buildingBase);
                                break;
                            case UGC_BUILDING_TYPE.TRAP:
                                mapInfo.defendHeadquarters.traps.Add(buildingBase);
                                break;
                            case UGC_BUILDING_TYPE.TURRET:
                                mapInfo.defendHeadquarters.turrents.Add(buildingBase);
                                break;
                            default:
                                break;
                        }
                    }
                }
                // A station hero is added only when the form's heroId is above 0, and its index is
                // decoded the same way as the terrain cells.
                if (defendInfo.hero.heroId > 0)
                {
                    UGCBuildingMapInfo.StationHero stationHero = new UGCBuildingMapInfo.StationHero();
                    stationHero.type = UGC_BUILDING_TYPE.STATION_HERO;
                    int originX = defendInfo.hero.index / 11;
                    int originZ = defendInfo.hero.index % 11;
                    //转换坐标到mapInfo使用的坐标系
                    int mapInfoX = mapInfo.mapColumns - originX - 1;
                    int mapInfoZ = originZ;
                    stationHero.mapPosition = new Vector2(mapInfoX, mapInfoZ);
                    stationHero.id = defendInfo.hero.heroId;
                    mapInfo.defendHeadquarters.stationHeros.Add(stationHero);
                }
            }
            // Outside test mode the attack cards are always rebuilt: fixed cards for the guide
            // missions, otherwise the player's attack form.
            mapInfo.attackMonsterCards.Clear();
            if (UGCModuleBattleManager.GetUGCGuideMission() == 1)
            {
                UGCBuildingMapInfo.MonsterCard monsterCard = new UGCBuildingMapInfo.MonsterCard();
                monsterCard.id = 7;
                monsterCard.level = 1;
                mapInfo.attackMonsterCards.Add(monsterCard);
            }
            else if (UGCModuleBattleManager.GetUGCGuideMission() == 2)
            {
                UGCBuildingMapInfo.MonsterCard monsterCard = new UGCBuildingMapInfo.MonsterCard();
                monsterCard.id = 7;
                monsterCard.level = 1;
                mapInfo.attackMonsterCards.Add(monsterCard);
                monsterCard = new UGCBuildingMapInfo.MonsterCard();
                monsterCard.id = 14;
                monsterCard.level = 1;
                mapInfo.attackMonsterCards.Add(monsterCard);
            }
            else
            {
                // Takes only id and level from each entry of the player's attack form; count is
                // left as the card's default.
                UGCAttackForm attackForm = modelUGCWar.GetMyAttackForm();
                for (int i = 0; i < attackForm.monsterSet.Count; ++i)
                {
                    UGCBuildingMapInfo.MonsterCard monsterCard = new UGCBuildingMapInfo.MonsterCard();
                    monsterCard.id = attackForm.monsterSet[i].id;
                    monsterCard.level = attackForm.monsterSet[i].level;
                    mapInfo.attackMonsterCards.Add(monsterCard);
                }
            }
        }
        // Elapsed times come from Time.realtimeSinceStartup and are only logged.
        time = Time.realtimeSinceStartup - time;
        CatDebugger.Log(" --------------------------------- Pre Work (onProgress) Cost Time : " + time);

        ///预加载资源
        yield return StartCoroutine(m_BattleManager.PreloadFight(onProgress));
        time = Time.realtimeSinceStartup - time;
        CatDebugger.Log(" --------------------------------- PreloadFight(onProgress) Cost Time : " + time);

        time = Time.realtimeSinceStartup;
        yield return StartCoroutine(DoLoadMonster(onProgress));
        time = Time.realtimeSinceStartup - time;
        CatDebugger.Log(" --------------------------------- DoLoadMonster(onProgress) Cost Time : " + time);

        time = Time.realtimeSinceStartup;
        yield return StartCoroutine(DoLoadPlayer(onProgress));
        time = Time.realtimeSinceStartup - time;
        CatDebugger.Log(" --------------------------------- DoLoadPlayer(onProgress) Cost Time : " + time);

        time = Time.realtimeSinceStartup;
        // BattleBegin needs the main hero that DoLoadPlayer registered with PlayerMgr.
        BattleBegin();
        yield return null;
        time = Time.realtimeSinceStartup - time;
        CatDebugger.Log(" --------------------------------- BattleBegin() Cost Time : " + time);

        // Progress is reported as 98 before DungeonLoadFinished is sent.
        onProgress(98);
        MsgSender.SendMsg(SendType.DungeonLoadFinished,new object[0]);
    }

    protected override void DoOnSceneLoadEnd()
    {
        // The base runs first; the fight is started only if DoDungeonLoad found a
        // UGCModuleBattleManager, since the cast there yields null for any other manager type.
        base.DoOnSceneLoadEnd();
        if (m_BattleManager != null)
        {
            m_BattleManager.StartBattle();
        }
    }

    /// <summary>
    /// Sets defence levels from the form's level tables, indexed by rarity. Rarity comes from each
    /// card's or building's row at level 1. Monster cards use cardLevel, traps and barriers use
    /// trapLevel, turrets use turretLevel, and station heroes are left as they are.
    /// </summary>
    private void CalculatePrefabLevel(UGCBuildingMapInfo mapInfo, RefUgcForm ugcForm)
    {
        //根据等级计算出预设主城的实体数据
        //主城防守怪物
        for (int i = 0; i < mapInfo.defendMonsterCards.Count; ++i)
        {
            UGCBuildingMapInfo.DefendMonsterCards monsters = mapInfo.defendMonsterCards[i];
            for (int j = 0; j < monsters.monsterCards.Count; ++j)
            {
                UGCBuildingMapInfo.MonsterCard card = monsters.monsterCards[j];
                RefMosterCard refMonster = RefMosterCard.GetRefData(card.id, 1);
                // A card whose level-1 row has cardRare 3 gets ugcForm.cardLevel[2]. cardRare must
                // be at least 1 and fit inside the table.
                card.level = ugcForm.cardLevel[refMonster.cardRare - 1];
                // The changed card is stored back into the list at the same index.
                monsters.monsterCards[j] = card;
            }
        }
        //陷阱
        for (int i = 0; i < mapInfo.defendHeadquarters.traps.Count; ++i)
        {
            RefUGCTrap refTrap = RefUGCTrap.GetRefData(mapInfo.defendHeadquarters.traps[i].id, 1);
            mapInfo.defendHeadquarters.traps[i].level = ugcForm.trapLevel[refTrap.cardRare - 1];
        }
        //障碍
        for (int i = 0; i < mapInfo.defendHeadquarters.barriers.Count; ++i)
        {
            RefUGCTrap refBarrier = RefUGCTrap.GetRefData(mapInfo.defendHeadquarters.barriers[i].id, 1);
            // Barriers are looked up through RefUGCTrap and take their level from the trap table,
            // not a separate barrier table.
            mapInfo.defendHeadquarters.barriers[i].level = ugcForm.trapLevel[refBarrier.cardRare - 1];
        }
        //炮台
        for (int i = 0; i < mapInfo.defendHeadquarters.turrents.Count; ++i)
        {
            RefUGCTrap refTurrent = RefUGCTrap.GetRefData(mapInfo.defendHeadquarters.turrents[i].id, 1);
            mapInfo.defendHeadquarters.turrents[i].level = ugcForm.turretLevel[refTurrent.cardRare - 1];
        }

        CatDebugger.Log("属性计算完毕");
    }

    /// <summary>
    /// true saves the UGC attacker heroes and copies the challenge team's heroes in; false restores
    /// the saved ones and empties the store. Calls must alternate, because a second true before a
    /// false would save the challenge heroes as the original.
    /// </summary>
    public void SwitchUGCTeamToChallengeTeam(bool isSwitch)
    {
        byte teamId = DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker);
        BattleTeamBiz ugcTeam = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId);
        if (isSwitch == true)
        {
            teamId = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
            BattleTeamBiz challengeTeam = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId);
            m_OriginalUGCTeam.Clear();
            m_OriginalUGCTeam.AddRange(ugcTeam.HeroList);
            // HeroList is changed in place, so every holder of this BattleTeamBiz sees the swap.
            ugcTeam.HeroList.Clear();
            ugcTeam.HeroList.AddRange(challengeTeam.HeroList);
        }
        else
        {
            ugcTeam.HeroList.Clear();
            ugcTeam.HeroList.AddRange(m_OriginalUGCTeam);
            m_OriginalUGCTeam.Clear();
        }
    }

    /// <summary>
    ///【1】场景加载
    /// </summary>
    /// <param name="onProcess"></param>
    /// <returns></returns>
    IEnumerator DoDungeonLoad(Stage.OnProgress onProcess)
    {
        if (null == DungeonStage.stageData)
        {
            // Without stage data nothing here runs, so m_BattleManager stays null for the rest of
            // the load.
            yield break;
        }
        if (m_TimeShiftManager)
        {
            m_TimeShiftManager.TimeShift_Playing(DungeonStage.stageData.DefaultSpaceTimeType, false);
        }
        string loadName = DungeonStage.stageData.sceneName;
        // A guide data name replaces the scene name for the data files: a guideDataName "G" loads
        // "G_material" and "G_freefall".
        if (!string.IsNullOrEmpty(DungeonStage.stageData.guideDataName))
        {
            loadName = DungeonStage.stageData.guideDataName;
        }

        _material_graph = UGUITool.AddMissingComponent<PF.MaterialGraph>(transform);
        MaterialData m_data = Singleton<LocalAssetMgr>.Instance.Load_DungeonGroundMeterialData(loadName + "_material");
        // Missing ground material or fall data only logs a warning, and the load goes on without
        // it.
        if (m_data != null)
        {
            _material_graph.LoadSTO(m_data);
            m_data = null;
        }
        else
        {
            CatDebugger.LogWarning(loadName + "_material - 地表材质数据不存在！");
        }

        __free_fall_info = UGUITool.AddMissingComponent<FreeFallInfo>(transform);
        FreeFallData m_freefall_data = Singleton<LocalAssetMgr>.Instance.Load_DungeonFreeFallData(loadName + "_freefall");
        if (m_freefall_data != null)
        {
            __free_fall_info.LoadSTOForGame(m_freefall_data);
            m_freefall_data = null;
        }
        else
        {
            CatDebugger.LogWarning(loadName + "_freefall - 悬崖多边形判定数据不存在！");
        }

        if (!string.IsNullOrEmpty(DungeonStage.stageData.EnvironmentAreaName))
        {
            // The environment area is optional; when present it is instantiated once at the origin
            // with unit scale and no rotation.
            GameObject goEnvironmentArea = Singleton<LocalAssetMgr>.Instance.Load_EnvironmentArea(DungeonStage.stageData.EnvironmentAreaName);
            if (goEnvironmentArea == null)
            {
                CatDebugger.LogWarning("环境盒子预制体不存在！");
            }
            else
            {
                GameObject go = Instantiate(goEnvironmentArea);
                go.name = DungeonStage.stageData.EnvironmentAreaName;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localEulerAngles = Vector3.zero;
            }
        }
        //创建所有的Mgr，按相互调用频率从低到高
        Singleton<EnvironmentMgr>.Instance.Init();
        onProcess(55);
        yield return null;
        Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("TeamComboArea"));
        Singleton<PlayerMgr>.Instance.Init();
        // The orbit camera is created only if none exists yet, and it starts on the stage's player
        // position.
        if (null == OrbitFollowCameraCtrl.Instance)
        {
            Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
            OrbitFollowCameraCtrl.Instance.transform.position = DungeonStage.stageData.playerPosition;
            OrbitFollowCameraCtrl.Instance.backupTargetPos = DungeonStage.stageData.playerPosition;
        }
        RefSceneCamera sceneCameraRef = RefSceneCamera.GetRefData(DungeonStage.stageData.Id);
        if (sceneCameraRef != null)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = sceneCameraRef.Distance;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = sceneCameraRef.RotUp;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = sceneCameraRef.RotSide;
            // Drops the "(Clone)" suffix that Instantiate adds to the object's name.
            OrbitFollowCameraCtrl.Instance.name = OrbitFollowCameraCtrl.Instance.name.Replace("(Clone)", string.Empty);
        }
        /// 加载所有流程类
        BattleMgr = GetComponentInParent<BaseBattleManager>();
        m_BattleManager = BattleMgr as UGCModuleBattleManager;
        Singleton<BulletObjectManager>.Instance.Initialize();
        LoadJoyStick();
        gameObject.AddComponent<DungeonDefine>();
        PreLoadEffect();
        //关闭自动开火
        Singleton<AutoFightMgr>.Instance.Closedfire();
        Singleton<AutoFightMgr>.Instance.IsolderAutoFire = false;
        AdjustCameraDest();
        InitCameraSpeed();
        KnockBackSpeedCurve = Resources.Load<exTimebasedCurveInfo>("Curves/KnockBackSpeedCurve_1");
        KnockFlySpeedCurve = Resources.Load<exTimebasedCurveInfo>("Curves/KnockFlySpeedCurve_202");
        KnockFlySpeedCurve_2 = Resources.Load<exTimebasedCurveInfo>("Curves/KnockFlySpeedCurve_new");
        KnockDownSpeedCurve = Resources.Load<exTimebasedCurveInfo>("Curves/KnockFlySpeedCurve_202");
        HitEffectCurve = Resources.Load<exTimebasedCurveInfo>("Curves/HitEffectCurve");
        DeadCurve = Resources.Load<exTimebasedCurveInfo>("Curves/DeadCurve");
        onProcess(60);
        yield return null;
    }
    /// <summary>
    /// 【4】加载玩家
    /// </summary>
    /// <param name="onProcess"></param>
    /// <returns></returns>
    IEnumerator DoLoadPlayer(Stage.OnProgress onProcess)
    {
        //创建玩家
        PlayerInfo player = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (player == null)
        {
            yield break;
        }
        // The L_1_1 guide fights with the challenge team's heroes, swapped into the UGC team
        // before the list is read.
        if(viewMode == ViewMode.L_1_1)
        {
            SwitchUGCTeamToChallengeTeam(true);
        }
        BattleTeamBiz teamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
        // This is the team's own list, so the test override below changes the team itself.
        List<int> heroIdList = teamBiz.HeroList;
        if (heroIdList.Count == 0)
        {
            yield break;
        }
        int heroId;
        // In test mode a DefaultPlayerId from 101 to 199 replaces the whole team with that single
        // hero.
        if (CatGame.isUGCTest && int.TryParse(DebugScene.DefaultPlayerId, out heroId) && heroId > 100 && heroId < 200)
        {
            heroIdList.Clear();
            heroIdList.Add(heroId);
            HeroModule.BizHero.CalculateProperties(heroId, true);
        }

        // The first hero id becomes the leader; an empty list has already ended the coroutine.
        int roleId = heroIdList[0];
        int instId = GenerateActorInstId();
        ActorInfo role = ActorInfo.CreateActor(instId, roleId, true, false, 1f, null, ActorMatType.InGame);
        if (role == null)
        {
            yield break;
        }
        List<ActorInfo> rebornActorInfoList = new List<ActorInfo>();

        BattleMgr.AddActor(role, 1, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(role.InstId, role.Refdata.Id);

        role.InitBattleProperties();

        Vector2 direction = Vector2.zero;
        if(mapInfo.walkableList.Count > 1)
        {
            direction = mapInfo.walkableList[mapInfo.walkableList.Count - 2] - mapInfo.walkableList[mapInfo.walkableList.Count - 1];
        }
        // The leader starts at the battle manager's attack headquarters, which DoLogicLoad placed
        // on the last walkable cell when a defend form was used.
        role.Actor.Position = m_BattleManager.attackHq.Position;

        role.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);

        // The built-in AI is turned off and replaced by a ControledActorAI, initialised at once.
        role.Actor.EnableAIControl(false);
        ControledActorAI ai = UGUITool.AddMissingComponent<ControledActorAI>(role.Actor);
        ai.InitAICtrl();

        player.AddTeamHero(new TeamMateInfo(role));
        player.SetLeaderHero(instId);
        rebornActorInfoList.Add(role);
        RefActorEffects.PreLoadActorEffect(roleId, 1);
        PreLoadAllSkillHitEvent(role.Refdata);
        m_BattleManager.AddHero(roleId);
        MsgSender.SendMsg(SendType.HeroComeOnTheStage, role);
        // Runs after InitBattleProperties, so the scaling reads the initialised stats; it also
        // adds this hero's passive skills to the battle manager.
        CalculatePlayerProperties(role);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(role.Refdata.ugcshadow, 1);
        if(role.Refdata.Id == 120)
        {
            PreloadSingleActor(6405, 1, EFighterType.Attacker);
        }

        yield return null;
        onProcess(82);
        //加载英雄(同步)
        for (int i = 1; i < heroIdList.Count; ++i)
        {
            role = ActorInfo.CreateActor(GenerateActorInstId(), heroIdList[i], true, false, 1f, null, ActorMatType.InGame);
            BattleMgr.AddActor(role, 1, EFighterType.Attacker);
            BattleMgr.CreatPlayerBattleData(role.InstId, role.Refdata.Id);

            role.InitBattleProperties();

            role.Actor.Direction = Vector3.zero;
            role.Actor.ShowModel(false, true);
            role.Actor.EnableAIControl(false);

            role.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
            player.AddTeamHero(new TeamMateInfo(role));
            //永远隐藏英雄二和英雄三
            if(i == 1)
            {
                player.SecondHero = new TeamMateInfo(role);
                role.Actor.transform.position = new Vector3(-1000, -1000, -1000);
            }
            if(i == 2)
            {
                player.ThirdHero = new TeamMateInfo(role);
                role.Actor.transform.position = new Vector3(-1000, -1000, -1000);
            }
            RefActorEffects.PreLoadActorEffect(heroIdList[i], 1);
            PreLoadAllSkillHitEvent(role.Refdata);
            m_BattleManager.AddHero(heroIdList[i]);
            role.Actor.IsProtecting = true;
            rebornActorInfoList.Add(role);
            CalculatePlayerProperties(role);
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(role.Refdata.ugcshadow, 1);
            yield return null;
            // Reports 84 after the second hero and 85 after the third.
            onProcess(83 + i);
            if(role.Refdata.Id == 120)
            {
                PreloadSingleActor(6405, 1, EFighterType.Attacker);
            }
        }
        // Gets every hero spawned above, leader included.
        CalculteBreak(rebornActorInfoList);
        rebornActorInfoList.Clear();
        rebornActorInfoList = null;
        if (CatGame.isUGCTest)
        {
            // Only in test mode is HeroReborn sent with the main, second and third heroes.
            MsgSender.SendMsg(SendType.HeroReborn, Singleton<PlayerMgr>.Instance.GetMainHero(), Singleton<PlayerMgr>.Instance.GetSecondHero(), Singleton<PlayerMgr>.Instance.GetThirdHero());
        }
        onProcess(85);
    }

    /// <summary>
    /// Scales each hero's stat bonus over its base by the UgcGrowthFix factor. The result is base +
    /// (current - base) * factor, cut to an int, and the same rule covers the reduction range.
    /// Guide missions then override the defensive stats, and the hero's UGC passive skills are
    /// added into the battle manager's attacker totals.
    /// </summary>
    void CalculatePlayerProperties(ActorInfo actorInfo)
    {
        //成长系数
        float percent = RefGeneral.GetFloatValue("UgcGrowthFix", 0f);
        //生命最大值修正
        int value = actorInfo.Properties.Get(ActorPropertyType.MaxHp).Value - actorInfo.Refdata.MaxHP;
        // Base MaxHP 1000, current 1500 and factor 0.5 give a bonus of 500, then 250, so MaxHp and
        // Hp become 1250. The cast cuts toward zero, so 333 * 0.5 becomes 166. With the default
        // factor of 0, every stat returns to its base.
        value = (int)(value * percent);
        actorInfo.Properties.Set(ActorPropertyType.MaxHp, actorInfo.Refdata.MaxHP + value);
        // Hp is set to the new maximum so the hero starts at full health.
        actorInfo.Properties.Set(ActorPropertyType.Hp, actorInfo.Refdata.MaxHP + value);
        //物理攻击修正
        value = actorInfo.Properties.Get(ActorPropertyType.PhysAtk).Value - actorInfo.Refdata.PhysAtk;
        value = (int)(value * percent);
        actorInfo.Properties.Set(ActorPropertyType.PhysAtk, actorInfo.Refdata.PhysAtk + value);
        //物理防御修正
        value = actorInfo.Properties.Get(ActorPropertyType.PhysDef).Value - actorInfo.Refdata.PhysDef;
        value = (int)(value * percent);
        actorInfo.Properties.Set(ActorPropertyType.PhysDef, actorInfo.Refdata.PhysDef + value);
        //法术攻击修正
        value = actorInfo.Properties.Get(ActorPropertyType.MagicAtk).Value - actorInfo.Refdata.MagicAtk;
        value = (int)(value * percent);
        actorInfo.Properties.Set(ActorPropertyType.MagicAtk, actorInfo.Refdata.MagicAtk + value);
        //法术防御修正
        value = actorInfo.Properties.Get(ActorPropertyType.MagicDef).Value - actorInfo.Refdata.MagicDef;
        value = (int)(value * percent);
        actorInfo.Properties.Set(ActorPropertyType.MagicDef, actorInfo.Refdata.MagicDef + value);
        //其他系数的修正
        for (int i = (int)ActorPropertyType.PhysDmgReduction; i <= (int)ActorPropertyType.ControlResistance; ++i)
        {
            value = actorInfo.Properties.Get((ActorPropertyType)i).Value - actorInfo.Refdata.propertiesCache[i];
            value = (int)(value * percent);
            actorInfo.Properties.Set((ActorPropertyType)i, actorInfo.Refdata.propertiesCache[i] + value, int.MaxValue, int.MinValue);
        }
        // Any guide mission above 0 overrides the scaled values with these large reductions and
        // defences.
        if (UGCModuleBattleManager.GetUGCGuideMission() > 0)
        {
            actorInfo.Properties.Set(ActorPropertyType.PhysDmgReduction, 10000f);
            actorInfo.Properties.Set(ActorPropertyType.MagicDmgReduction, 10000f);
            actorInfo.Properties.Set(ActorPropertyType.SuperArmorDmgReduction, 10000f);
            actorInfo.Properties.Set(ActorPropertyType.NormalAtkDmgReduction, 10000f);
            actorInfo.Properties.Set(ActorPropertyType.SkillDmgReduction, 10000f);
            actorInfo.Properties.Set(ActorPropertyType.PhysDef, 9999999f);
            actorInfo.Properties.Set(ActorPropertyType.MagicDef, 9999999f);
        }
        int level = HeroSkillTrainBiz.QueryUGCSkillLevel(actorInfo.Refdata.Id);
        // Reads every passive slot from FirstSkill up to, but not including, Max at the hero's UGC
        // skill level. Each entry's value is added to the battle manager's total for its type, in
        // the per or no-per dictionary by its IsPer flag. Because this runs once per hero, totals
        // sum over the team and are never reset here.
        for (int i = (int)UGCPassvitySkillIndex.FirstSkill; i < (int)UGCPassvitySkillIndex.Max; ++i)
        {
            RefUgcPassivitySkill refData = RefUgcPassivitySkill.GetRefdata(actorInfo.Refdata.Id, i, level);
            if (refData != null && refData.TypeList != null)
            {
                for (int j = 0; j < refData.TypeList.Count; ++j)
                {
                    //如果是全局的被动技能
                    if (refData.IsPer[j] == (int)BuffAdd.BuffAddNoPer)
                    {
                        if (!m_BattleManager.atkPassvitySkillTypeNoPer.ContainsKey((int)refData.TypeList[j]))
                        {
                            m_BattleManager.atkPassvitySkillTypeNoPer.Add((int)refData.TypeList[j], 0);
                        }
                        m_BattleManager.atkPassvitySkillTypeNoPer[(int)refData.TypeList[j]] += refData.Value[j];
                        CatDebugger.Log("进攻方添加了被动技能类型 : " + refData.TypeList[j] + " 值为 : " + refData.Value[j]);
                    }
                    else if (refData.IsPer[j] == (int)BuffAdd.BuffAddIsPer)
                    {
                        if (!m_BattleManager.atkPassvitySkillTypePer.ContainsKey((int)refData.TypeList[j]))
                        {
                            m_BattleManager.atkPassvitySkillTypePer.Add((int)refData.TypeList[j], 0);
                        }
                        m_BattleManager.atkPassvitySkillTypePer[(int)refData.TypeList[j]] += refData.Value[j];
                        CatDebugger.Log("进攻方添加了被动技能类型 : " + refData.TypeList[j] + " 值为 : " + refData.Value[j]);
                    }
                    else
                    {
                        // An IsPer value that matches neither flag is only logged, and its value
                        // is skipped.
                        CatDebugger.Log(string.Format("初始化全局被动技能的时候发现配置有问题 , 英雄 : {0}, 技能等级 : {1}", actorInfo.Refdata.Id, level));
                    }
                }
            }
        }
    }

    /// <summary>
    ///【3】加载怪物
    /// </summary>
    /// <param name="onProcess"></param>
    /// <returns></returns>
    IEnumerator DoLoadMonster(Stage.OnProgress onProcess)
    {
        for (int i = 0; i < mapInfo.attackMonsterCards.Count; ++i)
        {
            UGCBuildingMapInfo.MonsterCard guardMonster = mapInfo.attackMonsterCards[i];
            if (guardMonster.id > 0)
            {
                PreLoadSingleCard(mapInfo.attackMonsterCards[i].id, mapInfo.attackMonsterCards[i].level, EFighterType.Attacker);
            }
            onProcess(60 + i);
            yield return null;
        }
        // Defend cards are guarded against a null list; attack cards are not.
        if (mapInfo.defendMonsterCards != null)
        {
            //模型加载和绑定
            for (int i = 0; i < mapInfo.defendMonsterCards.Count; ++i)
            {
                for(int j = 0; j < mapInfo.defendMonsterCards[i].monsterCards.Count; ++j)
                {
                    UGCBuildingMapInfo.MonsterCard defendGuardCard = mapInfo.defendMonsterCards[i].monsterCards[j];
                    if (defendGuardCard.id > 0)
                    {
                        PreLoadSingleCard(mapInfo.defendMonsterCards[i].monsterCards[j].id, mapInfo.defendMonsterCards[i].monsterCards[j].level, EFighterType.Defencer);
                    }
                    yield return null;
                    onProcess(65 + i);
                }
            }
        }
        PreloadSingleActor(6406, 1, EFighterType.Defencer);
        PreloadSingleActor(6210, 1, EFighterType.Defencer);
    }

    /// <summary>
    /// Turns a card id and level into that card's actor id and preloads one instance of it.
    /// </summary>
    void PreLoadSingleCard(int cardId, int level, EFighterType fightType)
    {
        RefMosterCard refData = RefMosterCard.GetRefData(cardId, level);
        PreloadSingleActor(refData.actorId, 1, fightType);
    }

    /// <summary>
    /// Warms caches for one actor: animator controller, effects, skill hit events, shadow effect,
    /// count pooled game objects and the side-coloured materials. An unknown actor id returns
    /// without loading anything.
    /// </summary>
    void PreloadSingleActor(int actorId, int count, EFighterType fightType)
    {
        RefActor refActor = RefActor.GetRefData(actorId);
        if (refActor == null)
        {
            return;
        }
        // A ModelId of 12 gives "Actor_12_Animator_Controller".
        string fileName = StringUtil.StringBuild("Actor_", refActor.ModelId.ToString(), "_Animator_Controller");
        Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(fileName);
        RefActorEffects.PreLoadActorEffect(refActor.Id, 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_Getway_2", 1);
        PreLoadAllSkillHitEvent(refActor);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(refActor.ugcshadow, 1);
        //批量预加载游戏对象
        Singleton<ActorGoFactory>.Instance.DirectCreateCache(refActor.Id, count);
        // The colour row is keyed by ModelId. Attackers get the AtkColor materials and defenders
        // the DefColor ones; any other fighter type gets no material cache.
        RefUgcColor ugcColor = RefUgcColor.GetRefData(refActor.ModelId);

        //批量预加载材质球
        if (fightType == EFighterType.Attacker) //进攻方
        {
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Game_{1}", refActor.ModelId, ugcColor.AtkColor), 1);
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Dead_{1}", refActor.ModelId, ugcColor.AtkColor), 1);
        }
        else if (fightType == EFighterType.Defencer)
        {
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Game_{1}", refActor.ModelId, ugcColor.DefColor), 1);
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Dead_{1}", refActor.ModelId, ugcColor.DefColor), 1);
        }
    }



    /// <summary>
    /// 开始战斗
    /// </summary>
    protected sealed override void BattleBegin()
    {
        var mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        {
            InputCtr.MainPlayer = mainHero;
            //初始化技能管理器
            Singleton<MobaSkillManager>.Instance.Init();
            //初始化白胜界面管理器
            Singleton<BattleWinMgr>.Instance.Init();
            //初始化通用界面管理器
            Singleton<HeadUpNoticeMgr>.Instance.Init();
            if (SingletonMonoBehaviour<MechLightManager>.IsValid())
            {
                SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = mainHero.transform;
            }
        }
        _JoyStick.Enable();
        MsgSender.SendMsg(SendType.EnterStage, DungeonStage.challenge);

        m_BattleWin = Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin", null) as BattleWin;
        UGCBattleWinBiz ugcBattleWinBiz = new UGCBattleWinBiz(this, m_BattleManager);
        // The UGC window gets a biz object holding this stage and the battle manager.
        m_UgcBattleWin = Singleton<UIWindowController>.Instance.OpenWindowSync("UGCBattleWin", ugcBattleWinBiz) as UGCBattleWin;
        CameraManager.OpenUICamera();   //（UI相机）
        UGUITool.OpenEventSystem();
        if (isUsingTpsCamera)
        {
            UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, 0.3f, 0.4f);
        }
    }

    /// <summary>
    /// Hides the windows by scaling them to zero rather than closing them, so OpenBattleWin can
    /// show the same windows again by restoring unit scale. A window that was never opened is
    /// skipped.
    /// </summary>
    public void CloseBattleWin()
    {
        if (m_BattleWin)
        {
            m_BattleWin.transform.localScale = Vector3.zero;
        }
        if (m_UgcBattleWin)
        {
            m_UgcBattleWin.transform.localScale = Vector3.zero;
        }
        if (m_MiniMap)
        {
            m_MiniMap.transform.localScale = Vector3.zero;
        }
    }

    public void OpenBattleWin()
    {
        if (m_BattleWin)
        {
            m_BattleWin.transform.localScale = Vector3.one;
        }
        if (m_UgcBattleWin)
        {
            m_UgcBattleWin.transform.localScale = Vector3.one;
        }
        if (m_MiniMap)
        {
            m_MiniMap.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 预加载特效
    /// </summary>
    protected sealed override void PreLoadEffect()
    {
    }

    /// <summary>
    /// On a win, the star count is computed from DungeonMgr's star list; on a loss, all windows
    /// close, the failure window opens and star stays 0. In both cases the result is sent with
    /// every player's battle data.
    /// </summary>
    public override void SendDungeonEnd(bool isWin)
    {
        int star = 0;
        if (isWin)
        {
            List<int> battleStars = new List<int>();
            for (int i = 0; i < Singleton<DungeonMgr>.Instance.starList.Length; ++i)
            {
                battleStars.Add(Singleton<DungeonMgr>.Instance.starList[i]);
            }
            star = Singleton<DungeonMgr>.Instance.GetDungeonStar(battleStars);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin", null);
        }

        // Computed before sending so that the inspector's list passed below is up to date.
        CalculBattleCheatData();

        Stage_ProtoSender.Send_CustomPassResult(true,
            OnResp_CustomPassResult,
            isWin,
            star,
            BattleMgr.GetAllPlayerBattleData(),
            battleDataInspector.CheatDataList
        );
    }

    protected override void OnDestroy()
    {
        // The base cleanup runs first. The map, config, battle manager and window references are
        // then dropped, and the player info filled by DoLoadPlayer is cleared.
        base.OnDestroy();

        //--------- UGC Module -----------
        {
            this.mapInfo = null;
            this.ugcConfig = null;
            this.m_BattleManager = null;

            #region update view
            this.m_BattleWin = null;
            this.m_UgcBattleWin = null;
            this.m_MiniMap = null;
            #endregion
        }

        PlayerInfo playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (null != playerInfo)
        {
            playerInfo.Clear();
        }
    }
}
