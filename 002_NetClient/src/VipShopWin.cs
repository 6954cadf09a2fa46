/*
 * Runs a shop window with two modes. In the goods shop, groups of goods are drawn into two
 * alternating pages that slide on a swipe. In exchange mode, item ids are paged through a second
 * pair of sliding pages, or a lucky-draw panel is shown instead. Tab clicks call into the
 * VipShopBiz held in biz, which keeps the shop or exchange type, group indices and counts, and
 * refresh data; the window reads these back to draw pages, page dots, tab masks and currency.
 * Components are found in OnInitGUI, biz is taken in AddSubscribe before InitWindowInfo runs, and
 * handlers are added in OnAfterOpen and removed in OnPreClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class VipShopWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Wraps one tab: its Button, a "Checkmark" image used as the selected mask, and an
    /// "Img_Notice" image used as a red point. BindController must run before any other method,
    /// since each of them uses the components it looks up.
    /// </summary>
    private class ShopButton
    {
        private GameObject parent;
        private Button button;
        private Image mask;
        private Image redpoint;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            button = parent.GetComponent<Button>();
            mask = parent.GetChildControl<Image>("Checkmark");
            redpoint = parent.GetChildControl<Image>("Img_Notice");
        }

        public void AddListener(UnityEngine.Events.UnityAction _action)
        {
            button.onClick.AddListener(_action);
        }

        public void Dispose()
        {
            // Removes every listener on the button, not only those added through AddListener, so
            // OnPreClose can clear the tabs before the next open adds them again in OnAfterOpen.
            button.onClick.RemoveAllListeners();
        }

        public void SetSelected(bool _selected)
        {
            mask.gameObject.SetActive(_selected);
        }

        public void SetRedpoint(bool _active)
        {
            redpoint.gameObject.SetActive(_active);
        }
    }

    /// <summary>
    /// One of two goods pages, holding six VipShopItem slots named Go_Good0 to Go_Good5 under its
    /// root. The window swaps two instances between the current and standby roles, so one page can
    /// slide in while the other slides out.
    /// </summary>
    private class GoodPanel
    {
        private VipShopItem[] controllerSet;
        public GameObject parent;

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            controllerSet = new VipShopItem[6];
            string name = string.Empty;
            for (int i=0;i<controllerSet.Length;++i)
            {
                name = string.Format("Go_Good{0}", i);
                controllerSet[i] = parent.GetChildControl<VipShopItem>(name);
            }
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Shows the root, fills slots in list order and hides the unused ones. With 4 goods, slots
        /// 0 to 3 are drawn and slots 4 and 5 are hidden. Goods past the sixth are not drawn.
        /// </summary>
        public void DrawGood(List<Good> _good)
        {
            parent.SetActive(true);

            for (int i=0;i<controllerSet.Length;++i)
            {
                if (i < _good.Count)
                {
                    controllerSet[i].gameObject.SetActive(true);
                    controllerSet[i].DrawGood(_good[i]);
                }
                else
                {
                    controllerSet[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Same six-slot layout as GoodPanel, but its GoodExchangeItem slots are drawn from item ids.
    /// DrawItem does not activate the root; the slide coroutine or ShowExchangePanel does that.
    /// </summary>
    private class ExchangePanel
    {
        private GoodExchangeItem[] controllerSet;
        public GameObject parent;

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            controllerSet = new GoodExchangeItem[6];
            string name = string.Empty;
            for (int i = 0; i < controllerSet.Length; ++i)
            {
                name = string.Format("Go_Good{0}", i);
                controllerSet[i] = parent.GetChildControl<GoodExchangeItem>(name);
            }
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DrawItem(List<int> _itemIdSet)
        {
            for (int i = 0; i < controllerSet.Length; ++i)
            {
                if (i < _itemIdSet.Count)
                {
                    controllerSet[i].gameObject.SetActive(true);
                    controllerSet[i].DrawItem(_itemIdSet[i]);
                }
                else
                {
                    controllerSet[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// One page dot with a background image and a selected image; Lighten shows exactly one of the
    /// two.
    /// </summary>
    private class PilotLamp
    {
        private GameObject parent;
        private Image image01;
        private Image image02;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            image01 = parent.GetChildControl<Image>("Img_Bg");
            image02 = parent.GetChildControl<Image>("Img_Selected");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void Lighten(bool _light)
        {
            image01.gameObject.SetActive(!_light);
            image02.gameObject.SetActive(_light);
        }
    }

    /// <summary>
    /// The exchange currency bar: icon and count of the currency item, an acquiring-way trigger
    /// tied to the same item id, and a lucky-draw button.
    /// </summary>
    private class CurrencyPanel
    {
        private GameObject parent;

        private Image imgIcon;
        private Text txtCount;
        private Button btnLuckdraw;
        private ItemAcquiringWayTrigger trigger;

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            imgIcon = parent.GetChildControl<Image>("OrangeEquipResource/Img_Resource");
            txtCount = parent.GetChildControl<Text>("OrangeEquipResource/Txt_Num");
            btnLuckdraw = parent.GetChildControl<Button>("Btn_Luckdraw");
            trigger = parent.GetChildControl<ItemAcquiringWayTrigger>("OrangeEquipResource/Img_Bg");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DisplayCurrency(int _itemId, int _count)
        {
            // The trigger gets the same id as the icon and count, so tapping the bar refers to the
            // currency shown; the icon comes from the item's reference data.
            trigger.itemId = _itemId;

            RefUniformItem data = RefUniformItem.GetRefdata(_itemId);
            RefIcon.SetSprite(imgIcon, data.Icon);
            txtCount.text = _count.ToString();
        }

        public void RegLuckdrawEvent(UnityEngine.Events.UnityAction _action)
        {
            // Clearing first keeps a single handler, because RefreshExchangeShop registers this
            // handler again on every exchange tab click and on window init.
            btnLuckdraw.onClick.RemoveAllListeners();
            btnLuckdraw.onClick.AddListener(_action);
        }

        public void SetButtonActive(bool _active)
        {
            btnLuckdraw.gameObject.SetActive(_active);
        }
    }

    /// <summary>
    /// The nine tab buttons. Hot, hero, equip, gift and UGC map to a ShopType; orange equip, weapon
    /// material, UGC fragment and hero shard map to an ExchangeType, both in RefreshButtonMask and
    /// in the click handlers.
    /// </summary>
    private ShopButton btnHotShop = new ShopButton();
    private ShopButton btnHeroShop = new ShopButton();
    private ShopButton btnEquipShop = new ShopButton();
    private ShopButton btnGiftShop = new ShopButton();
    private ShopButton btnOrangeEquipShop = new ShopButton();
    private ShopButton btnUGCShop = new ShopButton();
    private ShopButton btnWeaponMaterial = new ShopButton();
    private ShopButton btnUGCFragment = new ShopButton();
    private ShopButton btnHeroShard = new ShopButton();

    private Button btnClose;
    //ToogleScrollRect
    private ScrollRect toggleScrollRect;

    //CurrentCurrency
    private GameObject goVipShop;
    private GameObject goExchange;
    private GameObject goCountDown;
    private Text txtCountDown;
    private GameObject goCharge;
    private Button btnCharge;
    private Text txtDiamond;
    private Image imgSpecialCurrency;
    private Text txtSpecialCurrency;
    private CurrencyPanel orangeCurrencyPanel;

    //PilotLamp
    private PilotLamp[] pilotLampSet;
    private Image imgLeftArrow;
    private Image imgRightArrow;

    //GoodPanel
    private Transform goodCenter;
    private Transform goodLeft;
    private Transform goodRight;
    /// <summary>
    /// currentPanel is the page that ends up on screen after a swipe, and standbyPanel is the one
    /// that leaves. Each points at goodPanel1 or goodPanel2, and ShowNextGroup and ShowLastGroup
    /// swap them.
    /// </summary>
    private GoodPanel currentPanel;
    private GoodPanel standbyPanel;
    private GoodPanel goodPanel1;
    private GoodPanel goodPanel2;
    /// <summary>
    /// Swipe sources for the goods area and the exchange area. SwitchPanel enables only the one for
    /// the visible mode, and each one's allow flag is cleared while its slide runs.
    /// </summary>
    private GestureProcessor vipShopGestureProcessor;
    private GestureProcessor exchangeGestureProcessor;

    //OrangeEquip
    private GameObject goExchangeBg;
    private Transform exchangeCenter;
    private Transform exchangeLeft;
    private Transform exchangeRight;
    /// <summary>
    /// Exchange counterparts of currentPanel and standbyPanel, each pointing at exchangePanel1 or
    /// exchangePanel2.
    /// </summary>
    private ExchangePanel currentExchangePanel;
    private ExchangePanel standbyExchangePanel;
    private ExchangePanel exchangePanel1;
    private ExchangePanel exchangePanel2;

    //ItemSuppliesLuckDraw
    private ItemSuppliesLuckDrawPanel fragmentPurchasePanel;

    //Biz
    private VipShopBiz biz;

    //Refresh时间计时
    private float timer;

    /// <summary>
    /// Finds every child by its hierarchy path, once. transform.Find returns null for a path that
    /// does not exist, and the .gameObject that follows would then throw, so a renamed prefab child
    /// must also be renamed here.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnClose = GetChildControl<Button>("Go_Close/Btn_Close");
        toggleScrollRect = GetChildControl<ScrollRect>("Go_ToggleList");

        btnHotShop.BindController(transform.Find("Go_ToggleList/Go_Layout/Btn_HotShop").gameObject);
        btnHeroShop.BindController(transform.Find("Go_ToggleList/Go_Layout/Btn_Hero").gameObject);
        btnEquipShop.BindController(transform.Find("Go_ToggleList/Go_Layout/Btn_Equip").gameObject);
        btnGiftShop.BindController(transform.Find("Go_ToggleList/Go_Layout/Btn_Gift").gameObject);
        btnOrangeEquipShop.BindController(transform.Find("Go_ToggleList/Go_Layout/Btn_Orange").gameObject);
        btnUGCShop.BindController(transform.Find("Go_ToggleList/Go_Layout/Btn_Ugc").gameObject);
        btnWeaponMaterial.BindController(transform.Find("Go_ToggleList/Go_Layout/Btn_WeaponMaterial").gameObject);
        btnUGCFragment.BindController(transform.Find("Go_ToggleList/Go_Layout/Btn_UGCFragment").gameObject);
        btnHeroShard.BindController(transform.Find("Go_ToggleList/Go_Layout/Btn_Shard").gameObject);

        goVipShop = transform.Find("Go_VipShop").gameObject;
        goExchange = transform.Find("Go_OrangeEquipPanel").gameObject;
        goCountDown = transform.Find("Go_VipShop/Go_Refresh").gameObject;
        txtCountDown = gameObject.GetChildControl<Text>("Go_VipShop/Go_Refresh/Go_CountDown/Txt_CountDown");
        goCharge = transform.Find("Go_VipShop/Go_ResourceBar").gameObject;
        btnCharge = gameObject.GetChildControl<Button>("Go_VipShop/Go_ResourceBar/Btn_Recharge");
        txtDiamond = gameObject.GetChildControl<Text>("Go_VipShop/Go_ResourceBar/Diamond/Txt_Num");

        vipShopGestureProcessor = GetChildControl<GestureProcessor>("Go_VipShop/Go_GoodPanel");
        exchangeGestureProcessor = GetChildControl<GestureProcessor>("Go_OrangeEquipPanel");

        orangeCurrencyPanel = new CurrencyPanel();
        orangeCurrencyPanel.BindController(transform.Find("Go_OrangeEquipPanel/Go_OrangeEquipResourceBar").gameObject);

        goodCenter = transform.Find("Go_VipShop/Go_GoodPanel/Go_PositionCenter");
        goodLeft = transform.Find("Go_VipShop/Go_GoodPanel/Go_PositionLeft");
        goodRight = transform.Find("Go_VipShop/Go_GoodPanel/Go_PositionRight");
        goodPanel1 = new GoodPanel();
        goodPanel1.BindController(transform.Find("Go_VipShop/Go_GoodPanel/Go_GoodPanel1").gameObject);
        goodPanel2 = new GoodPanel();
        goodPanel2.BindController(transform.Find("Go_VipShop/Go_GoodPanel/Go_GoodPanel2").gameObject);

        goExchangeBg = transform.Find("Go_OrangeEquipPanel/Go_BackGround").gameObject;
        exchangeCenter = transform.Find("Go_OrangeEquipPanel/Go_PositionCenter");
        exchangeLeft = transform.Find("Go_OrangeEquipPanel/Go_PositionLeft");
        exchangeRight = transform.Find("Go_OrangeEquipPanel/Go_PositionRight");
        exchangePanel1 = new ExchangePanel();
        exchangePanel1.BindController(transform.Find("Go_OrangeEquipPanel/Go_OrangeEquipPanel1").gameObject);
        exchangePanel2 = new ExchangePanel();
        exchangePanel2.BindController(transform.Find("Go_OrangeEquipPanel/Go_OrangeEquipPanel2").gameObject);

        fragmentPurchasePanel = gameObject.GetChildControl<ItemSuppliesLuckDrawPanel>("Go_OrangeEquipPanel/Go_ItemSupplies");
        // BindController runs once here; setup for a particular exchange type happens later,
        // through Init in RefreshExchangeShop.
        fragmentPurchasePanel.BindController();

        //Page
        pilotLampSet = new PilotLamp[6];
        // Six page dots named Go_Page_0 to Go_Page_5, so RefreshPilotLamp can show dots for at
        // most six groups.
        for (int i = 0; i < pilotLampSet.Length; i++)
        {
            pilotLampSet[i] = new PilotLamp();
            pilotLampSet[i].BindController(transform.Find(StringUtil.StringBuild("Go_Page/Go_Page_", i)).gameObject);
        }
        imgLeftArrow = GetChildControl<Image>("Go_Page/Img_LeftArrow");
        imgRightArrow = GetChildControl<Image>("Go_Page/Img_RightArrow");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz must be set here, before InitWindowInfo, because InitWindowInfo and every later
        // handler read it. The as cast leaves biz null if windowBiz is not a VipShopBiz.
        biz = windowBiz as VipShopBiz;

        // The diamond subscription goes into the base window's subscribe collection and writes
        // each new count into the resource bar.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondChange(x)));
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Handlers are added on every open and cleared in OnPreClose through RemoveAllListeners,
        // so this pairing is what keeps them from stacking up across opens.
        btnHotShop.AddListener(BtnHotShop_OnClick);
        btnHeroShop.AddListener(BtnHeroShop_OnClick);
        btnEquipShop.AddListener(BtnEquipShop_OnClick);
        btnGiftShop.AddListener(BtnGiftShop_OnClick);
        btnOrangeEquipShop.AddListener(BtnOrangeEquip_OnClick);
        btnWeaponMaterial.AddListener(BtnWeaponMaterial_OnClick);
        btnUGCFragment.AddListener(BtnUGCFragment_OnClick);
        btnHeroShard.AddListener(BtnHeroShard_OnClick);
        btnUGCShop.AddListener(BtnUGCShop_OnClick);

        btnCharge.onClick.AddListener(BtnCharge_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);

        vipShopGestureProcessor.SlideLeftEvent += ShowNextGroup;
        vipShopGestureProcessor.SlideRightEvent += ShowLastGroup;
        exchangeGestureProcessor.SlideLeftEvent += ShowNextOrangeEquip;
        exchangeGestureProcessor.SlideRightEvent += ShowLastOrangeEquip;

        // ShopRefreshEvent rebuilds the whole window through InitWindowInfo.
        // luckdrawOnceAccTimesChangeEvent passes the exchange type whose free-draw red point needs
        // updating.
        biz.ShopRefreshEvent += OnShopRefresh;
        biz.luckdrawOnceAccTimesChangeEvent += RefreshLuckdrawOnceTimesRedpoint;

        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnOrangeCurrencyChange;
    }

    protected override void OnPreClose()
    {
        btnHotShop.Dispose();
        btnHeroShop.Dispose();
        btnEquipShop.Dispose();
        btnGiftShop.Dispose();
        btnUGCShop.Dispose();
        btnOrangeEquipShop.Dispose();
        btnWeaponMaterial.Dispose();
        btnHeroShard.Dispose();
        btnUGCFragment.Dispose();

        btnCharge.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();

        vipShopGestureProcessor.SlideLeftEvent -= ShowNextGroup;
        vipShopGestureProcessor.SlideRightEvent -= ShowLastGroup;
        exchangeGestureProcessor.SlideLeftEvent -= ShowNextOrangeEquip;
        exchangeGestureProcessor.SlideRightEvent -= ShowLastOrangeEquip;

        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnOrangeCurrencyChange;
        biz.ShopRefreshEvent -= OnShopRefresh;
        biz.luckdrawOnceAccTimesChangeEvent -= RefreshLuckdrawOnceTimesRedpoint;

        fragmentPurchasePanel.Dispose();

        // Stopping the slide coroutines by name skips their own restore of the allow flags, so the
        // flags are reset here. Otherwise a slide cut off mid-way would leave swipes blocked on
        // the next open.
        StopCoroutine("Co_GoodPanelMove");
        StopCoroutine("Co_OrangeGoodPanelMove");
        vipShopGestureProcessor.allow = true;
        exchangeGestureProcessor.allow = true;

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Counts timer down by frame time. When it drops below zero, it resets to one second and
    /// redraws the refresh countdown for biz.currentShopType. Nothing is drawn in exchange mode,
    /// when there is no refresh data, or when no seconds are left. Example: leftSecond 200000 is
    /// above 86400, so the MonthCardTime message gets 200000 / 86400 = 2; leftSecond 3700 is shown
    /// as hours, minutes and seconds.
    /// </summary>
    private void LateUpdate()
    {
        if (biz.isExchange) return;

        timer -= Time.deltaTime;
        if (timer < 0)
        {
            timer = 1.0f;

            ShopRefreshData data = biz.GetRefreshData(biz.currentShopType);
            if (data != null)
            {
                if (data.leftSecond > 0)
                {
                    if (data.leftSecond > 86400f)
                    {
                        txtCountDown.text = GameMessage.GetLang("MonthCardTime", (int)data.leftSecond / 86400);
                    }
                    else
                    {
                        txtCountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)data.leftSecond);
                    }
                }
            }
        }
    }

    //Window Handler

    private void BtnHotShop_OnClick()
    {
        // Goods tabs only make the request; the window is redrawn in RequestShopDataCallBack when
        // biz reports the result.
        biz.RequestShopInfo(ShopType.HotShop, RequestShopDataCallBack);
    }
    private void BtnHeroShop_OnClick()
    {
        biz.RequestShopInfo(ShopType.VipHeroShop, RequestShopDataCallBack);
    }
    private void BtnEquipShop_OnClick()
    {
        biz.RequestShopInfo(ShopType.VipEquipShop, RequestShopDataCallBack);
    }
    private void BtnGiftShop_OnClick()
    {
        biz.RequestShopInfo(ShopType.VipGiftShop, RequestShopDataCallBack);
    }
    private void BtnOrangeEquip_OnClick()
    {
        // Exchange tabs redraw straight after the request call, using biz.exchangeType and
        // biz.isExchange as they stand once RequestExchangeInfo returns.
        biz.RequestExchangeInfo(ExchangeType.OrangeEquip);
        RefreshExchangeShop();
    }
    private void BtnWeaponMaterial_OnClick()
    {
        biz.RequestExchangeInfo(ExchangeType.WeaponMaterial);
        RefreshExchangeShop();
    }
    private void BtnUGCFragment_OnClick()
    {
        biz.RequestExchangeInfo(ExchangeType.UGCFragment);
        RefreshExchangeShop();
    }
    private void BtnHeroShard_OnClick()
    {
        biz.RequestExchangeInfo(ExchangeType.HeroShard);
        RefreshExchangeShop();
    }
    private void BtnUGCShop_OnClick()
    {
        biz.RequestShopInfo(ShopType.VipUGCShop, RequestShopDataCallBack);
    }

    private void BtnCharge_OnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }
    /// <summary>
    /// Closes this window by its class name, then reopens ResourceWin and MainWin unless the main
    /// city is viewing the hero hall. The stage is used as a MainStage, so this handler expects to
    /// run while the main stage is current.
    /// </summary>
    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);

        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (stage.MainCityPresent.viewingBuildingType != BuildingType.HeroHall)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        }
    }

    /// <summary>
    /// On success: timer is set to zero so the next LateUpdate redraws the countdown at once; the
    /// goods view is shown; goodPanel1 is put at the center and goodPanel2 at the right; and group
    /// 0 is drawn. The tab masks and dots are refreshed only if group 0 exists. On failure nothing
    /// on screen changes.
    /// </summary>
    private void RequestShopDataCallBack(bool _ok)
    {
        if (_ok)
        {
            timer = 0.0f;

            SwitchPanel(biz.isExchange);

            currentPanel = goodPanel1;
            standbyPanel = goodPanel2;

            currentPanel.parent.transform.localPosition = goodCenter.localPosition;
            standbyPanel.parent.transform.localPosition = goodRight.localPosition;

            List<Good> dataSet = new List<Good>();
            if (biz.TryGetGoodGroup(0, out dataSet))
            {
                currentPanel.DrawGood(dataSet);
                RefreshPilotLamp(biz.groupIndex, biz.groupCount);
                RefreshButtonMask();
            }
        }
    }

    /// <summary>
    /// Called on every exchange tab click and from InitWindowInfo. It calls Dispose on the
    /// lucky-draw panel, then Init, AddListener and RegExchangeEvent in that order for the current
    /// exchange type. OrangeEquip and HeroShard then show the paged exchange view; WeaponMaterial
    /// and UGCFragment show the lucky-draw panel.
    /// </summary>
    private void RefreshExchangeShop()
    {
        fragmentPurchasePanel.Dispose();
        fragmentPurchasePanel.Init(biz.exchangeType, biz);
        fragmentPurchasePanel.AddListener();
        fragmentPurchasePanel.RegExchangeEvent(ShowExchangePanel);

        orangeCurrencyPanel.RegLuckdrawEvent(ShowLuckDrawPanel);

        SwitchPanel(biz.isExchange);
        RefreshButtonMask();

        // Exchange types not listed here fall through, and this switch shows neither view for
        // them.
        switch (biz.exchangeType)
        {
            case ExchangeType.OrangeEquip:
            case ExchangeType.HeroShard:
                ShowExchangePanel();
                break;
            case ExchangeType.WeaponMaterial:
            case ExchangeType.UGCFragment:
                ShowLuckDrawPanel();
                break;
        }
    }

    //Window Method
    private void InitWindowInfo()
    {
        // Resets the window to the state biz holds. The countdown redraw waits one second, and the
        // tab list scrolls to its bottom (normalized 0). Both page pairs go back to panel1 as
        // current and panel2 as standby, with the standby pages hidden. The content for the active
        // mode is then drawn at biz's current group index. Runs on open from AddSubscribe and
        // again on each ShopRefreshEvent.
        timer = 1.0f;
        toggleScrollRect.verticalNormalizedPosition = 0.0f;
        RefreshButtonMask();

        currentExchangePanel = exchangePanel1;
        standbyExchangePanel = exchangePanel2;
        currentExchangePanel.parent.transform.localPosition = goodCenter.localPosition;
        standbyExchangePanel.parent.transform.localPosition = goodRight.localPosition;

        currentPanel = goodPanel1;
        standbyPanel = goodPanel2;
        currentPanel.parent.transform.localPosition = goodCenter.localPosition;
        standbyPanel.parent.transform.localPosition = goodRight.localPosition;
        standbyExchangePanel.parent.SetActive(false);
        standbyPanel.parent.SetActive(false);

        SwitchPanel(biz.isExchange);

        if (biz.isExchange)
        {
            RefreshExchangeShop();
        }
        else
        {
            List<Good> dataSet = new List<Good>();
            if (biz.TryGetGoodGroup(biz.groupIndex, out dataSet))
            {
                currentPanel.DrawGood(dataSet);
                RefreshPilotLamp(biz.groupIndex, biz.groupCount);
            }
        }

        // All red points are cleared first, then only the two lucky-draw tabs get theirs back from
        // biz's free-draw flags.
        btnHotShop.SetRedpoint(false);
        btnHeroShop.SetRedpoint(false);
        btnEquipShop.SetRedpoint(false);
        btnGiftShop.SetRedpoint(false);
        btnOrangeEquipShop.SetRedpoint(false);
        btnUGCShop.SetRedpoint(false);
        btnWeaponMaterial.SetRedpoint(false);
        btnUGCFragment.SetRedpoint(false);
        btnHeroShard.SetRedpoint(false);

        RefreshLuckdrawOnceTimesRedpoint(ExchangeType.UGCFragment);
        RefreshLuckdrawOnceTimesRedpoint(ExchangeType.WeaponMaterial);
    }

    private void RefreshButtonMask()
    {
        // Each tab is checked on its own against biz.currentShopType or biz.exchangeType, so which
        // masks show depends only on those two values.
        btnHotShop.SetSelected(biz.currentShopType == ShopType.HotShop);
        btnHeroShop.SetSelected(biz.currentShopType == ShopType.VipHeroShop);
        btnEquipShop.SetSelected(biz.currentShopType == ShopType.VipEquipShop);
        btnGiftShop.SetSelected(biz.currentShopType == ShopType.VipGiftShop);
        btnUGCShop.SetSelected(biz.currentShopType == ShopType.VipUGCShop);

        btnOrangeEquipShop.SetSelected(biz.exchangeType == ExchangeType.OrangeEquip);
        btnWeaponMaterial.SetSelected(biz.exchangeType == ExchangeType.WeaponMaterial);
        btnUGCFragment.SetSelected(biz.exchangeType == ExchangeType.UGCFragment);
        btnHeroShard.SetSelected(biz.exchangeType == ExchangeType.HeroShard);
    }

    /// <summary>
    /// Shows one dot per group, up to six, and lights the dot at _index; with one group or none,
    /// every dot is hidden. An arrow shows when there is a group before or after. Example: index 2
    /// of 4 shows dots 0 to 3 with dot 2 lit, plus both arrows. (0, 0) hides both arrows, since 0
    /// &gt; 0 and 0 &lt; -1 are both false.
    /// </summary>
    private void RefreshPilotLamp(int _index, int _totalCount)
    {
        if (_totalCount <= 1)
        {
            for (int i=0;i<pilotLampSet.Length;++i)
            {
                pilotLampSet[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < pilotLampSet.Length; ++i)
            {
                if (i < _totalCount)
                {
                    pilotLampSet[i].SetActive(true);
                    pilotLampSet[i].Lighten(i == _index);
                }
                else
                {
                    pilotLampSet[i].SetActive(false);
                }
            }
        }

        imgLeftArrow.gameObject.SetActive(_index > 0);
        imgRightArrow.gameObject.SetActive(_index < (_totalCount - 1));
    }

    private void OnDiamondChange(int _count)
    {
        txtDiamond.text = _count.ToString();
    }

    /// <summary>
    /// Handles a left swipe. If biz returns a group at groupIndex + 1, the pages swap roles, the
    /// incoming page is drawn and slid in from the right, and the dots use biz.groupIndex as it
    /// stands after the TryGetGoodGroup call. With no next group, nothing moves.
    /// </summary>
    private void ShowNextGroup()
    {
        List<Good> dataSet = new List<Good>();
        if (biz.TryGetGoodGroup(biz.groupIndex + 1, out dataSet))
        {
            GoodPanel tempPanel = currentPanel;
            currentPanel = standbyPanel;
            standbyPanel = tempPanel;

            currentPanel.DrawGood(dataSet);
            StartCoroutine("Co_GoodPanelMove", true);
            RefreshPilotLamp(biz.groupIndex, biz.groupCount);
        }
    }

    /// <summary>
    /// Mirror of ShowNextGroup for a right swipe: it asks for groupIndex - 1 and slides the new
    /// page in from the left.
    /// </summary>
    private void ShowLastGroup()
    {
        List<Good> dataSet = new List<Good>();
        if (biz.TryGetGoodGroup(biz.groupIndex - 1, out dataSet))
        {
            GoodPanel tempPanel = currentPanel;
            currentPanel = standbyPanel;
            standbyPanel = tempPanel;

            currentPanel.DrawGood(dataSet);
            StartCoroutine("Co_GoodPanelMove", false);
            RefreshPilotLamp(biz.groupIndex, biz.groupCount);
        }
    }


    /// <summary>
    /// Exchange counterpart of ShowNextGroup, using TryGetOrangeEquip and exchangeGroupIndex. The
    /// slide is started before DrawItem, but StartCoroutine runs the coroutine up to its first
    /// yield at once, so the incoming page is already active when its slots are drawn.
    /// </summary>
    private void ShowNextOrangeEquip()
    {
        List<int> dataSet = new List<int>();

        if(biz.TryGetOrangeEquip(biz.exchangeGroupIndex+1, out dataSet))
        {
            ExchangePanel tempPanel = currentExchangePanel;
            currentExchangePanel = standbyExchangePanel;
            standbyExchangePanel = tempPanel;

            StartCoroutine("Co_OrangeGoodPanelMove", true);

            currentExchangePanel.DrawItem(dataSet);
            RefreshPilotLamp(biz.exchangeGroupIndex, biz.exchangeGroupCount);
        }
    }

    /// <summary>
    /// Right-swipe mirror of ShowNextOrangeEquip, with the same order: start the slide, then draw.
    /// </summary>
    private void ShowLastOrangeEquip()
    {
        List<int> dataSet = new List<int>();

        if (biz.TryGetOrangeEquip(biz.exchangeGroupIndex - 1, out dataSet))
        {
            ExchangePanel tempPanel = currentExchangePanel;
            currentExchangePanel = standbyExchangePanel;
            standbyExchangePanel = tempPanel;

            StartCoroutine("Co_OrangeGoodPanelMove", false);

            currentExchangePanel.DrawItem(dataSet);
            RefreshPilotLamp(biz.exchangeGroupIndex, biz.exchangeGroupCount);
        }
    }

    //UI
    private void SwitchPanel(bool _isExchange)
    {
        // Shows either the goods area, with its diamond bar and countdown, or the exchange area,
        // with its currency bar, and enables only the matching gesture processor. In exchange mode
        // it also reads the player's current count of biz.exchangeCurrencyId for the bar.
        goVipShop.SetActive(!_isExchange);
        goExchange.SetActive(_isExchange);
        vipShopGestureProcessor.enabled = !_isExchange;
        exchangeGestureProcessor.enabled = _isExchange;
        goCharge.SetActive(!_isExchange);
        goCountDown.SetActive(!_isExchange);
        orangeCurrencyPanel.SetActive(_isExchange);

        if(_isExchange)
        {
            int currencyId = biz.exchangeCurrencyId;
            int itemNum = Singleton<ItemManager>.Instance.GetItemNum(currencyId);

            orangeCurrencyPanel.DisplayCurrency(currencyId, itemNum);
        }
    }

    //UIEvent
    private void OnOrangeCurrencyChange(ItemStack _stack)
    {
        // Only stack changes for the current exchange currency redraw the bar. The count is read
        // again from ItemManager rather than taken from the changed stack.
        if (_stack.Item.UniformRefdata.ItemID == biz.exchangeCurrencyId)
        {
            int itemNum = Singleton<ItemManager>.Instance.GetItemNum(biz.exchangeCurrencyId);
            orangeCurrencyPanel.DisplayCurrency(biz.exchangeCurrencyId, itemNum);
        }
    }

    private void RefreshLuckdrawOnceTimesRedpoint(ExchangeType _type)
    {
        // Only UGCFragment and WeaponMaterial have a free-draw red point; other types are ignored.
        switch(_type)
        {
            case ExchangeType.UGCFragment:
                btnUGCFragment.SetRedpoint(biz.ugcFragmentFree);
                break;
            case ExchangeType.WeaponMaterial:
                btnWeaponMaterial.SetRedpoint(biz.weaponMaterialFree);
                break;
        }
    }
    private void OnShopRefresh()
    {
        InitWindowInfo();
    }

    //OrangeExchange
    private void ShowExchangePanel()
    {
        // Turns on the background, exchange gestures, currency bar and exchangePanel1, and turns
        // off exchangePanel2 and the lucky-draw panel. It also closes any open
        // ItemSuppliesPreviewWin. RefreshExchangeShop registers this method through
        // RegExchangeEvent, so the lucky-draw panel can switch back to this view.
        goExchangeBg.SetActive(true);
        exchangeGestureProcessor.enabled = true;
        orangeCurrencyPanel.SetActive(true);
        exchangePanel1.SetActive(true);
        exchangePanel2.SetActive(false);
        fragmentPurchasePanel.SetActive(false);
        Singleton<UIWindowController>.Instance.CloseWindow("ItemSuppliesPreviewWin",true);

        List<int> dataSet = new List<int>();
        currentExchangePanel = exchangePanel1;
        standbyExchangePanel = exchangePanel2;
        currentExchangePanel.parent.transform.localPosition = goodCenter.localPosition;
        standbyExchangePanel.parent.transform.localPosition = goodRight.localPosition;

        // The currency bar's lucky-draw button is shown only for the two types that have a
        // lucky-draw view.
        bool needShowLuckdrawEvent = false;
        switch (biz.exchangeType)
        {
            case ExchangeType.OrangeEquip:
            case ExchangeType.HeroShard:
                needShowLuckdrawEvent = false;
                break;
            case ExchangeType.WeaponMaterial:
            case ExchangeType.UGCFragment:
                needShowLuckdrawEvent = true;
                break;
            default:
                needShowLuckdrawEvent = false;
                break;
        }

        orangeCurrencyPanel.SetButtonActive(needShowLuckdrawEvent);

        // The exchange pages resume at biz.exchangeGroupIndex rather than at the first group.
        if(biz.TryGetOrangeEquip(biz.exchangeGroupIndex, out dataSet))
        {
            currentExchangePanel.DrawItem(dataSet);
            RefreshPilotLamp(biz.exchangeGroupIndex, biz.exchangeGroupCount);
        }
    }

    private void ShowLuckDrawPanel()
    {
        // Does nothing for OrangeEquip and HeroShard, which have no lucky-draw view. The guard
        // matters because the currency bar button is registered with this handler for every
        // exchange type.
        if (biz.exchangeType == ExchangeType.OrangeEquip || biz.exchangeType == ExchangeType.HeroShard) return;

        goExchangeBg.SetActive(false);
        // Any running slide is stopped and both allow flags are restored, as in OnPreClose,
        // because a stopped coroutine never reaches its own restore.
        StopCoroutine("Co_OrangeGoodPanelMove");
        exchangeGestureProcessor.allow = true;
        exchangeGestureProcessor.enabled = false;
        StopCoroutine("Co_GoodPanelMove");
        vipShopGestureProcessor.allow = true;
        vipShopGestureProcessor.enabled = false;
        orangeCurrencyPanel.SetActive(false);
        exchangePanel1.SetActive(false);
        exchangePanel2.SetActive(false);
        fragmentPurchasePanel.SetActive(true);
        fragmentPurchasePanel.SetChest(biz.exchangeType);

        // A count of zero makes RefreshPilotLamp hide every dot and both arrows.
        RefreshPilotLamp(0, 0);
    }

    /// <summary>
    /// Slides the incoming currentPanel from the right (next) or the left (previous) to the center,
    /// while standbyPanel moves from the center out the opposite side. Both use SmoothDamp with a
    /// smooth time of 0.1 seconds and their own velocity. When the loop ends, both pages are
    /// snapped to their targets and the outgoing page is hidden.
    /// </summary>
    private IEnumerator Co_GoodPanelMove(bool _next)
    {
        // Swipes are blocked for the whole slide. A second swipe would swap currentPanel and
        // standbyPanel while both are still moving. The allow flag is restored at the end of the
        // loop, or wherever the slide is stopped early.
        vipShopGestureProcessor.allow = false;
        currentPanel.parent.SetActive(true);
        standbyPanel.parent.SetActive(true);
        Vector3 currentNeedMovePos = goodCenter.localPosition;
        Vector3 standbyNeedMovePos = _next ? goodLeft.localPosition : goodRight.localPosition;
        currentPanel.parent.transform.localPosition = _next ? goodRight.localPosition : goodLeft.localPosition;

        Vector3 velocity = Vector3.zero;
        Vector3 velocity2 = Vector3.zero;
        // Only the incoming page's distance ends the loop. The outgoing page uses the same smooth
        // time over the same distance, so it is close to its target by then and the snap below
        // finishes it.
        while (Vector3.Distance(currentPanel.parent.transform.localPosition, currentNeedMovePos) > 1.0f)
        {
            currentPanel.parent.transform.localPosition = Vector3.SmoothDamp(currentPanel.parent.transform.localPosition, currentNeedMovePos, ref velocity, 0.1f);
            standbyPanel.parent.transform.localPosition = Vector3.SmoothDamp(standbyPanel.parent.transform.localPosition, standbyNeedMovePos, ref velocity2, 0.1f);
            yield return null;
        }
        currentPanel.parent.transform.localPosition = currentNeedMovePos;
        standbyPanel.parent.transform.localPosition = standbyNeedMovePos;
        currentPanel.parent.SetActive(true);
        standbyPanel.parent.SetActive(false);

        vipShopGestureProcessor.allow = true;
    }

    /// <summary>
    /// Same slide for the exchange pages, using exchangeCenter, exchangeLeft and exchangeRight and
    /// locking exchangeGestureProcessor.allow for its duration.
    /// </summary>
    private IEnumerator Co_OrangeGoodPanelMove(bool _next)
    {
        exchangeGestureProcessor.allow = false;
        currentExchangePanel.parent.SetActive(true);
        standbyExchangePanel.parent.SetActive(true);
        Vector3 currentNeedMovePos = exchangeCenter.localPosition;
        Vector3 standbyNeedMovePos = _next ? exchangeLeft.localPosition : exchangeRight.localPosition;
        currentExchangePanel.parent.transform.localPosition = _next ? exchangeRight.localPosition : exchangeLeft.localPosition;

        Vector3 velocity = Vector3.zero;
        Vector3 velocity2 = Vector3.zero;
        while (Vector3.Distance(currentExchangePanel.parent.transform.localPosition, currentNeedMovePos) > 1.0f)
        {
            currentExchangePanel.parent.transform.localPosition = Vector3.SmoothDamp(currentExchangePanel.parent.transform.localPosition, currentNeedMovePos, ref velocity, 0.1f);
            standbyExchangePanel.parent.transform.localPosition = Vector3.SmoothDamp(standbyExchangePanel.parent.transform.localPosition, standbyNeedMovePos, ref velocity2, 0.1f);
            yield return null;
        }
        currentExchangePanel.parent.SetActive(true);
        standbyExchangePanel.parent.SetActive(false);

        exchangeGestureProcessor.allow = true;
    }

    /// <summary>
    /// Escape closes the window through the same path as the close button, but only while
    /// windowState is Opened; in any other state it returns false and does nothing.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
