/*
 * Lets the player choose how many items of a stack to sell, then sends the sale. RefreshWindow
 * reads the stack from RecycleBiz.saleItemStack, sets the unit price and a range of 1 to the stack
 * count, and fills the icon and name. The add and reduce buttons change curNum and move the
 * slider, and the slider handler turns its 0–1 value back into curNum and the total price.
 * OnBtnSellClick sends curNum to SendSellItem, asking for confirmation first on high-quality
 * equipment. ResolveSuccessHandler shows the returned quantity and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using NetClient;

public class BackPackItemSaleWin : UIBaseWindow, IEscapeClickHandler
{
    private Image imgIconBg;
    private Image imgIcon;
    private Image imgQualityFrame;
    private Text txtName;
    private Text txtCount;
    private Button btnSell;
    private Text txtOnePrice;
    private Text txtTotalPrice;
    private Slider sldNum;
    private Text txtMaxNum;
    private Text txtCurNum;
    private Button btnAdd;
    private Button btnReduce;

    /// <summary>
    /// Count to sell, kept between 1 and maxNum by the buttons and the slider handler.
    /// </summary>
    private int curNum;
    /// <summary>
    /// Stack count read at open, the upper end of the range.
    /// </summary>
    private int maxNum;
    private int onePriceNum;

    private ItemStack itemStack;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        imgIconBg = gameObject.GetChildControl<Image>("Go_BackPackItemSale/Go_ItemInfo/Go_Icon/Img_Bg");
        imgIcon = gameObject.GetChildControl<Image>("Go_BackPackItemSale/Go_ItemInfo/Go_Icon/Img_Icon");
        imgQualityFrame = gameObject.GetChildControl<Image>("Go_BackPackItemSale/Go_ItemInfo/Go_Icon/Img_Frame");
        txtName = gameObject.GetChildControl<Text>("Go_BackPackItemSale/Go_ItemInfo/Go_Name/Txt_Name");
        txtCount = gameObject.GetChildControl<Text>("Go_BackPackItemSale/Go_ItemInfo/Go_Num/Txt_CountConent");
        txtOnePrice = gameObject.GetChildControl<Text>("Go_BackPackItemSale/Go_SalePrice/Go_Sale/Txt_Num");
        txtTotalPrice = gameObject.GetChildControl<Text>("Go_BackPackItemSale/Go_SalePrice/Go_Total/Txt_Num");
        btnSell = gameObject.GetChildControl<Button>("Go_BackPackItemSale/Btn_Sale");
        sldNum = gameObject.GetChildControl<Slider>("Go_BackPackItemSale/Go_SaleNum/Go_Num/Pgb_Num");
        btnAdd = gameObject.GetChildControl<Button>("Go_BackPackItemSale/Go_SaleNum/Go_Num/Btn_Add");
        btnReduce = gameObject.GetChildControl<Button>("Go_BackPackItemSale/Go_SaleNum/Go_Num/Btn_Minus");
        txtMaxNum = gameObject.GetChildControl<Text>("Go_BackPackItemSale/Go_SaleNum/Go_Num/Btn_Add/Txt_Num");
        txtCurNum = gameObject.GetChildControl<Text>("Go_BackPackItemSale/Go_SaleNum/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Listeners are added before RefreshWindow, so the slider move inside it already runs
        // OnSldValueChange, which fills the total price.
        btnSell.onClick.AddListener(OnBtnSellClick);
        btnAdd.onClick.AddListener(OnAddClick);
        btnReduce.onClick.AddListener(OnReduceClick);
        sldNum.onValueChanged.AddListener(OnSldValueChange);

        RefreshWindow();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnAdd.onClick.RemoveAllListeners();
        btnReduce.onClick.RemoveAllListeners();
        btnSell.onClick.RemoveAllListeners();
        sldNum.onValueChanged.RemoveAllListeners();
    }

    private void RefreshWindow()
    {
        itemStack = RecycleBiz.saleItemStack;
        if (itemStack == null)
            return;

        RefUniformItem refUniformItemData = itemStack.Item.UniformRefdata;
        // The sell button is shown only for items whose Putable flag is set.
        btnSell.gameObject.SetActive(refUniformItemData.Putable);

        onePriceNum = refUniformItemData.Price;
        // Starts at one item, so the total equals the unit price until the count changes.
        curNum = 1;
        maxNum = itemStack.Count.Value;

        txtOnePrice.text = onePriceNum.ToString();
        txtTotalPrice.text = (onePriceNum * curNum).ToString();
        txtMaxNum.text = maxNum.ToString();

        RefreshCurSelectNum();
        
        RefIcon.SetSprite(imgIconBg, string.Format("equipQualityBG_{0}", refUniformItemData.Quality));
        RefIcon.SetSprite(imgIcon, refUniformItemData.Icon);
        switch (refUniformItemData.FrameType)
        {
            case (int)ItemFrameType.Normal:
                RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", refUniformItemData.Quality));
                break;
            case  (int)ItemFrameType.Shard:
                RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", refUniformItemData.Quality));
                break;
        }
        txtName.color = Constant.QualityColor[refUniformItemData.Quality];
        txtName.text = RefLanguage.GetLanguage(refUniformItemData.Name).Content;
        txtCount.text = itemStack.Count.ToString();
    }

    private void OnBtnSellClick()
    {
        var recycleModel = Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>();
        bool equip = itemStack.Item.UniformRefdata.ItemType == ItemType.Equip;

        // Equipment of quality 4 or more goes through a confirm box. One callback does nothing,
        // and the other sends the same sale as the lines below.
        if (equip && itemStack.Item.UniformRefdata.Quality >= 4)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("UnCommonEquipSaleTip"),GameMessage.GetLang("Cancel"),GameMessage.GetLang("Confirm"),()=> { }, () =>
            {
                int itemId1 = !equip ? itemStack.Item.UniformRefdata.ItemID : ((HeroEquip)itemStack).InstanceId;
                recycleModel.SendSellItem((ushort)itemId1, (ushort)curNum, equip, ResolveSuccessHandler);
            });
            return;
        }      
        // Equipment is identified by its HeroEquip instance id, other items by their item id. Id
        // and count are both sent as ushort, so each must fit 0–65535.
        int itemId = !equip ? itemStack.Item.UniformRefdata.ItemID : ((HeroEquip)itemStack).InstanceId;
        recycleModel.SendSellItem((ushort)itemId, (ushort)curNum, equip, ResolveSuccessHandler);
    }

    private void ResolveSuccessHandler(OtherItem2 item)
    {
        // The quantity from the reply is shown as a floating notice at the UI root's position,
        // then the window closes.
        GameMessage.NotifyMessage(item._quantity.ToString() ,SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.position, 5, SingletonMonoBehaviour<UIRootTwoD>.Instance.mCamera);

        Singleton<UIWindowController>.Instance.CloseWindow("BackPackItemSaleWin");
    }

    private void OnAddClick()
    {
        curNum += 1;
        // Add stops at maxNum. The slider move in RefreshCurSelectNum raises OnSldValueChange,
        // which updates the total price.
        curNum = Mathf.Min(curNum, maxNum);
        RefreshCurSelectNum();
    }

    private void OnReduceClick()
    {
        curNum -= 1;
        // Reduce stops at 1. At 1 the slider value does not change, so no change event follows.
        curNum = Mathf.Max(1, curNum);
        RefreshCurSelectNum();
    }

    private void RefreshCurSelectNum()
    {
        txtCurNum.text = curNum.ToString();
        // Maps curNum onto the slider's 0–1 range; for example, 2 of 3 gives about 0.6667.
        sldNum.value = curNum / (float)maxNum;
    }

    private void OnSldValueChange(float _value)
    {
        // Scales the slider value back to a count. The 0.01 absorbs float error, so a product such
        // as 1.9999998 for 2 of 3 truncates to 2, not 1.
        curNum  = (int)(sldNum.value * maxNum + 0.01);
        // Dragging to the left end gives 0. curNum is put back to 1 and the slider moved to
        // 1/maxNum, which raises this handler again with a count of 1.
        if (curNum < 1)
        {
            curNum = Mathf.Max(curNum, 1);
            RefreshCurSelectNum();
            return;
        }
        curNum  = Mathf.Max(curNum, 1);
        txtCurNum.text = curNum.ToString();
        txtTotalPrice.text = (curNum * onePriceNum).ToString();
    }

    /// <summary>
    /// Returns true only when the window was open and is now being closed.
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
