/*
 * Shows a scrollable panel of thirteen player currencies, each row holding an icon, a count text
 * and a buy button. OnInitGUI caches the controls by child path and sets icons from item reference
 * data. OnPreOpen hides seven of the buy buttons, OnAfterOpen wires the click handlers and
 * OnPreClose removes the buy-button handlers again. AddSubscribe ties each CurrencyMgr value to a
 * callback that rewrites the matching count text, three of them as value over a level-based
 * maximum. Buy handlers either open the purchase window with an ItemPurchaseBiz, open the recharge
 * screen, or stop with a tip when the stored amount has reached its limit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Implements IEscapeClickHandler so an escape press can close this window through OnEscapeClick,
/// in addition to the close button.
/// </summary>
public class ResourcesListWin : UIBaseWindow,IEscapeClickHandler
{
    #region 交互
    /// <summary>
    /// Close button, found at the outer Go_ResourcesList level rather than inside the scroll layout
    /// like the resource rows.
    /// </summary>
    private Button btnClose;
    #endregion

    #region 面板
    /// <summary>
    /// Each group of three fields below is one row of the list: its icon, its count text and its
    /// buy button, all looked up in OnInitGUI.
    /// </summary>
    private Image Img_Icon_GoldCount;
    private Text Txt_Count_GoldCount;
    private Button Btn_Buy_GoldCount;
    
    private Image Img_Icon_DiamondCount;
    private Text Txt_Count_DiamondCount;
    private Button Btn_Buy_DiamondCount;
    
    private Image Img_Icon_CrystalCount;
    private Text Txt_Count_CrystalCount;
    private Button Btn_Buy_CrystalCount;
    
    private Image Img_Icon_Vigor;
    private Text Txt_Count_Vigor;
    private Button Btn_Buy_Vigor;
    
    private Image Img_Icon_Energy;
    private Text Txt_Count_Energy;
    private Button Btn_Buy_Energy;
    
    private Image Img_Icon_ReputationCount;
    private Text Txt_Count_ReputationCount;
    private Button Btn_Buy_ReputationCount;
    
    private Image Img_Icon_CloudIron;
    private Text Txt_Count_CloudIron;
    private Button Btn_Buy_CloudIron;
    
    private Image Img_Icon_RefStone;
    private Text Txt_Count_RefStone;
    private Button Btn_Buy_RefStone;
    
    private Image Img_Icon_TowerCoin;
    private Text Txt_Count_TowerCoin;
    private Button Btn_Buy_TowerCoin;
    
    private Image Img_Icon_DuelistCoin;
    private Text Txt_Count_DuelistCoin;
    private Button Btn_Buy_DuelistCoin;
    
    private Image Img_Icon_MagicSpar;
    private Text Txt_Count_MagicSpar;
    private Button Btn_Buy_MagicSpar;
    
    private Image Img_Icon_GuildMedal;
    private Text Txt_Count_GuildMedal;
    private Button Btn_Buy_GuildMedal;
    
    private Image Img_Icon_Petroleum;
    private Text Txt_Count_Petroleum;
    private Button Btn_Buy_Petroleum;
    #endregion
    protected override void OnInitGUI()
    {
        // The base initialisation runs first, and every later lifecycle method dereferences the
        // fields assigned here, so OnInitGUI must have run before the window opens.
        base.OnInitGUI();
        
        // Paths are relative to this window's root object; renaming or moving a node in the prefab
        // breaks the matching lookup.
        btnClose = gameObject.GetChildControl<Button>("Go_ResourcesList/Btn_Close");
        
        #region 内容相关
        
        // Rows are addressed by position, Go_Resource0 for Gold through Go_Resource12 for
        // Petroleum, so reordering the rows in the prefab means changing these indices too.
        Img_Icon_GoldCount = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource0/Img_Icon");
        Txt_Count_GoldCount = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource0/Txt_Count");
        Btn_Buy_GoldCount = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource0/Btn_Buy");
    
        Img_Icon_DiamondCount = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource1/Img_Icon");
        Txt_Count_DiamondCount = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource1/Txt_Count");
        Btn_Buy_DiamondCount = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource1/Btn_Buy");
    
        Img_Icon_CrystalCount = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource2/Img_Icon");
        Txt_Count_CrystalCount = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource2/Txt_Count");
        Btn_Buy_CrystalCount = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource2/Btn_Buy");
    
        Img_Icon_Vigor = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource3/Img_Icon");
        Txt_Count_Vigor = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource3/Txt_Count");
        Btn_Buy_Vigor = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource3/Btn_Buy");
    
        Img_Icon_Energy = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource4/Img_Icon");
        Txt_Count_Energy = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource4/Txt_Count");
        Btn_Buy_Energy = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource4/Btn_Buy");
    
        Img_Icon_ReputationCount = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource5/Img_Icon");
        Txt_Count_ReputationCount = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource5/Txt_Count");
        Btn_Buy_ReputationCount = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource5/Btn_Buy");
    
        Img_Icon_CloudIron = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource6/Img_Icon");
        Txt_Count_CloudIron = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource6/Txt_Count");
        Btn_Buy_CloudIron = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource6/Btn_Buy");
    
        Img_Icon_RefStone = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource7/Img_Icon");
        Txt_Count_RefStone = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource7/Txt_Count");
        Btn_Buy_RefStone = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource7/Btn_Buy");
    
        Img_Icon_TowerCoin = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource8/Img_Icon");
        Txt_Count_TowerCoin = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource8/Txt_Count");
        Btn_Buy_TowerCoin = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource8/Btn_Buy");
    
        Img_Icon_DuelistCoin = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource9/Img_Icon");
        Txt_Count_DuelistCoin = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource9/Txt_Count");
        Btn_Buy_DuelistCoin = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource9/Btn_Buy");
    
        Img_Icon_MagicSpar = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource10/Img_Icon");
        Txt_Count_MagicSpar = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource10/Txt_Count");
        Btn_Buy_MagicSpar = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource10/Btn_Buy");
    
        Img_Icon_GuildMedal = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource11/Img_Icon");
        Txt_Count_GuildMedal = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource11/Txt_Count");
        Btn_Buy_GuildMedal = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource11/Btn_Buy");
        
        Img_Icon_Petroleum = gameObject.GetChildControl<Image>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource12/Img_Icon");
        Txt_Count_Petroleum = gameObject.GetChildControl<Text>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource12/Txt_Count");
        Btn_Buy_Petroleum = gameObject.GetChildControl<Button>("Go_ResourcesList/Go_ResourcesList/Go_ScrollRect/Go_Layout/Go_Resource12/Btn_Buy");
        #endregion
        
        // Icons are filled once at init from the item reference table keyed by the ItemType value;
        // when the returned record has ItemID 0 the call is skipped and the row keeps the sprite
        // set in the prefab.
        RefUniformItem GoldRef = RefUniformItem.GetRefdata((int) ItemType.Gold);
        if (GoldRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_GoldCount, GoldRef.Icon);
        
        RefUniformItem DiamondRef = RefUniformItem.GetRefdata((int) ItemType.Diamond);
        if (DiamondRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_DiamondCount, DiamondRef.Icon);
        
        RefUniformItem CrystalRef = RefUniformItem.GetRefdata((int) ItemType.Crystal);
        if (CrystalRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_CrystalCount, CrystalRef.Icon);
        
        RefUniformItem VigorRef = RefUniformItem.GetRefdata((int) ItemType.Vigour);
        if (VigorRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_Vigor, VigorRef.Icon);
        
        RefUniformItem EnergyRef = RefUniformItem.GetRefdata((int) ItemType.Energy);
        if (EnergyRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_Energy, EnergyRef.Icon);
        
        RefUniformItem ReputationCountRef = RefUniformItem.GetRefdata((int) ItemType.Reputation);
        if (ReputationCountRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_ReputationCount, ReputationCountRef.Icon);
        
        RefUniformItem CloudIronRef = RefUniformItem.GetRefdata((int) ItemType.CloudIron);
        if (CloudIronRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_CloudIron, CloudIronRef.Icon);
        
        RefUniformItem RefStoneRef = RefUniformItem.GetRefdata((int) ItemType.RefStone);
        if (RefStoneRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_RefStone, RefStoneRef.Icon);

        // Each lookup is independent, so the order of these blocks does not affect the result;
        // DuelistCoin, row 9, is simply set last.
        RefUniformItem TowerCoinRef = RefUniformItem.GetRefdata((int)ItemType.TowerCoin);
        if (TowerCoinRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_TowerCoin, TowerCoinRef.Icon);

        RefUniformItem MagicSparRef = RefUniformItem.GetRefdata((int)ItemType.MagicSpar);
        if (MagicSparRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_MagicSpar, MagicSparRef.Icon);

        RefUniformItem GuildMedalRef = RefUniformItem.GetRefdata((int)ItemType.GuildMedal);
        if (GuildMedalRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_GuildMedal, GuildMedalRef.Icon);
        
        RefUniformItem PetroleumRef = RefUniformItem.GetRefdata((int)ItemType.Petroleum);
        if (PetroleumRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_Petroleum, PetroleumRef.Icon);

        RefUniformItem DuelistCoinRef = RefUniformItem.GetRefdata((int)ItemType.DuelistCoin);
        if (DuelistCoinRef.ItemID != 0)
            RefIcon.SetSprite(Img_Icon_DuelistCoin, DuelistCoinRef.Icon);
    }

    protected override void OnPreOpen()
    {
        // Seven rows keep their count but lose the buy button, which leaves only Gold, Diamond,
        // Crystal, Vigor, Energy and Petroleum purchasable from this panel.
        base.OnPreOpen();
        Btn_Buy_ReputationCount.gameObject.SetActive(false);
        Btn_Buy_CloudIron.gameObject.SetActive(false);
        Btn_Buy_RefStone.gameObject.SetActive(false);
        Btn_Buy_TowerCoin.gameObject.SetActive(false);
        Btn_Buy_DuelistCoin.gameObject.SetActive(false);
        Btn_Buy_MagicSpar.gameObject.SetActive(false);
        Btn_Buy_GuildMedal.gameObject.SetActive(false);
    }
    
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open, and OnPreClose clears the buy-button ones, so
        // reopening the window does not stack a second copy of those handlers.
        btnClose.onClick.AddListener(BtnClose_OnClick);
        Btn_Buy_GoldCount.onClick.AddListener(Btn_Buy_GoldCount_OnClick);
        Btn_Buy_DiamondCount.onClick.AddListener(Btn_Buy_DiamondCount_OnClick);
        Btn_Buy_CrystalCount.onClick.AddListener(Btn_Buy_CrystalCount_OnClick);
        Btn_Buy_Vigor.onClick.AddListener(Btn_Buy_Vigor_OnClick);
        Btn_Buy_Energy.onClick.AddListener(Btn_Buy_Energy_OnClick);
        Btn_Buy_ReputationCount.onClick.AddListener(Btn_Buy_ReputationCount_OnClick);
        Btn_Buy_CloudIron.onClick.AddListener(Btn_Buy_CloudIron_OnClick);
        // The RefStone row's button is wired to Btn_Buy_BossCoin_OnClick, not to a handler named
        // after RefStone.
        Btn_Buy_RefStone.onClick.AddListener(Btn_Buy_BossCoin_OnClick);
        Btn_Buy_TowerCoin.onClick.AddListener(Btn_Buy_TowerCoin_OnClick);
        Btn_Buy_DuelistCoin.onClick.AddListener(Btn_Buy_DuelistCoin_OnClick);
        Btn_Buy_MagicSpar.onClick.AddListener(Btn_Buy_MagicSpar_OnClick);
        Btn_Buy_GuildMedal.onClick.AddListener(Btn_Buy_GuildMedal_OnClick);
        Btn_Buy_Petroleum.onClick.AddListener(Btn_Buy_Petroleum_OnClick);
    }
    
    protected override void OnPreClose()
    {
        // RemoveAllListeners drops every listener on these buttons, including any added elsewhere,
        // before the window closes.
        Btn_Buy_GoldCount.onClick.RemoveAllListeners();
        Btn_Buy_DiamondCount.onClick.RemoveAllListeners();
        Btn_Buy_CrystalCount.onClick.RemoveAllListeners();
        Btn_Buy_Vigor.onClick.RemoveAllListeners();
        Btn_Buy_Energy.onClick.RemoveAllListeners();
        Btn_Buy_ReputationCount.onClick.RemoveAllListeners();
        Btn_Buy_CloudIron.onClick.RemoveAllListeners();
        Btn_Buy_RefStone.onClick.RemoveAllListeners();
        Btn_Buy_TowerCoin.onClick.RemoveAllListeners();
        Btn_Buy_DuelistCoin.onClick.RemoveAllListeners();
        Btn_Buy_MagicSpar.onClick.RemoveAllListeners();
        Btn_Buy_GuildMedal.onClick.RemoveAllListeners();
        Btn_Buy_Petroleum.onClick.RemoveAllListeners();
    }
    
    protected override void AddSubscribe()
    {
        // Each subscription is kept in the base class's subscribe collection; a currency change
        // runs the matching On...Change callback, which overwrites the row's count text.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x =>
        {
            OnGoldCountChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x =>
        {
            OnDiamondCountChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.CrystalCount.Subscribe(x =>
        {
            OnCrystalCountChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x =>
        {
            OnVigorChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Energy.Subscribe(x =>
        {
            OnEnergyChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe(x =>
        {
            OnReputationCountChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.CloudIron.Subscribe(x =>
        {
            OnCloudIronChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.RefStone.Subscribe(x =>
        {
            OnRefStoneChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.TowerCoin.Subscribe(x =>
        {
            OnTowerCoinChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DuelistCoin.Subscribe(x =>
        {
            OnDuelistCoinChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.MagicSpar.Subscribe(x =>
        {
            OnMagicSparChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GuildMedal.Subscribe(x =>
        {
            OnGuildMedalChange(x);
        }));
        
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Petroleum.Subscribe(x =>
        {
            OnPetroleumChange(x);
        }));
    }

    public bool OnEscapeClick()
    {
        // Only an opened window reacts; in any other state the escape press is reported as
        // unhandled by returning false.
        if (windowState == WindowState.Opened)
        {
            // Closes by the literal name, which matches GetType().Name used by the close button,
            // so both paths close the same window.
            Singleton<UIWindowController>.Instance.CloseWindow("ResourcesListWin", true);
            return true;
        }

        return false;
    }

   
    #region 资源数据刷新回调

    private void OnGoldCountChange(int _value)
    {
        // Plain counts are shown as the bare integer, for example 1500 becomes the text 1500.
        Txt_Count_GoldCount.text = _value.ToString();
    }
    
    private void OnDiamondCountChange(int _value)
    {
        Txt_Count_DiamondCount.text = _value.ToString();
    }

    
    private void OnVigorChange(int _value)
    {
        // The maximum comes from the player-experience row for the current team level and is read
        // only when the vigor value changes, so a level change alone does not refresh this text.
        RefPlayerExp playerExp = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        // The text is built from the value, a slash and the level maximum in that order, so 45
        // with a VigourMax of 120 reads 45/120.
        Txt_Count_Vigor.text = StringUtil.StringBuild(_value , "/" , playerExp.VigourMax);
    }
    
    private void OnEnergyChange(int _value)
    {
        RefPlayerExp playerExp = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        // Same value-over-maximum format as vigor, using energyMax from the same level row.
        Txt_Count_Energy.text = StringUtil.StringBuild(_value , "/" , playerExp.energyMax);
    }
    
    private void OnCloudIronChange(int _value)
    {
        Txt_Count_CloudIron.text = _value.ToString();
    }
    
    private void OnRefStoneChange(int _value)
    {
        Txt_Count_RefStone.text = _value.ToString();
    }

    private void OnTowerCoinChange(int _value)
    {
        Txt_Count_TowerCoin.text = _value.ToString();
    }

    private void OnDuelistCoinChange(int _value)
    {
        Txt_Count_DuelistCoin.text = _value.ToString();
    }

    private void OnMagicSparChange(int _value)
    {
        Txt_Count_MagicSpar.text = _value.ToString();
    }

    private void OnPetroleumChange(int _value)
    {
        RefPlayerExp playerExp = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        // Petroleum uses the value-over-maximum format too, with PetroleumMax from the current
        // team level's row.
        Txt_Count_Petroleum.text = StringUtil.StringBuild(_value , "/" , playerExp.PetroleumMax);
    }

    private void OnCrystalCountChange(int _value)
    {
        Txt_Count_CrystalCount.text = _value.ToString();
    }

    private void OnReputationCountChange(int _value)
    {
        Txt_Count_ReputationCount.text = _value.ToString();
    }
    
    private void OnGuildMedalChange(int _value)
    {
        Txt_Count_GuildMedal.text = _value.ToString();
    }
    #endregion

    #region 按钮回调

    private void BtnClose_OnClick()
    {
        // Closes by this class's own name, so the window must be registered under
        // "ResourcesListWin" for both this and the escape path to find it.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    private void Btn_Buy_GoldCount_OnClick()
    {
        // The purchase flow fetches the shop data interface, wraps it with a fixed shop constant
        // in an ItemPurchaseBiz and hands that object to the ResourcePurchaseWin window as its
        // argument.
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4004);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz, null);
    }

    private void Btn_Buy_DiamondCount_OnClick()
    {
        // Diamonds have no in-game purchase window here; the button goes straight to the platform
        // recharge screen.
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }
    
    private void Btn_Buy_CrystalCount_OnClick()
    {
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4005);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz, null);
    }

    private void Btn_Buy_Vigor_OnClick()
    {
        // Before opening the shop, the stored vigor is compared with the absolute limit from
        // GeneralDefine; at or above it, for example 999 against a limit of 999, only the full tip
        // is shown and no window opens.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
        {
            // The tip text is looked up by language key and shown with the two fixed numeric
            // arguments used by all three full-tip calls in this class.
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"), 200f, 1f);
            return;
        }
        
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        // Uses the same purchase flow as gold and crystal, with its own shop constant.
        ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz, null);
    }

    private void Btn_Buy_Energy_OnClick()
    {
        // Energy follows the same guard as vigor but reads EnergyAbsoluteLimit and shows the
        // energy-specific tip.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) >= Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EnergyFullTip"), 200f, 1f);
            return;
        }
        
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4001);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz, null);
    }

    private void Btn_Buy_ReputationCount_OnClick()
    {
        
    }
    
    private void Btn_Buy_CloudIron_OnClick()
    {
        
    }
    
    private void Btn_Buy_BossCoin_OnClick()
    {
       
    }
    
    private void Btn_Buy_TowerCoin_OnClick()
    {
       
    }

    private void Btn_Buy_DuelistCoin_OnClick()
    {

    }

    private void Btn_Buy_MagicSpar_OnClick()
    {
        
    }
    
    private void Btn_Buy_GuildMedal_OnClick()
    {
        
    }

    private void Btn_Buy_Petroleum_OnClick()
    {
        // Petroleum is guarded before purchase as well: once the stored amount reaches the limit
        // read from GeneralDefine, the tip is shown and the handler returns without opening the
        // shop.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Petroleum) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"), 200f, 1f);
            return;
        }
        
        IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        // Passes its own shop constant to ItemPurchaseBiz, then opens the same ResourcePurchaseWin
        // used by the other purchasable rows.
        ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4010);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz, null);
    }
    #endregion
}
