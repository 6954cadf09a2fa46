/*
 * Fills a build-position tooltip from the building placed there: the barrack or trap name and
 * description come from the reference tables, keyed by the building's class and level. For a
 * barrack it also shows the stationed hero's head icon when a hero id is set. OnInitGUI must run
 * first to bind the texts and the hero widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampPosInfoTooltip : MonoBehaviour
{
	private Text mTxtName;
	private Text mTxtDesc;
	private GameObject mGoStationHero;
	private Image mImgHeroIcon;

	public void OnInitGUI ()
	{
		mTxtName = UGUITool.GetChildControl<Text>(gameObject,"Txt_Name");
		mTxtDesc = UGUITool.GetChildControl<Text>(gameObject,"Txt_Desc");

		mGoStationHero = transform.Find("Txt_StationHero").gameObject;
		mImgHeroIcon = UGUITool.GetChildControl<Image>(mGoStationHero,"Img_HeroIcon");
	}

	public void InitCtrl(UGCBuildingPositionInfo posInfo)
	{
		string buildingName = string.Empty;
		string buildingDesc = string.Empty;

		// The hero widget is hidden first, so a trap or a barrack with no hero never shows an icon
		// left over from an earlier call.
		mGoStationHero.SetActive(false);

		if(posInfo.mBuildType == BuildType.barrack)
		{
			RefBarrackForUGC barrackInfoInUGC = RefBarrackForUGC.GetRefBarrackForUGCByType(posInfo.mUGCBuildingData.Value.mBuildingClass,posInfo.mUGCBuildingData.Value.mLevel.Value);
			buildingName = barrackInfoInUGC.barrackName;
			buildingDesc = barrackInfoInUGC.barrackDesc;

			int stationHeroId = (posInfo as UGCBarrackItem).mStationHeroId.Value;
			// A hero id of zero means no hero is stationed, and the widget stays hidden.
			if(stationHeroId != 0)
			{
				mGoStationHero.SetActive(true);
				RefActor refActor = RefActor.GetRefData(stationHeroId);
				RefIcon.SetSprite(mImgHeroIcon,refActor.HeadIcon);
			}

		}
		else if(posInfo.mBuildType == BuildType.trap)
		{
			RefTrapForUGC trapInfoInUGC = RefTrapForUGC.GetRefTrapForUGCByType(posInfo.mUGCBuildingData.Value.mBuildingClass,posInfo.mUGCBuildingData.Value.mLevel.Value);
			buildingName = trapInfoInUGC.trapName;
			buildingDesc = trapInfoInUGC.trapDesc;
		}

		mTxtName.text = buildingName;
		mTxtDesc.text = buildingDesc;
	}
}
