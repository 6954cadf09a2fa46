/*
 * Drives one equipment slot on the hero equipment window. It shows the item in the slot (icon,
 * quality frame, name, refine, enhance and star levels), its red-dot hints and a row of action
 * buttons, and it opens or closes the matching equipment panels. InitComponent first finds every
 * child control by path. Init then stores the slot type and owning window and subscribes to button
 * clicks and WinMsg/MsgSender messages; UnInit removes those subscriptions again. SetGroupValue
 * passes in the HeroEquip for the slot, or null for an empty slot, and redraws everything, while
 * later messages refresh only the parts they touch. State shared with the other slots lives
 * outside the class: the static HeroEquipWin.CurEquip marks the selected slot,
 * ItemManager.CurShowEquip holds the item handed to panels, and the panels themselves are global
 * windows addressed by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipSelectGroup
{
	/// <summary>
	/// Owning window; its HideAllButtonList is called before this slot shows its own buttons, so
	/// only one slot's button row is visible at a time.
	/// </summary>
	private HeroEquipWin ParentWin;
	private GameObject __Parent;
	private Button __EventBg;
	private Button __BtnAdd;
	private Image __EquipIcon;
	private Image __EquipBg;
	private Image imgQualityFrame;
	private GameObject __LevelRoot;
	private Text Txt_RefineLvl;
	private Text __EquipName;
	private Text Txt_StrengthLevel;
	private Text Txt_EquipType;
	private GameObject __BtnRoot;
	private GameObject __BtnRootBg;
	private Button __BtnInfo;
	private Button __BtnUpgrade;
	private Button Btn_Forging;
	private Button Btn_Refine;
	private Button Btn_Glyphs;

	/// <summary>
	/// Item currently in this slot. Null means the slot is empty, and then every click and message
	/// handler either returns early or hides its widgets.
	/// </summary>
	private HeroEquip __HeroEquip;
	/// <summary>
	/// Slot type passed to ItemManager for the backpack check, the recommendation lookup and the
	/// equip-slot lookup.
	/// </summary>
	private EquipmentType __Slot;
	private GameObject __UpTip;
	private GameObject __RedTag1;
	private GameObject __RedTag2;// 强化红点
	private GameObject __RedTag3;
	private GameObject Img_RedPoint_Refine;// 精炼红点
	private GameObject Img_RedPoint_StarUp;// 升星红点
	private GameObject Img_RedPoint_Gly;// 刻印红点
	private GameObject __StarRoot;
	/// <summary>
	/// Filled in InitComponent from Img_Star1 to Img_Star5. RefreshStarLevel loops over exactly
	/// five indices, so the array size and that loop must stay equal.
	/// </summary>
	private Image[] Img_StarList = new Image[5];

	/// <summary>
	/// Each action button holds three images: a selection background, a normal icon and a selected
	/// icon. ChangeButtonSelect switches them.
	/// </summary>
	private Image Img_Btn_Selected_Info;
	private Image Img_Icon_Info;
	private Image Img_Icon_Selected_Info;

	private Image Img_Btn_Selected_UpGrade;
	private Image Img_Icon_UpGrade;
	private Image Img_Icon_Selected_UpGrade;

	private Image Img_Icon_Refine;
	private Image Img_Icon_Selected_Refine;
	private Image Img_Btn_Selected_Refine;

	private Image Img_Icon_Selected_Forging;
	private Image Img_Icon_Forging;
	private Image Img_Btn_Selected_Forging;

	private Image Img_Icon_Selected_Glyphs;
	private Image Img_Icon_Glyphs;
	private Image Img_Btn_Selected_Glyphs;

	/// <summary>
	/// Lock overlays on the gated buttons, shown or hidden only by IsCanUnLock.
	/// </summary>
	private Image Img_Lock_Refine;
	private Image Img_Lock_Forging;
	private Image Img_Lock_Glyphs;

	/// <summary>
	/// Every value except None maps to one panel: Upgrade to EquipStrengthenWin, Forging to
	/// EquipUpgradeWin, Refine to EquipRefineWin, Info to HeroEquipToolTipWin and Glyphs to
	/// EquipGlyphsWin. The enum names do not match the window names, so use this mapping when
	/// editing the handlers.
	/// </summary>
	private enum ButtonSelectType
	{
		None,
		Upgrade,
		Forging,
		Refine,
		Info,
		Glyphs,
	}


	/// <summary>
	/// Must run before Init and before any other method, because every field used later is assigned
	/// here. All paths are relative to _parent. The slot background gets a Button through
	/// AddMissingComponent, and Init wires that Button to the same handler as the add button.
	/// </summary>
	public void InitComponent(GameObject _parent)
	{
		__Parent = _parent;
		__EventBg = _parent.GetChildControl<Transform>("Go_EquipSlot/Img_BG").AddMissingComponent<Button>();
		__BtnAdd = _parent.GetChildControl<Button>("Go_EquipSlot/Btn_Add");
		__EquipIcon = _parent.GetChildControl<Image>("Go_EquipSlot/Go_EquipIcon/Img_ItemIcon");
		__EquipBg = _parent.GetChildControl<Image>("Go_EquipSlot/Go_EquipIcon/Img_ItemIBg");
		imgQualityFrame = _parent.GetChildControl<Image>("Go_EquipSlot/Go_EquipIcon/Img_QualityFrame");
		__LevelRoot = _parent.GetChildControl<Transform>("Go_EquipSlot/Go_EquipBaseInfo").gameObject;
		Txt_RefineLvl = _parent.GetChildControl<Text>("Go_EquipSlot/Go_EquipBaseInfo/Txt_RefineLvl");
		__EquipName = _parent.GetChildControl<Text>("Go_EquipSlot/Go_EquipBaseInfo/Txt_EquipName");
		Txt_StrengthLevel = _parent.GetChildControl<Text>("Go_EquipSlot/Go_EquipStrengthInfo/Txt_StrengthLevel");
		Txt_EquipType = _parent.GetChildControl<Text>("Go_EquipSlot/Go_EquipStrengthInfo/Txt_EquipType");
		__BtnRoot = _parent.GetChildControl<Transform>("Go_EquipBtnList").gameObject;
		// Looked up with transform.Find on the direct child Img_BG of _parent. This is a different
		// object from Go_EquipSlot/Img_BG, and it is shown and hidden together with the button
		// list.
		__BtnRootBg = _parent.transform.Find("Img_BG").gameObject;
		__BtnInfo = _parent.GetChildControl<Button>("Go_EquipBtnList/Btn_Info");
		__BtnUpgrade = _parent.GetChildControl<Button>("Go_EquipBtnList/Btn_UpGrade");
		Btn_Forging = _parent.GetChildControl<Button>("Go_EquipBtnList/Btn_Forging");
		Btn_Refine = _parent.GetChildControl<Button>("Go_EquipBtnList/Btn_Refine");
		Btn_Glyphs = _parent.GetChildControl<Button>("Go_EquipBtnList/Btn_Glyphs");


		Img_Btn_Selected_Info = __BtnInfo.gameObject.GetChildControl<Image>("Img_Btn_Selected");
		Img_Icon_Info = __BtnInfo.gameObject.GetChildControl<Image>("Img_Icon");
		Img_Icon_Selected_Info = __BtnInfo.gameObject.GetChildControl<Image>("Img_Icon_Selected");

		Img_Btn_Selected_UpGrade = __BtnUpgrade.gameObject.GetChildControl<Image>("Img_Btn_Selected");
		Img_Icon_UpGrade = __BtnUpgrade.gameObject.GetChildControl<Image>("Img_Icon");
		Img_Icon_Selected_UpGrade = __BtnUpgrade.gameObject.GetChildControl<Image>("Img_Icon_Selected");

		Img_Btn_Selected_Refine = Btn_Refine.gameObject.GetChildControl<Image>("Img_Btn_Selected");
		Img_Icon_Refine = Btn_Refine.gameObject.GetChildControl<Image>("Img_Icon");
		Img_Icon_Selected_Refine = Btn_Refine.gameObject.GetChildControl<Image>("Img_Icon_Selected");

		Img_Icon_Selected_Forging = Btn_Forging.gameObject.GetChildControl<Image>("Img_Icon_Selected");
		Img_Icon_Forging = Btn_Forging.gameObject.GetChildControl<Image>("Img_Icon");
		Img_Btn_Selected_Forging = Btn_Forging.gameObject.GetChildControl<Image>("Img_Btn_Selected");

		Img_Icon_Selected_Glyphs = Btn_Glyphs.gameObject.GetChildControl<Image>("Img_Icon_Selected");
		Img_Icon_Glyphs = Btn_Glyphs.gameObject.GetChildControl<Image>("Img_Icon");
		Img_Btn_Selected_Glyphs = Btn_Glyphs.gameObject.GetChildControl<Image>("Img_Btn_Selected");

		Img_Lock_Refine = Btn_Refine.gameObject.GetChildControl<Image>("Img_Lock");
		Img_Lock_Forging = Btn_Forging.gameObject.GetChildControl<Image>("Img_Lock");
		Img_Lock_Glyphs = Btn_Glyphs.gameObject.GetChildControl<Image>("Img_Lock");

		__UpTip = _parent.GetChildControl<Transform>("Go_EquipSlot/Img_Notice").gameObject;
		__RedTag1 = _parent.GetChildControl<Transform>("Go_EquipSlot/Img_RedPoint").gameObject;
		__RedTag2 = _parent.GetChildControl<Transform>("Go_EquipBtnList/Btn_UpGrade/Img_RedPoint").gameObject;
		__RedTag3 = _parent.GetChildControl<Transform>("Go_EquipBtnList/Btn_Info/Img_RedPoint").gameObject;
		Img_RedPoint_Refine = _parent.GetChildControl<Transform>("Go_EquipBtnList/Btn_Refine/Img_RedPoint").gameObject;
		Img_RedPoint_StarUp = _parent.GetChildControl<Transform>("Go_EquipBtnList/Btn_Forging/Img_RedPoint").gameObject;
		Img_RedPoint_Gly = _parent.GetChildControl<Transform>("Go_EquipBtnList/Btn_Glyphs/Img_RedPoint").gameObject;
		__StarRoot = _parent.GetChildControl<Transform>("Go_EquipSlot/Go_Star").gameObject;

		// Index i is bound to Img_Star{i+1}, so array slot 0 holds Img_Star1.
		for (int i = 0; i < Img_StarList.Length; ++i)
		{
			Img_StarList[i] = UGUITool.GetChildControl<Image>(__StarRoot, string.Format("Img_Star{0}", i + 1));
		}
			
	}

	/// <summary>
	/// The slot background and the add button share Btn_Bg_OnClick. UnityEvent.AddListener does not
	/// skip duplicates, so calling Init twice without UnInit in between makes each click fire
	/// twice. The strengthen-window close message reuses OnHeroEquipWinClose.
	/// </summary>
	public void Init(EquipmentType _slot, HeroEquipWin _parentWin)
	{
		ParentWin = _parentWin;
		__Slot = _slot;
		__EventBg.onClick.AddListener(Btn_Bg_OnClick);
		__BtnAdd.onClick.AddListener(Btn_Bg_OnClick);
		__BtnInfo.onClick.AddListener(OnClcikInfo);
		__BtnUpgrade.onClick.AddListener(ClickUpgrade);
		Btn_Forging.onClick.AddListener(ClickForging);
		Btn_Refine.onClick.AddListener(ClickRefine);
		Btn_Glyphs.onClick.AddListener(ClickGlyphs);
		WinMsg.RegisterMsg(WinMsgType.HideAllEquipButtonSelectState, OnHideAllEquipButtonSelectState);
		WinMsg.RegisterMsg(WinMsgType.onEquipUpgradeFinish, OnEquipUpgradeFinish);
		WinMsg.RegisterMsg(WinMsgType.OnHeroEquipWinClose, OnHeroEquipWinClose);
		WinMsg.RegisterMsg(WinMsgType.OnEquipStrengthenWinClose, OnHeroEquipWinClose);
		WinMsg.RegisterMsg(WinMsgType.PutOnEquip, OnPlayEffect);
		WinMsg.RegisterMsg(WinMsgType.EquipStarLevelUpSuccess, OnStarLevelChange);
		WinMsg.RegisterMsg(WinMsgType.EquipRefineSuccess, OnRefineLevelChange);
		WinMsg.RegisterMsg(WinMsgType.OnRecv_HeroUpgrage, OnEquipLevelChange);
		MsgSender.RegisterMsg(SendType.EquipGlyStageChange, OnEquipGlyStageChange);
	}

	/// <summary>
	/// RemoveAllListeners clears every listener on these buttons, including any added outside this
	/// class. Each message unsubscription mirrors one subscription in Init, including the MsgSender
	/// one.
	/// </summary>
	public void UnInit()
	{
		__EventBg.onClick.RemoveAllListeners();
		__BtnAdd.onClick.RemoveAllListeners();
		__BtnInfo.onClick.RemoveAllListeners();
		__BtnUpgrade.onClick.RemoveAllListeners();
		Btn_Forging.onClick.RemoveAllListeners();
		Btn_Refine.onClick.RemoveAllListeners();
		Btn_Glyphs.onClick.RemoveAllListeners();
		WinMsg.UnregisterMsg(WinMsgType.HideAllEquipButtonSelectState, OnHideAllEquipButtonSelectState);
		WinMsg.UnregisterMsg(WinMsgType.onEquipUpgradeFinish, OnEquipUpgradeFinish);
		WinMsg.UnregisterMsg(WinMsgType.OnHeroEquipWinClose, OnHeroEquipWinClose);
		WinMsg.UnregisterMsg(WinMsgType.OnEquipStrengthenWinClose, OnHeroEquipWinClose);
		WinMsg.UnregisterMsg(WinMsgType.PutOnEquip, OnPlayEffect);
		WinMsg.UnregisterMsg(WinMsgType.EquipStarLevelUpSuccess, OnStarLevelChange);
		WinMsg.UnregisterMsg(WinMsgType.EquipRefineSuccess, OnRefineLevelChange);
		WinMsg.UnregisterMsg(WinMsgType.OnRecv_HeroUpgrage, OnEquipLevelChange);
		MsgSender.UnregisterMsg(SendType.EquipGlyStageChange, OnEquipGlyStageChange);
	}

	/// <summary>
	/// Each lock is shown while _level is below that feature's opening level. Refine and forging
	/// read their levels from RefFunctionOpen, while the glyph lock compares against a fixed 40.
	/// For example, _level 30 against a refine requirement of 35 keeps the refine lock visible.
	/// </summary>
	public void IsCanUnLock(int _level)
	{
		Img_Lock_Refine.gameObject.SetActive(_level < RefFunctionOpen.GetRefData((int)FunctionOpenType.EquipRefine).TeamLevelNeed);
		Img_Lock_Forging.gameObject.SetActive(_level < RefFunctionOpen.GetRefData((int)FunctionOpenType.EquipSmelting).TeamLevelNeed);
		Img_Lock_Glyphs.gameObject.SetActive(_level < 40);
	}

	/// <summary>
	/// Assigns the slot's item and redraws every part of the slot. Passing null turns it into an
	/// empty slot.
	/// </summary>
	public void SetGroupValue(HeroEquip _equip)
	{
		__HeroEquip = _equip;

		if (_equip == null)
		{
			// The add button appears only when the backpack holds equipment for this slot type;
			// otherwise the empty slot shows nothing clickable except the background.
			__BtnAdd.gameObject.SetActive(Singleton<ItemManager>.Instance.BackIsHasThisTypeEquip(__Slot));
			__BtnRoot.gameObject.SetActive(false);
			__BtnRootBg.gameObject.SetActive(false);
			// Closes these panels so none stays open on an item that has left this slot.
			Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
		}
		else
		{
			__BtnAdd.gameObject.SetActive(false);
		}

		__EquipIcon.gameObject.SetActive(_equip != null);
		__EquipBg.gameObject.SetActive(_equip != null);
		// The frame is always visible and is first set to the quality-1 frame. An empty slot, or a
		// FrameType other than Normal or Shard, keeps that default.
		imgQualityFrame.gameObject.SetActive(true);
		RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", 1));
		__LevelRoot.SetActive(_equip != null);
        Txt_EquipType.gameObject.SetActive(_equip != null);
        if (_equip != null)
		{
			// Name, icon, background and frame come from the RefUniformItem row found through
			// refEquipData.ItemID.
			RefUniformItem refItem = RefUniformItem.GetRefdata(_equip.refEquipData.ItemID);
			__EquipName.text = GameMessage.GetLang(refItem.Name);
			// 设置装备品质颜色
			__EquipName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
			RefIcon.SetSprite(__EquipIcon, refItem.Icon);
			RefIcon.SetSprite(__EquipBg, string.Format("equipQualityBG_{0}", refItem.Quality));
			switch ((ItemFrameType)refItem.FrameType)
			{
				case ItemFrameType.Normal:
					RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", refItem.Quality));
					break;
				case ItemFrameType.Shard:
					RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", refItem.Quality));
					break;
				default:
					break;
			}
            Txt_EquipType.text = GameMessage.GetLang(__HeroEquip.refEquipData.TypeName);
		}
		// These refresh calls each handle a null __HeroEquip themselves. StopAllEffect clears any
		// put-on effect still playing on the icon from the item shown before.
		RefreshRefineLevel();
		RefreshStrengthLevel();
		RefreshStarLevel();
		StopAllEffect();
		RefreshRedTag();
	}

	/// <summary>
	/// Hidden for an empty slot. Otherwise the text stays active: RefineLv 3 shows "+3", and 0 or
	/// less shows an empty string. The color follows item quality.
	/// </summary>
	private void RefreshRefineLevel()
	{
		if (__HeroEquip == null)
		{
			Txt_RefineLvl.gameObject.SetActive(false);
			return;
		}
		int refineLevel = __HeroEquip.RefineLv.Value;
		Txt_RefineLvl.gameObject.SetActive(true);
		Txt_RefineLvl.text = refineLevel <= 0 ? string.Empty : "+" + refineLevel;
		Txt_RefineLvl.color = Constant.QualityColor[__HeroEquip.Item.UniformRefdata.Quality];
	}

	/// <summary>
	/// Hidden both for an empty slot and at enhance level 0. Otherwise the level fills the
	/// localized EquipUpgradeLevel pattern.
	/// </summary>
	private void RefreshStrengthLevel()
	{
		if (__HeroEquip == null)
		{
			Txt_StrengthLevel.gameObject.SetActive(false);
			return;
		}
		int enchantLv = __HeroEquip.EnchantLvl.Value;
		if (enchantLv == 0)
		{
			Txt_StrengthLevel.gameObject.SetActive(false);
		}
		else
		{
			Txt_StrengthLevel.gameObject.SetActive(true);
			Txt_StrengthLevel.text = string.Format(GameMessage.GetLang("EquipUpgradeLevel"), enchantLv);
		}
	}

	/// <summary>
	/// Stars are hidden for an empty slot and while team level is below the EquipSmelting opening
	/// level, which is the same gate ClickForging checks.
	/// </summary>
	private void RefreshStarLevel()
	{
		if (__HeroEquip == null)
		{
			__StarRoot.SetActive(false);
			return;
		}
		if (Singleton<CharacterMgr>.Instance.TeamLevel.Value <
		    RefFunctionOpen.GetRefData((int) FunctionOpenType.EquipSmelting).TeamLevelNeed)
		{
			__StarRoot.SetActive(false);
			return;
		}
		__StarRoot.SetActive(true);

		int starLv = __HeroEquip.StarLv.Value;

		// Splits the star level into full tiers of five plus a remainder. For example, starLv 7
		// gives tier 1 and remainder 2.
		int tier = starLv / 5;
		int remainder = starLv % 5;

		// 根据当前的星级设置星星的金银铜
		for (int i = 0; i < 5; i++)
		{
			// Stars with index below the remainder use tier+1, and the rest use tier. With starLv
			// 7, stars 0 and 1 get Icon_Star_Lv_2 and stars 2 to 4 get Icon_Star_Lv_1. Only tier+1
			// is clamped to 3: starLv 20 gives tier 4, remainder 0, and all five stars use
			// Icon_Star_Lv_4.
			string mark = (remainder <= i) ? tier.ToString() : Mathf.Clamp(tier + 1, 0, 3).ToString();
			RefIcon.SetSprite(Img_StarList[i], string.Format("Icon_Star_Lv_{0}", mark));
		}
	}

	/// <summary>
	/// Forging button: gated by the EquipSmelting team level. It opens EquipUpgradeWin for this
	/// item after closing the other four panels.
	/// </summary>
	private void ClickForging()
	{
        if (__HeroEquip == null)
        {
            return;
        }

		RefFunctionOpen refFuntionOpen = RefFunctionOpen.GetRefData((int) FunctionOpenType.EquipSmelting);
		if (refFuntionOpen.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
		{
			// The level tip comes from string.Format over the localized pattern, whereas
			// ClickRefine and ClickGlyphs pass the level into GetLang.
			string msgContent = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"),
				refFuntionOpen.TeamLevelNeed);
			GameMessage.TipsMessage(msgContent, 200, 1);
			return;
		}

		// CurShowEquip is assigned before the window opens. Each panel-opening path in this class
		// sets it first.
		Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
		//打开装备升级
		Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
		Singleton<UIWindowController>.Instance.OpenWindow("EquipUpgradeWin");
		ChangeButtonSelect(ButtonSelectType.Forging);
	}

	/// <summary>
	/// Refine button: gated by the EquipRefine team level. Unlike ClickForging, it opens the refine
	/// panel before closing the others.
	/// </summary>
	private void ClickRefine()
	{
        if (__HeroEquip == null)
        {
            return;
        }
        
		if (Singleton<CharacterMgr>.Instance.TeamLevel.Value <
		    RefFunctionOpen.GetRefData((int) FunctionOpenType.EquipRefine).TeamLevelNeed)
		{
			int level = RefFunctionOpen.GetRefData((int) FunctionOpenType.EquipRefine).TeamLevelNeed;
			GameMessage.TipsMessage(GameMessage.GetLang("FunctionOpenLevelLimit", level), 200, 1);
			return;
		}

		Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
		//打开装备精炼界面
		Singleton<UIWindowController>.Instance.OpenWindow("EquipRefineWin");
		Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
		ChangeButtonSelect(ButtonSelectType.Refine);
	}

	/// <summary>
	/// Glyph button: passes two checks in turn, team level against SpecialStone and then item
	/// quality of at least 4, and shows a tip and stops on the first one that fails.
	/// </summary>
	private void ClickGlyphs()
	{
        if (__HeroEquip == null)
        {
            return;
        }
        
		if (Singleton<CharacterMgr>.Instance.TeamLevel.Value <
		    RefFunctionOpen.GetRefData((int) FunctionOpenType.SpecialStone).TeamLevelNeed)
		{
			int level = RefFunctionOpen.GetRefData((int) FunctionOpenType.SpecialStone).TeamLevelNeed;
			GameMessage.TipsMessage(GameMessage.GetLang("FunctionOpenLevelLimit", level), 200, 1);
			return;
		}

		// Assigned before the quality check, so CurShowEquip points at this item even when the
		// quality tip is shown and no panel opens.
		Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
		if (__HeroEquip.Item.UniformRefdata.Quality < 4)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("EquipGlyphsQualityReq"), 200, 1);
			return;
		}

		Singleton<UIWindowController>.Instance.OpenWindow("EquipGlyphsWin");
		Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
		ChangeButtonSelect(ButtonSelectType.Glyphs);
	}

	/// <summary>
	/// Enhance button: has no level gate and opens EquipStrengthenWin for any item in the slot.
	/// </summary>
	private void ClickUpgrade()
	{
        if (__HeroEquip == null)
        {
            return;
        }
        
		Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
		//打开装备强化界面
		Singleton<UIWindowController>.Instance.OpenWindow("EquipStrengthenWin");
		Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
		ChangeButtonSelect(ButtonSelectType.Upgrade);
	}


	/// <summary>
	/// Info button: opens the item tooltip and closes the other four panels.
	/// </summary>
	private void OnClcikInfo()
	{
        if (__HeroEquip == null)
        {
            return;
        }
        
		Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
		//打开装备提示界面
		Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
		Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");
		Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
		ChangeButtonSelect(ButtonSelectType.Info);
	}


	/// <summary>
	/// Slot click, with three cases. On an empty slot it tries to equip from the backpack. On the
	/// slot already selected it deselects and closes all panels. On any other slot it selects this
	/// one and opens a panel for it.
	/// </summary>
	private void Btn_Bg_OnClick()
	{
		// Both slot controls go to UGUITool.IgnoreRaycast with 0.5 before any state changes.
		UGUITool.IgnoreRaycast(__EventBg.gameObject, 0.5f);
		UGUITool.IgnoreRaycast(__BtnAdd.gameObject, 0.5f);

		// Clears the highlight first; the branches that open or keep a panel set it again.
		ChangeButtonSelect(ButtonSelectType.None);
		if (__HeroEquip == null)
		{
			HeroEquipWin.CurEquip = null;//空格子也要清空  否则武器tips上的CurEquip会出问题
			DoEquip();
			ParentWin.HideAllButtonList();
		}
		else
		{
            // A second click on the selected slot compares by reference with the static CurEquip
            // and toggles the selection off.
            if (HeroEquipWin.CurEquip == __HeroEquip)
            {
                HeroEquipWin.CurEquip = null;
                SetButtonList(false);
                Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
                Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
                Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
                Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
            }
            else
            {
                // The soul craft windows are closed only when switching to a different slot.
                Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
                Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
                HeroEquipWin.CurEquip = __HeroEquip;
                Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
                ParentWin.HideAllButtonList();
                SetButtonList(true);
                // A panel is picked automatically only when none of the five is open. If one is
                // already open it stays open, and the new CurShowEquip is what it receives.
                if (!Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin")
                    && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipStrengthenWin")
                    && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipRefineWin")
                    && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipUpgradeWin")
                    && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipGlyphsWin"))
                {
                    // 第一级菜单的状态判断
                    // 根据当前的状态显示不同的界面  优先级info》UpGrade》Refine》starUp》Glyphs
                    HeroEquip recommend = Singleton<ItemManager>.Instance.GetRecommendEquip(__Slot, __HeroEquip);
                    // The first matching check wins, in this order: a different recommended item,
                    // then enhance, refine, star-up and glyph availability. The same four checks
                    // drive the red dots in RefreshRedTag.
                    if ((recommend != null) && recommend.InstanceId != __HeroEquip.InstanceId)
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
                        ChangeButtonSelect(ButtonSelectType.Info);
                        return;
                    }
                    else if (__HeroEquip.CheckCanUpgrade())
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("EquipStrengthenWin");
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
                        ChangeButtonSelect(ButtonSelectType.Upgrade);
                        return;
                    }
                    else if (__HeroEquip.CheckCanRefine())
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("EquipRefineWin");
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
                        ChangeButtonSelect(ButtonSelectType.Refine);
                        return;
                    }
                    else if (__HeroEquip.CheckequipUpStar())
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("EquipUpgradeWin");
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
                        ChangeButtonSelect(ButtonSelectType.Forging);
                        return;
                    }
                    else if (__HeroEquip.CheckequipGly())
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("EquipGlyphsWin");
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
                        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
                        ChangeButtonSelect(ButtonSelectType.Glyphs);
                        return;
                    }
                }
                // Reached when a panel was already open or no check above matched. The tooltip
                // opens only if no panel is open, and then the highlight follows whichever panel
                // is open, testing the tooltip first.
                if (!Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin")
                    && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipStrengthenWin")
                    && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipRefineWin")
                    && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipUpgradeWin")
                    && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipGlyphsWin"))
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");
                }
                if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin"))
                {
                    ChangeButtonSelect(ButtonSelectType.Info);
                }
                else if (Singleton<UIWindowController>.Instance.IsWindowOpened("EquipStrengthenWin"))
                {
                    ChangeButtonSelect(ButtonSelectType.Upgrade);
                }
                else if (Singleton<UIWindowController>.Instance.IsWindowOpened("EquipRefineWin"))
                {
                    ChangeButtonSelect(ButtonSelectType.Refine);
                }
                else if (Singleton<UIWindowController>.Instance.IsWindowOpened("EquipUpgradeWin"))
                {
                    ChangeButtonSelect(ButtonSelectType.Forging);
                }
                else if (Singleton<UIWindowController>.Instance.IsWindowOpened("EquipGlyphsWin"))
                {
                    ChangeButtonSelect(ButtonSelectType.Glyphs);
                }
            }
		}
	}

	/// <summary>
	/// Asks ItemManager to fill this slot's HeroEquipSlot. When that returns false, it shows the
	/// NoEquip tip and closes every equipment and soul craft window.
	/// </summary>
	private void DoEquip()
	{
		HeroEquipSlot equipSlot = Singleton<ItemManager>.Instance.GetEquipSlotByType(__Slot);
		if (!Singleton<ItemManager>.Instance.DoEquip(equipSlot))
		{
			GameMessage.TipsMessage(GameMessage.GetLang("NoEquip"), 200, 1);
			Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
		}
	}

	/// <summary>
	/// Showing only toggles the button row and its background. Hiding also closes four panels.
	/// </summary>
	public void SetButtonList(bool _display)
	{
		__BtnRoot.SetActive(_display);
		__BtnRootBg.SetActive(_display);
		if (!_display)
		{
			Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
			Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
		}
	}

	/// <summary>
	/// Red dots: with no item, all seven indicators are hidden. Otherwise the notice and the info
	/// dot mark a better recommended item, and each action dot follows its own check.
	/// </summary>
	public void RefreshRedTag()
	{
		if (__HeroEquip == null)
		{
			__UpTip.SetActive(false);
			__RedTag3.SetActive(false);
			__RedTag1.SetActive(false);
			__RedTag2.SetActive(false);
			Img_RedPoint_Refine.SetActive(false);
			Img_RedPoint_StarUp.SetActive(false);
			Img_RedPoint_Gly.SetActive(false);
			return;
		}

		HeroEquip recommend = Singleton<ItemManager>.Instance.GetRecommendEquip(__Slot, __HeroEquip);
		// Both the notice and the info dot appear only when a recommendation exists and its
		// InstanceId differs from the current item's.
		__UpTip.SetActive((recommend != null) && !(recommend.InstanceId == __HeroEquip.InstanceId));
		__RedTag3.SetActive((recommend != null) && !(recommend.InstanceId == __HeroEquip.InstanceId));

		bool flagUpGrade = false;
		bool flagRefine = false;
		bool flagUpStar = false;
		bool flagGly = false;
		if (__HeroEquip != null)
		{
			flagUpGrade = __HeroEquip.CheckCanUpgrade();
			flagRefine = __HeroEquip.CheckCanRefine();
			flagUpStar = __HeroEquip.CheckequipUpStar();
			flagGly = __HeroEquip.CheckequipGly();
		}

		// The slot-level dot is the OR of the four action checks, so it shows whenever any button
		// has a dot.
		__RedTag1.SetActive(flagUpGrade || flagRefine || flagUpStar || flagGly);
		__RedTag2.SetActive(flagUpGrade);
		Img_RedPoint_Refine.SetActive(flagRefine);
		Img_RedPoint_StarUp.SetActive(flagUpStar);
		Img_RedPoint_Gly.SetActive(flagGly);
	}

	/// <summary>
	/// Clears the button highlight on slots that hold an item; empty slots ignore the message.
	/// </summary>
	private void OnHideAllEquipButtonSelectState(params object[] _objs)
	{
		if (__HeroEquip == null)
		{
			return;
		}
		ChangeButtonSelect(ButtonSelectType.None);
	}

	/// <summary>
	/// After an enhance finishes, only the enhance text and the red dots are redrawn.
	/// </summary>
	private void OnEquipUpgradeFinish(params object[] _objs)
	{
		if (__HeroEquip == null)
		{
			return;
		}
		RefreshStrengthLevel();
		RefreshRedTag();
	}


	/// <summary>
	/// Handles both the hero equipment window closing and the strengthen window closing: it clears
	/// the highlight and recomputes the red dots.
	/// </summary>
	private void OnHeroEquipWinClose(params object[] _objs)
	{
		if (__HeroEquip == null)
		{
			return;
		}
		ChangeButtonSelect(ButtonSelectType.None);
		RefreshRedTag();
	}

	/// <summary>
	/// Puts all five buttons back to their rest state, then marks the chosen one; None leaves them
	/// all at rest. Info, UpGrade and Refine rest with Img_Icon hidden and Img_Icon_Selected shown,
	/// and selection swaps the two. Forging and Glyphs rest the other way round and show
	/// Img_Icon_Selected when selected. Only the chosen button shows its selection background.
	/// </summary>
	private void ChangeButtonSelect(ButtonSelectType _type)
	{
		Img_Btn_Selected_Info.gameObject.SetActive(false);
		Img_Icon_Info.gameObject.SetActive(false);
		Img_Icon_Selected_Info.gameObject.SetActive(true);

		Img_Btn_Selected_UpGrade.gameObject.SetActive(false);
		Img_Icon_UpGrade.gameObject.SetActive(false);
		Img_Icon_Selected_UpGrade.gameObject.SetActive(true);

		Img_Btn_Selected_Refine.gameObject.SetActive(false);
		Img_Icon_Refine.gameObject.SetActive(false);
		Img_Icon_Selected_Refine.gameObject.SetActive(true);

		Img_Btn_Selected_Forging.gameObject.SetActive(false);
		Img_Icon_Forging.gameObject.SetActive(true);
		Img_Icon_Selected_Forging.gameObject.SetActive(false);

		Img_Btn_Selected_Glyphs.gameObject.SetActive(false);
		Img_Icon_Glyphs.gameObject.SetActive(true);
		Img_Icon_Selected_Glyphs.gameObject.SetActive(false);
		switch (_type)
		{
			default:
				break;
			case ButtonSelectType.Refine:
				Img_Btn_Selected_Refine.gameObject.SetActive(true);
				Img_Icon_Refine.gameObject.SetActive(true);
				Img_Icon_Selected_Refine.gameObject.SetActive(false);
				break;
			case ButtonSelectType.Upgrade:
				Img_Btn_Selected_UpGrade.gameObject.SetActive(true);
				Img_Icon_UpGrade.gameObject.SetActive(true);
				Img_Icon_Selected_UpGrade.gameObject.SetActive(false);
				break;
			case ButtonSelectType.Info:
				Img_Btn_Selected_Info.gameObject.SetActive(true);
				Img_Icon_Info.gameObject.SetActive(true);
				Img_Icon_Selected_Info.gameObject.SetActive(false);
				break;
			case ButtonSelectType.Forging:
				Img_Btn_Selected_Forging.gameObject.SetActive(true);
				Img_Icon_Forging.gameObject.SetActive(false);
				Img_Icon_Selected_Forging.gameObject.SetActive(true);
				break;
			case ButtonSelectType.Glyphs:
				Img_Btn_Selected_Glyphs.gameObject.SetActive(true);
				Img_Icon_Glyphs.gameObject.SetActive(false);
				Img_Icon_Selected_Glyphs.gameObject.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// _objs[0] is read as an int InstanceId. Only the slot whose item matches plays the effect on
	/// its icon, so every other slot ignores the message.
	/// </summary>
	private void OnPlayEffect(params object[] _objs)
	{
		if (_objs != null && _objs[0] != null && __HeroEquip != null)
		{
			if ((int)_objs[0] == __HeroEquip.InstanceId)
			{
				Singleton<SFXPlay>.Instance.PlayUIEffect(__EquipIcon.gameObject, "E_UI_HeroEquip");
			}
		}
	}


	//更新英雄属性面板上的槽位状态
	void OnHeroInfoWinEquipStateChange(params object[] _objs)
	{
		RefreshRedTag();
	}

	/// <summary>
	/// A star change can alter both the star sprites and the available actions, so both are
	/// redrawn.
	/// </summary>
	private void OnStarLevelChange(params object[] _objs)
	{
		RefreshStarLevel();
		RefreshRedTag();
	}

	/// <summary>
	/// The team-level message only re-runs the red-dot checks.
	/// </summary>
	private void OnEquipLevelChange(params object[] _objs)
	{
		RefreshRedTag();
	}

	/// <summary>
	/// A glyph stage change only re-runs the red-dot checks.
	/// </summary>
	private void OnEquipGlyStageChange(params object[] _objs)
	{
		RefreshRedTag();
	}

	/// <summary>
	/// Red dots update at once, while the refine text updates one second later. The coroutine runs
	/// on the CoDelegator singleton because this class is not a MonoBehaviour and cannot start
	/// coroutines itself.
	/// </summary>
	private void OnRefineLevelChange(params object[] _objs)
	{
		SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(RefreshRefineLevelWaitForSeconds());
		RefreshRedTag();
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so the delay stretches or stops with Time.timeScale.
	/// </summary>
	IEnumerator RefreshRefineLevelWaitForSeconds()
	{
		yield return new WaitForSeconds(1);
		RefreshRefineLevel();
	}
	/// <summary>
	/// Stops any effect SFXPlay is running on the icon object, such as the one OnPlayEffect starts.
	/// </summary>
	private void StopAllEffect()
	{
		Singleton<SFXPlay>.Instance.Stop(__EquipIcon.gameObject);
	}

	/// <summary>
	/// Selects this slot and jumps straight to a panel. Upgrade opens EquipStrengthenWin, Refine
	/// opens EquipRefineWin and StarUp opens EquipUpgradeWin. Any other type leaves only the button
	/// row shown, with the tooltip and soul craft windows closed.
	/// </summary>
	public void QuicklySkipByEquipMaster(EquipMasterType _type)
	{
		HeroEquipWin.CurEquip = __HeroEquip;
		ParentWin.HideAllButtonList();
		SetButtonList(true);
		Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
		switch (_type)
		{
			case EquipMasterType.EquipUpgrade:
				ChangeButtonSelect(ButtonSelectType.Upgrade);
				Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
				Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
				Singleton<UIWindowController>.Instance.OpenWindow("EquipStrengthenWin");
				break;
			case EquipMasterType.EquipRefine:
				ChangeButtonSelect(ButtonSelectType.Refine);
				Singleton<UIWindowController>.Instance.OpenWindow("EquipRefineWin");
				Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
				Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
				break;
			case EquipMasterType.EquipStarUp:
				ChangeButtonSelect(ButtonSelectType.Forging);
				Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
				Singleton<UIWindowController>.Instance.OpenWindow("EquipUpgradeWin");
				Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
				break;
		}
	}
}
