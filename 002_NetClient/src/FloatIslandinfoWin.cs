/*
 * Fills a floating island building's info window. OnInitGUI caches the text, image and group
 * controls by their paths in the window's hierarchy. AddSubscribe then takes the window's biz
 * object and runs InitWindowInfo, which relies on those cached controls. InitWindowInfo shows the
 * cost and count limits, the description and the hero station slots. For productive buildings it
 * also shows the capacity and production speed. Capacity stays live: every level change replaces
 * the subscription to the capacity stream, so the amount is always shown against the maximum for
 * the current rank.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class FloatIslandInfoWin : UIBaseWindow
{
	private Text txtCardCostLimit;
	private Text txtTrapCostLimit;
	private Text txtMonsterCardCountLimit;
	private Text txtTrapCountLimit;
	private Text txtDescription;
	private GameObject goFunctionInfo;
	private BuildingStationInfoCtrl stationInfoCtrl;
	private GameObject goCapacity;
	private Image imgCapacity;
	private Text txtCapacity;
	private GameObject goProduceSpeed;
	private Image imgProduceSpeed;
	private Text txtSpeedBase;
	private Text txtSpeedExtra;
	private FloatIslandInfoBiz biz;
	/// <summary>
	/// Kept apart from the shared subscribe collection so that OnBuildingLevelChange can dispose it
	/// and replace it on its own.
	/// </summary>
	private IDisposable produceSubscribe;
	
	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();
		var goInfo = transform.Find ("Go_info/Go_InfoList").gameObject;
		txtCardCostLimit = UGUITool.GetChildControl<Text> (goInfo, "Go_Info0/Txt_Num");
		txtTrapCostLimit = UGUITool.GetChildControl<Text> (goInfo, "Go_Info2/Txt_Num");
		txtMonsterCardCountLimit = UGUITool.GetChildControl<Text> (goInfo, "Go_Info4/Txt_Num");
		txtTrapCountLimit = UGUITool.GetChildControl<Text> (goInfo, "Go_Info5/Txt_Num");
		txtDescription = UGUITool.GetChildControl<Text> (gameObject, "Go_info/Go_Interduce/Text_Info");
		
		goFunctionInfo = transform.Find ("Go_info/Go_FunctionInfo").gameObject;
		stationInfoCtrl = UGUITool.GetChildControl<BuildingStationInfoCtrl> (goFunctionInfo, "BuildingStationInfoCtrl");
		
		goCapacity = transform.Find ("Go_info/Go_Capacity").gameObject;
		imgCapacity = UGUITool.GetChildControl<Image> (gameObject, "Go_info/Go_Capacity/Img_res");
		txtCapacity = UGUITool.GetChildControl<Text> (gameObject, "Go_info/Go_Capacity/Text_Capacity");
		
		goProduceSpeed = transform.Find ("Go_info/Go_Speed").gameObject;
		imgProduceSpeed = UGUITool.GetChildControl<Image> (gameObject, "Go_info/Go_Speed/Img_res");
		txtSpeedBase = UGUITool.GetChildControl<Text> (gameObject, "Go_info/Go_Speed/Text_BaseSpeed");
		txtSpeedExtra = UGUITool.GetChildControl<Text> (gameObject, "Go_info/Go_Speed/Text_PlusSpeed");
	}
	
	protected override void OnPreOpen ()
	{
		base.OnPreOpen ();
	}
	
	protected override void OnAfterOpen ()
	{
		base.OnAfterOpen ();
	}
	
	protected override void OnPreClose ()
	{
		base.OnPreClose ();
	}
	
	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();
		// The cast throws if windowBiz is of another type, so this window needs a
		// FloatIslandInfoBiz.
		biz = (FloatIslandInfoBiz)windowBiz;
		InitWindowInfo ();
	}
	
	private void InitWindowInfo ()
	{
		txtCardCostLimit.text = biz.FloatIslandRankInfo.cardCostLimit.ToString ();
		txtTrapCostLimit.text = biz.FloatIslandRankInfo.trapCostLimit.ToString ();
		txtMonsterCardCountLimit.text = biz.CardUnLockCount.ToString ();
		txtTrapCountLimit.text = biz.TrapUnLockCount.ToString ();
		txtDescription.text = GameMessage.GetLang (biz.BuildingRankInfo.Tips);
		
		InitStationState ();
		
		RefBuildingInfo data = RefBuildingInfo.GetRefData (biz.BData.BuildingId);
		if (data.BuildingAttrib == BuildingAttrib.Productive) {
			goCapacity.SetActive (true);
			goProduceSpeed.SetActive (true);
			// Each level change rebinds the capacity text through OnBuildingLevelChange.
			subscribe.Add (biz.BData.Level.Subscribe ((x) => {
				OnBuildingLevelChange (x);
			}));
			
			RefIcon.SetSprite (imgCapacity, data.CapacityIcon);
			RefIcon.SetSprite (imgProduceSpeed, data.ProductSpeedIcon);
			txtSpeedBase.text = biz.ProduceRankInfo.ResourcePerHour.ToString ();
			
			// Values above 1 are truncated to a whole number. For example, a sum of 10 with a
			// modifier of 0.15 gives 1.5, shown as "+1". Values of 1 or less keep two decimals: a
			// sum of 4 with a modifier of 0.2 gives "+0.80", and exactly 1 gives "+1.00".
			float speedExtra = biz.BData.PrimeAttributeSum * biz.ProduceRankInfo.Modifier;
			if (speedExtra > 1f) {
				txtSpeedExtra.text = StringUtil.StringBuild ("+", (int)speedExtra);
			} else {
				txtSpeedExtra.text = StringUtil.StringBuild ("+", speedExtra.ToString ("f2"));
			}
		} else {
			goCapacity.SetActive (false);
			goProduceSpeed.SetActive (false);
		}
	}
	
	private void InitStationState ()
	{
		// There are always three slots. Slots below the rank's HousingSpace show Empty when the
		// hero id is 0 and Occupied otherwise, and the rest show Lock. For example, with
		// HousingSpace 2, Hero01=5 and Hero02=0, the slots read Occupied, Empty, Lock.
		BuildingStationInfoCtrl.State[] stationState = new BuildingStationInfoCtrl.State[3];
		var bankRankForInfoKey = CatMathUtil.GetBuildingRankKey (biz.BData.BuildingId, biz.BData.Level.Value);
		var bankDataForInfo = RefNormalBuildingRank.GetRefData (bankRankForInfoKey);
		int housingSpace = bankDataForInfo.HousingSpace;
		for (int i = 0; i < stationState.Length; i++) {
			if (i < housingSpace) {
				switch (i) {
				case 0:
					stationState [i] = biz.BData.Hero01 == 0 ? BuildingStationInfoCtrl.State.Empty : BuildingStationInfoCtrl.State.Occupied;
					break;
				case 1:
					stationState [i] = biz.BData.Hero02 == 0 ? BuildingStationInfoCtrl.State.Empty : BuildingStationInfoCtrl.State.Occupied;
					break;
				case 2:
					stationState [i] = biz.BData.Hero03 == 0 ? BuildingStationInfoCtrl.State.Empty : BuildingStationInfoCtrl.State.Occupied;
					break;
				}
			} else {
				stationState [i] = BuildingStationInfoCtrl.State.Lock;
			}
		}
		stationInfoCtrl.SetState (stationState);
	}
	
	private void OnProductionChange (float _production)
	{
		// The rank is looked up again on every update, so the maximum matches the current level.
		var rankKey = CatMathUtil.GetBuildingRankKey (biz.BData.BuildingId, biz.BData.Level.Value);
		var currentRank = RefProductBuildingRank.GetRefData (rankKey);
		// The production amount is truncated. For example, 123.7 with a ResourceMax of 500 shows
		// "123/500".
		txtCapacity.text = StringUtil.StringBuild ((int)_production, "/", currentRank.ResourceMax);
	}
	
	private void OnBuildingLevelChange (int _level)
	{
		// Disposing the earlier subscription first leaves only one capacity callback active after
		// any number of level changes.
		if (produceSubscribe != null) {
			produceSubscribe.Dispose ();
		}
		produceSubscribe = biz.PData.ACapacity.Subscribe ((x) => {
			OnProductionChange (x);
		});
	}
}
