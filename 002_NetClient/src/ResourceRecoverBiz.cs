/*
 * Backs a button that restores energy or vigour with potions. The type given at construction picks
 * the configured potion list. TestUsable checks whether a potion from that list can be used now.
 * RequestUseItem sends a use of one potion to ItemManager and passes the result back through the
 * caller's callback. IsUseUp tells the view when no potion of the list is left.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

/// <summary>
/// 补充道具按钮的Biz
/// </summary>
public class ResourceRecoverBiz : CatBizBase
{
    private List<int> mItemList;
    private ItemType mType;
    private bool isQuerySever;

    /// <summary>
    /// 道具类型列表
    /// </summary>
    public List<int> itemList
    {
        get { return mItemList; }
        private set { mItemList = value; }
    }

    /// <summary>
    /// 类型
    /// </summary>
    public ItemType type
    {
        get { return mType; }
        private set { mType = value; }
    }

    private System.Action<bool> itemUseCallBack;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="_type">类型</param>
    public ResourceRecoverBiz(ItemType _type)
    {
        type = _type;
        // Only the two potion types have a list; any other type logs and leaves itemList null,
        // which TestUsable and IsUseUp treat as nothing usable.
        switch (type)
        {
            case ItemType.EnergyDan:
                itemList = Singleton<GeneralDefine>.Instance.EnergyPotionList;
                break;

            case ItemType.VigourDan:
                itemList = Singleton<GeneralDefine>.Instance.VigorPotionList;
                break;

            default:
                CatDebugger.Log("错误的类型！");
                break;
        }
    }
    public int QueryItemNum(int _itemId)
    {
        return Singleton<ItemManager>.Instance.GetItemNum(_itemId);
    }

    /// <summary>
    /// 请求使用
    /// </summary>
    /// <param name="_itemId"> 道具id</param>
    public void RequestUseItem(int _itemId, System.Action<bool> _callBack)
    {
        if (isQuerySever)
        {
            return;
        }
        itemUseCallBack = _callBack;
        // Each request uses one potion; a new request replaces the stored callback.
        Singleton<ItemManager>.Instance.ItemUse(_itemId, 1, ItemUseCallBack);

    }


    /// <summary>
    /// 物品是否可用
    /// </summary>
    /// <param name="_itemId"> 道具id</param>
    /// <param name="_error"> 报错列表</param>
    /// <returns></returns>
    public bool TestUsable(int _itemId, out int _error)
    {
        // Error codes: 1 for not in this biz's potion list, 2 for none owned, 3 for energy at its
        // absolute limit, 4 for vigour at its limit. These numbers differ from those
        // ItemUseBiz.ItemUse returns.
        _error = 0;
        if (itemList == null || !itemList.Contains(_itemId))
        {
            _error = 1;
            return false;
        }
        int currentNum = Singleton<ItemManager>.Instance.GetItemNum(_itemId);
        if (currentNum <= 0)
        {
            //道具不足
            _error = 2;
            return false;
        }

        if (type == ItemType.EnergyDan)
        {
            if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) >= Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit)
            {
                _error = 3;
                return false;
            }

        }
        if (type == ItemType.VigourDan)
        {
            if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
            {
                _error = 4;
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 判断物品是否全部使用
    /// </summary>
    /// <returns>true 没有了</returns>
    public bool IsUseUp()
    {
        // True when there is no list, when the list is empty, or when every listed potion has a
        // count of zero or less; the loop stops at the first potion still owned.
        bool result = false;
        if (itemList == null)
        {
            result = true;
        }
        else
        {
            result = true;
            for (int i = 0; i < itemList.Count; i++)
            {
                int ownedCount = Singleton<ItemManager>.Instance.GetItemNum(itemList[i]);
                if (ownedCount > 0)
                {
                    result = false;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    ///物品使用回调
    /// </summary>
    /// <param name="_ok"></param>
    private void ItemUseCallBack(bool _ok)
    {
        // Passes the server result through unchanged; nothing is recorded here.
        if (itemUseCallBack != null)
        {
            itemUseCallBack(_ok);
        }
    }
}
