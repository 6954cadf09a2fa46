using System;
using System.Collections.Generic;

public interface IShopData
{
    /// <summary>
    /// The shop info has to be requested before the getters return goods for that shop type.
    /// </summary>
    void RequestShopInfo(ShopType shopType, Action<bool> _callback);

    /// <summary> 获取商品 </summary>
    /// <param name="shopId"></param>
    /// <param name="rack"></param>
    /// <param name="goodId"></param>
    /// <returns></returns>
    Good GetShopGood(ShopType shopId, int rack, int goodId);

    /// <summary> 根据商店获取商品 </summary>
    /// <param name="shopType"></param>
    /// <returns></returns>
    List<Good> GetGoodListByShopType(ShopType shopType);

    /// <summary> The arena shop's normal (reputation) rack </summary>
    List<Good> GetArenaReputationGoodList();

    /// <summary> The arena shop's bonus rack </summary>
    List<Good> GetArenaBonusGoodList();

    /// <summary>
    /// 主动刷新线上战斗里程/枭熊战斗里程的的商品
    /// </summary>
    /// <param name="shopType"></param>
    /// <param name="_callback"></param>
    void RequestRefreshShop(ShopType shopType, Action<bool> _callback);

    /// <summary> 获取神秘商店中，是否还有免费的枭熊币购买场次 </summary>
    /// <returns></returns>
    bool MysteryIsHaveFreeGood();

    /// <summary>
    /// Each shop type has its own refresh data.
    /// </summary>
    ShopRefreshData GetShopRefreshData(ShopType shopType);
}
