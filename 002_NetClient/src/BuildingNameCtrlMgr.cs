/*
 * Pools name labels for buildings, loading their prefab on first request and keeping it in a
 * static field.
 */
using UnityEngine;

public class BuildingNameCtrlMgr {

    private static GameObject buildingNameCtrlPrefab;
    private static WidgetPool<BuildingNameCtrl> buildingNameCtrlPool = new WidgetPool<BuildingNameCtrl>(5);

    public static BuildingNameCtrl RequireBuildingNameCtrl() {
        BuildingNameCtrl ctrl = null;
        if (buildingNameCtrlPrefab == null) {
            // Loaded once; later requests reuse the cached prefab until ClearAll.
            buildingNameCtrlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BuildingNameCtrl");
        }

        ctrl = UI3DWidgetManager.Require<BuildingNameCtrl>(buildingNameCtrlPool, buildingNameCtrlPrefab);


        if (ctrl == null) {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        return ctrl;
    }

    public static void Reycle(BuildingNameCtrl _ctrl) {
        buildingNameCtrlPool.Recycle(_ctrl);
    }

    public static void ClearAll() {
        buildingNameCtrlPool.Clear();
        // Clearing the prefab along with the pool makes the next request load it again.
        buildingNameCtrlPrefab = null;
    }
}
