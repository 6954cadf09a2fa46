/*
 * Extends the building upgrade window with point-level limits, a produce icon and description, and
 * a four-slot station preview. UpdateUpGradeInfo is overridden to also redraw these parts from the
 * GeneralBuildingUpgradeBiz set in AddSubscribe. PointLevel is a small helper that writes the
 * current and next level text and shows a tooltip through its press trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GeneralBuildingUpgradeWin : BuildingUpGradeWin {
	private BuildingStationInfoCtrl stationInfoCtrl;
	private PointLevel pointLevel;

	private Image imgProduce;
	private Text txtProduceDes;

	private GeneralBuildingUpgradeBiz biz;

	protected override void OnInitGUI()
	{
		base.OnInitGUI ();
		stationInfoCtrl = UGUITool.GetChildControl<BuildingStationInfoCtrl> (gameObject, "Go_info/Go_FunctionInfo/BuildingStationInfoCtrl");

		imgProduce = UGUITool.GetChildControl<Image> (gameObject, "Go_info/Go_Resouce/Img_Resouce");
		txtProduceDes = UGUITool.GetChildControl<Text> (gameObject, "Go_info/Go_Resouce/Text_Des");

		pointLevel = new PointLevel ();
		pointLevel.BindController (transform.Find ("Go_info/Go_Point").gameObject);
	}

	protected override void OnPreOpen()
	{
		base.OnPreOpen ();
		pointLevel.DoOnPreOpen ();
	}

	protected override void AddSubscribe()
	{
		// biz is set before base.AddSubscribe, so it is ready if anything the base starts reaches
		// these overrides.
		biz = windowBiz as GeneralBuildingUpgradeBiz;
		base.AddSubscribe ();
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen ();
	}

	protected override void OnPreClose()
	{
		base.OnPreClose ();
	}

	protected override void OnAfterClose()
	{
		base.OnAfterClose ();
	}

	protected override void UpdateUpGradeInfo()
	{
		base.UpdateUpGradeInfo ();
		RefreshRewardDescription ();
		RefreshStationSlot ();
	}

	void RefreshRewardDescription() {
		int currentPointLv = biz.buildingData.point;
		int currentLv = biz.rankInfo.PointLevelLimit;
		int nextLv = biz.nextRankInfo.PointLevelLimit;
		// Shows the PointLevelLimit of the current rank and of the next rank.
		pointLevel.DrawPointLevel (currentLv, nextLv);

		// IconVisable decides whether the produce icon and its earnings tip appear, and the two
		// are always shown or hidden together.
		if (biz.buildingInfo.IconVisable) {
			imgProduce.gameObject.SetActive (true);
			txtProduceDes.gameObject.SetActive (true);
			RefIcon.SetSprite (imgProduce, biz.buildingInfo.CapacityIcon);
			txtProduceDes.text = GameMessage.GetLang(biz.buildingInfo.StationEarningsTip);
		} else {
			imgProduce.gameObject.SetActive (false);
			txtProduceDes.gameObject.SetActive (false);
		}
	}

	void RefreshStationSlot() {
		BuildingStationInfoCtrl.State[] infoState = new BuildingStationInfoCtrl.State[4];
		int oldHousingSpace = biz.rankInfo.HousingSpace;
		int newHousingSpace = biz.nextRankInfo.HousingSpace;
		// Each of the four slots is open below the current HousingSpace, unlocks on upgrade below
		// the next level's HousingSpace, and is locked otherwise. For example, values 1 and 3 give
		// UnStation, NextLevelUnLock, NextLevelUnLock, Lock.
		for (int i = 0; i < infoState.Length; i++) {
			if (i < oldHousingSpace) {
				infoState [i] = BuildingStationInfoCtrl.State.UnStation;
			} else if (i < newHousingSpace) {
				infoState [i] = BuildingStationInfoCtrl.State.NextLevelUnLock;
			} else {
				infoState [i] = BuildingStationInfoCtrl.State.Lock;
			}
		}
		stationInfoCtrl.SetState (infoState);
	}

	public class PointLevel {
		private GameObject parent;

		private Text txtCurrentLevel;
		private Text txtNextLevel;

		private ImageAction imageAction;
		private GameObject goToolTip;

		public void BindController(GameObject _parent) {
			parent = _parent;
			txtCurrentLevel = parent.GetChildControl<Text> ("Text_LimitNow");
			txtNextLevel = parent.GetChildControl<Text> ("Text_LimitNext");
			imageAction = parent.GetChildControl<ImageAction> ("Go_TooltipTrigger");
			goToolTip = parent.transform.Find ("Go_Tooltip").gameObject;

			// ShowToolTip and HideToolTip are passed to the trigger as its press callbacks.
			imageAction.SetPressEvent (0f, ShowToolTip, HideToolTip);
		}

		public void DoOnPreOpen()
		{
			// Hides the tooltip on each opening, so it never starts visible from an earlier press.
			goToolTip.SetActive (false);
		}

		public void DrawPointLevel(int _currentLevel, int _nextLevel) {
			txtCurrentLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _currentLevel);
			txtNextLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _nextLevel);
		}

		void ShowToolTip() {
			goToolTip.SetActive (true);
		}

		void HideToolTip() {
			goToolTip.SetActive (false);
		}
	}
}
