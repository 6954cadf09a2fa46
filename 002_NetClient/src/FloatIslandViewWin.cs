/*
 * Runs the floating-island building view, a tab bar of info, upgrade, station, card and trap tabs,
 * where switching a tab on asks FloatIslandViewBiz for a child biz and opens the matching child
 * window, and switching it off closes that window. OnInitGUI resolves every control first.
 * AddSubscribe then takes the window's biz, subscribes the red-point badges and the level text to
 * its reactive values, and calls InitWindowInfo to choose and open the starting tab. Tab and
 * button listeners are added in OnAfterOpen and all removed in OnPreClose. A collapsible panel
 * shows trap and card bonus totals in eleven bars under one parent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class FloatIslandViewWin : UIBaseWindow
{
    // 陷阱属性条目数量
    const int TRAP_ADDITIONALPROPERTY_COUNT = 5;
    // 阵法牌属性条目数量
    const int CARD_ADDITIONALPROPERTY_COUNT = 6;

    /// <summary>
    /// Tab toggles, resolved in OnInitGUI from Go_ToggleList; their child names do not follow tab
    /// order (station is Toggle_4, card Toggle_2, trap Toggle_3).
    /// </summary>
    private Toggle togInfo;  // 信息
    private Toggle togUpgrade;  // 升级
    private Toggle togStation;  // 驻守
    private Toggle togCard;  // 阵法牌
    private Toggle togTrap;  // 陷阱

    /// <summary>
    /// Red-point badges, one child of each tab except info, shown or hidden directly from the biz's
    /// boolean streams.
    /// </summary>
    private Image imgUpRedPoint;  // 升级红点提示 
    private Image imgStationRedPoint;  // 驻守红点提示 
    private Image imgCaRedPoint;  // 阵法牌图标红点提示 
    private Image imgTrRedPoint;  // 陷阱图标红点提示 

    private Text txtName;  // 名字
    private Text txtLevel;  // 等级
    private Button btnBack;  // 返回按钮 
    private Text txtCloseTitle;  // 关闭按钮标题 

    private GameObject goParentProperty;  // 属性条的父节点
    private Button btnUnFlod;  // 展开按钮
    /// <summary>
    /// Bound to Go_Attribute0 to Go_Attribute4, so bar index i always shows entry i of the trap
    /// bonus array.
    /// </summary>
    private PropertyBar[] trapPropertyBarArray;  // 陷阱属性条组
    /// <summary>
    /// Bound to Go_Attribute5 to Go_Attribute10, sharing goParentProperty with the trap bars.
    /// </summary>
    private PropertyBar[] cardPropertyBarArray;  // 怪物卡属性条组
    /// <summary>
    /// Flipped by the expand button and reset to false by InitWindowInfo, so a reopened window
    /// starts collapsed.
    /// </summary>
    private bool isUnflodPropertyPanel;  // 是否已展开属性面板

    /// <summary>
    /// Assigned only in AddSubscribe; every handler below dereferences it.
    /// </summary>
    private FloatIslandViewBiz biz;

    public FloatIslandViewWin()
    {
        
    }

    /// <summary>
    /// Finds controls by fixed hierarchy paths, so renaming a child in the prefab breaks the
    /// lookup.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        GameObject goToggleList = transform.Find("Go_ToggleList").gameObject;
        togInfo = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_0");
        togUpgrade = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_1");
        togStation = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_4");
        togCard = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_2");
        togTrap = UGUITool.GetChildControl<Toggle>(goToggleList, "Toggle_3");

        imgUpRedPoint = UGUITool.GetChildControl<Image>(togUpgrade.gameObject, "Img_RedPoint");
        imgStationRedPoint = UGUITool.GetChildControl<Image>(togStation.gameObject, "Img_RedPoint");
        imgCaRedPoint = UGUITool.GetChildControl<Image>(togCard.gameObject, "Img_RedPoint");
        imgTrRedPoint = UGUITool.GetChildControl<Image>(togTrap.gameObject, "Img_RedPoint");

        txtName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BuildingView/Go_BuildingInfo/Text_BuildingName");
        txtLevel = UGUITool.GetChildControl<Text>(this.gameObject, "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel");
        btnBack = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Return/Btn_Return");
        txtCloseTitle = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Return/Btn_Return/Txt_Back");
        btnUnFlod = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamBonus/Btn_Bonus");
        goParentProperty = transform.Find("Go_TeamBonus/Go_AttributeBonus").gameObject;
        // Creates one bar per trap entry, each bound to its own Go_Attribute child before any
        // SetValue call.
        trapPropertyBarArray = new PropertyBar[TRAP_ADDITIONALPROPERTY_COUNT];
        for (int i = 0; i < trapPropertyBarArray.Length; i++)
        {
            trapPropertyBarArray[i] = new PropertyBar();
            trapPropertyBarArray[i].BindController(goParentProperty.transform.Find("Go_Attribute" + i).gameObject);
        }
        cardPropertyBarArray = new PropertyBar[CARD_ADDITIONALPROPERTY_COUNT];
        for (int j = 0; j < cardPropertyBarArray.Length; j++)
        {
            cardPropertyBarArray[j] = new PropertyBar();
            // Offsets the child index past the trap bars, e.g. j = 0 binds Go_Attribute5 and j = 5
            // binds Go_Attribute10.
            cardPropertyBarArray[j].BindController(goParentProperty.transform.Find("Go_Attribute" + (j + TRAP_ADDITIONALPROPERTY_COUNT)).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        togInfo.onValueChanged.AddListener(ToggleInfo_OnValueChange);
        togUpgrade.onValueChanged.AddListener(ToggleUpgrade_OnValueChange);
        togStation.onValueChanged.AddListener(ToggleStation_OnValueChange);
        togCard.onValueChanged.AddListener(ToggleCard_OnValueChange);
        togTrap.onValueChanged.AddListener(ToggleTrap_OnValueChange);
        btnUnFlod.onClick.AddListener(BtnUnFlod_OnClick);
        btnBack.onClick.AddListener(BtnBack_OnClick);
        // RefreshPrompt is registered as the handler for card-upgrade messages; OnPreClose
        // unregisters the same method.
        WinMsg.RegisterMsg(WinMsgType.UgcCardUpgrade, RefreshPrompt);
    }

    protected override void OnPreClose()
    {
        // RemoveAllListeners also drops any listener not added by this window.
        togInfo.onValueChanged.RemoveAllListeners();
        togUpgrade.onValueChanged.RemoveAllListeners();
        togStation.onValueChanged.RemoveAllListeners();
        togCard.onValueChanged.RemoveAllListeners();
        togTrap.onValueChanged.RemoveAllListeners();
        btnUnFlod.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.UgcCardUpgrade, RefreshPrompt);
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The window's biz must be a FloatIslandViewBiz, or this cast throws.
        biz = (FloatIslandViewBiz)windowBiz;
        // At max level the text is set once and the level is not subscribed; below max,
        // OnBuildingLevelChange keeps the text current and handles reaching max.
        if (biz.BData.Level.Value >= biz.BuildingInfo.MaxLevel)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LevelPrefix"), GameMessage.GetLang("Max"));
        }
        else
        {
            subscribe.Add(biz.BData.Level.Subscribe(x => OnBuildingLevelChange(x)));  // value.Value：建筑等级
        }
        subscribe.Add(biz.Building.upgradable.Subscribe(x => OnFloatIslandUpable(x)));
        subscribe.Add(biz.Building.stationable.Subscribe(x => OnStationableChange(x)));
        subscribe.Add(biz.CardUpgradable.Subscribe(x => OnCardUpable(x)));
        subscribe.Add(biz.TrapUpgradable.Subscribe(x => OnTrapUpable(x)));
        // Runs the same refresh the card-upgrade message triggers, once at setup, with an empty
        // argument array.
        RefreshPrompt(new object[] { });
        // Runs after the subscriptions so the tab choice reads the biz's current upgradable and
        // stationable values.
        InitWindowInfo();
    }

    /// <summary>
    /// 刷新温情提示
    /// </summary>
    private void RefreshPrompt(params object[] _objs)
    {
        biz.RefreshPrompt();
    }

    private void ToggleInfo_OnValueChange(bool _value)
    {
        if (_value)
        {
            // This local biz shadows the field; this.biz is the window's own.
            FloatIslandInfoBiz biz = this.biz.OpenInfo();
            Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.FloatIslandInfoWin, biz);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.FloatIslandInfoWin);
        }
    }

    private void ToggleUpgrade_OnValueChange(bool _value)
    {
        if (_value)
        {
            FloatIslandUpgradeBiz biz = this.biz.OpenUpgrade();
            Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.FloatIslandUpgradeWin, biz);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.FloatIslandUpgradeWin);
        }
    }

    private void ToggleStation_OnValueChange(bool _value)
    {
        if (_value)
        {
            BuildingStationBiz biz = this.biz.OpenStation();
            Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.BuildingStationWin, biz);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.BuildingStationWin);
        }
    }

    private void ToggleTrap_OnValueChange(bool _value)
    {
        if (_value)
        {
            UGCBuildingTrapBiz biz = this.biz.OpenTrap();
            Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.UGCBuildingTrapWin, biz);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.UGCBuildingTrapWin);
            // The upgrade window is shared by the trap and card tabs, so switching either tab off
            // closes it as well.
            Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.UGCUpgradeWin);
        }
    }

    private void ToggleCard_OnValueChange(bool _value)
    {
        if (_value)
        {
            UGCBuildingCardBiz biz = this.biz.OpenMonsterCard();
            Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.UGCBuildingCardWin, biz);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.UGCBuildingCardWin);
            Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.UGCUpgradeWin);
        }
    }

    private void BtnUnFlod_OnClick()
    {
        SwitchPropertyPanel(!isUnflodPropertyPanel);
    }

    private void BtnBack_OnClick()
    {
        // Closes this window by its type's full name and then every child window any tab can open.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName);
        Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.FloatIslandInfoWin);
        Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.FloatIslandUpgradeWin);
        Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.UGCBuildingCardWin);
        Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.UGCUpgradeWin);
        Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.UGCBuildingTrapWin);
        Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.BuildingStationWin);

        Stage stage = Singleton<StageMgr>.Instance.Stage;
        MainStage mainStage = stage as MainStage;
        // Only a MainStage has a city view; on any other stage nothing is reopened.
        if (mainStage != null)
        {
            // The building id is cast to BuildingType; the main and resource windows open only
            // when the stop-looking callback runs.
            mainStage.MainCityPresent.StopLookAtBuilding((BuildingType)biz.BData.BuildingId, () =>
            {
                Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.MainWin);
                Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.ResourceWin);
            });
        }
    }

    /// <summary>
    /// 建筑等级更新时
    /// </summary>
    /// <param name="_level"></param>
    private void OnBuildingLevelChange(int _level)
    {
        // Reads the current level from the biz rather than the _level argument.
        bool isMax = biz.BData.Level.Value >= biz.BuildingInfo.MaxLevel;
        togUpgrade.gameObject.SetActive(!isMax);
        if (isMax)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LevelPrefix"), GameMessage.GetLang("Max"));
            // Reaching max hides the upgrade tab, so its window is closed and the info tab is
            // opened and set on in its place.
            Singleton<UIWindowController>.Instance.CloseWindow(GameWindowType.FloatIslandUpgradeWin);
            FloatIslandInfoBiz infoBiz = biz.OpenInfo();
            Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.FloatIslandInfoWin, infoBiz);
            this.togInfo.isOn = true;
        }
        else
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LevelPrefix"), biz.BData.Level.Value);
        }
    }

    /// <summary>
    /// 可以升级时
    /// </summary>
    private void OnFloatIslandUpable(bool _able)
    {
        imgUpRedPoint.gameObject.SetActive(_able);
    }

    /// <summary>
    /// 驻守红点提示
    /// </summary>
    /// <param name="_value"></param>
    private void OnStationableChange(bool _value)
    {
        imgStationRedPoint.gameObject.SetActive(_value);
    }

    /// <summary>
    /// 可以升级怪物卡时
    /// </summary>
    private void OnCardUpable(bool _able)
    {
        imgCaRedPoint.gameObject.SetActive(_able);
    }

    /// <summary>
    /// 可以升级陷阱时
    /// </summary>
    private void OnTrapUpable(bool _able)
    {
        imgTrRedPoint.gameObject.SetActive(_able);
    }

    /// <summary>
    /// 切换属性面板
    /// </summary>
    private void SwitchPropertyPanel(bool _value)
    {
        isUnflodPropertyPanel = _value;

        if (_value)
        {
            goParentProperty.SetActive(true);

            // 应用陷阱属性
            FloatIslandViewBiz.PropertyValue[] pvtArray = null;
            // Bonus values are queried again each time the panel expands, so they reflect the
            // current state.
            pvtArray = biz.QueryTrapTotalScoreAddition();
            for (int i = 0; i < trapPropertyBarArray.Length; i++)
            {
                // Expects the returned array to have at least as many entries as there are bars
                // (five here, six for cards), matched by position.
                trapPropertyBarArray[i].SetValue(pvtArray[i]);
            }

            // 应用阵法牌属性
            FloatIslandViewBiz.PropertyValue[] pvcArray = null;
            pvcArray = biz.QueryMonsterCardTotalScoreAddition();
            for (int i = 0; i < cardPropertyBarArray.Length; i++)
            {
                cardPropertyBarArray[i].SetValue(pvcArray[i]);
            }
        }
        else
        {
            goParentProperty.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化窗口信息
    /// </summary>
    private void InitWindowInfo()
    {
        string building = GameMessage.GetLang(biz.BuildingInfo.Name);
        txtName.text = building;
        txtCloseTitle.text = building;
        bool isMax = biz.BData.Level.Value >= biz.BuildingInfo.MaxLevel;
        togUpgrade.gameObject.SetActive(!isMax);
        if (isMax)
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LevelPrefix"), GameMessage.GetLang("Max"));
        }
        else
        {
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LevelPrefix"), biz.BData.Level.Value);
        }

        FloatIslandViewBiz.ViewType vtype;
        // In Auto mode the first true flag wins, in the order trap, card, upgrade, station; e.g.
        // with the trap flag false and the card flag true the card tab opens, and with every flag
        // false the info tab opens.
        if (biz.VType == FloatIslandViewBiz.ViewType.Auto)
        {
            if (biz.TrapUpgradable.Value)
                vtype = FloatIslandViewBiz.ViewType.Trap;  // 先提示哪个按钮没有升级的
            else if (biz.CardUpgradable.Value)
                vtype = FloatIslandViewBiz.ViewType.Card;
            else if (biz.Building.upgradable.Value)
                vtype = FloatIslandViewBiz.ViewType.Upgrade;
            else if (biz.Building.stationable.Value)
                vtype = FloatIslandViewBiz.ViewType.Station;
            else
                vtype = FloatIslandViewBiz.ViewType.Info;
        }
        else
        {
            vtype = biz.VType;
        }

        switch (vtype)
        {
            case FloatIslandViewBiz.ViewType.Upgrade:
                // Each case sets its toggle on and also opens its window directly, from the same
                // biz method the toggle handlers use.
                togUpgrade.isOn = true;
                FloatIslandUpgradeBiz fiUpgradeBiz = biz.OpenUpgrade();
                Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.FloatIslandUpgradeWin, fiUpgradeBiz);
                break;
            case FloatIslandViewBiz.ViewType.Station:
                togStation.isOn = true;
                BuildingStationBiz stationBiz = biz.OpenStation();
                Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.BuildingStationWin, stationBiz);
                break;
            case FloatIslandViewBiz.ViewType.Trap:
                togTrap.isOn = true;
                UGCBuildingTrapBiz trapBiz = biz.OpenTrap();
                Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.UGCBuildingTrapWin, trapBiz);
                break;
            case FloatIslandViewBiz.ViewType.Card:
                togCard.isOn = true;
                UGCBuildingCardBiz cardBiz = biz.OpenMonsterCard();
                Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.UGCBuildingCardWin, cardBiz);
                break;
            case FloatIslandViewBiz.ViewType.Info:
                togInfo.isOn = true;
                FloatIslandInfoBiz fiBiz = biz.OpenInfo();
                Singleton<UIWindowController>.Instance.OpenWindow(GameWindowType.FloatIslandInfoWin, fiBiz);
                break;
        }

        // The bonus panel is always collapsed once the window is set up.
        SwitchPropertyPanel(false);
    }

    /// <summary>
    /// Holds the title and value texts of one bonus row; BindController must run before SetValue.
    /// </summary>
    private class PropertyBar
    {
        private Text txtTitle;
        private Text txtValue;

        public PropertyBar() {}

        public void BindController(GameObject _parent)
        {
            txtTitle = UGUITool.GetChildControl<Text>(_parent, "Txt_Attribute");
            txtValue = UGUITool.GetChildControl<Text>(_parent, "Txt_Num");
        }

        public void SetValue(FloatIslandViewBiz.PropertyValue _propertyValue)
        {
            // The title is the localized text looked up by the bonus type's enum name.
            txtTitle.text = GameMessage.GetLang(_propertyValue.Type.ToString());
            // Percentages are scaled by 100 and given one decimal, e.g. 0.05 shows as "5.0%";
            // other values use their default string form.
            if (_propertyValue.IsPercentage)
                txtValue.text = StringUtil.StringBuild((_propertyValue.Value * 100).ToString("F1"), "%");
            else
                txtValue.text = _propertyValue.Value.ToString();
        }
    }
}
