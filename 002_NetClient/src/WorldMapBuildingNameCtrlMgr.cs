/*
 * Static factory for world-map 3D UI widgets: building names, chapter star bubbles, two
 * user-content icon bubbles and red gameplay bubbles, plus chapter road objects. Each Require
 * method loads its prefab once into a static field, then takes an instance from that type's pool
 * through UI3DWidgetManager. On failure it logs a warning and returns null. The Reycle overloads
 * return four of the widget types to their pools. ClearAll empties those pools and forgets their
 * prefabs, so the next request loads them again.
 */
using System;
using UnityEngine;

public class WorldMapBuildingNameCtrlMgr
{
    #region component pool

    /// <summary>
    /// The pools are static, so their widgets are shared by all callers until ClearAll.
    /// </summary>
    private static WidgetPool<WorldMapBuildingNameCtrl> buildingNameCtrlPool = new WidgetPool<WorldMapBuildingNameCtrl>(5);
    private static WidgetPool<ChapterStarBubble> chapterStarBubblePool = new WidgetPool<ChapterStarBubble>(5);
    private static WidgetPool<UgcResIconBubble> ugcResIconBubblePool = new WidgetPool<UgcResIconBubble>(5);
    private static WidgetPool<UgcPlayerIconBubble> ugcPlayerIconBubblePool = new WidgetPool<UgcPlayerIconBubble>(5);
    private static WidgetPool<GamePlayRedBubble> gamePlayRedBubblePool = new WidgetPool<GamePlayRedBubble>(5);

    /// <summary>
    /// Cached prefabs; null means the next request loads the prefab from LocalAssetMgr.
    /// </summary>
    private static GameObject buildingNameCtrlPrefab;
    private static GameObject chapterStarBubblePrefab;
    private static GameObject ugcResIconBubblePrefab;
    private static GameObject ugcPlayerIconBubblePrefab;
    private static GameObject gamePlayRedBubblePrefab;


