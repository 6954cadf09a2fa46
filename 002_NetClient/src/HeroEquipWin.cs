/*
 * Drives a hero equipment window with four normal gear slot groups and two hallows slot groups.
 * OnInitGUI creates the groups once and binds each to its child object. Each open assigns the slot
 * types and lock state from the team level, and AddSubscribe pushes each ItemManager slot's
 * equipped item into its group. Closing shuts the related equipment sub-windows, then
 * uninitializes every group.
 */
using static HeroModule;
using System;
using UniRx;
using UnityEngine;

public class HeroEquipWin : UIBaseWindow
{
	/// <summary>
	/// Indices 0 to 3 map, in order, to the weapon, armor, leg and belt children, types and
	/// ItemManager slots below.
	/// </summary>
	public EquipSelectGroup[] __NormalEquip = new EquipSelectGroup[4];

	/// <summary>
	/// Index 0 pairs with Pyx01 and index 1 with Pyx02, both in the child objects and the slot
	/// streams.
	/// </summary>
	public HallowsSelectGroup[] HallowsEquip = new HallowsSelectGroup[2];

	public static HeroEquip CurEquip;

	private BoHero __Hero;

	/// <summary>
	/// Holds the same child object as __NormalEquip[0], so it can be shown or hidden as a whole.
	/// </summary>
	private GameObject TopEquipSlot;

	protected override void OnInitGUI()
	{
		base.OnInitGUI();
		// The groups must be created here before InitComponent and before AddSubscribe builds
		// delegates on them.
		for (int i = 0; i < this.__NormalEquip.Length; i++)
		{
			this.__NormalEquip[i] = new EquipSelectGroup();
		}
		for (int j = 0; j < this.HallowsEquip.Length; j++)
		{
			this.HallowsEquip[j] = new HallowsSelectGroup();
		}
		this.TopEquipSlot = base.gameObject.GetChildControl<Transform>("Img_Mask/Go_EquipSlots/Go_EquipSlot_1").gameObject;
		this.__NormalEquip[0].InitComponent(base.gameObject.GetChildControl<Transform>("Img_Mask/Go_EquipSlots/Go_EquipSlot_1").gameObject);
		this.__NormalEquip[1].InitComponent(base.gameObject.GetChildControl<Transform>("Img_Mask/Go_EquipSlots/Go_EquipSlot_2").gameObject);
		this.__NormalEquip[2].InitComponent(base.gameObject.GetChildControl<Transform>("Img_Mask/Go_EquipSlots/Go_EquipSlot_3").gameObject);
		this.__NormalEquip[3].InitComponent(base.gameObject.GetChildControl<Transform>("Img_Mask/Go_EquipSlots/Go_EquipSlot_4").gameObject);
		this.HallowsEquip[0].InitComponent(base.gameObject.GetChildControl<Transform>("Img_Mask/Go_EquipSlots/Go_HallowsSlot_1").gameObject);
		this.HallowsEquip[1].InitComponent(base.gameObject.GetChildControl<Transform>("Img_Mask/Go_EquipSlots/Go_HallowsSlot_2").gameObject);
	}

