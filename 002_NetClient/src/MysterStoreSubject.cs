/// <summary>
/// Handles a mystery shop tap. It requests the shop info and, when the request succeeds, opens the
/// general shop window for the mystery shop.
/// </summary>
public interface IMysteryStore
{

}
/// <summary>
/// 神秘商店
/// </summary>
public class MysterStoreSubject : IBuildingHandle, IMysteryStore
{
    public void Execute(BuildingBase _building)
    {
        ShopModel shopModel = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();

        shopModel.RequestShopInfo(ShopType.MysteryShop, (bool _ok) =>
        {
            if (_ok)
            {
                MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
                // This check runs when the reply arrives, so the window stays shut if the stage
                // has changed or a building view is open by then.
                if (stage != null && stage.MainCityPresent.viewingBuildingType == BuildingType.None)
                {
                    GeneralShopBiz biz = new GeneralShopBiz(ShopType.MysteryShop);

                    Singleton<UIWindowController>.Instance.OpenWindow(WindowName.GeneralShopWin.ToString(), biz);
                }
            }
        });
    }
}