    public static WorldMapBuildingNameCtrl RequireBuildingNameCtrl()
    {
        WorldMapBuildingNameCtrl mWorldMapBuildingNameCtrl = null;
        if (buildingNameCtrlPrefab == null)
        {
            buildingNameCtrlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("WorldMapBuildNameCtrl");
        }

        // Building names go through Require; the bubble types below use IconRequire instead.
        mWorldMapBuildingNameCtrl = UI3DWidgetManager.Require<WorldMapBuildingNameCtrl>(buildingNameCtrlPool, buildingNameCtrlPrefab);
        if (mWorldMapBuildingNameCtrl == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        return mWorldMapBuildingNameCtrl;
    }

    public static ChapterStarBubble RequireChapterStarBubble()
    {
        ChapterStarBubble mChapterStarBubble = null;
        if (chapterStarBubblePrefab == null)
        {
            chapterStarBubblePrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("ChapterStarBubble");
        }

        mChapterStarBubble = UI3DWidgetManager.IconRequire<ChapterStarBubble>(chapterStarBubblePool, chapterStarBubblePrefab);
        if (mChapterStarBubble == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        return mChapterStarBubble;
    }

    public static UgcResIconBubble RequireUgcResIconBubble()
    {
        UgcResIconBubble mUgcResIconBubble = null;
        if (ugcResIconBubblePrefab == null)
        {
            // The prefab name is read from RefGeneral config under this key rather than fixed in
            // code.
            ugcResIconBubblePrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(RefGeneral.GetStringValue("UgcResIslandBubblePrefab", string.Empty));
        }

        mUgcResIconBubble = UI3DWidgetManager.IconRequire<UgcResIconBubble>(ugcResIconBubblePool, ugcResIconBubblePrefab);
        if (mUgcResIconBubble == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        return mUgcResIconBubble;
    }

    public static UgcPlayerIconBubble RequireUgcPlayerIconBubble()
    {
        UgcPlayerIconBubble mUgcPlayerIconBubble = null;
        if (ugcPlayerIconBubblePrefab == null)
        {
            ugcPlayerIconBubblePrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(RefGeneral.GetStringValue("UgcBaseBuildBubblePrefab", string.Empty));
        }

        mUgcPlayerIconBubble = UI3DWidgetManager.IconRequire<UgcPlayerIconBubble>(ugcPlayerIconBubblePool, ugcPlayerIconBubblePrefab);
        if (mUgcPlayerIconBubble == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        return mUgcPlayerIconBubble;
    }

    public static GamePlayRedBubble RequireGamePlayRedBubble() {
         GamePlayRedBubble mGamePlayRedBubble = null;
         if (gamePlayRedBubblePrefab == null)
             {
                gamePlayRedBubblePrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("GamePlayRedPrefab");
             }

         mGamePlayRedBubble = UI3DWidgetManager.IconRequire<GamePlayRedBubble>(gamePlayRedBubblePool, gamePlayRedBubblePrefab);
        if (mGamePlayRedBubble == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        return mGamePlayRedBubble;
    }

    /// <summary>
    /// Roads are not pooled. Each call loads StoryChapterRoad_&lt;id&gt; (for example, id 3 gives
    /// StoryChapterRoad_3) and instantiates a fresh copy under the root from GetChapterRoldRoot. It
    /// then makes sure a WorldMapChapterRoad component is present.
    /// </summary>
    public static WorldMapChapterRoad RequireChapterRold(int id)
    {
        WorldMapChapterRoad mWorldMapChapterRoad = null;

        string roadName = "StoryChapterRoad_" + id;

        GameObject mprefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(roadName);

        GameObject root = UI3DWidgetManager.GetChapterRoldRoot(mprefab);

        var newRoad = UnityEngine.Object.Instantiate(mprefab);
        if(newRoad == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }
        newRoad.name = roadName;
        newRoad.transform.SetParent(root.transform);
        // SetParent without a second argument keeps the world transform, which changes localScale,
        // so the scale is set back here.
        newRoad.transform.localScale = Vector3.one;//local scale between the roadNode and roadroot  is not same

        mWorldMapChapterRoad = UGUITool.AddMissingComponent<WorldMapChapterRoad>(newRoad);
        return mWorldMapChapterRoad;
    }

    /// <summary>
    /// Instantiates the HUDRoot prefab when no HUDRoot singleton is valid. It then looks up a road
    /// already placed by name under canvas03 and returns null if none is found.
    /// </summary>
    public static Transform GetWorldMapChapterRoadPrefab(int id)
    {
        GameObject hud;
        if (!SingletonMonoBehaviour<HUDRoot>.IsValid()) {
            hud = UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HUDRoot"));
            hud.name = "HUDRoot";
        }
        string roadName = "StoryChapterRoad_" + id;
        var root = SingletonMonoBehaviour<HUDRoot>.Instance.canvas03.gameObject;
        return root.transform.Find(roadName);
    }

    /// <summary>
    /// Each overload returns a widget to the pool for its own type.
    /// </summary>
    public static void Reycle(WorldMapBuildingNameCtrl _ctrl)
    {
        buildingNameCtrlPool.Recycle(_ctrl);
    }

    public static void Reycle(ChapterStarBubble _ctrl)
    {
        chapterStarBubblePool.Recycle(_ctrl);
    }

    public static void Reycle(UgcResIconBubble _ctrl)
    {
        ugcResIconBubblePool.Recycle(_ctrl);
    }

    public static void Reycle(UgcPlayerIconBubble _ctrl)
    {
        ugcPlayerIconBubblePool.Recycle(_ctrl);
    }

    #endregion

    /// <summary>
    /// Clears four pools and their cached prefabs; the gameplay red bubble pool and its prefab are
    /// left as they are.
    /// </summary>
    public static void ClearAll()
    {
        buildingNameCtrlPool.Clear();
        chapterStarBubblePool.Clear();
        ugcResIconBubblePool.Clear();
        ugcPlayerIconBubblePool.Clear();

        // 创建出来的是同一个资源
        buildingNameCtrlPrefab = null;
        chapterStarBubblePrefab = null;
        ugcResIconBubblePrefab = null;
        ugcPlayerIconBubblePrefab = null;

    }
}
