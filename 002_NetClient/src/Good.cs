/*
 * Client copy of one shop good, built from the server's Goods message: id, item, price tiers, buy
 * limit and counts, and buy condition. Purchase sends a buy request and sets quering, so repeat
 * calls are ignored until BuyGoodsCallBack or a session rebuild clears it. On ShopBuyOk the bought
 * count is added to buyTimes, the award window opens, heroes and equipment go to ItemManager,
 * buy-return messages are broadcast, and PurchaseSuccessEvent and the one-shot callback fire. The
 * price helpers treat priceSet as per-purchase prices indexed by buyTimes, with the last entry
 * repeating once the list runs out.
 */
using NetClient;
using UnityEngine;
using System;
using System.Collections.Generic;

public class Good {
	public delegate void GoodHandler();
	/// <summary>
	/// Set only by the two-argument Purchase and cleared after it is called.
	/// </summary>
	private Action<bool> purchaseCallBack;

	public event GoodHandler PurchaseSuccessEvent;

	public int id { get; private set; }
	public int itemId { get; private set; }
	public int quantity { get; private set; }
	public CurrencyType currencyType { get; private set; }
	public GoodBuyLimit buyLimit { get; private set; }
	public int totalTimes { get; private set; }
	public int buyTimes { get; private set; }
	public List<int> priceSet { get; private set; }
	public ShopCondType buyConditionType { get; private set; }
	public int buyConditionValue { get; private set; }
	/// <summary>
	/// 商品名称
	/// </summary>
	public string name {get; private set;}
	/// <summary>
	/// True while a buy request is in flight.
	/// </summary>
	public bool quering { get; private set; }
	

	public Good(Goods good) {
		// A null message leaves every field at its default, including a null priceSet and name.
		if(good != null) {
			this.id = good._id;
			this.itemId = good._item_id;
			this.quantity = (int)good._quantity;
			this.currencyType = (CurrencyType)good._currency_type;
			this.buyLimit = (GoodBuyLimit)good._limit;
			this.priceSet = new List<int>();
			for(int i = 0; i<good._price_list.Count; i++) {
				this.priceSet.Add((int)good._price_list[i]);
			}
			this.totalTimes = (int)good._total_times;
			this.buyTimes = (int)good._buy_times;
			this.buyConditionType = (ShopCondType)good._cond_type;
			this.buyConditionValue = (int)good._cond_val;

			RefUniformItem refUniformItem = RefUniformItem.GetRefdata(itemId);
			// name stays null when there is no ref data or its name key is empty.
			if(refUniformItem != null && !string.IsNullOrEmpty(refUniformItem.Name) ){
				this.name = GameMessage.GetLang(refUniformItem.Name);
			}
		}

		this.quering = false;
		// A rebuilt session clears quering through OnReconnected; otherwise a request lost with
		// the old session would block Purchase for good.
		LogicSession.Instance.RegSessionBuiltEvent(OnReconnected);
	}

