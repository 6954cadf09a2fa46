/*
 * Shows a building's point level, its reward attributes and four hero station slots, with every
 * value read from the BuildingInfoBiz handed to the window. The nested PointSlider and the two
 * PropertyPanel classes each bind to a child object once in OnInitGUI, and after that they only
 * redraw from values passed in. AddSubscribe casts windowBiz and calls InitInfo, which fills the
 * station states, the progress bar and the reward summary. Button and press listeners are added in
 * OnAfterOpen and removed in OnPreClose, and the reward detail popup is hidden both on open and on
 * close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class BuildingInfoWin : UIBaseWindow
{

	private Text txtBuildingInfo;
	private BuildingStationInfoCtrl stationInfoCtrl;

	private PointSlider pointSlider;
	private PropertyPanel01 propertyRewardInfo;
	private Button btnHelp;

	private GameObject goPropertyRewardDetail;
	private Text txtNextRewardTitle;
	private PropertyPanel02 propertyRewardDetail;
	private Button btnRewardOk;
	private Button btnMask;

	private BuildingInfoBiz biz;

	/// <summary>
	/// Wraps the progress bar for the current point level plus a tooltip that shows while pressed.
	/// BindController must run before any other member, because every method uses the controls it
	/// looks up.
	/// </summary>
	public class PointSlider
	{
		private GameObject parent;
		private Text txtPointLevel;
		private Slider sldPoint;
		private Image imgPoint;

		private Text txtCurrentPoint;
		private GameObject goToolTip;
		private ImageAction imgActionPointToolTip;

		public void BindController (GameObject _parent)
		{
			parent = _parent;
			txtPointLevel = parent.GetChildControl<Text> ("Go_Level/Txt_level");
			sldPoint = parent.GetChildControl<Slider> ("Sld_Point");
			imgPoint = parent.GetChildControl<Image> ("Img_Point");
			txtCurrentPoint = parent.GetChildControl<Text> ("Go_Num/Txt_Now");
			goToolTip = parent.transform.Find ("Go_Tooltip").gameObject;
			imgActionPointToolTip = parent.GetChildControl<ImageAction> ("Go_TooltipTrigger");
		}

		/// <summary>
		/// _currentPoint and _maxPoint are progress within the level, not totals. A _maxPoint of 0
		/// does not throw, because the float division gives infinity or NaN.
		/// </summary>
		public  void DrawPoint (string _iconKey, int _pointLevel, int _currentPoint, int _maxPoint)
		{
			txtPointLevel.text = StringUtil.StringBuild (GameMessage.GetLang ("LvKey"), _pointLevel);
			sldPoint.value = _currentPoint / (float)_maxPoint;
			RefIcon.SetSprite (imgPoint, _iconKey);
			txtCurrentPoint.text = StringUtil.StringBuild (_currentPoint, "/", _maxPoint);
		}

		public void Reset ()
		{
			HidePointToolTip ();
		}

		public void RegEvent ()
		{
			// The tooltip shows while the trigger is pressed and hides on release, and Reset
			// reuses the same hide handler.
			imgActionPointToolTip.SetPressEvent (0, ShowPointToolTip, HidePointToolTip);
		}

		public void UnRegEvent ()
		{
			imgActionPointToolTip.RemovePressEvent ();
		}

		private void ShowPointToolTip ()
		{
			goToolTip.SetActive (true);
		}

		private void HidePointToolTip ()
		{
			goToolTip.SetActive (false);
		}
	}

	/// <summary>
	/// Compact reward summary holding one flat value and one percentage value.
	/// </summary>
	public class PropertyPanel01
	{
		private GameObject parent;
		private Text txtTitle01;
		private Text txtTitle02;

		private Text txtNum01;
		private Text txtNum02;

		public void BindController (GameObject _parent)
		{
			parent = _parent;
			txtTitle01 = parent.GetChildControl<Text> ("Go_Bonus_1/Text_Name");
			txtNum01 = parent.GetChildControl<Text> ("Go_Bonus_1/Text_Num");
			txtTitle02 = parent.GetChildControl<Text> ("Go_Bonus_2/Text_Name");
			txtNum02 = parent.GetChildControl<Text> ("Go_Bonus_2/Text_Num");

		}

		public void SetActive (bool _active)
		{
			parent.SetActive (_active);
		}

		public void DrawPropertyReward (string _title01, string _title02, int _num01, int _num02)
		{
			txtTitle01.text = _title01;
			txtTitle02.text = _title02;
			txtNum01.text = _num01.ToString ();
			// The second number is multiplied by 0.0001 and then by 100, which is the same as
			// dividing it by 100, and it is printed with two decimals: 1250 becomes "12.50%".
			txtNum02.text = StringUtil.StringBuild ((_num02 * 0.0001f * 100).ToString ("f2"), "%");
		}

	}

	/// <summary>
	/// Detail version of the reward panel, showing the current values and, when given, the
	/// next-level values beside them.
	/// </summary>
	public class PropertyPanel02
	{
		private GameObject parent;
		private Text txtTitle01;
		private Text txtTitle02;
		private Text txtNumNow01;
		private Text txtNumNow02;

		private GameObject goNext;
		private Text txtNumNext01;
		private Text txtNumNext02;

		public void BindController (GameObject _parent)
		{
			parent = _parent;
			txtTitle01 = parent.GetChildControl<Text> ("Go_Now/Go_Bonus_1/Text_Name");
			txtTitle02 = parent.GetChildControl<Text> ("Go_Now/Go_Bonus_2/Text_Name");
			txtNumNow01 = parent.GetChildControl<Text> ("Go_Now/Go_Bonus_1/Text_Num");
			txtNumNow02 = parent.GetChildControl<Text> ("Go_Now/Go_Bonus_2/Text_Num");

			goNext = parent.transform.Find ("Go_Next").gameObject;
			txtNumNext01 = parent.GetChildControl<Text> ("Go_Next/Go_Bonus_1/Text_Num");
			txtNumNext02 = parent.GetChildControl<Text> ("Go_Next/Go_Bonus_2/Text_Num");
		}

		public void SetActive (bool _active)
		{
			parent.SetActive (_active);
		}

		public void DrawPropertyReward (string _title01, string _title02, 
		                                int _numNow01, int _numNow02,
		                                int _numNext01 = 0, int _numNext02 = 0)
		{
			txtTitle01.text = _title01;
			txtTitle02.text = _title02;
			txtNumNow01.text = _numNow01.ToString ();
			txtNumNow02.text = StringUtil.StringBuild ((_numNow02 * 0.0001f * 100).ToString ("f2"), "%");
			// Both next values at 0, which are also the defaults, hide the whole Go_Next group,
			// and its texts keep whatever they last held.
			if (_numNext01 == 0 && _numNext02 == 0) {
				goNext.SetActive (false);
				return;
			}
			goNext.SetActive (true);
			txtNumNext01.text = _numNext01.ToString ();
			txtNumNext02.text = StringUtil.StringBuild ((_numNext02 * 0.0001f * 100).ToString ("f2"), "%");
		}

	}

		
	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();

		txtBuildingInfo = UGUITool.GetChildControl<Text> (gameObject, "Go_info/Go_Info/Text_Info");
		stationInfoCtrl = UGUITool.GetChildControl<BuildingStationInfoCtrl> (gameObject, "Go_info/Go_FunctionInfo/BuildingStationInfoCtrl");

		pointSlider = new PointSlider ();
		pointSlider.BindController (transform.Find ("Go_info/Go_Point").gameObject);
		propertyRewardInfo = new PropertyPanel01 ();
		propertyRewardInfo.BindController (transform.Find ("Go_info/Go_Bonus").gameObject);
		btnHelp = UGUITool.GetChildControl<Button> (gameObject, "Go_info/Go_Bonus/Btn_Help");

		goPropertyRewardDetail = transform.Find ("Go_info/Go_BonusDetail").gameObject;
		propertyRewardDetail = new PropertyPanel02 ();
		// The detail panel binds to the inner Go_BonusDetail child of the outer Go_BonusDetail
		// object, while the next title and both buttons are looked up from the outer object.
		propertyRewardDetail.BindController (goPropertyRewardDetail.transform.Find ("Go_BonusDetail").gameObject);
		txtNextRewardTitle = UGUITool.GetChildControl<Text> (goPropertyRewardDetail, "Go_BonusDetail/Go_Next/Go_Title/Text_Title");
		btnRewardOk = UGUITool.GetChildControl<Button> (goPropertyRewardDetail, "Btn_OK");
		btnMask = UGUITool.GetChildControl<Button> (goPropertyRewardDetail, "Btn_WindowMask");
	}

	protected override void OnPreOpen ()
	{
		base.OnPreOpen ();
		// Resets the popup and the tooltip so a reopened window does not start with them still
		// visible from the last time.
		goPropertyRewardDetail.SetActive (false);
		pointSlider.Reset ();
	}

	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();

		// windowBiz must be a BuildingInfoBiz, because the "as" cast gives null otherwise and
		// InitInfo would throw on its first use of biz. InitInfo draws entirely from biz, so it
		// has to follow this assignment.
		biz = windowBiz as BuildingInfoBiz;
		InitInfo ();
	}

	protected override void OnAfterOpen ()
	{
		base.OnAfterOpen ();
		// RemoveAllListeners in OnPreClose keeps these adds from stacking, so each reopen
		// registers each handler once. Without it, each click would fire a handler once per past
		// open.
		btnHelp.onClick.AddListener (BtnHelp_OnClick);
		btnRewardOk.onClick.AddListener (BtnRewardOk_OnClick);
		// Clicking the mask behind the popup closes it the same way the OK button does.
		btnMask.onClick.AddListener (BtnRewardOk_OnClick);
		pointSlider.RegEvent ();
	}

	protected override void OnPreClose ()
	{
		btnHelp.onClick.RemoveAllListeners ();
		btnRewardOk.onClick.RemoveAllListeners ();
		btnMask.onClick.RemoveAllListeners ();
		pointSlider.UnRegEvent ();
		goPropertyRewardDetail.SetActive (false);
		base.OnPreClose ();
	}

	private void BtnHelp_OnClick ()
	{
		goPropertyRewardDetail.SetActive (true);
		
		string title01 = GameMessage.GetLang (biz.buildingAttribute.AttributeType.ToString ());
		string title02 = GameMessage.GetLang (biz.buildingAttribute.AttributePercentType.ToString ());
		int title01Num = biz.buildingAttribute.AttributeNum;
		int title02Num = biz.buildingAttribute.AttributePercentNum;
		
		// At or above the max level the next values are forced to 0 and buildingAttributeNext is
		// never read, so the panel hides its next group.
		int nextTitle01Num = biz.pointLevel >= biz.maxPointLevel ? 0 : biz.buildingAttributeNext.AttributeNum;
		int nextTitle02Num = biz.pointLevel >= biz.maxPointLevel ? 0 : biz.buildingAttributeNext.AttributePercentNum;
		
		if (biz.pointLevel < biz.maxPointLevel) {
			txtNextRewardTitle.gameObject.SetActive (true);
			// Below the max level, the title shows the point requirement taken from the next
			// attribute entry.
			txtNextRewardTitle.text = GameMessage.GetLang ("$Win_BuildingInfo_10", biz.buildingAttributeNext.pointNeed);
			this.propertyRewardDetail.DrawPropertyReward (title01, title02, title01Num, title02Num, nextTitle01Num, nextTitle02Num);
		}
		else {
			txtNextRewardTitle.gameObject.SetActive (false);
			this.propertyRewardDetail.DrawPropertyReward (title01, title02, title01Num, title02Num);
		}
	}
	
	

	private void BtnRewardOk_OnClick ()
	{
		goPropertyRewardDetail.SetActive (false);
	}

	protected void InitInfo ()
	{
		InitStationState ();

		txtBuildingInfo.text = GameMessage.GetLang (biz.rankInfo.Tips);

		// Points are cumulative, so progress within the level subtracts the previous level's
		// requirement. Example: previous need 100, current need 250 and point 160 draw "60/150"
		// with the slider at 0.4. At level 1 the offset is 0.
		int preLevelNeed = biz.buildingData.pointLevel > 1 ? RefBuildingAttribute.GetRefdata (biz.buildingData.buildingId, biz.buildingData.pointLevel - 1).pointNeed : 0;
		RefBuildingAttribute refNeedLevel = RefBuildingAttribute.GetRefdata (biz.buildingData.buildingId, biz.buildingData.pointLevel);
		pointSlider.DrawPoint (null, biz.buildingData.pointLevel, (biz.point - preLevelNeed), (refNeedLevel.pointNeed - preLevelNeed));

		//奖励数值显示处理
		string title01 = GameMessage.GetLang (biz.buildingAttribute.AttributeType.ToString ());
		string title02 = GameMessage.GetLang (biz.buildingAttribute.AttributePercentType.ToString ());
		// The summary shows only the current values; the next-level values appear only in the
		// detail popup opened by the help button.
		propertyRewardInfo.DrawPropertyReward (title01, title02, biz.buildingAttribute.AttributeNum, biz.buildingAttribute.AttributePercentNum);
	}

	private void InitStationState ()
	{
		// There are always four slots. Slot i is open when i is below HousingSpace, and it is then
		// Occupied if its hero field is nonzero and Empty if it is 0; every other slot is Lock.
		// Example: HousingSpace 2, with hero01 set and hero02 at 0, gives Occupied, Empty, Lock,
		// Lock. A HousingSpace above 4 opens all four slots, and 0 or less locks them all.
		BuildingStationInfoCtrl.State[] stateArray = new BuildingStationInfoCtrl.State[4];
		int canSettleHeroCount = biz.rankInfo.HousingSpace;
		for (int i = 0; i < stateArray.Length; i++) {
			if (i < canSettleHeroCount) {
				switch (i) {
				case 0:
					stateArray [i] = biz.buildingData.hero01 == 0 ? BuildingStationInfoCtrl.State.Empty : BuildingStationInfoCtrl.State.Occupied;
					break;
				case 1:
					stateArray [i] = biz.buildingData.hero02 == 0 ? BuildingStationInfoCtrl.State.Empty : BuildingStationInfoCtrl.State.Occupied;
					break;
				case 2:
					stateArray [i] = biz.buildingData.hero03 == 0 ? BuildingStationInfoCtrl.State.Empty : BuildingStationInfoCtrl.State.Occupied;
					break;
				case 3:
					stateArray [i] = biz.buildingData.hero04 == 0 ? BuildingStationInfoCtrl.State.Empty : BuildingStationInfoCtrl.State.Occupied;
					break;
				}
			} else {
				stateArray [i] = BuildingStationInfoCtrl.State.Lock;
			}
		}
		stationInfoCtrl.SetState (stateArray);
	}


}
