/*
 * Hands out pooled ChapterBuildingNameCtrl labels. The prefab is loaded on the first request and
 * kept for later ones, and instances come from a pool created with a capacity of 5 through
 * UI3DWidgetManager.Require. Callers give labels back with Reycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterBuildingNameCtrlMgr
{
	private static GameObject buildingNameCtrlPrefab;
	private static WidgetPool<ChapterBuildingNameCtrl> buildingNameCtrlPool = new WidgetPool<ChapterBuildingNameCtrl>(5);
	
	/// <summary>
	/// 请求一个城池名字控制器实例
	/// </summary>
	public static ChapterBuildingNameCtrl RequireBuildingNameCtrl()
	{
		ChapterBuildingNameCtrl component = null;
		
		if(buildingNameCtrlPrefab == null)
		{
			buildingNameCtrlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("ChallengeNameCtrl",false,true);
		}
		
		component = UI3DWidgetManager.Require<ChapterBuildingNameCtrl>(buildingNameCtrlPool,buildingNameCtrlPrefab);
		// A null result is logged as a warning and returned to the caller as null.
		if(component == null)
		{
			CatDebugger.LogWarning("The Component doesn't exist!");
			return null;
		}
		return component;
	}
	
	
	/// <summary>
	/// 用完城池名字控制器实例之后记得回收。
	/// </summary>
	public static void Reycle(ChapterBuildingNameCtrl _ctrl)
	{
		buildingNameCtrlPool.Recycle(_ctrl);
	}
}
