/*
 * Shows an equipment-shard stack beside the equipment it composes into, and sends compose requests
 * for one or for all. OnPreOpen attaches the button listeners and calls RefreshWindow.
 * RefreshWindow reads the stack from RecycleBiz.compoundItemStack, fills both icons, and sets
 * oneCost and shardEnough. CompoundHandle checks those two fields before calling SendEquipCompose.
 * On success, CompoundSuccessHandler re-reads the stack, plays an effect on the equipment icon and
 * starts WaitShowItem, which closes the window and opens the reward window. OnPreClose removes the
 * listeners and stops that effect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using NetClient;

public class BackPackEquipCompoundWin : UIBaseWindow ,IEscapeClickHandler
{
    /// <summary>
    /// The stack being composed. RefreshWindow sets it from RecycleBiz and CompoundSuccessHandler
    /// replaces it after a compose. Its item id is sent to the server and to the acquiring-way
    /// window.
    /// </summary>
    private ItemStack equipShard;

    private GameObject goConnent;
    //装备
    private Image imgEquipIconBg;
    private Image imgEquipIcon;
    private Image imgEquipQualityFrame;
    private Text txtEquipName;

    //碎片
    private Image imgShardIconBg;
    private Image imgShardIcon;
    private Image imgShardQualityFrame;
    private Text txtShardName;
    private Text txtCompoundDesc;
    private Text txtShardNum;
    private Button btngoShard;

    private Button btnCompound;
    private Button btnCompoundAll;
    //1次价格
    private Text txtOnePrice;
    //多次价格
    private Text txtTotalPrice;

    //单价
    private int oneCost;

    //碎片是否足够
    private bool shardEnough = true;



    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goConnent = transform.Find("Go_EquipCompound").gameObject;
        //装备
        imgEquipIconBg = goConnent.GetChildControl<Image>("Go_Icon/Img_Bg");
        imgEquipIcon = goConnent.GetChildControl<Image>("Go_Icon/Img_Icon");
        imgEquipQualityFrame = goConnent.GetChildControl<Image>("Go_Icon/Img_Frame");
        txtEquipName = goConnent.GetChildControl<Text>("Go_Icon/Go_Name/Txt_Name");



        //碎片
        imgShardIconBg = goConnent.GetChildControl<Image>("Go_Shard/Img_Bg");
        imgShardIcon = goConnent.GetChildControl<Image>("Go_Shard/Img_Icon");
        imgShardQualityFrame = goConnent.GetChildControl<Image>("Go_Shard/Img_Frame");
        txtShardName = goConnent.GetChildControl<Text>("Go_Shard/Txt_Name");
        txtShardNum = goConnent.GetChildControl<Text>("Go_Shard/Txt_Num");
        txtCompoundDesc = goConnent.GetChildControl<Text>("Go_Arrow/Go_Tip/Txt_Tip");

        btnCompound = goConnent.GetChildControl<Button>("Btn_Compound");
        btngoShard = goConnent.GetChildControl<Button>("Go_Shard");
        //合成全部
        btnCompoundAll = goConnent.GetChildControl<Button>("Btn_Compound5");
 
        //单次合成需求
        txtOnePrice = goConnent.GetChildControl<Text>("Go_Cost/Txt_Num");
        //全部合成需求
        txtTotalPrice = goConnent.GetChildControl<Text>("Go_Cost5/Txt_Num");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Listeners are added on each open and all removed in OnPreClose, so reopening the window
        // does not stack handlers.
        btnCompound.onClick.AddListener(BtnCompound_OnClick);
        btnCompoundAll.onClick.AddListener(BtnCompoundAll_OnClick);
        btngoShard.onClick.AddListener(BtngoShard_OnClick);

        RefreshWindow();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnCompound.onClick.RemoveAllListeners();
        btnCompoundAll.onClick.RemoveAllListeners();
        btngoShard.onClick.RemoveAllListeners();
        // Stops the E_Resolve_1 effect that CompoundSuccessHandler starts on the equipment icon.
        Singleton<SFXPlay>.Instance.Stop(imgEquipIcon.gameObject, "E_Resolve_1");
    }

    /// <summary>
    /// 刷新合成面板界面
    /// </summary>
    private void RefreshWindow()
    {
        // With no stack in RecycleBiz the window keeps what it showed last. The later early
        // returns likewise leave every field after them untouched, so a missing RefEquipShard row
        // leaves oneCost at its previous value.
        equipShard = RecycleBiz.compoundItemStack;
        if (equipShard == null)
            return;

        //碎片信息
        RefUniformItem shardRef = equipShard.Item.UniformRefdata;
        RefIcon.SetSprite(imgShardIconBg, string.Format("equipQualityBG_{0}", shardRef.Quality));
        if (!string.IsNullOrEmpty(shardRef.Icon))
        {
            RefIcon.SetSprite(imgShardIcon, shardRef.Icon);
            // Only the Normal and Shard frame types set a frame sprite; any other value leaves the
            // previous frame image in place.
            switch (shardRef.FrameType)
            {
                case (int)ItemFrameType.Normal:
                    RefIcon.SetSprite(imgShardQualityFrame, string.Format("equipQualityFrame_{0}", shardRef.Quality));
                    break;
                case (int)ItemFrameType.Shard:
                    RefIcon.SetSprite(imgShardQualityFrame, string.Format("shardQualityFrame_{0}", shardRef.Quality));
                    break;
            }
        }
        txtShardName.text = GameMessage.GetLang(shardRef.Name);
        txtShardNum.text = equipShard.Count.ToString();


        //装备
        RefEquipShard refeqip = RefEquipShard.GetRefdata(shardRef.ItemID);//碎片id（道具id）
        if (refeqip == null)
            return;

        oneCost = refeqip.CostGold;//合成需要金币
        txtCompoundDesc.text = "<color=yellow>" + string.Format(GameMessage.GetLang("CompoundItem"), refeqip.ShardCount) + "</color>";
        // The single-compose price is red when current gold is below it, white otherwise.
        txtOnePrice.text = (Singleton<CurrencyMgr>.Instance.GoldCount.Value < oneCost ? "<color=red>" : "<color=white>") + oneCost + "</color>";

        //合成次数,碎片够几次合成
        int compoundCount = equipShard.Count.Value / refeqip.ShardCount;
        // compoundCount is how many composes the shards cover, and goldEnough is how many the gold
        // covers.
        int goldEnough = Singleton<CurrencyMgr>.Instance.GoldCount.Value / oneCost;
        // The count is checked against zero only, so one shard is enough to pass the check in
        // CompoundHandle.
        shardEnough = equipShard.Count.Value > 0;

        // The total price uses the smaller of the two counts, but at least 1. Example: 25 shards
        // with ShardCount 10 gives 2, and 500 gold with CostGold 100 gives 5, so 100 × 2 = 200 is
        // shown. With only 50 gold, goldEnough is 0, Max lifts it to 1, and 100 is shown in red.
        int oneCostIndex = refeqip.CostGold * Mathf.Max(1, Mathf.Min(compoundCount, goldEnough));
        txtTotalPrice.text = (Singleton<CurrencyMgr>.Instance.GoldCount.Value < oneCostIndex ? "<color=red>" : "<color=white>") + oneCostIndex + "</color>";

        //合成对应装备信息
        RefUniformItem reqip = RefUniformItem.GetRefdata(refeqip.EquipID);//获取可合成装备信息
        // The equipment side comes from RefEquipShard.EquipID; without that row the equipment icon
        // and name keep their previous contents.
        if (reqip == null)
            return;

        RefIcon.SetSprite(imgEquipIconBg, string.Format("equipQualityBG_{0}", reqip.Quality));
        if (!string.IsNullOrEmpty(reqip.Icon))
        {
            RefIcon.SetSprite(imgEquipIcon, reqip.Icon);
            switch (reqip.FrameType)
            {
                case (int)ItemFrameType.Normal:
                    RefIcon.SetSprite(imgEquipQualityFrame, string.Format("equipQualityFrame_{0}", reqip.Quality));
                    break;
                case (int)ItemFrameType.Shard:
                    RefIcon.SetSprite(imgEquipQualityFrame, string.Format("shardQualityFrame_{0}", reqip.Quality));
                    break;
            }
        }
        txtEquipName.text = GameMessage.GetLang(reqip.Name);
    }


    private void BtngoShard_OnClick()
    {
        // ClosedWin is added to the acquiring-way window's close action, so this window opens
        // again when that one closes. ItemId is assigned before OpenWindow is called, and this
        // window closes right after.
        ItemAcquiringWayWin.ClosedAction += ClosedWin;
        ItemAcquiringWayWin.ItemId = equipShard.Item.UniformRefdata.ItemID;
        Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null);
        Singleton<UIWindowController>.Instance.CloseWindow("BackPackEquipCompoundWin");
    }


    private void ClosedWin()
    {
		// Reopening runs OnPreOpen again, which re-reads RecycleBiz.compoundItemStack and
		// refreshes the fields.
		Singleton<UIWindowController>.Instance.OpenWindow("BackPackEquipCompoundWin", null);
    }

    private void BtnCompound_OnClick()
    {
        CompoundHandle(false);
    }

    private void BtnCompoundAll_OnClick()
    {
        CompoundHandle(true);
    }

    /// <summary>
    /// 合成处理
    /// </summary>
    /// <param name="total">一次合成or合成全部</param>
    private void CompoundHandle(bool total)
    {
        // Gold is checked before shards, and only against the single price oneCost, even for
        // compose-all. With too little gold, ResourcePurchaseWin opens with an ItemPurchaseBiz
        // built from the shop data and 4004, and no request is sent.
        if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < oneCost)
        {
            var iShopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz itemPirchaseBiz = new ItemPurchaseBiz(iShopData, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPirchaseBiz);
            return;
        }
        else if (!shardEnough)
        {
            GameMessage.TipsMessage("RobShardNotEnough", 200f);
            return;
        }

        var recycleModel = Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>();
        // The shard's item id is sent as a ushort, so it must fit 0–65535. total selects
        // compose-all, and CompoundSuccessHandler is passed as the callback.
        recycleModel.SendEquipCompose((ushort)equipShard.Item.UniformRefdata.ItemID, total, CompoundSuccessHandler);
    }

    /// <summary>
    /// 合成成功，请求碎片信息，显示奖励
    /// </summary>
    private void CompoundSuccessHandler(GainItemBatch gainItemBatch)
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CompoundSucTips"), 200f);

        // Re-reads the shard stack by item id from ItemManager, so equipShard follows the count
        // left after composing.
        Singleton<ItemManager>.Instance.EquipShardDict.TryGetValue(equipShard.Item.UniformRefdata.ItemID,out equipShard);
		
        // The composed equipment in the batch is added to ItemManager before the reward window
        // shows it.
        Singleton<ItemManager>.Instance.AddEquipList(gainItemBatch._equip_set);

        Singleton<SFXPlay>.Instance.PlayUIEffect(imgEquipIcon.gameObject, "E_Resolve_1", 1f, true, winInfo.windowType);

        // The coroutine is started by its name string with the batch as argument, so renaming
        // WaitShowItem breaks this call at runtime, not at compile time.
        StartCoroutine("WaitShowItem", gainItemBatch);
    }

    IEnumerator WaitShowItem(GainItemBatch gainItemBatch)
    {
        // Waits for the CompoundEffectLast general value, with 1f as the fallback argument, so the
        // effect plays before the window closes.
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("CompoundEffectLast", 1f));

        Singleton<UIWindowController>.Instance.CloseWindow("BackPackEquipCompoundWin");
        AwardReceiveBiz awardReceiveBiz = new AwardReceiveBiz(gainItemBatch._hero_set, gainItemBatch._equip_set, gainItemBatch._item_set);
        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardReceiveBiz);
    }

    /// <summary>
    /// Returns true only when the window was open and is now being closed; otherwise it returns
    /// false and does nothing.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
}
