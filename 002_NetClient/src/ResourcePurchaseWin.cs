/*
 * Shows the convenient-buy window for one resource good, with a single-purchase button and a batch
 * button for up to the biz's maxNum purchases. AddSubscribe takes the ItemPurchaseBiz attached to
 * the window, loads the good, and binds its reactive values to the icon, remaining-times text,
 * button label and cost texts. Cost texts turn red when owned currency falls short, rechecked on
 * every cost or diamond change. Each button sets the count and total cost on the biz before
 * calling Buy. A ResourceBuyReturn message makes the biz recompute times and prices.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
public class ResourcePurchaseWin : UIBaseWindow, IEscapeClickHandler
{
    private Image itemIcon;
    private Text changeNum;
    private Text remainNum;
    private Text maxCanBuyNum;
    private Text onceUseCurrency;
    private Text btnMaxText;
    private Text maxUseCurrency;
    private Button btnMax;
    private Button btnOnce;
    private GameObject btnLayout;
    private GameObject btnMaxGroup;
    private ItemPurchaseBiz winBiz;

    /// <summary>
    /// 初始化组件
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        var purchaseRoot = gameObject.transform.Find("Go_Purchase").gameObject;
        itemIcon = UGUITool.GetChildControl<Image>(purchaseRoot, "Go_Purchase/Img_Item");
        changeNum = UGUITool.GetChildControl<Text>(purchaseRoot, "Go_Purchase/Txt_Num");
        remainNum = UGUITool.GetChildControl<Text>(purchaseRoot, "Go_Limit/Txt_Num");
        btnLayout = purchaseRoot.transform.Find("Go_BtnLayout").gameObject;
        btnMaxGroup = btnLayout.transform.Find("Go_Purchase5").gameObject;
        btnMax = UGUITool.GetChildControl<Button>(btnMaxGroup, "Btn_Purchase5");
        btnOnce = UGUITool.GetChildControl<Button>(btnLayout, "Go_Purchase/Btn_Purchase");
        btnMaxText = UGUITool.GetChildControl<Text>(btnMaxGroup, "Btn_Purchase5/Text");
        maxUseCurrency = UGUITool.GetChildControl<Text>(btnLayout, "Go_Purchase5/Go_Item/Txt_Num");
        onceUseCurrency = UGUITool.GetChildControl<Text>(btnLayout, "Go_Purchase/Go_Item/Txt_Num");
    }
    /// <summary>
    /// 注册的程序和事件
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners and the message handler added here are removed in OnPreClose, so reopening the
        // window does not stack them.
        btnMax.onClick.AddListener(BtnMaxOnClick);
        btnOnce.onClick.AddListener(BtnOnceOnClick);

        MsgSender.RegisterMsg(SendType.ResourceBuyReturn, OnResourceBuyReturn);
    }
    /// <summary>
    /// 添加的绑定
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        winBiz = windowBiz as ItemPurchaseBiz;
        // Runs once the shop request succeeds and shows how many items one purchase gives.
        winBiz.RefreshGoods(()=> {
            changeNum.text = winBiz.mBindGood.quantity.ToString();
        });
        subscribe.Add(winBiz.mItemId.Subscribe(x => OnItemIdChange(x)));
        // Both remaining counts feed the same handler, which reads the biz directly and ignores
        // the value it receives.
        subscribe.Add(winBiz.mCanBuyNum.Subscribe(x => OnRemainNumChange(x)));
        subscribe.Add(winBiz.onceCostCurrency.Subscribe(x => OnOnceCostCurrencyChange(x)));
        subscribe.Add(winBiz.maxCostCurrency.Subscribe(x => OnMaxCostCurrencyChange(x)));
        subscribe.Add(winBiz.canBuyNum.Subscribe(x => OnRemainNumChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondCountChange(x)));
    }
    private void OnOnceCostCurrencyChange(int cost)
    {
        onceUseCurrency.text = cost.ToString();
        OnBuyMaxNumChange();
    }
    private void OnMaxCostCurrencyChange(int cost)
    {
        maxUseCurrency.text = cost.ToString();
        OnBuyMaxNumChange();
    }

    /// <summary>
    /// ESC关闭窗口
    /// </summary>
    /// <returns></returns>
    public bool OnEscapeClick()
    {
        //兼容苹果返回键回调方法多次触发的问题
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 剩余购买次数变化整个界面变化
    /// </summary>
    /// <param name="remaining"></param>
    private void OnRemainNumChange(int remaining)
    {
        string result = string.Empty;
        remainNum.color = Color.clear;
        // Shows left/total, with the left count green while any remain and red at zero; with 3 of
        // 10 left it reads 3/10.
        if (winBiz.mCanBuyNum.Value > 0)
        {
            result = "<color=#00FF42>" + winBiz.mCanBuyNum.Value + "</color>" + "<color=#FFFFFF>/</color>" + "<color=#00FF42>" + winBiz.mBindGood.totalTimes + "</color>";
        }
        else
        {
            result = "<color=#ff0000>" + winBiz.mCanBuyNum.Value + "</color>" + "<color=#FFFFFF>/</color>" + "<color=#00FF42>" + winBiz.mBindGood.totalTimes + "</color>";
        }

        remainNum.text = result;
        btnMaxText.text = string.Format(RefLanguage.GetLanguage("$Win_ResourcePurchase_06").Content, winBiz.canBuyNum.Value);
        // Hidden when fewer than two purchases remain, because the batch would then buy no more
        // than the single button.
        if (winBiz.mCanBuyNum.Value < 2)
        {
            btnMaxGroup.SetActive(false);
        }
        else
        {
            if (!btnMaxGroup.activeSelf)
            {
                btnMaxGroup.SetActive(true);
            }
        }

    }
    /// <summary>
    /// 判断颜色
    /// </summary>
    private void OnBuyMaxNumChange()
    {
        // Checks owned currency against each cost separately; with 100 owned, a single cost of 20
        // stays white while a batch cost of 180 turns red.
        if (winBiz.mBindGood.GetCurrencyOwn() >= winBiz.onceCostCurrency.Value)
        {
            onceUseCurrency.color = Constant.CatColorWhite;
        }
        else
        {
            onceUseCurrency.color = Constant.CatColorRed;
        }
        if (winBiz.mBindGood.GetCurrencyOwn() >= winBiz.maxCostCurrency.Value)
        {
            maxUseCurrency.color = Constant.CatColorWhite;
        }
        else
        {
            maxUseCurrency.color = Constant.CatColorRed;
        }
    }
    /// <summary>
    /// 绑定的Id发生变化是设置界面
    /// </summary>
    /// <param name="itemId"></param>
    private void OnItemIdChange(int itemId)
    {
        // Hidden here and shown again by OnRemainNumChange when at least two purchases remain.
        btnMaxGroup.SetActive(false);
        var _itemData = RefUniformItem.GetRefdata(itemId);
        if (_itemData == null)
        {
            return;
        }
        RefIcon.SetSprite(itemIcon, _itemData.Icon);
        changeNum.text = winBiz.mBindGood.quantity.ToString(); ;
    }
    /// <summary>
    /// 购买最大的是
    /// </summary>
    private void BtnMaxOnClick()
    {
        //一次购买的数量
        winBiz.mBuyNum.Value = winBiz.canBuyNum.Value;
        // Replaces the cost CalcValue derived for the old count with the batch total, which is the
        // amount Buy checks against owned currency.
        winBiz.mCostCurrencyNum.Value = winBiz.maxCostCurrency.Value;
        winBiz.Buy();
    }
    /// <summary>
    /// 买一次的时候调用
    /// </summary>
    private void BtnOnceOnClick()
    {
        // minNum is 1, so this buys one purchase at the single-purchase price.
        winBiz.mBuyNum.Value = winBiz.minNum;
        winBiz.mCostCurrencyNum.Value = winBiz.mBuyNum.Value * winBiz.onceCostCurrency.Value;
        winBiz.Buy();
    }
    /// <summary>
    /// 购买成功后的回调
    /// </summary>
    /// <param name="_objs"></param>
    private void OnResourceBuyReturn(params object[] _objs)
    {
        // Refreshes times left, batch size and prices; the chosen count and the values CalcValue
        // set stay as they were.
        winBiz.setValueWithNum();
    }
    /// <summary>
    /// 钻石变化的时候如何处理
    /// </summary>
    /// <param name="diamondCount"></param>
    private void OnDiamondCountChange(int diamondCount)
    {
        OnBuyMaxNumChange();
    }


    /// <summary>
    /// 退出界面的时候注销的程序和事件
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnMax.onClick.RemoveAllListeners();
        btnOnce.onClick.RemoveAllListeners();

        // Unregistered before closing so later buy results no longer reach this window.
        MsgSender.UnregisterMsg(SendType.ResourceBuyReturn, OnResourceBuyReturn);
    }
}
