/*
 * A purchase window for one experience book, whose id is in the static ExpBookId. Before opening,
 * RefreshUI loads the book's config and shows its icon, name, experience and price. It also works
 * out how many books can be bought: the diamond balance divided by the unit price, capped by a
 * general limit. The plus and minus buttons and the slider all edit the shared curBuyNum, and each
 * keeps the slider position, the count text and the total price in step. Listeners are attached
 * after the window opens and removed before it closes. The buy button passes the id and the count
 * to ItemManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroAttributeExpbookPurchaseWin : UIBaseWindow, IEscapeClickHandler {

    #region
    private Image Img_Bg;                       //背景底
    private Image Img_Icon;                     //物品
    private Image Img_Frame;                    //物品边框
    private Text Txt_Name;                      //物品名称
    private Text Txt_Num_Exp;                   //物品经验值
    private Text Txt_Num_Unitprice;             //单价
    private Text Txt_Num_Totalprice;            //总价格
    private Slider Pgb_Num;                     //购买数量滑动条
    private Text Txt_Num_Buy;                   //当前购买数量
    private Button Btn_Add;                     //加
    private Button Btn_Minus;                   //减
    private Button Btn_Sale;                    //购买
    private Text Txt_Num_Max;                   //购买最大值
    private Text Txt_Num_Min;                   //购买最小值

    #endregion

    #region 数据
    //经验书id
    public static int ExpBookId = 101;
    //当前经验书配置
    private RefExpBook refData = null;
    //最大可购买数量
    private int MaxCanBuy = 0;
    //最小可购买数量
    private int MinCanBuy = 0;
    //当前购买数量
    private int curBuyNum = 0;

    /// <summary>
    /// Cleared around code that sets Pgb_Num.value, so Pgb_Num_OnValueChange does not recompute
    /// curBuyNum from the slider fraction, where truncation could give a different count.
    /// </summary>
    private bool isChange = true;    //是否改变当前购买数量.
    #endregion


	protected override void OnInitGUI () {
        base.OnInitGUI();

        // Every control is found by a fixed path inside the window prefab, so these paths must
        // match the prefab's hierarchy.
        Img_Bg        = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Icon/Img_Bg");
        Img_Icon      = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Icon/Img_Icon");
        Img_Frame     = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Icon/Img_Frame");
        Txt_Name      = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Name/Txt_Name");
        Txt_Num_Exp   = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Num/Txt_Num");
        Txt_Num_Unitprice = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SalePrice/Go_Sale/Txt_Num");
        Txt_Num_Totalprice = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SalePrice/Go_Total/Txt_Num");
        Pgb_Num       = UGUITool.GetChildControl<Slider>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Pgb_Num");
        Txt_Num_Buy = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
        Btn_Add       = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Btn_Add");
        Btn_Minus     = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Btn_Minus");
        Btn_Sale      = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttributeExpbookPurchase/Btn_Sale");
        Txt_Num_Max   = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Btn_Add/Txt_Num");
        Txt_Num_Min = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Btn_Minus/Txt_Num");

    }

    /// <summary>
    /// 窗口打开前执行
    /// </summary>
    protected override void OnPreOpen() {
        base.OnPreOpen();

        // RefreshUI runs before the listeners are added in OnAfterOpen, so its slider writes do
        // not reach Pgb_Num_OnValueChange.
        RefreshUI();
    }

    /// <summary>
    /// 窗口打开后执行
    /// </summary>
    protected override void OnAfterOpen() {
        base.OnAfterOpen();

        // Paired with the RemoveAllListeners calls in OnPreClose, so reopening the window does not
        // stack duplicate handlers.
        Btn_Add.onClick.AddListener(Btn_Add_OnClick);
        Btn_Minus.onClick.AddListener(Btn_Minus_OnClick);
        Btn_Sale.onClick.AddListener(Btn_Sale_OnClick);
        Pgb_Num.onValueChanged.AddListener(Pgb_Num_OnValueChange);
    }

    /// <summary>
    /// 关闭之前
    /// </summary>
    protected override void OnPreClose() {
        base.OnPreClose();

        Btn_Add.onClick.RemoveAllListeners();
        Btn_Minus.onClick.RemoveAllListeners();
        Btn_Sale.onClick.RemoveAllListeners();
        Pgb_Num.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// 通讯绑定
    /// </summary>
    protected override void AddSubscribe() {
        base.AddSubscribe();
    }

    #region 全局

    /// <summary>
    /// 系统弹窗返回
    /// </summary>
    /// <returns></returns>
    public bool OnEscapeClick() {
        // Handles Escape only while the window is fully open; returning true marks the key as
        // consumed.
        if (windowState == WindowState.Opened) {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeExpbookPurchaseWin", true);
            return true;
        }
        return false;
    }
    #endregion

    #region 控件方法

    /// <summary>
    /// 点击加，进行判断，增加购买数量
    /// </summary>
    private void Btn_Add_OnClick() {
        // With nothing buyable, MaxCanBuy and curBuyNum are both 0, so the click does nothing.
        if (curBuyNum + 1 <= MaxCanBuy) {
            curBuyNum++;

            isChange = false;
            // The slider stores the count as a fraction of the maximum, so 3 of 10 gives 0.3.
            Pgb_Num.value = curBuyNum / (float)MaxCanBuy;
            isChange = true;

            Txt_Num_Buy.text = curBuyNum.ToString();
            Txt_Num_Totalprice.text = (curBuyNum * refData.CostDiamond).ToString();
        }
    }

    /// <summary>
    /// 点击减，进行判断，减少购买数量
    /// </summary>
    private void Btn_Minus_OnClick() {
        // MinCanBuy is 1 whenever anything is buyable, so this button never takes the count down
        // to 0.
        if (curBuyNum - 1 >= MinCanBuy) {
            curBuyNum--;

            isChange = false;
            Pgb_Num.value = curBuyNum / (float)MaxCanBuy;
            isChange = true;

            Txt_Num_Buy.text = curBuyNum.ToString();
            Txt_Num_Totalprice.text = (curBuyNum * refData.CostDiamond).ToString();
        }
    }

    /// <summary>
    /// 点击购买按钮 购买经验书
    /// </summary>
    private void Btn_Sale_OnClick() {
        // The count is 0 only when RefreshUI found MaxCanBuy to be 0, and then the
        // diamond-shortage tip is shown instead of a purchase.
        if (curBuyNum == 0) {
            GameMessage.TipsMessage(GameMessage.GetLang("DiamondNotEnoughTip"), 200f, 1f);
            return;
        }
        Singleton<ItemManager>.Instance.BuyExpBook(ExpBookId, curBuyNum);
    }

    /// <summary>
    /// 滑动条 滑动时选择购买数量
    /// </summary>
    /// <param name="_value"></param>
    private void Pgb_Num_OnValueChange(float _value) {
        if (isChange) {
            // Maps the 0..1 slider onto 0..MaxCanBuy and truncates, so with a maximum of 10 a
            // value of 0.37 gives 3.7, which becomes 3.
            curBuyNum = (int)Mathf.Lerp(0, MaxCanBuy, _value);
            // Near the left end the count truncates to 0. It is raised to 1 and the slider snaps
            // to 1/MaxCanBuy. That write fires this handler again with isChange still true.
            if (curBuyNum < 1) {
                curBuyNum = 1;
                Pgb_Num.value = 1f/ MaxCanBuy;
                Txt_Num_Buy.text = curBuyNum.ToString();
                Txt_Num_Totalprice.text = (curBuyNum * refData.CostDiamond).ToString();
            }
            else {
                Txt_Num_Buy.text = curBuyNum.ToString();
                Txt_Num_Totalprice.text = (curBuyNum * refData.CostDiamond).ToString();
            }
        }
    }

    #endregion

    #region 刷新界面
    private void RefreshUI() {
        refData = RefExpBook.GetRefData(ExpBookId);

        //计算当前可买数量
        if (refData != null) {
            // Integer division floors the result, so 250 diamonds at 100 each allows 2 books.
            MaxCanBuy = Singleton<CurrencyMgr>.Instance.DiamondCount.Value/ refData.CostDiamond;
            // The general config limit also caps the maximum; its default of 0 makes nothing
            // buyable.
            MaxCanBuy = Mathf.Min(MaxCanBuy, RefGeneral.GetIntValue("ExpBookBuyLimitNum", 0));
            if (MaxCanBuy != 0) {
                MinCanBuy = 1;
            }
            else {
                MinCanBuy = 0;
            }

        }

        RefUniformItem uniformRef = RefUniformItem.GetRefdata(ExpBookId);
        //如果找不到,直接返回，不刷新窗口.
        if (uniformRef == null) {
            // If the item config is missing, no widget is updated and curBuyNum keeps its earlier
            // value.
            return;
        }
        RefIcon.SetSprite(Img_Bg, "equipQualityBG_" + uniformRef.Quality);
        RefIcon.SetSprite(Img_Icon, uniformRef.Icon);
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", uniformRef.Quality));
        Txt_Name.text = GameMessage.GetLang(uniformRef.Name);
        Txt_Num_Exp.text = refData.Exp.ToString();
        Txt_Num_Unitprice.text = refData.CostDiamond.ToString();
        // The total starts at one unit price.
        Txt_Num_Totalprice.text = (refData.CostDiamond).ToString();
        // When nothing can be bought, the slider is parked at 0 and locked so it cannot be
        // dragged.
        if (MinCanBuy == 0) {
            Pgb_Num.value = 0;
            Pgb_Num.interactable = false;
        }
        else {
            // The slider starts at the minimum, so with a maximum of 4 it sits at 0.25.
            Pgb_Num.value = (float)MinCanBuy / MaxCanBuy;
            Pgb_Num.interactable = true;
        }
        // The count starts at 1, or at 0 when nothing is buyable; the plus and minus buttons move
        // it between these bounds.
        curBuyNum = MinCanBuy;
        Txt_Num_Buy.text = MinCanBuy.ToString();
        Txt_Num_Max.text = MaxCanBuy.ToString();
        Txt_Num_Min.text = MinCanBuy.ToString();
    }
    #endregion
}
