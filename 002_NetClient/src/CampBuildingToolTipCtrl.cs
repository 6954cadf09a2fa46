/*
 * Fills a tooltip with a building's name and description, looked up in the barrack or trap
 * reference table by the building's class and current level. OnInitGUI must run before InitCtrl
 * because it binds the two text fields that InitCtrl writes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class CampBuildingToolTipCtrl : MonoBehaviour
{
	private Text mTxtName;
	private Text mTxtDesc;

	public void OnInitGUI ()
	{
		mTxtName = UGUITool.GetChildControl<Text>(gameObject,"Txt_Name");
		mTxtDesc = UGUITool.GetChildControl<Text>(gameObject,"Txt_Desc");
	}
	
	public void InitCtrl(UGCBuildingData buildingData)
	{
		string buildingName = string.Empty;
		string buildingDesc = string.Empty;
		// Build types other than barrack and trap set both texts to empty.
		if(buildingData.mBuildType == BuildType.barrack)
		{
			RefBarrackForUGC barrackInfoInUGC = RefBarrackForUGC.GetRefBarrackForUGCByType(buildingData.mBuildingClass,buildingData.mLevel.Value);
			buildingName = barrackInfoInUGC.barrackName;
			buildingDesc = barrackInfoInUGC.barrackDesc;
		}
		else if(buildingData.mBuildType == BuildType.trap)
		{
			RefTrapForUGC trapInfoInUGC = RefTrapForUGC.GetRefTrapForUGCByType(buildingData.mBuildingClass,buildingData.mLevel.Value);
			buildingName = trapInfoInUGC.trapName;
			buildingDesc = trapInfoInUGC.trapDesc;
		}

		mTxtName.text = buildingName;
		mTxtDesc.text = buildingDesc;
	}
}
