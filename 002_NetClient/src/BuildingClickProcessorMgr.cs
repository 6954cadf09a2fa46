/*
 * Hands out and takes back pooled click processors, built from a prefab that is loaded on first
 * use and kept in a static field.
 */
using UnityEngine;

public class BuildingClickProcessorMgr {

    private static WidgetPool<BuildingClickProcessor> pool = new WidgetPool<BuildingClickProcessor>(5);
    private static GameObject prefab = null;

    public static BuildingClickProcessor RequireBuildingClickProcessor() {
        BuildingClickProcessor ctrl = null;
        if (prefab == null) {
            // Loaded only once; later calls reuse the cached prefab until ClearAll.
            prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BuildingClickProcessor");
        }

        ctrl = UI3DWidgetManager.Require<BuildingClickProcessor>(pool, prefab);

        if (ctrl == null) {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        return ctrl;
    }

    public static void Reycle(BuildingClickProcessor _ctrl) {
        pool.Recycle(_ctrl);
    }

    public static void ClearAll() {
        pool.Clear();
        // Clearing the prefab along with the pool makes the next request load it again.
        prefab = null;
    }
}
