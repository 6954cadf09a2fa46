/*
 * Validates and sends a request to use one kind of item, and keeps the owned count, the per-use
 * cap and the chosen count in step. The constructor reads the owned count and the cap. ItemUse
 * checks a count against them and against the energy and vigour limits before calling
 * ItemManager.ItemUse. ItemUseCallBack refreshes all three when the result arrives, then passes
 * the result on.
 */
using static Config;
using UniRx;
using System;
using UnityEngine;

public class ItemUseBiz : CatBizBase
{
    private int mItemId;
    private int mOwnNum;
    private int mMaxUseNumOnce;
    private int mSelectedNum;

    /// <summary>
    ///道具ID
    /// </summary>
    public int itemId
    {
        get { return mItemId; }
        private set { mItemId = value; }
    }
    /// <summary>
    ///拥有数量
    /// </summary>
    public int ownNum
    {
        get { return mOwnNum; }
        private set { mOwnNum = value; }
    }
    /// <summary>
    ///单次使用数量上限
    /// </summary>
    public int MaxUseNumOnce
    {
        get { return mMaxUseNumOnce; }
        private set { mMaxUseNumOnce = value; }
    }
    /// <summary>
    ///已选使用数量
    /// </summary>
    public int selectedNum
    {
        get { return mSelectedNum; }
        private set { mSelectedNum = value; }
    }

    private System.Action<bool> itemUseCallBack;

    /// <summary>
    /// 构造函数
    /// </summary>
    public ItemUseBiz(int _itemId)
    {
        itemId = _itemId;
        ownNum = Singleton<ItemManager>.Instance.GetItemNum(_itemId);
        MaxUseNumOnce = CalculateMaxUseNumOnce();
        // Starts at one use when any are owned, otherwise 0.
        selectedNum = ownNum < 1 ? 0 : 1;
    }

    /// <summary>
    ///使用道具
    /// </summary>
    /// <param name="_itemId">使用的道具</param>
    /// <param name="_count">使用的数量</param>
    /// <param name="_callBack">使用完成回调</param>
    /// <param name="_errorId">错误ID</param>
    /// <returns>是否使用成功</returns>
    public bool ItemUse(int _itemId, int _count, System.Action<bool> _callBack, out int _errorId)
    {
        // Error codes: 1 for a non-positive count, 2 for more than owned, 3 for above the per-use
        // cap, 4 for energy already at its absolute limit, 5 for vigour likewise. True only means
        // the request was sent; the outcome comes through the callback.
        _errorId = 0;
        if (_count <= 0)
        {
            _errorId = 1;
            return false;
        }
        if (_count > ownNum)
        {
            _errorId = 2;
            return false;
        }
        if (_count > MaxUseNumOnce)
        {
            _errorId = 3;
            return false;
        }
        var itemData = RefUniformItem.GetRefdata(_itemId);
        #region  精力或者体力的上限
        if (itemData.ItemType == ItemType.EnergyDan)
        {
            if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) >= Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit)
            {
                _errorId = 4;
                return false;
            }
        }

        if (itemData.ItemType == ItemType.VigourDan)
        {
            if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
            {
                _errorId = 5;
                return false;
            }
        }
        #endregion
        // Only the latest callback is kept; a new call replaces the pending one.
        itemUseCallBack = _callBack;
        Singleton<ItemManager>.Instance.ItemUse(_itemId, _count, ItemUseCallBack);
        return true;
    }

    /// <summary>
    /// 变更选择的数量
    /// </summary>
    /// <param name="_num"></param>
    public void ChangeSelectedItem(int _num)
    {
        // Keeps the choice between 1 and the smaller of the owned count and the per-use cap; with
        // 7 owned and a cap of 3, asking for 5 gives 3.
        selectedNum = Mathf.Clamp(_num, 1, Math.Min(ownNum, MaxUseNumOnce));
    }

    /// <summary>
    ///物品使用回调
    /// </summary>
    /// <param name="_ok"></param>
    private void ItemUseCallBack(bool _ok)
    {
        if (_ok)
        {
            // Recomputed after a successful use because the energy or vigour now held changes the
            // cap for potions; the selection may drop to 0 when nothing is left.
            MaxUseNumOnce = CalculateMaxUseNumOnce();
            ownNum = Singleton<ItemManager>.Instance.GetItemNum(itemId);
            selectedNum = Mathf.Clamp(selectedNum, 0, Mathf.Min(MaxUseNumOnce, ownNum));
        }

        // Forwarded whether the use succeeded or not.
        if (itemUseCallBack != null)
        {
            itemUseCallBack(_ok);
        }
    }

    /// <summary>
    /// 计算该物品的单次使用上限
    /// </summary>
    /// <returns></returns>
    private int CalculateMaxUseNumOnce()
    {
        int _maxNum = 0;
        var _itemData = RefUniformItem.GetRefdata(itemId);
        switch (_itemData.ItemType)
        {
            case ItemType.GiftBag:
                //根据项目要求替换为通用配表上限
                _maxNum = RefGeneral.GetIntValue("GiftUseLimit");
                break;

            case ItemType.VigourDan:
                int currentVigorNum = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour);
                // Takes the uses needed to cover the gap to the absolute limit, truncated, plus
                // one so the last use may cross it, and never below 1. Limit 200, 150 held, gain
                // 20: 50/20 = 2.5, truncated to 2, plus 1 gives 3.
                _maxNum = Mathf.Max((int)(((float)(Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit - currentVigorNum)) / ((float)_itemData.gainValue)) + 1, 1);
                break;

            case ItemType.EnergyDan:
                int currentEnergynum = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy);
                _maxNum = Mathf.Max((int)(((float)(Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit - currentEnergynum)) / ((float)_itemData.gainValue)) + 1, 1);

                break;

            default:
                // Other types get no cap here, so only the owned count limits them.
                _maxNum = int.MaxValue;
                break;
        }
        return _maxNum;
    }

}
