/*
 * Business object for the mystery store building. It keeps a reactive flag for whether the store
 * has something to offer and folds that flag into the building's red point. The flag is recomputed
 * at construction, on each mystery shop refresh, after a general shop purchase and on each level
 * change. The shop model is fetched on first use and cached in m_ShopModel.
 */
using UnityEngine;
using UniRx;
/// <summary>
/// 神秘商店建筑Biz
/// </summary>
public class MysteryStore : UnStableBuilding
{
    ShopModel m_ShopModel;
    ShopModel shopModel
    {
        get { return m_ShopModel == null ? m_ShopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>() : m_ShopModel; }
    }

    ReactiveProperty<bool> m_Mysterie = null;
    public ReactiveProperty<bool> Mysteryable
    {
        get { return m_Mysterie; }
        private set { m_Mysterie = value; }
    }

    /// <summary>
    /// 神秘商店建筑Biz构造方法
    /// </summary>
    /// <param name="_bData"> 建筑数据 </param>
    public MysteryStore(BuildingData _bData) : base(_bData)
    {
        Mysteryable = new ReactiveProperty<bool>(false);
        MsgSender.RegisterMsg(SendType.GeneralShopBuyReturn,OnGeneralShopBuyReturn);
        CheckMysterStorable(ShopType.MysteryShop);

        shopModel.ShopRefreshEvent += CheckMysterStorable;
    }

    ~MysteryStore()
    {
        shopModel.ShopRefreshEvent -= CheckMysterStorable;
        MsgSender.UnregisterMsg(SendType.GeneralShopBuyReturn, OnGeneralShopBuyReturn);
    }

    protected override void OnBuildingLevelChange(int _level)
    {
        base.OnBuildingLevelChange(_level);
        CheckMysterStorable(ShopType.MysteryShop);
    }

    void OnGeneralShopBuyReturn(params object[] _objs)
    {
        CheckMysterStorable(ShopType.MysteryShop);
    }

    void CheckMysterStorable(ShopType _shopType)
    {
        if (_shopType == ShopType.MysteryShop)
        {
            // Recreates the property if it is still null, which is the case for any call that
            // reaches here before the constructor body assigns it.
            Mysteryable = Mysteryable ?? new ReactiveProperty<bool>(false);
            // Example: unlocked, no refresh pending and one free good gives true; while the
            // building is locked, both this flag and the red point are false.
            Mysteryable.Value = isUnLocked && (shopModel.isMysteryRefresh || shopModel.MysteryIsHaveFreeGood());
            redpointState.Value = isUnLocked && (upgradable.Value || Mysteryable.Value);
        }
    }

}
