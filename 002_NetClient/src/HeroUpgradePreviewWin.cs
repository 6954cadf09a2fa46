/*
 * Shows, for the currently selected hero, which rank-gained special attributes are reached and
 * which runes the next rank brings. AddSubscribe ties the window to the current hero id, so each
 * change runs OnHeroChange, which fetches a fresh hero object and subscribes to its rank level.
 * Each rank value then redraws the max-level tip, the five attribute rows and the six rune slots.
 * The hero object and the rank subscription are shared state: they are disposed and replaced on
 * every hero change, and released on close. Clicking an unlocked rune slot opens a preview window
 * for that rune.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using UniRx;

using static HeroModule;

/// <summary>
/// 角色升星预览
/// </summary>
public class HeroUpgradePreviewWin : UIBaseWindow, IEscapeClickHandler
{
	/// <summary>
	/// Drives one rune slot: it holds the rune id it shows and switches between a locked look and
	/// an icon look. On click it opens the rune window in preview mode for that id. BindController
	/// must run first, because every other method uses the controls it binds.
	/// </summary>
	private class RuneControl
	{
		/// <summary>
		/// Set by SetRuneId and read only when the slot button is clicked. A locked slot keeps an
		/// id from an earlier draw, but its button is not interactable.
		/// </summary>
		private int runeId;

		private Button btnView;
		private Image imgIcon;
		private Image imgIconBg;
		private Image imgIconFrame;
		private Image imgLock;

		public RuneControl ()
		{
		}
		public void BindController (GameObject _parent)
		{
			btnView = _parent.GetChildControl<Button> ("Go_RuneView");
			imgIcon = _parent.GetChildControl<Image> ("Go_RuneView/Img_Rune");
			imgIconBg = _parent.GetChildControl<Image> ("Go_RuneView/Img_RuneBg");
			imgIconFrame = _parent.GetChildControl<Image> ("Go_RuneView/Img_Quality");
			imgLock = _parent.GetChildControl<Image> ("Go_RuneView/Img_Lock");

			btnView.onClick.AddListener (BtnRuneView_OnClick);
		}
		public void SetRuneId (int _runeId)
		{
			runeId = _runeId;
		}
		/// <summary>
		/// Disables the button and shows the lock image in place of the rune icon. The
		/// activeInHierarchy checks skip SetActive calls where the state already matches.
		/// </summary>
		public void SetLockState ()
		{
			btnView.interactable = false;

			if (imgIcon.gameObject.activeInHierarchy) {
				imgIcon.gameObject.SetActive (false);
			}
			if (imgIconBg.gameObject.activeInHierarchy) {
				imgIconBg.gameObject.SetActive (true);
			}
			if (imgIconFrame.gameObject.activeInHierarchy) {
				imgIconFrame.gameObject.SetActive (true);
			}
			if (!imgLock.gameObject.activeInHierarchy) {
				imgLock.gameObject.SetActive (true);
			}
		}
		/// <summary>
		/// Makes the slot clickable, shows the icon, background and frame, loads each sprite by its
		/// key and hides the lock.
		/// </summary>
		public void SetUnLockState (string _iconKey, string _iconBgKey, string _frameKey)
		{
			btnView.interactable = true;

			if (!imgIcon.gameObject.activeInHierarchy) {
				imgIcon.gameObject.SetActive (true);
			}
			if (!imgIconBg.gameObject.activeInHierarchy) {
				imgIconBg.gameObject.SetActive (true);
			}
			if (!imgIconFrame.gameObject.activeInHierarchy) {
				imgIconFrame.gameObject.SetActive (true);
			}
			RefIcon.SetSprite (imgIcon, _iconKey);
			RefIcon.SetSprite (imgIconBg, _iconBgKey);
			RefIcon.SetSprite (imgIconFrame, _frameKey);

			if (imgLock.gameObject.activeInHierarchy) {
				imgLock.gameObject.SetActive (false);
			}
		}
		/// <summary>
		/// RuneOperationWin takes its mode and rune id from static fields, so both are set before
		/// the window is opened.
		/// </summary>
		private void BtnRuneView_OnClick ()
		{
			RuneOperationWin.OperationType = RuneOperationType.Preview;
			RuneOperationWin.RuneId = runeId;
			Singleton<UIWindowController>.Instance.OpenWindow ("RuneOperationWin");
		}
	}

	/// <summary>
	/// Number of special-attribute rows in the layout; DrawRecievedSkill fills exactly this many.
	/// </summary>
	private const int UPGRADERECIEVESKILL_COUNT = 5;
	/// <summary>
	/// Number of rune slots; when a rank lists fewer runes, the remaining slots are drawn locked.
	/// </summary>
	private const int RUNEPREVIEW_COUNT = 6;

	private Text[] txtUpgradeRecieveSkillTitleArray;
	private Text[] txtUpgrageRecieveSkillDescArray;
	private Image[] imgSkillIndex;
	private Image[] imgSkillIndexGray;
	private RuneControl[] runeSlotArray;
	private Text txtNextLevelTitle;
	private Text txtMaxLevelTip;
	
	/// <summary>
	/// Hero object for the current hero, replaced in OnHeroChange; its id keys every rank table
	/// lookup.
	/// </summary>
	private BoHero hero;
	private RefRankInfo nextRankInfo;

	/// <summary>
	/// Subscription to hero.rankLevel. It is disposed before a new hero is subscribed, so only one
	/// hero drives the view at a time.
	/// </summary>
	private IDisposable heroRankLevelSubscribe;

	public HeroUpgradePreviewWin ()
	{
	}
	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();

		txtUpgrageRecieveSkillDescArray = new Text[UPGRADERECIEVESKILL_COUNT];
		txtUpgradeRecieveSkillTitleArray = new Text[UPGRADERECIEVESKILL_COUNT];
		imgSkillIndex = new Image[UPGRADERECIEVESKILL_COUNT];
		imgSkillIndexGray = new Image[UPGRADERECIEVESKILL_COUNT];

		// Each child path carries the row index as a suffix, e.g. row 2 reads
		// ".../Go_UpgradeSkill_2/Txt_Skill".
		for (int i = 0; i < UPGRADERECIEVESKILL_COUNT; i++) {
			txtUpgradeRecieveSkillTitleArray [i] = UGUITool.GetChildControl<Text> (gameObject, StringUtil.StringBuild (
				"Go_Preview/Go_UpgradeSkill/Go_UpgradeSkill_", i, "/Txt_Skill"));
			txtUpgrageRecieveSkillDescArray [i] = UGUITool.GetChildControl<Text> (gameObject, StringUtil.StringBuild (
				"Go_Preview/Go_UpgradeSkill/Go_UpgradeSkill_", i, "/Txt_Effect"));
			imgSkillIndex [i] = UGUITool.GetChildControl<Image> (gameObject, StringUtil.StringBuild (
				"Go_Preview/Go_UpgradeSkill/Go_UpgradeSkill_", i, "/Img_Sequence"));
			imgSkillIndexGray [i] = UGUITool.GetChildControl<Image> (gameObject, StringUtil.StringBuild (
				"Go_Preview/Go_UpgradeSkill/Go_UpgradeSkill_", i, "/Img_Sequence_Null"));
		}

		runeSlotArray = new RuneControl[RUNEPREVIEW_COUNT];
		// Slot i binds to the child "Go_RuneAfter_i" under Go_Preview/Go_After.
		for (int i =0; i< RUNEPREVIEW_COUNT; i++) {
			runeSlotArray [i] = new RuneControl ();
			runeSlotArray [i].BindController (transform.Find (StringUtil.StringBuild ("Go_Preview/Go_After/Go_RuneAfter_", i)).gameObject);
		}

		txtNextLevelTitle = UGUITool.GetChildControl<Text> (gameObject, "Go_Preview/Txt_QualityAfter");
		txtMaxLevelTip = UGUITool.GetChildControl<Text> (gameObject, "Go_Preview/Txt_MaxLevelTip");
	}
	protected override void OnPreOpen ()
	{
		base.OnPreOpen ();
	}
	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();

		// The handler receives the new id, but OnHeroChange loads its hero through
		// BizHero.GetCurrentHero() rather than from the argument.
		subscribe.Add (BizHero.SubscribeCurrentHeroId (OnHeroChange));
	}
	protected override void OnPreClose ()
	{
		base.OnPreClose ();

		if (hero != null) {
			hero.DisposeAll ();
		}
		hero = null;
		if (heroRankLevelSubscribe != null) {
			heroRankLevelSubscribe.Dispose ();
		}
	}
	
	#region private function
	
	/// <summary>
	/// Order matters: the old rank subscription and hero are disposed before the new hero is
	/// fetched and subscribed. Otherwise the previous hero could keep redrawing the window.
	/// </summary>
	private void OnHeroChange (int _heroId)
	{
		if (heroRankLevelSubscribe != null) {
			heroRankLevelSubscribe.Dispose ();
		}

		if (hero != null) {
			hero.DisposeAll ();
		}
		
		hero = BizHero.GetBoHero (BizHero.GetCurrentHero (), true);

		heroRankLevelSubscribe = hero.rankLevel.Subscribe (x => {
			OnHeroRankLevelChange (x);
		});
	}
	private void OnHeroRankLevelChange (int _level)
	{
		// The default of 0 makes every level count as max. With a max of 10, level 10 shows the
		// tip and hides the next-rank title.
		bool isMaxLevel = _level >= RefGeneral.GetIntValue ("MaxHeroRankLevel", 0);
		txtMaxLevelTip.gameObject.SetActive (isMaxLevel);
		txtNextLevelTitle.gameObject.SetActive (!isMaxLevel);

		DrawRecievedSkill (_level);
		DrawRuneSlot (_level);
	}
	/// <summary>
	/// Scans ranks 0 to max-1 in order and keeps each rank row that carries a special attribute.
	/// The five display rows then take the first five kept rows. A row is green with the lit index
	/// image when its rank is below the current level, and gray otherwise.
	/// </summary>
	private void DrawRecievedSkill (int _level)
	{
		List<RefRankInfo> refList = new List<RefRankInfo> ();

		int rankMaxLevel = RefGeneral.GetIntValue ("MaxHeroRankLevel", 0);

		RefRankInfo refRankInfo = null;
		for (int i = 0; i<rankMaxLevel; i++) {

			refRankInfo = RefRankInfo.GetRefData (hero.id, i);

			if (refRankInfo.UnCommonAttributeType.Count > 0) {
				refList.Add (refRankInfo);
			}
		}

		for (int i = 0; i < UPGRADERECIEVESKILL_COUNT; i++) {

			// The stored value is scaled by 0.01 before the percent sign, e.g. 250 shows as
			// "+2.5%".
			txtUpgrageRecieveSkillDescArray [i].text = StringUtil.StringBuild (
				GameMessage.GetLang (refList [i].UnCommonAttributeType [0].ToString ()), "+", refList [i].UnCommonAttributeValue * 0.01f, "%");

			// The comparison is strictly below: at level 3, rows from ranks 0 to 2 are lit and a
			// rank-3 row stays gray.
			if (refList [i].RankLevel < _level) {
				imgSkillIndexGray [i].gameObject.SetActive (false);
				imgSkillIndex [i].gameObject.SetActive (true);

				txtUpgradeRecieveSkillTitleArray [i].color = Constant.CatColorGreen;
				txtUpgrageRecieveSkillDescArray [i].color = Constant.CatColorGreen;
			}
			else {
				imgSkillIndexGray [i].gameObject.SetActive (true);
				imgSkillIndex [i].gameObject.SetActive (false);

				txtUpgradeRecieveSkillTitleArray [i].color = Constant.CatColorGray;
				txtUpgrageRecieveSkillDescArray [i].color = Constant.CatColorGray;
			}
		}
	}
	private void DrawRuneSlot (int _level)
	{
		// The next rank is clamped into [1, max-1]. With max 10, level 9 gives 10, clamped to 9,
		// and level 0 gives 1.
		int nextLevel = Mathf.Clamp (_level + 1, 1, RefGeneral.GetIntValue ("MaxHeroRankLevel", 0) - 1);
		nextRankInfo = RefRankInfo.GetRefData (hero.id, nextLevel);
		
		RefUniformItem refUniformItem;
		for (int i =0; i<RUNEPREVIEW_COUNT; i++) {
			// Slots past the rank's rune list are locked; e.g. with 4 runes, slots 4 and 5 show
			// the lock.
			if (i < nextRankInfo.RuneID.Count) {
				refUniformItem = RefUniformItem.GetRefdata (nextRankInfo.RuneID [i]);

				string iconKey = refUniformItem.Icon;
				// Background and frame sprites are keyed by quality, e.g. quality 3 gives
				// "equipQualityBG_3" and "equipQualityFrame_3".
				string iconBgKey = StringUtil.StringBuild ("equipQualityBG_", refUniformItem.Quality);
				string frameKey = StringUtil.StringBuild ("equipQualityFrame_", refUniformItem.Quality);

				runeSlotArray [i].SetRuneId (nextRankInfo.RuneID [i]);
				runeSlotArray [i].SetUnLockState (iconKey, iconBgKey, frameKey);
			}
			else {
				runeSlotArray [i].SetLockState ();
			}
		}
	}

	#endregion

	#region interface EscapeKeyHandler

	/// <summary>
	/// Escape closes the window only while it is opened. Returning true reports the key as handled;
	/// false lets it pass on.
	/// </summary>
	public bool OnEscapeClick ()
	{
		if (windowState == WindowState.Opened) {
			Singleton<UIWindowController>.Instance.CloseWindow (GetType ().Name);
			return true;
		}
		return false;
	}

	#endregion

}
