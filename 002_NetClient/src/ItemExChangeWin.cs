/*
 * Lets the player exchange a currency item for another item in a chosen quantity. All state lives
 * in an ItemExchangeBiz taken from windowBiz in AddSubscribe, which also fills the static display.
 * The slider and the plus/minus buttons only ask the biz to change selectedNum, and its
 * SelectNumChangeEvent drives OnSelectedNumChange to refresh the slider, count and total price.
 * Listeners are attached in OnAfterOpen and removed in OnPreClose, and a successful exchange
 * closes the window from its callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemExchangeWin : UIBaseWindow,IEscapeClickHandler
{
    //widget
    private ItemSlotCtrl itemSlot;
    private Text txtOwnCount;       //已拥有数量
    private Text txtDescription;    //说明
    private Image imgTotalCurrency; //兑换物品的图标
    private Text txtTotalPrice;     //兑换物品的价格

    private GameObject goSelectNum;
    private Text txtMinNum;
    private Text txtMaxNum;
    private Text txtSelectNum;
    private Slider sldNum;
    private Button btnAdd;
    private Button btnReduce;

    private Button btnExchagne;


    //bussiness
    private ItemExchangeBiz biz;    //物品兑换物品业务对象

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        itemSlot = gameObject.GetChildControl<ItemSlotCtrl>("Go_Content/Go_ItemInfo/Go_Icon");
        txtOwnCount = gameObject.GetChildControl<Text>("Go_Content/Go_ItemInfo/Go_Num/Txt_Num");
        txtDescription = gameObject.GetChildControl<Text>("Go_Content/Go_ItemDescription/Txt_Content");
        imgTotalCurrency = gameObject.GetChildControl<Image>("Go_Content/Go_Price/Go_Total/Img_Icon");
        txtTotalPrice = gameObject.GetChildControl<Text>("Go_Content/Go_Price/Go_Total/Txt_Num");

        goSelectNum = transform.Find("Go_Content/Go_SaleNum").gameObject;
        txtMinNum = gameObject.GetChildControl<Text>("Go_Content/Go_SaleNum/Go_Num/Btn_Minus/Txt_Num");
        txtMaxNum = gameObject.GetChildControl<Text>("Go_Content/Go_SaleNum/Go_Num/Btn_Add/Txt_Num");
        txtSelectNum = gameObject.GetChildControl<Text>("Go_Content/Go_SaleNum/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
        sldNum = gameObject.GetChildControl<Slider>("Go_Content/Go_SaleNum/Go_Num/Pgb_Num");
        btnAdd = gameObject.GetChildControl<Button>("Go_Content/Go_SaleNum/Go_Num/Btn_Add");
        btnReduce = gameObject.GetChildControl<Button>("Go_Content/Go_SaleNum/Go_Num/Btn_Minus");

        btnExchagne = gameObject.GetChildControl<Button>("Go_Content/Btn_Exchange");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // 'as' yields null for any other biz type, and every handler uses biz, so this window has
        // to be opened with an ItemExchangeBiz.
        biz = windowBiz as ItemExchangeBiz;
        IntWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Added on every opening and paired with RemoveAllListeners and the event unsubscription
        // in OnPreClose; without that pairing each reopening would add another copy.
        btnAdd.onClick.AddListener(BtnAdd_OnClick);
        btnReduce.onClick.AddListener(BtnReduce_OnClick);
        btnExchagne.onClick.AddListener(BtnPurchase_OnClick);
        sldNum.onValueChanged.AddListener(SliderSelectNum_OnValueChange);
        biz.SelectNumChangeEvent += OnSelectedNumChange;
    }

    protected override void OnPreClose()
    {
        btnAdd.onClick.RemoveAllListeners();
        btnReduce.onClick.RemoveAllListeners();
        btnExchagne.onClick.RemoveAllListeners();
        sldNum.onValueChanged.RemoveAllListeners();
        biz.SelectNumChangeEvent -= OnSelectedNumChange;
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void SliderSelectNum_OnValueChange(float _value)
    {
        // Rounds the float before passing it on; the biz decides whether to accept the value, and
        // the display is updated only through OnSelectedNumChange.
        int v = Mathf.RoundToInt(_value);
        biz.SelectExchangeNum(v);
    }

    private void BtnAdd_OnClick()
    {
        // Asks for one more than the current selection; any range limit is left to
        // SelectExchangeNum.
        biz.SelectExchangeNum(biz.selectedNum + 1);
    }

    private void BtnReduce_OnClick()
    {
        biz.SelectExchangeNum(biz.selectedNum - 1);
    }

    private void BtnPurchase_OnClick()
    {
        // A full backpack blocks the exchange with a tip before any cost test.
        if (ItemManager.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        int result = 0;
        //兑换代码
        if (biz.TestExchange(out result))
        {
            biz.Exchange(ExchangeCallBack);
        }
        else
        {
            switch (result)
            {
                case 1:
                    {
                        ItemManager.Instance.ProcessItemLack(biz.currencyId);
                        break;
                    }
            }
        }
    }

    private void OnSelectedNumChange()
    {
        // Mirrors the biz selection into the slider and label and recomputes the total; the price
        // turns red when owned currency is below it, e.g. 30 owned against a total of 50.
        sldNum.value = biz.selectedNum;
        txtSelectNum.text = biz.selectedNum.ToString();
        int totalPrice = biz.CalculateTotalPrice();
        txtTotalPrice.text = totalPrice.ToString();
        txtTotalPrice.color = biz.currencyNum < totalPrice ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    /// <summary>
    /// Runs from AddSubscribe: fills the slot, description and owned count, then sets the slider to
    /// whole numbers 1 to 10 and applies the same price colouring rule as OnSelectedNumChange.
    /// </summary>
    private void IntWindowInfo()
    {
        itemSlot.Init(biz.itemId, 1).ShowCount(false).ShowName(true).ShowToolTip(false);
        RefUniformItem item = RefUniformItem.GetRefdata(biz.itemId);
        txtDescription.text = GetItemDescription(biz.itemId);
        txtOwnCount.text = biz.ownNum.ToString();

        sldNum.wholeNumbers = true;
        sldNum.minValue = 1;
        sldNum.maxValue = 10;//最大兑换数量暂时设置成10，可修改
        sldNum.value = biz.selectedNum;
        txtSelectNum.text = biz.selectedNum.ToString();

        int totalPrice = biz.CalculateTotalPrice();
        txtTotalPrice.text = totalPrice.ToString();
        txtTotalPrice.color = biz.currencyNum < totalPrice ? Constant.CatColorRed : Constant.CatColorWhite;

        RefUniformItem currencyItem = RefUniformItem.GetRefdata(biz.currencyId);
        // The total-price icon is the currency item's icon.
        RefIcon.SetSprite(imgTotalCurrency, currencyItem.Icon);
    }

    private void ExchangeCallBack(bool _ok)
    {
        if (_ok == true)
        {
            // Only success closes the window; on failure it stays open with the current selection.
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
        }
    }

    /// <summary>
    /// Builds the description by item type. Card shards format the shard item's text with the shard
    /// cost and the card name passed three times. Runes get one 'attribute + value' line per
    /// attribute, each ending in CRLF. All other types use the plain localised description.
    /// </summary>
    private string GetItemDescription(int _itemId)
    {
        string result = string.Empty;
        RefUniformItem itemRef = RefUniformItem.GetRefdata(_itemId);


        switch (itemRef.ItemType)
        {
            //碎片类型的物品描述需要修改一下
            case ItemType.UGCCardShard:
                {
                    RefUgcCardId refUgcCardId = RefUgcCardId.GetRefdataByUGCCardShardId(_itemId);
                    RefUniformItem refUniformItem = RefUniformItem.GetRefdata(refUgcCardId.itemId);
                    string cardName = GameMessage.GetLang(refUniformItem.Name);
                    // Stays 0 when the card type is neither monster nor trap.
                    int shardCost = 0;
                    switch (refUgcCardId.cardType)
                    {
                        case UGCCardType.MonsterCard:
                            shardCost = RefMosterCard.GetRefData(refUgcCardId.ugcCardId, 0).cardCost;
                            break;
                        case UGCCardType.TrapCard:
                            shardCost = RefUGCTrap.GetRefData(refUgcCardId.ugcCardId).shardCost;
                            break;
                    }
                    result = GameMessage.GetLang(itemRef.Description, shardCost, cardName, cardName, cardName);
                    break;
                }
            case ItemType.Rune:
                {
                    string msg = string.Empty;
                    RefRune refRune = RefRune.GetRefData(_itemId);
                    // Pairs AttributeType and AttributeValue by index, so AttributeValue needs at
                    // least as many entries as AttributeType.
                    for (int i = 0; i < refRune.AttributeType.Count; i++)
                    {
                        msg += StringUtil.StringBuild(GameMessage.GetLang(refRune.AttributeType[i].ToString()),
                            " + ", refRune.AttributeValue[i], "\r\n");
                    }

                    result = msg;
                    break;
                }
            default:
                {
                    result = GameMessage.GetLang(itemRef.Description);
                    break;
                }
        }

        return result;
    }

    public bool OnEscapeClick()
    {
        // Same rule as the acquiring-way window: closes only while open, and returns false in any
        // other state.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }
        return false;
    }
}
