/*
 * Shows up to three potion items that restore either energy or vigor, chosen by the biz type,
 * together with the current amount against the level cap. AddSubscribe takes the biz, subscribes
 * to the energy and vigor streams to keep the amount current, and fills the panels. Each ItemPanel
 * sends its own use request and refreshes or hides itself from the result. The window closes
 * itself once biz.IsUseUp returns true after a panel runs out. OnPreClose detaches every panel.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// Remark:资源界面->体力药水和精力药水界面
/// </summary>
public class ResourceRecoverWin : UIBaseWindow, IEscapeClickHandler {
    #region 成员变量

    //顶部标题
    private Text txtTile;
    //当前精力或体力
    private Text txtResourceTile;
    private Text txtResource;
    //关闭界面
    private Button btnClose;
    private ItemPanel[] itemPanelSet;
    private ResourceRecoverBiz biz;

    #endregion

    protected override void OnInitGUI() {
        base.OnInitGUI();
        txtTile = gameObject.GetChildControl<Text>("Go_ResourceRecover/Go_Title/Txt_Title");
        txtResourceTile = gameObject.GetChildControl<Text>("Go_ResourceRecover/Go_Num/Txt_Content");
        txtResource = gameObject.GetChildControl<Text>("Go_ResourceRecover/Go_Num/Txt_Num");
        btnClose = gameObject.GetChildControl<Button>("Go_ResourceRecover/Btn_Close");
        // The panel count is fixed at three. The path appends the index, so the prefab needs
        // children named Go_Item0, Go_Item1 and Go_Item2, and item IDs past the third are never
        // shown.
        itemPanelSet = new ItemPanel[3];
        for (int i = 0; i < itemPanelSet.Length; i++) {
            itemPanelSet[i] = new ItemPanel();
            itemPanelSet[i].BindController(transform.Find(StringUtil.StringBuild("Go_ResourceRecover/Go_Layout/Go_Item",i)).gameObject);
        }
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
    }


    protected override void AddSubscribe() {
        base.AddSubscribe();
        biz = windowBiz as ResourceRecoverBiz;
        // Both streams call the same handler. That handler ignores the pushed value and rereads
        // the currency for biz.type, so a vigor change also rewrites an energy display, and the
        // other way round. The subscriptions are added to subscribe along with the window's other
        // subscriptions.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Energy.Subscribe((x) => {
            DisplayOwnResource(x);
        }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe((x) => {
            DisplayOwnResource(x);
        }));
        // txtResource is not set here; only DisplayOwnResource, driven by the subscriptions above,
        // writes it.
        InitWindowInfo();
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose() {
        btnClose.onClick.RemoveAllListeners();
        // Dispose clears each panel's use listener and drops its biz reference. Init restores both
        // on the next open.
        for (int i = 0; i < itemPanelSet.Length; ++i) {
            itemPanelSet[i].Dispose();
        }
        base.OnPreClose();
    }

    protected override void OnAfterClose() {
        base.OnAfterClose();
    }

    /// <summary>
    /// 点击关闭界面
    /// </summary>
    private void BtnClose_OnClick() {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    /// <summary>
    /// 初始化窗口显示信息
    /// </summary>
    private void InitWindowInfo() {
        // Any type other than the two potion kinds blanks both titles. DisplayOwnResource blanks
        // the amount text the same way.
        switch (biz.type) {
            case ItemType.EnergyDan://精力药水
                txtTile.text = GameMessage.GetLang("PotionEnergyTitle");
                txtResourceTile.text = GameMessage.GetLang("CurEnergy");
                break;
            case ItemType.VigourDan://体力药水
                txtTile.text = GameMessage.GetLang("PotionVigorTitle");
                txtResourceTile.text = GameMessage.GetLang("CurVigor");
                break;
            default:
                txtTile.text = string.Empty;
                txtResourceTile.text = string.Empty;
                break;
        }
        List<int> itemIdSet = biz.itemList;
        int ownedCount = 0;
        // Panel i shows item i only if the player owns at least one. For example, with two IDs
        // owned 2 and 0 times, panel 0 shows, and panels 1 and 2 are hidden.
        for(int i = 0;i < itemPanelSet.Length;i++) {
            if (i < itemIdSet.Count) {
                ownedCount = biz.QueryItemNum(itemIdSet[i]);
                if (ownedCount > 0) {
                    itemPanelSet[i].SetActive(true);
                    itemPanelSet[i].Init(itemIdSet[i],biz);
                }
                else {
                    itemPanelSet[i].SetActive(false);
                }
            }
            else {
                itemPanelSet[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示拥有的资源
    /// </summary>
    /// <param name="_count"></param>
    private void DisplayOwnResource(int _count) {
        // The max comes from the RefPlayerExp row for the current team level, so the text reads
        // like 35/100.
        RefPlayerExp item = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        switch (biz.type) {
            case ItemType.EnergyDan:
                txtResource.text = StringUtil.StringBuild(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy), "/", item.energyMax);
                break;
            case ItemType.VigourDan:
                txtResource.text = StringUtil.StringBuild(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour), "/", item.VigourMax);
                break;
            default:
                txtResource.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// 按下Esc按键时调用
    /// </summary>
    public bool OnEscapeClick() {
        if (this.windowState == WindowState.Opened) {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    private class ItemPanel {
        private GameObject parent;
        private ItemSlotCtrl itemSlot;
        private Text txtDescription;
        private Button btnUse;

        private int itemId;
        private ResourceRecoverBiz biz;

        public void BindController(GameObject _parent) {
            parent = _parent;
            itemSlot = parent.GetChildControl<ItemSlotCtrl>("Go_ItemIcon");
            txtDescription = parent.GetChildControl<Text>("Txt_Des");
            btnUse = parent.GetChildControl<Button>("Btn_Use");
        }

        public void Init(int _itemId,ResourceRecoverBiz _biz) {
            itemId = _itemId;
            biz = _biz;
            // Clearing before adding means Init on a reused panel leaves exactly one click
            // handler.
            btnUse.onClick.RemoveAllListeners();
            btnUse.onClick.AddListener(BtnUse_OnClick);
            itemSlot.Init(_itemId, biz.QueryItemNum(_itemId));
            RefUniformItem refData = RefUniformItem.GetRefdata(_itemId);
            // There is no default case: for any other type, the description keeps its earlier
            // text.
            switch (biz.type) {
                case ItemType.EnergyDan:
                    txtDescription.text = StringUtil.StringBuild(GameMessage.GetLang("PotionEnergyUse"),refData.gainValue);
                    break;
                case ItemType.VigourDan:
                    txtDescription.text = StringUtil.StringBuild(GameMessage.GetLang("PotionVigorUse"), refData.gainValue);
                    break;
            }
            
        }

        public void Dispose() {
            btnUse.onClick.RemoveAllListeners();
            biz = null;
        }

        public void SetActive(bool _active) {
            parent.SetActive(_active);
        }

        private void BtnUse_OnClick() {
            int errorCode = 0;
            // TestUsable fills errorCode when it fails. Only a usable item sends the request.
            if (biz.TestUsable(itemId,out errorCode)) {
                biz.RequestUseItem(itemId,UseCallBack);
            }
            else {
                ProcessUseError(errorCode);
            }
        }
        /// <summary>
        /// Failure changes nothing. With items left, the slot count is refreshed. At zero, the
        /// panel hides, and the whole window closes if the biz reports everything used up.
        /// </summary>
        private void UseCallBack(bool _ok) {
            if (_ok) {
                int count = biz.QueryItemNum(itemId);
                if (count > 0) {
                    itemSlot.Init(itemId,count);
                }
                else {
                    SetActive(false);
                    if (biz.IsUseUp()) {
                        Singleton<UIWindowController>.Instance.CloseWindow("ResourceRecoverWin");
                    }
                }
            }
        }

        private void ProcessUseError(int _error) {
            // Codes 1 and 2 only write a debug log. Codes 3 and 4 show a localized tip saying
            // energy or vigor is full. Any other code does nothing.
            switch (_error) {
                case 1:
                    CatDebugger.Log("不存在的物品id");
                    break;
                case 2:
                    CatDebugger.Log("物品数量不足");
                    break;
                case 3:
                    GameMessage.TipsMessage(GameMessage.GetLang("EnergyFullUseTip"),200,1);
                    break;
                case 4:
                    GameMessage.TipsMessage(GameMessage.GetLang("VigorFullUseTip"),200,1);
                    break;
            }
        }
    }
}
