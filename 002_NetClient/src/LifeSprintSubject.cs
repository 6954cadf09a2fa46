/*
 * On execute, opens BuildingViewWin over a BuildingViewBiz of ViewType.None. Its callback casts
 * the stage to MainStage and looks at this building.
 */
using UnityEngine;

/// <summary>
/// 生命炼金室
/// </summary>
public class LifeSprintSubject : IBuildingHandle,ILifeSpring
{
	#region implement absbuilding
	public void Execute (BuildingBase _building)
	{
		BuildingViewBiz _viewBiz = new BuildingViewBiz(_building,BuildingViewBiz.ViewType.None);
		Singleton<UIWindowController>.Instance.OpenWindow("BuildingViewWin",_viewBiz,(win)=>
		                                                  {
			MainStage _stage = (MainStage)Singleton<StageMgr>.Instance.Stage;
			_stage.MainCityPresent.LookAtBuilding((BuildingType)_building.buildingData.buildingId,null);
		});
	}
	#endregion
}
