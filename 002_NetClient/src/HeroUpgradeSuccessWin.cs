/*
 * Shows the result screen after a hero rank, break, star or phase upgrade. It compares the hero
 * before and after, lists up to five property changes and shows any special attribute gained, plus
 * the talent for break upgrades. All data comes from the window's HeroUpgradeSuccessBiz, cast in
 * AddSubscribe; its SuccessType picks the animation and which "before" data is requested. An
 * effect plays on open and is stopped on close, and a click on the window or the escape key closes
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using static HeroModule;

public class HeroUpgradeSuccessWin : UIBaseWindow, IPointerClickHandler, IEscapeClickHandler
{
	/// <summary>
	/// Portrait plus an optional name line for one side of the comparison. Only break upgrades show
	/// the name with "+break level", e.g. "+3".
	/// </summary>
	private class HeroInfoPanel
	{
		private HeroPortraitCtrl heroPortrait;
		private GameObject goName;
		private Text txtHeroName;
		private Text txtHeroBreakLevel;

		public HeroInfoPanel ()
		{
		}
		public void BindController (GameObject _parent)
		{
			heroPortrait = _parent.GetChildControl<HeroPortraitCtrl> ("Go_HeroPortrait");
			goName = _parent.transform.Find ("Go_HeroName").gameObject;
			txtHeroName = _parent.GetChildControl<Text> ("Go_HeroName/Txt_HeroName");
			txtHeroBreakLevel = _parent.GetChildControl<Text> ("Go_HeroName/Txt_HeroLevel");
		}
		public void DisplayHeroInfo (UpgradeSuccessType _type, HeroUpgradeSuccessBiz.HeroData _heroData)
		{
			heroPortrait.SetContent (_heroData.ActorId, _heroData.RankLevel, 0, _heroData.StarLv);
			
			switch (_type) {
				
			case UpgradeSuccessType.RankLevel:
				goName.SetActive (false);
				break;
				
			case UpgradeSuccessType.BreakLevel:
				goName.SetActive (true);
				txtHeroName.text = _heroData.Name;
				txtHeroBreakLevel.text = StringUtil.StringBuild ("+", _heroData.BreakLevel);
				break;
				
			case UpgradeSuccessType.StarLevel:
				goName.SetActive (false);
				break;
			case UpgradeSuccessType.PhaseLevel:
				goName.SetActive (false);
				break;
			}
		}
	}
	/// <summary>
	/// One property row: the name, the old value and the new value in green. The parent object is
	/// kept so SetActive can hide unused rows.
	/// </summary>
	private class PropertyUpPanel
	{
		private GameObject parent;
		private Text txtTitleBefore;
		private Text txtValueBefore;
		private Text txtValueNow;

		public PropertyUpPanel ()
		{
		}
		public void SetActive (bool _value)
		{
			parent.SetActive (_value);
		}
		public void BindController (GameObject _parent)
		{
			parent = _parent;
			txtTitleBefore = _parent.GetChildControl<Text> ("Txt_Property0");
			txtValueBefore = _parent.GetChildControl<Text> ("Txt_num0");
			txtValueNow = _parent.GetChildControl<Text> ("Txt_num1");
		}
		/// <summary>
		/// Whole values print as they are; others get two decimals, e.g. 12.0 shows "12" and 12.345
		/// shows "12.35". A negative non-whole value has a negative fraction, so it takes the plain
		/// ToString branch.
		/// </summary>
		public void SetValue (HeroUpgradeSuccessBiz.PromoteProperty _promoteProperty)
		{
			txtTitleBefore.text = GameMessage.GetLang (_promoteProperty.Type.ToString ());

			if (_promoteProperty.ValueBefore - (int)_promoteProperty.ValueBefore > 0.00001f) {
				txtValueBefore.text = _promoteProperty.ValueBefore.ToString ("F2");
			}
			else {
				txtValueBefore.text = _promoteProperty.ValueBefore.ToString ();
			}

			if (_promoteProperty.ValueNow - (int)_promoteProperty.ValueNow > 0.00001f) {
				txtValueNow.text = _promoteProperty.ValueNow.ToString ("F2");
			}
			else {
				txtValueNow.text = _promoteProperty.ValueNow.ToString ();
			}

			txtValueNow.color = Constant.CatColorGreen;
		}
	}

	public static UpgradeSuccessType Win_Use_For;

	private HeroInfoPanel heroInfoPanelBefore;
	private HeroInfoPanel heroInfoPanelNow;

	private PropertyUpPanel[] propertyUpPanelArray;

	private GameObject goUnCommonSkillUnlockTip;
	private Text txtUnCommonSkillUnLockTip;

	private GameObject goTalent;
	private Text txtTalent;

	private HeroUpgradeSuccessBiz biz;

	public HeroUpgradeSuccessWin ()
	{
	}
	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();

		heroInfoPanelBefore = new HeroInfoPanel ();
		heroInfoPanelBefore.BindController (transform.Find ("Go_HeroIcon/Go_HeroBefore").gameObject);

		heroInfoPanelNow = new HeroInfoPanel ();
		heroInfoPanelNow.BindController (transform.Find ("Go_HeroIcon/Go_HeroNow").gameObject);

		// Row i binds to "Go_HeroAttribute_For_HeroUpgradeSuccess" followed by i. Rows past
		// biz.PropertyArray are hidden in BehaveUpgradeSuccess.
		propertyUpPanelArray = new PropertyUpPanel[5];
		for (int i = 0; i < propertyUpPanelArray.Length; i++) {
			propertyUpPanelArray [i] = new PropertyUpPanel ();
			propertyUpPanelArray [i].BindController (transform.Find (StringUtil.StringBuild (
				"Go_HeroAttributeChange/Go_HeroAttribute_For_HeroUpgradeSuccess", i)).gameObject);
		}

		goUnCommonSkillUnlockTip = transform.Find ("Go_SkillEffect").gameObject;
		txtUnCommonSkillUnLockTip = goUnCommonSkillUnlockTip.GetChildControl<Text> ("Txt_Effect");

		goTalent = transform.Find ("Go_HeroBreakBonus").gameObject;
		txtTalent = this.GetChildControl<Text> ("Go_HeroBreakBonus/Txt_Bonus");
	}
	protected override void OnPreOpen ()
	{
		base.OnPreOpen ();

		// The same effect key is stopped on this gameObject in OnPreClose.
		Singleton<SFXPlay>.Instance.PlayUIEffect (gameObject, "E_UI_BuildingItemDrop_1", 1.0f, true, this.winInfo.windowType);
	}
	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();
		
		// The base window's windowBiz must be a HeroUpgradeSuccessBiz, or this cast throws
		// InvalidCastException.
		biz = (HeroUpgradeSuccessBiz)windowBiz;
		
		BehaveUpgradeSuccess (biz.SuccessType);
	}	
	public bool OnEscapeClick ()
	{
		if (windowState == WindowState.Opened) {
			Singleton<UIWindowController>.Instance.CloseWindow (GetType ().Name);
			return true;
		}
		return false;
	}
	protected override void OnPreClose ()
	{
		base.OnPreClose ();
		
		Singleton<SFXPlay>.Instance.Stop (gameObject, "E_UI_BuildingItemDrop_1");
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		// Reports the interaction through the UI root, then closes the window.
		SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp (gameObject);

		Singleton<UIWindowController>.Instance.CloseWindow (GetType ().Name);
	}
	#region private function

	/// <summary>
	/// Each case plays an animation state from time 0 on layer 0, so it restarts on every open. It
	/// then asks GetHeroData for the "before" data with one flag set: first for rank, second for
	/// star, third for phase, fourth for break. A call with all flags false then supplies the "now"
	/// panel. Types outside the four cases leave the "before" panel untouched.
	/// </summary>
	private void BehaveUpgradeSuccess (UpgradeSuccessType _successType)
	{
		switch (_successType) {

		case UpgradeSuccessType.RankLevel:

			if (animator != null) {
				animator.Play ("HeroUpgradeSuccess5", 0, 0);
			}

			heroInfoPanelBefore.DisplayHeroInfo (_successType, biz.GetHeroData (true, false, false, false));

			break;

		case UpgradeSuccessType.BreakLevel:

			if (animator != null) {
				animator.Play ("HeroUpgradeSuccess5", 0, 0);
			}

			HeroUpgradeSuccessBiz.HeroData heroData = biz.GetHeroData (false, false, false, true);
			heroInfoPanelBefore.DisplayHeroInfo (_successType, heroData);

			break;

		case UpgradeSuccessType.StarLevel:

			if (animator != null) {
				animator.Play ("HeroUpgradeSuccess4", 0, 0);
			}

			heroInfoPanelBefore.DisplayHeroInfo (_successType, biz.GetHeroData (false, true, false, false));

			break;
			
		case UpgradeSuccessType.PhaseLevel:

			if (animator != null) {
				animator.Play ("HeroUpgradeSuccess5", 0, 0);
			}

			heroInfoPanelBefore.DisplayHeroInfo (_successType, biz.GetHeroData (false, false, true, false));

			break;
		}

        HeroUpgradeSuccessBiz.HeroData heroNowData = biz.GetHeroData(false, false, false, false);

		heroInfoPanelNow.DisplayHeroInfo (_successType, heroNowData);

		// The talent is looked up by hero id and the new break level.
		goTalent.SetActive (_successType == UpgradeSuccessType.BreakLevel);
		if (_successType == UpgradeSuccessType.BreakLevel) {
			txtTalent.text = MakeTalentDescription (RefHeroTalentSet.GetRefData (biz.HeroId, heroNowData.BreakLevel));
		}

		// Shows the gain as (now - before) scaled by 0.01, e.g. 100 to 300 shows "+2%". A type of
		// None hides the tip.
		if (biz.SpecialProperty.Type != ActorPropertyType.None) {

			goUnCommonSkillUnlockTip.SetActive (true);
			txtUnCommonSkillUnLockTip.text = StringUtil.StringBuild (
				GameMessage.GetLang (biz.SpecialProperty.Type.ToString ()), "+",
				(biz.SpecialProperty.ValueNow - biz.SpecialProperty.ValueBefore) * 0.01f, "%");

		}
		else {
			goUnCommonSkillUnlockTip.SetActive (false);
		}

		// Fills rows in array order and hides the rest; e.g. three properties leave rows 3 and 4
		// hidden.
		for (int i = 0; i < propertyUpPanelArray.Length; i++) {
			if (i < biz.PropertyArray.Length) {
				propertyUpPanelArray [i].SetActive (true);
				propertyUpPanelArray [i].SetValue (biz.PropertyArray [i]);
			}
			else {
				propertyUpPanelArray [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Joins the activation text carrying the break id with one of three tails. Flat or percent
	/// values are used when varValue has entries; otherwise percent values from varPer; otherwise
	/// the team buff. A percent value of 1500 becomes 1500 * 0.0001 * 100 = 15, shown as "15.0%".
	/// </summary>
	private string MakeTalentDescription (RefHeroTalentSet _talent)
	{
		string description = string.Empty;
		string growingStr = GameMessage.GetLang ("HeroBreakAdd");

		string constStr = StringUtil.StringBuild (GameMessage.GetLang ("HeroBreakActivate"), GameMessage.GetLang ("HeroBreakNo", _talent.breakId));
		string addStr = string.Empty;
		
		int i;
		RefBuffInfo buff;
		string strVar;
		if (_talent.varValue.Count > 0) {
			for (i = 0; i < _talent.varValue.Count; i++) {
				if (_talent.isPercent == 0) {
					addStr += StringUtil.StringBuild (GameMessage.GetLang (_talent.varValueList [i].ToString ()), growingStr, _talent.varValue [i]);
				}
				else {
					addStr += StringUtil.StringBuild (GameMessage.GetLang (_talent.varValueList [i].ToString ()), growingStr, (_talent.varValue [i] * 0.0001f * 100).ToString ("f1"), "%");
				}
			}
		}
		else if (_talent.varPer.Count > 0) {
			for (i = 0; i < _talent.varPer.Count; i++) {
				addStr += StringUtil.StringBuild (GameMessage.GetLang (_talent.varPerList [i].ToString ()), growingStr, (_talent.varPer [i] * 0.0001f * 100).ToString ("f1"), "%");
			}
		}
		else {
			// The buff shows its flat Val when positive; otherwise it shows ValPer with no
			// decimals.
			buff = RefBuffInfo.GetRefData (_talent.teamBuffId);
			strVar = string.Empty;
			if (buff.Val > 0) {
				strVar = buff.Val.ToString ();
			}
			else {
				strVar = buff.ValPer.ToString ("f0");
			}
			addStr = StringUtil.StringBuild (GameMessage.GetLang ("HeroBreakAll"), GameMessage.GetLang (buff.ChangeProperty.ToString ()), growingStr, strVar);
		}

		description = StringUtil.StringBuild (constStr, addStr);

		return description;
	}

	#endregion

}
