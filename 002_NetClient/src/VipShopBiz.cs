using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paged view over a shop's goods or an exchange list, six entries per page, showing one mode at a
/// time: a shop type or an exchange type, with the other set to None.
/// </summary>
public class VipShopBiz : CatBizBase
{
    private const int GROUP_COUNT = 6;

    private ShopModel m_Model;
    /// <summary>
    /// Static so a VipShopBiz built with no arguments reopens the last shop or exchange list, and
    /// so a failed shop request can roll back to it.
    /// </summary>
    private static ShopType shopTypeRecord = ShopType.None;
    private static ExchangeType exchangeTypeRecord = ExchangeType.None;

    private Action<bool> requestShopDataCallBack;
    private Action<bool> luckdrawMaterialCallBack;

    private List<Good> goodList;
    private List<int> exchangeList;

    public event Action ShopRefreshEvent;
    public event Action<ExchangeType> luckdrawOnceAccTimesChangeEvent;
    
    private ShopModel model
    {
        get
        {
            return this.m_Model ?? (this.m_Model = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>());
        }
    }

    #region ATTRIBUTE
    //当前商店类型
    public ShopType currentShopType { get; private set; }
    //当前物品组序号
    public int groupIndex { get; private set; }
    //商品物品组总数
    public int groupCount
    {
        // Ceiling division by GROUP_COUNT, for example 13 goods give (13 - 1) / 6 + 1 = 3 pages;
        // an empty or null list gives 0.
        get { return goodList != null && goodList.Count > 0 ? (goodList.Count - 1) / GROUP_COUNT + 1 : 0; }
    }
    //当前兑换物品组序号
    public int exchangeGroupIndex { get; private set; }
    //兑换物品组总数
    public int exchangeGroupCount
    {
        get { return exchangeList != null && exchangeList.Count > 0 ? (exchangeList.Count - 1) / GROUP_COUNT + 1 : 0; }
    }
    //兑换类型
    public ExchangeType exchangeType { get; private set; }
    //兑换物品时是否为独立商店
    public bool isExchange { get { return exchangeType != ExchangeType.None; } }
    //兑换物品需要的货币类型
    public int exchangeCurrencyId
    {
        get
        {
            // HeroSoul and OrangeEquip have fixed currencies; every other exchange type must have
            // a RefLuckDraw row under the same numeric id, or the lookup below has nothing to
            // read.
            switch (exchangeType)
            {
                case ExchangeType.HeroSoul: return 1;
                case ExchangeType.OrangeEquip: return Singleton<GeneralDefine>.Instance.OrangeEquipShopItem;
            }

            RefLuckDraw luckDrawRef = RefLuckDraw.GetRefData((int)exchangeType);
            return luckDrawRef.mustItemId;
            
        }
    }
    //武器材料联网触发免费时间
    public bool weaponMaterialFree { get { return model.weaponMaterialFree; } }
    //超能卡片幻影材料免费
    public bool ugcFragmentFree { get { return model.ugcFragmentFree; } }

    #endregion
    
    /// <summary>
    /// Restores the last recorded mode. When no shop type was recorded it loads the exchange list,
    /// even if the exchange type is None too.
    /// </summary>
    public VipShopBiz()
    {
        exchangeType = exchangeTypeRecord;
        currentShopType = shopTypeRecord;
        groupIndex = 0;
        exchangeGroupIndex = 0;
        if (currentShopType != ShopType.None)
        {
            goodList = model.GetGoodListByShopType(currentShopType);
        }
        else
        {
            exchangeList = RefEquipOrangeExchangeSet.GetItemListByShopType((int)exchangeType);
            SortOrangeEquip(exchangeList);
        }

        // These subscriptions must be undone in OnDispose, or the shared model keeps this object
        // alive and keeps calling it.
        model.ShopRefreshEvent += new Action<ShopType>(OnShopRefresh);
        model.luckdrawOnceAccTimesChangeEvent += new Action<ExchangeType>(OnLuckdrawOnceAccTimesChange);
    }

    public VipShopBiz(ShopType _shopType)
    {
        exchangeType = ExchangeType.None;
        exchangeTypeRecord = ExchangeType.None;
        currentShopType = _shopType;
        shopTypeRecord = _shopType;
        groupIndex = 0;
        exchangeGroupIndex = 0;
        goodList = model.GetGoodListByShopType(currentShopType);

        model.ShopRefreshEvent += new Action<ShopType>(OnShopRefresh);
        model.luckdrawOnceAccTimesChangeEvent += new Action<ExchangeType>(OnLuckdrawOnceAccTimesChange);
    }

