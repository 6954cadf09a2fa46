/*
 * Shows a confirmation window for one shop good and buys a single unit of it. OnInitGUI looks up
 * the child controls under Go_ItemPurchase. AddSubscribe takes the good from the window's biz
 * object and fills in the item slot, owned count, description and price. The buy listener is added
 * after opening and removed before closing. A click checks backpack capacity, asks the biz to
 * purchase one unit, and closes the window only if that succeeds; Escape also closes it while it
 * is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralShopPurchaseWin : UIBaseWindow, IEscapeClickHandler
{
    private ItemSlotCtrl itemSlot;
    private Text mTxtOwnItemNum;
    private Text mTxtDesc;
    private Image mImgCurrencyIcon;
    private Text mTxtCurrencyNum;
    private Button mBtnBuy;
    private GeneralShopPurchaseBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        var direct = transform.Find("Go_ItemPurchase").gameObject;
        var itemInfo = transform.Find("Go_ItemPurchase/Go_ItemInfo").gameObject;
        itemSlot = itemInfo.GetChildControl<ItemSlotCtrl>("Go_ItemBasic");
        mTxtOwnItemNum = itemInfo.GetChildControl<Text>("Go_ItemNum/Txt_Num");
        mTxtDesc = direct.GetChildControl<Text>("Go_ItemDes/Txt_Des");
        mImgCurrencyIcon = direct.GetChildControl<Image>("Go_Price/Img_Icon");
        mTxtCurrencyNum = direct.GetChildControl<Text>("Go_Price/Txt_Num");
        mBtnBuy = direct.GetChildControl<Button>("Btn_Confirm");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        mBtnBuy.onClick.AddListener(BtnBuy_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        mBtnBuy.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Both ShowGoodInfo and BtnBuy_OnClick use biz, so it is assigned here before the display
        // is filled.
        biz = windowBiz as GeneralShopPurchaseBiz;

        ShowGoodInfo(biz.good);
    }

    private void ShowGoodInfo(Good good)
    {
        itemSlot.Init(new Reward(good.itemId, 0, good.quantity));

        var itemRef = RefUniformItem.GetRefdata(good.itemId);
        mTxtOwnItemNum.text = Singleton<ItemManager>.Instance.GetItemNum(good.itemId).ToString();

        mTxtDesc.text = GetItemDescription(good.itemId);

        RefIcon.SetSprite(mImgCurrencyIcon, good.GetCurrencyIcon());
        // The price shown is for one unit, matching the Purchase(1) call on click.
        var cost = good.GetCostCurrencyNum(1);
        mTxtCurrencyNum.text = cost.ToString();
        // The price is green when the owned currency covers the cost, so a cost of 100 with 100
        // owned is green and with 99 owned is red.
        mTxtCurrencyNum.color = good.GetCurrencyOwn() >= cost ? Constant.CatColorGreen : Constant.CatColorRed;
    }

    private void BtnBuy_OnClick()
    {
        // Checking capacity first means a full backpack shows a tip and leaves the window open
        // without calling Purchase.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
        // When Purchase returns false the window stays open.
        if (!biz.Purchase(1)) return;

        Singleton<UIWindowController>.Instance.CloseWindow("GeneralShopPurchaseWin");
    }

    private string GetItemDescription(int _itemId)
    {
        var itemRef = RefUniformItem.GetRefdata(_itemId);
        switch (itemRef.ItemType)
        {
            case ItemType.UGCCardShard:
                var shardRef = RefUgcCardId.GetRefdataByUGCCardShardId(_itemId);
                var originalCardRef = RefUniformItem.GetRefdata(shardRef.itemId);
                var lang = GameMessage.GetLang(originalCardRef.Name);

                // shardCost stays 0 for any card type other than monster or trap.
                var shardCost = 0;
                switch (shardRef.cardType)
                {
                    case UGCCardType.MonsterCard:
                        shardCost = RefMosterCard.GetRefData(shardRef.ugcCardId, 0).cardCost;
                        break;
                    case UGCCardType.TrapCard:
                        shardCost = RefUGCTrap.GetRefData(shardRef.ugcCardId, 0).shardCost;
                        break;
                }

                // The format arguments are the shard cost followed by the original card's
                // localized name, passed three times.
                return GameMessage.GetLang(itemRef.Description, shardCost, lang, lang, lang);
            case ItemType.Rune:
                var str = string.Empty;
                var runeRef = RefRune.GetRefData(_itemId);
                // AttributeValue is read in step with AttributeType, one "name + value" line each,
                // ending in CRLF. An empty attribute list gives an empty description.
                for(int i = 0; i < runeRef.AttributeType.Count;i++)
                    str += StringUtil.StringBuild(GameMessage.GetLang(runeRef.AttributeType[i].ToString()), " + ", runeRef.AttributeValue[i], "\r\n"); 
                return str;
            default:
                return GameMessage.GetLang(itemRef.Description);
        }
    }

    #region ESC按键响应
    public bool OnEscapeClick()
    {
        // In any other window state it returns false, reporting the key press as not handled.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }
        return false;
    }
    #endregion 
}
