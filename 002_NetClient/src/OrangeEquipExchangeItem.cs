/*
 * Draws one entry in the orange-equipment exchange list: the item icon, the cost currency and
 * amount, and a click that opens the purchase window. Child controls are looked up once, on the
 * first DrawItem. DrawItem also subscribes to item stack changes and OnDisable unsubscribes, so
 * the cost colour refreshes only after a draw and while the entry is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 橙装转换界面背包道具预制控制器
/// </summary>
public class OrangeEquipExchangeItem : MonoBehaviour
{
    private ItemSlotCtrl itemSlot;
    private Button btnPurchase;
    private Image imgCurrency;
    private Text txtCost;
    /// <summary>
    /// Makes BindController run once per instance, so redrawing a reused entry skips the child
    /// lookups.
    /// </summary>
    private bool isAlreadyBindController = false;
    private int itemId = 0;

    public void DrawItem(int _itemId)
    {
        itemId = _itemId;
        if (!isAlreadyBindController)
        {
            BindController();
        }

        RefEquipOrangeExchangeSet refdata = RefEquipOrangeExchangeSet.GetRefData(_itemId);
        DrawBaseInfo(_itemId);  //橙装道具的头像
        DrawCurrency(refdata.CostItem, refdata.CostNum); //消耗道具的情况

        // Clearing first leaves exactly one click handler after repeated draws.
        btnPurchase.onClick.RemoveAllListeners();
        btnPurchase.onClick.AddListener(BtnPurchase_OnClick);

        // Removing before adding keeps a single subscription however often DrawItem runs.
        ItemManager.Instance.ItemStackChangeEvent -= OnItemStackChange;
        ItemManager.Instance.ItemStackChangeEvent += OnItemStackChange;
    }

    private void BindController()
    {
        itemSlot = gameObject.GetChildControl<ItemSlotCtrl>("Go_ItemIcon");
        UGUITool.IgnoreRaycast(itemSlot.gameObject);

        btnPurchase = gameObject.GetComponent<Button>();
        imgCurrency = gameObject.GetChildControl<Image>("Go_Cost/Img_CostResource");
        txtCost = gameObject.GetChildControl<Text>("Go_Cost/Txt_CostNum");

		isAlreadyBindController = true;
    }

    /// <summary>
    /// 显示道具图标和名称
    /// </summary>
    private void DrawBaseInfo(int _itemId)
    {
        itemSlot.Init(_itemId, 1)
                .ShowToolTip(false)
                .ShowCount(false);
    }

    /// <summary>
    /// 显示橙装转换需要的货币和数量，数量不足显示红色
    /// </summary>
    private void DrawCurrency(int _currencyId, int _need)
    {
        //橙装转换需要的物品数量
        int haveNum = ItemManager.Instance.GetItemNum(_currencyId);
        RefUniformItem refdata = RefUniformItem.GetRefdata(_currencyId);
        RefIcon.SetSprite(imgCurrency, refdata.Icon);

        txtCost.text = _need.ToString();
        // If 50 are needed, holding 49 shows red and holding 50 shows white.
        txtCost.color = haveNum >= (_need) ? Constant.CatColorWhite : Constant.CatColorRed;
    }

    void OnItemStackChange(ItemStack _itemStack)
    {
        // itemId is 0 until DrawItem has run.
        if (itemId != 0)
        {
            //刷新消耗货物数量
            RefEquipOrangeExchangeSet refdata = RefEquipOrangeExchangeSet.GetRefData(itemId);
            // Only a change to the cost item's stack redraws the cost.
            if (_itemStack.Item.UniformRefdata.ItemID == refdata.CostItem)
            {
                DrawCurrency(refdata.CostItem, refdata.CostNum);
            }
        }
    }

    /// <summary>
    /// 购买按钮点击，打开橙装转换购买界面
    /// </summary>
    private void BtnPurchase_OnClick()
    {
        //橙装转换
        OrangeEquipPurchaseBiz model = new OrangeEquipPurchaseBiz(itemId);
        UIWindowController.Instance.OpenWindow("OrangeEquipPurchaseWin", model, null);
    }

    void OnDisable()
    {
        // Re-enabling does not resubscribe; the next DrawItem does.
        ItemManager.Instance.ItemStackChangeEvent -= OnItemStackChange;
    }
}