	/// <summary>
	/// 购买物品，count是购买数量
	/// </summary>
	public void Purchase(int count) {
		if (quering) {
			return;
		}
		quering = true;

		// The id and count are sent as ushort.
		ProtoSender.Send_ShopBuyGoods((ushort)(this.id), (ushort)count, BuyGoodsCallBack);
	}
	public void Purchase(int count,System.Action<bool> _callBack)
	{
		if (quering) {
			return;
		}
		quering = true;
		this.purchaseCallBack = _callBack;
		ProtoSender.Send_ShopBuyGoods((ushort)(this.id), (ushort)count, BuyGoodsCallBack);
	}
	private void BuyGoodsCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv) {
		// Cleared before the result is read, so any reply unblocks purchasing. Only ShopBuyOk and
		// OpNg are handled below.
		quering = false;
		switch (_protoRecv.InCode) {
		case InCodes.ShopBuyOk:
			ReadShopBuyOkMsg(_protoSend, _protoRecv);
			break;
		case InCodes.OpNg:
			//购买不成功的原因除了货币不足外还有可能是购买时间限制
			GameMessage.TipsMessage(GameMessage.GetLang("ShopBuyFail"));
			if(purchaseCallBack!=null)
			{
				purchaseCallBack(false);
				purchaseCallBack=null;
			}
			break;
		}
	}

	private void ReadShopBuyOkMsg(ProtoSend _protoSend, ProtoRecv _protoRecv) {
		ShopBuyOk buyGoodsReturn = new ShopBuyOk();
		_protoRecv.UnPack(buyGoodsReturn);
		ShopBuy buyGoodsParam = (ShopBuy)_protoSend.ProtoBody;
		//服务端暂时不支持一次购买多个商品，购买商品后物品组的长度其实始终是1
		int iPurchaseTime = buyGoodsParam._times;
		this.buyTimes += iPurchaseTime;

		List<HeroInfo1> heroSet = buyGoodsReturn._result._hero_set;
		List<EquipInfo1> equipSet = buyGoodsReturn._result._equip_set;
		List<OtherItem2> itemSet = buyGoodsReturn._result._item_set;
		AwardReceiveBiz awardReceiveBiz = new AwardReceiveBiz(heroSet, equipSet, itemSet);
		Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardReceiveBiz);
		Singleton<ItemManager>.Instance.AddHeroList(heroSet);
		Singleton<ItemManager>.Instance.AddEquipList(equipSet);
		MsgSender.SendMsg(SendType.ResourceBuyReturn,null);

		// GeneralShopBiz listens for this to recompute the mystery-store red point.
		MsgSender.SendMsg(SendType.GeneralShopBuyReturn);
		if(PurchaseSuccessEvent != null) {
			PurchaseSuccessEvent();
		}
		if(purchaseCallBack!=null)
		{
			purchaseCallBack(true);
			purchaseCallBack=null;
		}
	}

	public int GetCurrencyOwn() {
		int iCurrencyOwn = 0;
		// Maps each CurrencyType to the matching ItemType balance. Unknown types are logged and
		// give 0.
		switch(currencyType) {
		case CurrencyType.Gold:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
			break;
		case CurrencyType.Diamond:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
			break;
		case CurrencyType.Vigour:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour);
			break;
		case CurrencyType.Energy:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy);
			break;
		case CurrencyType.TowerCoin:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.TowerCoin);
			break;
		case CurrencyType.DuelistCoin:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.DuelistCoin);
			break;
		case CurrencyType.RefStone:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.RefStone);
			break;
		case CurrencyType.MagicSpar:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.MagicSpar);
			break;
		case CurrencyType.Petroleum:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Petroleum);
			break;
		case CurrencyType.Reputation:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Reputation);
			break;
		case CurrencyType.CloudIron:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.CloudIron);
			break;
		case CurrencyType.GuildMedal:
			iCurrencyOwn = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.GuildMedal);
			break;
		default:
			CatDebugger.Log("未知的货币类型");
			break;
		}
		return iCurrencyOwn;
	}

	public int GetCostCurrencyNum(int count) {
		int priceCount = priceSet.Count;
		int total = 0;
		// Example: prices [10,20,30], buyTimes 1, count 4. Tiers left = 2, so indexes 1 and 2 add
		// 50, then the 2 remaining buys cost 2×30 = 60, for 110 in total. When buyTimes ≥ the
		// number of prices, every buy costs the last price.
		int timesToStartCost = priceCount - buyTimes;
		int timesWillCost = 0;
		if(timesToStartCost > 0) {
			timesWillCost = Mathf.Min(timesToStartCost, count);
		}
		for(int i = buyTimes; i < buyTimes + timesWillCost; i++) {
			int index = Mathf.Min(i, priceCount - 1);
			total += priceSet[index];
		}
		
		int timesLeft = count - timesWillCost;
		total += timesLeft * priceSet[priceCount - 1];
		return total;
	}

	public string GetCurrencyIcon() {
		RefUniformItem refData = RefUniformItem.GetRefdata((int)currencyType);
		return refData.Icon;
	}

	public int GetMaxCanBuy() {
		int maxBuy = 0;
		int lenth = priceSet.Count;
		int iOwnCurrency = GetCurrencyOwn();
		int total = 0;
		// The loop runs from buyTimes up to the last tier, counting tiers while the running total
		// is still affordable.
		for(int i = buyTimes; i < buyTimes + (lenth - buyTimes); i++) {
			int iIndex = Mathf.Min(i, lenth - 1);
			total += priceSet[iIndex];
			if(total > iOwnCurrency)
				break;
			maxBuy++;
		}

		// Example: prices [10,20,30], buyTimes 0, 100 owned. The tiers total 60 for 3 buys, the
		// remaining 40 buys 40/30 = 1 more, so 4 in all. After a break, total already exceeds the
		// balance and this step is skipped.
		if(total < iOwnCurrency) {
			int leftCoin = iOwnCurrency - total;
			// A last price of 0 would divide by zero, so only the tier count is returned.
			if(priceSet[lenth - 1] == 0){
				return maxBuy;
			}
			maxBuy += leftCoin / priceSet[lenth - 1];
		}
		return maxBuy;
	}

	#region Reconnected
	private void OnReconnected() {
		this.quering = false;
	}
	#endregion

}
