/*
 * Holds one hero equipment slot: its equipment type plus UniRx reactive properties for the
 * equipped item and the hint state, so subscribers can react when either one changes.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class HeroEquipSlot
{
    public enum SlotState
    {
		None = 0,
		//绿色+
		Equipable = 1,
		//红色向上箭头
		UpQualityable = 2,
		//蓝色向上箭头
		UpStarLvable = 3,
		//绿色向上箭头
		Enchantable = 4,
		//橙色向上箭头
		UpGemable = 5,
    }

    public EquipmentType type;

	private ReactiveProperty<HeroEquip> src_PORT_TYPE_heroEquip;
	public ReactiveProperty<HeroEquip> Equip { 
		get{ return src_PORT_TYPE_heroEquip; }
		private set { src_PORT_TYPE_heroEquip = value; }
	}

	private ReactiveProperty<SlotState> src_PORT_TYPE_slotState;
	public ReactiveProperty<SlotState> State { 
		get{ return src_PORT_TYPE_slotState; }
		private set { src_PORT_TYPE_slotState = value; }
	}

	/// <summary>
	/// Both properties are built once here and have private setters, so callers update a slot
	/// through .Value; the defaults give an empty slot with no hint.
	/// </summary>
	public HeroEquipSlot(EquipmentType _type, HeroEquip _equip = null, SlotState _state = HeroEquipSlot.SlotState.None)
	{
		type = _type;
		Equip = new ReactiveProperty<HeroEquip>(_equip);
		State = new ReactiveProperty<SlotState>(_state);
	}
}
