/*
 * When the player acts on this building, opens BuildingViewWin with a BuildingViewBiz of
 * ViewType.None, then asks the main city presenter to look at the building. The open callback
 * casts the current stage to MainStage.
 */
using UnityEngine;

/// <summary>
/// 政府大楼
/// </summary>
public class AdministrationHallSubject : IBuildingHandle,IAdministrationHall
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
