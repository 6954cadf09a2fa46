/*
 * A multi-shop window that shows one page of up to six goods at a time, lets the player swipe
 * between pages and switch shop type, and shows the refresh cost, a countdown, the shop's currency
 * and the diamond count. Most data comes from a GeneralShopBiz taken in AddSubscribe. OnInitGUI
 * binds the child objects once. AddSubscribe resets the panels and draws the current group.
 * OnAfterOpen attaches biz, swipe and button handlers, and OnPreClose detaches the same ones.
 * Toggle changes go to biz; the biz events then drive redraws here. Two GoodPanel instances trade
 * the visible and standby roles on each swipe, and a coroutine slides them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GeneralShopWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// 货品相关控制器.
    /// </summary>
    private GoodPanel currentPanel;  //正在显示的panel
    /// <summary>
    /// The off-screen panel that receives the next page before it slides in; it swaps roles with
    /// currentPanel on every swipe, so either of goodPanel1 or goodPanel2 may hold either role.
    /// </summary>
    private GoodPanel standbyPanel;  //备用的panel
    private GoodPanel goodPanel1;
    private GoodPanel goodPanel2;

    /// <summary>
    /// 货品滑动相关
    /// </summary>
    private GestureProcessor gestureProcessor;
    /// <summary>
    /// Left, center and right are only used for their localPosition, as the start and end points of
    /// the slide in Co_GoodPanelMove.
    /// </summary>
    private Transform left;
    private Transform center;
    private Transform right;

    /// <summary>
    /// 页面指示灯控制器.
    /// </summary>
    PilotLamp[] pilotLampSet;

    /// <summary>
    /// 页面切换提示箭头
    /// </summary>
    private Image imgLeftArrow;
    private Image imgRightArrow;

    /// <summary>
    /// 类型选择.
    /// </summary>
    private TogglePanel togglePanel;

    /// <summary>
    /// 刷新相关.
    /// </summary>
    private RefreshPanel refreshPanel;

    /// <summary>
    /// UGC币相关.
    /// </summary>
    SpecialCurrencyPanel specialCurrencyPanel;

    /// <summary>
    /// 钻石显示相关
    /// </summary>
    private GameObject goDiamond;
    private Button btnAddDiamond;
    private Text txtDiamondNum;

    /// <summary>
    /// 返回按钮.
    /// </summary>
    private Button btnReturn;

    /// <summary>
    /// Looked up from biz on each access for whichever shop type is current, so switching shops
    /// changes the countdown source with no extra bookkeeping here.
    /// </summary>
    private ShopRefreshData refreshData
    {
        get { return biz.GetRefreshData(biz.currentShopType); }
    }

    /// <summary>
    /// Biz
    /// </summary>
    GeneralShopBiz biz;

    /// <summary>
    /// 倒计时计时器.
    /// </summary>
    private float timer;

    /// <summary>
    /// Binds every child by hierarchy path. Transform.Find returns null for a missing path and the
    /// following .gameObject then throws, so these paths must exist in the window's object tree.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        togglePanel = new TogglePanel();
        refreshPanel = new RefreshPanel();
        specialCurrencyPanel = new SpecialCurrencyPanel();

        goodPanel1 = new GoodPanel();
        goodPanel1.BindController(transform.Find("Go_ShopItem/Go_ScrollRect/Go_ShopList0").gameObject);
        goodPanel2 = new GoodPanel();
        goodPanel2.BindController(transform.Find("Go_ShopItem/Go_ScrollRect/Go_ShopList1").gameObject);

        gestureProcessor = gameObject.GetChildControl<GestureProcessor>("Go_ShopItem/Go_ScrollRect");
        left = transform.Find("Go_ShopItem/Go_ScrollRect/Go_PositionLeft");
        center = transform.Find("Go_ShopItem/Go_ScrollRect/Go_PositionCenter");
        right = transform.Find("Go_ShopItem/Go_ScrollRect/Go_PositionRight");
         
        // Six lamps, Go_Page_0 to Go_Page_5. RefreshPilotLamp never shows more than this many, so
        // pages past index 5 get no lamp.
        pilotLampSet = new PilotLamp[6];
        for (int i = 0; i < pilotLampSet.Length; i++)
        {
            pilotLampSet[i] = new PilotLamp();
            pilotLampSet[i].BindController(transform.Find("Go_Page/Go_Page_" + i).gameObject);
        }

        imgLeftArrow = gameObject.GetChildControl<Image>("Go_Page/Img_LeftArrow");
        imgRightArrow = gameObject.GetChildControl<Image>("Go_Page/Img_RightArrow");

        this.togglePanel.BindController(transform.Find("Go_ToggleList/Go_ScrollRect/Go_ToggleGroup").gameObject);

        this.refreshPanel.BindController(transform.Find("Go_Refresh").gameObject);

        specialCurrencyPanel.BindController(transform.Find("Go_ResourceBar/SpecialCurrency").gameObject);

        //钻石显示相关
        var goroot = transform.Find("Go_ResourceBar").gameObject;
        this.goDiamond = goroot.transform.Find("Diamond").gameObject;
        this.btnAddDiamond = goroot.GetChildControl<Button>("Diamond/Btn_Add");
        this.txtDiamondNum = goroot.GetChildControl<Text>("Diamond/Txt_Num");

        btnReturn = gameObject.GetChildControl<Button>("Go_Return/Btn_Return");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Cast with as: a windowBiz of another type gives null here, and the biz calls that follow
        // would throw.
        biz = windowBiz as GeneralShopBiz;

        // Starting at 1 makes the first LateUpdate see timer above 1, so the countdown is drawn on
        // the first frame rather than after a one-second wait.
        timer = 1f;
        // Resets the roles on every open, since a swipe during an earlier open can leave
        // goodPanel2 as current. The standby panel is hidden and the current one is moved back to
        // the center point.
        currentPanel = goodPanel1;
        standbyPanel = goodPanel2;
        currentPanel.SetActive(true);
        standbyPanel.SetActive(false);
        currentPanel.parent.transform.localPosition = center.localPosition;

        goodPanel1.Init(biz);
        goodPanel2.Init(biz);
        List<Good> goodSource;
        // If biz has no group at the current index, the panel keeps whatever it last drew and the
        // lamps are left as they were.
        if (biz.TryGetGoodGroup(biz.currentGroupIndex, out goodSource))
        {
            currentPanel.DrawGood(goodSource);

            RefreshPilotLamp(biz.currentGroupIndex, biz.groupCount);
        }
        
        this.togglePanel.Init(biz);

        this.refreshPanel.Init(biz);
        specialCurrencyPanel.RefreshCurrency(biz.currentShopType);
        this.refreshPanel.RefreshCost();

        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x=>OnDiamondNumChange(x)));
    }

    /// <summary>
    /// Each += here is paired with a -= in OnPreClose. Adding a handler twice without removing it
    /// would make each event fire that handler twice.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        biz.ShopSwitchEvent += OnShopTypeChange;
        biz.GoodRefreshEvent += RefreshGoodPanel;
        biz.ShopRefreshEvent += OnShopRefresh;

        gestureProcessor.SlideLeftEvent += ShowNextGroup;
        gestureProcessor.SlideRightEvent += ShowLastGroup;

        this.togglePanel.AddListener();
        this.refreshPanel.AddListener();

        btnReturn.onClick.AddListener(BtnReturn_OnClick);
        this.btnAddDiamond.onClick.AddListener(this.BtnAddDiamond_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        biz.ShopSwitchEvent -= OnShopTypeChange;
        biz.GoodRefreshEvent -= RefreshGoodPanel;
        biz.ShopRefreshEvent -= OnShopRefresh;

        gestureProcessor.SlideLeftEvent -= ShowNextGroup;
        gestureProcessor.SlideRightEvent -= ShowLastGroup;

        // Dispose clears the toggle listeners and also unhooks the red-point handler that
        // TogglePanel.Init adds, which keeps one handler per open.
        this.togglePanel.Dispose();
        this.refreshPanel.RemoveListener();

        btnReturn.onClick.RemoveAllListeners();
        this.btnAddDiamond.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        biz.ProcessOnWindowClose();
        // Drops the currency subscription that RefreshCurrency last created.
        specialCurrencyPanel.Dispose();

        base.OnAfterClose();
    }

    /// <summary>
    /// Throttles the countdown text to about once a second. At 60 fps timer gains about 0.0167 per
    /// frame and passes 1 after about 60 frames, then the text is updated and timer resets to 0.
    /// With no refresh data or no seconds left, timer is not reset, so the check repeats every
    /// frame until a positive countdown appears.
    /// </summary>
    private void LateUpdate()
    {
        timer += Time.deltaTime;

        if (timer > 1f)
        {
            if(refreshData!=null&&refreshData.leftSecond>0)
            {
                // The cast truncates, so 59.8 seconds left shows as 59.
                refreshPanel.UpdateAutoRefreshCountDown((int)refreshData.leftSecond);
                timer = 0f;
            }
        }

    }

    #region 按钮事件

    /// <summary>
    /// 返回按钮.
    /// </summary>
    private void BtnReturn_OnClick()
    {
        // Closes the window by its class name, GeneralShopWin.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    private void BtnAddDiamond_OnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }
    #endregion

    #region 商店功能

    /// <summary>
    /// Runs on biz.ShopSwitchEvent. It redraws only in the callback, so the panels keep the
    /// previous shop's goods until the reply arrives.
    /// </summary>
    void OnShopTypeChange()
    {
        biz.RequestShopInfo(biz.currentShopType, OnRequestShopInfoCallBack);
    }

    /// <summary>
    /// Draws only into currentPanel; the standby panel is filled when the next swipe picks it as
    /// current.
    /// </summary>
    void RefreshGoodPanel()
    {
        List<Good> goodSource;
        if (biz.TryGetGoodGroup(biz.currentGroupIndex, out goodSource))
        {
            currentPanel.DrawGood(goodSource);

            RefreshPilotLamp(biz.currentGroupIndex, biz.groupCount);
        }
    }

    void OnShopRefresh()
    {
        RefreshGoodPanel();
        specialCurrencyPanel.RefreshCurrency(biz.currentShopType);
        this.refreshPanel.RefreshCost();
    }

    //请求商店数据返回
    void OnRequestShopInfoCallBack(bool _ok)
    {
        // On failure nothing is redrawn, so the previous display stays.
        if (_ok)
        {
            specialCurrencyPanel.RefreshCurrency(biz.currentShopType);
            this.refreshPanel.RefreshCost();
            RefreshGoodPanel();
            // Forces the countdown to refresh on the next LateUpdate for the newly loaded shop
            // instead of waiting out the current second.
            timer = 1f;
        }
    }
    #endregion

    private void OnDiamondNumChange(int diamondNum)
    {
        this.txtDiamondNum.text = diamondNum.ToString();
    }

    /// <summary>
    /// 向左滑动下一组货物.
    /// </summary>
    private void ShowNextGroup()
    {
        List<Good> goodSource;
        // On the last page the lookup fails, and nothing is swapped or moved.
        if (biz.TryGetGoodGroup(biz.currentGroupIndex + 1, out goodSource))
        {
            // The panel that was off screen becomes current and is filled before it slides in, so
            // it arrives already showing the new goods.
            GoodPanel temp = currentPanel;
            currentPanel = standbyPanel;
            standbyPanel = temp;
            currentPanel.DrawGood(goodSource);

            // Started by name with one argument. The coroutine turns gestureProcessor.allow off
            // before its first yield, so further swipes are blocked until the slide ends.
            StartCoroutine("Co_GoodPanelMove", true);

            RefreshPilotLamp(biz.currentGroupIndex, biz.groupCount);
        }
    }

    /// <summary>
    /// 向右滑动上一组货物.
    /// </summary>
    private void ShowLastGroup()
    {
        List<Good> goodSource;
        if (biz.TryGetGoodGroup(biz.currentGroupIndex - 1, out goodSource))
        {
            GoodPanel temp = currentPanel;
            currentPanel = standbyPanel;
            standbyPanel = temp;
            currentPanel.DrawGood(goodSource);

            StartCoroutine("Co_GoodPanelMove", false);

            RefreshPilotLamp(biz.currentGroupIndex, biz.groupCount);
        }
    }

    /// <summary>
    /// With _next true, the new current panel starts at the right point and eases to the center
    /// while the old one eases to the left. With false, the sides are mirrored.
    /// </summary>
    private IEnumerator Co_GoodPanelMove(bool _next)
    {
        gestureProcessor.allow = false;
        currentPanel.parent.SetActive(true);
        standbyPanel.parent.SetActive(true);

        Vector3 curPos = center.localPosition;
        Vector3 staPos = _next ? left.localPosition : right.localPosition;
        currentPanel.parent.transform.localPosition = _next ? right.localPosition : left.localPosition;

        // Each panel keeps its own velocity across frames, as SmoothDamp needs for a continuous
        // ease. The 0.1 is the smoothing time in seconds.
        Vector3 curVelocity = Vector3.zero;
        Vector3 staVelocity = Vector3.zero;

        // The loop ends once the current panel is within 1 local unit of the center. The standby
        // panel may not have reached its target yet, so the lines after the loop snap both panels
        // exactly.
        while (Vector3.Distance(currentPanel.parent.transform.localPosition, curPos) > 1f)
        {
            currentPanel.parent.transform.localPosition = Vector3.SmoothDamp(currentPanel.parent.transform.localPosition, curPos, ref curVelocity, 0.1f);
            standbyPanel.parent.transform.localPosition = Vector3.SmoothDamp(standbyPanel.parent.transform.localPosition, staPos, ref staVelocity, 0.1f);
            yield return null;
        }
        currentPanel.parent.transform.localPosition = curPos;
        standbyPanel.parent.transform.localPosition = staPos;

        currentPanel.parent.SetActive(true);
        // The old page is hidden only after it has moved off screen.
        standbyPanel.parent.SetActive(false);
        gestureProcessor.allow = true;

        yield break;
    }

    /// <summary>
    /// Example: total 3, index 1 shows lamps 0 to 2 with lamp 1 lit, hides lamps 3 to 5, and shows
    /// both arrows (1 &gt; 0 and 1 &lt; 2). With a total of 1 or 0, all lamps are hidden, and at
    /// index 0 both arrows are off, since 0 &lt; 0 and 0 &lt; -1 are false.
    /// </summary>
    private void RefreshPilotLamp(int _index, int _totalCount)
    {
        if (_totalCount <= 1)
        {
            for (int i = 0; i < pilotLampSet.Length; i++)
            {
                pilotLampSet[i].SetActive(false);    //隐藏全部数字
            }
        }
        else
        {
            for (int i = 0; i < pilotLampSet.Length; i++)
            {
                if (i < _totalCount)
                {
                    pilotLampSet[i].SetActive(true);
                    pilotLampSet[i].Lighten(i == _index);
                }
                else
                {
                    pilotLampSet[i].SetActive(false);    //隐藏没有配到货物的页面的数字
                }
            }
        }

        imgLeftArrow.gameObject.SetActive(_index > 0);
        imgRightArrow.gameObject.SetActive(_index < _totalCount - 1);
    }

    #region IEscapeClickHandler Implementation

    /// <summary>
    /// Handles Escape only while the window is fully opened. Returning true reports the key as
    /// consumed; in any other state it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnReturn_OnClick();
            return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// 类型选择面板.
    /// </summary>
    public class TogglePanel
    {
        /// <summary>
        /// 父物体.
        /// </summary>
        GameObject parent;

        Toggle togMystery;
        Toggle togRepution;
        Toggle togTower;
        Toggle togDuelist;
        Toggle togUGC;
        Toggle togGuild;

        Image imgMysteryRedPoint;

        GeneralShopBiz biz;

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            togMystery = parent.GetChildControl<Toggle>("Tog_Mystery");
            togRepution = parent.GetChildControl<Toggle>("Tog_Repution");
            togTower = parent.GetChildControl<Toggle>("Tog_Tower");
            togDuelist = parent.GetChildControl<Toggle>("Tog_Duelist");
            togUGC = parent.GetChildControl<Toggle>("Tog_UGC");
            togGuild = parent.GetChildControl<Toggle>("Tog_Guild");
            imgMysteryRedPoint = parent.GetChildControl<Image>("Tog_Mystery/Img_Notice");
        }

        /// <summary>
        /// Each toggle's visibility is decided by game state. Three toggles compare team level with
        /// the level need of RefFunctionOpen entries. The UGC toggle asks the world map model. The
        /// mystery toggle needs that building at level above 0. The guild toggle needs both the
        /// level and a guild Id above 0.
        /// </summary>
        public void Init(GeneralShopBiz _biz)
        {
            this.biz = _biz;

            togRepution.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(13).TeamLevelNeed);
            togTower.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(35).TeamLevelNeed);
            togDuelist.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(44).TeamLevelNeed);

            // check floating island state.
            BuildingData islandBuildingData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>()
                .GetBuildingData(BuildingType.FloatIsland);
            var worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            togUGC.gameObject.SetActive(worldMapModel.IsCanOpenMyselfUgcBase());

            // check mystery store state.
            BuildingData mysteryBuildingData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>()
                .GetBuildingData(BuildingType.MysteryStore);
            togMystery.gameObject.SetActive(mysteryBuildingData.level.Value > 0);

            // check guild shop state.
            RefFunctionOpen guildShopRefData = RefFunctionOpen.GetRefData(49);
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= guildShopRefData.TeamLevelNeed)
            {
                GuildModel guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
                GuildBaseData guildBaseData = guildModel.GetGuildBaseData();
                togGuild.gameObject.SetActive(guildBaseData.Id > 0);
            }
            else
            {
                togGuild.gameObject.SetActive(false);
            }

            // Sets the selected toggle from biz. AddListener must run after this, or setting isOn
            // would call SwitchShopType.
            togMystery.isOn = biz.currentShopType == ShopType.MysteryShop;
            togRepution.isOn = biz.currentShopType == ShopType.ReputationShop;
            togTower.isOn = biz.currentShopType == ShopType.TowerShop;
            togDuelist.isOn = biz.currentShopType == ShopType.DuelistShop;
            togUGC.isOn = biz.currentShopType == ShopType.UGCShop;
            togGuild.isOn = biz.currentShopType == ShopType.GuildShop;

            imgMysteryRedPoint.gameObject.SetActive(biz.mysteryStoreRedpoint);
            // Added on every Init; Dispose removes it, so Init and Dispose must stay paired.
            biz.MysteryStoreRedpointEvent += OnMysteryRedPointUpdate;
        }

        public void AddListener()
        {
            this.togMystery.onValueChanged.AddListener(ToggleMyster_OnValueChange);
            this.togRepution.onValueChanged.AddListener(ToggleReputation_OnValueChange);
            this.togTower.onValueChanged.AddListener(TogTower_OnValueChange);
            this.togDuelist.onValueChanged.AddListener(TogDuelist_OnValueChange);
            this.togUGC.onValueChanged.AddListener(TogUGCShop_OnValueChange);
            this.togGuild.onValueChanged.AddListener(TogGuildShop_OnValueChange);
        }

        public void Dispose()
        {
            this.togMystery.onValueChanged.RemoveAllListeners();
            this.togRepution.onValueChanged.RemoveAllListeners();
            this.togTower.onValueChanged.RemoveAllListeners();
            this.togDuelist.onValueChanged.RemoveAllListeners();
            this.togUGC.onValueChanged.RemoveAllListeners();
            this.togGuild.onValueChanged.RemoveAllListeners();

            biz.MysteryStoreRedpointEvent -= OnMysteryRedPointUpdate;
        }

        private void ToggleMyster_OnValueChange(bool _value)
        {
            // When one toggle turns on, others may report false; ignoring false means only the
            // newly selected shop triggers a switch.
            if (_value)
            {
                biz.SwitchShopType(ShopType.MysteryShop);
            }
        }

        void ToggleReputation_OnValueChange(bool _value)
        {
            if (_value)
            {
                biz.SwitchShopType(ShopType.ReputationShop);
            }
        }

        private void TogTower_OnValueChange(bool _value)
        {
            if (_value)
            {
                biz.SwitchShopType(ShopType.TowerShop);
            }
        }

        private void TogDuelist_OnValueChange(bool _value)
        {
            if (_value)
            {
                biz.SwitchShopType(ShopType.DuelistShop);
            }
        }

        private void TogUGCShop_OnValueChange(bool _value)
        {
            if (_value)
            {
                biz.SwitchShopType(ShopType.UGCShop);
            }
        }

        private void TogGuildShop_OnValueChange(bool _value)
        {
            if (_value)
            {
                biz.SwitchShopType(ShopType.GuildShop);
            }
        }

        void OnMysteryRedPointUpdate()
        {
            imgMysteryRedPoint.gameObject.SetActive(biz.mysteryStoreRedpoint);
        }
    }

    /// <summary>
    /// 货物面板.
    /// </summary>
    public class GoodPanel
    {
        /// <summary>
        /// 商品控制器.
        /// </summary>
        GeneralShopItem[] controllerSet;

        /// <summary>
        /// 父物體
        /// </summary>
        public GameObject parent;

        GeneralShopBiz biz;

        /// <summary>
        /// Binds six item slots, Go_GeneralShopItem0 to Go_GeneralShopItem5, which caps a page at
        /// six goods.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            controllerSet = new GeneralShopItem[6];
            string str = string.Empty;
            for (int i = 0; i < controllerSet.Length; i++)
            {
                str = string.Format("Go_GeneralShopItem{0}", i);
                controllerSet[i] = parent.GetChildControl<GeneralShopItem>(str);
            }
        }

        public void Init(GeneralShopBiz _biz)
        {
            this.biz = _biz;
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// 物品绘制.
        /// </summary>
        public void DrawGood(List<Good> _good)
        {
            // Example: with 4 goods, slots 0 to 3 are shown and filled and slots 4 and 5 are
            // hidden. Goods past the sixth are not drawn.
            for (int i = 0; i < controllerSet.Length; i++)
            {
                if (i < _good.Count)
                {
                    controllerSet[i].gameObject.SetActive(true);
                    controllerSet[i].InitCtrl(_good[i], biz);
                }
                else
                {
                    controllerSet[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// ugc币相关.
    /// </summary>
    public class SpecialCurrencyPanel
    {
        /// <summary>
        /// 父物体.
        /// </summary>
        GameObject parent;

        Image imgCurrency;
        Text txtCurrency;

        IDisposable currencySubscribe;

        /// <summary>
        /// 绑定控制器.
        /// </summary>
        /// <param name="_parent"></param>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgCurrency = parent.GetChildControl<Image>("Img_Resource");
            txtCurrency = parent.GetChildControl<Text>("Txt_Num");
        }

        /// <summary>
        /// 根据商店类型刷新显示.
        /// </summary>
        public void RefreshCurrency(ShopType _shopType)
        {
            if (currencySubscribe != null)
            {
                currencySubscribe.Dispose();
            }

            switch (_shopType)
            {
                case ShopType.MysteryShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.MagicSpar.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Icon_MagicSpar");
                    break;
                case ShopType.ReputationShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Item_11");
                    break;
                case ShopType.DuelistShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.DuelistCoin.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Icon_PeakMoney");
                    break;
                case ShopType.TowerShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.TowerCoin.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Item_47");
                    break;
                case ShopType.UGCShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.CloudIron.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Icon_resource_cloudiron");
                    break;
                case ShopType.GuildShop:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.GuildMedal.Subscribe(OnCurrencyChange);
                    RefIcon.SetSprite(imgCurrency, "Item_20");
                    break;
            }
        }

        public void Dispose()
        {
            if (currencySubscribe != null)
            {
                currencySubscribe.Dispose();
            }
        }

        void OnCurrencyChange(int _count)
        {
            txtCurrency.text = _count.ToString();
        }
    }

    /// <summary>
    /// 刷新栏控制器.
    /// </summary>
    public class RefreshPanel
    {
        /// <summary>
        /// Ctrl Root.
        /// </summary>
        GameObject parent;

        /// <summary>
        /// 倒计时文本.
        /// </summary>
        Text txtCountDown;

        /// <summary>
        /// 飞廉令子物体.
        /// </summary>
        GameObject goBrand;

        /// <summary>
        /// 飞廉令数量.
        /// </summary>
        Text txtBranch;

        /// <summary>
        /// 飞廉令提示.
        /// </summary>
        GameObject goBrandTooltip;

        ImageAction imageActionBrandTooltip;

        /// <summary>
        /// 货币子物体儿.
        /// </summary>
        GameObject goCurrency;

        /// <summary>
        /// 货币图标.
        /// </summary>
        Image imgCurrency;

        /// <summary>
        /// 货币数量.
        /// </summary>
        Text txtCurrency;

        /// <summary>
        /// 刷新按钮文本.
        /// </summary>
        Text txtRefreshButtonTip;

        /// <summary>
        /// 货币提示.
        /// </summary>
        GameObject goCurrencyToolTip;

        ImageAction imageActionCurrencyTooltip;
        /// <summary>
        /// 刷新按钮.
        /// </summary>
        Button btnRefresh;

        /// <summary>
        /// 当前拥有的刷新货币数.
        /// </summary>
        int ownCurrency { get { return biz.GetOwnCurency(); } }

        /// <summary>
        /// 刷新花费的货币数.
        /// </summary>
        int currencyCost { get { return biz.GetRefreshCost(); } }

        GeneralShopBiz biz;

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;

            txtCountDown = parent.GetChildControl<Text>("Go_CountDown/Txt_CountDown");

            goBrand = parent.transform.Find("Go_CostItem").gameObject;
            txtBranch = parent.GetChildControl<Text>("Go_CostItem/Txt_Num");
            goBrandTooltip = parent.transform.Find("Go_CostItem/Go_Tooltip").gameObject;
            imageActionBrandTooltip = goBrand.GetComponent<ImageAction>();

            goCurrency = parent.transform.Find("Go_CostCurrency").gameObject;
            imgCurrency = parent.GetChildControl<Image>("Go_CostCurrency/Img_Icon");
            txtCurrency = parent.GetChildControl<Text>("Go_CostCurrency/Txt_Num");
            goCurrencyToolTip = parent.transform.Find("Go_CostCurrency/Go_Tooltip").gameObject;
            imageActionCurrencyTooltip = goCurrency.GetComponent<ImageAction>();

            btnRefresh = parent.GetChildControl<Button>("BtnRefresh");
            txtRefreshButtonTip = parent.GetChildControl<Text>("BtnRefresh/Text");
        }

        public void Init(GeneralShopBiz _biz)
        {
            this.biz = _biz;
        }

        /// <summary>
        /// Both press events use a 0 delay. Each one's pair of lambdas shows and hides its tooltip
        /// object.
        /// </summary>
        public void AddListener()
        {
            btnRefresh.onClick.AddListener(BtnRefresh_OnClick);
            imageActionBrandTooltip.SetPressEvent(0f,()=> { goBrandTooltip.SetActive(true); }, () => { goBrandTooltip.SetActive(false); });
            imageActionCurrencyTooltip.SetPressEvent(0f, () => { goCurrencyToolTip.SetActive(true); } , () => { goCurrencyToolTip.SetActive(false); });
        }

        public void RemoveListener()
        {
            btnRefresh.onClick.RemoveAllListeners();
            imageActionBrandTooltip.RemovePressEvent();
            imageActionCurrencyTooltip.RemovePressEvent();
        }

        /// <summary>
        /// 更新定时刷新倒计时.
        /// </summary>
        public void UpdateAutoRefreshCountDown(int _seconds)
        {
            txtCountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS(_seconds);
        }

        /// <summary>
        /// 刷新花费显示.
        /// </summary>
        public void RefreshCost()
        {
            // Refresh brands take priority. With at least one brand, the brand cost block is shown
            // and the currency block hidden; otherwise it is the reverse.
            bool _useRefreshBrand = biz.refreshBrandNum > 0;

            goBrand.SetActive(_useRefreshBrand);
            goCurrency.SetActive(!_useRefreshBrand);

            int leftRefreshTimes = biz.GetRefreshTimesRemain(biz.currentShopType);
            // Only the mystery shop, when paying with currency and with refreshes left, appends
            // the count. With 3 left the label reads as the base text followed by (3).
            if (biz.currentShopType == ShopType.MysteryShop && _useRefreshBrand == false && leftRefreshTimes > 0)
            {
                txtRefreshButtonTip.text = GameMessage.GetLang("$Win_GeneralShop_04") + string.Format("({0})", leftRefreshTimes);
            }
            else
            {
                txtRefreshButtonTip.text = GameMessage.GetLang("$Win_GeneralShop_04");
            }

            // The currency icon comes from the shop's RefShop currency id through RefUniformItem.
            RefShop refShop = RefShop.GetRefData((int)biz.currentShopType);
            RefUniformItem refItem = RefUniformItem.GetRefdata(refShop.currency);
            RefIcon.SetSprite(imgCurrency, refItem.Icon);
            txtCurrency.text = _useRefreshBrand ? biz.refreshBrandNum.ToString() : currencyCost.ToString();
            // Red marks a shortfall only when paying with currency: owning 40 against a cost of 50
            // gives red, and owning 50 or more gives white.
            txtCurrency.color = (_useRefreshBrand || biz.GetOwnCurency() >= currencyCost) ? Constant.CatColorWhite : Constant.CatColorRed;
        }

        #region 按钮事件

        /// <summary>
        /// 刷新按钮.
        /// </summary>
        void BtnRefresh_OnClick()
        {
            // The mystery shop has its own rules for brands and remaining refresh times. All other
            // shops only check currency.
            if (biz.currentShopType == ShopType.MysteryShop)
            {
                MysteryShopRefresh();
            }
            else
            {
                OtherShopRefresh();
            }
        }

        /// <summary>
        /// 神秘商店刷新实现.
        /// </summary>
        void MysteryShopRefresh()
        {
            // The checks run in order: a held brand wins at once, without checking remaining times
            // or currency. Then remaining times are checked, then currency. The confirm box gets
            // parallel lists of item ids and counts, and its cancel action does nothing.
            if (biz.refreshBrandNum > 0)
            {
                string strTip = GameMessage.GetLang("GeneralShopRefreshCostTip");
                GameMessage.CostConfirmCancelBox(strTip, () => { }, () =>
                {
                    // The callback ignores _ok and redraws the cost either way, so the display
                    // follows biz state after a failed refresh too.
                    biz.RefreshByRefreshBrand((bool _ok) =>
                    {
                        RefreshCost();
                    });
                }, new List<int>() { RefGeneral.GetIntValue("RefreshBrand", 44) },
                new List<int>() { 1 });
                return;
            }

            if (biz.GetRefreshTimesRemain(biz.currentShopType) <= 0)
            {
                // With no refreshes left, a tip is shown and no cost box opens.
                GameMessage.TipsMessage(GameMessage.GetLang("ShopRefreshFail"), 200F, 1F);
                return;
            }

            if (ownCurrency < currencyCost)
            {
                // A currency shortfall in the mystery shop is handled as a diamond shortage.
                Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
                return;
            }
            else
            {
                RefShop refShop = RefShop.GetRefData((int)biz.currentShopType);
                int _currencyId = refShop.currency;
                string strTip = GameMessage.GetLang("GeneralShopRefreshCostTip");
                GameMessage.CostConfirmCancelBox(strTip, () => { }, () =>
                {
                    biz.Refresh((bool _ok) =>
                    {
                        RefreshCost();
                    });
                }, new List<int>() { _currencyId }, new List<int>() { currencyCost });
            }
        }

        /// <summary>
        /// 其它商店刷新实现.
        /// </summary>
        void OtherShopRefresh()
        {
            if (ownCurrency < currencyCost)
            {
                RefShop refShop = RefShop.GetRefData((int)biz.currentShopType);
                RefUniformItem refItem = RefUniformItem.GetRefdata(refShop.currency);
                // Passes the shop's own currency id to the shortage handler.
                Singleton<ItemManager>.Instance.ProcessItemLack(refShop.currency);
                return;
            }

            RefShop refShop2 = RefShop.GetRefData((int)biz.currentShopType);
            int _currencyId = refShop2.currency;
            string strTip = GameMessage.GetLang("GeneralShopRefreshCostTip");
            GameMessage.CostConfirmCancelBox(strTip, () => { }, () =>
            {
                // As in the mystery path, the cost display is redrawn whatever _ok is.
                biz.Refresh((bool _ok) =>
                {
                    RefreshCost();
                });
            }, new List<int>() { _currencyId }, new List<int>() { currencyCost });
        }

        #endregion
    }

    /// <summary>
    /// 页面指示灯.
    /// </summary>
    private class PilotLamp
    {
        /// <summary>
        /// 父物體
        /// </summary>
        GameObject parent;

        Image image01;

        Image image02;

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            image01 = parent.GetChildControl<Image>("Img_Bg");
            image02 = parent.GetChildControl<Image>("Img_Selected");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// 亮灯.
        /// </summary>
        public void Lighten(bool _light)
        {
            image01.gameObject.SetActive(!_light);
            image02.gameObject.SetActive(_light);
        }
    }
}
