/*
 * Looks up the reference data for one orange equipment item and handles buying it. The constructor
 * reads the item, equipment and exchange-set entries for the same id and records how much of the
 * exchange's cost item the player holds. CheckPurchase compares the player's current holdings with
 * the cost, and RequestPurchase sends the purchase through ItemManager and passes its result to
 * the caller's callback.
 */
using System;

public class OrangeEquipPurchaseBiz : CatBizBase 
{
    #region 成员变量
    /// <summary>
    /// The caller's callback, kept until the purchase reply arrives; a second RequestPurchase
    /// before then replaces it.
    /// </summary>
    Action<bool> purchaseCallBack;
    #endregion

    #region 属性变量
    public int itemId
    {
        get;
        private set;
    }

    public RefUniformItem itemInfo
    {
        get;
        private set;
    }

    public RefEquip equipInfo
    {
        get;
        private set;
    }

    public RefEquipOrangeExchangeSet equipOrangeExchangeSetInfo
    {
        get;
        private set;
    }

    public int ownCurrency 
    {
        get;
        private set;
    }
    #endregion


    #region  构造函数
    public OrangeEquipPurchaseBiz(int _itemId) 
    {
        itemId = _itemId;
        itemInfo = RefUniformItem.GetRefdata(_itemId);
        equipInfo = RefEquip.GetRefData(_itemId);
        equipOrangeExchangeSetInfo = RefEquipOrangeExchangeSet.GetRefData(_itemId);
        // A snapshot taken once at construction; nothing shown here updates it after a purchase.
        ownCurrency = Singleton<ItemManager>.Instance.GetItemNum(equipOrangeExchangeSetInfo.CostItem);
    }
    #endregion

    #region  类型判断
    /// <summary>
    /// 是否为破云戒
    /// </summary>
    public bool IsPyx() 
    {
        return equipInfo.Slot == 4 || equipInfo.Slot == 5;
    }
    /// <summary>
    /// 是否可破
    /// </summary>
    public bool IsPyxBreakable()
    {
        return IsPyx() && itemInfo.Quality >= 4;
    }
    #endregion

    #region  购买条件判断
    /// <summary>
    /// 购买条件检查
    /// </summary>
    public bool CheckPurchase(int _itemId, out int _error)
    {
        _error = 0;

        // This local shadows the property and re-reads the count, so the check uses current
        // holdings. Example: with a cost of 100 and 80 held, _error becomes 1 and the method
        // returns false.
        int ownCurrency = Singleton<ItemManager>.Instance.GetItemNum(equipOrangeExchangeSetInfo.CostItem);

        if (ownCurrency < equipOrangeExchangeSetInfo.CostNum)
        {
            _error = 1;
            return false;
        }

        return true;
    }
    #endregion

    #region 请求购买
    /// <summary>
    /// 请求购买
    /// </summary>
    public void RequestPurchase(int _itemId, Action<bool> _callBack) 
    {
        purchaseCallBack = _callBack;
        Singleton<ItemManager>.Instance.RequsetOrangeEquipPurchase(_itemId,PurchaseCallBack);
    }

    /// <summary>
    /// 请求购买回调
    /// </summary>
    private void PurchaseCallBack(bool _ok)
    {
        // A caller that passed null gets no notification.
        if (purchaseCallBack != null)
        {
            purchaseCallBack(_ok);
        }
    }
    #endregion
}
