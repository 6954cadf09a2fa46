using System;
using UnityEngine;

/// <summary>
/// Holds the quantity chosen for one Good and the checks made before buying it.
/// </summary>
public class VipShopPurchaseBiz : CatBizBase
{
    public delegate void VipShopPurchaseHandler();

    public event VipShopPurchaseHandler SelectNumChangeEvent;

    #region ATTRIBUTE
    //当前选择购买数量
    public int selectedNum { get; private set; }
    //当前购物车最小购买数量
    public int minNum { get; private set; }
    //当前购物车最大购买数量
    public int maxNum { get; private set; }
    //当前购物车物品ID
    public int goodItemId { get { return good != null ? good.itemId : 0; } }
    //当前购物车物品堆叠数量
    public int pileNum { get { return good != null ? good.quantity : 0; } }
    //当前购物车物品价格类型图标
    public string currencyIcon { get { return good != null ? good.GetCurrencyIcon() : string.Empty; } }
    //当前购物车物品拥有数量
    public int ownNum { get { return good != null ? Singleton<ItemManager>.Instance.GetItemNum(good.itemId) : 0; } }

    public int uintPrice
    {
        // The price steps up with each purchase made so far; once buyTimes passes the end of the
        // price list, the last price repeats.
        get { return good.priceSet[Mathf.Min(good.buyTimes, good.priceSet.Count - 1)]; }
    }
    #endregion
    
    private Good good;
    private ShopModel shopModel;
    private Action<bool> purchaseCallBack;

    public VipShopPurchaseBiz(Good _good)
    {
        good = _good;
        shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();

        maxNum = _good.totalTimes - _good.buyTimes;
        // minNum is 1, or 0 when no purchases are left, so the clamp in SelectPurchaseNum stays
        // valid.
        int init = Mathf.Min(1, maxNum);
        minNum = init;
        selectedNum = init;
    }

    //获得购买num个物品的总价
    public int GetTotalPrice(int _purchaseTimes)
    {
        int price = 0;
        for (int i = 0; i < _purchaseTimes; ++i)
        {
            // Each extra unit is priced at its own step, for example priceSet [10, 20] with
            // buyTimes 0 and 3 units gives 10 + 20 + 20 = 50.
            price += good.priceSet[Mathf.Min(good.buyTimes + i, good.priceSet.Count - 1)];
        }
        return price;
    }

    //选择购买数量
    public void SelectPurchaseNum(int _selectNum)
    {
        selectedNum = Mathf.Clamp(_selectNum, minNum, maxNum);

        if (this.SelectNumChangeEvent != null)
        {
            this.SelectNumChangeEvent();
        }
    }

    //确认购买
    public void Purchase(Action<bool> _callBack)
    {
        this.purchaseCallBack = _callBack;
        int errorId = 0;
        if (this.CheckPurchasable(out errorId))
        {
            this.good.Purchase(selectedNum, new Action<bool>(this.PurchaseCallBack));
        }
        else
        {
            switch (errorId)
            {
                case 2:
                    CatDebugger.Log("货币不足");
                    break;
                case 3:
                    CatDebugger.Log("剩余购买次数不足！");
                    break;
            }
        }
    }

    /// <summary>
    /// Error codes: 4 means a VIP-gated item with no allowance, 3 means no purchases left, 1 means
    /// the quantity is out of range, 2 means not enough currency. They are checked in that order.
    /// </summary>
    public bool CheckPurchasable(out int _errorId)
    {
        _errorId = 0;

        if (good.buyConditionType == ShopCondType.VipLevel && good.totalTimes == 0)
        {
            _errorId = 4;
            return false;
        }
        if (good.totalTimes - good.buyTimes <= 0)
        {
            _errorId = 3;
            return false;
        }
        if (selectedNum == 0 || selectedNum < minNum || selectedNum > maxNum)
        {
            _errorId = 1;
            return false;
        }

        int curAmount = Singleton<ItemManager>.Instance.GetItemNum((int)good.currencyType);
        if (curAmount < GetTotalPrice(selectedNum))
        {
            _errorId = 2;
            return false;
        }

        return true;
    }

    public int GetVipLevelLimit()
    {
        // Returns the first index whose condition value is positive; Int32.MaxValue means no such
        // index exists.
        int index = Int32.MaxValue;
        if (good != null)
        {
            RefGoods refData = RefGoods.GetRefData(good.id);
            for (int i = 0; i < refData.condVal.Count; i++ )
            {
                if (refData.condVal[i] > 0)
                {
                    return i;
                }
            }
        }

        return index;
    }

    private void PurchaseCallBack(bool _ok)
    {
        if (this.purchaseCallBack != null)
        {
            this.purchaseCallBack(_ok);
        }
    }
}
