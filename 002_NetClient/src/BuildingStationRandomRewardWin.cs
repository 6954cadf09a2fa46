/*
 * Lists a building's random rewards in a scroll view and shows its point total against the
 * requirement for its current level, reading from the BuildingStationRandomRewardBiz given to the
 * window. AddSubscribe casts windowBiz and builds the list. Reward cells are pooled in
 * rewardCtrlList: the pool grows from a prefab when more cells are needed, and spare cells are
 * hidden. The close button and Escape both close the window through UIWindowController.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class BuildingStationRandomRewardWin : UIBaseWindow,IEscapeClickHandler
{

	private GameObject goRewardContainer;
	private ScrollRect scrollRect;
	private Text txtPoint;
	private GameObject goToolTip;
	private ImageAction imageActionToolTip;
	private Button btnClose;

	private BuildingStationRandomRewardBiz biz;
	/// <summary>
	/// Pool of reward cells kept across opens. It only grows, and cells past the current reward
	/// count are hidden, not destroyed.
	/// </summary>
	private List<BuildingStationRandomRewardCtrl> rewardCtrlList = new List<BuildingStationRandomRewardCtrl> ();

	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();

		goRewardContainer = transform.Find ("Go_RandomRewardInfo/Panel_RandomReward/Go_Container").gameObject;
		scrollRect = UGUITool.GetChildControl<ScrollRect> (gameObject, "Go_RandomRewardInfo/Panel_RandomReward");
		txtPoint = UGUITool.GetChildControl<Text> (gameObject, "Go_RandomRewardInfo/Go_Point/Go_Num/Txt_Now");
		goToolTip = transform.Find ("Go_RandomRewardInfo/Go_Point/Go_Tooltip").gameObject;
		imageActionToolTip = UGUITool.GetChildControl<ImageAction> (gameObject, "Go_RandomRewardInfo/Go_Point/Go_TooltipTrigger");
		btnClose = UGUITool.GetChildControl<Button> (gameObject, "Go_RandomRewardInfo/Btn_Close");
	}

	protected override void OnPreOpen ()
	{
		base.OnPreOpen ();
		HidePointToolTip ();
	}

	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();

		// windowBiz must be a BuildingStationRandomRewardBiz, or biz is null and InitWindowInfo
		// throws.
		biz = windowBiz as BuildingStationRandomRewardBiz;
		InitWindowInfo ();
	}

	protected override void OnAfterOpen ()
	{
		btnClose.onClick.AddListener (BtnClose_OnClick);
		imageActionToolTip.SetPressEvent (0, ShowPointToolTip, HidePointToolTip);
		base.OnAfterOpen ();
	}

	protected override void OnPreClose ()
	{
		btnClose.onClick.RemoveAllListeners ();
		// Removing these on close keeps a reopen from registering the handlers a second time.
		imageActionToolTip.RemovePressEvent ();
		base.OnPreClose ();
	}

	protected override void OnAfterClose ()
	{
		base.OnAfterClose ();
	}

	private void BtnClose_OnClick ()
	{
		Singleton<UIWindowController>.Instance.CloseWindow (GetType ().Name, true);
	}

	//随机奖励信息
	private void InitWindowInfo ()
	{
		DrawReward ();
		RefBuildingAttribute refAttribute = RefBuildingAttribute.GetRefdata (biz.buildingData.buildingId, biz.buildingData.pointLevel);
		// Shows the raw point value against the current level's full requirement, with no
		// previous-level offset subtracted.
		txtPoint.text = StringUtil.StringBuild (biz.point, "/", refAttribute.pointNeed);
	}

	//绘制建筑的随机奖励
	private void DrawReward ()
	{
		// (0,1) moves the scroll view back to its top-left, so a reopened list starts at the first
		// reward.
		scrollRect.normalizedPosition = new Vector2 (0, 1);

		List<BuildingStationBiz.RandomRewardStruct> buildingRewardData = biz.GetRewardList ();
		LoadCtrl (buildingRewardData.Count);

		// Cells match rewards by index, and the loop runs over the pool. If the pool stayed
		// smaller than the reward list, the rewards past its end are not drawn.
		for (int i = 0; i < rewardCtrlList.Count; i++) {
			if (i < buildingRewardData.Count) {
				rewardCtrlList [i].gameObject.SetActive (true);
				rewardCtrlList [i].Init (buildingRewardData [i].itemId, buildingRewardData [i].itemCount, buildingRewardData [i].unLocked, buildingRewardData [i].unLockLevel);
			} else {
				rewardCtrlList [i].gameObject.SetActive (false);
			}
		}
	}

	//检查并创建新奖励格子
	private void LoadCtrl (int _count)
	{
		int currentCount = rewardCtrlList.Count;
		// Example: 5 rewards and 3 pooled cells instantiate 2 more, and a count no larger than the
		// pool loads nothing. An instance without a BuildingStationRandomRewardCtrl is neither
		// parented nor added.
		int needLoad = _count - currentCount;

		if (needLoad > 0) {
			GameObject goSourceCtrl = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab ("Go_BuildingStationRandomReward", false, true);
			GameObject goSingleCtrl = null;
			BuildingStationRandomRewardCtrl stationSingleReward = null;
			for (int i = 0; i < needLoad; i++) {
				goSingleCtrl = Instantiate (goSourceCtrl);
				stationSingleReward = goSingleCtrl.GetComponent<BuildingStationRandomRewardCtrl> ();
				if (stationSingleReward != null) {
					stationSingleReward.transform.SetParentEx (goRewardContainer.transform, Vector3.zero, Quaternion.identity, Vector3.one);
					rewardCtrlList.Add (stationSingleReward);
				}
			}
		}
	}

	private void ShowPointToolTip ()
	{
		goToolTip.SetActive (true);
	}

	private void HidePointToolTip ()
	{
		goToolTip.SetActive (false);
	}

	public bool OnEscapeClick ()
	{
		// Returns true only when the window is fully open, after closing it. Otherwise it does
		// nothing and returns false.
		if (windowState == WindowState.Opened) {
			BtnClose_OnClick ();
			return true;
		}
		return false;
	}

}
