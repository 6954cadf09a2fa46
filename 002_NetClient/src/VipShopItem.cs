/*
 * DrawGood keeps the good, binds the child controls on its first call only, fills the slot,
 * currency icon, unit cost and sold-out mark, and rewires the button. A click stops with a tip
 * when the good is sold out or costs more than the currency owned; otherwise it buys one, and the
 * callback refreshes only the sold-out mark.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One good of the VIP shop: its item, its price for one and a click that buys one. Controls are
/// looked up on the first draw.
/// </summary>
public class VipShopItem : MonoBehaviour
{
    ItemSlotCtrl itemSlot;
    Button btnPurchase;
    Image imgCurrency;
    Text txtCost;
    GameObject goSoldOut;

    bool isAlreadyBindController = false;
    Good good;

    public void DrawGood(Good _good)
    {
        good = _good;
        if (!isAlreadyBindController)
            BindController();

        itemSlot.Init(good.itemId, good.quantity).ShowToolTip(false).ShowCount(good.quantity > 1);
        RefIcon.SetSprite(imgCurrency, good.GetCurrencyIcon());
        txtCost.text = good.GetCostCurrencyNum(1).ToString();
        goSoldOut.SetActive(IsSoldOut());

        // Clearing first keeps each redraw from adding another handler, which would run a purchase
        // once per added handler on a single click.
        btnPurchase.onClick.RemoveAllListeners();
        btnPurchase.onClick.AddListener(BtnPurchase_OnClick);
    }

    private void BindController()
    {
        itemSlot = gameObject.GetChildControl<ItemSlotCtrl>("Go_ItemIcon");
        UGUITool.IgnoreRaycast(itemSlot.gameObject);
        btnPurchase = GetComponent<Button>();
        imgCurrency = gameObject.GetChildControl<Image>("Go_Cost/Img_CostResource");
        txtCost = gameObject.GetChildControl<Text>("Go_Cost/Txt_CostNum");
        goSoldOut = transform.Find("Go_SoldOut").gameObject;
        isAlreadyBindController = true;
    }

    private bool IsSoldOut()
    {
        // A good with no buy limit never sells out; with a limit, buyTimes 5 of totalTimes 5 shows
        // the mark.
        return good.buyLimit != GoodBuyLimit.None && good.buyTimes >= good.totalTimes;
    }

    private void BtnPurchase_OnClick()
    {
        if (IsSoldOut())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ShopSoldOutTip"), 200, 1f);
            return;
        }
        if (good.GetCostCurrencyNum(1) > good.GetCurrencyOwn())
        {
            RefUniformItem refData = RefUniformItem.GetRefdata((int)good.currencyType);
            GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("CurrencyNotEnough").Content,
                RefLanguage.GetLanguage(refData.Name).Content), 200f, 1f);
            return;
        }
        good.Purchase(1, (bool _ok) =>
        {
            if (_ok && good != null)
            {
                goSoldOut.SetActive(IsSoldOut());
            }
        });
    }
}
