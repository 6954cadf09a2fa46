/*
 * Shows a resource bar with counts for gold, vigor, energy, diamond and petroleum, each handled by
 * a nested panel helper bound to one child object. OnInitGUI binds the five panels and five info
 * buttons. OnAfterOpen attaches click handlers, starts the icon effects and turns on the count
 * pulse, and OnPreClose undoes all three. AddSubscribe links the counters to reactive currency and
 * team-level values, so each change rewrites a panel's text, and the capped resources take their
 * maximum from level data. Buy buttons open either a purchase window built from a shop item id or
 * the recharge screen, and vigor, energy and petroleum first check an absolute cap.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;

public class ResourceWin : UIBaseWindow
{
    /// <summary>The name the window controller knows this window by.</summary>
    public const string WinName = "ResourceWin";

    private Button btnDetails01;
    private Button btnDetails02;
    private Button btnDetails03;
    private Button btnDetails04;
    private Button btnDetails05;


    private ResourcePanel goldPanel;
    private ResourcePanel vigorPanel;
    private ResourcePanel energyPanel;
    private ResourcePanel diamondPanel;
    private ResourcePanel petroleumPanel;

    /// <summary>
    /// True only between OnAfterOpen and OnPreClose; any count update that arrives outside that
    /// span changes the text without triggering the scale pulse.
    /// </summary>
    private bool showHeartBeat;

    /// <summary>
    /// Wraps one resource row: count text, a pulse component, a buy button and an icon.
    /// BindController must run before any other member, because every field starts null.
    /// </summary>
    class ResourcePanel
    {
        private GameObject parent;
        private Text txtCount;
        private HeartBeatScale heartBeat;
        private Button btnBuy;
        private Image imgIcon;
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtCount = parent.GetChildControl<Text>("Txt_Count");
            // The pulse component is looked up on the same child as the count text, so the pulse
            // scales the count label itself.
            heartBeat = parent.GetChildControl<HeartBeatScale>("Txt_Count");
            btnBuy = parent.GetChildControl<Button>("Btn_Buy");
            imgIcon = parent.GetChildControl<Image>("Img_Icon");
        }
        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }
        public void UpdateCount(int _count, bool _heartBeat)
        {
            if(_heartBeat)
                heartBeat.Trigger(1.1f, 0.3f);
            txtCount.text = UintConversion(_count);
        }
        /// <summary>
        /// Shows count and maximum joined by a slash, unabbreviated, so 45 and 120 display as
        /// 45/120.
        /// </summary>
        public void UpdateCount(int _count, int _maxCount, bool _heartBeat)
        {
            if (_heartBeat)
                heartBeat.Trigger(1.1f, 0.3f);
            txtCount.text = StringUtil.StringBuild(_count, "/", _maxCount);
        }
        /// <summary>
        /// Diamonds are always shown as full digits, never abbreviated by UintConversion.
        /// </summary>
        public void UpdateDiamondCount(int _count, bool _heartBeat)
        {
            if (_heartBeat)
                heartBeat.Trigger(1.1f, 0.3f);
            txtCount.text = _count.ToString();
        }
        public void PlayIconEffect(string _effectName, WindowType _windowType)
        {
            // The effect is attached to the icon's game object, and Dispose stops effects on that
            // same object, so the two calls form a pair.
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgIcon.gameObject, _effectName, 1f, true, _windowType, 0);
        }
        public void AddBuyListener(UnityEngine.Events.UnityAction _callBack)
        {
            btnBuy.onClick.AddListener(_callBack);
        }
        public void RemoveListener()
        {
            // Clears every onClick handler on the buy button, not only the one added through
            // AddBuyListener.
            btnBuy.onClick.RemoveAllListeners();
        }
        public void Dispose()
        {
            Singleton<SFXPlay>.Instance.Stop(imgIcon.gameObject);
        }
        /// <summary>
        /// Abbreviates large counts with truncating integer division. For example, 123456 becomes
        /// 123 plus the NumAbbreviation1 text, 250000000 becomes 250 plus NumAbbreviation2, and
        /// 99999 or any negative value stays as plain digits.
        /// </summary>
        private string UintConversion(int _count)
        {
            string count = string.Empty;
            if (_count >= 100000000)
            {
                count = StringUtil.StringBuild(_count / 1000000, GameMessage.GetLang("NumAbbreviation2"));
            }
            else if (_count >= 100000)
            {
                count = StringUtil.StringBuild(_count / 1000, GameMessage.GetLang("NumAbbreviation1"));
            }
            else
            {
                count = _count.ToString();
            }
            return count;
        }
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goldPanel = new ResourcePanel();
        // Paths are relative to this window's transform; if Find returns null, reading gameObject
        // throws during initialisation.
        goldPanel.BindController(transform.Find("Go_Resource/Go_Gold").gameObject);

        vigorPanel = new ResourcePanel();
        vigorPanel.BindController(transform.Find("Go_Resource/Go_Vigor").gameObject);

        energyPanel = new ResourcePanel();
        energyPanel.BindController(transform.Find("Go_Resource/Go_Energy").gameObject);

        diamondPanel = new ResourcePanel();
        diamondPanel.BindController(transform.Find("Go_Resource/Go_Diamond").gameObject);

        petroleumPanel = new ResourcePanel();
        petroleumPanel.BindController(transform.Find("Go_Resource/Go_Petroleum").gameObject);

        // The numbering of the info buttons does not follow panel order, but all five route to the
        // same handler, so the mapping does not matter.
        btnDetails01 = gameObject.GetChildControl<Button>("Go_Resource/Go_Energy/Btn_Info");
        btnDetails02 = gameObject.GetChildControl<Button>("Go_Resource/Go_Vigor/Btn_Info");
        btnDetails03 = gameObject.GetChildControl<Button>("Go_Resource/Go_Gold/Btn_Info");
        btnDetails04 = gameObject.GetChildControl<Button>("Go_Resource/Go_Diamond/Btn_Info");
        btnDetails05 = gameObject.GetChildControl<Button>("Go_Resource/Go_Petroleum/Btn_Info");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Handlers are added on every open and removed in OnPreClose. Without that removal, a
        // reopened window would stack a second handler and one click would fire twice.
        goldPanel.AddBuyListener(BtnBuyGold_OnClick);
        diamondPanel.AddBuyListener(BtnBuyDiamond_OnClick);
        energyPanel.AddBuyListener(BtnBuyEnergy_OnClick);
        vigorPanel.AddBuyListener(BtnBuyVigor_OnClick);
        petroleumPanel.AddBuyListener(BtnBuyPetroleum_OnClick);

        btnDetails01.onClick.AddListener(BtnDetails_OnClick);
        btnDetails02.onClick.AddListener(BtnDetails_OnClick);
        btnDetails03.onClick.AddListener(BtnDetails_OnClick);
        btnDetails04.onClick.AddListener(BtnDetails_OnClick);
        btnDetails05.onClick.AddListener(BtnDetails_OnClick);

        // Vigor and petroleum icons use the same effect name.
        goldPanel.PlayIconEffect("E_UI_Gold_1", winInfo.windowType);
        diamondPanel.PlayIconEffect("E_UI_Diamonds_1", winInfo.windowType);
        energyPanel.PlayIconEffect("E_UI_Energy_1", winInfo.windowType);
        vigorPanel.PlayIconEffect("E_UI_Jingli_1", winInfo.windowType);
        petroleumPanel.PlayIconEffect("E_UI_Jingli_1", winInfo.windowType);
        // Set last, so count updates from here on pulse the label.
        showHeartBeat = true;
    }

    protected override void OnPreClose()
    {
        // Mirrors OnAfterOpen step by step, and the base close runs only after the listeners and
        // effects are gone.
        goldPanel.RemoveListener();
        vigorPanel.RemoveListener();
        energyPanel.RemoveListener();
        diamondPanel.RemoveListener();
        petroleumPanel.RemoveListener();

        btnDetails01.onClick.RemoveAllListeners();
        btnDetails02.onClick.RemoveAllListeners();
        btnDetails03.onClick.RemoveAllListeners();
        btnDetails04.onClick.RemoveAllListeners();
        btnDetails05.onClick.RemoveAllListeners();

        goldPanel.Dispose();
        diamondPanel.Dispose();
        energyPanel.Dispose();
        vigorPanel.Dispose();
        petroleumPanel.Dispose();

        showHeartBeat = false;

        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Each lambda forwards the new value to its handler. A team level change redraws energy
        // and vigor against their new maxima.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => OnGoldChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Energy.Subscribe(x => OnEnergyChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x => OnVigorChange(x)));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Petroleum.Subscribe(x => OnPetorleumChange(x)));

        // Visibility depends on the current main stage area, read once per AddSubscribe call:
        // petroleum shows only on WorldMap and gold only on AirShip, while the other three panels
        // are left as they are.
        petroleumPanel.SetActive( MainStageAreaConverter.CurrentMainStageArea ==  MainStageAreaType.WorldMap);
        goldPanel.SetActive( MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip);
    }

    //购买金币
    private void BtnBuyGold_OnClick()
    {
        // Unlike vigor, energy and petroleum, gold opens the purchase window without a cap check;
        // the four paths otherwise differ only in the shop item id.
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz purchaseBiz = new ItemPurchaseBiz(shopData, 4004);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);
    }

    //充值钻石
    private void BtnBuyDiamond_OnClick()
    {
        // Diamonds skip the shop purchase window and go to the platform recharge screen.
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }

    //恢复行动力
    private void BtnBuyVigor_OnClick()
    {
        // Compares the stored amount with the absolute limit. At or above it, for example 999
        // against a limit of 999, the player sees a tip and no window opens.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"));
            return;
        }
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz purchaseBiz = new ItemPurchaseBiz(shopData, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);
    }

    //恢复石油
    private void BtnBuyPetroleum_OnClick()
    {
        // Same cap check as vigor, using the petroleum limit and tip.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Petroleum) >= Singleton<GeneralDefine>.Instance.PetroleumAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PetroleumFullTip"));
            return;
        }
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz purchaseBiz = new ItemPurchaseBiz(shopData, 4010);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);
    }

    //恢复体力
    private void BtnBuyEnergy_OnClick()
    {
        // Same cap check as vigor, using the energy limit and tip.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) >= Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EnergyFullTip"));
            return;
        }
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz purchaseBiz = new ItemPurchaseBiz(shopData, 4001);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz);
    }

    private void BtnDetails_OnClick()
    {
        // All five info buttons open this same list window, whichever resource they sit on.
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcesListWin");
    }

    private void OnGoldChange(int _count)
    {
        // Gold uses the abbreviating display, so large totals show as a short number plus a
        // suffix.
        goldPanel.UpdateCount(_count, showHeartBeat);
    }

    private void OnDiamondChange(int _count)
    {
        diamondPanel.UpdateDiamondCount(_count, showHeartBeat);
    }

    private void OnEnergyChange(int _count)
    {
        // The maximum comes from level data for the team level held at the moment of this change.
        RefPlayerExp refdata = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        energyPanel.UpdateCount(_count, refdata.energyMax, showHeartBeat);
    }

    private void OnPetorleumChange(int _count)
    {
        RefPlayerExp refdata = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        // Same lookup as energy, using the petroleum maximum.
        petroleumPanel.UpdateCount(_count, refdata.PetroleumMax, showHeartBeat);
    }

    private void OnVigorChange(int _count)
    {
        RefPlayerExp refdata = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        // Same lookup as energy, using the vigor maximum.
        vigorPanel.UpdateCount(_count, refdata.VigourMax, showHeartBeat);
    }

    private void OnTeamLevelChange(int _level)
    {
        // Re-reads the current energy and vigor amounts so they are redrawn against the new
        // level's maxima. Petroleum is not redrawn here, so its shown maximum changes on its next
        // value change.
        RefPlayerExp refdata = RefPlayerExp.GetRefdata(_level);
        energyPanel.UpdateCount(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy), refdata.energyMax, showHeartBeat);
        vigorPanel.UpdateCount(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour), refdata.VigourMax, showHeartBeat);
    }
}
