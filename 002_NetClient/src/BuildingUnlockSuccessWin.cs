/*
 * Shows a popup for an unlocked building, with its name, icon and description. Opening blocks
 * home-camera input and plays an effect. The button and the escape key both go through
 * CloseWindow, and OnPreClose then stops the effect, sends a BuildingUnLock message with the
 * building id and turns camera input back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingUnlockSuccessWin : UIBaseWindow, IEscapeClickHandler 
{
    private Image  Img_BuildingIcon;
    private Text  Go_BuildingName;
    private Text Txt_des;
    private Button   Txt_txt;

    private BuildingUnlockBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Img_BuildingIcon = UGUITool.GetChildControl<Image>(gameObject,"Img_BuildingIcon");
        Go_BuildingName = UGUITool.GetChildControl<Text>(gameObject,"Go_BuildingName/Txt_des");
        Txt_des = UGUITool.GetChildControl<Text>(gameObject,"Txt_des");
        Txt_txt = UGUITool.GetChildControl<Button>(gameObject,"Txt_txt");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Camera input stays off while the popup is open; OnPreClose turns it back on.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Txt_txt.onClick.AddListener(ClosedWin);

        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BuildingItemDrop_1", 1.0f, true, winInfo.windowType, 0);
    }

    void ClosedWin()
    { 
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingUnlockSuccessWin");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = (BuildingUnlockBiz)windowBiz;

        RefreshUI();
    }
    public  bool OnEscapeClick()
    {
        // Handles escape only when fully opened; in any other state it returns false, reporting
        // the press as not handled.
        if(windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingUnlockSuccessWin");
            return true;
        }
        return false;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        Singleton<SFXPlay>.Instance.Stop(gameObject,"E_UI_BuildingItemDrop_1");
        // Sent from OnPreClose, so both the button and escape send the unlock message on closing.
        SendUnlockSuccess();

        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;

        Txt_txt.onClick.RemoveAllListeners();
    }

    private void RefreshUI()
    {
        // The name comes from building info; the description uses the tips of rank key 0 and the
        // icon uses the icon of rank key 1, both keys built from the building id and that index.
        RefBuildingInfo refBuildingInfo = RefBuildingInfo.GetRefData(biz.Data.buildingId);
        RefNormalBuildingRank refBuildingRank01 = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.Data.buildingId, 0));
        RefNormalBuildingRank refBuildingRank02 = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(biz.Data.buildingId, 1));
        Go_BuildingName.text  = GameMessage.GetLang(refBuildingInfo.Name);
        RefIcon.SetSprite(Img_BuildingIcon,refBuildingRank02.IconId);
        Txt_des.text = GameMessage.GetLang(refBuildingRank01.Tips);

    }

    private void SendUnlockSuccess()
    {
        MsgSender.SendMsg(SendType.BuildingUnLock, biz.Data.buildingId);
    }
}
