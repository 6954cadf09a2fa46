/*
 * Keeps the client's copy of equipment, equipment shards, runes and other item stacks, and drives
 * the requests behind the equipment, gem star-up, refine, relic and glyph screens. Worn equipment
 * is kept in HeroEquipDict and unworn equipment in EquipBackpackDict, both keyed by instance id,
 * and six slot objects show the current hero's worn pieces. Most operations act on CurShowEquip.
 * They send a request through ProtoSender and keep the context the reply needs (instance ids, slot
 * ids, callbacks) in fields, so each kind of request holds one pending context at a time. Replies
 * update the local data, recalculate hero properties and red points, and notify the UI through
 * events, WinMsg or MsgSender. Initialize must run first, because it creates the reactive
 * properties and registers the server notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// Public members are read by UI code. Private fields mostly carry context from a request to the
/// reply callback that handles it.
/// </summary>
public class ItemManager : Singleton<ItemManager>
{
	public delegate void EquGlyphs();

	public delegate void EquipHandler();

	/// <summary>
	/// Used by ItemUnloadGen and ItemAutoGen. The argument is the gem item id that left or entered
	/// a slot.
	/// </summary>
	public delegate void ItemEquipUpgrade(int _vale);

	public delegate void ItemEqustarEffect();

	/// <summary>
	/// Used by FinishedStar and FinishedPhase, whose handlers receive the equipment on show.
	/// </summary>
	public delegate void ItemEqustarFinished(HeroEquip _equip);

	/// <summary>
	/// Raised with the stack whose count changed, including a stack that has just been removed from
	/// its dictionary.
	/// </summary>
	public delegate void ItemStackChangeHandler(ItemStack _itemStack);

	public delegate void UniqueWeaponUpgrade(int _vale);

	public const int EQUIPSLOT_COUNT = 8;

	/// <summary>
	/// Number of gem kinds. Gem item ids start at 16, so with 4 kinds the ids are 16 to 19. A gem's
	/// index in Genlist, in the success-rate table and in EquipGenItem is its id minus 16.
	/// </summary>
	public int MAX_Gen = 4;

	public ReactiveProperty<bool> IsLimit = new ReactiveProperty<bool>();

	public int _costGlod;

	/// <summary>
	/// Star and phase targeted by the next star-up attempt, set by GetNextStarorStarPhase. Gem
	/// success rates are looked up with this pair.
	/// </summary>
	public int NextStar;

	public int NextPphase;

	/// <summary>
	/// Number of phases per star at the current star, worked out in GetNextStarorStarPhase. A value
	/// of 1 means the star has no phases, so the next step is the next star.
	/// </summary>
	public float flat = 1f;

	/// <summary>
	/// Set to true when a star gain is reported to EqustarSucceed listeners.
	/// </summary>
	public bool isEqustarSucceed;

	/// <summary>
	/// Gem slots of the star-up screen. Each SlotItem holds a gem item id, and 0 marks an empty
	/// slot.
	/// </summary>
	public List<Go_EquipSlot> EquipStarList = new List<Go_EquipSlot>();

	/// <summary>
	/// Gem entries indexed by gem id minus 16. Only GenNum is read here, when gems are put back
	/// into slots after a star reply.
	/// </summary>
	public List<Go_EquipGenItem> EquipGenItem = new List<Go_EquipGenItem>();

	/// <summary>
	/// Summed success rate of the slotted gems, where 1 means 100 percent. This class lowers it in
	/// UnloadGen and sets it to 0 after each star reply; no code in this class raises it.
	/// </summary>
	public ReactiveProperty<float> StarFate = new ReactiveProperty<float>(0f);

	/// <summary>
	/// Cleared when auto-refill after a star reply finds that one of the previous gems is out of
	/// stock. That triggers the stone-change tip.
	/// </summary>
	private bool Isrepeat = true;

	/// <summary>
	/// Stock per gem kind (index is id minus 16), loaded by GetAllGen. AutoUpgrade adjusts it as it
	/// moves gems into and out of slots; the real item counts are not touched.
	/// </summary>
	private List<int> Genlist = new List<int>();

	/// <summary>
	/// Slot contents captured when a star request is sent, one entry per slot including zeros. This
	/// lets the reply put the same gem back into the same slot.
	/// </summary>
	private List<int> OldSlotList = new List<int>();

	/// <summary>
	/// Called with false when the star request is rejected, and with true after a successful reply
	/// has been applied.
	/// </summary>
	private Action<bool> EquipAddStarCallBack;

	private int oldUniqueWeaponLevel;

	/// <summary>
	/// Hero whose unique weapon upgrade is pending. The reply refreshes this hero's red point.
	/// </summary>
	private int curHero;

	private Action<bool> uniqueUpCallBack;

	private Action<bool> compoundEquipCallBack;

	/// <summary>
	/// Pieces sent for smelting. They are removed from the local dictionaries when the smelt
	/// succeeds.
	/// </summary>
	private List<HeroEquip> Compoundequip = new List<HeroEquip>();

	/// <summary>
	/// Instance ids of the pieces being smelted, in the same order as Compoundequip. This is the
	/// list sent to the server.
	/// </summary>
	private List<int> CompoundequipID = new List<int>();

	/// <summary>
	/// Item id and count chosen as the main smelt result, returned as a stack by GetCompoundItemID.
	/// </summary>
	private int CompoundItemID;

	private int CompoundItemNum;

	private int AllItemNum;

	/// <summary>
	/// Item and equipment results of the last successful smelt, taken unchanged from the reply.
	/// </summary>
	private List<NetClient.OtherItem2> compoundItem = new List<NetClient.OtherItem2>();

	private List<NetClient.EquipInfo1> compoundequip = new List<NetClient.EquipInfo1>();

	private Action<bool> compoundMaterialsCallBack;

	/// <summary>
	/// Results of the last successful material smelt, copied entry by entry from the reply.
	/// </summary>
	private List<NetClient.OtherItem2> MaterialsItemStack = new List<NetClient.OtherItem2>();

	/// <summary>
	/// The six slot objects show the current hero's worn equipment. They are created once in
	/// InitEquipPart and refilled when the current hero changes.
	/// </summary>
	public HeroEquipSlot WeaponSlot;

	public HeroEquipSlot ArmorSlot;

	public HeroEquipSlot LegSlot;

	public HeroEquipSlot BeltSlot;

	public HeroEquipSlot Pyx01Slot;

	public HeroEquipSlot Pyx02Slot;

	/// <summary>
	/// Equipment worn by any hero, keyed by instance id. The wear and unfix replies move pieces
	/// between this dictionary and EquipBackpackDict.
	/// </summary>
	public Dictionary<int, HeroEquip> HeroEquipDict = new Dictionary<int, HeroEquip>();

	/// <summary>
	/// Equipment that no hero wears, keyed by instance id. Backpack counts, candidate lists and
	/// slot states are computed from it.
	/// </summary>
	public Dictionary<int, HeroEquip> EquipBackpackDict = new Dictionary<int, HeroEquip>();

	/// <summary>
	/// Equipment shard stacks keyed by item id. SetEquipShardCount removes an entry once its count
	/// drops to 0 or below.
	/// </summary>
	public Dictionary<int, ItemStack> EquipShardDict = new Dictionary<int, ItemStack>();

	private HeroEquip beCoverHeroEquip;

	private List<IDisposable> subscribe = new List<IDisposable>();

	public List<int> SelectedPyxUpMaterialList = new List<int>();

	private bool isInit;

	/// <summary>
	/// Set while a wear, replace or unfix request waits for its reply. DoReplaceEquip and
	/// DoUnfixEquip return early while it is set, and each of the three replies clears it whatever
	/// its code.
	/// </summary>
	private bool isInquiring;

	/// <summary>
	/// Instance ids remembered by the wear and unfix requests for their replies. The value is -1
	/// when no equipment was on show to be replaced.
	/// </summary>
	private int instanceId_beCoverEquip = -1;

	private int instanceId_WearEquip = -1;

	private int instanceId_UnfixEquip = -1;

	/// <summary>
	/// Subscription to current-hero changes, made in InitEquipPart and disposed in UnInitEquipPart.
	/// </summary>
	private IDisposable curHeroScribe;

	/// <summary>
	/// Last hero the slots were filled for; OnCurrentHeroChange ignores a repeat of it. It is reset
	/// to -1 on uninit so that the first change after a new init is handled.
	/// </summary>
	public int oldHeroId = -1;

	/// <summary>
	/// Glyph slot chosen for upgrading. GlyphsUp sends its slot id and item id, and the reply
	/// writes the new level back to it.
	/// </summary>
	public EquipSlotGlyphs CurGlyphs;

	/// <summary>
	/// Slot id that the unlock reply marks as unlocked. Callers set it before calling SlotUnlock,
	/// which does not set it itself.
	/// </summary>
	public int CurUnlock = 1;

	/// <summary>
	/// Slot id passed to Inlay. The reply writes the pending random glyph into the glyph with this
	/// SlotID.
	/// </summary>
	private int CurInlayID;

	/// <summary>
	/// Tells the storage reply which request it answers. False: the pending random glyph goes into
	/// storage. True: an inlaid glyph leaves its slot for storage.
	/// </summary>
	private bool IsInlayTemporary;

	/// <summary>
	/// Count of unlocked glyph slots on the shown equipment, filled by GetAlreadyunlock. The
	/// replace reply scans only this many glyph slots.
	/// </summary>
	public int CurAlreadyunlock;

	/// <summary>
	/// Copy of the shown equipment's pending random glyph id for the UI. 0 means no glyph is
	/// pending.
	/// </summary>
	public ReactiveProperty<int> WinGlyphsRandom = new ReactiveProperty<int>(0);

	/// <summary>
	/// Storage slot, inlay slot and target slot remembered by TakeOut, InlayTemporaryStorage and
	/// Replace for their replies.
	/// </summary>
	private int TakeOutSlot;

	private int TemporaryStorageID;

	private int ReplaceOnID;

	private RefGlyphsUnlock Unlockinfo;

	private Action<bool> itemUseCallBack;

	private Action<bool> selectBagUseCallBack;

	/// <summary>
	/// Item id of the exp book being bought. The success message carries it.
	/// </summary>
	private int expBookId;

	private Action<bool> GetOnlineRewardsCallback;

	/// <summary>
	/// VIP level of the gift being claimed. It is passed to the Lua privilege controller when the
	/// claim succeeds.
	/// </summary>
	private int curVipLevel;

	private Action<bool> vipBuyGiftCallBack;

	private Action<bool> orangeEqupPurchaseCallBack;

	private Action<bool> itemExchangeCallBack;

	/// <summary>
	/// Stacks for item types that have no dictionary of their own, keyed by item id. Entries whose
	/// count reaches 0 or less are removed.
	/// </summary>
	public Dictionary<int, ItemStack> OtherItemDict = new Dictionary<int, ItemStack>();

	/// <summary>
	/// Rune and rune shard stacks keyed by item id.
	/// </summary>
	public Dictionary<int, ItemStack> RuneDict = new Dictionary<int, ItemStack>();

	/// <summary>
	/// Raised with the gem id after UnloadGen has subtracted that gem's rate from StarFate.
	/// </summary>
	public event ItemEquipUpgrade ItemUnloadGen;

	/// <summary>
	/// Raised with the gem id each time AutoUpgrade or the star reply's auto-refill puts a gem into
	/// a slot.
	/// </summary>
	public event ItemEquipUpgrade ItemAutoGen;

	/// <summary>
	/// FinishedStar and FinishedPhase are raised only through RefreshStar and RefreshPhase, with
	/// the equipment on show.
	/// </summary>
	public event ItemEqustarFinished FinishedStar;

	public event ItemEqustarFinished FinishedPhase;

	public event ItemEqustarEffect EqustarSucceed;

	public event ItemEqustarEffect EquPhaseSucceed;

	public event ItemEqustarEffect EquSlotStarFaild;

	public event ItemEqustarEffect EquSlotStarSucceed;

	public event UniqueWeaponUpgrade WeaponUpgrade;

	/// <summary>
	/// Raised after equipment is added or moved between the two dictionaries. InitEquipPart
	/// subscribes OnAddHeroEquip, which refreshes the backpack view and the slot states.
	/// </summary>
	public event EquipHandler AddHeroEquipEvent;

	/// <summary>
	/// Raised after equipment is removed. InitEquipPart subscribes OnDeleteHeroEquip to it.
	/// </summary>
	public event EquipHandler DelHeroEquipEvent;

	public event EquGlyphs GetEquGlyphsRandomEvent;

	public event EquGlyphs GetEquGlyphsSlotEvent;

	public event EquGlyphs EquGlyphsUpWin;

	public event EquGlyphs EquGlyphsUnlock;

	public event EquGlyphs EquGlyphsTakeout;

	public event EquGlyphs EquTakeorInEffect;

	public event EquGlyphs EquChipShow;

	/// <summary>
	/// Raised by the shard, rune and other-item count setters. InitOtherPart subscribes
	/// OnOtherItemChange, which refreshes the backpack view.
	/// </summary>
	public event ItemStackChangeHandler ItemStackChangeEvent;

	/// <summary>
	/// Equipment that most operations act on. It is created in InitEquipPart, so it is null until
	/// Initialize has run; its Value is null when nothing is on show.
	/// </summary>
	public ReactiveProperty<HeroEquip> CurShowEquip { get; private set; }

	public ReactiveProperty<ItemStack> CurShowEquipShard { get; private set; }

	/// <summary>
	/// Pieces offered in the candidate window, built by GetEquipListByType.
	/// </summary>
	public ReactiveProperty<List<HeroEquip>> CandidateEquipList { get; private set; }

	/// <summary>
	/// Candidate picked for wearing. It starts as an empty HeroEquip and is set to null after a
	/// successful wear.
	/// </summary>
	public ReactiveProperty<HeroEquip> SelectedCandidateEquip { get; private set; }

	/// <summary>
	/// Common item currently on show, created in Initialize and set by DoShowAnConmmonItem.
	/// </summary>
	public ReactiveProperty<ItemStack> CurCommonItem { get; private set; }

	/// <summary>
	/// Puts the gem into the first empty slot only. If every slot is full, nothing changes and no
	/// event fires.
	/// </summary>
	public void SettingGen(int _vale)
	{
		for (int i = 0; i < EquipStarList.Count; i++)
		{
			if (EquipStarList[i].SlotItem.Value == 0)
			{
				EquipStarList[i].SlotItem.Value = (ushort)_vale;
				break;
			}
		}
	}

	/// <summary>
	/// Counts the slots that hold this gem id. Passing 0 counts the empty slots.
	/// </summary>
	public int SlotHaveNum(int _vale)
	{
		int count = 0;
		for (int i = 0; i < EquipStarList.Count; i++)
		{
			if (EquipStarList[i].SlotItem.Value == _vale)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// True as soon as any slot holds this gem id.
	/// </summary>
	public bool IspairGen(int _vale)
	{
		for (int i = 0; i < EquipStarList.Count; i++)
		{
			if (EquipStarList[i].SlotItem.Value == _vale)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Works out the next star-up target from the current star and phase. Example: star 3 phase 0
	/// gives flat 2 and target star 3 phase 1; star 3 phase 1 gives star 4 phase 0; star 2 phase 0
	/// gives flat 1 and star 3 phase 0.
	/// </summary>
	public void GetNextStarorStarPhase(int _vale, int _phaseVale)
	{
		// Stars 0 to 2 have no phases; then 2, 3, 4 and 5 phases per star for stars 3 to 4, 5, 6
		// to 10 and above.
		if (_vale <= 2)
		{
			flat = 1f;
		}
		else if (_vale == 3 || _vale == 4)
		{
			flat = 2f;
		}
		else if (_vale == 5)
		{
			flat = 3f;
		}
		else if (_vale >= 6 && _vale <= 10)
		{
			flat = 4f;
		}
		else
		{
			flat = 5f;
		}
		// With one phase per star the star goes up and the passed phase is kept. Otherwise the
		// phase rises until it reaches flat - 1, and the next step moves to the next star at phase
		// 0.
		if (flat == 1f)
		{
			_vale++;
		}
		else if (_phaseVale < flat - 1f)
		{
			_phaseVale++;
		}
		else
		{
			_vale++;
			_phaseVale = 0;
		}
		// The star is capped at the configured maximum and the phase at 5. So at max star the
		// target stays at the max.
		NextStar = Mathf.Clamp(_vale, 0, Singleton<GeneralDefine>.Instance.MaxEquStar);
		NextPphase = Mathf.Clamp(_phaseVale, 0, 5);
	}

	/// <summary>
	/// False when the shown equipment is already at max star. Otherwise true only if at least one
	/// gem slot is empty. Needs CurShowEquip.Value to be set.
	/// </summary>
	public bool IsCanSet()
	{
		if (CurShowEquip.Value.StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar)
		{
			return false;
		}
		bool result = false;
		for (int i = 0; i < EquipStarList.Count; i++)
		{
			if (EquipStarList[i].SlotItem.Value == 0)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Subtracts the gem's success rate for the current target from StarFate, then notifies
	/// listeners. Id 0 (an empty slot) is ignored. Example: id 17 uses SuccessRate[1].
	/// </summary>
	public void UnloadGen(int _vale)
	{
		if (_vale != 0)
		{
			RefEquipUpgrade refData = RefEquipUpgrade.GetRefData(NextStar, NextPphase);
			StarFate.Value -= refData.SuccessRate[_vale - 16];
			if (this.ItemUnloadGen != null)
			{
				this.ItemUnloadGen(_vale);
			}
		}
	}

	/// <summary>
	/// Sends a star-up request for the shown equipment with the ids of the non-empty slots. It
	/// returns without sending, and without calling back, when nothing is on show or no slot holds
	/// a gem.
	/// </summary>
	public void EquipAddStar(Action<bool> _callBack)
	{
		if (CurShowEquip.Value == null)
		{
			return;
		}
		List<ushort> list = new List<ushort>();
		// All slots are recorded, including empty ones, so that OldSlotList[i] matches
		// EquipStarList[i] when the reply refills the slots.
		OldSlotList.Clear();
		for (int i = 0; i < EquipStarList.Count; i++)
		{
			OldSlotList.Add(EquipStarList[i].SlotItem.Value);
			if (EquipStarList[i].SlotItem.Value != 0)
			{
				list.Add(EquipStarList[i].SlotItem.Value);
			}
		}
		if (list.Count == 0)
		{
			return;
		}
		EquipAddStarCallBack = _callBack;
		ProtoSender.Send_EquipAddStar((uint)CurShowEquip.Value.InstanceId, list, OnRecv_EquipAddStar);
	}

	/// <summary>
	/// Fills empty slots with gems from stock, then makes up to three passes that trim surplus gems
	/// and upgrade gems to higher ids until the rounded rate reaches 100 percent. Genlist tracks
	/// stock during this process.
	/// </summary>
	public void AutoUpgrade()
	{
		GetAllGen();
		// For each empty slot the lowest gem id still in stock is taken. Filling stops once
		// StarFate reaches 1. This class does not raise StarFate itself; the check runs after
		// ItemAutoGen has fired.
		for (int i = 0; i < EquipStarList.Count; i++)
		{
			for (int j = 0; j < Genlist.Count; j++)
			{
				if ((int)EquipStarList[i].SlotItem.Value == 0 && Genlist[j] != 0)
				{
					EquipStarList[i].SlotItem.Value = (ushort)(j + 16);
					Genlist[j]--;
					if (this.ItemAutoGen != null)
					{
						this.ItemAutoGen((int)EquipStarList[i].SlotItem.Value);
					}
					break;
				}
			}
			if (StarFate.Value >= 1f)
			{
				break;
			}
		}
		// Rates are compared as whole percents after rounding to two decimals. So 0.996 rounds to
		// 1.00, becomes 100, and counts as full. A pass that starts at full does nothing.
		for (int k = 0; k < 3; k++)
		{
			float ratePercent = StarFate.Value;
			ratePercent = (float)(System.Math.Round(ratePercent, 2) * 100.0);
			if (!(ratePercent < 100f))
			{
				continue;
			}
			for (int l = 0; l < EquipStarList.Count; l++)
			{
				// When already full, a gem is removed if the rate without it still rounds to 100
				// or more. Example: StarFate 1.10 with a 0.05 gem leaves 1.05, which is 105, so
				// the gem goes back to stock.
				if (StarFate.Value >= 1f)
				{
					float rateWithoutGem = StarFate.Value;
					if ((int)EquipStarList[l].SlotItem.Value != 0)
					{
						RefEquipUpgrade refData = RefEquipUpgrade.GetRefData(NextStar, NextPphase);
						rateWithoutGem -= refData.SuccessRate[EquipStarList[l].SlotItem.Value - 16];
						rateWithoutGem = (float)(System.Math.Round(rateWithoutGem, 2) * 100.0);
						if (rateWithoutGem >= 100f)
						{
							UnloadGen(EquipStarList[l].SlotItem.Value);
							Genlist[EquipStarList[l].SlotItem.Value - 16]++;
							EquipStarList[l].SlotItem.Value = 0;
						}
					}
					continue;
				}
				// Empty slots are skipped, and so are slots holding id 19, the highest gem with
				// MAX_Gen 4, because there is no higher gem to swap to.
				if ((int)EquipStarList[l].SlotItem.Value == 0 || (int)EquipStarList[l].SlotItem.Value == 19)
				{
					continue;
				}
				ratePercent = StarFate.Value;
				ratePercent = (float)(System.Math.Round(ratePercent, 2) * 100.0);
				if (ratePercent >= 100f)
				{
					break;
				}
				// candidateOffset starts at 15, which points one item id above the gem in the slot.
				// The loop lowers candidateOffset, moving the candidate further up, while the
				// candidate has no stock and its index is below 3. The swap below therefore targets
				// the nearest id above the current gem that still has stock.
				int candidateOffset = 15;
				// Example: the slot holds 16, stock of 17 is 0 and stock of 18 is 2. The offset
				// drops from 15 to 14, the slot becomes 16 + 2 = 18, the 16 goes back to stock and
				// one 18 is taken.
				for (int m = 0; m < Genlist.Count - 1; m++)
				{
					if (Genlist[EquipStarList[l].SlotItem.Value - candidateOffset] == 0 && EquipStarList[l].SlotItem.Value - candidateOffset < 3)
					{
						candidateOffset--;
					}
				}
				// The swap returns one unit of the old gem to stock, changes the slot to item id +
				// (16 - candidateOffset), and takes one unit of the new gem. The unload and reload
				// events keep StarFate in step with the slot contents.
				if (Genlist[EquipStarList[l].SlotItem.Value - candidateOffset] != 0)
				{
					UnloadGen(EquipStarList[l].SlotItem.Value);
					Genlist[EquipStarList[l].SlotItem.Value - 16]++;
					EquipStarList[l].SlotItem.Value = (ushort)((int)EquipStarList[l].SlotItem.Value + (16 - candidateOffset));
					Genlist[EquipStarList[l].SlotItem.Value - 16]--;
					if (this.ItemAutoGen != null)
					{
						this.ItemAutoGen((int)EquipStarList[l].SlotItem.Value);
					}
				}
			}
		}
	}

	private bool IsNextHaveGen(int _CurID)
	{
		for (int i = _CurID; i < Genlist.Count - 1; i++)
		{
			if (Genlist[i + 1] != 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// RefreshStar, RefreshPhase, RefreshStarFaild and RefreshSlotStarSucceed only forward to their
	/// events. The first two pass the equipment on show.
	/// </summary>
	public void RefreshStar()
	{
		if (this.FinishedStar != null)
		{
			this.FinishedStar(CurShowEquip.Value);
		}
	}

	public void RefreshPhase()
	{
		if (this.FinishedPhase != null)
		{
			this.FinishedPhase(CurShowEquip.Value);
		}
	}

	public void RefreshStarFaild()
	{
		if (this.EquSlotStarFaild != null)
		{
			this.EquSlotStarFaild();
		}
	}

	public void RefreshSlotStarSucceed()
	{
		if (this.EquSlotStarSucceed != null)
		{
			this.EquSlotStarSucceed();
		}
	}

	private bool GetGenSuccessratePoor(int _vale, int _next)
	{
		float rateDelta = 0f;
		if (CurShowEquip.Value != null)
		{
			RefEquipUpgrade refData = RefEquipUpgrade.GetRefData(NextStar, NextPphase);
			int index = Mathf.Clamp(_vale - 16 + _next, 0, 3);
			rateDelta = refData.SuccessRate[index] - refData.SuccessRate[_vale - 16];
		}
		return StarFate.Value + rateDelta < 1f;
	}

	/// <summary>
	/// Rebuilds Genlist from the real item counts: entry i is the count of item 16 + i, for MAX_Gen
	/// kinds.
	/// </summary>
	private void GetAllGen()
	{
		int item = 16;
		Genlist.Clear();
		for (int i = 0; i < MAX_Gen; i++)
		{
			Genlist.Add(Singleton<ItemManager>.Instance.GetItemNum(item));
			item++;
		}
	}

	/// <summary>
	/// True when the counts of gem ids 16 up to 16 + MAX_Gen - 1 add up to more than zero.
	/// </summary>
	public bool IsHaveGen()
	{
		int item = 16;
		int gemCount = 0;
		for (int i = 0; i < MAX_Gen; i++)
		{
			gemCount += Singleton<ItemManager>.Instance.GetItemNum(item);
			item++;
		}
		return gemCount > 0;
	}

	/// <summary>
	/// Enchants one piece by instance id, _times steps at once. The reply is handled by
	/// OnRecv_HeroEquipUpgrage.
	/// </summary>
	public void StrengthenEquipment(HeroEquip _heroEquip, byte _times)
	{
		ProtoSender.Send_EquipUpgrade((uint)_heroEquip.InstanceId, _times, OnRecv_HeroEquipUpgrage);
	}

	/// <summary>
	/// Sends the hero's actor id instead of an instance id. The same handler deals with the
	/// HeroEquipUpOnekeyOk reply.
	/// </summary>
	public void BalancedStrengthenEquipment(HeroEquip _heroEquip)
	{
		ProtoSender.Send_BalancedEquipUpgrade((ushort)_heroEquip.ActorID, OnRecv_HeroEquipUpgrage);
	}

	/// <summary>
	/// Counts how many further enchant levels the current gold covers for the shown equipment.
	/// Levels run from its current level up to the lower of team level and max level. Example:
	/// level 5, team level 8, costs 100, 200 and 300, gold 350: the totals are 100 and 300, then
	/// 600 is too much, so the result is 2.
	/// </summary>
	public int CanStrngthenToHigh(int _CurLeve)
	{
		int stepCount = 0;
		int totalGold = 0;
		for (int i = CurShowEquip.Value.EnchantLvl.Value; i < Mathf.Min(Singleton<CharacterMgr>.Instance.TeamLevel.Value, RefEquUp.GetMaxUpLevel()); i++)
		{
			// Level 0 adds no cost and is not counted, so the count starts at level 1.
			if (i != 0)
			{
				totalGold += RefEquUp.GetEquUpInfo(CurShowEquip.Value.Item.UniformRefdata.Quality, i).UpgradeCostGold;
				if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) >= totalGold)
				{
					stepCount++;
					continue;
				}
				break;
			}
		}
		return stepCount;
	}

	/// <summary>
	/// Handles both single and one-key enchant replies. It updates the local levels, recalculates
	/// properties and red points, and checks for a new equipment-master tier.
	/// </summary>
	private void OnRecv_HeroEquipUpgrage(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		// Tells the UI whether the equipment on show was among the upgraded pieces.
		bool shownEquipUpgraded = false;
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("无法强化");
			break;
		case NetClient.InCodes.EquipUpgradeOk:
		{
			// The reply carries only the new level, so the instance id is read from the request
			// body.
			NetClient.EquipUpgrade equipUpgrade = _protoSend.ProtoBody as NetClient.EquipUpgrade;
			int instanceId = (int)equipUpgrade._inst_id;
			int oldLevel = 0;
			NetClient.EquipUpgradeOk equipUpgradeOk = new NetClient.EquipUpgradeOk();
			_protoRecv.UnPack<NetClient.EquipUpgradeOk>(equipUpgradeOk);
			// Only one copy is updated: the equipment on show takes precedence over the
			// worn-dictionary entry with the same id.
			if (CurShowEquip.Value != null && instanceId == CurShowEquip.Value.InstanceId)
			{
				oldLevel = CurShowEquip.Value.EnchantLvl.Value;
				CurShowEquip.Value.EquipOldLvl = CurShowEquip.Value.EnchantLvl.Value;
				CurShowEquip.Value.EnchantLvl.Value = equipUpgradeOk._new_level;
				HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
				HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
				shownEquipUpgraded = true;
			}
			else if (HeroEquipDict.ContainsKey(instanceId))
			{
				HeroEquip heroEquip = HeroEquipDict[instanceId];
				oldLevel = heroEquip.EnchantLvl.Value;
				heroEquip.EquipOldLvl = heroEquip.EnchantLvl.Value;
				heroEquip.EnchantLvl.Value = equipUpgradeOk._new_level;
				HeroModule.BizHero.CalculateProperties(heroEquip.ActorID);
				HeroRedPointBiz.CheckRedPoint(heroEquip.ActorID, HeroRedPointType.HeroEquip);
			}
			// The old minimum passed to the master check uses oldLevel, the level before the change,
			// together with the levels of the three other main-slot pieces. The check only runs
			// when all three other main slots are filled.
			if (HeroEquipDict.ContainsKey(instanceId))
			{
				HeroEquip heroEquip2 = HeroEquipDict[instanceId];
				List<HeroEquipSlot> dataHeroEquipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(heroEquip2.ActorID);
				List<HeroEquip> list = new List<HeroEquip>();
				for (int i = 0; i < dataHeroEquipSlotInList.Count; i++)
				{
					if (dataHeroEquipSlotInList[i].Equip.Value != null && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot >= 0 && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot <= 3 && dataHeroEquipSlotInList[i].Equip.Value.InstanceId != instanceId)
					{
						list.Add(dataHeroEquipSlotInList[i].Equip.Value);
					}
				}
				if (list.Count == 3)
				{
					ChackEquipMasterTip(Mathf.Min(list[0].EnchantLvl.Value, list[1].EnchantLvl.Value, list[2].EnchantLvl.Value, heroEquip2.EnchantLvl.Value), Mathf.Min(list[0].EnchantLvl.Value, list[1].EnchantLvl.Value, list[2].EnchantLvl.Value, oldLevel), EquipMasterType.EquipUpgrade);
				}
			}
			break;
		}
		case NetClient.InCodes.HeroEquipUpOnekeyOk:
		{
			NetClient.HeroEquipUpOnekeyOk heroEquipUpOnekeyOk = new NetClient.HeroEquipUpOnekeyOk();
			_protoRecv.UnPack<NetClient.HeroEquipUpOnekeyOk>(heroEquipUpOnekeyOk);
			// Pre-upgrade level per instance id. The shown-equipment branch records its level
			// first, and the worn branch records an id only if it is not already there. So the
			// stored level is always the one before this reply.
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			if (heroEquipUpOnekeyOk._up_list.Count > 0)
			{
				int actorID = 0;
				for (int j = 0; j < heroEquipUpOnekeyOk._up_list.Count; j++)
				{
					int instanceId = (int)heroEquipUpOnekeyOk._up_list[j]._inst_id;
					if (CurShowEquip.Value != null && instanceId == CurShowEquip.Value.InstanceId)
					{
						CurShowEquip.Value.EquipOldLvl = CurShowEquip.Value.EnchantLvl.Value;
						dictionary[CurShowEquip.Value.InstanceId] = CurShowEquip.Value.EnchantLvl.Value;
						CurShowEquip.Value.EnchantLvl.Value = heroEquipUpOnekeyOk._up_list[j]._level;
						shownEquipUpgraded = true;
					}
					if (HeroEquipDict.ContainsKey(instanceId))
					{
						HeroEquip heroEquip3 = HeroEquipDict[instanceId];
						if (!dictionary.ContainsKey(heroEquip3.InstanceId))
						{
							dictionary[heroEquip3.InstanceId] = heroEquip3.EnchantLvl.Value;
						}
						heroEquip3.EquipOldLvl = heroEquip3.EnchantLvl.Value;
						heroEquip3.EnchantLvl.Value = heroEquipUpOnekeyOk._up_list[j]._level;
						actorID = heroEquip3.ActorID;
					}
				}
				// Properties and red point are refreshed once, for the actor of the last worn
				// piece found in the list.
				HeroModule.BizHero.CalculateProperties(actorID);
				HeroRedPointBiz.CheckRedPoint(actorID, HeroRedPointType.HeroEquip);
			}
			// The hero is taken from the first upgraded piece, and all four of its main-slot
			// pieces (slots 0 to 3) are collected.
			if (heroEquipUpOnekeyOk._up_list.Count >= 1)
			{
				HeroEquip heroEquip4 = HeroEquipDict[(int)heroEquipUpOnekeyOk._up_list[0]._inst_id];
				List<HeroEquipSlot> dataHeroEquipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(heroEquip4.ActorID);
				List<HeroEquip> list = new List<HeroEquip>();
				for (int k = 0; k < dataHeroEquipSlotInList.Count; k++)
				{
					if (dataHeroEquipSlotInList[k].Equip.Value != null && dataHeroEquipSlotInList[k].Equip.Value.refEquipData.Slot >= 0 && dataHeroEquipSlotInList[k].Equip.Value.refEquipData.Slot <= 3)
					{
						list.Add(dataHeroEquipSlotInList[k].Equip.Value);
					}
				}
				// Old levels line up with list: pieces changed by this reply use their recorded
				// level, the others their current level. This lets the minimum before and after be
				// compared.
				List<int> oldLevels = new List<int>();
				for (int l = 0; l < list.Count; l++)
				{
					if (dictionary.ContainsKey(list[l].InstanceId))
					{
						oldLevels.Add(dictionary[list[l].InstanceId]);
					}
					else
					{
						oldLevels.Add(list[l].EnchantLvl.Value);
					}
				}
				// The master tip needs all four main slots filled. Unlike the single upgrade, the
				// upgraded pieces are in the list, not excluded.
				if (list.Count == 4)
				{
					ChackEquipMasterTip(Mathf.Min(list[0].EnchantLvl.Value, list[1].EnchantLvl.Value, list[2].EnchantLvl.Value, list[3].EnchantLvl.Value), Mathf.Min(oldLevels[0], oldLevels[1], oldLevels[2], oldLevels[3]), EquipMasterType.EquipUpgrade);
				}
			}
			break;
		}
		}
		// Both messages go out for every reply code, including OpNg.
		WinMsg.SendMsg(WinMsgType.onEquipUpgradeFinish);
		WinMsg.SendMsg(WinMsgType.OnRecv_HeroUpgrage, _protoRecv.InCode, shownEquipUpgraded);
	}

	/// <summary>
	/// Applies a star-up result. It updates star and phase, raises the success or failure events,
	/// resets and optionally refills the gem slots, and checks the star-master tier.
	/// </summary>
	private void OnRecv_EquipAddStar(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("无法升星");
			if (EquipAddStarCallBack != null)
			{
				EquipAddStarCallBack(obj: false);
			}
			break;
		case NetClient.InCodes.EquipAddStarOk:
		{
			NetClient.EquipAddStar equipAddStar = _protoSend.ProtoBody as NetClient.EquipAddStar;
			int instanceId = (int)equipAddStar._inst_id;
			NetClient.EquipAddStarOk equipAddStarOk = new NetClient.EquipAddStarOk();
			_protoRecv.UnPack<NetClient.EquipAddStarOk>(equipAddStarOk);
			Isrepeat = true;
			int oldStar = 0;
			int oldPhase = 0;
			bool starChanged = false;
			int actorId = 0;
			// The shown equipment is matched first, otherwise a worn piece with that id. oldStar
			// and oldPhase keep the values from before the reply for the outcome checks below.
			if (instanceId == CurShowEquip.Value.InstanceId && CurShowEquip.Value != null)
			{
				if (CurShowEquip.Value.StarLv.Value != equipAddStarOk._star)
				{
					starChanged = true;
				}
				oldStar = CurShowEquip.Value.StarLv.Value;
				oldPhase = CurShowEquip.Value.StarPhase.Value;
				CurShowEquip.Value.StarLv.Value = equipAddStarOk._star;
				CurShowEquip.Value.StarPhase.Value = equipAddStarOk._star_phase;
				actorId = CurShowEquip.Value.ActorID;
			}
			else if (HeroEquipDict.ContainsKey(instanceId))
			{
				HeroEquip heroEquip = HeroEquipDict[instanceId];
				if (heroEquip.StarLv.Value != equipAddStarOk._star)
				{
					starChanged = true;
				}
				oldStar = heroEquip.StarLv.Value;
				oldPhase = heroEquip.StarPhase.Value;
				heroEquip.StarLv.Value = equipAddStarOk._star;
				heroEquip.StarPhase.Value = equipAddStarOk._star_phase;
				actorId = heroEquip.ActorID;
			}
			// A success with an unchanged star means a phase was gained; a success with a changed
			// star means a star was gained. isEqustarSucceed is only set when EqustarSucceed has a
			// listener.
			if (equipAddStarOk._success)
			{
				if (oldStar == equipAddStarOk._star)
				{
					if (this.EquPhaseSucceed != null)
					{
						this.EquPhaseSucceed();
					}
				}
				else if (this.EqustarSucceed != null)
				{
					isEqustarSucceed = true;
					this.EqustarSucceed();
				}
				RefreshSlotStarSucceed();
			}
			else
			{
				// On failure the phase event still fires if the phase value differs from before.
				if (oldPhase != equipAddStarOk._star_phase && this.EquPhaseSucceed != null)
				{
					this.EquPhaseSucceed();
				}
				RefreshStarFaild();
			}
			// The slotted rates were summed for the old target, so StarFate is cleared and the
			// next target is recomputed from the reply's star and phase.
			Singleton<ItemManager>.Instance.StarFate.Value = 0f;
			GetNextStarorStarPhase(equipAddStarOk._star, equipAddStarOk._star_phase);
			// With StarUpAutoRefill on, each cleared slot gets back the gem it held when the
			// request was sent. This happens only below max star and while EquipGenItem still
			// shows at least one of that gem. Otherwise the slot stays empty and Isrepeat is
			// cleared.
			bool boolValue = RefGeneral.GetBoolValue("StarUpAutoRefill", false);
			for (int i = 0; i < EquipStarList.Count; i++)
			{
				EquipStarList[i].SlotItem.Value = 0;
				if (boolValue && CurShowEquip.Value.StarLv.Value != Singleton<GeneralDefine>.Instance.MaxEquStar && OldSlotList[i] != 0)
				{
					if (EquipGenItem[OldSlotList[i] - 16].GenNum.Value >= 1)
					{
						EquipStarList[i].SlotItem.Value = (ushort)OldSlotList[i];
						if (this.ItemAutoGen != null)
						{
							this.ItemAutoGen(OldSlotList[i]);
						}
					}
					else
					{
						Isrepeat = false;
					}
				}
			}
			// The stone-change tip appears only when refill was on and a gem had run out.
			if (!Isrepeat && boolValue)
			{
				GameMessage.TipsMessage(GameMessage.GetLang("EquipStarLvlStoneChange"), 200f, 1f);
			}
			WinMsg.SendMsg(WinMsgType.EquipStarLevelUpSuccess);
			// Properties are recalculated only when the star changed; a phase change alone does
			// not trigger it.
			if (starChanged)
			{
				HeroModule.BizHero.CalculateProperties(actorId);
			}
			HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
			if (EquipAddStarCallBack != null)
			{
				EquipAddStarCallBack(obj: true);
			}
			// The equipment master check compares the lowest star across the four main slots, 0 to
			// 3, before and after the change. oldStar holds the star before the reply, so the old
			// minimum uses the pre-upgrade value.
			if (HeroEquipDict.ContainsKey(instanceId))
			{
				HeroEquip heroEquip2 = HeroEquipDict[instanceId];
				List<HeroEquipSlot> dataHeroEquipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(heroEquip2.ActorID);
				List<HeroEquip> list = new List<HeroEquip>();
				for (int j = 0; j < dataHeroEquipSlotInList.Count; j++)
				{
					if (dataHeroEquipSlotInList[j].Equip.Value != null && dataHeroEquipSlotInList[j].Equip.Value.refEquipData.Slot >= 0 && dataHeroEquipSlotInList[j].Equip.Value.refEquipData.Slot <= 3 && dataHeroEquipSlotInList[j].Equip.Value.InstanceId != instanceId)
					{
						list.Add(dataHeroEquipSlotInList[j].Equip.Value);
					}
				}
				if (list.Count == 3)
				{
					ChackEquipMasterTip(Mathf.Min(list[0].StarLv.Value, list[1].StarLv.Value, list[2].StarLv.Value, heroEquip2.StarLv.Value), Mathf.Min(list[0].StarLv.Value, list[1].StarLv.Value, list[2].StarLv.Value, oldStar), EquipMasterType.EquipStarUp);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Stores the callback and hero, reads the current unique weapon level, and sends it with the
	/// hero id. OnRecv_UniqueWeapon handles the reply.
	/// </summary>
	public void UpUniqueWeapon(int _heroid, Action<bool> _callBack)
	{
		uniqueUpCallBack = _callBack;
		oldUniqueWeaponLevel = HeroModule.BizHero.GetUniqueWeapon();
		curHero = _heroid;
		ProtoSender.Send_HeroWeaponUp((ushort)curHero, (ushort)oldUniqueWeaponLevel, OnRecv_UniqueWeapon);
	}

	/// <summary>
	/// Only a successful reply calls uniqueUpCallBack. An OpNg reply is only logged.
	/// </summary>
	private void OnRecv_UniqueWeapon(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("专属无法升级");
			break;
		case NetClient.InCodes.HeroWeaponUpOk:
		{
			NetClient.HeroWeaponUpOk heroWeaponUpOk = new NetClient.HeroWeaponUpOk();
			_protoRecv.UnPack<NetClient.HeroWeaponUpOk>(heroWeaponUpOk);
			HeroModule.BizHero.SetUniqueWeapon(heroWeaponUpOk._new_level);
			HeroRedPointBiz.CheckRedPoint(curHero, HeroRedPointType.HeroUniqueWeapons);
			if (uniqueUpCallBack != null)
			{
				uniqueUpCallBack(obj: true);
			}
			break;
		}
		}
	}

	public List<NetClient.OtherItem2> GetMaterialsItemStack()
	{
		return MaterialsItemStack;
	}

	public List<NetClient.OtherItem2> GetCompoundItem()
	{
		return compoundItem;
	}

	public List<NetClient.EquipInfo1> GetCompoundequip()
	{
		return compoundequip;
	}

	/// <summary>
	/// Builds a stack from the main smelt result. The id and count are 0 until a smelt has
	/// succeeded.
	/// </summary>
	public ItemStack GetCompoundItemID()
	{
		Item item = new Item(CompoundItemID);
		return new ItemStack(CompoundItemNum, item);
	}

	/// <summary>
	/// Remembers the pieces and their instance ids, then asks the server to smelt them. The reply
	/// removes them locally.
	/// </summary>
	public void CompoundEquip(List<HeroEquip> _equipList, Action<bool> _callBack)
	{
		compoundEquipCallBack = _callBack;
		Compoundequip = _equipList;
		CompoundequipID.Clear();
		for (int i = 0; i < _equipList.Count; i++)
		{
			CompoundequipID.Add(_equipList[i].InstanceId);
		}
		ProtoSender.Send_EquipSmelt(CompoundequipID, OnRecv_EquipSmelt);
	}

	/// <summary>
	/// Applies a smelt: it stores the raw results, removes the smelted pieces, adds the new
	/// equipment, and picks one result to show.
	/// </summary>
	private void OnRecv_EquipSmelt(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("无法合成");
			break;
		case NetClient.InCodes.EquipSmeltOk:
		{
			NetClient.EquipSmeltOk equipSmeltOk = new NetClient.EquipSmeltOk();
			_protoRecv.UnPack<NetClient.EquipSmeltOk>(equipSmeltOk);
			CompoundItemID = 0;
			CompoundItemNum = 0;
			// The list references from the reply are kept as they are, not copied.
			compoundItem = equipSmeltOk._result._item_set;
			compoundequip = equipSmeltOk._result._equip_set;
			Singleton<ItemManager>.Instance.DeleteEquipmentList(Compoundequip);
			// Choice of the shown result: the first item whose FrameType is 1, replaced by the
			// first new equipment piece (count 1) if there is one, and otherwise the first item.
			for (int i = 0; i < equipSmeltOk._result._item_set.Count; i++)
			{
				RefUniformItem refdata = RefUniformItem.GetRefdata(equipSmeltOk._result._item_set[i]._item_id);
				if (refdata.FrameType == 1)
				{
					CompoundItemID = equipSmeltOk._result._item_set[i]._item_id;
					CompoundItemNum = (int)equipSmeltOk._result._item_set[i]._quantity;
					break;
				}
			}
			if (equipSmeltOk._result._equip_set.Count != 0)
			{
				CompoundItemID = equipSmeltOk._result._equip_set[0]._item_id;
				Singleton<ItemManager>.Instance.AddEquipList(equipSmeltOk._result._equip_set);
				CompoundItemNum = 1;
			}
			if (CompoundItemID == 0 && equipSmeltOk._result._item_set.Count != 0)
			{
				CompoundItemID = equipSmeltOk._result._item_set[0]._item_id;
				CompoundItemNum = (int)equipSmeltOk._result._item_set[0]._quantity;
			}
			if (compoundEquipCallBack != null)
			{
				compoundEquipCallBack(obj: true);
			}
			break;
		}
		}
	}

	/// <summary>
	/// Stores the callback and sends the stacks to smelt. The reply handler clears the callback
	/// after calling it, so each request calls back at most once.
	/// </summary>
	public void CompoundMaterials(List<ItemStack> _itemStackList, Action<bool> _callBack)
	{
		compoundMaterialsCallBack = _callBack;
		ProtoSender.Send_EquipMaterialSmelt(_itemStackList, OnRecv_EquipMaterialSmelt);
	}

	private void OnRecv_EquipMaterialSmelt(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("无法合成");
			if (compoundMaterialsCallBack != null)
			{
				compoundMaterialsCallBack(obj: false);
				compoundMaterialsCallBack = null;
			}
			break;
		case NetClient.InCodes.EquipMaterialSmeltOk:
		{
			// Results of an earlier smelt are cleared before the new ones are copied in.
			MaterialsItemStack.Clear();
			NetClient.EquipMaterialSmeltOk equipMaterialSmeltOk = new NetClient.EquipMaterialSmeltOk();
			_protoRecv.UnPack<NetClient.EquipMaterialSmeltOk>(equipMaterialSmeltOk);
			for (int i = 0; i < equipMaterialSmeltOk._result.Count; i++)
			{
				NetClient.OtherItem2 otherItem = new NetClient.OtherItem2();
				otherItem._item_id = equipMaterialSmeltOk._result[i]._item_id;
				otherItem._quantity = equipMaterialSmeltOk._result[i]._quantity;
				MaterialsItemStack.Add(otherItem);
			}
			if (compoundMaterialsCallBack != null)
			{
				compoundMaterialsCallBack(obj: true);
				compoundMaterialsCallBack = null;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Merges equipment into the local data. Pieces marked equipped go to HeroEquipDict, others to
	/// EquipBackpackDict, replacing any entry with the same key. Slots and the shown equipment that
	/// hold the same instance id are pointed at the new object. One AddHeroEquipEvent fires at the
	/// end.
	/// </summary>
	public void AddEquipment(Dictionary<int, HeroEquip> _equipDict)
	{
		List<int> list = new List<int>(_equipDict.Keys);
		HeroEquip value = new HeroEquip();
		for (int i = 0; i < list.Count; i++)
		{
			_equipDict.TryGetValue(list[i], out value);
			if (value.IsEquiped)
			{
				HeroEquipDict[list[i]] = value;
				// Slot values are only replaced when they already hold this instance id, so a new
				// piece is never put into a slot here.
				if (WeaponSlot != null && WeaponSlot.Equip.Value != null && WeaponSlot.Equip.Value.InstanceId == value.InstanceId)
				{
					WeaponSlot.Equip.Value = value;
				}
				if (ArmorSlot != null && ArmorSlot.Equip.Value != null && ArmorSlot.Equip.Value.InstanceId == value.InstanceId)
				{
					ArmorSlot.Equip.Value = value;
				}
				if (LegSlot != null && LegSlot.Equip.Value != null && LegSlot.Equip.Value.InstanceId == value.InstanceId)
				{
					LegSlot.Equip.Value = value;
				}
				if (BeltSlot != null && BeltSlot.Equip.Value != null && BeltSlot.Equip.Value.InstanceId == value.InstanceId)
				{
					BeltSlot.Equip.Value = value;
				}
				if (Pyx01Slot != null && Pyx01Slot.Equip.Value != null && Pyx01Slot.Equip.Value.InstanceId == value.InstanceId)
				{
					Pyx01Slot.Equip.Value = value;
				}
				if (Pyx02Slot != null && Pyx02Slot.Equip.Value != null && Pyx02Slot.Equip.Value.InstanceId == value.InstanceId)
				{
					Pyx02Slot.Equip.Value = value;
				}
			}
			else
			{
				EquipBackpackDict[list[i]] = value;
			}
			// Keeps CurShowEquip pointing at the newest object for that instance, whether it is
			// worn or in the backpack.
			if (CurShowEquip != null && CurShowEquip.Value != null && CurShowEquip.Value.InstanceId == value.InstanceId)
			{
				CurShowEquip.Value = value;
			}
		}
		if (this.AddHeroEquipEvent != null)
		{
			this.AddHeroEquipEvent();
		}
	}

	/// <summary>
	/// Removes each piece from the worn dictionary if it is equipped and present there, otherwise
	/// from the backpack. Removing a missing key is a no-op, and one DelHeroEquipEvent fires at the
	/// end.
	/// </summary>
	public void DeleteEquipmentList(List<HeroEquip> heroEquipList)
	{
		HeroEquip heroEquip = null;
		for (int i = 0; i < heroEquipList.Count; i++)
		{
			heroEquip = heroEquipList[i];
			if (heroEquip.IsEquiped && HeroEquipDict.ContainsKey(heroEquip.InstanceId))
			{
				HeroEquipDict.Remove(heroEquip.InstanceId);
			}
			else
			{
				EquipBackpackDict.Remove(heroEquip.InstanceId);
			}
		}
		if (this.DelHeroEquipEvent != null)
		{
			this.DelHeroEquipEvent();
		}
	}

	/// <summary>
	/// Single-piece version of DeleteEquipmentList with the same routing, and it also raises the
	/// event.
	/// </summary>
	public void DeleteOneEquipment(HeroEquip heroEquip)
	{
		if (heroEquip.IsEquiped && HeroEquipDict.ContainsKey(heroEquip.InstanceId))
		{
			HeroEquipDict.Remove(heroEquip.InstanceId);
		}
		else
		{
			EquipBackpackDict.Remove(heroEquip.InstanceId);
		}
		if (this.DelHeroEquipEvent != null)
		{
			this.DelHeroEquipEvent();
		}
	}

	/// <summary>
	/// Sets a shard count. 0 or below removes the stack, an existing stack has its count set, and a
	/// new id gets a new stack. The event fires with the stack, and a removed stack keeps its old
	/// count.
	/// </summary>
	public void SetEquipShardCount(int _id, int _count)
	{
		ItemStack value = null;
		if (_count <= 0)
		{
			if (EquipShardDict.TryGetValue(_id, out value))
			{
				EquipShardDict.Remove(_id);
			}
		}
		else if (EquipShardDict.TryGetValue(_id, out value))
		{
			value.Count.Value = _count;
		}
		else
		{
			value = new ItemStack(_count, new Item(_id));
			EquipShardDict[_id] = value;
		}
		// No event fires when a non-positive count arrives for an id that was never held, because
		// value is still null.
		if (this.ItemStackChangeEvent != null && value != null)
		{
			this.ItemStackChangeEvent(value);
		}
	}

	/// <summary>
	/// Counts all equipment pieces, worn and in the backpack.
	/// </summary>
	public int GetEquipCount()
	{
		int count = 0;
		count += HeroEquipDict.Count;
		return count + EquipBackpackDict.Count;
	}

	/// <summary>
	/// Counts worn and backpack pieces whose item quality equals the given quality exactly.
	/// </summary>
	public int GetEquipCountByQuality(QualityType _quality)
	{
		int count = 0;
		foreach (int key in HeroEquipDict.Keys)
		{
			if (HeroEquipDict[key].Item.UniformRefdata.Quality == (int)_quality)
			{
				count++;
			}
		}
		foreach (int key2 in EquipBackpackDict.Keys)
		{
			if (EquipBackpackDict[key2].Item.UniformRefdata.Quality == (int)_quality)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Counts pieces at this star level or higher, worn and in the backpack. The strengthen and
	/// refine versions below work the same way.
	/// </summary>
	public int GetEquipCountByStarLevel(int _starLevel)
	{
		int count = 0;
		foreach (int key in HeroEquipDict.Keys)
		{
			if (HeroEquipDict[key].StarLv.Value >= _starLevel)
			{
				count++;
			}
		}
		foreach (int key2 in EquipBackpackDict.Keys)
		{
			if (EquipBackpackDict[key2].StarLv.Value >= _starLevel)
			{
				count++;
			}
		}
		return count;
	}

	public int GetEquipCountByStrengthenLevel(int _strengthenLevel)
	{
		int count = 0;
		foreach (int key in HeroEquipDict.Keys)
		{
			if (HeroEquipDict[key].EnchantLvl.Value >= _strengthenLevel)
			{
				count++;
			}
		}
		foreach (int key2 in EquipBackpackDict.Keys)
		{
			if (EquipBackpackDict[key2].EnchantLvl.Value >= _strengthenLevel)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Adds up enchant level minus 1 over every piece. Example: levels 1, 3 and 5 give 0 + 2 + 4 =
	/// 6.
	/// </summary>
	public int GetEquipAllStrengthenLevel()
	{
		int count = 0;
		foreach (int key in HeroEquipDict.Keys)
		{
			count += HeroEquipDict[key].EnchantLvl.Value - 1;
		}
		foreach (int key2 in EquipBackpackDict.Keys)
		{
			count += EquipBackpackDict[key2].EnchantLvl.Value - 1;
		}
		return count;
	}

	public int GetEquipCountByRefineLevel(int _refineLevel)
	{
		int count = 0;
		foreach (int key in HeroEquipDict.Keys)
		{
			if (HeroEquipDict[key].RefineLv.Value >= _refineLevel)
			{
				count++;
			}
		}
		foreach (int key2 in EquipBackpackDict.Keys)
		{
			if (EquipBackpackDict[key2].RefineLv.Value >= _refineLevel)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Counts unlocked glyph slots across all worn and backpack pieces.
	/// </summary>
	public int GetUnLockGlyphsSlotCount()
	{
		int count = 0;
		HeroEquip heroEquip = null;
		foreach (int key in HeroEquipDict.Keys)
		{
			heroEquip = HeroEquipDict[key];
			for (int i = 0; i < heroEquip.EquipGlyphs.Count; i++)
			{
				if (heroEquip.EquipGlyphs[i].IsUnlock)
				{
					count++;
				}
			}
		}
		foreach (int key2 in EquipBackpackDict.Keys)
		{
			heroEquip = EquipBackpackDict[key2];
			for (int i = 0; i < heroEquip.EquipGlyphs.Count; i++)
			{
				if (heroEquip.EquipGlyphs[i].IsUnlock)
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Counts filled stored glyph entries (EquipGlyphsTemp) whose glyph quality is at least the
	/// given one. Entries with item id 0 are skipped before the table lookup.
	/// </summary>
	public int GetGlyphsCountByQuality(QualityType _quality)
	{
		int count = 0;
		HeroEquip heroEquip = null;
		foreach (int key in HeroEquipDict.Keys)
		{
			heroEquip = HeroEquipDict[key];
			for (int i = 0; i < heroEquip.EquipGlyphsTemp.Count; i++)
			{
				if (heroEquip.EquipGlyphsTemp[i].SlotItemID > 0 && RefGlyphs.GetRefData(heroEquip.EquipGlyphsTemp[i].SlotItemID).quality >= (int)_quality)
				{
					count++;
				}
			}
		}
		foreach (int key2 in EquipBackpackDict.Keys)
		{
			heroEquip = EquipBackpackDict[key2];
			for (int i = 0; i < heroEquip.EquipGlyphsTemp.Count; i++)
			{
				if (heroEquip.EquipGlyphsTemp[i].SlotItemID > 0 && RefGlyphs.GetRefData(heroEquip.EquipGlyphsTemp[i].SlotItemID).quality >= (int)_quality)
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Counts stored glyph entries at or above the level, across all pieces.
	/// </summary>
	public int GetGlyphsCountByLevel(int _level)
	{
		int count = 0;
		HeroEquip heroEquip = null;
		foreach (int key in HeroEquipDict.Keys)
		{
			heroEquip = HeroEquipDict[key];
			for (int i = 0; i < heroEquip.EquipGlyphsTemp.Count; i++)
			{
				if (heroEquip.EquipGlyphsTemp[i].Level >= _level)
				{
					count++;
				}
			}
		}
		foreach (int key2 in EquipBackpackDict.Keys)
		{
			heroEquip = EquipBackpackDict[key2];
			for (int i = 0; i < heroEquip.EquipGlyphsTemp.Count; i++)
			{
				if (heroEquip.EquipGlyphsTemp[i].Level >= _level)
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Counts pieces worn by any hero, not just the current one.
	/// </summary>
	public int GetWearedEquipCount()
	{
		return HeroEquipDict.Count;
	}

	/// <summary>
	/// Counts worn Pyx01 pieces across all heroes; GetWearedDefPyx does the same for Pyx02.
	/// </summary>
	public int GetWearedAtkPyx()
	{
		int count = 0;
		HeroEquip heroEquip = null;
		foreach (int key in HeroEquipDict.Keys)
		{
			heroEquip = HeroEquipDict[key];
			if (heroEquip.refEquipData.Slot == (int)EquipmentType.Pyx01)
			{
				count++;
			}
		}
		return count;
	}

	public int GetWearedDefPyx()
	{
		int count = 0;
		HeroEquip heroEquip = null;
		foreach (int key in HeroEquipDict.Keys)
		{
			heroEquip = HeroEquipDict[key];
			if (heroEquip.refEquipData.Slot == (int)EquipmentType.Pyx02)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Returns null when the instance is not in the backpack, including when it is worn.
	/// </summary>
	public HeroEquip GetEquipFromBackpack(int _instID)
	{
		if (EquipBackpackDict.ContainsKey(_instID))
		{
			return EquipBackpackDict[_instID];
		}
		return null;
	}

	/// <summary>
	/// Fires DelHeroEquipEvent even when the id was not in the backpack.
	/// </summary>
	public void DeleteEquipFromBackpack(int _instID)
	{
		if (EquipBackpackDict.ContainsKey(_instID))
		{
			EquipBackpackDict.Remove(_instID);
		}
		if (this.DelHeroEquipEvent != null)
		{
			this.DelHeroEquipEvent();
		}
	}

	/// <summary>
	/// A null piece leaves the shown equipment unchanged and returns false.
	/// </summary>
	public bool DoShowAnEquip(HeroEquip _heroEquip)
	{
		if (_heroEquip == null)
		{
			return false;
		}
		CurShowEquip.Value = _heroEquip;
		return true;
	}

	public bool DoShowAnEquipShard(ItemStack _equipShard)
	{
		if (_equipShard == null)
		{
			return false;
		}
		CurShowEquipShard.Value = _equipShard;
		return true;
	}

	/// <summary>
	/// Lists candidates for the shown piece's slot type for the current hero. With none, it shows a
	/// tip and opens no window; otherwise it swaps the tooltip for the candidate window.
	/// </summary>
	public void DoOpenReplaceEquipList()
	{
		EquipmentType type = (EquipmentType)CurShowEquip.Value.refEquipData.Slot;
		CandidateEquipList.Value = GetEquipListByType(type, HeroModule.BizHero.GetCurrentHero());
		if (CandidateEquipList.Value.Count <= 0)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("ThereIsNotAnyEquipmentCanEquip"), 200f, 1f);
			return;
		}
		Singleton<UIWindowController>.Instance.OpenWindow("CandidateEquipWin");
		Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin");
	}

	/// <summary>
	/// Wears the selected candidate on the current hero, replacing the shown piece. At most one
	/// wear or unfix request runs at a time.
	/// </summary>
	public void DoReplaceEquip()
	{
		if (SelectedCandidateEquip.Value == null || isInquiring)
		{
			return;
		}
		isInquiring = true;
		if (CurShowEquip.Value != null)
		{
			instanceId_beCoverEquip = CurShowEquip.Value.InstanceId;
		}
		else
		{
			instanceId_beCoverEquip = -1;
		}
		instanceId_WearEquip = SelectedCandidateEquip.Value.InstanceId;
		// A candidate already worn by another hero is taken by owner and slot; a backpack
		// candidate is sent by instance id. Each request has its own reply handler.
		if (SelectedCandidateEquip.Value.IsEquiped)
		{
			ushort _equip_owner_id = (ushort)SelectedCandidateEquip.Value.ActorID;
			ushort hero_id = (ushort)HeroModule.BizHero.GetCurrentHero();
			byte slot = (byte)SelectedCandidateEquip.Value.refEquipData.Slot;
			ProtoSender.Send_EquipWearOccupied(_equip_owner_id, hero_id, slot, OnResp_EquipWearOccupied);
		}
		else
		{
			uint inst_id = (uint)SelectedCandidateEquip.Value.InstanceId;
			ushort hero_id2 = (ushort)HeroModule.BizHero.GetCurrentHero();
			ProtoSender.Send_EquipWearFree(inst_id, hero_id2, OnResp_EquipWearFree);
		}
	}

	/// <summary>
	/// Takes the shown piece off its owner by owner id and slot. Does nothing while another wear or
	/// unfix request is pending.
	/// </summary>
	public void DoUnfixEquip()
	{
		if (CurShowEquip.Value == null || isInquiring)
		{
			return;
		}
		isInquiring = true;
		instanceId_UnfixEquip = CurShowEquip.Value.InstanceId;
		ushort hero_id = (ushort)CurShowEquip.Value.ActorID;
		byte slot = (byte)CurShowEquip.Value.refEquipData.Slot;
		ProtoSender.Send_EquipUnfix(hero_id, slot, OnResp_EquipWearUnfix);
	}

	/// <summary>
	/// Handles a tap on a slot. A filled slot shows its piece. An empty Equipable slot closes the
	/// equipment sub-windows and opens the candidate list. An empty slot in state None returns
	/// false.
	/// </summary>
	public bool DoEquip(HeroEquipSlot _equipSlot)
	{
		beCoverHeroEquip = _equipSlot.Equip.Value;
		if (_equipSlot.Equip.Value == null)
		{
			if (_equipSlot.State.Value == HeroEquipSlot.SlotState.None)
			{
				return false;
			}
			// An empty slot in any state other than None or Equipable still returns true, but
			// nothing is opened.
			if (_equipSlot.State.Value == HeroEquipSlot.SlotState.Equipable)
			{
				Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin");
				Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin");
				Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin");
				Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin");
				Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin");
				Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin");
				Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin");
				CurShowEquip.Value = null;
				CandidateEquipList.Value = GetEquipListByType(_equipSlot.type, HeroModule.BizHero.GetCurrentHero());
				Singleton<UIWindowController>.Instance.OpenWindow("CandidateEquipWin");
			}
		}
		else
		{
			CurShowEquip.Value = _equipSlot.Equip.Value;
		}
		return true;
	}

	/// <summary>
	/// True if any backpack piece with reference data has this slot type.
	/// </summary>
	public bool BackIsHasThisTypeEquip(EquipmentType _slot)
	{
		HeroEquip heroEquip = null;
		List<HeroEquip> list = new List<HeroEquip>(EquipBackpackDict.Values);
		for (int i = 0; i < list.Count; i++)
		{
			heroEquip = list[i];
			if (heroEquip.refEquipData != null && _slot == (EquipmentType)heroEquip.refEquipData.Slot)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Any type other than the six slot types falls back to the weapon slot.
	/// </summary>
	public HeroEquipSlot GetEquipSlotByType(EquipmentType _type)
	{
		switch (_type)
		{
		case EquipmentType.Weapon:
			return Singleton<ItemManager>.Instance.WeaponSlot;
		case EquipmentType.Armor:
			return Singleton<ItemManager>.Instance.ArmorSlot;
		case EquipmentType.Leg:
			return Singleton<ItemManager>.Instance.LegSlot;
		case EquipmentType.Belt:
			return Singleton<ItemManager>.Instance.BeltSlot;
		case EquipmentType.Pyx01:
			return Singleton<ItemManager>.Instance.Pyx01Slot;
		case EquipmentType.Pyx02:
			return Singleton<ItemManager>.Instance.Pyx02Slot;
		default:
			return Singleton<ItemManager>.Instance.WeaponSlot;
		}
	}

	/// <summary>
	/// Prepares the equipment part. It clears backpack and shard data, hooks the add and delete
	/// handlers, and subscribes to current-hero changes. HeroEquipDict is not cleared here.
	/// </summary>
	private void InitEquipPart()
	{
		// Reactive properties and slot objects are created only on the first init, so anything
		// bound to them stays valid across UnInit and Initialize.
		if (!isInit)
		{
			CurShowEquip = new ReactiveProperty<HeroEquip>();
			CurShowEquipShard = new ReactiveProperty<ItemStack>();
			CandidateEquipList = new ReactiveProperty<List<HeroEquip>>(new List<HeroEquip>());
			SelectedCandidateEquip = new ReactiveProperty<HeroEquip>(new HeroEquip());
			WeaponSlot = new HeroEquipSlot(EquipmentType.Weapon);
			ArmorSlot = new HeroEquipSlot(EquipmentType.Armor);
			LegSlot = new HeroEquipSlot(EquipmentType.Leg);
			BeltSlot = new HeroEquipSlot(EquipmentType.Belt);
			Pyx01Slot = new HeroEquipSlot(EquipmentType.Pyx01);
			Pyx02Slot = new HeroEquipSlot(EquipmentType.Pyx02);
		}
		// ResetCount is called on each held shard stack before the dictionary is cleared.
		foreach (ItemStack value in EquipShardDict.Values)
		{
			value.ResetCount();
		}
		EquipBackpackDict.Clear();
		EquipShardDict.Clear();
		// UnInitEquipPart removes the same handlers. Delegate.Remove matches by target and method,
		// so new delegate objects work for removal.
		this.AddHeroEquipEvent = (EquipHandler)Delegate.Combine(this.AddHeroEquipEvent, new EquipHandler(OnAddHeroEquip));
		this.DelHeroEquipEvent = (EquipHandler)Delegate.Combine(this.DelHeroEquipEvent, new EquipHandler(OnDeleteHeroEquip));
		curHeroScribe = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroChange);
		isInit = true;
	}

	/// <summary>
	/// Clears all equipment data, disposes the subscriptions and unhooks the handlers. isInit is
	/// cleared but the reactive properties are kept.
	/// </summary>
	private void UnInitEquipPart()
	{
		HeroEquipDict.Clear();
		EquipBackpackDict.Clear();
		EquipShardDict.Clear();
		UGUITool.DisposeSubscribeList(subscribe);
		curHeroScribe.Dispose();
		this.AddHeroEquipEvent = (EquipHandler)Delegate.Remove(this.AddHeroEquipEvent, new EquipHandler(OnAddHeroEquip));
		this.DelHeroEquipEvent = (EquipHandler)Delegate.Remove(this.DelHeroEquipEvent, new EquipHandler(OnDeleteHeroEquip));
		oldHeroId = -1;
		isInit = false;
	}

	/// <summary>
	/// Refreshes the backpack category, and the slot states when a current hero is set (-1 means
	/// none).
	/// </summary>
	private void OnAddHeroEquip()
	{
		Singleton<BackpackManager>.Instance.RefreshCurCategory();
		if (HeroModule.BizHero.GetCurrentHero() != -1)
		{
			UpdateHeroEquipSlotState();
		}
	}

	private void OnDeleteHeroEquip()
	{
		Singleton<BackpackManager>.Instance.RefreshCurCategory();
		if (HeroModule.BizHero.GetCurrentHero() != -1)
		{
			UpdateHeroEquipSlotState();
		}
	}

	/// <summary>
	/// Refills the six slots for a newly selected hero. Ids of 0 or below and a repeat of the last
	/// hero are ignored.
	/// </summary>
	private void OnCurrentHeroChange(int _currentHero)
	{
		if (_currentHero <= 0 || oldHeroId == _currentHero)
		{
			return;
		}
		oldHeroId = _currentHero;
		HeroEquip heroEquip = new HeroEquip();
		List<HeroEquip> list = new List<HeroEquip>(HeroEquipDict.Values);
		// All slots are emptied first, so a slot the new hero has no piece for stays empty.
		WeaponSlot.Equip.Value = null;
		ArmorSlot.Equip.Value = null;
		LegSlot.Equip.Value = null;
		BeltSlot.Equip.Value = null;
		Pyx01Slot.Equip.Value = null;
		Pyx02Slot.Equip.Value = null;
		for (int i = 0; i < list.Count; i++)
		{
			heroEquip = list[i];
			if (heroEquip.IsEquiped && _currentHero == heroEquip.ActorID)
			{
				GetEquipSlotByType((EquipmentType)heroEquip.refEquipData.Slot).Equip.Value = heroEquip;
			}
		}
		UpdateHeroEquipSlotState();
	}

	/// <summary>
	/// Puts the current hero's worn pieces back into their slots. Unlike OnCurrentHeroChange it
	/// does not empty the slots first.
	/// </summary>
	public void ReBuildNetwork()
	{
		HeroEquip heroEquip = new HeroEquip();
		List<HeroEquip> list = new List<HeroEquip>(HeroEquipDict.Values);
		for (int i = 0; i < list.Count; i++)
		{
			heroEquip = list[i];
			if (heroEquip.IsEquiped && HeroModule.BizHero.GetCurrentHero() == heroEquip.ActorID)
			{
				GetEquipSlotByType((EquipmentType)heroEquip.refEquipData.Slot).Equip.Value = heroEquip;
			}
		}
	}

	/// <summary>
	/// A class requirement of 0 lets any class equip the piece. Otherwise it must match the current
	/// hero's class.
	/// </summary>
	private bool JudgeEquipable(HeroEquip _heroEquip)
	{
		int classRequirement = _heroEquip.refEquipData.ClassRequirement;
		RefActor refData = RefActor.GetRefData(HeroModule.BizHero.GetCurrentHero());
		if (classRequirement != 0 && classRequirement != refData.Class)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Recomputes the six slot states from the backpack. Each slot latches the first usable piece
	/// that makes it Equipable (slot empty) or UpQualityable (higher quality than the worn one).
	/// </summary>
	private void UpdateHeroEquipSlotState()
	{
		WeaponSlot.State.Value = HeroEquipSlot.SlotState.None;
		ArmorSlot.State.Value = HeroEquipSlot.SlotState.None;
		LegSlot.State.Value = HeroEquipSlot.SlotState.None;
		BeltSlot.State.Value = HeroEquipSlot.SlotState.None;
		Pyx01Slot.State.Value = HeroEquipSlot.SlotState.None;
		Pyx02Slot.State.Value = HeroEquipSlot.SlotState.None;
		bool weaponSet = false;
		bool armorSet = false;
		bool legSet = false;
		bool beltSet = false;
		bool pyx01Set = false;
		bool pyx02Set = false;
		HeroEquip heroEquip = null;
		List<HeroEquip> list = new List<HeroEquip>(EquipBackpackDict.Values);
		// Pieces the current hero's class cannot use are skipped. The scan stops early once all
		// six slots are latched.
		for (int i = 0; i < list.Count; i++)
		{
			heroEquip = list[i];
			if (!JudgeEquipable(heroEquip))
			{
				continue;
			}
			switch ((EquipmentType)heroEquip.refEquipData.Slot)
			{
			case EquipmentType.Weapon:
				if (!weaponSet)
				{
					weaponSet = AnalyzeSlotState(WeaponSlot, heroEquip);
				}
				break;
			case EquipmentType.Armor:
				if (!armorSet)
				{
					armorSet = AnalyzeSlotState(ArmorSlot, heroEquip);
				}
				break;
			case EquipmentType.Leg:
				if (!legSet)
				{
					legSet = AnalyzeSlotState(LegSlot, heroEquip);
				}
				break;
			case EquipmentType.Belt:
				if (!beltSet)
				{
					beltSet = AnalyzeSlotState(BeltSlot, heroEquip);
				}
				break;
			case EquipmentType.Pyx01:
				if (!pyx01Set)
				{
					pyx01Set = AnalyzeSlotState(Pyx01Slot, heroEquip);
				}
				break;
			case EquipmentType.Pyx02:
				if (!pyx02Set)
				{
					pyx02Set = AnalyzeSlotState(Pyx02Slot, heroEquip);
				}
				break;
			}
			if (weaponSet && armorSet && legSet && beltSet && pyx01Set && pyx02Set)
			{
				break;
			}
		}
		if (!weaponSet)
		{
			WeaponSlot.State.Value = HeroEquipSlot.SlotState.None;
		}
		if (!armorSet)
		{
			ArmorSlot.State.Value = HeroEquipSlot.SlotState.None;
		}
		if (!legSet)
		{
			LegSlot.State.Value = HeroEquipSlot.SlotState.None;
		}
		if (!beltSet)
		{
			BeltSlot.State.Value = HeroEquipSlot.SlotState.None;
		}
		if (!pyx01Set)
		{
			Pyx01Slot.State.Value = HeroEquipSlot.SlotState.None;
		}
		if (!pyx02Set)
		{
			Pyx02Slot.State.Value = HeroEquipSlot.SlotState.None;
		}
	}

	/// <summary>
	/// Sends a refine request for the shown piece, with its instance id cast to ushort. The
	/// one-key, relic strengthen and relic break senders below work the same way and do nothing
	/// when no piece is on show.
	/// </summary>
	public void DoEquipRefine()
	{
		if (CurShowEquip.Value != null)
		{
			ProtoSender.Send_EquipRefine((ushort)CurShowEquip.Value.InstanceId, OnRecv_EquipRefine);
		}
	}

	public void DoEquipRefineOneKey()
	{
		if (CurShowEquip.Value != null)
		{
			ProtoSender.Send_EquipRefineOnekey((ushort)CurShowEquip.Value.InstanceId, OnRecv_EquipRefineOneKey);
		}
	}

	public void DoPyxStrengthening(List<uint> _cost_stone_ids, List<uint> _cost_inst_ids)
	{
		if (CurShowEquip.Value != null)
		{
			ProtoSender.Send_PyxStrengthening((ushort)CurShowEquip.Value.InstanceId, _cost_stone_ids, _cost_inst_ids, OnRecv_DoPyxStrengthening);
		}
	}

	public void DoPyxBreak(List<uint> _cost_inst_ids)
	{
		if (CurShowEquip.Value != null)
		{
			ProtoSender.Send_PyxBreak((ushort)CurShowEquip.Value.InstanceId, _cost_inst_ids, OnRecv_DoPyxBreak);
		}
	}

	/// <summary>
	/// Marks an empty slot Equipable, or a slot whose worn piece has lower quality UpQualityable
	/// (for example quality 4 against a worn quality 3). Otherwise the state is unchanged and false
	/// is returned.
	/// </summary>
	private bool AnalyzeSlotState(HeroEquipSlot _slot, HeroEquip _heroEquip)
	{
		if (_slot.Equip.Value == null)
		{
			_slot.State.Value = HeroEquipSlot.SlotState.Equipable;
			return true;
		}
		if (_heroEquip.Item.UniformRefdata.Quality > _slot.Equip.Value.Item.UniformRefdata.Quality)
		{
			_slot.State.Value = HeroEquipSlot.SlotState.UpQualityable;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the candidate list for one slot type. Backpack pieces come first, then pieces of that
	/// type worn by other heroes, each group sorted on its own.
	/// </summary>
	public List<HeroEquip> GetEquipListByType(EquipmentType _type, int _selectHero)
	{
		List<HeroEquip> list = new List<HeroEquip>();
		List<HeroEquip> wornByOthers = new List<HeroEquip>();
		foreach (HeroEquip wornEquip in Singleton<ItemManager>.Instance.HeroEquipDict.Values)
		{
			if (wornEquip.refEquipData.Slot == (int)_type && wornEquip.ActorID != _selectHero)
			{
				wornByOthers.Add(wornEquip);
			}
		}
		foreach (HeroEquip backpackEquip in Singleton<ItemManager>.Instance.EquipBackpackDict.Values)
		{
			if (backpackEquip.refEquipData.Slot == (int)_type)
			{
				list.Add(backpackEquip);
			}
		}
		// For relic types, the hero's preferred relic ids come from affinity records hero*100+4
		// and hero*100+5 (the first toId of each). For hero 12 those are 1204 and 1205, and
		// matching relics sort first.
		if (_type == EquipmentType.Pyx01 || _type == EquipmentType.Pyx02)
		{
			int pyx01Id = 0;
			int pyx02Id = 0;
			if (RefHeroAffinity.GetRefData(_selectHero * 100 + 4).toId != null && RefHeroAffinity.GetRefData(_selectHero * 100 + 4).toId.Count > 0)
			{
				pyx01Id = RefHeroAffinity.GetRefData(_selectHero * 100 + 4).toId[0];
			}
			if (RefHeroAffinity.GetRefData(_selectHero * 100 + 5).toId != null && RefHeroAffinity.GetRefData(_selectHero * 100 + 5).toId.Count > 0)
			{
				pyx02Id = RefHeroAffinity.GetRefData(_selectHero * 100 + 5).toId[0];
			}
			list.Sort((HeroEquip a, HeroEquip b) => equipid_isTa(a, b, pyx01Id, pyx02Id));
			wornByOthers.Sort((HeroEquip a, HeroEquip b) => equipid_isTa(a, b, pyx01Id, pyx02Id));
		}
		else
		{
			list.Sort(CompareCandidateEquip);
			wornByOthers.Sort(CompareCandidateEquip);
		}
		// The worn-by-others group is appended after the backpack group, so a backpack piece is
		// always ahead of a worn one.
		list.AddRange(wornByOthers);
		return list;
	}

	/// <summary>
	/// Relic order: preferred relic ids first, then higher quality, higher break level, higher
	/// enchant level, and finally lower item id.
	/// </summary>
	private static int equipid_isTa(HeroEquip a, HeroEquip b, int pyx01Id, int pyx02Id)
	{
		bool isA = a.Item.UniformRefdata.ItemID == pyx01Id || a.Item.UniformRefdata.ItemID == pyx02Id;
		bool isB = b.Item.UniformRefdata.ItemID == pyx01Id || b.Item.UniformRefdata.ItemID == pyx02Id;
		if (isA && !isB)
		{
			return -1;
		}
		if (!isA && isB)
		{
			return 1;
		}
		int result = b.Item.UniformRefdata.Quality.CompareTo(a.Item.UniformRefdata.Quality);
		if (result == 0)
		{
			result = b.PyxBreakLv.Value.CompareTo(a.PyxBreakLv.Value);
		}
		if (result == 0)
		{
			result = b.EnchantLvl.Value.CompareTo(a.EnchantLvl.Value);
		}
		if (result == 0)
		{
			result = a.Item.UniformRefdata.ItemID.CompareTo(b.Item.UniformRefdata.ItemID);
		}
		return result;
	}

	/// <summary>
	/// Candidate order: higher quality, star, refine and enchant first, then lower item id.
	/// </summary>
	private static int CompareCandidateEquip(HeroEquip a, HeroEquip b)
	{
		int result = b.Item.UniformRefdata.Quality.CompareTo(a.Item.UniformRefdata.Quality);
		if (result == 0)
		{
			result = b.StarLv.Value.CompareTo(a.StarLv.Value);
		}
		if (result == 0)
		{
			result = b.RefineLv.Value.CompareTo(a.RefineLv.Value);
		}
		if (result == 0)
		{
			result = b.EnchantLvl.Value.CompareTo(a.EnchantLvl.Value);
		}
		if (result == 0)
		{
			result = a.Item.UniformRefdata.ItemID.CompareTo(b.Item.UniformRefdata.ItemID);
		}
		return result;
	}

	/// <summary>
	/// Backpack order: higher quality, star, total gem level, refine, break level, then enchant.
	/// There is no item-id tiebreak, so fully equal pieces have no fixed order under List.Sort.
	/// </summary>
	private static int CompareBackpackEquip(HeroEquip a, HeroEquip b)
	{
		int result = b.Item.UniformRefdata.Quality.CompareTo(a.Item.UniformRefdata.Quality);
		if (result == 0)
		{
			result = b.StarLv.Value.CompareTo(a.StarLv.Value);
		}
		if (result == 0)
		{
			result = b.GemTotalLevel.CompareTo(a.GemTotalLevel);
		}
		if (result == 0)
		{
			result = b.RefineLv.Value.CompareTo(a.RefineLv.Value);
		}
		if (result == 0)
		{
			result = b.PyxBreakLv.Value.CompareTo(a.PyxBreakLv.Value);
		}
		if (result == 0)
		{
			result = b.EnchantLvl.Value.CompareTo(a.EnchantLvl.Value);
		}
		return result;
	}

	/// <summary>
	/// Higher quality first, then higher enchant level.
	/// </summary>
	private static int ComparePyxByQuality(HeroEquip a, HeroEquip b)
	{
		int result = b.Item.UniformRefdata.Quality.CompareTo(a.Item.UniformRefdata.Quality);
		if (result == 0)
		{
			result = b.EnchantLvl.Value.CompareTo(a.EnchantLvl.Value);
		}
		return result;
	}

	/// <summary>
	/// Backpack pieces of one slot type with quality at or below the cap, in backpack order.
	/// </summary>
	public List<HeroEquip> GetEquipListByTypeFromBackpack(EquipmentType _type, int _quality)
	{
		List<HeroEquip> list = new List<HeroEquip>();
		foreach (HeroEquip value in Singleton<ItemManager>.Instance.EquipBackpackDict.Values)
		{
			if (value.refEquipData.Slot == (int)_type && value.Item.UniformRefdata.Quality <= _quality)
			{
				list.Add(value);
			}
		}
		list.Sort(CompareBackpackEquip);
		return list;
	}

	/// <summary>
	/// Backpack relics of either relic type with quality at or below the cap.
	/// </summary>
	public List<HeroEquip> GetPyx1AndPyx2ListFromBackpack(int _quality)
	{
		List<HeroEquip> list = new List<HeroEquip>();
		foreach (HeroEquip value in Singleton<ItemManager>.Instance.EquipBackpackDict.Values)
		{
			if ((value.refEquipData.Slot == (int)EquipmentType.Pyx01 || value.refEquipData.Slot == (int)EquipmentType.Pyx02) && value.Item.UniformRefdata.Quality <= _quality)
			{
				list.Add(value);
			}
		}
		list.Sort(ComparePyxByQuality);
		return list;
	}

	/// <summary>
	/// Picks between the current selection and the top candidate for a slot type. Ties keep the
	/// current selection.
	/// </summary>
	public HeroEquip GetRecommendEquip(EquipmentType _type, HeroEquip _CurrentSelect, int _heroId = -1)
	{
		int heroId = -1;
		// -1 means the current hero.
		heroId = ((_heroId != -1) ? _heroId : HeroModule.BizHero.GetCurrentHero());
		List<HeroEquip> equipListByType = GetEquipListByType(_type, heroId);
		if (equipListByType != null && equipListByType.Count > 0)
		{
			// With no selection, the top candidate is returned as is.
			if (_CurrentSelect == null)
			{
				return equipListByType[0];
			}
			// Backpack pieces come first in the list, so an equipped top candidate means no
			// backpack piece of this type was found, and the selection is kept.
			if (equipListByType[0].IsEquiped)
			{
				return _CurrentSelect;
			}
			// Relics compare by preferred id first, then quality, break level and enchant level,
			// each time returning the better one.
			if (_type == EquipmentType.Pyx01 || _type == EquipmentType.Pyx02)
			{
				int pyx01Id = 0;
				int pyx02Id = 0;
				if (RefHeroAffinity.GetRefData(heroId * 100 + 4).toId != null && RefHeroAffinity.GetRefData(heroId * 100 + 4).toId.Count > 0)
				{
					pyx01Id = RefHeroAffinity.GetRefData(heroId * 100 + 4).toId[0];
				}
				if (RefHeroAffinity.GetRefData(heroId * 100 + 5).toId != null && RefHeroAffinity.GetRefData(heroId * 100 + 5).toId.Count > 0)
				{
					pyx02Id = RefHeroAffinity.GetRefData(heroId * 100 + 5).toId[0];
				}
				bool currentSuits = _CurrentSelect.Item.UniformRefdata.ItemID == pyx01Id || _CurrentSelect.Item.UniformRefdata.ItemID == pyx02Id;
				bool bestSuits = equipListByType[0].Item.UniformRefdata.ItemID == pyx01Id || equipListByType[0].Item.UniformRefdata.ItemID == pyx02Id;
				if (currentSuits && !bestSuits)
				{
					return _CurrentSelect;
				}
				if (!currentSuits && bestSuits)
				{
					return equipListByType[0];
				}
				if (_CurrentSelect.Item.UniformRefdata.Quality > equipListByType[0].Item.UniformRefdata.Quality)
				{
					return _CurrentSelect;
				}
				if (_CurrentSelect.Item.UniformRefdata.Quality < equipListByType[0].Item.UniformRefdata.Quality)
				{
					return equipListByType[0];
				}
				if (_CurrentSelect.PyxBreakLv.Value > equipListByType[0].PyxBreakLv.Value)
				{
					return _CurrentSelect;
				}
				if (_CurrentSelect.PyxBreakLv.Value < equipListByType[0].PyxBreakLv.Value)
				{
					return equipListByType[0];
				}
				if (_CurrentSelect.EnchantLvl.Value > equipListByType[0].EnchantLvl.Value)
				{
					return _CurrentSelect;
				}
				if (_CurrentSelect.EnchantLvl.Value < equipListByType[0].EnchantLvl.Value)
				{
					return equipListByType[0];
				}
				return _CurrentSelect;
			}
			// Other types compare by quality, star, refine and enchant level in that order.
			if (_CurrentSelect.Item.UniformRefdata.Quality > equipListByType[0].Item.UniformRefdata.Quality)
			{
				return _CurrentSelect;
			}
			if (_CurrentSelect.Item.UniformRefdata.Quality < equipListByType[0].Item.UniformRefdata.Quality)
			{
				return equipListByType[0];
			}
			if (_CurrentSelect.StarLv.Value > equipListByType[0].StarLv.Value)
			{
				return _CurrentSelect;
			}
			if (_CurrentSelect.StarLv.Value < equipListByType[0].StarLv.Value)
			{
				return equipListByType[0];
			}
			if (_CurrentSelect.RefineLv.Value > equipListByType[0].RefineLv.Value)
			{
				return _CurrentSelect;
			}
			if (_CurrentSelect.RefineLv.Value < equipListByType[0].RefineLv.Value)
			{
				return equipListByType[0];
			}
			if (_CurrentSelect.EnchantLvl.Value > equipListByType[0].EnchantLvl.Value)
			{
				return _CurrentSelect;
			}
			if (_CurrentSelect.EnchantLvl.Value < equipListByType[0].EnchantLvl.Value)
			{
				return equipListByType[0];
			}
			return _CurrentSelect;
		}
		return _CurrentSelect;
	}

	/// <summary>
	/// Shows a tip when the lowest level across a set of pieces reaches a higher master tier than
	/// before. The tier is the number of consecutive records (keys type*100+1, +2, ...) whose
	/// RequireLevel is at or below the minimum. Example: requirements 10, 20 and 30; a minimum of
	/// 25 gives tier 2 and a minimum of 35 gives tier 3.
	/// </summary>
	public void ChackEquipMasterTip(int _newMinLevel, int _oldMinLevel, EquipMasterType _type)
	{
		int oldTier = 0;
		int newTier = 0;
		Dictionary<int, RefequipForgeMaster> refequipForgeMasterDataByType = RefequipForgeMaster.GetRefequipForgeMasterDataByType(_type);
		// The scan stops at the first missing key or the first record that needs more than the
		// minimum; the tier is the index before it.
		for (int i = 1; i >= 0; i++)
		{
			if (refequipForgeMasterDataByType.ContainsKey((int)_type * 100 + i))
			{
				RefequipForgeMaster refequipForgeMaster = refequipForgeMasterDataByType[(int)_type * 100 + i];
				if (refequipForgeMaster.RequireLevel > _newMinLevel)
				{
					newTier = i - 1;
					break;
				}
				continue;
			}
			newTier = i - 1;
			break;
		}
		for (int j = 1; j >= 0; j++)
		{
			if (refequipForgeMasterDataByType.ContainsKey((int)_type * 100 + j))
			{
				RefequipForgeMaster refequipForgeMaster2 = refequipForgeMasterDataByType[(int)_type * 100 + j];
				if (refequipForgeMaster2.RequireLevel > _oldMinLevel)
				{
					oldTier = j - 1;
					break;
				}
				continue;
			}
			oldTier = j - 1;
			break;
		}
		// No tip when the tier did not rise, including when both minimums fall in the same tier.
		if (newTier <= oldTier)
		{
			return;
		}
		switch (_type)
		{
		case EquipMasterType.EquipUpgrade:
			GameMessage.TipsMessage(GameMessage.GetLang("ReachTips_1", newTier), 200f, 1f);
			break;
		case EquipMasterType.EquipRefine:
			GameMessage.TipsMessage(GameMessage.GetLang("ReachTips_2", newTier), 200f, 1f);
			break;
		case EquipMasterType.EquipStarUp:
			GameMessage.TipsMessage(GameMessage.GetLang("ReachTips_3", newTier), 200f, 1f);
			break;
		case EquipMasterType.RelicUpgrade:
			GameMessage.TipsMessage(GameMessage.GetLang("ReachTips_4", newTier), 200f, 1f);
			break;
		case EquipMasterType.RelicTranscend:
			GameMessage.TipsMessage(GameMessage.GetLang("ReachTips_5", newTier), 200f, 1f);
			break;
		}
	}

	/// <summary>
	/// Applies a successful wear of a backpack piece. The candidate moves into the worn dictionary
	/// for the current hero, and any shown worn piece goes back to the backpack.
	/// </summary>
	private void OnResp_EquipWearFree(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		isInquiring = false;
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpOk:
		{
			HeroEquip wornEquip = null;
			HeroEquip coveredEquip = null;
			// A covered piece exists only if the equipment on show when the request was sent is
			// still in the worn dictionary.
			if (HeroEquipDict.ContainsKey(instanceId_beCoverEquip))
			{
				coveredEquip = HeroEquipDict[instanceId_beCoverEquip];
			}
			if (EquipBackpackDict.ContainsKey(instanceId_WearEquip))
			{
				wornEquip = EquipBackpackDict[instanceId_WearEquip];
			}
			if (!wornEquip.IsEquiped)
			{
				wornEquip.IsEquiped = true;
				HeroEquipDict[wornEquip.InstanceId] = wornEquip;
				EquipBackpackDict.Remove(wornEquip.InstanceId);
			}
			// The new owner is always the current hero, also when the piece was already marked
			// equipped.
			wornEquip.ActorID = HeroModule.BizHero.GetCurrentHero();
			// The replaced piece is cleared of its owner and moved to the backpack.
			if (coveredEquip != null)
			{
				coveredEquip.ActorID = 0;
				coveredEquip.IsEquiped = false;
				HeroEquipDict.Remove(coveredEquip.InstanceId);
				EquipBackpackDict[coveredEquip.InstanceId] = coveredEquip;
				coveredEquip = null;
			}
			HeroEquipSlot equipSlotByType = Singleton<ItemManager>.Instance.GetEquipSlotByType((EquipmentType)wornEquip.refEquipData.Slot);
			// The tip receives the slot's previous piece as an argument before the slot is
			// reassigned on the next line.
			SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(EquipChangeTip(wornEquip, equipSlotByType.Equip.Value));
			equipSlotByType.Equip.Value = wornEquip;
			// The slot is first emptied in the hero data and then given the new piece.
			HeroModule.BizHero.DataHeroUnfixEquip((EquipmentType)wornEquip.refEquipData.Slot, wornEquip.ActorID);
			HeroModule.BizHero.DataHeroWearEquip(wornEquip, wornEquip.ActorID);
			if (this.AddHeroEquipEvent != null)
			{
				this.AddHeroEquipEvent();
			}
			HeroRedPointBiz.CheckRedPoint(wornEquip.ActorID, HeroRedPointType.HeroEquip);
			SelectedCandidateEquip.Value = null;
			Singleton<UIWindowController>.Instance.CloseWindow("CandidateEquipWin");
			WinMsg.SendMsg(WinMsgType.PutOnEquip, equipSlotByType.Equip.Value.InstanceId);
			// The master checks use an old minimum of 0. They need the worn piece in the main
			// group with all four main slots filled, or in the relic group with both relics worn.
			if (HeroEquipDict.ContainsKey(instanceId_WearEquip))
			{
				HeroEquip heroEquip = HeroEquipDict[instanceId_WearEquip];
				List<HeroEquipSlot> dataHeroEquipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(heroEquip.ActorID);
				List<HeroEquip> list = new List<HeroEquip>();
				List<HeroEquip> relics = new List<HeroEquip>();
				for (int i = 0; i < dataHeroEquipSlotInList.Count; i++)
				{
					if (heroEquip.refEquipData.Slot >= 0 && heroEquip.refEquipData.Slot <= 3 && dataHeroEquipSlotInList[i].Equip.Value != null && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot >= 0 && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot <= 3)
					{
						list.Add(dataHeroEquipSlotInList[i].Equip.Value);
					}
					if (heroEquip.refEquipData.Slot >= 4 && heroEquip.refEquipData.Slot <= 5 && dataHeroEquipSlotInList[i].Equip.Value != null && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot >= 4 && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot <= 5)
					{
						relics.Add(dataHeroEquipSlotInList[i].Equip.Value);
					}
				}
				if (list.Count == 4)
				{
					ChackEquipMasterTip(Mathf.Min(list[0].EnchantLvl.Value, list[1].EnchantLvl.Value, list[2].EnchantLvl.Value, list[3].EnchantLvl.Value), 0, EquipMasterType.EquipUpgrade);
					ChackEquipMasterTip(Mathf.Min(list[0].RefineLv.Value, list[1].RefineLv.Value, list[2].RefineLv.Value, list[3].RefineLv.Value), 0, EquipMasterType.EquipRefine);
					ChackEquipMasterTip(Mathf.Min(list[0].StarLv.Value, list[1].StarLv.Value, list[2].StarLv.Value, list[3].StarLv.Value), 0, EquipMasterType.EquipStarUp);
				}
				if (relics.Count == 2)
				{
					ChackEquipMasterTip(Mathf.Min(relics[0].EnchantLvl.Value, relics[1].EnchantLvl.Value), 0, EquipMasterType.RelicUpgrade);
					ChackEquipMasterTip(Mathf.Min(relics[0].PyxBreakLv.Value, relics[1].PyxBreakLv.Value), 0, EquipMasterType.RelicTranscend);
				}
			}
			break;
		}
		case NetClient.InCodes.OpNg:
			break;
		}
	}

	/// <summary>
	/// Applies a successful wear of a piece taken from another hero. The piece stays in the worn
	/// dictionary and changes owner, and the current hero's replaced piece goes to the backpack.
	/// </summary>
	private void OnResp_EquipWearOccupied(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		isInquiring = false;
		CatDebugger.Log(_protoRecv.InCode);
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpOk:
		{
			HeroEquip heroEquip = null;
			HeroEquip heroEquip2 = null;
			if (HeroEquipDict.ContainsKey(instanceId_beCoverEquip))
			{
				heroEquip = HeroEquipDict[instanceId_beCoverEquip];
			}
			if (HeroEquipDict.ContainsKey(instanceId_WearEquip))
			{
				heroEquip2 = HeroEquipDict[instanceId_WearEquip];
			}
			// actorID keeps the previous owner. That hero loses the piece, so its properties and
			// red point are refreshed below.
			int actorID = heroEquip2.ActorID;
			// The replaced piece is removed from its owner's hero data before it is moved to the
			// backpack.
			if (heroEquip != null)
			{
				HeroModule.BizHero.DataHeroUnfixEquip((EquipmentType)heroEquip.refEquipData.Slot, heroEquip.ActorID);
				heroEquip.ActorID = 0;
				heroEquip.IsEquiped = false;
				HeroEquipDict.Remove(heroEquip.InstanceId);
				EquipBackpackDict[heroEquip.InstanceId] = heroEquip;
			}
			HeroEquipSlot equipSlotByType = Singleton<ItemManager>.Instance.GetEquipSlotByType((EquipmentType)heroEquip2.refEquipData.Slot);
			SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(EquipChangeTip(heroEquip2, equipSlotByType.Equip.Value));
			equipSlotByType.Equip.Value = heroEquip2;
			HeroModule.BizHero.DataHeroWearEquip(heroEquip2, HeroModule.BizHero.GetCurrentHero());
			// This runs before ActorID is changed on the next line, so the slot is cleared on the
			// previous owner.
			HeroModule.BizHero.DataHeroUnfixEquip(equipSlotByType.type, heroEquip2.ActorID);
			heroEquip2.ActorID = HeroModule.BizHero.GetCurrentHero();
			if (this.AddHeroEquipEvent != null)
			{
				this.AddHeroEquipEvent();
			}
			HeroModule.BizHero.CalculateProperties(actorID);
			HeroRedPointBiz.CheckRedPoint(heroEquip2.ActorID, HeroRedPointType.HeroEquip);
			HeroRedPointBiz.CheckRedPoint(actorID, HeroRedPointType.HeroEquip);
			SelectedCandidateEquip.Value = null;
			Singleton<UIWindowController>.Instance.CloseWindow("CandidateEquipWin");
			WinMsg.SendMsg(WinMsgType.PutOnEquip, equipSlotByType.Equip.Value.InstanceId);
			if (heroEquip2 != null)
			{
				List<HeroEquipSlot> dataHeroEquipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(heroEquip2.ActorID);
				List<HeroEquip> list = new List<HeroEquip>();
				List<HeroEquip> relics = new List<HeroEquip>();
				for (int i = 0; i < dataHeroEquipSlotInList.Count; i++)
				{
					if (heroEquip2.refEquipData.Slot >= 0 && heroEquip2.refEquipData.Slot <= 3 && dataHeroEquipSlotInList[i].Equip.Value != null && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot >= 0 && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot <= 3 && dataHeroEquipSlotInList[i].Equip.Value.InstanceId != heroEquip2.InstanceId)
					{
						list.Add(dataHeroEquipSlotInList[i].Equip.Value);
					}
					if (heroEquip2.refEquipData.Slot >= 4 && heroEquip2.refEquipData.Slot <= 5 && dataHeroEquipSlotInList[i].Equip.Value != null && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot >= 4 && dataHeroEquipSlotInList[i].Equip.Value.refEquipData.Slot <= 5 && dataHeroEquipSlotInList[i].Equip.Value.InstanceId != heroEquip2.InstanceId)
					{
						relics.Add(dataHeroEquipSlotInList[i].Equip.Value);
					}
				}
				// The others list excludes the moved piece. The old minimum uses the replaced
				// piece's value, or 0 if the slot was empty. Example: others at 5, 6 and 7, new
				// piece at 8, replaced piece at 3: new minimum 5, old minimum 3.
				if (list.Count == 3)
				{
					ChackEquipMasterTip(Mathf.Min(list[0].EnchantLvl.Value, list[1].EnchantLvl.Value, list[2].EnchantLvl.Value, heroEquip2.EnchantLvl.Value), Mathf.Min(list[0].EnchantLvl.Value, list[1].EnchantLvl.Value, list[2].EnchantLvl.Value, (heroEquip == null) ? 0 : heroEquip.EnchantLvl.Value), EquipMasterType.EquipUpgrade);
					ChackEquipMasterTip(Mathf.Min(list[0].RefineLv.Value, list[1].RefineLv.Value, list[2].RefineLv.Value, heroEquip2.RefineLv.Value), Mathf.Min(list[0].RefineLv.Value, list[1].RefineLv.Value, list[2].RefineLv.Value, (heroEquip == null) ? 0 : heroEquip.RefineLv.Value), EquipMasterType.EquipRefine);
					ChackEquipMasterTip(Mathf.Min(list[0].StarLv.Value, list[1].StarLv.Value, list[2].StarLv.Value, heroEquip2.StarLv.Value), Mathf.Min(list[0].StarLv.Value, list[1].StarLv.Value, list[2].StarLv.Value, (heroEquip == null) ? 0 : heroEquip.StarLv.Value), EquipMasterType.EquipStarUp);
				}
				// For relics the one other relic is combined with the new and the replaced relic
				// in the same way.
				if (relics.Count == 1)
				{
					ChackEquipMasterTip(Mathf.Min(relics[0].EnchantLvl.Value, heroEquip2.EnchantLvl.Value), Mathf.Min(relics[0].EnchantLvl.Value, (heroEquip == null) ? 0 : heroEquip.EnchantLvl.Value), EquipMasterType.RelicUpgrade);
					ChackEquipMasterTip(Mathf.Min(relics[0].PyxBreakLv.Value, heroEquip2.PyxBreakLv.Value), Mathf.Min(relics[0].PyxBreakLv.Value, (heroEquip == null) ? 0 : heroEquip.PyxBreakLv.Value), EquipMasterType.RelicTranscend);
				}
			}
			break;
		}
		case NetClient.InCodes.OpNg:
			break;
		}
	}

	/// <summary>
	/// Applies a successful unfix. The piece goes to the backpack, its slot is emptied, and the
	/// hero data is updated for its previous owner.
	/// </summary>
	private void OnResp_EquipWearUnfix(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		isInquiring = false;
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpOk:
			if (HeroEquipDict.ContainsKey(instanceId_UnfixEquip))
			{
				int actorID = HeroEquipDict[instanceId_UnfixEquip].ActorID;
				// Only a piece still marked equipped is moved. The lookups below read it from
				// EquipBackpackDict.
				if (HeroEquipDict[instanceId_UnfixEquip].IsEquiped)
				{
					HeroEquipDict[instanceId_UnfixEquip].IsEquiped = false;
					HeroEquipDict[instanceId_UnfixEquip].ActorID = 0;
					EquipBackpackDict[instanceId_UnfixEquip] = HeroEquipDict[instanceId_UnfixEquip];
					HeroEquipDict.Remove(instanceId_UnfixEquip);
				}
				switch ((EquipmentType)EquipBackpackDict[instanceId_UnfixEquip].refEquipData.Slot)
				{
				case EquipmentType.Weapon:
					WeaponSlot.Equip.Value = null;
					break;
				case EquipmentType.Armor:
					ArmorSlot.Equip.Value = null;
					break;
				case EquipmentType.Leg:
					LegSlot.Equip.Value = null;
					break;
				case EquipmentType.Belt:
					BeltSlot.Equip.Value = null;
					break;
				case EquipmentType.Pyx01:
					Pyx01Slot.Equip.Value = null;
					break;
				case EquipmentType.Pyx02:
					Pyx02Slot.Equip.Value = null;
					break;
				}
				// The removed piece is passed as the old piece with no new piece, so the tip shows
				// only losses.
				SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(EquipChangeTip(null, EquipBackpackDict[instanceId_UnfixEquip]));
				HeroModule.BizHero.DataHeroUnfixEquip((EquipmentType)EquipBackpackDict[instanceId_UnfixEquip].refEquipData.Slot, actorID);
				if (this.AddHeroEquipEvent != null)
				{
					this.AddHeroEquipEvent();
				}
				HeroRedPointBiz.CheckRedPoint(actorID, HeroRedPointType.HeroEquip);
				Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin");
			}
			break;
		case NetClient.InCodes.OpNg:
			break;
		}
	}

	/// <summary>
	/// Refine reply. For the equipment on show, levelProgress is the progress gained, measured in levels.
	/// Whole levels count 1 each. A partial level is the experience divided by that level's
	/// refineExp.
	/// </summary>
	private void OnRecv_EquipRefine(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("无法精练");
			break;
		case NetClient.InCodes.EquipRefineOk:
		{
			NetClient.EquipRefine equipRefine = _protoSend.ProtoBody as NetClient.EquipRefine;
			int inst_id = equipRefine._inst_id;
			NetClient.EquipRefineOk equipRefineOk = new NetClient.EquipRefineOk();
			_protoRecv.UnPack<NetClient.EquipRefineOk>(equipRefineOk);
			int oldLevel = 0;
			if (CurShowEquip.Value != null && inst_id == CurShowEquip.Value.InstanceId)
			{
				RefEqurefine refData = RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, CurShowEquip.Value.RefineLv.Value);
				float levelProgress = 0f;
				// Example: level 3 with 40 of 100 exp, reply level 5 with 30 of a 200 cost. That
				// gives 1 - 0.4 + 0.15 = 0.75, plus 1 for level 4, so 1.75.
				if (CurShowEquip.Value.RefineLv.Value < equipRefineOk._refine_level)
				{
					RefEqurefine refData2 = RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, equipRefineOk._refine_level);
					levelProgress = 1f - (float)CurShowEquip.Value.RefineExp.Value / (float)refData.refineExp + (float)equipRefineOk._refine_exp / (float)refData2.refineExp;
					for (int i = CurShowEquip.Value.RefineLv.Value + 1; i < equipRefineOk._refine_level; i++)
					{
						levelProgress += 1f;
					}
				}
				else
				{
					// Same level: going from 40 to 70 of 100 gives 0.3.
					levelProgress = (float)equipRefineOk._refine_exp / (float)refData.refineExp - (float)CurShowEquip.Value.RefineExp.Value / (float)refData.refineExp;
				}
				int value = CurShowEquip.Value.RefineLv.Value;
				oldLevel = value;
				bool levelChanged = false;
				// Properties are recalculated only when the refine level changed.
				if (CurShowEquip.Value.RefineLv.Value != equipRefineOk._refine_level)
				{
					levelChanged = true;
				}
				CurShowEquip.Value.RefineLv.Value = equipRefineOk._refine_level;
				CurShowEquip.Value.RefineExp.Value = equipRefineOk._refine_exp;
				WinMsg.SendMsg(WinMsgType.EquipRefineSuccess, levelProgress, value, equipRefineOk._rate_list);
				if (levelChanged)
				{
					HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
				}
				HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
			}
			else if (HeroEquipDict.ContainsKey(inst_id))
			{
				HeroEquip heroEquip = HeroEquipDict[inst_id];
				bool levelChanged = false;
				if (heroEquip.RefineLv.Value != equipRefineOk._refine_level)
				{
					levelChanged = true;
				}
				oldLevel = heroEquip.RefineLv.Value;
				heroEquip.RefineLv.Value = equipRefineOk._refine_level;
				heroEquip.RefineExp.Value = equipRefineOk._refine_exp;
				// For a worn piece that is not on show, the success message carries no progress
				// data.
				WinMsg.SendMsg(WinMsgType.EquipRefineSuccess, null);
				if (levelChanged)
				{
					HeroModule.BizHero.CalculateProperties(heroEquip.ActorID);
				}
				HeroRedPointBiz.CheckRedPoint(heroEquip.ActorID, HeroRedPointType.HeroEquip);
			}
			// Same master check as for enchanting: the three other main pieces plus this one,
			// compared with the level before the reply.
			if (HeroEquipDict.ContainsKey(inst_id))
			{
				HeroEquip heroEquip2 = HeroEquipDict[inst_id];
				List<HeroEquipSlot> dataHeroEquipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(heroEquip2.ActorID);
				List<HeroEquip> list = new List<HeroEquip>();
				for (int j = 0; j < dataHeroEquipSlotInList.Count; j++)
				{
					if (dataHeroEquipSlotInList[j].Equip.Value != null && dataHeroEquipSlotInList[j].Equip.Value.refEquipData.Slot >= 0 && dataHeroEquipSlotInList[j].Equip.Value.refEquipData.Slot <= 3 && dataHeroEquipSlotInList[j].Equip.Value.InstanceId != inst_id)
					{
						list.Add(dataHeroEquipSlotInList[j].Equip.Value);
					}
				}
				if (list.Count == 3)
				{
					ChackEquipMasterTip(Mathf.Min(list[0].RefineLv.Value, list[1].RefineLv.Value, list[2].RefineLv.Value, heroEquip2.RefineLv.Value), Mathf.Min(list[0].RefineLv.Value, list[1].RefineLv.Value, list[2].RefineLv.Value, oldLevel), EquipMasterType.EquipRefine);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// One-key refine reply. Besides the level progress it sums the exp spent and passes it with
	/// the stone cost to the success message.
	/// </summary>
	private void OnRecv_EquipRefineOneKey(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("无法精练");
			break;
		case NetClient.InCodes.EquipRefineOk:
		{
			NetClient.EquipRefineOnekey equipRefineOnekey = _protoSend.ProtoBody as NetClient.EquipRefineOnekey;
			int inst_id = equipRefineOnekey._inst_id;
			int oldLevel = 0;
			NetClient.EquipRefineOk equipRefineOk = new NetClient.EquipRefineOk();
			_protoRecv.UnPack<NetClient.EquipRefineOk>(equipRefineOk);
			if (CurShowEquip.Value != null && inst_id == CurShowEquip.Value.InstanceId)
			{
				RefEqurefine refData = RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, CurShowEquip.Value.RefineLv.Value);
				float levelProgress = 0f;
				int expGained = 0;
				if (CurShowEquip.Value.RefineLv.Value < equipRefineOk._refine_level)
				{
					RefEqurefine refData2 = RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, equipRefineOk._refine_level);
					// At refine level 50 the new level's share is a fixed 0.1 instead of an
					// experience fraction, and expGained adds up the raw experience gained across all
					// levels crossed.
					if (equipRefineOk._refine_level == 50)
					{
						levelProgress = 1f - (float)CurShowEquip.Value.RefineExp.Value / (float)refData.refineExp + 0.1f;
					}
					else
					{
						levelProgress = 1f - (float)CurShowEquip.Value.RefineExp.Value / (float)refData.refineExp + (float)equipRefineOk._refine_exp / (float)refData2.refineExp;
					}
					// Example: level 3 with 40 of 100 exp, reply level 5 with 30 exp, level 4
					// costing 150. The sum is 60 + 30 + 150 = 240.
					expGained = refData.refineExp - CurShowEquip.Value.RefineExp.Value + equipRefineOk._refine_exp;
					for (int i = CurShowEquip.Value.RefineLv.Value + 1; i < equipRefineOk._refine_level; i++)
					{
						levelProgress += 1f;
						expGained += RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, i).refineExp;
					}
				}
				else
				{
					levelProgress = (float)equipRefineOk._refine_exp / (float)refData.refineExp - (float)CurShowEquip.Value.RefineExp.Value / (float)refData.refineExp;
					// Within one level the exp gained is the plain difference.
					expGained = equipRefineOk._refine_exp - CurShowEquip.Value.RefineExp.Value;
				}
				int value = CurShowEquip.Value.RefineLv.Value;
				oldLevel = value;
				CurShowEquip.Value.RefineLv.Value = equipRefineOk._refine_level;
				CurShowEquip.Value.RefineExp.Value = equipRefineOk._refine_exp;
				WinMsg.SendMsg(WinMsgType.EquipRefineSuccess, levelProgress, value, equipRefineOk._rate_list, (int)equipRefineOk._stone_cost, expGained);
				// Unlike the single refine reply, properties are recalculated on every success.
				HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
				HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
			}
			else if (HeroEquipDict.ContainsKey(inst_id))
			{
				HeroEquip heroEquip = HeroEquipDict[inst_id];
				oldLevel = heroEquip.RefineLv.Value;
				heroEquip.RefineLv.Value = equipRefineOk._refine_level;
				heroEquip.RefineExp.Value = equipRefineOk._refine_exp;
				WinMsg.SendMsg(WinMsgType.EquipRefineSuccess, null);
				HeroModule.BizHero.CalculateProperties(heroEquip.ActorID);
				HeroRedPointBiz.CheckRedPoint(heroEquip.ActorID, HeroRedPointType.HeroEquip);
			}
			if (HeroEquipDict.ContainsKey(inst_id))
			{
				HeroEquip heroEquip2 = HeroEquipDict[inst_id];
				List<HeroEquipSlot> dataHeroEquipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(heroEquip2.ActorID);
				List<HeroEquip> list = new List<HeroEquip>();
				for (int j = 0; j < dataHeroEquipSlotInList.Count; j++)
				{
					if (dataHeroEquipSlotInList[j].Equip.Value != null && dataHeroEquipSlotInList[j].Equip.Value.refEquipData.Slot >= 0 && dataHeroEquipSlotInList[j].Equip.Value.refEquipData.Slot <= 3 && dataHeroEquipSlotInList[j].Equip.Value.InstanceId != inst_id)
					{
						list.Add(dataHeroEquipSlotInList[j].Equip.Value);
					}
				}
				if (list.Count == 3)
				{
					ChackEquipMasterTip(Mathf.Min(list[0].RefineLv.Value, list[1].RefineLv.Value, list[2].RefineLv.Value, heroEquip2.RefineLv.Value), Mathf.Min(list[0].RefineLv.Value, list[1].RefineLv.Value, list[2].RefineLv.Value, oldLevel), EquipMasterType.EquipRefine);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Relic strengthen reply. expGained is the experience gained, counting the cost of every
	/// level crossed plus the change in current experience. barFill is the fill of the new level's
	/// bar, plus 1 if a level was gained. Materials used as fodder are removed from the backpack.
	/// </summary>
	private void OnRecv_DoPyxStrengthening(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("无法强化圣器");
			break;
		case NetClient.InCodes.EquipHallowsUpOk:
		{
			NetClient.EquipHallowsUp equipHallowsUp = _protoSend.ProtoBody as NetClient.EquipHallowsUp;
			int instanceId = (int)equipHallowsUp._inst_id;
			NetClient.EquipHallowsUpOk equipHallowsUpOk = new NetClient.EquipHallowsUpOk();
			_protoRecv.UnPack<NetClient.EquipHallowsUpOk>(equipHallowsUpOk);
			int oldLevel = 0;
			if (CurShowEquip.Value != null && instanceId == CurShowEquip.Value.InstanceId)
			{
				int expGained = (int)equipHallowsUpOk._exp - CurShowEquip.Value.PyxExp.Value;
				int levelsGained = equipHallowsUpOk._level - CurShowEquip.Value.EnchantLvl.Value;
				// Example: level 2 with 50 exp, reply level 3 with 20 exp and a level-3 cost of
				// 100: barFill is 0.2 + 1 = 1.2. If level 2 costs 80, expGained is 20 - 50 + 80 =
				// 50.
				float barFill = (float)(int)equipHallowsUpOk._exp / (float)RefPyxUp.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, equipHallowsUpOk._level).CostExp;
				if (levelsGained > 0)
				{
					barFill += 1f;
				}
				if (levelsGained != 0)
				{
					for (int i = CurShowEquip.Value.EnchantLvl.Value; i < equipHallowsUpOk._level; i++)
					{
						RefPyxUp refData = RefPyxUp.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, i);
						expGained += refData.CostExp;
					}
				}
				oldLevel = CurShowEquip.Value.EnchantLvl.Value;
				CurShowEquip.Value.PyxExp.Value = (int)equipHallowsUpOk._exp;
				CurShowEquip.Value.EnchantLvl.Value = equipHallowsUpOk._level;
				// Each fodder piece is removed through DeleteEquipFromBackpack, which raises
				// DelHeroEquipEvent once per piece.
				for (int j = 0; j < equipHallowsUp._cost_inst_ids.Count; j++)
				{
					Singleton<ItemManager>.Instance.DeleteEquipFromBackpack((int)equipHallowsUp._cost_inst_ids[j]);
				}
				WinMsg.SendMsg(WinMsgType.PyxUpSuccess, equipHallowsUp._cost_inst_ids, expGained, levelsGained, barFill);
				HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
				HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
			}
			else if (HeroEquipDict.ContainsKey(instanceId))
			{
				HeroEquip heroEquip = HeroEquipDict[instanceId];
				oldLevel = heroEquip.EnchantLvl.Value;
				heroEquip.PyxExp.Value = (int)equipHallowsUpOk._exp;
				heroEquip.EnchantLvl.Value = equipHallowsUpOk._level;
				for (int k = 0; k < equipHallowsUp._cost_inst_ids.Count; k++)
				{
					Singleton<ItemManager>.Instance.DeleteEquipFromBackpack((int)equipHallowsUp._cost_inst_ids[k]);
				}
				WinMsg.SendMsg(WinMsgType.PyxUpSuccess, null);
				HeroModule.BizHero.CalculateProperties(heroEquip.ActorID);
				HeroRedPointBiz.CheckRedPoint(heroEquip.ActorID, HeroRedPointType.HeroEquip);
			}
			if (HeroEquipDict.ContainsKey(instanceId))
			{
				HeroEquip heroEquip2 = HeroEquipDict[instanceId];
				List<HeroEquipSlot> dataHeroEquipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(heroEquip2.ActorID);
				// The hero's other relic is found as a Pyx01 or Pyx02 slot holding a different
				// instance. The relic master check runs only when there is one.
				HeroEquip otherRelic = null;
				for (int l = 0; l < dataHeroEquipSlotInList.Count; l++)
				{
					if (dataHeroEquipSlotInList[l].Equip.Value == null)
					{
						continue;
					}
					switch (dataHeroEquipSlotInList[l].Equip.Value.refEquipData.Slot)
					{
					case (int)EquipmentType.Pyx01:
						if (dataHeroEquipSlotInList[l].Equip.Value.InstanceId != instanceId)
						{
							otherRelic = dataHeroEquipSlotInList[l].Equip.Value;
						}
						break;
					case (int)EquipmentType.Pyx02:
						if (dataHeroEquipSlotInList[l].Equip.Value.InstanceId != instanceId)
						{
							otherRelic = dataHeroEquipSlotInList[l].Equip.Value;
						}
						break;
					}
				}
				if (otherRelic != null)
				{
					ChackEquipMasterTip(Mathf.Min(heroEquip2.EnchantLvl.Value, otherRelic.EnchantLvl.Value), Mathf.Min(oldLevel, otherRelic.EnchantLvl.Value), EquipMasterType.RelicUpgrade);
				}
			}
			break;
		}
		}
	}

	private void OnRecv_DoPyxBreak(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("无法强化圣器");
			break;
		case NetClient.InCodes.EquipHallowsBreakOk:
		{
			NetClient.EquipHallowsBreak equipHallowsBreak = _protoSend.ProtoBody as NetClient.EquipHallowsBreak;
			int instanceId = (int)equipHallowsBreak._inst_id;
			NetClient.EquipHallowsBreakOk equipHallowsBreakOk = new NetClient.EquipHallowsBreakOk();
			_protoRecv.UnPack<NetClient.EquipHallowsBreakOk>(equipHallowsBreakOk);
			// Fodder pieces are removed before the target piece is updated.
			for (int i = 0; i < equipHallowsBreak._cost_inst_ids.Count; i++)
			{
				Singleton<ItemManager>.Instance.DeleteEquipFromBackpack((int)equipHallowsBreak._cost_inst_ids[i]);
			}
			if (CurShowEquip.Value != null && instanceId == CurShowEquip.Value.InstanceId)
			{
				// The break level rises by exactly one locally. The reply body is unpacked but
				// none of its fields are read.
				CurShowEquip.Value.PyxBreakLv.Value++;
				WinMsg.SendMsg(WinMsgType.PyxBreakSuccess, true);
				HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
				HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
			}
			else if (HeroEquipDict.ContainsKey(instanceId))
			{
				HeroEquip heroEquip = HeroEquipDict[instanceId];
				heroEquip.PyxBreakLv.Value++;
				WinMsg.SendMsg(WinMsgType.PyxBreakSuccess);
				HeroModule.BizHero.CalculateProperties(heroEquip.ActorID);
				HeroRedPointBiz.CheckRedPoint(heroEquip.ActorID, HeroRedPointType.HeroEquip);
			}
			if (HeroEquipDict.ContainsKey(instanceId))
			{
				HeroEquip heroEquip2 = HeroEquipDict[instanceId];
				List<HeroEquipSlot> dataHeroEquipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(heroEquip2.ActorID);
				HeroEquip otherRelic = null;
				for (int j = 0; j < dataHeroEquipSlotInList.Count; j++)
				{
					if (dataHeroEquipSlotInList[j].Equip.Value == null)
					{
						continue;
					}
					switch (dataHeroEquipSlotInList[j].Equip.Value.refEquipData.Slot)
					{
					case (int)EquipmentType.Pyx01:
						if (dataHeroEquipSlotInList[j].Equip.Value.InstanceId != instanceId)
						{
							otherRelic = dataHeroEquipSlotInList[j].Equip.Value;
						}
						break;
					case (int)EquipmentType.Pyx02:
						if (dataHeroEquipSlotInList[j].Equip.Value.InstanceId != instanceId)
						{
							otherRelic = dataHeroEquipSlotInList[j].Equip.Value;
						}
						break;
					}
				}
				if (otherRelic != null)
				{
					// The old minimum uses the break level minus one, which is the value before
					// this reply.
					ChackEquipMasterTip(Mathf.Min(heroEquip2.PyxBreakLv.Value, otherRelic.PyxBreakLv.Value), Mathf.Min(heroEquip2.PyxBreakLv.Value - 1, otherRelic.PyxBreakLv.Value), EquipMasterType.RelicTranscend);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Shows floating stat changes for an equipment swap, one message every 0.8 seconds. It does
	/// nothing unless the hero equipment window is open, and it needs the HeroExhibition scene
	/// object with ShowPoint and HeroCamera children.
	/// </summary>
	private IEnumerator EquipChangeTip(HeroEquip newEquip = null, HeroEquip oldEquip = null)
	{
		if (!Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin"))
		{
			yield break;
		}
		GameObject heroExhibition = GameObject.Find("HeroExhibition");
		GameObject ShowPosition = heroExhibition.transform.Find("ShowPoint").gameObject;
		Camera showCamera = heroExhibition.transform.Find("HeroCamera").GetComponent<Camera>();
		List<string> tipList = new List<string>();
		List<int> ShowNumlist = new List<int>();
		List<ActorPropertyType> typeList = new List<ActorPropertyType>();
		bool isSame = false;
		// Swapping for another copy of the same item changes no suit count, so suit bonuses are
		// left out.
		if (newEquip != null && oldEquip != null && newEquip.refEquipData.ItemID == oldEquip.refEquipData.ItemID)
		{
			isSame = true;
		}
		if (newEquip != null)
		{
			for (int i = 0; i < newEquip.refEquipData.BaseAttributeValue.Count; i++)
			{
				ShowNumlist.Add((int)newEquip.refEquipData.GetBasePropertyValue(i, newEquip.EnchantLvl.Value, newEquip.RefineLv.Value, newEquip.StarLv.Value, newEquip.StarPhase.Value, newEquip.UnlockSlotLevel));
				tipList.Add(newEquip.refEquipData.GetBasePropertyName(i));
				typeList.Add(newEquip.refEquipData.BaseAttributeType[i]);
			}
			if (newEquip.refEquipData.SuitID != 0 && !isSame)
			{
				RefEquipSuit suitData = RefEquipSuit.GetRefData(newEquip.refEquipData.SuitID);
				// The body runs up to its first yield as soon as it starts, which in the callers
				// here is before the hero data is updated. The +1 counts the new piece, so 2, 3 or
				// 4 means that suit bonus is gained.
				int count = HeroModule.BizHero.GetHeroEquipSuitNum(HeroModule.BizHero.GetCurrentHero(), suitData.suitId) + 1;
				if (count == 2)
				{
					MergeSuitTips(suitData.twoSuitKey, suitData.twoSuitItem, 1, tipList, ShowNumlist, typeList);
				}
				else if (count == 3)
				{
					MergeSuitTips(suitData.threeSuitKey, suitData.threeSuitItem, 1, tipList, ShowNumlist, typeList);
				}
				else if (count == 4)
				{
					MergeSuitTips(suitData.fourSuitKey, suitData.fourSuitItem, 1, tipList, ShowNumlist, typeList);
				}
			}
		}
		// The old piece's values are subtracted from entries with the same display name, or added
		// as negative entries.
		if (oldEquip != null)
		{
			for (int i = 0; i < oldEquip.refEquipData.BaseAttributeValue.Count; i++)
			{
				bool isHave = false;
				for (int j = 0; j < tipList.Count; j++)
				{
					if (tipList[j] == oldEquip.refEquipData.GetBasePropertyName(i))
					{
						ShowNumlist[j] -= (int)oldEquip.refEquipData.GetBasePropertyValue(i, oldEquip.EnchantLvl.Value, oldEquip.RefineLv.Value, oldEquip.StarLv.Value, oldEquip.StarPhase.Value, oldEquip.UnlockSlotLevel);
						isHave = true;
						break;
					}
				}
				if (!isHave)
				{
					ShowNumlist.Add(-(int)oldEquip.refEquipData.GetBasePropertyValue(i, oldEquip.EnchantLvl.Value, oldEquip.RefineLv.Value, oldEquip.StarLv.Value, oldEquip.StarPhase.Value, oldEquip.UnlockSlotLevel));
					tipList.Add(oldEquip.refEquipData.GetBasePropertyName(i));
					typeList.Add(oldEquip.refEquipData.BaseAttributeType[i]);
				}
			}
			if (oldEquip.refEquipData.SuitID != 0 && !isSame)
			{
				RefEquipSuit suitData2 = RefEquipSuit.GetRefData(oldEquip.refEquipData.SuitID);
				// The -1 gives the count left after the old piece goes. 1, 2 or 3 left means the
				// two-, three- or four-piece bonus is lost and subtracted.
				int count2 = HeroModule.BizHero.GetHeroEquipSuitNum(HeroModule.BizHero.GetCurrentHero(), suitData2.suitId) - 1;
				if (count2 == 1)
				{
					MergeSuitTips(suitData2.twoSuitKey, suitData2.twoSuitItem, -1, tipList, ShowNumlist, typeList);
				}
				else if (count2 == 2)
				{
					MergeSuitTips(suitData2.threeSuitKey, suitData2.threeSuitItem, -1, tipList, ShowNumlist, typeList);
				}
				else if (count2 == 3)
				{
					MergeSuitTips(suitData2.fourSuitKey, suitData2.fourSuitItem, -1, tipList, ShowNumlist, typeList);
				}
			}
		}
		for (int i = 0; i < ShowNumlist.Count; i++)
		{
			if (ShowNumlist[i] > 0)
			{
				// Types at or after Common3BreakRate are divided by 100 with integer division and
				// shown with a percent sign, so 250 shows +2% and 50 shows +0%.
				if (typeList[i] >= ActorPropertyType.Common3BreakRate)
				{
					GameMessage.NotifyMessage(string.Format("{0} +{1}%", tipList[i], ShowNumlist[i] / 100), ShowPosition.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeUp", 0), showCamera);
				}
				else
				{
					GameMessage.NotifyMessage(string.Format("{0} +{1}", tipList[i], ShowNumlist[i]), ShowPosition.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeUp", 0), showCamera);
				}
			}
			else if (ShowNumlist[i] < 0)
			{
				if (typeList[i] >= ActorPropertyType.Common3BreakRate)
				{
					GameMessage.NotifyMessage(string.Format("{0} {1}%", tipList[i], ShowNumlist[i] / 100), ShowPosition.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeDown", 0), showCamera);
				}
				else
				{
					GameMessage.NotifyMessage(string.Format("{0} {1}", tipList[i], ShowNumlist[i]), ShowPosition.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeDown", 0), showCamera);
				}
			}
			// Each entry waits 0.8 seconds, including entries whose total is 0 and show nothing.
			yield return new WaitForSeconds(0.8f);
		}
	}

	/// <summary>
	/// Merges suit bonuses into the lists by localized name. A matching name has sign times the
	/// value added; a new name is appended with its property type.
	/// </summary>
	private static void MergeSuitTips(IList<ActorPropertyType> keys, IList<int> values, int sign, List<string> tipList, List<int> showNumList, List<ActorPropertyType> typeList)
	{
		for (int i = 0; i < keys.Count; i++)
		{
			string name = RefLanguage.GetLanguage(keys[i].ToString()).Content;
			int index = tipList.IndexOf(name);
			if (index >= 0)
			{
				showNumList[index] += sign * values[i];
			}
			else
			{
				showNumList.Add(sign * values[i]);
				tipList.Add(name);
				typeList.Add(keys[i]);
			}
		}
	}

	/// <summary>
	/// Recounts unlocked glyph slots on the shown equipment into CurAlreadyunlock.
	/// </summary>
	public void GetAlreadyunlock()
	{
		CurAlreadyunlock = 0;
		for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
		{
			if (CurShowEquip.Value.EquipGlyphs[i].IsUnlock)
			{
				CurAlreadyunlock++;
			}
		}
	}

	/// <summary>
	/// GlyphyMaxLevel is indexed by quality minus 2, so a quality-2 glyph uses entry 0. Id 0 (no
	/// glyph) is never at max.
	/// </summary>
	public bool IsGlyMax(int _itemid, int _leven)
	{
		if (_itemid != 0)
		{
			RefGlyphs refData = RefGlyphs.GetRefData(_itemid);
			return _leven == Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[refData.quality - 2];
		}
		return false;
	}

	/// <summary>
	/// True when the pending random glyph has the same attr as any inlaid glyph on the shown
	/// equipment. False when no glyph is pending.
	/// </summary>
	public bool GetAllIsSame()
	{
		RefGlyphs refGlyphs = null;
		if (CurShowEquip.Value.GlyphsRandom.Value != 0)
		{
			refGlyphs = RefGlyphs.GetRefData(CurShowEquip.Value.GlyphsRandom.Value);
		}
		for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
		{
			if (CurShowEquip.Value.GlyphsRandom.Value != 0 && CurShowEquip.Value.EquipGlyphs[i].SlotItemID != 0)
			{
				RefGlyphs refData = RefGlyphs.GetRefData(CurShowEquip.Value.EquipGlyphs[i].SlotItemID);
				if (refData.attr == refGlyphs.attr)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when the given glyph shares its attr with the pending random glyph. False for id 0 or
	/// when no glyph is pending.
	/// </summary>
	public bool GetItemSame(int _item)
	{
		if (_item == 0)
		{
			return false;
		}
		if (CurShowEquip.Value.GlyphsRandom.Value != 0)
		{
			RefGlyphs refData = RefGlyphs.GetRefData(CurShowEquip.Value.GlyphsRandom.Value);
			RefGlyphs refData2 = RefGlyphs.GetRefData(_item);
			if (refData2.attr == refData.attr)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rolls one random glyph for the shown equipment. The 10-roll version below uses the same
	/// reply handler.
	/// </summary>
	public void RandomGlyphs()
	{
		ProtoSender.Send_EquipGlyphsRandom((uint)CurShowEquip.Value.InstanceId, OnRecv_EquipGlyphsRandom);
	}

	public void RandomGlyphstimes()
	{
		ProtoSender.Send_EquipGlyphsQuickRandom((uint)CurShowEquip.Value.InstanceId, 10, OnRecv_EquipGlyphsRandom);
	}

	/// <summary>
	/// Needs CurGlyphs set to the slot being upgraded.
	/// </summary>
	public void GlyphsUp()
	{
		ProtoSender.Send_EquipGlyphsUp((uint)CurShowEquip.Value.InstanceId, (byte)CurGlyphs.SlotID, (ushort)CurGlyphs.SlotItemID, OnRecv_EquipGlyphsUp);
	}

	public void Recycle()
	{
		ProtoSender.Send_EquipGlyphsDelete((uint)CurShowEquip.Value.InstanceId, 200, (ushort)CurShowEquip.Value.GlyphsRandom.Value, OnRecv_EquipGlyphsDelete);
	}

	/// <summary>
	/// The reply moves the pending random glyph into this slot at level 1.
	/// </summary>
	public void Inlay(int _SlotID)
	{
		CurInlayID = _SlotID;
		ProtoSender.Send_EquipGlyphsInlay((uint)CurShowEquip.Value.InstanceId, (byte)_SlotID, 200, OnRecv_EquipGlyphsInlay);
	}

	/// <summary>
	/// The reply moves the glyph in this storage slot back to pending.
	/// </summary>
	public void TakeOut(int _SlotID)
	{
		TakeOutSlot = _SlotID;
		ProtoSender.Send_EquipGlyphsTakeout((uint)CurShowEquip.Value.InstanceId, (byte)_SlotID, OnRecv_EquipGlyphsTakeout);
	}

	public void GetRandomGlyphs()
	{
		if (this.GetEquGlyphsRandomEvent != null)
		{
			this.GetEquGlyphsRandomEvent();
		}
	}

	public void SlotChangGlyphs()
	{
		if (this.GetEquGlyphsSlotEvent != null)
		{
			this.GetEquGlyphsSlotEvent();
		}
	}

	public void EquGlyphsUpOk()
	{
		if (this.EquGlyphsUpWin != null)
		{
			this.EquGlyphsUpWin();
		}
	}

	public void EquTakeorInEffectShow()
	{
		if (this.EquTakeorInEffect != null)
		{
			this.EquTakeorInEffect();
		}
	}

	public void EquChipShowEffect()
	{
		if (this.EquChipShow != null)
		{
			this.EquChipShow();
		}
	}

	/// <summary>
	/// Moves the pending random glyph into storage. The reply puts it in the first empty storage
	/// entry.
	/// </summary>
	public void TemporaryStorage()
	{
		ProtoSender.Send_EquipGlyphsTemporary((uint)CurShowEquip.Value.InstanceId, 200, (ushort)CurShowEquip.Value.GlyphsRandom.Value, OnRecv_EquipGlyphsTemporary);
		IsInlayTemporary = false;
	}

	/// <summary>
	/// Moves the glyph inlaid in _SlotID into storage. The reply empties that slot and fills the
	/// first empty storage entry.
	/// </summary>
	public void InlayTemporaryStorage(int _SlotItem, int _SlotID)
	{
		TemporaryStorageID = _SlotID;
		ProtoSender.Send_EquipGlyphsTemporary((uint)CurShowEquip.Value.InstanceId, (byte)_SlotID, (ushort)_SlotItem, OnRecv_EquipGlyphsTemporary);
		IsInlayTemporary = true;
	}

	/// <summary>
	/// Returns the number of filled storage entries, not a flag.
	/// </summary>
	public int IsTemporaryStorageIdfull()
	{
		int filledCount = 0;
		for (int i = 0; i < CurShowEquip.Value.EquipGlyphsTemp.Count; i++)
		{
			if (CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID != 0)
			{
				filledCount++;
			}
		}
		return filledCount;
	}

	/// <summary>
	/// Puts the pending random glyph into slot _OnID at level 1; _OffID is not sent. The reply
	/// scans only the first CurAlreadyunlock slots, so GetAlreadyunlock must have run first.
	/// </summary>
	public void Replace(int _OnID, int _OffID)
	{
		ReplaceOnID = _OnID;
		ProtoSender.Send_EquipGlyphsReplace((uint)CurShowEquip.Value.InstanceId, 200, (byte)_OnID, OnRecv_EquipGlyphsReplace);
	}

	/// <summary>
	/// The reply unlocks the slot whose id is CurUnlock, not _slot, so both must name the same
	/// slot.
	/// </summary>
	public void SlotUnlock(int _slot, RefGlyphsUnlock _unlock)
	{
		Unlockinfo = _unlock;
		ProtoSender.Send_EquipGlyphsSlotUnlock((uint)CurShowEquip.Value.InstanceId, (byte)_slot, OnRecv_EquipGlyphsSlotUnlock);
	}

	private void OnRecv_EquipGlyphsSlotUnlock(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("无法解锁");
			break;
		case NetClient.InCodes.OpOk:
		{
			// UnlockSlotLevel feeds the base-property formula, so properties are recalculated
			// after the change.
			CurShowEquip.Value.UnlockSlotLevel++;
			for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
			{
				if (CurUnlock == CurShowEquip.Value.EquipGlyphs[i].SlotID)
				{
					CurShowEquip.Value.EquipGlyphs[i].IsUnlock = true;
				}
			}
			if (this.EquGlyphsUnlock != null)
			{
				this.EquGlyphsUnlock();
			}
			SlotChangGlyphs();
			Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsUnlockWin");
			GameMessage.TipsMessage(GameMessage.GetLang("GlyphsUnlockSuccessTip"), 200f, 1f);
			MsgSender.SendMsg(SendType.EquipGlyStageChange);
			HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
			break;
		}
		}
	}

	private void OnRecv_EquipGlyphsRandom(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			GameMessage.TipsMessage(GameMessage.GetLang("GlyphsRandomChanceTip"), 200f, 1f);
			CatDebugger.Log("随机失败");
			break;
		case NetClient.InCodes.EquipGlyphsRandomOk:
		{
			NetClient.EquipGlyphsRandomOk equipGlyphsRandomOk = new NetClient.EquipGlyphsRandomOk();
			_protoRecv.UnPack<NetClient.EquipGlyphsRandomOk>(equipGlyphsRandomOk);
			// The rolled glyph becomes pending on the equipment and in WinGlyphsRandom. The
			// random-glyph event fires only for a non-zero id.
			CurShowEquip.Value.GlyphsRandom.Value = equipGlyphsRandomOk._slot_glyphs_id;
			WinGlyphsRandom.Value = equipGlyphsRandomOk._slot_glyphs_id;
			if (equipGlyphsRandomOk._shard_quantity != 0)
			{
				EquChipShowEffect();
			}
			CatDebugger.Log("免费使用" + equipGlyphsRandomOk._free_tms + "石头" + equipGlyphsRandomOk._stone_tms + "钻石" + equipGlyphsRandomOk._dia_tms);
			Expend(equipGlyphsRandomOk._free_tms, equipGlyphsRandomOk._stone_tms, equipGlyphsRandomOk._dia_tms);
			if (CurShowEquip.Value.GlyphsRandom.Value != 0)
			{
				GetRandomGlyphs();
			}
			MsgSender.SendMsg(SendType.EquipGlyStageChange);
			break;
		}
		}
	}

	/// <summary>
	/// Finds the diamond cost of the _vale-th paid roll by scanning records 1 to GetMaxCount() - 1
	/// for a range [orderMin, orderMax] that holds it. Returns 0 when none does.
	/// </summary>
	public int GetRandomDiamond(int _vale)
	{
		for (int i = 1; i < RefGlyphsDia.GetMaxCount(); i++)
		{
			RefGlyphsDia refData = RefGlyphsDia.GetRefData(i);
			if ((float)_vale >= refData.orderMin && (float)_vale <= refData.orderMax)
			{
				return refData.costDia;
			}
		}
		return 0;
	}

	/// <summary>
	/// While free rolls remain, the reply's free uses are subtracted. Once none remain, its diamond
	/// uses are added to the diamond roll counter.
	/// </summary>
	private void Expend(int _free_tms, int _stone_tms, int _dia_tms)
	{
		if (Singleton<CharacterMgr>.Instance.GlyphsRandom.Value > 0)
		{
			Singleton<CharacterMgr>.Instance.GlyphsRandom.Value -= _free_tms;
		}
		else
		{
			Singleton<CharacterMgr>.Instance.GlyphsDiamondRandom.Value += _dia_tms;
		}
	}

	/// <summary>
	/// Recycling discards the pending random glyph for shards and clears it on the equipment and in
	/// WinGlyphsRandom.
	/// </summary>
	private void OnRecv_EquipGlyphsDelete(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("回收失败");
			break;
		case NetClient.InCodes.EquipGlyphsShardAdd:
		{
			NetClient.EquipGlyphsShardAdd equipGlyphsShardAdd = new NetClient.EquipGlyphsShardAdd();
			_protoRecv.UnPack<NetClient.EquipGlyphsShardAdd>(equipGlyphsShardAdd);
			CatDebugger.Log("回收" + equipGlyphsShardAdd._quantity);
			EquChipShowEffect();
			CurShowEquip.Value.GlyphsRandom.Value = 0;
			WinGlyphsRandom.Value = 0;
			SlotChangGlyphs();
			MsgSender.SendMsg(SendType.EquipGlyStageChange);
			break;
		}
		}
	}

	private void OnRecv_EquipGlyphsInlay(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("镶嵌失败");
			break;
		case NetClient.InCodes.OpOk:
		{
			for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
			{
				// Only a slot matching CurInlayID with a glyph pending is filled. The loop stops
				// at the first match.
				if (CurInlayID == CurShowEquip.Value.EquipGlyphs[i].SlotID && CurShowEquip.Value.GlyphsRandom.Value != 0)
				{
					CurShowEquip.Value.EquipGlyphs[i].SlotItemID = CurShowEquip.Value.GlyphsRandom.Value;
					CurShowEquip.Value.EquipGlyphs[i].Level = 1;
					CurShowEquip.Value.GlyphsRandom.Value = 0;
					WinGlyphsRandom.Value = 0;
					break;
				}
			}
			SlotChangGlyphs();
			EquTakeorInEffectShow();
			HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
			break;
		}
		}
	}

	/// <summary>
	/// Applies either storage request, chosen by IsInlayTemporary. The target is the first empty
	/// storage entry; if all entries are full, the glyph is not stored locally.
	/// </summary>
	private void OnRecv_EquipGlyphsTemporary(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("暂存失败");
			break;
		case NetClient.InCodes.EquipGlyphsShardAdd:
		{
			NetClient.EquipGlyphsShardAdd equipGlyphsShardAdd = new NetClient.EquipGlyphsShardAdd();
			_protoRecv.UnPack<NetClient.EquipGlyphsShardAdd>(equipGlyphsShardAdd);
			CatDebugger.Log("回收" + equipGlyphsShardAdd._quantity);
			if (equipGlyphsShardAdd._quantity != 0)
			{
				EquChipShowEffect();
			}
			int removedGlyphId = 0;
			// Pending glyph to storage: the pending value is cleared even when no empty entry was
			// found.
			if (!IsInlayTemporary)
			{
				int glyphsRandom = CurShowEquip.Value.GlyphsRandom.Value;
				for (int i = 0; i < CurShowEquip.Value.EquipGlyphsTemp.Count; i++)
				{
					if (CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID == 0)
					{
						CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID = glyphsRandom;
						break;
					}
				}
				CurShowEquip.Value.GlyphsRandom.Value = 0;
				WinGlyphsRandom.Value = 0;
			}
			else
			{
				// Inlaid glyph to storage: every slot with the remembered id is emptied, and the
				// last one's glyph id is stored.
				for (int j = 0; j < CurShowEquip.Value.EquipGlyphs.Count; j++)
				{
					if (TemporaryStorageID == CurShowEquip.Value.EquipGlyphs[j].SlotID)
					{
						removedGlyphId = CurShowEquip.Value.EquipGlyphs[j].SlotItemID;
						CurShowEquip.Value.EquipGlyphs[j].SlotItemID = 0;
					}
				}
				for (int k = 0; k < CurShowEquip.Value.EquipGlyphsTemp.Count; k++)
				{
					if (CurShowEquip.Value.EquipGlyphsTemp[k].SlotItemID == 0)
					{
						CurShowEquip.Value.EquipGlyphsTemp[k].SlotItemID = removedGlyphId;
						break;
					}
				}
			}
			SlotChangGlyphs();
			EquGlyphsUpOk();
			if (this.EquGlyphsTakeout != null)
			{
				this.EquGlyphsTakeout();
			}
			MsgSender.SendMsg(SendType.EquipGlyStageChange);
			HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
			break;
		}
		}
	}

	/// <summary>
	/// Writes the new level to CurGlyphs and to every inlaid glyph with the same slot id.
	/// </summary>
	private void OnRecv_EquipGlyphsUp(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("升级失败");
			break;
		case NetClient.InCodes.EquipGlyphsUpOk:
		{
			NetClient.EquipGlyphsUpOk equipGlyphsUpOk = new NetClient.EquipGlyphsUpOk();
			_protoRecv.UnPack<NetClient.EquipGlyphsUpOk>(equipGlyphsUpOk);
			Singleton<ItemManager>.Instance.CurGlyphs.Level = equipGlyphsUpOk._level;
			for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
			{
				if (CurGlyphs.SlotID == CurShowEquip.Value.EquipGlyphs[i].SlotID)
				{
					CurShowEquip.Value.EquipGlyphs[i].Level = equipGlyphsUpOk._level;
				}
			}
			EquGlyphsUpOk();
			GameMessage.TipsMessage(GameMessage.GetLang("GlyphsLvUpTip"), 200f, 1f);
			MsgSender.SendMsg(SendType.EquipGlyStageChange);
			HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
			break;
		}
		}
	}

	private void OnRecv_EquipGlyphsReplace(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("替换失败");
			break;
		case NetClient.InCodes.EquipGlyphsShardAdd:
		{
			// Only the first CurAlreadyunlock glyph slots are searched for ReplaceOnID. The new
			// glyph starts at level 1.
			for (int i = 0; i < CurAlreadyunlock; i++)
			{
				if (CurShowEquip.Value.EquipGlyphs[i].SlotID == ReplaceOnID)
				{
					CurShowEquip.Value.EquipGlyphs[i].SlotItemID = CurShowEquip.Value.GlyphsRandom.Value;
					CurShowEquip.Value.EquipGlyphs[i].Level = 1;
				}
			}
			NetClient.EquipGlyphsShardAdd equipGlyphsShardAdd = new NetClient.EquipGlyphsShardAdd();
			_protoRecv.UnPack<NetClient.EquipGlyphsShardAdd>(equipGlyphsShardAdd);
			CatDebugger.Log("回收" + equipGlyphsShardAdd._quantity);
			if (equipGlyphsShardAdd._quantity != 0)
			{
				EquChipShowEffect();
			}
			CurShowEquip.Value.GlyphsRandom.Value = 0;
			WinGlyphsRandom.Value = 0;
			SlotChangGlyphs();
			EquTakeorInEffectShow();
			MsgSender.SendMsg(SendType.EquipGlyStageChange);
			HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
			break;
		}
		}
	}

	private void OnRecv_EquipGlyphsTakeout(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OpNg:
			CatDebugger.Log("取出失败");
			break;
		case NetClient.InCodes.OpOk:
		{
			int takenGlyphId = 0;
			// The stored glyph becomes pending again and its storage entry is emptied. With no
			// match the pending glyph becomes 0.
			for (int i = 0; i < CurShowEquip.Value.EquipGlyphsTemp.Count; i++)
			{
				if (CurShowEquip.Value.EquipGlyphsTemp[i].SlotID == TakeOutSlot)
				{
					takenGlyphId = CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID;
					CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID = 0;
					break;
				}
			}
			CurShowEquip.Value.GlyphsRandom.Value = takenGlyphId;
			WinGlyphsRandom.Value = takenGlyphId;
			SlotChangGlyphs();
			if (this.EquGlyphsTakeout != null)
			{
				this.EquGlyphsTakeout();
			}
			Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsTemporaryStorageWin");
			HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID);
			break;
		}
		}
	}

	/// <summary>
	/// Order matters: the equipment part creates the reactive properties, and CurCommonItem and the
	/// server notifications follow.
	/// </summary>
	public void Initialize()
	{
		InitEquipPart();
		InitRunePart();
		InitOtherPart();
		CurCommonItem = new ReactiveProperty<ItemStack>();
		RegNotify();
	}

	/// <summary>
	/// Reverses Initialize and clears the vanquishing-sent flag on the stage manager.
	/// </summary>
	public void UnInit()
	{
		UnInitEquipPart();
		UnInitRunePart();
		UnInitOtherPart();
		UnRegNotify();
		Singleton<StageInfoMgr>.Instance.isSendVanquishing = false;
	}

	/// <summary>
	/// Registers the handlers for batch item gains and other-item count updates. UnRegNotify
	/// removes the same pair.
	/// </summary>
	public void RegNotify()
	{
		NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.GainItemBatch, OnRecv_GainItemBatchNotify);
		NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.UpdateOtherItemNotify, OnOtherItemNotify);
	}

	public void UnRegNotify()
	{
		NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.GainItemBatch, OnRecv_GainItemBatchNotify);
		NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.UpdateOtherItemNotify, OnOtherItemNotify);
	}

	/// <summary>
	/// Each entry in the update carries an absolute count, which is set through SetOneItem.
	/// </summary>
	private void OnOtherItemNotify(NetClient.ProtoRecv _protoRecv)
	{
		NetClient.UpdateOtherItemNotify updateOtherItemNotify = new NetClient.UpdateOtherItemNotify();
		_protoRecv.UnPack<NetClient.UpdateOtherItemNotify>(updateOtherItemNotify);
		int _id = 0;
		int _count = 0;
		if (updateOtherItemNotify._item_set != null)
		{
			for (int i = 0; i < updateOtherItemNotify._item_set.Count; i++)
			{
				_id = updateOtherItemNotify._item_set[i]._item_id;
				_count = (int)updateOtherItemNotify._item_set[i]._quantity;
				SetOneItem(_id, _count);
			}
		}
	}

	public bool DoShowAnConmmonItem(ItemStack _itemStack)
	{
		if (_itemStack == null)
		{
			return false;
		}
		CurCommonItem.Value = _itemStack;
		return true;
	}

	/// <summary>
	/// Server-pushed gains: heroes are activated and equipment is added to the local data. Items in
	/// the batch are not handled here.
	/// </summary>
	private void OnRecv_GainItemBatchNotify(NetClient.ProtoRecv _protoRecv)
	{
		NetClient.GainItemBatch gainItemBatch = new NetClient.GainItemBatch();
		_protoRecv.UnPack<NetClient.GainItemBatch>(gainItemBatch);
		AddHeroList(gainItemBatch._hero_set);
		AddEquipList(gainItemBatch._equip_set);
	}

	/// <summary>
	/// Counts bag entries: each backpack piece, each rune stack, each shard stack, and other-item
	/// stacks flagged ShowInBag.
	/// </summary>
	public int GetItemStackCount()
	{
		int count = 0;
		count += EquipBackpackDict.Count;
		count += RuneDict.Count;
		count += EquipShardDict.Count;
		foreach (int key in OtherItemDict.Keys)
		{
			if (OtherItemDict[key].Item.UniformRefdata.ShowInBag)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// True only when the count is strictly above the limit.
	/// </summary>
	public bool IsMoreThanItemStackCountLimit()
	{
		int itemStackCount = GetItemStackCount();
		return itemStackCount > Singleton<GeneralDefine>.Instance.ItemStackLimit;
	}

	/// <summary>
	/// Returns how many of an item the player holds. Currencies come from the currency manager and
	/// stacks from their dictionaries; anything missing counts as 0.
	/// </summary>
	public int GetItemNum(int itemId)
	{
		int result = 0;
		ItemStack value = null;
		switch (RefUniformItem.GetRefdata(itemId).ItemType)
		{
		case ItemType.Diamond:
		case ItemType.Gold:
		case ItemType.Energy:
		case ItemType.Crystal:
		case ItemType.Vigour:
		case ItemType.Reputation:
		case ItemType.DuelistCoin:
		case ItemType.MagicSpar:
		case ItemType.GuildMedal:
		case ItemType.BossCoin:
		case ItemType.TowerCoin:
		case ItemType.Petroleum:
		case ItemType.RefStone:
		case ItemType.CloudIron:
			result = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(RefUniformItem.GetRefdata(itemId).ItemType);
			break;
		case ItemType.UGCCard:
		{
			RefUgcCardId refdata = RefUgcCardId.GetRefdata(itemId);
			int ugcCardId = refdata.ugcCardId;
			break;
		}
		case ItemType.VigourDan:
			result = ((!OtherItemDict.TryGetValue(itemId, out value)) ? 0 : value.Count.Value);
			break;
		case ItemType.EnergyDan:
			result = ((!OtherItemDict.TryGetValue(itemId, out value)) ? 0 : value.Count.Value);
			break;
		// Only backpack pieces with this item id are counted; worn pieces are not.
		case ItemType.Equip:
			foreach (int key3 in EquipBackpackDict.Keys)
			{
				if (EquipBackpackDict[key3].Item.UniformRefdata.ItemID == itemId)
				{
					result++;
				}
			}
			break;
		case ItemType.EquipShard:
			result = ((!EquipShardDict.ContainsKey(itemId)) ? 0 : EquipShardDict[itemId].Count.Value);
			break;
		case ItemType.Rune:
		case ItemType.RuneShard:
			result = ((!RuneDict.ContainsKey(itemId)) ? 0 : RuneDict[itemId].Count.Value);
			break;
		// Types not listed above are looked up in OtherItemDict.
		default:
			result = ((!OtherItemDict.ContainsKey(itemId)) ? 0 : OtherItemDict[itemId].Count.Value);
			break;
		}
		return result;
	}

	/// <summary>
	/// Looks up a stack by type: runes and rune shards in RuneDict, shards in EquipShardDict,
	/// everything else in OtherItemDict. Logs and returns null when there is none.
	/// </summary>
	public ItemStack GetItemStack(int _itemId)
	{
		ItemStack value = null;
		RefUniformItem refUniformItem = RefUniformItem.GetRefdata(_itemId);
		switch (refUniformItem.ItemType)
		{
		case ItemType.Rune:
		case ItemType.RuneShard:
			RuneDict.TryGetValue(_itemId, out value);
			break;
		case ItemType.EquipShard:
			EquipShardDict.TryGetValue(_itemId, out value);
			break;
		default:
			OtherItemDict.TryGetValue(_itemId, out value);
			break;
		}
		if (value == null)
		{
			CatDebugger.Log(string.Format("找不到Id为 {0} 的物品堆!", _itemId));
		}
		return value;
	}

	/// <summary>
	/// Activates each hero in the set with its exp, level and star. A null or empty set does
	/// nothing.
	/// </summary>
	public void AddHeroList(List<NetClient.HeroInfo1> heroSet)
	{
		if (heroSet == null || heroSet.Count == 0)
		{
			return;
		}
		NetClient.HeroInfo1 heroInfo = null;
		for (int i = 0; i < heroSet.Count; i++)
		{
			heroInfo = heroSet[i];
			HeroModule.BizHero.ActiveHero(heroInfo._hero_id, (int)heroInfo._exp, heroInfo._level, heroInfo._star);
			CatDebugger.Log(string.Format("获得英雄 : {0}, 等级 ： {1} , 经验 : {2} , 星级 : {3}", heroInfo._hero_id, heroInfo._level, (int)heroInfo._exp, heroInfo._star));
		}
	}

	/// <summary>
	/// Builds a HeroEquip for each entry with the same defaults and its random attributes, then
	/// hands them all to AddEquipment, which files each by its IsEquiped flag.
	/// </summary>
	public void AddEquipList(List<NetClient.EquipInfo1> equipInfoList)
	{
		if (equipInfoList == null)
		{
			return;
		}
		NetClient.EquipInfo1 equipInfo = null;
		Dictionary<int, HeroEquip> dictionary = new Dictionary<int, HeroEquip>();
		for (int i = 0; i < equipInfoList.Count; i++)
		{
			equipInfo = equipInfoList[i];
			dictionary[(int)equipInfo._inst_id] = new HeroEquip((int)equipInfo._inst_id, new Item(equipInfo._item_id), 0, 0, 0, 1, 0, 0, 0, 0, null, false, null, equipInfo._rand_attr);
		}
		Singleton<ItemManager>.Instance.AddEquipment(dictionary);
	}

	/// <summary>
	/// Sets an absolute item count by type. Ids without reference data are ignored, and card shards
	/// are recorded both in the hero module and in OtherItemDict.
	/// </summary>
	public void SetOneItem(int _id, int _count)
	{
		RefUniformItem refdata = RefUniformItem.GetRefdata(_id);
		if (refdata == null)
		{
			return;
		}
		switch (refdata.ItemType)
		{
		case ItemType.Rune:
		case ItemType.RuneShard:
			Singleton<ItemManager>.Instance.SetRuneCount(_id, _count);
			break;
		case ItemType.EquipShard:
			Singleton<ItemManager>.Instance.SetEquipShardCount(_id, _count);
			break;
		case ItemType.CardShard:
			HeroModule.BizHero.SetCardShard(_id, _count);
			Singleton<ItemManager>.Instance.SetOtherItemCount(_id, _count);
			break;
		default:
			Singleton<ItemManager>.Instance.SetOtherItemCount(_id, _count);
			break;
		}
	}

	/// <summary>
	/// Reacts to a missing item. The listed currency types go to the purchase flow; others open the
	/// acquiring-way window, whose item id must be set before it opens.
	/// </summary>
	public void ProcessItemLack(int _id)
	{
		RefUniformItem refdata = RefUniformItem.GetRefdata(_id);
		switch (refdata.ItemType)
		{
		case ItemType.Diamond:
		case ItemType.Gold:
		case ItemType.Energy:
		case ItemType.Vigour:
		case ItemType.Activity:
			ProcessGoodPurchase(refdata.ItemType, refdata.Name);
			break;
		default:
			ItemAcquiringWayWin.ItemId = _id;
			Singleton<UIWindowController>.Instance.OpenWindowSync("ItemAcquiringWayWin");
			break;
		}
	}

	public void ProcessCurrencyLack(ItemType _type)
	{
		ProcessGoodPurchase(_type);
	}

	/// <summary>
	/// Opens the purchase or recovery flow for a currency. The cancel delegates are empty, so
	/// cancelling only closes the box.
	/// </summary>
	private void ProcessGoodPurchase(ItemType _type, string _itemName = null)
	{
		IShopData iShopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
		switch (_type)
		{
		case ItemType.Gold:
			GameMessage.ConfirmCancelBox(GameMessage.GetLang("GoldPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate
			{
			}, delegate
			{
				ItemPurchaseBiz bizData = new ItemPurchaseBiz(iShopData, 4004);
				Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", bizData);
			});
			break;
		case ItemType.Petroleum:
			GameMessage.ConfirmCancelBox(GameMessage.GetLang("PetroleumPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate
			{
			}, delegate
			{
				ItemPurchaseBiz bizData = new ItemPurchaseBiz(iShopData, 4010);
				Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", bizData);
			});
			break;
		case ItemType.Diamond:
			// Diamond recharge is offered only when function 55 is open; otherwise only a tip is
			// shown.
			if (RefFunctionOpen.IsFunctionOpen(55))
			{
				string content = RefLanguage.GetLanguage("DiamondPurchaseTip").Content;
				GameMessage.ConfirmCancelBox(content, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate
				{
				}, delegate
				{
					Singleton<UIWindowController>.Instance.CloseWindow("ResourcePurchaseWin");
					Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
				}, GameMessage.GetLang("DiamondBuyWndTitle"), isPurchase: true);
			}
			else
			{
				GameMessage.TipsMessage(GameMessage.GetLang("DiamondNotEnoughTip"), 200f, 1f);
			}
			break;
		case ItemType.Energy:
		{
			// Owning any energy potion opens the recovery window instead of the purchase offer.
			// Vigour below does the same with its own potions.
			bool ownsPotion = false;
			for (int k = 0; k < Singleton<GeneralDefine>.Instance.EnergyPotionList.Count; k++)
			{
				if (GetItemNum(Singleton<GeneralDefine>.Instance.EnergyPotionList[k]) > 0)
				{
					ownsPotion = true;
					break;
				}
			}
			if (ownsPotion)
			{
				ResourceRecoverBiz bizData3 = new ResourceRecoverBiz(ItemType.EnergyDan);
				Singleton<UIWindowController>.Instance.OpenWindow("ResourceRecoverWin", bizData3);
			}
			else
			{
				GameMessage.ConfirmCancelBox(GameMessage.GetLang("EnergyPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate
				{
				}, delegate
				{
					ItemPurchaseBiz bizData4 = new ItemPurchaseBiz(iShopData, 4001);
					Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", bizData4);
				});
			}
			break;
		}
		case ItemType.Vigour:
		{
			bool ownsPotion = false;
			for (int j = 0; j < Singleton<GeneralDefine>.Instance.VigorPotionList.Count; j++)
			{
				if (GetItemNum(Singleton<GeneralDefine>.Instance.VigorPotionList[j]) > 0)
				{
					ownsPotion = true;
					break;
				}
			}
			if (ownsPotion)
			{
				ResourceRecoverBiz bizData2 = new ResourceRecoverBiz(ItemType.VigourDan);
				Singleton<UIWindowController>.Instance.OpenWindow("ResourceRecoverWin", bizData2);
			}
			else
			{
				GameMessage.ConfirmCancelBox(GameMessage.GetLang("VigourPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate
				{
				}, delegate
				{
					ItemPurchaseBiz bizData = new ItemPurchaseBiz(iShopData, 4003);
					Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", bizData);
				});
			}
			break;
		}
		}
	}

	/// <summary>
	/// Uses an item, with the count clamped to the amount held. A count of 0 after clamping sends
	/// nothing and never calls back.
	/// </summary>
	public void ItemUse(int _itemId, int _count, Action<bool> _callBack)
	{
		int itemNum = GetItemNum(_itemId);
		_count = Mathf.Clamp(_count, 0, itemNum);
		if (_count > 0)
		{
			itemUseCallBack = _callBack;
			ProtoSender.Send_UseItem(_itemId, _count, UseItemCallBack);
		}
	}

	/// <summary>
	/// Gains from using the item are applied and shown in the award window before the callback is
	/// called with true.
	/// </summary>
	private void UseItemCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.GainItemBatch:
		{
			NetClient.GainItemBatch gainItemBatch = new NetClient.GainItemBatch();
			_protoRecv.UnPack<NetClient.GainItemBatch>(gainItemBatch);
			AddHeroList(gainItemBatch._hero_set);
			AddEquipList(gainItemBatch._equip_set);
			AwardReceiveBiz bizData = new AwardReceiveBiz(gainItemBatch._hero_set, gainItemBatch._equip_set, gainItemBatch._item_set);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", bizData);
			if (itemUseCallBack != null)
			{
				itemUseCallBack(obj: true);
			}
			break;
		}
		case NetClient.InCodes.OpNg:
			if (itemUseCallBack != null)
			{
				itemUseCallBack(obj: false);
			}
			break;
		}
	}

	/// <summary>
	/// Same flow as ItemUse for a selectable bag, sending the chosen item ids along.
	/// </summary>
	public void SelectBagUse(int _itemId, int _count, List<int> _selectItemIds, Action<bool> _callBack)
	{
		int itemNum = GetItemNum(_itemId);
		_count = Mathf.Clamp(_count, 0, itemNum);
		if (_count > 0)
		{
			selectBagUseCallBack = _callBack;
			ProtoSender.Send_SelectBag(_itemId, _count, _selectItemIds, SelectBagUseCallBack);
		}
	}

	private void SelectBagUseCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.GainItemBatch:
		{
			NetClient.GainItemBatch gainItemBatch = new NetClient.GainItemBatch();
			_protoRecv.UnPack<NetClient.GainItemBatch>(gainItemBatch);
			AddHeroList(gainItemBatch._hero_set);
			AddEquipList(gainItemBatch._equip_set);
			AwardReceiveBiz bizData = new AwardReceiveBiz(gainItemBatch._hero_set, gainItemBatch._equip_set, gainItemBatch._item_set);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", bizData);
			if (selectBagUseCallBack != null)
			{
				selectBagUseCallBack(obj: true);
			}
			break;
		}
		case NetClient.InCodes.OpNg:
			if (selectBagUseCallBack != null)
			{
				selectBagUseCallBack(obj: false);
			}
			break;
		}
	}

	/// <summary>
	/// Remembers the book id for the success message and sends the purchase.
	/// </summary>
	public void BuyExpBook(int _itemId, int _count)
	{
		expBookId = _itemId;
		ProtoSender.Send_BuyExpBook(_itemId, _count, OnResp_BuyExpBook);
	}

	private void OnResp_BuyExpBook(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OtherItem2:
		{
			NetClient.OtherItem2 otherItem = new NetClient.OtherItem2();
			_protoRecv.UnPack<NetClient.OtherItem2>(otherItem);
			GameMessage.TipsMessage(GameMessage.GetLang("PurchaseSucceeded"), 200f, 1f);
			MsgSender.SendMsg(SendType.BuyExpBookSuccess, expBookId);
			Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeExpbookPurchaseWin");
			break;
		}
		case NetClient.InCodes.OpNg:
			break;
		}
	}

	/// <summary>
	/// Stores the callback and claims online reward _id. The reply calls the callback once and
	/// clears it.
	/// </summary>
	public void RequestOnlineRewards(int _id, Action<bool> _callback)
	{
		GetOnlineRewardsCallback = _callback;
		ProtoSender.Send_GetOnlineRewards(_id, OnResp_GetOnlineRewards);
	}

	private void OnResp_GetOnlineRewards(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.OnlineObtainRewardOk:
		{
			NetClient.OnlineObtainRewardOk onlineObtainRewardOk = new NetClient.OnlineObtainRewardOk();
			NetClient.OnlineObtainReward onlineObtainReward = _protoSend.ProtoBody as NetClient.OnlineObtainReward;
			_protoRecv.UnPack<NetClient.OnlineObtainRewardOk>(onlineObtainRewardOk);
			Singleton<ItemManager>.Instance.AddHeroList(onlineObtainRewardOk._reward._hero_set);
			Singleton<ItemManager>.Instance.AddEquipList(onlineObtainRewardOk._reward._equip_set);
			AwardReceiveBiz bizData = new AwardReceiveBiz(onlineObtainRewardOk._reward._hero_set, onlineObtainRewardOk._reward._equip_set, onlineObtainRewardOk._reward._item_set);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", bizData);
			// Reward id n adds bit n - 1 to the claimed mask, so id 3 adds 4.
			Singleton<CharacterMgr>.Instance.OnlineActivityRewardsState += (int)Math.Pow(2.0, onlineObtainReward._id - 1);
			if (Singleton<UIWindowController>.Instance.IsWindowOpened("MainWin"))
			{
				MainWin window = Singleton<UIWindowController>.Instance.GetWindow<MainWin>("MainWin");
				window.RefressActivityOnlineCountDown();
			}
			if (GetOnlineRewardsCallback != null)
			{
				GetOnlineRewardsCallback(obj: true);
				GetOnlineRewardsCallback = null;
			}
			// When rewards 1 to the table count are all claimed, the online-reward switch is
			// turned off.
			bool allClaimed = true;
			for (int i = 1; i <= RefActivityOnline.GetCount(); i++)
			{
				if (!Singleton<CharacterMgr>.Instance.GetOnlineActivityRewardsState(i))
				{
					allClaimed = false;
					break;
				}
			}
			if (allClaimed)
			{
				Singleton<CharacterMgr>.Instance.OnlineRewardsSwitch.Value = false;
			}
			break;
		}
		case NetClient.InCodes.OpNg:
			if (GetOnlineRewardsCallback != null)
			{
				GetOnlineRewardsCallback(obj: false);
				GetOnlineRewardsCallback = null;
			}
			break;
		}
	}

	/// <summary>
	/// Remembers the level for the Lua privilege call on success. The callback is cleared after
	/// use.
	/// </summary>
	public void GetVipBuyGift(int _level, Action<bool> _callBack)
	{
		curVipLevel = _level;
		vipBuyGiftCallBack = _callBack;
		ProtoSender.Send_VipBuyGift(_level, OnResp_VipBuyGift);
	}

	private void OnResp_VipBuyGift(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.GainItemBatch:
		{
			NetClient.GainItemBatch gainItemBatch = new NetClient.GainItemBatch();
			_protoRecv.UnPack<NetClient.GainItemBatch>(gainItemBatch);
			Singleton<ItemManager>.Instance.AddHeroList(gainItemBatch._hero_set);
			Singleton<ItemManager>.Instance.AddEquipList(gainItemBatch._equip_set);
			AwardReceiveBiz bizData = new AwardReceiveBiz(gainItemBatch._hero_set, gainItemBatch._equip_set, gainItemBatch._item_set);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", bizData);
			LuaFramework.Util.CallMethod("PrivilegeController", "OnGiftbar", curVipLevel);
			if (vipBuyGiftCallBack != null)
			{
				vipBuyGiftCallBack(obj: true);
				vipBuyGiftCallBack = null;
			}
			break;
		}
		case NetClient.InCodes.OpNg:
			if (vipBuyGiftCallBack != null)
			{
				vipBuyGiftCallBack(obj: false);
				vipBuyGiftCallBack = null;
			}
			break;
		}
	}

	/// <summary>
	/// Buys an orange piece. Gains are applied and shown on success, and the callback is not
	/// cleared after use.
	/// </summary>
	public void RequsetOrangeEquipPurchase(int _itemId, Action<bool> _callBack)
	{
		orangeEqupPurchaseCallBack = _callBack;
		ProtoSender.Send_OrangeEquipPurchase(_itemId, OrangeEquipPurchaseCallBack);
	}

	private void OrangeEquipPurchaseCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
		case NetClient.InCodes.GainItemBatch:
		{
			NetClient.GainItemBatch gainItemBatch = new NetClient.GainItemBatch();
			_protoRecv.UnPack<NetClient.GainItemBatch>(gainItemBatch);
			Singleton<ItemManager>.Instance.AddHeroList(gainItemBatch._hero_set);
			Singleton<ItemManager>.Instance.AddEquipList(gainItemBatch._equip_set);
			AwardReceiveBiz bizData = new AwardReceiveBiz(gainItemBatch._hero_set, gainItemBatch._equip_set, gainItemBatch._item_set);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", bizData);
			if (orangeEqupPurchaseCallBack != null)
			{
				orangeEqupPurchaseCallBack(obj: true);
			}
			break;
		}
		case NetClient.InCodes.OpNg:
			if (orangeEqupPurchaseCallBack != null)
			{
				orangeEqupPurchaseCallBack(obj: false);
			}
			break;
		}
	}

	/// <summary>
	/// Exchanges items. Gains are applied and shown on success, and the callback is cleared after
	/// use.
	/// </summary>
	public void RequestItemExchange(int _itemId, int _num, Action<bool> _callBack)
	{
		itemExchangeCallBack = _callBack;
		ProtoSender.Send_ItemExchange(_itemId, _num, OnItemExchangeCallBack);
	}

	private void OnItemExchangeCallBack(NetClient.ProtoSend _send, NetClient.ProtoRecv _callBack)
	{
		switch (_callBack.InCode)
		{
		case NetClient.InCodes.GainItemBatch:
		{
			NetClient.GainItemBatch gainItemBatch = new NetClient.GainItemBatch();
			_callBack.UnPack<NetClient.GainItemBatch>(gainItemBatch);
			Singleton<ItemManager>.Instance.AddHeroList(gainItemBatch._hero_set);
			Singleton<ItemManager>.Instance.AddEquipList(gainItemBatch._equip_set);
			AwardReceiveBiz bizData = new AwardReceiveBiz(gainItemBatch._hero_set, gainItemBatch._equip_set, gainItemBatch._item_set);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", bizData);
			if (itemExchangeCallBack != null)
			{
				itemExchangeCallBack(obj: true);
				itemExchangeCallBack = null;
			}
			break;
		}
		case NetClient.InCodes.OpNg:
			if (itemExchangeCallBack != null)
			{
				itemExchangeCallBack(obj: false);
				itemExchangeCallBack = null;
			}
			break;
		}
	}

	/// <summary>
	/// Sets a stack count. 0 or below zeroes the stack and removes it, an unknown id creates a
	/// stack through ItemFactory, and a known id has its count set. The event fires with the stack.
	/// </summary>
	public void SetOtherItemCount(int _id, int _count)
	{
		ItemStack value = null;
		if (_count <= 0)
		{
			if (OtherItemDict.TryGetValue(_id, out value))
			{
				// The count is zeroed before removal so that anything still observing the stack
				// sees 0.
				value.Count.Value = 0;
				OtherItemDict.Remove(_id);
			}
		}
		else if (!OtherItemDict.TryGetValue(_id, out value))
		{
			// If ItemFactory returns null for the id, an error is logged and no stack or event is
			// created.
			Item item = ItemFactory.CreateItem(_id);
			if (item == null)
			{
				CatDebugger.LogError("添加物品失败");
				return;
			}
			value = new ItemStack(_count, item);
			OtherItemDict.Add(_id, value);
		}
		else
		{
			value.Count.Value = _count;
		}
		if (this.ItemStackChangeEvent != null && value != null)
		{
			this.ItemStackChangeEvent(value);
		}
	}

	/// <summary>
	/// Returns the card shard stacks held in OtherItemDict, skipping null entries.
	/// </summary>
	public List<ItemStack> GetCardShardList()
	{
		List<ItemStack> result = new List<ItemStack>();
		foreach (ItemStack value in OtherItemDict.Values)
		{
			if (value == null)
			{
				continue;
			}
			if (value.Item.UniformRefdata.ItemType == ItemType.CardShard)
			{
				result.Add(value);
			}
		}
		return result;
	}

	/// <summary>
	/// Calls ResetCount on held stacks and hooks OnOtherItemChange. UnInitOtherPart clears the
	/// dictionary and unhooks it.
	/// </summary>
	private void InitOtherPart()
	{
		foreach (ItemStack value in OtherItemDict.Values)
		{
			value.ResetCount();
		}
		this.ItemStackChangeEvent = (ItemStackChangeHandler)Delegate.Combine(this.ItemStackChangeEvent, new ItemStackChangeHandler(OnOtherItemChange));
	}

	private void UnInitOtherPart()
	{
		OtherItemDict.Clear();
		this.ItemStackChangeEvent = (ItemStackChangeHandler)Delegate.Remove(this.ItemStackChangeEvent, new ItemStackChangeHandler(OnOtherItemChange));
	}

	private void OnOtherItemChange(ItemStack _itemStack)
	{
		Singleton<BackpackManager>.Instance.RefreshCurCategory();
	}

	/// <summary>
	/// Same pattern as SetOtherItemCount for runes. A removed stack is given the passed count (0 or
	/// less) rather than a forced 0.
	/// </summary>
	private void SetRuneCount(int _id, int _count)
	{
		ItemStack value = null;
		if (_count <= 0)
		{
			if (RuneDict.TryGetValue(_id, out value))
			{
				value.Count.Value = _count;
				RuneDict.Remove(_id);
			}
		}
		else if (!RuneDict.TryGetValue(_id, out value))
		{
			Item item = new Item(_id);
			value = new ItemStack(_count, item);
			RuneDict.Add(_id, value);
		}
		else
		{
			value.Count.Value = _count;
		}
		if (this.ItemStackChangeEvent != null && value != null)
		{
			this.ItemStackChangeEvent(value);
		}
		CatDebugger.Log(string.Format("增加了符文 => ID : {0}, 数量 : {1}", _id, _count));
	}

	/// <summary>
	/// Calls ResetCount on each held rune stack. UnInitRunePart clears the dictionary.
	/// </summary>
	private void InitRunePart()
	{
		foreach (ItemStack value in RuneDict.Values)
		{
			value.ResetCount();
		}
	}

	private void UnInitRunePart()
	{
		RuneDict.Clear();
	}
}