    public VipShopBiz(ExchangeType _exchangeType)
    {
        currentShopType = ShopType.None;
        shopTypeRecord = ShopType.None;
        exchangeType = _exchangeType;
        exchangeTypeRecord = _exchangeType;
        groupIndex = 0;
        exchangeGroupIndex = 0;
        exchangeList = RefEquipOrangeExchangeSet.GetItemListByShopType((int)exchangeType);
        SortOrangeEquip(exchangeList);

        model.ShopRefreshEvent += new Action<ShopType>(OnShopRefresh);
        model.luckdrawOnceAccTimesChangeEvent += new Action<ExchangeType>(OnLuckdrawOnceAccTimesChange);
    }

    protected override void OnDispose()
    {
        base.OnDispose();

        // Removing a new delegate works because delegates that wrap the same method on the same
        // target compare equal.
        model.ShopRefreshEvent -= new Action<ShopType>(OnShopRefresh);
        model.luckdrawOnceAccTimesChangeEvent -= new Action<ExchangeType>(OnLuckdrawOnceAccTimesChange);
    }

    //根据商店类型请求当前类型的商品列表信息或换物品列表
    public ShopRefreshData GetRefreshData(ShopType _shopType)
    {
        return this.model.GetShopRefreshData(_shopType);
    }

    public void RequestShopInfo(ShopType _shopType, Action<bool> _callBack)
    {
        // The current shop type is saved before it is switched, so RequestShopDataCallBack can
        // restore it when the request fails.
        shopTypeRecord = currentShopType;
        currentShopType = _shopType;
        exchangeType = ExchangeType.None;
        this.requestShopDataCallBack = _callBack;
        this.model.RequestShopInfo(_shopType, new Action<bool>(this.RequestShopDataCallBack));
    }

    public bool TryGetGoodGroup(int _groupIndex, out List<Good> _goodList)
    {
        _goodList = null;

        // Also rejects every index when goodList is null or empty, because groupCount is then 0.
        if (_groupIndex < 0 || _groupIndex >= groupCount)
        {
            return false;
        }

        // The last page may be short, for example with 13 goods page 2 holds 13 - 12 = 1 item.
        int count = Mathf.Min(GROUP_COUNT, goodList.Count - (_groupIndex * GROUP_COUNT));
        _goodList = goodList.GetRange(_groupIndex * GROUP_COUNT, count);
        groupIndex = _groupIndex;

        return true;
    }

    
    //请求兑换数据 
    public void RequestExchangeInfo(ExchangeType _type)
    {
        currentShopType = ShopType.None;
        shopTypeRecord = ShopType.None;
        exchangeType = _type;
        exchangeTypeRecord = _type;
        exchangeGroupIndex = 0;

        exchangeList = RefEquipOrangeExchangeSet.GetItemListByShopType((int)exchangeType);
        SortOrangeEquip(exchangeList);
    }

    //获得兑换物品列表
    public bool TryGetOrangeEquip(int _groupIndex, out List<int> _itemId)
    {
        _itemId = null;
        if (_groupIndex < 0 || _groupIndex >= exchangeGroupCount)
        {
            return false;
        }

        // The same paging as TryGetGoodGroup, applied to the exchange list.
        int count = Mathf.Min(GROUP_COUNT, exchangeList.Count - (_groupIndex * GROUP_COUNT));
        _itemId = exchangeList.GetRange(_groupIndex * GROUP_COUNT, count);
        exchangeGroupIndex = _groupIndex;

        return true;
    }

    
    #region SHOP_DATA
    
    private void RequestShopDataCallBack(bool _ok)
    {
        if (_ok)
        {
            exchangeType = ExchangeType.None;
            shopTypeRecord = this.currentShopType;
            exchangeTypeRecord = ExchangeType.None;
            this.goodList = this.model.GetGoodListByShopType(this.currentShopType);
        }
        else
        {
            // On failure both types go back to the recorded values, so the view returns to the
            // list it showed before.
            exchangeType = exchangeTypeRecord;
            currentShopType = shopTypeRecord;
        }

        if (this.requestShopDataCallBack != null)
        {
            this.requestShopDataCallBack(_ok);
        }
    }

    public int GetLuckDrawAccumulativeTimes(ExchangeType _type)
    {
        switch (_type)
        {
            case ExchangeType.WeaponMaterial:
                return this.model.MaterialSaleDraw;
            case ExchangeType.UGCFragment:
                return this.model.UGCCardSaleDraw;
            default:
                return 0;
        }
    }

