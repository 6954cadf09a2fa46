/*
 * Shows one resource-recovery entry (title, discounted reward, gold and diamond prices, reward
 * icon) and sends the claim request when a price button is pressed; ResolveItemProxy separately
 * fills an item icon, quality frame and count from a uniform item id. Awake finds the child
 * controls and wires the buttons, so InitInfo must run after it. InitInfo reads the entry's
 * discount from the shared RedemptionBiz and adds its prices to that biz's one-key totals. A click
 * checks the live balance and the resource cap, then asks the biz to claim, and the reward window
 * opens only on success.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ResolveItemProxy : MonoBehaviour
{
    Image imgIconBg;
    Image imgIcon;
    Text txtCount;
    Image imgQualityFrame;
    void Awake()
    {
        imgIconBg = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_Bg");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_Icon");
        txtCount = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        imgQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_Frame");
    }

    public void SetData(int _uniformId,int _count)
    {
        var itemRef=RefUniformItem.GetRefdata(_uniformId);

        // An unknown id hides the whole item. SetData never calls SetActive(true), so the object
        // stays hidden on a later call with a valid id until something else reactivates it.
        if (itemRef == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        RefIcon.SetSprite(imgIconBg, string.Format("equipQualityBG_{0}", itemRef.Quality));
        if (!string.IsNullOrEmpty(itemRef.Icon))
        {
            RefIcon.SetSprite(imgIcon, itemRef.Icon);
            // Only Normal and Shard set a frame sprite. Any other frame type, or an empty icon
            // name, leaves the icon and frame sprites as they were, but the count text is still
            // updated.
            switch((ItemFrameType)itemRef.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", itemRef.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", itemRef.Quality));
                    break;
            }
        }
        txtCount.text = _count.ToString();
    }
}

public class Go_RedemptionItem : MonoBehaviour
{
    private Text txtTitle;
    private Text txtDes;
    private Button btnDiamond;
    private Button btnCoin;
    private Text txtGlodNum;
    private Text txtDiamondNum;

    private Image imgBG;
    private Image imgIcon;
    private Image imgFrame;
    private Image imgGoldIcon;
    private Image imgDiamondIcon;

    /// <summary>
    /// Set by InitInfo. Both click handlers and both reward callbacks go through it, so they must
    /// not run before InitInfo.
    /// </summary>
    private RedemptionBiz biz;

    /// <summary>
    /// Recovery type id. It keys the discount, the config row and the cap check.
    /// </summary>
    private int index;

    /// <summary>
    /// These prices and the reward amount, after the discount, are cached by InitInfo for the click
    /// checks.
    /// </summary>
    private int goldCost;
    private int dimCost;
    private int rewardNum;

    void Awake()
    {
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Txt_Title");
        txtDes = UGUITool.GetChildControl<Text>(gameObject, "Txt_Des");
        btnDiamond = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_Diamond");
        btnCoin = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_Coin");
        txtGlodNum = UGUITool.GetChildControl<Text>(gameObject, "Go_BtnList/Btn_Coin/Go_Num/Txt_Num");
        txtDiamondNum = UGUITool.GetChildControl<Text>(gameObject, "Go_BtnList/Btn_Diamond/Go_Num/Txt_Num");

        imgBG = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Item0/Img_BG");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Item0/Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemList/Go_Item0/Img_Frame");
        imgGoldIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_BtnList/Btn_Coin/Go_Num/Img_Icon");
        imgDiamondIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_BtnList/Btn_Diamond/Go_Num/Img_Icon");

        btnDiamond.onClick.AddListener(BtnCostOnClick);
        btnCoin.onClick.AddListener(BtnFreeOnClick);
    }

    public void InitInfo(int _index,RedemptionBiz _biz)
    {
        index = _index;
        biz = _biz;
        // An index missing from the list gives discount 0, which makes both prices 0 and hides
        // both buttons.
        var discount = biz.GetDiscount(index);

        // The config row key combines the type and the team level: index 8 at team level 35 reads
        // row 835.
        var _refData = RefResourceBack.GetRefData(_index * 100 + Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        txtTitle.text = GameMessage.GetLang(_refData.name);
        // Rounded up: a base of 10 at discount 0.75 gives 7.5, shown as 8.
        rewardNum = Mathf.CeilToInt(_refData.dimRewardItemNum[0] * discount);
        txtDes.text = GameMessage.GetLang(_refData.des, rewardNum);

        // The gold cost rounds up, while the diamond cost below is truncated by the int cast: a
        // base of 10 at 0.75 gives 8 gold but 7 diamonds.
        goldCost = Mathf.CeilToInt(_refData.goldCost * discount);
        // InitInfo only adds to these totals, so calling it twice on the same biz counts this
        // entry twice.
        biz.OneKeyAllGold += goldCost;
        btnCoin.gameObject.SetActive(goldCost != 0);
        if (goldCost != 0)
        {
            txtGlodNum.text = goldCost.ToString();
            // Red text means the current balance can't cover the price. The click handler checks
            // the live balance again, so this colour is only a hint.
            txtGlodNum.color = (goldCost > Singleton<CurrencyMgr>.Instance.GoldCount.Value) ? Constant.CatColorRed : Constant.CatColorWhite;
        }

        dimCost = ((int)(_refData.dimCost * discount));
        biz.OneKeyAllDiamond += dimCost;
        btnDiamond.gameObject.SetActive(dimCost != 0);
        if (dimCost != 0)
        {
            txtDiamondNum.text = dimCost.ToString();
            txtDiamondNum.color = (dimCost > Singleton<CurrencyMgr>.Instance.DiamondCount.Value) ? Constant.CatColorRed : Constant.CatColorWhite;
        }

        // Only the first gold reward item is shown. With no ids, the icon, background and frame
        // keep their previous sprites.
        if (_refData.goldRwardItemIds.Count > 0)
        {
            var item = RefUniformItem.GetRefdata(_refData.goldRwardItemIds[0]);
            RefIcon.SetSprite(imgIcon, item.Icon);
            RefIcon.SetSprite(imgBG, "equipQualityBG_" + item.Quality);

            switch ((ItemFrameType)item.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgFrame, Constant.itemFrameKeySet[item.Quality]);
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgFrame, Constant.itemShardFrameKeySet[item.Quality]);
                    break;
            }

            // Pressing the frame opens the tip for this item, and releasing it closes the tip.
            imgFrame.AddMissingComponent<ImageAction>().SetPressEvent(0, () => GameMessage.OpenPressTips(item.ItemID), GameMessage.ClosePressTips);
        }
    }

    /// <summary>
    /// Diamond button: it checks the balance, then the cap on the recovered resource, and only then
    /// sends a claim with type 2.
    /// </summary>
    void BtnCostOnClick()
    {
        if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < dimCost)
        {
            // With too few diamonds, the shortage goes to ItemManager's lack handling and no
            // request is sent.
            Singleton<ItemManager>.Instance.ProcessItemLack(1);
            return;
        }
        else if (biz.IsMaxLimit(rewardNum, index))
        {
            GameMessage.TipsMessage(GameMessage.GetLang(biz.GetMaxLimitTip(index)), 200, 1);
            return;
        }
        biz.ResourceBackRewards(2, index, ResourceBackRewardsDiamondCallBack);
    }

    /// <summary>
    /// This runs only on success, because RedemptionBiz forwards only true. It shows the equipment
    /// and items from the latest single-claim batch.
    /// </summary>
    private void ResourceBackRewardsDiamondCallBack(bool _isOk)
    {
        if (_isOk)
        {
            var itemBatch = biz.GetResourceBackRewards();
            var awardReceiveBiz = new AwardReceiveBiz(null, itemBatch._equip_set, 
                itemBatch._item_set, null);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardReceiveBiz);
        }
    }

    /// <summary>
    /// Coin button: it runs the same checks against gold. A shortfall opens the purchase window
    /// instead of sending a request.
    /// </summary>
    void BtnFreeOnClick()
    {
        if (goldCost > Singleton<CurrencyMgr>.Instance.GoldCount.Value)
        {
            var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            var _biz = new ItemPurchaseBiz(shopData, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
            return;
        }
        else if (biz.IsMaxLimit(rewardNum, index))
        {
            GameMessage.TipsMessage(GameMessage.GetLang(biz.GetMaxLimitTip(index)), 200, 1);
            return;
        }
        // Type 1 is the gold claim, mirroring type 2 on the diamond button.
        biz.ResourceBackRewards(1, index,ResourceBackRewardsGoldCallBack);
    }

    private void ResourceBackRewardsGoldCallBack(bool _isOk)
    {
        if (_isOk)
        {
            var itemBatch = biz.GetResourceBackRewards();
            var awardReceiveBiz = new AwardReceiveBiz(null, itemBatch._equip_set, 
                itemBatch._item_set, null);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardReceiveBiz);
        }
    }
}
