/// <summary>
/// Holds what the mystery store window needs: the requested tab, the building, its data and its
/// info row, all set once in the constructor. The Open methods serve the tabs, returning new info
/// or upgrade business objects on each call or opening the general shop as the mystery shop.
/// </summary>
public class MysteryStoreViewBiz : CatBizBase
{
    MainCityModel mainCityModel;
    IShopData shopData;

    public enum ViewType
    {
        None,
        Info,
        Upgrade,
        Mystery,
        /// <summary> The window picks the tab: the shop, else upgrade when upgradable </summary>
        Auto,
    }

    ViewType m_VType;
    public ViewType VType
    {
        get { return m_VType; }
        private set { m_VType = value; }
    }

    MysteryStore m_Building;
    public MysteryStore Building
    {
        get { return m_Building; }
        private set { m_Building = value; }
    }

    BuildingData m_BData;
    public BuildingData BData
    {
        get { return m_BData; }
        private set { m_BData = value; }
    }

    RefBuildingInfo m_BuildingInfo;
    public RefBuildingInfo BuildingInfo
    {
        get { return m_BuildingInfo; }
        private set { m_BuildingInfo = value; }
    }

    public MysteryStoreViewBiz(BuildingBase _building, ViewType _viewType)
    {
        // This is a direct cast, so a building that is not a MysteryStore throws
        // InvalidCastException.
        Building = (MysteryStore)_building;
        VType = _viewType;
        BData = Building.buildingData;
        // The info row is looked up by the building id held in the building's data.
        BuildingInfo = RefBuildingInfo.GetRefData(BData.buildingId);

        mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
        shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }

    public BuildingInfoBiz OpenInfo()
    {
        return new BuildingInfoBiz(BData);
    }

    public BuildingUpgradeBiz OpenUpgrade()
    {
        return new BuildingUpgradeBiz(BData);
    }

    public void OpenMysterStore()
    {
        // Opens the shared general shop in its mystery-shop mode, with both extra arguments null.
        GeneralShopBiz.OpenGeneraShop(ShopType.MysteryShop,null,null);
    }
}
