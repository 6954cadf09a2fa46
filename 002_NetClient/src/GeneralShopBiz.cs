/*
 * Backs the general shop window. It keeps the goods of the shown shop type in a reactive list,
 * serves that list in pages of six, and handles shop-info requests, refreshes and refresh-cost
 * checks through the persisted ShopModel. OpenGeneraShop builds the static instance and requests
 * shop info. A successful reply opens GeneralShopWin with that instance and reloads the list. The
 * constructor subscribes to the model's refresh event and to the buy-return message, and OnDispose
 * or RemoveSubscribe undo both. Each refresh or purchase re-reads the list or the mystery-store
 * free-good flag, then raises this class's events so views can redraw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

public class GeneralShopBiz : CatBizBase {
	public delegate void GeneralShopHandler();

	private const int GROUP_COUNT = 6;
	private ShopModel shopModel;
	private System.Action closeShopCallBack;
	private System.Action<bool> dataReadyCallBack;
	private System.Action<bool> shopRefreshCallBack;
	/// <summary>
	/// Reads and writes go through mCurShowGoodList, so every assignment notifies that property's
	/// subscribers.
	/// </summary>
	private List<Good> goodList { get { return mCurShowGoodList.Value; } set { mCurShowGoodList.Value = value; } }

	/// <summary>
	/// The goods of the current shop, as shown.
	/// </summary>
	public ReactiveProperty<List<Good>> mCurShowGoodList = new ReactiveProperty<List<Good>>();

	/// <summary>
	/// The shop shown (currentShopType).
	/// </summary>
	public ReactiveProperty<ShopType> mCurShopType = new ReactiveProperty<ShopType>();

	/// <summary>
	/// The player's diamonds, which a refresh may cost.
	/// </summary>
	public ReactiveProperty<int> mDiamondNum { get { return Singleton<CurrencyMgr>.Instance.DiamondCount; } }
	/// <summary>
	/// Zero means the id has not been read yet, so refreshBrandNum loads the "RefreshBrand" setting
	/// on first use and caches it.
	/// </summary>
	private int RefreshBrandId;
	/// <summary>
	/// OpenGeneraShop replaces this on each call. The window-opening callbacks pass it to
	/// GeneralShopWin.
	/// </summary>
	private static GeneralShopBiz biz;

	public event GeneralShopHandler ShopSwitchEvent;
	public event GeneralShopHandler GoodRefreshEvent;
	public event GeneralShopHandler MysteryStoreRedpointEvent;
	public event GeneralShopHandler ShopRefreshEvent;

	/// <summary>
	/// Static, and set together with currentShopType in the constructor and SwitchShopType, so the
	/// last shown type outlives the instance.
	/// </summary>
	public static ShopType shopTypeRecord { get; private set; }

	public ShopType currentShopType { get { return mCurShopType.Value; } private set { mCurShopType.Value = value; } }

	/// <summary>
	/// The page last returned by TryGetGoodGroup. It is reset to 0 whenever a successful request
	/// reloads the list.
	/// </summary>
	public int currentGroupIndex { get; private set; }
	public int groupCount {
		get {
			if (goodList == null || goodList.Count == 0)
				return 0;
			// Ceiling division by the page size: 6 goods give 5/6+1 = 1 page, 7 give 6/6+1 = 2, 12
			// give 2.
			return (goodList.Count - 1) / 6 + 1;
		}
	}
	/// <summary>
	/// 刷新所需品牌认可数量
	/// </summary>
	public int refreshBrandNum {
		get {
			if (RefreshBrandId == 0)
				RefreshBrandId = RefGeneral.GetIntValue("RefreshBrand", 44);
			// Returns how many of that item the player holds, not a price.
			return Singleton<ItemManager>.Instance.GetItemNum(RefreshBrandId);
		}
	}


	private bool myster_redpoint = false;
	public bool mysteryStoreRedpoint {
		get { return myster_redpoint; }
		private set { myster_redpoint = value; }
	}
	/// <summary>
	/// 打开商店，子类调用
	/// </summary>
	public static void OpenGeneraShop(ShopType shopType, System.Action<bool> dataReady = null,System.Action closeCallback=null)
	{
		// The static field is set before the request because RequestShopInfoCallback hands biz to
		// the window.
		biz = new GeneralShopBiz(shopType, dataReady, closeCallback);
		biz.RequestShopInfo(shopType, dataReady);
	}

	public GeneralShopBiz(ShopType defaultShopType, System.Action<bool> dataReady = null, System.Action closeCallback = null) {
		shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
		dataReadyCallBack = dataReady;
		closeShopCallBack = closeCallback;
		currentShopType = shopTypeRecord = defaultShopType;
		// The model's cached list is loaded right away, before any reply arrives.
		goodList = shopModel.GetGoodListByShopType (currentShopType);
		currentGroupIndex = 0;
		mysteryStoreRedpoint = shopModel.MysteryIsHaveFreeGood();
		// Both subscriptions are removed in OnDispose and RemoveSubscribe.
		shopModel.ShopRefreshEvent += OnShopRefreshEvent;
		MsgSender.RegisterMsg (SendType.GeneralShopBuyReturn, OnGeneralShopBuyReturn);
	}

	protected override void OnDispose () {
		base.OnDispose ();
		MsgSender.UnregisterMsg (SendType.GeneralShopBuyReturn, OnGeneralShopBuyReturn);
		shopModel.ShopRefreshEvent -= OnShopRefreshEvent;
	}

	private static void ShopDataReady(bool _value) {
		if(_value && !Singleton<UIWindowController>.Instance.IsWindowOpened("GeneralShopWin")) {
			Singleton<UIWindowController>.Instance.OpenWindow("GeneralShopWin", biz);
		}
	}

	/// <summary>
	/// Out-of-range indexes, including any index when the list is empty (groupCount 0), give false
	/// and a null list. Example: with 14 goods, index 2 starts at 12 and takes min(6, 14-12) = 2
	/// goods.
	/// </summary>
	public bool TryGetGoodGroup(int _groupIndex, out List<Good> _goodList) {
		_goodList = null;
		if(_groupIndex < 0 || _groupIndex >= groupCount) {
			return false;
		}
		int iCount = Mathf.Min(6, goodList.Count - _groupIndex * 6);
		_goodList = goodList.GetRange(_groupIndex * 6, iCount);
		currentGroupIndex = _groupIndex;
		return true;
	}

	/// <summary>
	/// goodList is not reloaded here. It changes on the next successful request or model refresh
	/// event.
	/// </summary>
	public void SwitchShopType(ShopType shopType) {
		currentShopType = shopTypeRecord = shopType;
		if(ShopSwitchEvent != null)
			ShopSwitchEvent ();
		
	}

	/// <summary>
	/// A later call replaces a callback that is still pending.
	/// </summary>
	public void RequestShopInfo(ShopType _shopType, Action<bool> _callBack) {
		dataReadyCallBack = _callBack;
		shopModel.RequestShopInfo(_shopType, RequestShopInfoCallback);
	}

	private void RequestShopInfoCallback(bool _ok) {
		if(_ok) {
			Singleton<UIWindowController>.Instance.OpenWindow("GeneralShopWin", biz, (win) => {
				if(dataReadyCallBack != null) {
					dataReadyCallBack(true);
				}
			});
			// The list is reloaded for currentShopType, not for the _shopType that was requested.
			goodList = shopModel.GetGoodListByShopType (currentShopType);
			currentGroupIndex = 0;
			if(GoodRefreshEvent != null) {
				GoodRefreshEvent();
			}
		}
		if(dataReadyCallBack != null) {
			dataReadyCallBack(false);
		}
	}
		
	/// <summary>
	/// Both request paths in Refresh use this. It reloads the list on success and passes the result
	/// to the caller's callback.
	/// </summary>
	private void RefreshShopInfoCallBack(bool _isOk)
	{
		if(_isOk) {
			goodList = shopModel.GetGoodListByShopType (currentShopType);
			currentGroupIndex = 0;
			if(GoodRefreshEvent != null) {
				GoodRefreshEvent();
			}
		}
		if (shopRefreshCallBack != null)
			shopRefreshCallBack(_isOk);
	}

	/// <summary>
	/// The window calls this when it closes. It forwards to the close callback given to
	/// OpenGeneraShop.
	/// </summary>
	public void ProcessOnWindowClose() {
		if(closeShopCallBack != null) {
			closeShopCallBack();
		}
	}

	public void Refresh(Action<bool> _callBack = null) {

		int errorType = 0;
		// When the check fails, nothing is sent and _callBack is never called.
		if(CheckRefreshable(currentShopType, out errorType))
		{
			shopRefreshCallBack = _callBack;
			ShopRefreshData data = shopModel.GetShopRefreshData (currentShopType);
			// If the countdown has run out, a plain info request fetches the renewed goods.
			// Otherwise an early refresh is requested, whose cost was checked above.
			if (data.leftSecond <= 0f)
				shopModel.RequestShopInfo (currentShopType, RefreshShopInfoCallBack);
			else
				shopModel.RequestRefreshShop (currentShopType, RefreshShopInfoCallBack);
		}
	}

	/// <summary>
	/// 检验是否可以刷新
	/// </summary>
	/// <param name="_errorId">0.success 1.can not refresh 2.扣费不够</param>
	public bool CheckRefreshable(ShopType _type, out int _errorId) {
		_errorId = 0;
		bool isRefrshable = true;
		RefShop refShop = RefShop.GetRefData ((int)_type);
		if (!refShop.refreshable) {
			_errorId = 1;
			isRefrshable = false;
		} else {
			ShopRefreshData shopRefreshData = shopModel.GetShopRefreshData (_type);
			// The refresh count indexes the price list, and the last price repeats. Prices
			// [10,20,50] with 5 refreshes give min(5,2) = 2, a price of 50.
			int iIndex = Mathf.Min (shopRefreshData.refreshTimes, refShop.price.Count - 1);
			int iOwnCurrencyToRefresh	= Singleton<ItemManager>.Instance.GetItemNum(refShop.currency);
			int iCurrencyPriceToRefresh = refShop.price[iIndex];
			if (iCurrencyPriceToRefresh > iOwnCurrencyToRefresh) {
				_errorId = 2;
				isRefrshable = false;
			} else {
				isRefrshable = true;
			}
		}
		return isRefrshable;
	}

	/// <summary>
	/// Only the mystery shop has a limit: the VIP level's mysteryStoreTimes minus refreshes used.
	/// Other shops return int.MaxValue.
	/// </summary>
	public int GetRefreshTimesRemain(ShopType _shopType) {
		int refreshTimeRemain = 0;
		if(_shopType == ShopType.MysteryShop) {
			ShopRefreshData shopRefreshData = GetRefreshData(_shopType);
			RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
			refreshTimeRemain = refVip.mysteryStoreTimes - shopRefreshData.refreshTimes;
		} else {
			refreshTimeRemain = int.MaxValue;
		}
		return refreshTimeRemain;
	}

	/// <summary>
	/// 使用刷新券刷新
	/// </summary>
	public void RefreshByRefreshBrand(Action<bool> _callBack) {
		// Skips CheckRefreshable and does not reload goodList itself.
		shopModel.RequestRefreshShop(currentShopType, _callBack);
	}

	public ShopRefreshData GetRefreshData(ShopType type) {
		return shopModel.GetShopRefreshData(type);
	}

	/// <summary>
	/// The refresh data of a shop, which holds the countdown to its next refresh.
	/// </summary>
	public ShopRefreshData GetRefreshLeftTime(ShopType type) {
		return shopModel.GetShopRefreshData(type);
	}

	/// <summary>
	/// Stops following the shop's refreshes and purchases (a window that keeps this biz open no
	/// longer wants them).
	/// </summary>
	public void RemoveSubscribe() {
		MsgSender.UnregisterMsg (SendType.GeneralShopBuyReturn, OnGeneralShopBuyReturn);
		shopModel.ShopRefreshEvent -= OnShopRefreshEvent;
	}

	/// <summary>
	/// Returns 0 for shops that cannot refresh and when refreshTimes is -1. Otherwise it uses the
	/// same clamped price lookup as CheckRefreshable.
	/// </summary>
	public int GetRefreshCost() {
		RefShop refShop = RefShop.GetRefData((int)currentShopType);
		if(refShop.refreshable == false) {
			return 0;
		}
		ShopRefreshData refreshData = shopModel.GetShopRefreshData(currentShopType);
		//刷新次数默认返回-1，进入特色商店时以刷新一次计算
		if(refreshData.refreshTimes == -1) {
			return 0;
		}
		int index = Mathf.Min(refreshData.refreshTimes, refShop.price.Count - 1);
		return refShop.price[index];
	}

	public int GetOwnCurency() {
		RefShop refShop = RefShop.GetRefData((int)currentShopType);
		return Singleton<ItemManager>.Instance.GetItemNum(refShop.currency);
	}

	private void OnGeneralShopBuyReturn(params object[] _objs) {
		// Recomputed after every purchase so the mystery-store red point matches the remaining
		// free goods.
		mysteryStoreRedpoint = shopModel.MysteryIsHaveFreeGood();
		if(MysteryStoreRedpointEvent != null) {
			MysteryStoreRedpointEvent();
		}
	}

	private void OnShopRefreshEvent(ShopType _type) {
		// Reloads the list for currentShopType, whichever type the event names.
		goodList = shopModel.GetGoodListByShopType(currentShopType);
		mysteryStoreRedpoint = shopModel.MysteryIsHaveFreeGood();
		if(MysteryStoreRedpointEvent != null) {
			MysteryStoreRedpointEvent();
		}
		if(ShopRefreshEvent != null) {
			ShopRefreshEvent();
		}
	}
}
