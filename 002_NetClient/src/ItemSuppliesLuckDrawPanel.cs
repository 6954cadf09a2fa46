/*
 * Runs the chest draw panel, where a player opens a chest once or ten times for diamonds, and also
 * trades fragments. BindController must run first to find the child controls by path. Init then
 * stores the exchange type and the biz, and it subscribes to diamond, item-stack and
 * accumulated-draw changes. AddListener wires the buttons, and Dispose undoes all of this. A
 * purchase passes the backpack check, the busy flag and biz.TestLuckDraw, then starts a coroutine.
 * The coroutine blocks UI input while the chest opens and sends the draw request after two
 * seconds. Cost labels are rebuilt by RefreshCost whenever diamonds or draw counts change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemSuppliesLuckDrawPanel : MonoBehaviour
{

    #region Fields
    GameObject parent;
    Button btnPreview;
    Button btnOneTime;
    Button btnTenTimes;
    Button btnExchange;
    GameObject goOneCost;
    Text txtDiamondOne;
    GameObject goDiscount;
    Text txtDiscount;
    GameObject goDiscountPrice;
    Text txtPriceFake;
    Text txtPriceTrue;
    GameObject goFree;
    Text txtFreeTimes;

    Text txtDiamondTens;
    Image imgFragment;
    ImageAction imgActionFragment;
    Text txtFragment;
    Image imgChest;
    Animator chestAnimator;
    Text txtDescription;
    EffectCtrl goEffect;
    EffectCtrl goLuckDrawEffect;

    /// <summary>
    /// Exchange type passed to Init; it is the type sent with each draw request.
    /// </summary>
    ExchangeType type;
    VipShopBiz biz;

    /// <summary>
    /// Handle of the diamond subscription, kept so the subscription can be ended before Init
    /// subscribes again and in Dispose.
    /// </summary>
    IDisposable diamondDispose;

    /// <summary>
    /// True while a draw coroutine runs, and it makes both purchase buttons do nothing. It is
    /// cleared at the end of the coroutine and by Init, SetChest and Dispose.
    /// </summary>
    bool luckdrawPlaying;
    #endregion


    #region Method

    /// <summary>
    /// Finds each control by its hierarchy path under this object, so renaming or moving a child in
    /// the prefab breaks that lookup.
    /// </summary>
    public void BindController()
    {
        parent = gameObject;
        btnPreview = parent.GetChildControl<Button>("Go_Supplies/Go_Item/Btn_Preview");
        btnOneTime = parent.GetChildControl<Button>("Go_Supplies/Go_SuppliesType/Go_Type0/Btn_Open");
        btnTenTimes = parent.GetChildControl<Button>("Go_Supplies/Go_SuppliesType/Go_Type1/Btn_Open");
        btnExchange = parent.GetChildControl<Button>("Go_ItemShow/Go_ShardRedeem/Btn_Redeem");
        goOneCost = parent.transform.Find("Go_Supplies/Go_SuppliesType/Go_Type0/Go_Item").gameObject;
        txtDiamondOne = parent.GetChildControl<Text>("Go_Supplies/Go_SuppliesType/Go_Type0/Go_Item/Txt_Num");
        goDiscount = parent.transform.Find("Go_Supplies/Go_SuppliesType/Go_Type0/Go_Discount").gameObject;
        txtDiscount = parent.GetChildControl<Text>("Go_Supplies/Go_SuppliesType/Go_Type0/Go_Discount/Txt_Num");
        goDiscountPrice = parent.transform.Find("Go_Supplies/Go_SuppliesType/Go_Type0/Go_DiscountPrice").gameObject;
        txtPriceFake = parent.GetChildControl<Text>("Go_Supplies/Go_SuppliesType/Go_Type0/Go_DiscountPrice/Go_OriginalPirce/Txt_Num");
        txtPriceTrue = parent.GetChildControl<Text>("Go_Supplies/Go_SuppliesType/Go_Type0/Go_DiscountPrice/Go_DiscountPrice/Txt_Num");
        goFree = parent.transform.Find("Go_Supplies/Go_SuppliesType/Go_Type0/Go_Free").gameObject;
        txtFreeTimes = parent.GetChildControl<Text>("Go_Supplies/Go_SuppliesType/Go_Type0/Go_Free/Txt_Num");

        txtDiamondOne = parent.GetChildControl<Text>("Go_Supplies/Go_SuppliesType/Go_Type0/Go_Item/Txt_Num");
        txtDiamondTens = parent.GetChildControl<Text>("Go_Supplies/Go_SuppliesType/Go_Type1/Go_Item/Txt_Num");
        imgFragment = parent.GetChildControl<Image>("Go_ItemShow/Go_ShardRedeem/Go_ItemNum/Img_Item");
        imgActionFragment = parent.GetChildControl<ImageAction>("Go_ItemShow/Go_ShardRedeem/Go_ItemNum/Img_Item");
        txtDescription = parent.GetChildControl<Text>("Go_ItemShow/Txt_Tip");
        txtFragment = parent.GetChildControl<Text>("Go_ItemShow/Go_ShardRedeem/Go_ItemNum/Txt_Num");
        imgChest = parent.GetChildControl<Image>("Go_Supplies/Go_Item/Img_Item");
        chestAnimator = imgChest.GetComponent<Animator>();
    }

    /// <summary>
    /// May be called again on the same panel. The old diamond subscription is ended first, and each
    /// event handler is removed before it is added, so only one of each stays attached.
    /// </summary>
    public void Init(ExchangeType _type, VipShopBiz _biz)
    {
        if (diamondDispose != null)
        {
            diamondDispose.Dispose();
            diamondDispose = null;
        }

        type = _type;
        biz = _biz;
        luckdrawPlaying = false;
        {
            // Shows the exchange currency's icon and current count once; later count changes
            // arrive through OnItemStackChange.
            var refitem = RefUniformItem.GetRefdata(biz.exchangeCurrencyId);
            RefIcon.SetSprite(imgFragment, refitem.Icon);
            txtFragment.text = Singleton<ItemManager>.Instance.GetItemNum(biz.exchangeCurrencyId).ToString();
        }

        diamondDispose = Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondChange(x));

        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemStackChange;
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemStackChange;

        biz.luckdrawOnceAccTimesChangeEvent -= OnLuckdrawOnceAccTimesChange;
        biz.luckdrawOnceAccTimesChangeEvent += OnLuckdrawOnceAccTimesChange;
    }

    /// <summary>
    /// Dispose clears these with RemoveAllListeners and RemovePressEvent. The press handler reads
    /// biz when it fires, so Init must have set biz before anyone presses the fragment icon.
    /// </summary>
    public void AddListener()
    {
        btnPreview.onClick.AddListener(Preview);
        btnOneTime.onClick.AddListener(PurchaseOneTime);
        btnTenTimes.onClick.AddListener(PurchaseTenTimes);        
        // Holding the fragment icon opens a tooltip for the exchange currency, and releasing it
        // closes the tooltip.
        imgActionFragment.SetPressEvent(0, () => { GameMessage.OpenPressTips(biz.exchangeCurrencyId); }, () => { GameMessage.ClosePressTips(); });
    }

    public void RegExchangeEvent(UnityAction _action)
    {
        btnExchange.onClick.AddListener(_action);
    }

    /// <summary>
    /// Tears down what Init, AddListener, SetChest and any running draw set up.
    /// </summary>
    public void Dispose()
    {
        if (diamondDispose != null)
        {
            diamondDispose.Dispose();
            diamondDispose = null;
        }

        if (goEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(goEffect);
            goEffect = null;
        }
		
		if (goLuckDrawEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(goLuckDrawEffect);
            goLuckDrawEffect = null;
        }		

        luckdrawPlaying = false;
        btnPreview.onClick.RemoveAllListeners();
        btnOneTime.onClick.RemoveAllListeners();
        btnTenTimes.onClick.RemoveAllListeners();
        btnExchange.onClick.RemoveAllListeners();
        imgActionFragment.RemovePressEvent();
        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemStackChange;

        if (biz != null)
        {
            biz.luckdrawOnceAccTimesChangeEvent -= OnLuckdrawOnceAccTimesChange;
        }

        // A draw coroutine shuts UI input off during its two-second wait. Stopping it here without
        // reopening input would leave the UI frozen.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
        // StopCoroutine with a name stops coroutines started with the same string, which is how
        // the purchase methods start them.
        StopCoroutine("Co_PurchaseOneTime");
        StopCoroutine("Co_PurchaseTenTimes");
        if (chestAnimator != null)
        {
            chestAnimator.Play("Empty");
        }
    }

    /// <summary>
    /// Puts the chest animator back in its "Empty" state on enable and disable, so the chest never
    /// reappears half open.
    /// </summary>
    void OnEnable()
    {
        if (chestAnimator != null)
        {
            chestAnimator.Play("Empty");
        }
    }

    void OnDisable()
    {
        if (chestAnimator != null)
        {
            chestAnimator.Play("Empty");
        }
    }

    public void SetActive(bool _active)
    {
        parent.SetActive(_active);
    }

    /// <summary>
    /// First cancels any running draw and its effects, as Dispose does, then sets the chest art,
    /// looping effect and tip text for the type. A type other than the two listed only clears the
    /// tip; the chest image and its state are left unchanged.
    /// </summary>
    public void SetChest(ExchangeType _type)
    {
        if (goEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(goEffect);
            goEffect = null;
        }
		
		if (goLuckDrawEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(goLuckDrawEffect);
            goLuckDrawEffect = null;
        }   

        StopCoroutine("Co_PurchaseOneTime");
        StopCoroutine("Co_PurchaseTenTimes");
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
        luckdrawPlaying = false;
        if (chestAnimator != null)
        {
            chestAnimator.Play("Empty");
        }
            
        switch (_type)
        {
            case ExchangeType.WeaponMaterial:
                imgChest.gameObject.SetActive(true);
                RefIcon.SetSprite(imgChest, "Icon_Chest_03_Close");
                goEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgChest.gameObject, "E_UI_Chest_1", 1, true);
                txtDescription.text = GameMessage.GetLang("MaterialsBoxTip");
                break;

            case ExchangeType.UGCFragment:
                imgChest.gameObject.SetActive(true);
                RefIcon.SetSprite(imgChest, "Icon_Chest_04_Close");
                goEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgChest.gameObject, "E_UI_Chest_2", 1, true);
                txtDescription.text = GameMessage.GetLang("StrongholdsBoxTip");
                break;

            default:
                txtDescription.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Input is shut off before the open animation plays. The effect is chosen by biz.exchangeType,
    /// while the request uses the stored type. Input is reopened right after the request is sent,
    /// not when its result comes back.
    /// </summary>
    IEnumerator Co_PurchaseOneTime()
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpEventSystem();
        luckdrawPlaying = true;
        if (goLuckDrawEffect != null)
            Singleton<SFXPlay>.Instance.StopSfx(goLuckDrawEffect);
        switch (biz.exchangeType)
        {
            case ExchangeType.WeaponMaterial:
                goLuckDrawEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgChest.gameObject, "E_UI_Chest_1_1", 1, true);
                break;

            case ExchangeType.UGCFragment:
                goLuckDrawEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgChest.gameObject, "E_UI_Chest_2_1", 1, true);
                break;
        }        
        // Restarts the "Open" state from its first frame on layer 0, even if it played before.
        chestAnimator.Play("Open", 0, 0);
        yield return new WaitForSeconds(2);
        biz.RequestLuckdraw(1, type, LuckdrawMaterialCallBack);
        luckdrawPlaying = false;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
    }

    /// <summary>
    /// Checks run in this order: a full backpack shows its tip even during a draw, then the busy
    /// flag, then biz.TestLuckDraw.
    /// </summary>
    void PurchaseOneTime()
    {        
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
            return;
        }

        if (luckdrawPlaying)
            return;

        int error = 0;
        if (biz.TestLuckDraw(1, type, out error))
        {
            StartCoroutine("Co_PurchaseOneTime");            
        }
        else
        {
            // Error code 1 is handled as a diamond shortage through ProcessCurrencyLack. Any other
            // code is ignored.
            switch (error)
            {
                case 1:
                    Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
                    break;

                default: break;
            }
        }
    }

    /// <summary>
    /// Same sequence as Co_PurchaseOneTime, but it requests ten draws.
    /// </summary>
    IEnumerator Co_PurchaseTenTimes()
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpEventSystem();
        luckdrawPlaying = true;
        if (goLuckDrawEffect != null)
            Singleton<SFXPlay>.Instance.StopSfx(goLuckDrawEffect);
        switch (biz.exchangeType)
        {
            case ExchangeType.WeaponMaterial:
                goLuckDrawEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgChest.gameObject, "E_UI_Chest_1_1", 1, true);
                break;

            case ExchangeType.UGCFragment:
                goLuckDrawEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgChest.gameObject, "E_UI_Chest_2_1", 1, true);
                break;
        }  
        chestAnimator.Play("Open", 0, 0);
        yield return new WaitForSeconds(2);
        biz.RequestLuckdraw(10, type, LuckdrawMaterialCallBack);
        luckdrawPlaying = false;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
    }

    void PurchaseTenTimes()
    {        
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
            return;
        }

        if (luckdrawPlaying)
            return;

        int error = 0;
        if (biz.TestLuckDraw(10, type, out error))
        {
            StartCoroutine("Co_PurchaseTenTimes");
        }
        else
        {
            switch (error)
            {
                case 1:
                    Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
                    break;

                default: break;
            }
        }
    }

    /// <summary>
    /// Copies the preview ids for this exchange type into a new list. ItemSuppliesPreviewBiz sorts
    /// that list before the preview window opens with it.
    /// </summary>
    void Preview()
    {
        List<int> items = new List<int>();
        items.AddRange(RefMaterialsPreview.GetItemsByShopType((int)biz.exchangeType));

        ItemSuppliesPreviewBiz newBiz = new ItemSuppliesPreviewBiz(items);
        Singleton<UIWindowController>.Instance.OpenWindow("ItemSuppliesPreviewWin", newBiz);
    }

    void LuckdrawMaterialCallBack(bool _ok)
    {
    }

    #endregion


    void OnDiamondChange(int _diamond)
    {
        RefreshCost();
    }

    /// <summary>
    /// Ignores stacks of any other item. The label shows the changed stack's count, not a fresh
    /// total from ItemManager.
    /// </summary>
    void OnItemStackChange(ItemStack _stack)
    {
        if (_stack.Item.UniformRefdata.ItemID == biz.exchangeCurrencyId)
        {
            txtFragment.text = _stack.Count.ToString();
        }        
    }

    /// <summary>
    /// Shows exactly one of three single-draw states: free, discounted or plain price. The ten-draw
    /// price always comes from the table.
    /// </summary>
    void RefreshCost()
    {
        // The diamond total is read again from CurrencyMgr rather than taken from the value
        // OnDiamondChange received.
        int diamond = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);

        var litem = RefLuckDraw.GetRefData((int)biz.exchangeType);
        int times = biz.GetLuckDrawAccumulativeTimes(biz.exchangeType);
        int total = VipShopBiz.GetLuckDrawFreeTotalTimes(biz.exchangeType);
        // Free while used draws are fewer than the free total. For example, times 1 and total 2
        // shows "1/2" left.
        bool free = times < total;
        float discount = biz.GetLuckDrawOnceDiscount(biz.exchangeType);
        bool isdiscount = false;

        // A discount only shows once the free draws are used up. For example, a discount of 0.8
        // shows "80%", with the original itemNum struck beside the final price.
        if (free == false && discount < 1)
        {
            isdiscount = true;
        }

        int originalCost = litem.itemNum;
        int finalCost = biz.GetLuckDrawOncePrice(biz.exchangeType);

        goFree.SetActive(free);
        goOneCost.SetActive(!free && !isdiscount);
        goDiscount.SetActive(isdiscount);
        goDiscountPrice.SetActive(isdiscount);

        if (free)
        {
            txtFreeTimes.text = total - times + "/" + total;
        }
        else if (isdiscount)
        {
            txtDiscount.text = Mathf.RoundToInt(discount * 100) + "%";
            txtPriceFake.text = originalCost.ToString();
            txtPriceTrue.text = biz.GetLuckDrawOncePrice(biz.exchangeType).ToString();
            // The price turns red when the player has fewer diamonds than the final single-draw
            // price.
            txtPriceTrue.color = diamond < finalCost ? Constant.CatColorRed : Constant.CatColorWhite;
        }
        else
        {
            txtDiamondOne.text = finalCost.ToString();
            txtDiamondOne.color = diamond < finalCost ? Constant.CatColorRed : Constant.CatColorWhite;
        }

        {
            // The ten-draw cost is the fixed tenCost from RefLuckDraw, with no discount or free
            // draws applied.
            var cost = litem.tenCost;
            txtDiamondTens.text = cost.ToString();
            txtDiamondTens.color = diamond < cost ? Constant.CatColorRed : Constant.CatColorWhite;
        }
    }

    void OnLuckdrawOnceAccTimesChange(ExchangeType _type)
    {
        RefreshCost();
    }
}
