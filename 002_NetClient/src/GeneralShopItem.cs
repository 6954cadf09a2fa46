/*
 * Drives one cell of the general shop list. Awake caches child widgets by path; InitCtrl binds a
 * Good and the shop logic, subscribes to the reactive count of the currency that good costs, draws
 * the cell through ShowGoodItem and wires the click handler. While enabled, every
 * GeneralShopBuyReturn message re-runs ShowBuyTips to refresh the bought, limit and sold-out
 * markers. OnDisable unregisters, disposes the currency subscriptions and strips the button
 * listeners, so after re-enabling nothing reacts until InitCtrl is called again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

public class GeneralShopItem : MonoBehaviour
{

    Text mTxtGoodName;              //商品名
    Image mImgGoodIcon;             //商品Icon
    Image mImgQualityFrame;         //商品Frame
    Text mTxtNum;                     //商品物品数量
    Text mTxtBuyLimit;               //限购信息,可购买次数
    Image mImgCostCurrency;          //消耗商品
    Text mTxtCostCurrencyNum;        //消耗商品数量
    Image mImgItemBg;                //商品名背景

    GameObject mGoHasBuy;            //已购买
    GameObject mGoImgNumBg;         //数量物品信息Icon
    Image imgFree;                  //免费
    Text txtFree;                   //免费Text
    GameObject goSlodOut;            //售罄

    GameObject goUIEffectPurple;    //紫色特效
    GameObject goUIEffectOrange;    //橙色特效
    GameObject goUIEffectRed;       //红色特效 

    Good mBindGood;                  //绑定的商品实体

    Button btnPurchase;              //购买按钮

    GeneralShopBiz mGeneralShopBiz;   //商店业务逻辑

    /// <summary>
    /// Holds the currency subscriptions made in InitCtrl. Each InitCtrl call adds one entry, and
    /// they are released only in OnDisable.
    /// </summary>
    List<System.IDisposable> subscribe = new List<System.IDisposable>();

    /// <summary>
    /// All lookups are relative to this GameObject. The transform.Find(...).gameObject calls throw
    /// if a path is missing, and the purchase Button must sit on this same GameObject.
    /// </summary>
    private void Awake()
    {
        mTxtGoodName = UGUITool.GetChildControl<Text>(gameObject, "Txt_ItemName");
        mImgQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemFrame");
        mImgGoodIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemIcon");
        mTxtNum = UGUITool.GetChildControl<Text>(gameObject, "Img_ItemFrame/Img_NumBg/Txt_Num");
        mGoImgNumBg = transform.Find("Img_ItemFrame/Img_NumBg").gameObject;
        mTxtBuyLimit = UGUITool.GetChildControl<Text>(gameObject, "Txt_PurchaseLimit");
        mImgCostCurrency = UGUITool.GetChildControl<Image>(gameObject, "Img_CostResource");
        mTxtCostCurrencyNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_CostNum");
        mImgItemBg = UGUITool.GetChildControl<Image>(gameObject, "Img_BackGround");

        mGoHasBuy = transform.Find("HasBuy").gameObject;
        imgFree = UGUITool.GetChildControl<Image>(gameObject, "Img_Free");
        txtFree = UGUITool.GetChildControl<Text>(gameObject, "Img_CostBg/Txt_Free");
        goSlodOut = transform.Find("Go_SoldOut").gameObject;

        btnPurchase = GetComponent<Button>();

        goUIEffectPurple = transform.Find("Go_UIEffect_Purple").gameObject;
        goUIEffectOrange = transform.Find("Go_UIEffect_Orange").gameObject;
        goUIEffectRed = transform.Find("Go_UIEffect_Red").gameObject;

    }

    private void OnEnable()
    {
        // Registered per enable and removed in OnDisable, so a disabled cell ignores purchase
        // results.
        MsgSender.RegisterMsg(SendType.GeneralShopBuyReturn, OnBuyReturn);
    }

    private void OnDisable()
    {
        MsgSender.UnregisterMsg(SendType.GeneralShopBuyReturn, OnBuyReturn);

        // Disposes every subscription and then empties the list, so a later InitCtrl starts from
        // no subscriptions.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
        // Removes OnClick as well, so the cell cannot be bought from again until InitCtrl re-adds
        // it.
        btnPurchase.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    /// <param name="good">商品</param>
    /// <param name="generalShopBiz">商店业务逻辑</param>
    public void InitCtrl(Good good, GeneralShopBiz generalShopBiz)
    {
        // Must run before any other method here is reached, since ShowGoodItem, OnClick,
        // ShowBuyTips and OnCurrencyChange all read mBindGood without a null check.
        mBindGood = good;               //绑定当前商品信息
        mGeneralShopBiz = generalShopBiz;

        // Only the eight listed currency types get a subscription. Any other type adds nothing,
        // and the price colour is then never updated by OnCurrencyChange.
        switch (mBindGood.currencyType)
        {
            case CurrencyType.TowerCoin:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.TowerCoin.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.DuelistCoin:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.DuelistCoin.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.Reputation:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.Diamond:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.Gold:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.MagicSpar:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.MagicSpar.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.CloudIron:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.CloudIron.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
            case CurrencyType.GuildMedal:
                subscribe.Add(Singleton<CurrencyMgr>.Instance.GuildMedal.Subscribe((x) => { OnCurrencyChange(x); }));
                break;
        }
        ShowGoodItem();


        // Clearing first keeps exactly one OnClick handler even when InitCtrl runs several times
        // on the same cell.
        btnPurchase.onClick.RemoveAllListeners();
        btnPurchase.onClick.AddListener(OnClick);                                               //购买按钮函数

    }
    //显示商品的信息，数量，购买数量，消耗资源，品阶框，物品Icon
    private void ShowGoodItem()
    {
        mTxtGoodName.text = mBindGood.name;

        // Icon, quality and frame type come from the item table keyed by itemId. The show-limit
        // flag later comes from the goods table keyed by the good's own id.
        RefUniformItem regUniformItem = RefUniformItem.GetRefdata(mBindGood.itemId);
        RefIcon.SetSprite(mImgGoodIcon, regUniformItem.Icon);

        // Each of the three effects is on only when the item quality equals a configured quality
        // value, with 0 used if the key is absent. For example, if ShopItemEffectOrange is 5 and
        // Quality is 5, the orange effect shows. The purple and red effects show too only if their
        // keys also hold 5.
        int isOrange = RefGeneral.GetIntValue("ShopItemEffectOrange", 0);
        if (regUniformItem.Quality == isOrange)
        {
            goUIEffectOrange.SetActive(true);
        }
        else
        {
            goUIEffectOrange.SetActive(false);
        }

        int isPurple = RefGeneral.GetIntValue("ShopItemEffectPurple", 0);
        if (regUniformItem.Quality == isPurple)
        {
            goUIEffectPurple.SetActive(true);
        }
        else
        {
            goUIEffectPurple.SetActive(false);
        }

        int isRed = RefGeneral.GetIntValue("ShopItemEffectRed", 0);
        if (regUniformItem.Quality == isRed)
        {
            goUIEffectRed.SetActive(true);
        }
        else
        {
            goUIEffectRed.SetActive(false);
        }

        // Frame types other than Normal and Shard leave the frame sprite as it was, which matters
        // when the cell is reused for another good.
        switch ((ItemFrameType)regUniformItem.FrameType)
        {
            //普通物品
            case ItemFrameType.Normal:
                RefIcon.SetSprite(mImgQualityFrame, string.Format("equipQualityFrame_{0}", regUniformItem.Quality));
                break;
            //碎片
            case ItemFrameType.Shard:
                RefIcon.SetSprite(mImgQualityFrame, string.Format("shardQualityFrame_{0}", regUniformItem.Quality));
                break;
        }

        // Remaining = totalTimes - buyTimes. With total 3 and bought 3, remaining is 0 and the
        // sold-out mark shows. Negative values also count as sold out.
        goSlodOut.SetActive(mBindGood.totalTimes - mBindGood.buyTimes <= 0);

        RefGoods regGood = RefGoods.GetRefData(mBindGood.id);
        //显示物品数量
        if (regGood.showStore == 1)
        {
            // showStore 1 shows the limit line and showStore 0 hides it. Any other value leaves
            // the line's active state unchanged.
            mTxtBuyLimit.gameObject.SetActive(true);
            //如果是NPC商店的话 判断购买类型为 *级开放 还是 限购数量
            if (mBindGood.buyConditionType == ShopCondType.RankNeed)
            {
                mTxtBuyLimit.text = string.Format(RefLanguage.GetLanguage("GoodBuyRankNeed").Content, mBindGood.buyConditionValue);
            }
            else if ((mBindGood.buyLimit == GoodBuyLimit.DailyCountLimit) || (mBindGood.buyLimit == GoodBuyLimit.ArenaResetable))
            {
                // Shows the remaining count. For example, with total 5 and bought 2 it shows 3 in
                // white. Once bought reaches 5 it shows 0 in red.
                mTxtBuyLimit.text = string.Format(RefLanguage.GetLanguage("$Win_GeneralShop_06").Content, mBindGood.totalTimes - mBindGood.buyTimes);
                //限购数量的时候如果没有可购买的则刷新为红色
                mTxtBuyLimit.color = (mBindGood.buyTimes < mBindGood.totalTimes) ? Constant.CatColorWhite : Constant.CatColorRed;
            }
            else
            {
                mTxtBuyLimit.text = string.Empty;
            }

        }
        else if (regGood.showStore == 0)
        {
            mTxtBuyLimit.gameObject.SetActive(false);
        }


        //物品信息图标
        if (mBindGood.quantity == 1)
        {
            // A stack of one shows no count badge. Any other quantity, including 0, shows the
            // number.
            mTxtNum.text = string.Empty;
            mGoImgNumBg.SetActive(false);
        }
        else
        {
            mTxtNum.text = mBindGood.quantity.ToString();
            mGoImgNumBg.SetActive(true);
        }

        // A zero cost from GetCostCurrencyNum(1) swaps the price icon and number for the free
        // image and text.
        if (mBindGood.GetCostCurrencyNum(1) == 0)
        {
            imgFree.gameObject.SetActive(true);
            mTxtCostCurrencyNum.gameObject.SetActive(false);
            mImgCostCurrency.gameObject.SetActive(false);
            txtFree.gameObject.SetActive(true);
        }
        else
        {
            imgFree.gameObject.SetActive(false);
            mTxtCostCurrencyNum.text = mBindGood.GetCostCurrencyNum(1).ToString();
            mTxtCostCurrencyNum.gameObject.SetActive(true);
            mImgCostCurrency.gameObject.SetActive(true);
            RefIcon.SetSprite(mImgCostCurrency, mBindGood.GetCurrencyIcon());
            txtFree.gameObject.SetActive(false);
        }


        //设置商品名背景颜色
        RefIcon.SetSprite(mImgItemBg, string.Format("equipQualityBG_{0}", regUniformItem.Quality));

        // Runs the same limit-text logic again and also sets the bought marker, which the code
        // above does not touch.
        ShowBuyTips();
    }
    //点击购买按钮
    private void OnClick()
    {
        // Checks the same remaining count as the sold-out mark, so a sold-out cell shows a tip
        // instead of opening the purchase window.
        if (mBindGood.totalTimes - mBindGood.buyTimes <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ShopSoldOutTip"), 200, 1f);
            return;
        }
        // Each click builds a new purchase logic object for this good and the current shop type,
        // and passes it to the purchase window.
        GeneralShopPurchaseBiz purchaseBiz = new GeneralShopPurchaseBiz(mBindGood, mGeneralShopBiz.currentShopType);
        Singleton<UIWindowController>.Instance.OpenWindow("GeneralShopPurchaseWin", purchaseBiz);
    }
    //购买返回
    private void OnBuyReturn(params object[] _objs)
    {
        // Runs on every buy-return broadcast, whichever good was bought. It only re-reads
        // mBindGood, so a purchase shows here only if that object's counters have changed by then.
        ShowBuyTips();
    }

    //刷新购买情况 已经购买和限购
    private void ShowBuyTips()
    {
        // The bought marker is only for OnlyOnce goods bought at least once. Count-limited goods
        // show their remaining count instead.
        if (mBindGood.buyLimit == GoodBuyLimit.OnlyOnce && mBindGood.buyTimes >= 1)
        {
            mGoHasBuy.SetActive(true);
        }
        else
        {
            mGoHasBuy.SetActive(false);
        }
        // Sets only the text and colour, not the line's active state, so when showStore is 0 the
        // line stays hidden.
        if (mBindGood.buyConditionType == ShopCondType.RankNeed)
        {
            mTxtBuyLimit.text = string.Format(RefLanguage.GetLanguage("GoodBuyRankNeed").Content, mBindGood.buyConditionValue);
        }
        else if ((mBindGood.buyLimit == GoodBuyLimit.DailyCountLimit) || (mBindGood.buyLimit == GoodBuyLimit.ArenaResetable))
        {
            mTxtBuyLimit.text = string.Format(RefLanguage.GetLanguage("$Win_GeneralShop_06").Content, mBindGood.totalTimes - mBindGood.buyTimes);
            mTxtBuyLimit.color = (mBindGood.buyTimes < mBindGood.totalTimes) ? Constant.CatColorWhite : Constant.CatColorRed;
        }
        else
        {
            mTxtBuyLimit.text = string.Empty;
        }

        goSlodOut.SetActive(mBindGood.totalTimes - mBindGood.buyTimes <= 0);
    }

    /// <summary>
    /// 当货币数量发生变化时调整物品价格显示颜色 途中没次setvalue 中的subject都会触发
    /// </summary>
    /// <param name="currencyNum">当前货币数量</param>
    private void OnCurrencyChange(int currencyNum)
    {
        // Red means the cost is not free and strictly greater than the amount GetCurrencyOwn
        // returns. For example, cost 100 with 80 owned is red, and with 100 owned it is white.
        if (mBindGood.GetCostCurrencyNum(1) != 0 && mBindGood.GetCostCurrencyNum(1) > mBindGood.GetCurrencyOwn())
        {
            mTxtCostCurrencyNum.color = Constant.CatColorRed;
        }
        else
        {
            mTxtCostCurrencyNum.color = Constant.CatColorWhite;
        }

    }



}
