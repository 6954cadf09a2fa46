/*
 * Holds the award result of a finished draw, plus how many draws were made and of which exchange
 * type, so the same draw can be repeated. TestReluckdraw compares the player's diamonds with
 * CalculateReluckdrawCost. RequestReLuckdraw sends the repeat through ShopModel and passes its
 * result to the callback the caller supplied. The price helpers read the VIP table's per-draw
 * percent list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemSuppliesResultBiz : AwardReceiveBiz
{
    private int m_Times;
    private ExchangeType m_Type;
    #region ClassMethods

    public ItemSuppliesResultBiz(int _times, ExchangeType _type, List<NetClient.HeroInfo1> _heroInfoList, List<NetClient.EquipInfo1> _equipInfo, List<NetClient.OtherItem2> _itemSet, string _title = null)
        : base(_heroInfoList, _equipInfo, _itemSet, _title)
    {
        times = _times;
        type = _type;
    }

    #endregion ClassMethods

    #region Properties

    /// <summary>
    /// Callback from the latest RequestReLuckdraw. A newer request replaces it before an earlier
    /// one has answered.
    /// </summary>
    private System.Action<bool> luckdrawCallBack;

    public int times
    {
        get
        {
            return m_Times;
        }

        private set
        {
            m_Times = value;
        }
    }
    public ExchangeType type
    {
        get
        {
            return m_Type;
        }

        private set
        {
            m_Type = value;
        }
    }
    /// <summary>
    /// Fetched from PersistentMgr again on every access.
    /// </summary>
    private ShopModel shopModel { get { return Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>(); } }

    #endregion Properties

    #region Public Methods
    /// <summary>
    /// On failure, error 1 means too few diamonds; on success error is 0.
    /// </summary>
    public bool TestReluckdraw(out int error)
    {
        int cost = CalculateReluckdrawCost();

        int diamond = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);

        if (diamond < cost)
        {
            error = 1; return false;
        }

        error = 0;
        return true;
    }

    /// <summary>
    /// 获取累计抽卡次数
    /// </summary>
    public int GetLuckDrawAccumulativeTimes(ExchangeType _type)
    {
        switch (_type)
        {
            case ExchangeType.WeaponMaterial:
                return shopModel.MaterialSaleDraw;

            case ExchangeType.UGCFragment:
                return shopModel.UGCCardSaleDraw;

            default:
                return 0;
        }
    }
    /// <summary>
    /// Uses the VIP list entry at index = draws already made, as a percent divided by 100. Example:
    /// list [0, 0, 50] with 2 draws gives 0.5. Past the end of the list, or for another type (empty
    /// list), the result is 1, meaning full price.
    /// </summary>
    public float GetLuckDrawOnceDiscount(ExchangeType _type)
    {
        RefVip vip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        List<int> discounts = new List<int>();
        int times = 0;

        switch (_type)
        {
            case ExchangeType.WeaponMaterial:
                discounts = vip.materialSaleDraw;
                times = shopModel.MaterialSaleDraw;
                break;

            case ExchangeType.UGCFragment:
                discounts = vip.ugcCardSaleDraw;
                times = shopModel.UGCCardSaleDraw;
                break;
        }

        return (times < discounts.Count) ? (discounts[times] * 1.0f / 100) : 1f;
    }

    public int GetLuckDrawOncePrice(ExchangeType _type)
    {
        float discount = GetLuckDrawOnceDiscount(_type);

        var litem = RefLuckDraw.GetRefData((int)_type);

        // Rounded up. Example: 0.5 × 301 = 150.5, which gives 151.
        return Mathf.CeilToInt(discount * litem.itemNum);
    }

    /// <summary>
    /// 获取免费总次数
    /// </summary>
    public int GetLuckDrawFreeTotalTimes(ExchangeType _type)
    {
        RefVip vip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        List<int> discounts = new List<int>();

        switch (_type)
        {
            case ExchangeType.WeaponMaterial:
                discounts = vip.materialSaleDraw;
                break;

            case ExchangeType.UGCFragment:
                discounts = vip.ugcCardSaleDraw;
                break;
        }

        // Counts only the leading entries of 0 or less. Example: [0, 0, 50, 0] gives 2, because
        // counting stops at the first positive entry.
        int free = 0;
        for (int i = 0; i < discounts.Count; ++i)
        {
            if (discounts[i] <= 0)
                ++free;
            else
                break;
        }

        return free;
    }

    /// <summary>
    /// One draw uses the current discounted single price, and ten draws use the fixed tenCost. Any
    /// other count costs 0, so TestReluckdraw passes for it.
    /// </summary>
    public int CalculateReluckdrawCost()
    {        
        var litem = RefLuckDraw.GetRefData((int)type);

        if (times == 1)
        {
            return GetLuckDrawOncePrice(type);
        }
        else if (times == 10)
        {            
            return litem.tenCost;
        }
        else
        {
            return 0;
        }    
    }

    public void RequestReLuckdraw(Action<bool> _callBack)
    {
        luckdrawCallBack = _callBack;
        shopModel.RequestLuckdrawMaterial(type, times, LuckdrawMaterialCallBack);
    }        

    #endregion Public Methods    

    #region Private Methods

    private void LuckdrawMaterialCallBack(bool _ok)
    {
        if (luckdrawCallBack != null)
        {
            luckdrawCallBack(_ok);
        }
    }
    #endregion Private Methods
}
