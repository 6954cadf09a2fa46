/*
 * Presents a VIP level-up. The header shows the previous level's icon, number and name. The list
 * shows the new level's privileges, marking those the previous level lacked, and its gift package
 * with the original and sale prices. OnInitGUI binds 15 privilege rows and 4 reward slots to
 * numbered child objects. InitWindowInfo fills them from the RefVip rows for the current level and
 * the level below, and then VipUpgradeShowBehavior.Begin runs. Buying checks diamonds, asks for
 * confirmation and requests the gift; on success the price and buy button are swapped for the
 * received marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIPUpgradeShowWin : UIBaseWindow,IEscapeClickHandler
{
    /// <summary>
    /// Wraps one privilege row, with its "new" marker and description text found by child name.
    /// BindController must run before SetActive or DisplayDescription.
    /// </summary>
    private class PrivilegeDescription
    {
        private GameObject parent = null;
        private Text txtNewSign = null;
        private Text txtDescription = null;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtNewSign = UnityEngineExtends.GetChildControl<Text>(parent, "Txt_New");
            txtDescription = UnityEngineExtends.GetChildControl<Text>(parent, "Txt_Des");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// The text comes from RefVip.GetVipPrivilegeDes using the VIP level and the row index, so
        /// row i describes the new level's privilege at position i.
        /// </summary>
        public void DisplayDescription(int _id,int _index,bool _isnew)
        {
            txtNewSign.gameObject.SetActive(_isnew);
            txtDescription.text = RefVip.GetVipPrivilegeDes(_id, _index);
        }
    }

    /// <summary>
    /// Wraps one gift slot: the ItemSlotCtrl on the slot object and its Go_StarLevel child.
    /// BindController must run first.
    /// </summary>
    private class PackageReward
    {
        private GameObject parent = null;
        private ItemSlotCtrl itemslot = null;
        private StarLevelControl starLevel = null;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            itemslot = parent.GetComponent<ItemSlotCtrl>();
            starLevel = UnityEngineExtends.GetChildControl<StarLevelControl>(parent, "Go_StarLevel");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DisplayItem(int _id,int _count)
        {
            // The slot shows the item count and tooltip but hides the name.
            itemslot.Init(_id, _count).ShowCount(true).ShowToolTip(true).ShowName(false);
            RefUniformItem data = RefUniformItem.GetRefdata(_id);
            // Only cards show stars. The star count is StarLv / 10 using integer division, so 35
            // gives 3, and it is set as both the maximum and the current value. Every other item
            // type hides the star display.
            if (data.ItemType == ItemType.Card)
            {
                starLevel.gameObject.SetActive(true);
                RefCard card = RefCard.GetRefData(_id);
                starLevel.SetMaxStarLevel(card.StarLv / 10);
                starLevel.SetStarLevel(card.StarLv / 10);
            }
            else
            {
                starLevel.gameObject.SetActive(false);
            }
        }
    }

    private GameObject goVipInfoPanel = null;            //VIP信息栏
    private Button btnClsoe = null;
    private Button btnPrivillege = null;
    private Image imgVipIcon = null;
    private Image imgVipNum = null;
    private Text txtVipName = null;

    private GameObject goFakePrice = null;
    private GameObject goBuyGift = null;
    private Text txtFakePrice = null;
    private Text txtTruePrice = null;
    private Button btnPurchase = null;

    private GameObject goAlreadyBuy = null;

    private GameObject goNewVipShow = null;        //新VIP展示
    private Image imgMask = null;
    private GameObject goVipIcon = null;
    private Image imgNewVipIcon = null;
    private Image imgNewVipNum = null;

    private VipUpgradeShowBehavior upgradeBehavior = null;

    //VIP详细信息栏
    private PrivilegeDescription[] privileges = new PrivilegeDescription[15];

    /// <summary>
    /// Fixed at 4 slots. Gift items past the fourth are not shown.
    /// </summary>
    private PackageReward[] rewards = new PackageReward[4];

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goVipInfoPanel = transform.Find("Go_Content/Go_VIPUpgradeShow").gameObject;
        btnClsoe = this.GetChildControl<Button>("Go_Content/Go_VIPUpgradeShow/Btn_Close");
        btnPrivillege = this.GetChildControl<Button>("Go_Content/Go_VIPUpgradeShow/Go_Icon/Btn_Privillege");
        imgVipIcon = this.GetChildControl<Image>("Go_Content/Go_VIPUpgradeShow/Go_Icon/Img_Icon");
        imgVipNum = this.GetChildControl<Image>("Go_Content/Go_VIPUpgradeShow/Go_Icon/Img_VIPNum");
        txtVipName = this.GetChildControl<Text>("Go_Content/Go_VIPUpgradeShow/Go_Icon/Txt_Name");

        // Row i's path is built by StringUtil.StringBuild from this base and the index. A missing
        // row object makes Find return null, and the .gameObject access then throws.
        string iteminfos = "Go_Content/Go_VIPUpgradeShow/Go_List/Go_ScrollRect/Go_Layout/Go_Element";
        for (int i = 0; i < privileges.Length; i++)
        {
            privileges[i] = new PrivilegeDescription();
            privileges[i].BindController(transform.Find(StringUtil.StringBuild(iteminfos,i).ToString()).gameObject);
        }

        string giftItem = "Go_Content/Go_VIPUpgradeShow/Go_Package/Go_ItemList/Go_Item";
        for(int i = 0 ; i < rewards.Length ; ++ i)
        {
            rewards[i] = new PackageReward();
            rewards[i].BindController(transform.Find(StringUtil.StringBuild(giftItem, i).ToString()).gameObject);
        }

        goFakePrice = transform.Find("Go_Content/Go_VIPUpgradeShow/Go_OriginalPirce").gameObject;
        goBuyGift = transform.Find("Go_Content/Go_VIPUpgradeShow/Btn_Purchase").gameObject;
        txtFakePrice = this.GetChildControl<Text>("Go_Content/Go_VIPUpgradeShow/Go_OriginalPirce/Txt_Value");
        txtTruePrice = this.GetChildControl<Text>("Go_Content/Go_VIPUpgradeShow/Btn_Purchase/Go_Pirce/Txt_Num");
        btnPurchase = this.GetChildControl<Button>("Go_Content/Go_VIPUpgradeShow/Btn_Purchase");

        goAlreadyBuy = transform.Find("Go_Content/Go_VIPUpgradeShow/Txt_Received").gameObject;

        goNewVipShow = transform.Find("Go_Content/Go_VIPShow").gameObject;
        imgMask = this.GetChildControl<Image>("Go_Content/Go_VIPShow/Img_Mask");
        goVipIcon = transform.Find("Go_Content/Go_VIPShow/Go_VIPLevel").gameObject;
        imgNewVipIcon = this.GetChildControl<Image>("Go_Content/Go_VIPShow/Go_VIPLevel/Img_Icon");
        imgNewVipNum = this.GetChildControl<Image>("Go_Content/Go_VIPShow/Go_VIPLevel/Img_VIPNum");

        // May be null, and AddSubscribe checks for that before calling Begin.
        upgradeBehavior = this.GetChildControl<VipUpgradeShowBehavior>("Go_Content");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The info panel starts hidden each time the window opens, before InitWindowInfo fills it.
        goVipInfoPanel.SetActive(false);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        InitWindowInfo();

        if (upgradeBehavior != null)
        {
            // Runs after InitWindowInfo, so all texts and icons are already filled when the
            // behaviour starts.
            upgradeBehavior.Begin();
        }
    }

    protected override void OnAfterOpen()
    {
        // Listeners are added on every open and cleared with RemoveAllListeners in OnPreClose, so
        // reopening does not stack handlers.
        btnClsoe.onClick.AddListener(BtnClose_OnClick);
        btnPurchase.onClick.AddListener(BtnPurchase_OnClick);
        btnPrivillege.onClick.AddListener(BtnPrivillege_OnClick);

        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        btnClsoe.onClick.RemoveAllListeners();
        btnPurchase.onClick.RemoveAllListeners();
        btnPrivillege.onClick.RemoveAllListeners();

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    private void BtnPrivillege_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
        // The window closes first, then a "Privilege" command is sent as a "UIMessage" through the
        // Lua facade.
        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "Privilege", null);
    }

    /// <summary>
    /// 购买礼包按钮
    /// </summary>
    private void BtnPurchase_OnClick()
    {
        // Uses the current VIP level's row, the same one whose salePrice InitWindowInfo displayed.
        RefVip data = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);

        int currency = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        // Diamonds are checked before the confirmation box, so no request is sent when the player
        // is short. A tip is shown instead.
        if (currency < data.salePrice)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("DiamondNotEnoughTip"), 200f, 1f);
            return;
        }
        // Cancel does nothing. Only Confirm requests the gift for the current VIP level, with
        // OnGetVipBuyGiftCallBack as the result handler.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("PrivilegeGiftTips"),GameMessage.GetLang("Cancel"),GameMessage.GetLang("Confirm"),()=>{},()=>{
            Singleton<ItemManager>.Instance.GetVipBuyGift(Singleton<CharacterMgr>.Instance.VipLevel.Value, OnGetVipBuyGiftCallBack);
        });
    }

    private void OnGetVipBuyGiftCallBack(bool _ok)
    {
        // On failure nothing changes, so the price and buy button stay visible.
        if (_ok)
        {
            goFakePrice.SetActive(false);
            goBuyGift.SetActive(false);         
            if(goAlreadyBuy != null)
            {
                goAlreadyBuy.SetActive(true);        
            }
        }
    }

    /// <summary>
    /// VIP界面初始化
    /// </summary>
    private void InitWindowInfo()
    {
        int vipLv = Singleton<CharacterMgr>.Instance.VipLevel.Value;
        // Reaching VIP 5 compares against the VIP 4 row, so RefVip needs a row for vipLv - 1. The
        // header uses that old row.
        int vipOldLv = vipLv - 1;
        RefVip oldData = RefVip.GetRefData(vipOldLv);
        RefVip curData = RefVip.GetRefData(vipLv);

        //初始化Vip基本信息
        RefIcon.SetSprite(imgVipIcon, oldData.vipIcon);
        RefIcon.SetSprite(imgVipNum, oldData.vipLevelKey);

        txtVipName.text = GameMessage.GetLang(oldData.vipName);

        bool newprivilege = false;
        for (int i = 0; i < privileges.Length; i++)
        {
            if(i < curData.privilege.Count)
            {
                // A privilege is marked new when its id is absent from the old level's list. For
                // example, if the old list is {1,2} and the new one is {1,2,7}, only row 2 is
                // flagged.
                newprivilege = !oldData.privilege.Contains(curData.privilege[i]);
                privileges[i].SetActive(true);
                privileges[i].DisplayDescription(vipLv, i, newprivilege);
            }
            else
            {
                privileges[i].SetActive(false);
            }
        }

        for(int i = 0 ; i < rewards.Length ; ++ i)
        {
            if(i < curData.giftItem.Count)
            {
                rewards[i].SetActive(true);
                // giftItem and giftNum are read at the same index, so the two lists pair by
                // position.
                rewards[i].DisplayItem(curData.giftItem[i], curData.giftNum[i]);
            }
            else
            {
                rewards[i].SetActive(false);
            }
        }

        txtFakePrice.text = curData.originalPrice.ToString();
        txtTruePrice.text = curData.salePrice.ToString();
        int diamond = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        // The sale price turns red when the player holds fewer diamonds than salePrice, and white
        // otherwise.
        txtTruePrice.color = diamond < curData.salePrice ? Constant.CatColorRed : Constant.CatColorWhite;
        // If the new level's gift was already bought, the original price and buy button are hidden
        // and the received marker is shown.
        bool already_Buy = Singleton<CharacterMgr>.Instance.GetVipGiftBuyFlag(vipLv);
        goFakePrice.SetActive(!already_Buy);
        goBuyGift.SetActive(!already_Buy);
        if (goAlreadyBuy != null)
        {
            goAlreadyBuy.SetActive(already_Buy);
        }
    }

    #region PC返回事件
    /// <summary>
    /// Closes only an Opened window and returns true to report that Escape was handled. Otherwise
    /// it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
    #endregion
}
