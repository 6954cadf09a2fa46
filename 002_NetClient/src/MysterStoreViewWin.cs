/*
 * Building screen for the mystery-shop building with three tabs: info, upgrade and mystery shop.
 * Turning a tab on opens its own child window and turning it off closes it. AddSubscribe takes the
 * MysteryStoreViewBiz from windowBiz, binds the upgrade and mystery red dots to the building's
 * observable flags, and fills in the name, the level and the first tab. OnAfterOpen attaches the
 * toggle, close-button and upgrade-complete handlers, and OnPreClose detaches them and closes the
 * child windows, so the two must stay paired. The close button also returns the main city camera
 * and reopens the main windows.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.Events;

/// <summary>
/// 神秘商店查看界面
/// </summary>
public class MysterStoreViewWin : UIBaseWindow, IEscapeClickHandler
{
    #region 界面组件
    /// <summary>
    /// 建筑信息
    /// </summary>
    private GameObject goBuildingInfo;
    /// <summary>
    /// 界面名
    /// </summary>
    private Text txtName;
    /// <summary>
    /// 等级
    /// </summary>
    private Text txtLevel;
    /// <summary>
    /// 切换列表
    /// </summary>
    private GameObject goToggleList;
    /// <summary>
    /// 信息切换
    /// </summary>
    private Toggle togInfo;
    /// <summary>
    /// 信息红点
    /// </summary>
    private Image imgInfoRedSpot;
    /// <summary>
    /// 升级切换
    /// </summary>
    private Toggle togUpgrade;
    /// <summary>
    /// 升级红点
    /// </summary>
    private Image imgUpgradeRedSpot;
    /// <summary>
    /// 神秘商店切换
    /// </summary>
    private Toggle togMystery;
    /// <summary>
    /// 神秘商店红点
    /// </summary>
    private Image imgMysterRedSpot;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button btnClose;
    /// <summary>
    /// 按钮标题
    /// </summary>
    private Text txtCloseTitle;
    #endregion

    /// <summary>
    /// Set in AddSubscribe by an as-cast of windowBiz, which yields null if windowBiz is another
    /// type; every handler below reads the building data through it.
    /// </summary>
    private MysteryStoreViewBiz biz;

    /// <summary>
    /// Child lookups use fixed prefab paths, and each red-dot image sits under its toggle. The tabs
    /// used here are Toggle_0, Toggle_2 and Toggle_3.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goBuildingInfo = transform.Find("Go_BuildingView/Go_BuildingInfo").gameObject;
        txtName = UGUITool.GetChildControl<Text>(goBuildingInfo, "Text_BuildingName");
        txtLevel = UGUITool.GetChildControl<Text>(goBuildingInfo, "Text_BuildingLevel");

        goToggleList = transform.Find("Go_ToggleList").gameObject;
        togInfo = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_0");
        imgInfoRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_0/Img_RedPoint");
        togUpgrade = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_2");
        imgUpgradeRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_2/Img_RedPoint");
        togMystery = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_3");
        imgMysterRedSpot = UGUITool.GetChildControl<Image>(goToggleList, "Toggle_3/Img_RedPoint");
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
        // Handlers are attached on each open and removed in OnPreClose, so repeated open and close
        // cycles do not stack them.
        togInfo.onValueChanged.AddListener(TogInfo_OnValueChange);
        togUpgrade.onValueChanged.AddListener(TogUpgrade_OnValueChange);
        togMystery.onValueChanged.AddListener(TogMysterStore_OnValueChange);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        UGUITool.IgnoreRaycast(btnClose.gameObject, 1f);
        // Must be unregistered with the same method in OnPreClose.
        MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete, OnBuildingUpgradeComplete);
    }

    protected override void OnPreClose()
    {
        togInfo.onValueChanged.RemoveAllListeners();
        togUpgrade.onValueChanged.RemoveAllListeners();
        togMystery.onValueChanged.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete, OnBuildingUpgradeComplete);

        // Closes every child window a tab may have left open, plus BuildingStationWin, which no
        // tab here opens.
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingInfoWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingStationWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingUpGradeWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("BuildingMysteryShopWin", true);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as MysteryStoreViewBiz;
        // Each subscription is added to the base class's subscribe collection; the red dots follow
        // upgradable and Mysteryable.
        subscribe.Add(biz.Building.upgradable.Subscribe(x => OnUpgradeAbleChange(x)));
        subscribe.Add(biz.Building.Mysteryable.Subscribe(x => OnMysterStorable(x)));
        // Runs only after biz has been assigned, since it reads biz throughout.
        InitWinInfo();
    }
    /// <summary>
    /// 打开信息界面
    /// </summary>
    /// <param name="_value"></param>
    private void TogInfo_OnValueChange(bool _value)
    {
        // Turning the tab on builds fresh info data from biz and opens BuildingInfoWin; turning it
        // off closes that window.
        if(_value)
        {
            BuildingInfoBiz infobizData = biz.OpenInfo();
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", infobizData, null);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingInfoWin", true);
        }
    }
    /// <summary>
    /// 打开升级界面
    /// </summary>
    /// <param name="_value"></param>
    private void TogUpgrade_OnValueChange(bool _value)
    {
        if (_value)
        {
            BuildingUpgradeBiz upgradebizData = biz.OpenUpgrade();
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingUpGradeWin", upgradebizData, null);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingUpGradeWin", true);
        }
    }
    /// <summary>
    /// 打开神秘商店界面
    /// </summary>
    /// <param name="_value"></param>
    private void TogMysterStore_OnValueChange(bool _value)
    {
        if (_value)
        {
            // Unlike the other tabs, opening is left to biz.OpenMysterStore; only the close goes
            // through the window controller by name.
            biz.OpenMysterStore();
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingMysteryShopWin", true);
        }
    }
    /// <summary>
    /// 关闭当前界面
    /// </summary>
    private void BtnClose_OnClick()
    {
        // If the current stage is not a MainStage, the camera is not moved and MainWin and
        // ResourceWin are not reopened.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            // buildingId is cast to BuildingType to pick the building, and MainWin and ResourceWin
            // reopen only when the camera callback runs.
            mainStage.MainCityPresent.StopLookAtBuilding((BuildingType)biz.BData.buildingId,
                () =>
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
                });
        }
    }
    /// <summary>
    /// 初始化界面信息
    /// </summary>
    void InitWinInfo()
    {
        string name = GameMessage.GetLang(biz.BuildingInfo.Name);
        txtCloseTitle.text = name;
        txtName.text = name;
        // min is true at or above MaxLevel; the upgrade tab is then hidden and the level shows the
        // Max text. Example: with MaxLevel 10, a level of 10 gives the Max text and a level of 9
        // shows 9.
        bool min = biz.BData.level.Value >= biz.BuildingInfo.MaxLevel;
        togUpgrade.gameObject.SetActive(!min);
        if (min)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"),GameMessage.GetLang("Max"));
        }
        else
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), biz.BData.level.Value);
        }
       
        MysteryStoreViewBiz.ViewType type;
        // Auto picks Mystery when Mysteryable is set, else Upgrade when upgradable is set, else
        // Mystery again, so Auto never lands on Info. Example: Mysteryable false and upgradable
        // true open the upgrade tab.
        if (biz.VType == MysteryStoreViewBiz.ViewType.Auto)
        {
            if(biz.Building.Mysteryable.Value)
            {
                type = MysteryStoreViewBiz.ViewType.Mystery;
            }
            else if(biz.Building.upgradable.Value)
            {
                type = MysteryStoreViewBiz.ViewType.Upgrade;
            }
            else
            {
                type = MysteryStoreViewBiz.ViewType.Mystery;
            }
        }
        else
        {
            type = biz.VType;
        }
        //打开指定类型的选项卡
        switch (type)
        {
            // Each case opens its child window first and then switches the matching toggle on.
            case MysteryStoreViewBiz.ViewType.Info:
                BuildingInfoBiz infobizData = biz.OpenInfo();
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", infobizData, null);
                togInfo.isOn = true;
                break;

            case MysteryStoreViewBiz.ViewType.Upgrade:
                BuildingUpgradeBiz upgradebizData = biz.OpenUpgrade();
                Singleton<UIWindowController>.Instance.OpenWindow("BuildingUpGradeWin", upgradebizData, null);
                togUpgrade.isOn = true;
                break;
            case MysteryStoreViewBiz.ViewType.Mystery:
                biz.OpenMysterStore();
                togMystery.isOn = true;
                break;
        }
    }
    /// <summary>
    /// 刷新升级后的信息
    /// </summary>
    void OnBuildingUpgradeComplete(params object[] _objs)
    {
        // The first message argument is the upgraded building's id as an int; upgrades of other
        // buildings are ignored.
        int buildingId =(int) _objs[0];
        if(buildingId != biz.BData.buildingId)return;
       
        bool min = biz.BData.level.Value >= biz.BuildingInfo.MaxLevel;
        togUpgrade.gameObject.SetActive(!min);
        // Reaching the maximum level closes the upgrade window and moves the view to the info tab,
        // since the upgrade tab has just been hidden.
        if (min)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), GameMessage.GetLang("Max"));
            Singleton<UIWindowController>.Instance.CloseWindow("BuildingUpGradeWin", true);
            BuildingInfoBiz infobizData = biz.OpenInfo();
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingInfoWin", infobizData, null);
            togInfo.isOn = true;
        }
        else
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), biz.BData.level.Value);
        }
    }
    /// <summary>
    /// 升级红点显示
    /// </summary>
    /// <param name="_value"></param>
    void OnUpgradeAbleChange(bool _value)
    {
        // Red-dot visibility follows the subscribed flag directly; the mystery dot below works the
        // same way.
        imgUpgradeRedSpot.gameObject.SetActive(_value);
    }
    /// <summary>
    /// 神秘商店红点显示
    /// </summary>
    /// <param name="_value"></param>
    void OnMysterStorable(bool _value)
    {
        imgMysterRedSpot.gameObject.SetActive(_value);
    }
    #region IEscape
    public bool OnEscapeClick()
    {
        // Only an opened window handles escape, by running the close-button path; otherwise it
        // returns false to report the escape as not handled.
        if(windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
    #endregion
}
