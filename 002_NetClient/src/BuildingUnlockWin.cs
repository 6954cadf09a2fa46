/*
 * Shows a window for unlocking one building. It reads the building's name, icon, tip text,
 * required team level and gold and crystal cost from reference tables, and greys out the unlock
 * button when the team level is too low. On click it either opens a resource purchase window or
 * sends an unlock request. The window biz supplies the building id and is cached in AddSubscribe,
 * which RefreshUI relies on. While the window is open, the home camera stops accepting input.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingUnlockWin : UIBaseWindow, IEscapeClickHandler
{
    private Text Text_Name;
    private Image Img_Icon;
    private Text Txt_Info;
    private Text Txt_Level;
    private Button Btn_UnLock;
    private ImageEffect imgUnLockBtn;
    private GameObject Go_Cost;
    private GameObject Go_Item0;
    private GameObject Go_Item1;
    private Text Txt_DiamondNum;
    private Text Txt_GoldNum;
    private BuildingUnlockBiz biz;
    /// <summary>
    /// Child controls are found by hierarchy path; Btn_UnLock and imgUnLockBtn are two components
    /// taken from the same object.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Text_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Info/Go_Name/Text_Name");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_Win/Go_Info/Img_Icon");
        Txt_Info = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Info/Txt_Info");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Info/Go_UnlockLevel/Txt_Level");
        Btn_UnLock = UGUITool.GetChildControl<Button>(gameObject, "Go_Win/Btn_UnLock");
        imgUnLockBtn = UGUITool.GetChildControl<ImageEffect>(gameObject, "Go_Win/Btn_UnLock");
        Go_Cost = transform.FindChild("Go_Win/Go_Cost").gameObject;
        Go_Item0 = transform.FindChild("Go_Win/Go_Cost/Go_Item0").gameObject;
        Go_Item1 = transform.FindChild("Go_Win/Go_Cost/Go_Item1").gameObject;
        Txt_DiamondNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Cost/Go_Item0/Txt_Num");
        Txt_GoldNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Cost/Go_Item1/Txt_Num");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The listener added here is removed in OnPreClose, so reopening the window does not stack
        // click handlers.
        Btn_UnLock.onClick.AddListener(Btn_UnLock_OnClick);
        // Camera input is blocked for as long as the window is open and turned back on in
        // OnPreClose.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        RefreshUI();
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_UnLock.onClick.RemoveAllListeners();
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The "as" cast leaves biz null if the window biz is of another type, and RefreshUI would
        // then throw on biz.Data.
        biz = windowBiz as BuildingUnlockBiz;
    }
    public bool OnEscapeClick()
    {
        // Returns true only when it handled the escape by closing an opened window; in any other
        // state the escape is left unhandled.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingUnlockWin", true);
            return true;
        }
        return false;
    }
    private void RefreshUI()
    {
        var refBuilding = RefBuildingInfo.GetRefData(biz.Data.buildingId);
        // Both lookups use the rank key built with 0 for this building, so tips, icon, level need
        // and costs all come from that one row.
        var refRank = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.Data.buildingId, 0));
        var refInfo = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.Data.buildingId, 0));
        Text_Name.text = GameMessage.GetLang(refBuilding.Name);
        RefIcon.SetSprite(Img_Icon,refInfo.IconId);
        Txt_Info.text = GameMessage.GetLang(refRank.Tips);
        // The unlock button is enabled only in this branch; the click handler does not check the
        // team level again.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refInfo.TeamLevelNeed)
        {
            imgUnLockBtn.EndGray();
            Btn_UnLock.interactable = true;
            Txt_Level.text = string.Format("{0}{1}</color>",
                Constant.CatColorStringGreen,
                refInfo.TeamLevelNeed);
        }
        else
        {
            imgUnLockBtn.BeginGray();
            Btn_UnLock.interactable = false;
            Txt_Level.text = string.Format("{0}{1}</color>",
                Constant.CatColorStringRed,
                refInfo.TeamLevelNeed);
        }
        //消耗资源显示
        if (refRank.GoldCost == 0 && refRank.CrystalCost == 0)
        {
            Go_Cost.SetActive(false);
        }
        else
        {
            Go_Cost.SetActive(true);
            // Each cost item shows only when its cost is nonzero; for example, GoldCost 500 and
            // CrystalCost 0 show the panel with only the gold item, reading "500".
            Go_Item0.SetActive(refRank.CrystalCost != 0);
            Go_Item1.SetActive(refRank.GoldCost != 0);
            Txt_DiamondNum.text = refRank.CrystalCost.ToString();
            Txt_GoldNum.text = refRank.GoldCost.ToString();
        }
    }
    private void Btn_UnLock_OnClick()
    {
        var levelRefData = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.Data.buildingId, 0));
        // Gold is checked before crystal, so when both are short only the purchase window for id
        // 4004 opens; a crystal shortfall alone opens it with 4005.
        if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < levelRefData.GoldCost)
        {
            var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            var itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz, null);
            return;
        }
        if (Singleton<CurrencyMgr>.Instance.CrystalCount.Value < levelRefData.CrystalCost)
        {
            var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            var itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4005);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz, null);
            return;
        }
        var mainCityNetWork = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityNetWork>();
        // The building id is sent as a ushort. On success the callback closes this window by its
        // type's full name, which is "BuildingUnlockWin" here, and passes the same biz to the
        // success window.
        mainCityNetWork.RequestBuildingUnLock((ushort)biz.Data.buildingId, () =>
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingUnlockSuccessWin", biz, null);
        });

    }
}