	protected override void OnPreOpen()
	{
		base.OnPreOpen();
		// Types are set again on every open, after OnAfterClose has uninitialized the groups.
		this.__NormalEquip[0].Init(EquipmentType.Weapon, this);
		this.__NormalEquip[1].Init(EquipmentType.Armor, this);
		this.__NormalEquip[2].Init(EquipmentType.Leg, this);
		this.__NormalEquip[3].Init(EquipmentType.Belt, this);
		this.HallowsEquip[0].Init(EquipmentType.Pyx01, this);
		this.HallowsEquip[1].Init(EquipmentType.Pyx02, this);
		for (int i = 0; i < this.__NormalEquip.Length; i++)
		{
			// Each group gets the current team level and decides for itself whether its slot is
			// unlocked.
			this.__NormalEquip[i].IsCanUnLock(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
		}
		for (int j = 0; j < this.HallowsEquip.Length; j++)
		{
			this.HallowsEquip[j].IsCanUnLock(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
		}
	}

	protected override void AddSubscribe()
	{
		base.AddSubscribe();
		this.subscribe.Add(BizHero.SubscribeCurrentHeroId(new Action<int>(this.OnCurrentHeroChange)));
		// Each delegate is bound to the group instance stored at subscription time. Replacing an
		// array element later would leave the stream updating the old group.
		this.subscribe.Add(Singleton<ItemManager>.Instance.WeaponSlot.Equip.Subscribe(new Action<HeroEquip>(this.__NormalEquip[0].SetGroupValue)));
		this.subscribe.Add(Singleton<ItemManager>.Instance.ArmorSlot.Equip.Subscribe(new Action<HeroEquip>(this.__NormalEquip[1].SetGroupValue)));
		this.subscribe.Add(Singleton<ItemManager>.Instance.LegSlot.Equip.Subscribe(new Action<HeroEquip>(this.__NormalEquip[2].SetGroupValue)));
		this.subscribe.Add(Singleton<ItemManager>.Instance.BeltSlot.Equip.Subscribe(new Action<HeroEquip>(this.__NormalEquip[3].SetGroupValue)));
		this.subscribe.Add(Singleton<ItemManager>.Instance.Pyx01Slot.Equip.Subscribe(new Action<HeroEquip>(this.HallowsEquip[0].SetGroupValue)));
		this.subscribe.Add(Singleton<ItemManager>.Instance.Pyx02Slot.Equip.Subscribe(new Action<HeroEquip>(this.HallowsEquip[1].SetGroupValue)));
	}

	protected override void OnPreClose()
	{
		base.OnPreClose();
		// Passing false to every CloseWindow call leaves none of the equipment sub-windows open
		// once this window closes.
		Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
		Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
	}

	protected override void OnAfterClose()
	{
		base.OnAfterClose();
		// Runs after the close, undoing the per-open Init so the next OnPreOpen starts fresh.
		for (int i = 0; i < this.__NormalEquip.Length; i++)
		{
			this.__NormalEquip[i].UnInit();
		}
		for (int j = 0; j < this.HallowsEquip.Length; j++)
		{
			this.HallowsEquip[j].UnInit();
		}
	}

	private void Btn_EquipMaster_OnClick()
	{
		// The tip shows only when at least one normal slot and at least one pyx slot are both
		// empty. For example, with the weapon missing but both pyx slots filled, EquipMasterWin
		// still opens.
		if (Singleton<ItemManager>.Instance.WeaponSlot.Equip.Value == null || Singleton<ItemManager>.Instance.ArmorSlot.Equip.Value == null || Singleton<ItemManager>.Instance.LegSlot.Equip.Value == null || Singleton<ItemManager>.Instance.BeltSlot.Equip.Value == null)
		{
			if (Singleton<ItemManager>.Instance.Pyx01Slot.Equip.Value == null || Singleton<ItemManager>.Instance.Pyx02Slot.Equip.Value == null)
			{
				GameMessage.TipsMessage(GameMessage.GetLang("ForgeOpenTips_1"), 200f, 1f);
				return;
			}
		}
		Singleton<UIWindowController>.Instance.OpenWindow("EquipMasterWin", null, null);
	}

	/// <summary>
	/// The heroId is ignored. Any hero switch collapses the button lists of all six groups.
	/// </summary>
	private void OnCurrentHeroChange(int heroId)
	{
		for (int i = 0; i < this.__NormalEquip.Length; i++)
		{
			this.__NormalEquip[i].SetButtonList(false);
		}
		for (int j = 0; j < this.HallowsEquip.Length; j++)
		{
			this.HallowsEquip[j].SetButtonList(false);
		}
	}

	public void HideAllButtonList()
	{
		for (int i = 0; i < this.__NormalEquip.Length; i++)
		{
			this.__NormalEquip[i].SetButtonList(false);
		}
		for (int j = 0; j < this.HallowsEquip.Length; j++)
		{
			this.HallowsEquip[j].SetButtonList(false);
		}
	}

	/// <summary>
	/// Toggles the first weapon slot's object directly, separate from that group's own state.
	/// </summary>
	public void SetTopEquipSlotActive(bool _value)
	{
		this.TopEquipSlot.SetActive(_value);
	}
}
