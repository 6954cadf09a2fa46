/*
 * Pools fog name labels. The prefab is loaded once and cached, instances come from a static pool
 * through UI3DWidgetManager.Require and go back through Reycle, and ClearAll drops both.
 */
using UnityEngine;

public class WorldMapFogNameCtrllMgr
{
	#region component pool

	private static WidgetPool<WorldMapFogNameCtrl> buildingNameCtrlPool = new WidgetPool<WorldMapFogNameCtrl>(5);
	private static GameObject buildingNameCtrlPrefab;

	public static WorldMapFogNameCtrl RequireBuildingNameCtrl()
	{
		WorldMapFogNameCtrl mWorldMapFogNameCtrl = null;
        if (buildingNameCtrlPrefab == null)
		{
			buildingNameCtrlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab ("WorldMapFogNameCtrl");
		}

		mWorldMapFogNameCtrl =UI3DWidgetManager.Require<WorldMapFogNameCtrl>(buildingNameCtrlPool, buildingNameCtrlPrefab);
		if(mWorldMapFogNameCtrl==null)
		{
			CatDebugger.LogWarning("The Component doesn't exist!");
			return null;
		}
			
		return mWorldMapFogNameCtrl;
	}
    public static void Reycle(WorldMapFogNameCtrl _ctrl)
	{
		buildingNameCtrlPool.Recycle(_ctrl);
	}

	#endregion

	public static void ClearAll()
	{
		// After this, the next request loads the prefab again.
		buildingNameCtrlPrefab = null;
		buildingNameCtrlPool.Clear();
	}
}
