/*
 * Holds the state of exchanging one item through the RefEquipOrangeExchangeSet config. The config
 * gives the cost item and the per-unit cost, the chosen count is clamped to 1–10, and Exchange
 * sends the request through ItemManager and forwards the result to the caller.
 */
using UnityEngine;
using System;

public class ItemExchangeBiz : CatBizBase {
	
	public event Action SelectNumChangeEvent;

	public int itemId { get; private set; }
	public int ownNum { get; private set; }
	public int selectedNum {get; private set;}
	public int currencyId { get; private set; }
	/// <summary>
	/// Read fresh on every access, unlike ownNum, which is taken once in the constructor.
	/// </summary>
	public int currencyNum { get { return Singleton<ItemManager>.Instance.GetItemNum(currencyId); } }
	public ExchangeType exchangeType { get; private set; }

	private Action<bool> itemExchangeCallBack;

	public ItemExchangeBiz(int _itemId, ExchangeType _type) {
		this.itemId = _itemId;
		this.exchangeType = _type;
		this.selectedNum = 1;
		this.ownNum = Singleton<ItemManager>.Instance.GetItemNum(itemId);
		RefEquipOrangeExchangeSet refCurrency = RefEquipOrangeExchangeSet.GetRefData(itemId);
		currencyId = refCurrency.CostItem;
	}

	protected override void OnDispose () {
		base.OnDispose ();
		// Clearing these means a reply arriving after disposal reaches no one.
		this.itemExchangeCallBack = null;
		this.SelectNumChangeEvent = null;
	}

	/// <summary>
	/// 测试兑换条件，能够兑换返回true，不能兑换返回false
	/// </summary>
	/// <param name="error">1.兑换材料不足</param>
	public bool TestExchange(out int error) {
		// Example: CostNum 5 and selectedNum 3 need 15 of the cost item.
		int iTotalPrice = CalculateTotalPrice();
		if (iTotalPrice > currencyNum) {
			error = 1;
			return false;
		}
		else{
			error = 0;
			return true;
		}
	}

	/// <summary>
	/// 兑换操作
	/// </summary>
	public void Exchange(Action<bool> _callBack) {
		itemExchangeCallBack = _callBack;
		// Does not call TestExchange itself.
		Singleton<ItemManager>.Instance.RequestItemExchange(itemId, selectedNum,ItemExchangeCallBack);
	}

	/// <summary>
	/// 返回一共要花费多少个材料
	/// </summary>
	/// <returns>The comsumed quantities.</returns>
	public int CalculateTotalPrice () {
		RefEquipOrangeExchangeSet refItemData = RefEquipOrangeExchangeSet.GetRefData(itemId);
		return refItemData.CostNum * selectedNum;
	}

	/// <summary>
	/// /刷新选择软件的值
	/// </summary>
	public void SelectExchangeNum(int _num) {
		// Example: 0 becomes 1 and 15 becomes 10. The event fires even when the value does not
		// change.
		this.selectedNum = Mathf.Clamp(_num, 1, 10);
		if(SelectNumChangeEvent != null) {
			SelectNumChangeEvent();
		}
	}

	private void ItemExchangeCallBack(bool _ok) {
		if(itemExchangeCallBack != null) {
			itemExchangeCallBack(_ok);
		}
	}
}
