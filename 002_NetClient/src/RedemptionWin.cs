/*
 * Shows a list of recoverable items and two bulk-recover buttons, one priced in gold and one in
 * diamonds. AddSubscribe gets the biz and two scaling factors, then builds the list. OnAfterOpen
 * wires the buttons and the biz refresh event, and OnPreClose unhooks them. InitInfo rebuilds the
 * rows from the biz item IDs, then scales the gold and diamond totals held on the biz and shows
 * each button only when its total is nonzero. A successful bulk recovery opens the reward window
 * and rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Remark:物资回收界面
/// </summary>
public class RedemptionWin : UIBaseWindow ,IEscapeClickHandler{
    #region 成员变量

    //控件
    private Button btnAutoFree;
    private Button btnAutoCost;
    private GameObject goList;
    private Text txtGold;
    private Text txtDiamond;
    private Text txtDiamondContent;
    private GameObject goNull;
    private GameObject goTip;
    private RedemptionBiz biz;
    /// <summary>
    /// Row pool that only grows: it is never trimmed, and rows beyond the current ID count are
    /// hidden instead of destroyed. Row i always shows redemptionItemListID[i].
    /// </summary>
    private List<Go_RedemptionItem> redemptionItemList = new List<Go_RedemptionItem>();
    //物品ID
    List<int> redemptionItemListID = new List<int>();
    //物资回收一键回收折扣
    private float resBackBreakage;
    //物资回收元宝折扣
    private float resBackDiscount;
    #endregion

    #region 方法

    #region IOCEvent

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goList = transform.Find("Go_Redemption/Go_Mask/Go_List").gameObject;
        btnAutoFree = UGUITool.GetChildControl<Button>(gameObject, "Go_Redemption/Go_Tip/Go_BtnList/Btn_AutoCoin");
        btnAutoCost = UGUITool.GetChildControl<Button>(gameObject, "Go_Redemption/Go_Tip/Go_BtnList/Btn_AutoDiamond");
        txtGold = UGUITool.GetChildControl<Text>(gameObject, "Go_Redemption/Go_Tip/Go_BtnList/Btn_AutoCoin/Go_Num/Txt_Num");
        txtDiamond = UGUITool.GetChildControl<Text>(gameObject, "Go_Redemption/Go_Tip/Go_BtnList/Btn_AutoDiamond/Go_Num/Txt_Num");
        goNull = transform.Find("Go_Redemption/Go_Null").gameObject;
        goTip = transform.Find("Go_Redemption/Go_Tip").gameObject;
        txtDiamondContent = UGUITool.GetChildControl<Text>(gameObject, "Go_Redemption/Go_Tip/Go_BtnList/Btn_AutoDiamond/Go_Discount/Txt_Content");

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnAutoFree.onClick.AddListener(BtnAutoFreeOnClick);
        btnAutoCost.onClick.AddListener(BtnAutoCostOnClick);
        // biz is assigned in AddSubscribe, and here any refresh raised by the biz rebuilds the
        // list. OnPreClose removes the same handler, so a closed window stops reacting.
        biz.RedemptionRefreshList += InitInfo;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnAutoFree.onClick.RemoveAllListeners();
        btnAutoCost.onClick.RemoveAllListeners();
        biz.RedemptionRefreshList -= InitInfo;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // OnAfterOpen, OnPreClose and InitInfo all dereference biz, so they depend on this line
        // having run. If windowBiz is not a RedemptionBiz, biz is null.
        biz = windowBiz as RedemptionBiz;
        // InitInfo multiplies the summed gold by the breakage factor and the summed diamonds by
        // the discount factor. If either factor is 0, its total becomes 0 and its button is
        // hidden.
        resBackBreakage = RefGeneral.GetFloatValue("GetResBackBreakage", 0);
        resBackDiscount = RefGeneral.GetFloatValue("GetResBackDiscount", 0);
        InitInfo();
        // A discount of 0.6 is shown as 60 followed by a percent sign.
        txtDiamondContent.text = StringUtil.StringBuild(resBackDiscount * 100, "%");

    }
    #endregion
    #region 方法
    //初始化数据
    void InitInfo()
    {
        redemptionItemListID.Clear();
        redemptionItemListID.AddRange(biz.GetRedemptionList().Keys);
        // The totals are zeroed before the rows are initialised, so nothing from an earlier
        // refresh reaches the scaling step below.
        biz.OneKeyAllGold = 0;
        biz.OneKeyAllDiamond = 0;
        // With 3 pooled rows and 5 IDs, this creates 2 more rows. With 5 rows and 3 IDs it creates
        // none, and the loop hides rows 3 and 4.
        if (redemptionItemListID.Count > redemptionItemList.Count)
        {
            LoadCtrl(redemptionItemListID.Count - redemptionItemList.Count);
        }
        for (int i = 0; i < redemptionItemList.Count; i++)
        {
            if (i < redemptionItemListID.Count)
            {
                redemptionItemList[i].gameObject.SetActive(true);
                redemptionItemList[i].InitInfo(redemptionItemListID[i],biz);
            }
            else
            {
                redemptionItemList[i].gameObject.SetActive(false);
            }
        }
        // An empty list shows the placeholder and hides the whole tip area, including both
        // buttons.
        goNull.SetActive(redemptionItemListID.Count == 0);
        goTip.SetActive(!(redemptionItemListID.Count == 0));
        if (redemptionItemListID.Count!=0)
        {
            // CeilToInt rounds up: a gold sum of 250 with a factor of 0.75 gives 187.5, which is
            // shown as 188.
            biz.OneKeyAllGold= Mathf.CeilToInt(biz.OneKeyAllGold * resBackBreakage);
            biz.OneKeyAllDiamond = Mathf.CeilToInt(biz.OneKeyAllDiamond * resBackDiscount);
            btnAutoFree.gameObject.SetActive(!(biz.OneKeyAllGold==0));
            btnAutoCost.gameObject.SetActive(!(biz.OneKeyAllDiamond == 0 ));
            if (biz.OneKeyAllGold != 0)
            {
                txtGold.text = biz.OneKeyAllGold.ToString();
                // Red marks a price above the player's current gold. The click handler tests the
                // same comparison before sending anything.
                txtGold.color = biz.OneKeyAllGold > Singleton<CurrencyMgr>.Instance.GoldCount.Value ? Constant.CatColorRed : Constant.CatColorWhite;
            }
            if (biz.OneKeyAllDiamond != 0)
            {
                txtDiamond.text = biz.OneKeyAllDiamond.ToString();
                txtDiamond.color = biz.OneKeyAllDiamond > Singleton<CurrencyMgr>.Instance.DiamondCount.Value ? Constant.CatColorRed : Constant.CatColorWhite;
            }
            
        }
        
    }

    //加载物品Item
    void LoadCtrl(int _count)
    {
        if (_count>0)
        {
            GameObject goLoad = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_RedemptionItem", false, true);
            for (int i = 0; i < _count; i++)
            {
                GameObject go = Instantiate(goLoad);
                go.transform.SetParentEx(goList.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                Go_RedemptionItem ctrl = go.GetComponent<Go_RedemptionItem>();
                redemptionItemList.Add(ctrl);
            }
        }
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void BtnCloseOnClick()
    {
        // Closes this window by its class name and closes QuestWin, then opens ResourceWin and
        // MainWin.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        Singleton<UIWindowController>.Instance.CloseWindow("QuestWin");
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
    }

    /// <summary>
    /// 金币免费回收
    /// </summary>
    private void BtnAutoFreeOnClick()
    {
        // When the player is short of gold, this opens the purchase window with a new
        // ItemPurchaseBiz and sends no recovery request.
        if (biz.OneKeyAllGold > Singleton<CurrencyMgr>.Instance.GoldCount.Value)
        {
            IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz tmpBiz = new ItemPurchaseBiz(shopData, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", tmpBiz);
            return;
        }
        // Both buttons call the same biz request: the gold path passes 1 and the diamond path
        // passes 2. The outcome arrives in the callback.
        biz.ResourceBackRewardsOneKey(1, ResourceBackRewardsGoldCallBack);
    }

    /// <summary>
    /// 元宝消耗回收
    /// </summary>
    private void BtnAutoCostOnClick()
    {
        // When diamonds are short, this defers to ProcessItemLack and sends no request. An amount
        // exactly equal to the price goes ahead.
        if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < biz.OneKeyAllDiamond)
        {
            Singleton<ItemManager>.Instance.ProcessItemLack(1);
            return;
        }
        biz.ResourceBackRewardsOneKey(2,ResourceBackRewardsDiamondCallBack);
    }

    /// <summary>
    /// 一键回收金币回调
    /// </summary>
    private void ResourceBackRewardsGoldCallBack(bool _isOk)
    {
        // Failure changes nothing. On success, the reward batch stored on the biz is shown in
        // AwardReceiveWin, and then InitInfo rebuilds the rows and totals.
        if (_isOk)
        {
            NetClient.GainItemBatch goldResource = biz.GetResourceBackRewardsOneKey();
            AwardReceiveBiz awardReceiveBiz = new AwardReceiveBiz(equipSet: goldResource._equip_set, itemSet: goldResource._item_set);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardReceiveBiz);
            InitInfo();
        }
    }

    /// <summary>
    /// 一键回收元宝回调
    /// </summary>
    private void ResourceBackRewardsDiamondCallBack(bool _isOk)
    {
        if (_isOk)
        {
            NetClient.GainItemBatch goldResourceOneKey = biz.GetResourceBackRewardsOneKey();
            AwardReceiveBiz awardReceiveBiz = new AwardReceiveBiz(equipSet: goldResourceOneKey._equip_set, itemSet: goldResourceOneKey._item_set);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardReceiveBiz);
            InitInfo();
        }
    }
    #endregion
    #endregion

    #region 接口实现

    /// <summary>
    /// 按下Esc按键时调用
    /// </summary>
    public bool OnEscapeClick()
    {
        // Escape is consumed only while the window is fully opened. Otherwise false is returned,
        // so the key is left unhandled here.
        if (this.windowState == WindowState.Opened)
        {
            BtnCloseOnClick();
            return true;
        }
        return false;
    }
    #endregion
}
