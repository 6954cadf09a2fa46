/*
 * Runs a building's detail view: a header with the building's name and level, plus three tabs that
 * each open a separate child window (info, station, upgrade) through UIWindowController.
 * AddSubscribe takes the BuildingViewBiz, ties the station and upgrade red spots to the building's
 * flags, and then picks the starting tab. OnAfterOpen attaches the toggle and close listeners and
 * the upgrade-complete message. OnPreClose removes them and closes all three child windows.
 * Closing by the button or by escape hands control back to the city view, which reopens the main
 * and resource windows through a callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;

public class BuildingViewWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goBuildingInfo;
    private Text txtName;
    private Text txtLevel;

    private GameObject goToggleList;
    private Toggle togInfo;
    private Toggle togStation;
    private Toggle togUpgrade;
    private Image imgInfoRedSpot;
    private Image imgStationRedSpot;
    private Image imgUpgradeRedSpot;

    private Button btnClose;
    private Text txtCloseTitle;

    /// <summary>
    /// Set from windowBiz in AddSubscribe. The tab handlers, the close handler, InitWinInfo and the
    /// upgrade message handler all read building data through it, so they depend on it having been
    /// assigned there.
    /// </summary>
    private BuildingViewBiz biz;

    /// <summary>
    /// Finds each control by its hierarchy path. Each of the three toggles has an Img_RedPoint
    /// child that serves as its red spot.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goBuildingInfo = transform.Find("Go_BuildingView/Go_BuildingInfo").gameObject;
        txtName = UGUITool.GetChildControl<Text>(goBuildingInfo, "Text_BuildingName");
        txtLevel = UGUITool.GetChildControl<Text>(goBuildingInfo, "Text_BuildingLevel");
        goToggleList = transform.Find("Go_ToggleList").gameObject;
        togInfo = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_0");
        togStation = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_1");
        togUpgrade = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_2");
        imgInfoRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_0/Img_RedPoint");
        imgStationRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_1/Img_RedPoint");
        imgUpgradeRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_2/Img_RedPoint");

        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Return/Btn_Return");
        txtCloseTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_Return/Btn_Return/Txt_Back");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on every open and cleared in OnPreClose, so each open/close pair
        // leaves one listener per control.
        btnClose.onClick.AddListener(BtnClose_OnClick);
        togInfo.onValueChanged.AddListener(TogInfo_OnValueChange);
        togStation.onValueChanged.AddListener(TogStation_OnValueChange);
        togUpgrade.onValueChanged.AddListener(TogUpgrade_OnValueChange);

        // Paired with UnregisterMsg in OnPreClose. The handler filters messages by building id.
        MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete, OnBuildingUpgradeComplete);

        UGUITool.IgnoreRaycast(btnClose.gameObject, 1);
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        togInfo.onValueChanged.RemoveAllListeners();
        togStation.onValueChanged.RemoveAllListeners();
        togUpgrade.onValueChanged.RemoveAllListeners();

        // The child tab windows are closed along with this view, so none is left open after it.
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingInfoWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingStationWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("GeneralBuildingUpgradeWin", true);

        MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete, OnBuildingUpgradeComplete);

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = (BuildingViewBiz)windowBiz;
        // Each tab's red spot mirrors the building's flag: true shows it and false hides it.
        subscribe.Add(biz.building.upgradable.Subscribe(x =>
        {
            imgUpgradeRedSpot.gameObject.SetActive(x);
        }));

        subscribe.Add(biz.building.stationable.Subscribe(x =>
        {
            imgStationRedSpot.gameObject.SetActive(x);
        }));

        // Called last, because it reads the building's name, level and view type from biz.
        InitWinInfo();
    }

    #region 按钮

    private void TogInfo_OnValueChange(bool _value)
    {
        // When the toggle turns on, OpenWindow is skipped if the window already reports opened.
        // This covers the direct opens in InitWinInfo and OnBuildingUpgradeComplete, which happen
        // just before isOn is set. When the toggle turns off, the window is closed.
        if (_value)
        {
            if (!Singleton<UIWindowController>.Instance.IsWindowOpened("BuildingInfoWin"))
            {
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", biz.OpenInfo(), null);
            }
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingInfoWin", true);
        }
    }

    private void TogStation_OnValueChange(bool _value)
    {
        // Follows the same open-or-close pattern as the info tab, for the station window.
        if (_value)
        {
            if (!Singleton<UIWindowController>.Instance.IsWindowOpened("BuildingStationWin"))
            {
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingStationWin", biz.OpenStation());
            }
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingStationWin", true);
        }
    }

    private void TogUpgrade_OnValueChange(bool _value)
    {
        // Follows the same open-or-close pattern as the info tab, for the upgrade window.
        if (_value)
        {
            if (!Singleton<UIWindowController>.Instance.IsWindowOpened("GeneralBuildingUpgradeWin"))
            {
                Singleton<UIWindowController>.Instance.OpenWindow("GeneralBuildingUpgradeWin", biz.OpenUpgrade());
            }
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GeneralBuildingUpgradeWin", true);
        }
    }

    private void BtnClose_OnClick()
    {
        // Closes this window by its type's full name, then asks the city view to stop focusing the
        // building. MainWin and ResourceWin reopen only when StopLookAtBuilding invokes the
        // callback.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);

        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // The numeric building id is used directly as the BuildingType value.
        mainStage.MainCityPresent.StopLookAtBuilding((BuildingType)biz.buildingData.buildingId, () =>
        {
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        });
    }

    #endregion

    #region 内部方法

    private void InitWinInfo()
    {
        // The same localised name fills both the header and the back button's caption.
        txtName.text = txtCloseTitle.text = GameMessage.GetLang(biz.buildingInfo.Name);

        // At or above MaxLevel the upgrade tab is hidden and the level reads as max. For example,
        // level 10 with MaxLevel 10 counts as max, while level 3 shows the LvKey text with 3.
        bool isMaxLevel = biz.buildingData.level.Value >= biz.buildingInfo.MaxLevel;
        togUpgrade.gameObject.SetActive(!isMaxLevel);
        txtLevel.text = !isMaxLevel ? 
                       StringUtil.StringBuild(GameMessage.GetLang("LvKey"), biz.buildingData.level.Value) 
                    :  GameMessage.GetLang("BuildingInfoLevelMax");
        // Each case opens the child window directly and then turns its tab on. General picks by
        // priority: station if stationable, else upgrade if upgradable, else info. A building that
        // is both stationable and upgradable therefore opens on the station tab.
        switch (biz.viewType)
        {
            case BuildingViewBiz.ViewType.General:
                if (biz.building.stationable.Value)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("BuildingStationWin", biz.OpenStation());
                    togStation.isOn = true;
                }
                else if (biz.building.upgradable.Value)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("GeneralBuildingUpgradeWin", biz.OpenUpgrade());
                    togUpgrade.isOn = true;
                }
                else
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", biz.OpenInfo());
                    togInfo.isOn = true;
                }
                break;
            case BuildingViewBiz.ViewType.Info:
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", biz.OpenInfo());
                togInfo.isOn = true;
                break;
            case BuildingViewBiz.ViewType.Station:
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingStationWin", biz.OpenStation());
                togStation.isOn = true;
                break;
            case BuildingViewBiz.ViewType.Upgrade:
                Singleton<UIWindowController>.Instance.OpenWindow("GeneralBuildingUpgradeWin", biz.OpenUpgrade());
                togUpgrade.isOn = true;
                break;
        }
    }

    private void OnBuildingUpgradeComplete(params object[] _objs)
    {
        // The first message argument is the upgraded building's id. Upgrades of other buildings
        // are ignored.
        int _buildingID = (int)_objs[0];
        if (_buildingID == biz.buildingData.buildingId)
        {
            bool isMaxLevel = biz.buildingData.level.Value >= biz.buildingInfo.MaxLevel;
            txtLevel.text = !isMaxLevel ? 
                           StringUtil.StringBuild(GameMessage.GetLang("LvKey"), biz.buildingData.level.Value) 
                        :  GameMessage.GetLang("BuildingInfoLevelMax");
            togUpgrade.gameObject.SetActive(!isMaxLevel);

            // Reaching max level hides the upgrade tab, so its window is closed and the view falls
            // back to the info tab.
            if(isMaxLevel)
            {
                Singleton<UIWindowController>.Instance.CloseWindow("GeneralBuildingUpgradeWin", true);
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", biz.OpenInfo());
                togInfo.isOn = true;
            }
        }
    }

    #endregion

    #region 返回键事件接口 IEscapeClickHandler

    public bool OnEscapeClick()
    {
        // Returns true, after closing, only when the window is fully opened. In any other state it
        // returns false without acting.
        if (this.windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
    #endregion
}
