/*
 * Validates and starts the purchase of one good. Purchase runs CheckBuyCondition, shows a tip or
 * an item-lack prompt for the first failed check, and otherwise passes the count to Good.Purchase,
 * which sends the request.
 */
using UnityEngine;

public class GeneralShopPurchaseBiz : CatBizBase {
	public Good good { get; private set; }
	public ShopType shopType { get; private set; }
	/// <summary>
	/// 完整购买流程
	/// </summary>
	public GeneralShopPurchaseBiz(Good good, ShopType shopType) {
		this.good = good;
		this.shopType = shopType;
	}

	/// <summary>
	/// 购买
	/// </summary>
	public bool Purchase (int count){
		int errorId = 0;
		// Checks run in order and the first failure wins: 1 means OnlyOnce or ArenaResetable goods
		// whose buy times are used up, 2 means a failed rank requirement, 3 means too little
		// currency. Other limit types are not checked against totalTimes.
		if(!CheckBuyCondition(good, count, out errorId)) {
			ProcessError(errorId, good);
			return false;
		}
		good.Purchase(count);
		// True only means the request was handed off. The result arrives later in Good, which also
		// ignores the call while a purchase is pending.
		return true;
	}

	/// <summary>
	/// 购买条件验证
	/// </summary>
	public bool CheckBuyCondition(Good good, int count, out int _errorId) {
		_errorId = 0;
		bool success = true;
		if (good.buyLimit == GoodBuyLimit.OnlyOnce && good.buyTimes >= good.totalTimes) {
			_errorId = 1;
			success = false;
		} else if(good.buyLimit == GoodBuyLimit.ArenaResetable && good.buyTimes >= good.totalTimes) {
			_errorId = 1;
			success = false;
		} else if(!CheckRankNeed(good)) {
			_errorId = 2;
			success = false;
		} else if(!CheckCurrency(good, count)) {
			_errorId = 3;
			success = false;
		} else {
			success = true;
		}
		return success;
	}

	private void ProcessError(int _errorId, Good _good) {
		switch(_errorId) {
		case 1:
			GameMessage.TipsMessage(GameMessage.GetLang("GoodBuyTimesUseUpTips", _good.totalTimes));
			break;
		case 2:
			GameMessage.TipsMessage(GameMessage.GetLang("RankNeedTips", _good.buyConditionValue));
			break;
		case 3:
			// The currency type's numeric value is passed as the item id.
			Singleton<ItemManager>.Instance.ProcessItemLack(((int)_good.currencyType));
			break;
		}
	}

	public bool CheckRankNeed(Good good) {
		int userRank = Singleton<CharacterMgr>.Instance.historyhighest.Value;
		if(good.buyConditionType == ShopCondType.RankNeed) {
			// A rank of 0 means no rank and never passes. Otherwise the stored rank must be at most
			// the required value.
			return (userRank != 0 && userRank <= good.buyConditionValue);
		}
		return true;
	}

	private bool CheckCurrency(Good _good, int _num) {
		// Uses the good's tiered pricing for the whole count.
		int totalPrice = _good.GetCostCurrencyNum(_num);
		int ownCurrency = _good.GetCurrencyOwn();
		return ownCurrency >= totalPrice;
	}
}
