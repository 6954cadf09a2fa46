/*
 * Keeps the client's balances of many currencies as observable integer properties and keeps them
 * in step with both the server and local timed recovery. Init creates the properties and
 * subscribes to the team level so that the energy, vigor and petroleum limits follow it. It also
 * registers one network handler per notify code; each handler unpacks its packet and writes the
 * new absolute value. CurrencyData reads and writes a balance by ItemType, while CurrencyEditor
 * owns the recovery timing and a once-per-second coroutine that tops up energy, petroleum and
 * vigor. Init must run before any handler, Data or Editor call touches a balance, and UnInit
 * undoes its subscriptions and registrations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using LuaFramework;
using System;
using NetClient;

public class CurrencyMgr : Singleton<CurrencyMgr>
{
	/// <summary>
	/// Created by the Data getter on first read and then reused, so every caller of Data shares one
	/// reader/writer object.
	/// </summary>
	private CurrencyMgr.CurrencyData data;

	/// <summary>
	/// Same lazy, shared pattern as data, created by the Editor getter.
	/// </summary>
	private CurrencyMgr.CurrencyEditor editor;

	/// <summary>
	/// Holds the disposables from Init's subscriptions so UnInit can dispose them together; without
	/// that the team-level callback would keep running after UnInit.
	/// </summary>
	private List<IDisposable> subscribe = new List<IDisposable>();

	public ICurrencyData Data
	{
		get
		{
			CurrencyMgr.CurrencyData result;
			// The assignment inside the condition caches the wrapper on first access; the wrapper
			// is bound to the shared singleton instance, so it reads and writes that instance's
			// balances.
			if ((result = this.data) == null)
			{
				result = (this.data = new CurrencyMgr.CurrencyData(Singleton<CurrencyMgr>.Instance));
			}
			return result;
		}
	}

	public ICurrencyEditor Editor
	{
		get
		{
			CurrencyMgr.CurrencyEditor result;
			if ((result = this.editor) == null)
			{
				result = (this.editor = new CurrencyMgr.CurrencyEditor(Singleton<CurrencyMgr>.Instance));
			}
			return result;
		}
	}

	/// <summary>
	/// Each currency property stays null until Init assigns it. The notify handlers, CurrencyData
	/// and CurrencyEditor read .Value without null checks, so Init must run before any of them.
	/// </summary>
	public CurrencyMgr.CurrencyReactiveProperty GoldCount
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty DiamondCount
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty CrystalCount
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty Vigor
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty Energy
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty ReputationCount
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty CloudIron
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty BossCoin
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty TowerCoin
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty DuelistCoin
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty MagicSpar
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty GuildMedal
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty Petroleum
	{
		get;
		private set;
	}

	public CurrencyMgr.CurrencyReactiveProperty RefStone
	{
		get;
		private set;
	}

	/// <summary>
	/// Per-level caps for natural recovery; OnTeamLevelChange refreshes them from the RefPlayerExp
	/// row of the current team level.
	/// </summary>
	public ReactiveProperty<int> EnergyUpperLimit
	{
		get;
		private set;
	}

	public ReactiveProperty<int> VigorUpperLimit
	{
		get;
		private set;
	}

	public ReactiveProperty<int> PetroleumUpperLimit
	{
		get;
		private set;
	}

	/// <summary>
	/// The moment of the next recovery step for each timed resource. Init sets these to the current
	/// time, and the Set...NextRecoverTime methods move them forward by a configured number of
	/// minutes.
	/// </summary>
	public ReactiveProperty<DateTime> EnergyNextRecoverTime
	{
		get;
		private set;
	}

	public ReactiveProperty<DateTime> VigorNextRecoverTime
	{
		get;
		private set;
	}

	public ReactiveProperty<DateTime> PetroleumNextRecoverTime
	{
		get;
		private set;
	}

	/// <summary>
	/// Seconds remaining until the next energy step. These three are created at construction rather
	/// than in Init, so they always exist and keep their subscribers across a second Init. The
	/// recovery loop treats zero or less as due.
	/// </summary>
	public ReactiveProperty<int> EnergyRecoverTimeLeft = new ReactiveProperty<int>();

	public ReactiveProperty<int> VigorRecoverTimeLeft = new ReactiveProperty<int>();

	public ReactiveProperty<int> PetroleumRecoverTimeLeft = new ReactiveProperty<int>();

	/// <summary>
	/// Uses ?? so that a second Init keeps the existing property objects, and anything already
	/// subscribed to them stays attached; only the next-recover times are reset, to the current
	/// time.
	/// </summary>
	public void Init()
	{
		this.GoldCount = (this.GoldCount ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.DiamondCount = (this.DiamondCount ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.Vigor = (this.Vigor ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.Energy = (this.Energy ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.CrystalCount = (this.CrystalCount ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.ReputationCount = (this.ReputationCount ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.CloudIron = (this.CloudIron ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.BossCoin = (this.BossCoin ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.TowerCoin = (this.TowerCoin ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.DuelistCoin = (this.DuelistCoin ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.MagicSpar = (this.MagicSpar ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.GuildMedal = (this.GuildMedal ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.Petroleum = (this.Petroleum ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.RefStone = (this.RefStone ?? new CurrencyMgr.CurrencyReactiveProperty());
		this.VigorUpperLimit = (this.VigorUpperLimit ?? new ReactiveProperty<int>(0));
		this.EnergyUpperLimit = (this.EnergyUpperLimit ?? new ReactiveProperty<int>(0));
		this.PetroleumUpperLimit = (this.PetroleumUpperLimit ?? new ReactiveProperty<int>(0));
		// Setting Value on the existing property, instead of replacing it, keeps subscribers to
		// that object notified.
		if (this.EnergyNextRecoverTime != null)
		{
			this.EnergyNextRecoverTime.Value = DateTime.Now;
		}
		else
		{
			this.EnergyNextRecoverTime = new ReactiveProperty<DateTime>(DateTime.Now);
		}
		if (this.VigorNextRecoverTime != null)
		{
			this.VigorNextRecoverTime.Value = DateTime.Now;
		}
		else
		{
			this.VigorNextRecoverTime = new ReactiveProperty<DateTime>(DateTime.Now);
		}
		if (this.PetroleumNextRecoverTime != null)
		{
			this.PetroleumNextRecoverTime.Value = DateTime.Now;
		}
		else
		{
			this.PetroleumNextRecoverTime = new ReactiveProperty<DateTime>(DateTime.Now);
		}
		// The upper-limit properties must exist before this Subscribe. A UniRx ReactiveProperty
		// sends its current value to a new subscriber at once, so OnTeamLevelChange runs during
		// this call and writes all three limits.
		this.subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(delegate(int x)
		{
			this.OnTeamLevelChange(x);
		}));
        // Handlers are registered last, so a packet arriving after registration always finds its
        // target property already created.
        this.RegNotify();
	}

	public void UnInit()
	{
		// Disposing the list ends the team-level subscription; UnRegNotify then removes every
		// handler that RegNotify added, code by code.
		UGUITool.DisposeSubscribeList(this.subscribe);
        this.UnRegNotify();
	}

    private void RegNotify()
    {
        // Each notify code maps to one handler. RefStone and GuildMedal have no code of their own
        // here and change only through CurrencyData.InitCurrencyValue, which OtherCurrencyNotify
        // calls.
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateGoldNotify, this.GoldNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateDiamondNotify, this.DiamondNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateCrystalNotify, this.CrystalNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateCloudIronNotify, this.CloudIronNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateBossCoinNotify, this.BossCoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateTowerCoinNotify, this.TowerCoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateDuelistCoinNotify, this.DuelistCoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateReputationNotify, this.ReputionNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateMagicSparNotify, this.MagicSparNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateVigourNotify, this.VigourNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateEnergyNotify, this.EnergyNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.ChargeOkNotify, this.DiamondChargeNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdatePetroleumNotify, this.PetroleumNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateOtherCurrency, this.OtherCurrencyNotify);
    }

    private void UnRegNotify()
    {
        // Must list the same code and handler pairs as RegNotify; a pair missing here would leave
        // that handler registered after UnInit.
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateGoldNotify, this.GoldNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateDiamondNotify, this.DiamondNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateCrystalNotify, this.CrystalNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateCloudIronNotify, this.CloudIronNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateBossCoinNotify, this.BossCoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateTowerCoinNotify, this.TowerCoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateDuelistCoinNotify, this.DuelistCoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateReputationNotify, this.ReputionNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateMagicSparNotify, this.MagicSparNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateVigourNotify, this.VigourNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateEnergyNotify, this.EnergyNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdatePetroleumNotify, this.PetroleumNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ChargeOkNotify, this.DiamondChargeNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateOtherCurrency, this.OtherCurrencyNotify);
    }

    /// <summary>
    /// The packet carries the new total rather than a change, so the stored value is overwritten
    /// instead of adjusted.
    /// </summary>
    private void GoldNotify(ProtoRecv _protoRecv)
    {
        UpdateGoldNotify packet = new UpdateGoldNotify();
        _protoRecv.UnPack(packet);
        this.GoldCount.Value = (int)packet._value;
        CatDebugger.Log("当前金币数量" + this.GoldCount.Value);
    }

    private void DiamondNotify(ProtoRecv _protoRecv)
    {
        UpdateDiamondNotify packet = new UpdateDiamondNotify();
        _protoRecv.UnPack(packet);
        SetDiamondValue((int)packet._value);
    }

    /// <summary>
    /// Shared by DiamondNotify and DiamondChargeNotify so that both also push the new count to the
    /// Lua-side CharacterMgr; CurrencyData.InitCurrencyValue repeats that push for the Diamond
    /// type.
    /// </summary>
    private void SetDiamondValue(int _value)
    {
        this.DiamondCount.Value = _value;
        LuaFramework.Util.CallMethod("CharacterMgr", "SetDiamondCount", new object[] { this.DiamondCount.Value });
        CatDebugger.Log("当前钻石数量" + this.DiamondCount.Value);
    }

    /// <summary>
    /// Handles a completed charge in four steps: it shows the gained amount, stores the final
    /// total, refreshes the recharge shop if its window is open, and reports the purchase to the
    /// SDK.
    /// </summary>
    private void DiamondChargeNotify(ProtoRecv _protoRecv)
    {
        ChargeOkNotify packet = new ChargeOkNotify();
        _protoRecv.UnPack(packet);
        OtherItem2 _retItem = new OtherItem2();
        _retItem._item_id = 1;
        // Worked example: a gain of 60 with an extra of 6 gives a quantity of 66 and opens the
        // award window. When both are 0, no window opens, but the balance below is still set.
        _retItem._quantity = packet._gain_diamond + (uint)packet._extra_diamond;
        if (_retItem._quantity != 0)
        {
            GainItemBatch rwdBatch = new GainItemBatch();
            rwdBatch._item_set.Add(_retItem);
            var biz = new AwardReceiveBiz(null, null, rwdBatch._item_set, null);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz, null);
        }
        // The balance comes from the packet's final total, not from adding the quantity above, so
        // the shown award and the stored total stay independent.
        SetDiamondValue((int)packet._final_diamond);
        // The client calls the Lua controller and sends the shop-info query built from
        // ChargeQueryShopInfo as protocol 11050 only when the recharge window is open.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("RechargeWin"))
        {
            LuaFramework.Util.CallMethod("RechargeController", "OnThriceRechargeBuy", new object[0]);
            var query = new ChargeQueryShopInfo();
            ProtoBodyStream _body = new ProtoBodyStream(query.Size);
            query.Pack(_body);
            LuaHelper.GetNetManager().SendPotocolToServer(11050, _body);
        }
        Dictionary<int, ProductConfigMgr.PurchaseGood> goods = Singleton<ProductConfigMgr>.Instance.GetPurchaseGoodsDic();
        // Scans all configured purchase goods for the one whose GameGoodID equals the packet's
        // goods id. The first match is reported and the loop stops; with no match, nothing is sent
        // to the SDK.
        foreach (ProductConfigMgr.PurchaseGood good in goods.Values)
        {
            if (good.GameGoodID == packet._goods_id)
            {
                LuaFramework.UtilGame.SendPaySucceedToSdk(good.RechargePrice.ToString(),good.GemCount.ToString(),good.GameGoodID.ToString());
                break;
            }
        }
    }

    /// <summary>
    /// Same pattern as GoldNotify: the packet total overwrites the property and is logged. The
    /// coin, reputation and spar handlers below follow it too.
    /// </summary>
    private void CrystalNotify(ProtoRecv _protoRecv)
    {
        UpdateCrystalNotify packet = new UpdateCrystalNotify();
        _protoRecv.UnPack(packet);
        this.CrystalCount.Value = (int)packet._value;
        CatDebugger.Log("当前水晶数量" + this.CrystalCount.Value);
    }

    private void CloudIronNotify(ProtoRecv _protoRecv)
    {
        UpdateCloudIronNotify packet = new UpdateCloudIronNotify();
        _protoRecv.UnPack(packet);
        this.CloudIron.Value = (int)packet._value;
        CatDebugger.Log("当前云铁数量" + this.CloudIron.Value);
    }

    private void TowerCoinNotify(ProtoRecv _protoRecv)
    {
        UpdateTowerCoinNotify packet = new UpdateTowerCoinNotify();
        _protoRecv.UnPack(packet);
        this.TowerCoin.Value = (int)packet._value;
        CatDebugger.Log("当前爬塔币数量" + this.TowerCoin.Value);
    }

    private void BossCoinNotify(ProtoRecv _protoRecv)
    {
        UpdateBossCoinNotify packet = new UpdateBossCoinNotify();
        _protoRecv.UnPack(packet);
        this.BossCoin.Value = (int)packet._value;
        CatDebugger.Log("当前BOSS币数量" + this.BossCoin.Value);
    }

    private void DuelistCoinNotify(ProtoRecv _protoRecv)
    {
        UpdateDuelistCoinNotify packet = new UpdateDuelistCoinNotify();
        _protoRecv.UnPack(packet);
        this.DuelistCoin.Value = (int)packet._value;
        CatDebugger.Log("当前巅峰币数量" + this.DuelistCoin.Value);
    }

    private void ReputionNotify(ProtoRecv _protoRecv)
    {
        UpdateReputationNotify packet = new UpdateReputationNotify();
        _protoRecv.UnPack(packet);
        this.ReputationCount.Value = (int)packet._value;
        CatDebugger.Log("当前声望币数量" + this.ReputationCount.Value);
    }

    private void MagicSparNotify(ProtoRecv _protoRecv)
    {
        UpdateMagicSparNotify packet = new UpdateMagicSparNotify();
        _protoRecv.UnPack(packet);
        this.MagicSpar.Value = (int)packet._value;
        CatDebugger.Log("当前魔晶币数量" + this.MagicSpar.Value);
    }

    /// <summary>
    /// Unlike the plain currencies, the energy, vigor and petroleum updates also call
    /// CatNotificationMgr.OpenNotification, each with its own number (4, 5 and 6).
    /// </summary>
    private void EnergyNotify(ProtoRecv _protoRecv)
    {
        UpdateEnergyNotify packet = new UpdateEnergyNotify();
        _protoRecv.UnPack(packet);
        this.Energy.Value = (int)packet._value;
        Singleton<CatNotificationMgr>.Instance.OpenNotification(4);
        CatDebugger.Log("当前体力" + this.Energy.Value);
    }

    private void VigourNotify(ProtoRecv _protoRecv)
    {
        UpdateVigourNotify packet = new UpdateVigourNotify();
        _protoRecv.UnPack(packet);
        this.Vigor.Value = (int)packet._value;
        Singleton<CatNotificationMgr>.Instance.OpenNotification(5);
        CatDebugger.Log("当前活力" + this.Vigor.Value);
    }

    private void PetroleumNotify(ProtoRecv _protoRecv)
    {
        UpdatePetroleumNotify packet = new UpdatePetroleumNotify();
        _protoRecv.UnPack(packet);
        this.Petroleum.Value = (int)packet._value;
        Singleton<CatNotificationMgr>.Instance.OpenNotification(6);
        CatDebugger.Log("当前石油" + this.Petroleum.Value);
    }
	
	/// <summary>
	/// Handles currencies without their own code. The id is resolved to an ItemType through
	/// RefUniformItem and passed to InitCurrencyValue, so a type that method does not list leaves
	/// every balance unchanged.
	/// </summary>
	private void OtherCurrencyNotify(ProtoRecv _protoRecv)
	{
		UpdateOtherCurrency packet = new UpdateOtherCurrency();
		_protoRecv.UnPack(packet);

		int currencyId = packet._other_currency_id;
		int amount = (int)packet._quantity;

		RefUniformItem refItem = RefUniformItem.GetRefdata (currencyId);
		Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue (amount, refItem.ItemType);
	}

	/// <summary>
	/// The level argument is not read here; each Calc method reads CharacterMgr.TeamLevel.Value
	/// itself.
	/// </summary>
	private void OnTeamLevelChange(int teamLevel)
	{
		this.CalcVigorUpperLimit();
		this.CalcEnergyUpperLimit();
		this.CalcPetroleumUpperLimit();
	}

	/// <summary>
	/// Looks up the RefPlayerExp row for the current team level and copies its VigourMax; the
	/// energy and petroleum versions below do the same with their own columns.
	/// </summary>
	private void CalcVigorUpperLimit()
	{
		int teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
		RefPlayerExp refData = RefPlayerExp.GetRefdata(teamLevel);
		this.VigorUpperLimit.Value = refData.VigourMax;
	}

	private void CalcEnergyUpperLimit()
	{
		int teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
		RefPlayerExp refData = RefPlayerExp.GetRefdata(teamLevel);
		this.EnergyUpperLimit.Value = refData.energyMax;
	}

	private void CalcPetroleumUpperLimit()
	{
		int teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
		RefPlayerExp refData = RefPlayerExp.GetRefdata(teamLevel);
		this.PetroleumUpperLimit.Value = refData.PetroleumMax;
	}
	
	/// <summary>
	/// Maps ItemType values onto the manager's properties, so callers can read or write a balance
	/// by type without naming the property.
	/// </summary>
	private class CurrencyData : ICurrencyData
	{
		private CurrencyMgr mgr;

		public CurrencyData(CurrencyMgr _mgr)
		{
			this.mgr = _mgr;
		}

		/// <summary>
		/// DuelistCoin and MagicSpar are tested before the switch. Any type matched by neither
		/// switch returns 0, so a result of 0 can mean either an untracked type or an empty
		/// balance.
		/// </summary>
		public int GetCurrency(ItemType _type)
		{
			ItemType itemType = _type;
			if (itemType == ItemType.DuelistCoin)
			{
				return this.mgr.DuelistCoin.Value;
			}
			if (itemType == ItemType.MagicSpar)
			{
				return this.mgr.MagicSpar.Value;
			}
			switch (itemType)
			{
			case ItemType.Diamond:
				return this.mgr.DiamondCount.Value;
			case ItemType.Gold:
				return this.mgr.GoldCount.Value;
			case ItemType.Crystal:
				return this.mgr.CrystalCount.Value;
			case ItemType.Vigour:
				return this.mgr.Vigor.Value;
			case ItemType.Energy:
				return this.mgr.Energy.Value;
			case ItemType.BossCoin:
				return this.mgr.BossCoin.Value;
			case ItemType.TowerCoin:
				return this.mgr.TowerCoin.Value;
			case ItemType.Petroleum:
				return this.mgr.Petroleum.Value;
			case ItemType.RefStone:
				return this.mgr.RefStone.Value;
			default:
				switch (itemType)
				{
				case ItemType.Reputation:
					return this.mgr.ReputationCount.Value;
				case ItemType.CloudIron:
					return this.mgr.CloudIron.Value;
				case ItemType.GuildMedal:
					return this.mgr.GuildMedal.Value;
				default:
					return 0;
				}
			}
		}

		/// <summary>
		/// Writes an absolute value by type, and types not listed are ignored without error.
		/// Diamond also forwards the value to the Lua-side CharacterMgr, as SetDiamondValue does,
		/// while the other types only update their property.
		/// </summary>
		public void InitCurrencyValue(int _value, ItemType _type)
		{
			ItemType itemType = _type;
			if (itemType == ItemType.DuelistCoin)
			{
				this.mgr.DuelistCoin.Value = _value;
			}
			else if (itemType == ItemType.MagicSpar)
			{
				this.mgr.MagicSpar.Value = _value;
			}
			else
			{
				switch (itemType)
				{
				case ItemType.Diamond:
					this.mgr.DiamondCount.Value = _value;
					LuaFramework.Util.CallMethod("CharacterMgr", "SetDiamondCount", new object[] { _value });
					break;
				case ItemType.Gold:
					this.mgr.GoldCount.Value = _value;
					break;
				case ItemType.Crystal:
					this.mgr.CrystalCount.Value = _value;
					break;
				case ItemType.Vigour:
					this.mgr.Vigor.Value = _value;
					break;
				case ItemType.Energy:
					this.mgr.Energy.Value = _value;
					break;
				case ItemType.BossCoin:
					this.mgr.BossCoin.Value = _value;
					break;
				case ItemType.TowerCoin:
					this.mgr.TowerCoin.Value = _value;
					break;
				case ItemType.Petroleum:
					this.mgr.Petroleum.Value = _value;
					break;
				case ItemType.RefStone:
					this.mgr.RefStone.Value = _value;
					break;
				default:
					switch (itemType)
					{
					case ItemType.Reputation:
						this.mgr.ReputationCount.Value = _value;
						break;
					case ItemType.CloudIron:
						this.mgr.CloudIron.Value = _value;
						break;
					case ItemType.GuildMedal:
						this.mgr.GuildMedal.Value = _value;
						break;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Holds the write-side rules for energy, vigor and petroleum: adding under natural or
	/// non-natural limits, the next-recovery timestamps, and the coroutine that advances them.
	/// </summary>
	private class CurrencyEditor : ICurrencyEditor
	{
		private CurrencyMgr mgr;

		public CurrencyEditor(CurrencyMgr _mgr)
		{
			this.mgr = _mgr;
		}

		/// <summary>
		/// Natural gains are clamped to 0..VigorUpperLimit. Other gains are refused entirely once
		/// the current value reaches the configured VigorAbsoluteValue, but are otherwise added
		/// unclamped, so the result can pass it: with a threshold of 100 and a value of 95, adding
		/// 20 gives 115.
		/// </summary>
		private void AddVigor(int _count, bool _isNatural)
		{
			int newVigor = this.mgr.Vigor.Value + _count;
			if (_isNatural)
			{
				newVigor = Mathf.Clamp(newVigor, 0, this.mgr.VigorUpperLimit.Value);
			}
			else if (this.mgr.Vigor.Value >= RefGeneral.GetIntValue("VigorAbsoluteValue", 0))
			{
				return;
			}
			this.mgr.Vigor.Value = newVigor;
		}

		/// <summary>
		/// Compares only the current value: for natural gains it must be strictly below the level
		/// limit, and for other gains strictly below VigorAbsoluteValue.
		/// </summary>
		public bool VigorCanAdd(int count, bool _isNatural)
		{
			return (_isNatural && this.mgr.Vigor.Value < this.mgr.VigorUpperLimit.Value) || (!_isNatural && this.mgr.Vigor.Value < RefGeneral.GetIntValue("VigorAbsoluteValue", 0));
		}

		/// <summary>
		/// Same rules as AddVigor, with EnergyUpperLimit for natural gains and EnergyAbsoluteValue
		/// as the threshold for other gains.
		/// </summary>
		private void AddEnergy(int _count, bool _isNatural)
		{
			int newEnergy = this.mgr.Energy.Value + _count;
			if (_isNatural)
			{
				newEnergy = Mathf.Clamp(newEnergy, 0, this.mgr.EnergyUpperLimit.Value);
			}
			else if (this.mgr.Energy.Value >= RefGeneral.GetIntValue("EnergyAbsoluteValue", 0))
			{
				return;
			}
			this.mgr.Energy.Value = newEnergy;
		}

		/// <summary>
		/// A result below zero is stored as 0 by CurrencyReactiveProperty.SetValue.
		/// </summary>
		private void ReduceEnergy(int _count)
		{
			this.mgr.Energy.Value -= _count;
		}

		public bool EnergyCanAdd(int count, bool _isNatural)
		{
			return (_isNatural && this.mgr.Energy.Value < this.mgr.EnergyUpperLimit.Value) || (!_isNatural && this.mgr.Energy.Value < RefGeneral.GetIntValue("EnergyAbsoluteValue", 0));
		}

		/// <summary>
		/// Same rules as AddVigor, with PetroleumUpperLimit and PetroleumAbsoluteValue.
		/// </summary>
		private void AddPetroleum(int _count, bool _isNatural)
		{
			int newPetroleum = this.mgr.Petroleum.Value + _count;
			if (_isNatural)
			{
				newPetroleum = Mathf.Clamp(newPetroleum, 0, this.mgr.PetroleumUpperLimit.Value);
			}
			else if (this.mgr.Petroleum.Value >= RefGeneral.GetIntValue("PetroleumAbsoluteValue", 0))
			{
				return;
			}
			this.mgr.Petroleum.Value = newPetroleum;
		}

		public bool PetroleumCanAdd(int count, bool _isNatural)
		{
			return (_isNatural && this.mgr.Petroleum.Value < this.mgr.PetroleumUpperLimit.Value) || (!_isNatural && this.mgr.Petroleum.Value < RefGeneral.GetIntValue("PetroleumAbsoluteValue", 0));
		}

		/// <summary>
		/// The offset is read from config on each call. Example: with an offset of 6 minutes and
		/// lastRecoverDateTime equal to now, the next time is now plus 6 minutes and the time left
		/// becomes about 360 seconds.
		/// </summary>
		public void SetEnergyNextRecoverTime(DateTime lastRecoverDateTime)
		{
			int intValue = RefGeneral.GetIntValue("EnergyRecoverTimeOffset", 0);
			this.mgr.EnergyNextRecoverTime.Value = lastRecoverDateTime.AddMinutes(intValue);
			this.mgr.EnergyRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(this.mgr.EnergyNextRecoverTime.Value, DateTime.Now);
		}

		public DateTime GetEnergyNextRecoverTime()
		{
			return this.mgr.EnergyNextRecoverTime.Value;
		}

		public void SetVigorNextRecoverTime(DateTime lastRecoverDateTime)
		{
			int intValue = RefGeneral.GetIntValue("VigorRecoverTimeOffset", 0);
			this.mgr.VigorNextRecoverTime.Value = lastRecoverDateTime.AddMinutes(intValue);
			this.mgr.VigorRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(this.mgr.VigorNextRecoverTime.Value, DateTime.Now);
		}

		public DateTime GetVigorNextRecoverTime()
		{
			return this.mgr.VigorNextRecoverTime.Value;
		}

		/// <summary>
		/// Same as SetEnergyNextRecoverTime, but uses the PetroleumTimeOffset key and the petroleum
		/// properties.
		/// </summary>
		public void SetPetroleumNextRecoverTime(DateTime lastRecoverDateTime)
		{
			int intValue = RefGeneral.GetIntValue("PetroleumTimeOffset", 0);
			this.mgr.PetroleumNextRecoverTime.Value = lastRecoverDateTime.AddMinutes(intValue);
			this.mgr.PetroleumRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(this.mgr.PetroleumNextRecoverTime.Value, DateTime.Now);
		}

		public DateTime GetPetroleumNextRecoverTime()
		{
			return this.mgr.PetroleumNextRecoverTime.Value;
		}

		/// <summary>
		/// Never ends by itself; a caller must start it as a Unity coroutine and stop it to end
		/// recovery. Each pass uses one DateTime.Now for all three resources and then waits one
		/// second. Vigor recovers only once the team level reaches AsyncArenaUnlockLevel.
		/// </summary>
		public IEnumerator StartRecoverCountDown()
		{
			for (;;)
			{
				DateTime now = DateTime.Now;
				this.EnergyRecover(now);
				this.PetroleumRecover(now);
				if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefGeneral.GetIntValue("AsyncArenaUnlockLevel", 0))
				{
					this.VigorRecover(now);
				}
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// While energy is at or above its limit, the next time is kept at now plus the offset, so
		/// a full countdown starts the moment energy drops below the limit. Below the limit, a due
		/// step resets the timer from now and adds EnergyRecoverNumPer clamped to the limit: a
		/// limit of 120, a value of 118 and a step of 5 give 120. Only one step is added per due
		/// tick, so intervals that passed while the loop was not running are not made up.
		/// </summary>
		private void EnergyRecover(DateTime now)
		{
			if (this.mgr.Energy.Value >= this.mgr.EnergyUpperLimit.Value)
			{
				this.SetEnergyNextRecoverTime(now);
			}
			else
			{
				if (this.mgr.EnergyRecoverTimeLeft.Value <= 0)
				{
					this.SetEnergyNextRecoverTime(now);
					int intValue = RefGeneral.GetIntValue("EnergyRecoverNumPer", 0);
					this.AddEnergy(intValue, true);
				}
				// Refreshed on every tick below the limit, so observers of the time left see it
				// count down once per second.
				this.mgr.EnergyRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(this.mgr.EnergyNextRecoverTime.Value, now);
			}
		}

		/// <summary>
		/// Same scheme as EnergyRecover, applied to vigor; it runs only when the team-level check
		/// in StartRecoverCountDown passes.
		/// </summary>
		private void VigorRecover(DateTime now)
		{
			if (this.mgr.Vigor.Value >= this.mgr.VigorUpperLimit.Value)
			{
				this.SetVigorNextRecoverTime(now);
			}
			else
			{
				if (this.mgr.VigorRecoverTimeLeft.Value <= 0)
				{
					this.SetVigorNextRecoverTime(now);
					int intValue = RefGeneral.GetIntValue("VigorRecoverNumPer", 0);
					this.AddVigor(intValue, true);
				}
				this.mgr.VigorRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(this.mgr.VigorNextRecoverTime.Value, now);
			}
		}

		/// <summary>
		/// Same scheme for petroleum, with PetroleumUpperLimit and PetroleumRecoverNumPer.
		/// </summary>
		private void PetroleumRecover(DateTime now)
		{
			if (this.mgr.Petroleum.Value >= this.mgr.PetroleumUpperLimit.Value)
			{
				this.SetPetroleumNextRecoverTime(now);
			}
			else
			{
				if (this.mgr.PetroleumRecoverTimeLeft.Value <= 0)
				{
					this.SetPetroleumNextRecoverTime(now);
					int intValue = RefGeneral.GetIntValue("PetroleumRecoverNumPer", 0);
					this.AddPetroleum(intValue, true);
				}
				this.mgr.PetroleumRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(this.mgr.PetroleumNextRecoverTime.Value, now);
			}
		}
	}

	/// <summary>
	/// An int property whose stored value never goes below 0 and, when a nonzero max is given,
	/// never above that max.
	/// </summary>
	public class CurrencyReactiveProperty : ReactiveProperty<int>
	{
		/// <summary>
		/// The default of 0, from the parameterless constructor, means no upper bound; every
		/// property built in Init uses that constructor.
		/// </summary>
		private int max;
		
		/// <summary>
		/// 用于限制属性值范围（例如0到100）
		/// </summary>
		public CurrencyReactiveProperty(int _max)
		{
			this.max = _max;
		}

		public CurrencyReactiveProperty()
		{
		}

		/// <summary>
		/// Overrides the point where UniRx stores a value, so the clamp applies to every assignment
		/// through Value. Examples: with max 0, -5 is stored as 0 and 500 as 500; with max 100, 150
		/// is stored as 100.
		/// </summary>
		protected override void SetValue(int _value)
		{
			if (_value < 0)
			{
				_value = 0;
			}
			if (this.max == 0)
			{
				base.SetValue(_value);
			}
			else
			{
				int value = Mathf.Clamp(_value, 0, this.max);
				base.SetValue(value);
			}
		}
	}
}