    public float GetLuckDrawOnceDiscount(ExchangeType _type)
    {
        RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        List<int> luckDrawDiscount = new List<int>();
        int accTimes = 0;
        switch (_type)
        {
            case ExchangeType.WeaponMaterial:
                luckDrawDiscount = refVip.materialSaleDraw;
                accTimes = this.model.MaterialSaleDraw;
                break;
            case ExchangeType.UGCFragment:
                luckDrawDiscount = refVip.ugcCardSaleDraw;
                accTimes = this.model.UGCCardSaleDraw;
                break;
            default:
                break;
        }

        // Discounts are percentages indexed by how many discounted draws have been used so far,
        // for example [0, 50] with 1 used gives 0.5. Past the end of the list the full price
        // applies (1).
        return accTimes < luckDrawDiscount.Count ? luckDrawDiscount[accTimes] / 100.0f : 1;
    }

    public int GetLuckDrawOncePrice(ExchangeType _type)
    {
        float discount = this.GetLuckDrawOnceDiscount(_type);
        RefLuckDraw luckDrawRef = RefLuckDraw.GetRefData((int)_type);
        // Rounds up, so a discount never yields a fraction; a base cost of 15 at 0.5 becomes 8.
        return Mathf.CeilToInt(discount * luckDrawRef.itemNum);
    }

    public static int GetLuckDrawFreeTotalTimes(ExchangeType _type)
    {
        RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        List<int> luckDrawDiscount = new List<int>();
        switch (_type)
        {
            case ExchangeType.WeaponMaterial:
                luckDrawDiscount = refVip.materialSaleDraw;
                break;
            case ExchangeType.UGCFragment:
                luckDrawDiscount = refVip.ugcCardSaleDraw;
                break;
            default:
                break;
        }

        int freeTimes = 0;
        // Counts only the leading free entries (0 or less); the first paid entry ends the count,
        // so [0, 0, 50, 0] gives 2.
        for (int i = 0; i < luckDrawDiscount.Count; ++i )
        {
            if (luckDrawDiscount[i] <= 0)
            {
                ++freeTimes;
            }
            else
            {
                break;
            }
        }
        return freeTimes;
    }

    /// <summary>
    /// error 1 means too few diamonds, error 2 means a draw count other than 1 or 10. The ten-draw
    /// cost is never discounted.
    /// </summary>
    public bool TestLuckDraw(int _times, ExchangeType _type, out int error)
    {
        RefLuckDraw luckDrawRef = RefLuckDraw.GetRefData((int)_type);
        if (_times == 1 && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < GetLuckDrawOncePrice(_type))
        {
            error = 1;
            return false;
        }


        if (_times == 10 && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < luckDrawRef.tenCost)
        {
            error = 1;
            return false;
        }

        switch (_times)
        {
            case 1:
            case 10:
                error = 0;
                return true;
            default:
                error = 2;
                return false;
        }
    }

    public void RequestLuckdraw(int _times, ExchangeType _type, Action<bool> _callBack)
    {
        this.luckdrawMaterialCallBack = _callBack;
        this.model.RequestLuckdrawMaterial(_type, _times, new Action<bool>(this.LuckdrawMaterialCallBack));
    }

    private void LuckdrawMaterialCallBack(bool _ok)
    {
        if (this.luckdrawMaterialCallBack != null)
        {
            this.luckdrawMaterialCallBack(_ok);
        }
    }
    #endregion

    #region EVENT
    private void SortOrangeEquip(List<int> _itemList)
    {
        // List.Sort is not stable, so items with equal Order may come out in any order.
        _itemList.Sort(delegate(int a, int b)
        {
            RefEquipOrangeExchangeSet refDataA = RefEquipOrangeExchangeSet.GetRefData(a);
            RefEquipOrangeExchangeSet refDataB = RefEquipOrangeExchangeSet.GetRefData(b);

            if (refDataA.Order < refDataB.Order)
            {
                return -1;
            }
            else if (refDataA.Order > refDataB.Order)
            {
                return 1;
            }

            return 0;
        });
    }

    private void OnShopRefresh(ShopType _type)
    {
        this.groupIndex = 0;
        // Reloads the current shop whichever type was refreshed, and goes back to the first page.
        this.goodList = this.model.GetGoodListByShopType(this.currentShopType);
        if (this.ShopRefreshEvent != null)
        {
            this.ShopRefreshEvent();
        }
    }

    private void OnLuckdrawOnceAccTimesChange(ExchangeType _type)
    {
        if (this.luckdrawOnceAccTimesChangeEvent != null)
        {
            this.luckdrawOnceAccTimesChangeEvent(_type);
        }
    }
    #endregion
}
