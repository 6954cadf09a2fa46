/*
 * Draws one entry of an exchange shop: the item's slot, a quality effect, and its cost, with the
 * cost text coloured by whether the player holds enough of the cost item. DrawItem binds the child
 * controls once, then draws from RefEquipOrangeExchangeSet and RefUniformItem. It also subscribes
 * to ItemStackChangeEvent so the cost colour follows changes to the cost item. Clicking opens a
 * purchase window chosen by the item's type.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 单个物品
/// </summary>
public class GoodExchangeItem : MonoBehaviour
{
    ItemSlotCtrl itemSlot;
    Button btnPurchase;
    Image imgCurrency;
    Text txtCost;

    bool isAlreadyBindController = false;
    private int itemId;
    private GameObject goUIEffectPurple;
    private GameObject goUIEffectOrange;
    private GameObject goUIEffectRed;

    public void DrawItem(int _itemId)
    {
        //该物品ItemId
        itemId = _itemId;
        
        // Child lookups run only on the first draw; later calls reuse the cached references.
        if (!isAlreadyBindController)
            BindController();

        RefEquipOrangeExchangeSet refDataShop = RefEquipOrangeExchangeSet.GetRefData(_itemId);

        DrawBaseInfo(_itemId);
        DrawCurrency(refDataShop.CostItem, refDataShop.CostNum);
        
        // Removing before adding keeps a single click handler when the entry is redrawn for
        // another item.
        btnPurchase.onClick.RemoveAllListeners();
        btnPurchase.onClick.AddListener(BtnPurchase_OnClick);

        // Unsubscribing first keeps repeated DrawItem calls from stacking handlers. OnDisable
        // removes the handler, and only the next DrawItem adds it back.
        ItemManager.Instance.ItemStackChangeEvent -= OnItemStackChange;
        ItemManager.Instance.ItemStackChangeEvent += OnItemStackChange;
    }

    private void BindController()
    {
        itemSlot = gameObject.GetChildControl<ItemSlotCtrl>("Go_ItemIcon");
        UGUITool.IgnoreRaycast(itemSlot.gameObject);
        btnPurchase = GetComponent<Button>();

        imgCurrency = gameObject.GetChildControl<Image>("Go_Cost/Img_CostResource");
        txtCost = gameObject.GetChildControl<Text>("Go_Cost/Txt_CostNum");
        
        goUIEffectPurple = transform.Find("Go_UIEffect_Purple").gameObject;
        goUIEffectOrange = transform.Find("Go_UIEffect_Orange").gameObject;
        goUIEffectRed = transform.Find("Go_UIEffect_Red").gameObject;

        isAlreadyBindController = true;
    }

    private void DrawBaseInfo(int _itemId)
    {
        itemSlot.Init(_itemId, 1).ShowToolTip(false).ShowCount(false);

        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(_itemId);

        // Each effect is shown only when the item's quality equals its configured value, which
        // defaults to 0. The three checks are independent, so equal configured values turn on more
        // than one effect.
        int colorValueOrange = RefGeneral.GetIntValue("ShopItemEffectOrange",0);
        if (refUniformItem.Quality == colorValueOrange)
        {
            goUIEffectOrange.SetActive(true);
        }
        else
        {
            goUIEffectOrange.SetActive(false);
        }
        
        int colorValuePurple = RefGeneral.GetIntValue("ShopItemEffectPurple",0);
        if (refUniformItem.Quality == colorValuePurple)
        {
            goUIEffectPurple.SetActive(true);
        }
        else
        {
            goUIEffectPurple.SetActive(false);
        }
        
        int colorValueRed = RefGeneral.GetIntValue("ShopItemEffectRed",0);
        if (refUniformItem.Quality == colorValueRed)
        {
            goUIEffectRed.SetActive(true);
        }
        else
        {
            goUIEffectRed.SetActive(false);
        }
    }

    private void DrawCurrency(int _currencyId, int _need)
    {
        int have = ItemManager.Instance.GetItemNum(_currencyId);

        RefUniformItem refItem = RefUniformItem.GetRefdata(_currencyId);
        RefIcon.SetSprite(imgCurrency, refItem.Icon);

        txtCost.text = _need.ToString();
        // For example, holding 50 against a cost of 80 shows 80 in red; holding 80 or more shows
        // it in white.
        txtCost.color = have >= _need ? Constant.CatColorWhite : Constant.CatColorRed;
    }

    //监听消耗物品个数改变，改变界面 價格顏色
    private void OnItemStackChange(ItemStack _itemStack)
    {
        // itemId stays 0 until DrawItem has run, so events before that are ignored.
        if (itemId != 0)
        {
            RefEquipOrangeExchangeSet refDataShop = RefEquipOrangeExchangeSet.GetRefData(itemId);
            if (_itemStack.Item.UniformRefdata.ItemID == refDataShop.CostItem)
            {
                DrawCurrency(refDataShop.CostItem, refDataShop.CostNum);
            }
        }

    }

   //点击购买
    private void BtnPurchase_OnClick()
    {
        RefUniformItem refItem = RefUniformItem.GetRefdata(itemId);
        // Equip and Pyx items open the equipment purchase window. Any other type opens the generic
        // exchange window, with the shop type from the exchange set cast to ExchangeType.
        if (refItem.ItemType == ItemType.Equip||refItem.ItemType == ItemType.Pyx)
        {
            OrangeEquipPurchaseBiz equipPurchaseBiz = new OrangeEquipPurchaseBiz(itemId);
            UIWindowController.Instance.OpenWindow("OrangeEquipPurchaseWin", equipPurchaseBiz);
        }
        else
        {
            RefEquipOrangeExchangeSet refDataShop = RefEquipOrangeExchangeSet.GetRefData(itemId);
            
            ItemExchangeBiz itemExchangeBiz =new ItemExchangeBiz(itemId,(ExchangeType)refDataShop.ShopType);
            UIWindowController.Instance.OpenWindow("ItemExchangeWin", itemExchangeBiz);
        }
    }
    
    private void OnDisable()
    {
        ItemManager.Instance.ItemStackChangeEvent -= OnItemStackChange;
    }
}
