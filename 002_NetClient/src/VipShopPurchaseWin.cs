/*
 * Runs a purchase dialog for one shop item: the player picks a quantity with a slider and buttons,
 * sees prices or the reason buying is blocked, and buys through a VipShopPurchaseBiz. OnInitGUI
 * caches the widgets, AddSubscribe takes the biz from windowBiz and fills the window, OnAfterOpen
 * wires the listeners, and OnPreClose removes them. The selected number lives in the biz: every
 * control calls SelectPurchaseNum, and the biz's SelectNumChangeEvent drives OnSelectedNumChange
 * to refresh the slider, label and total price. A successful purchase callback closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class VipShopPurchaseWin : UIBaseWindow, IEscapeClickHandler {
	#region Property
	private ItemSlotCtrl itemSlot;
	private Text txtOwnCount; 
	private Text txtDescription;

	private Image imgUintCurrency;
	private Image imgTotalCurrency;
	private GameObject goUintPrice;
	private Text txtUintPrice;
	private GameObject goTotalPrice;
	private Text txtTotalPrice;

	private GameObject goSelectNum;
	private Text txtMinNum;
	private Text txtMaxNum;
	private Text txtSelectNum;
	private Slider sldNum;
	private Text txtPurchaseLimit;
	private Button btnAdd;
	private Button btnReduce;

	private Button btnPurchase;

	private VipShopPurchaseBiz biz;
	#endregion


	#region Overrides of UIBaseWindow

	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();

		itemSlot = gameObject.GetChildControl<ItemSlotCtrl> ("Go_Content/Go_ItemInfo/Go_Icon");
		txtOwnCount = gameObject.GetChildControl<Text> ("Go_Content/Go_ItemInfo/Go_Num/Txt_Num");
		txtDescription = gameObject.GetChildControl<Text> ("Go_Content/Go_ItemDescription/Txt_Content");
	
		goUintPrice = this.transform.Find ("Go_Content/Go_SalePrice/Go_Sale").gameObject;
		goTotalPrice = this.transform.Find ("Go_Content/Go_SalePrice/Go_Total").gameObject;
		imgUintCurrency = gameObject.GetChildControl<Image>("Go_Content/Go_SalePrice/Go_Sale/Img_Icon");
		imgTotalCurrency = gameObject.GetChildControl<Image>("Go_Content/Go_SalePrice/Go_Total/Img_Icon");
		txtUintPrice = gameObject.GetChildControl<Text>("Go_Content/Go_SalePrice/Go_Sale/Txt_Num");
		txtTotalPrice = gameObject.GetChildControl<Text>("Go_Content/Go_SalePrice/Go_Total/Txt_Num");

		goSelectNum = this.transform.Find ("Go_Content/Go_SaleNum").gameObject;
		txtMinNum = gameObject.GetChildControl<Text>("Go_Content/Go_SaleNum/Go_Num/Btn_Minus/Txt_Num");
		txtMaxNum = gameObject.GetChildControl<Text>("Go_Content/Go_SaleNum/Go_Num/Btn_Add/Txt_Num");
		txtSelectNum = gameObject.GetChildControl<Text>("Go_Content/Go_SaleNum/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
		sldNum = gameObject.GetChildControl<Slider>("Go_Content/Go_SaleNum/Go_Num/Pgb_Num");
		txtPurchaseLimit = gameObject.GetChildControl<Text> ("Go_Content/Txt_SpecialShopVipLevelLimitTip");
		btnAdd = gameObject.GetChildControl<Button>("Go_Content/Go_SaleNum/Go_Num/Btn_Add");
		btnReduce = gameObject.GetChildControl<Button>("Go_Content/Go_SaleNum/Go_Num/Btn_Minus");

		btnPurchase = gameObject.GetChildControl<Button> ("Go_Content/Btn_Sale");
	}
	protected override void OnPreOpen ()
	{
		base.OnPreOpen ();
	}
	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();
		// biz must be set here, before IntWindowInfo reads it and before OnAfterOpen subscribes to
		// its event; `as` yields null if windowBiz is another type.
		biz = windowBiz as VipShopPurchaseBiz;
		IntWindowInfo ();
	}

	protected override void OnAfterOpen ()
	{
		base.OnAfterOpen ();
		btnAdd.onClick.AddListener (BtnAdd_OnClick);
		btnReduce.onClick.AddListener (BtnReduce_OnClick);
		btnPurchase.onClick.AddListener (BtnPurchase_OnClick);
		sldNum.onValueChanged.AddListener (SliderSelectNum_OnValueChange);
		// IntWindowInfo already called OnSelectedNumChange directly, so the first values show
		// before this subscription exists.
		biz.SelectNumChangeEvent += OnSelectedNumChange;
	}
	protected override void OnPreClose ()
	{
		btnAdd.onClick.RemoveAllListeners ();
		btnReduce.onClick.RemoveAllListeners ();
		btnPurchase.onClick.RemoveAllListeners ();
		sldNum.onValueChanged.RemoveAllListeners ();
		// Removing the handler here stops the biz from updating widgets of a window that is
		// closing.
		biz.SelectNumChangeEvent -= OnSelectedNumChange;
		base.OnPreClose ();
	}

	protected override void OnAfterClose ()
	{
		base.OnAfterClose ();
	}

	#region Event Handlers

	/// <summary>
	/// The slider reports floats; rounding turns, for example, 2.6 into 3 before the biz receives
	/// it.
	/// </summary>
	private void SliderSelectNum_OnValueChange(float _value)
	{
		int roundValue = Mathf.RoundToInt (_value);
		biz.SelectPurchaseNum (roundValue);
	}

	/// <summary>
	/// No bounds are checked here; the add and minus buttons pass current ±1 and leave any limits
	/// to SelectPurchaseNum.
	/// </summary>
	private void BtnAdd_OnClick()
	{
		biz.SelectPurchaseNum (biz.selectedNum + 1);
	}

	private void BtnReduce_OnClick()
	{
		biz.SelectPurchaseNum (biz.selectedNum - 1);
	}

	private void BtnPurchase_OnClick()
	{
		int withoutPurchaseErrorCode;
		// Purchasability is checked again at click time. Code 1 only logs, code 2 starts the
		// diamond-shortage flow, and code 4 offers recharging; any other code does nothing.
		if (biz.CheckPurchasable (out withoutPurchaseErrorCode)) 
		{
			biz.Purchase(PurchaseCallBack);
		} 
		else 
		{
			switch (withoutPurchaseErrorCode) 
			{
			case 1: //"未达到可购买个数。";
				CatDebugger.Log("可购买的数量不足");
				break;
			case 2: //钻石不足
                Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
				break;
			case 4: //vip等级导致无法购买
			{
				RefVip vipInfo = RefVip.GetRefData(biz.GetVipLevelLimit());
				string vipName = GameMessage.GetLang(vipInfo.vipName);
				// The cancel callback does nothing, and confirming opens the recharge screen.
				GameMessage.ConfirmCancelBox(GameMessage.GetLang("SpecialShopVipLevelLimitTip",vipName), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
				     ()=>{return;},()=>
					{
						Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
					});
			}
				break;
			}
		}
	}
	private void BtnClose_OnClick()
	{
		Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
	}
		#endregion
	#endregion

	private void OnSelectedNumChange()
	{
		// Keeps the slider, the label and the total price in step with biz.selectedNum; the total
		// is computed by the biz for that count.
		sldNum.value = biz.selectedNum;
		txtSelectNum.text = biz.selectedNum.ToString ();
		txtTotalPrice.text = biz.GetTotalPrice (biz.selectedNum).ToString ();
	}

	private void IntWindowInfo()
	{
		itemSlot.Init (biz.goodItemId,biz.pileNum).ShowCount(true).ShowName(true).ShowToolTip(false);

		RefUniformItem refItem = RefUniformItem.GetRefdata (biz.goodItemId);
		txtDescription.text = GameMessage.GetLang (refItem.Description);
		txtOwnCount.text = biz.ownNum.ToString ();

		// Codes 3 and 4 switch to a fixed unit-price view with a tip and no quantity picker. A
		// purchasable item or any other code shows the picker with a total price.
		int withoutPurchaseErrorCode = 0;
		bool isSelectedNum = true;
		if (!biz.CheckPurchasable (out withoutPurchaseErrorCode)) 
		{
			if (withoutPurchaseErrorCode == 4 
			    || withoutPurchaseErrorCode == 3) 
			{
				isSelectedNum = false;
			} 
			else 
			{
				isSelectedNum = true;
			}
		}
		btnPurchase.gameObject.SetActive (true);
		if (isSelectedNum) 
		{
			txtPurchaseLimit.gameObject.SetActive(false);		

			goSelectNum.SetActive (true);
			goUintPrice.SetActive (false);

			goTotalPrice.SetActive (true);
			txtMinNum.text = biz.minNum.ToString ();
			txtMaxNum.text = biz.maxNum.ToString ();


			// The slider starts at 0 rather than biz.minNum, which only appears as a label. When
			// maxNum is 0 or 1, dragging is disabled and only the buttons remain.
			sldNum.wholeNumbers = true;
			sldNum.minValue = 0;
			sldNum.maxValue = biz.maxNum;
			if (biz.maxNum <= 1) 
			{
				sldNum.interactable = false;
			} 
			else 
			{
				sldNum.interactable = true;
			}
			OnSelectedNumChange ();

		} 
		else 
		{
			txtPurchaseLimit.gameObject.SetActive(true);

			goSelectNum.SetActive (false);
			goUintPrice.SetActive (true);
			goTotalPrice.SetActive (false);
			txtUintPrice.text = biz.uintPrice.ToString ();
			RefIcon.SetSprite (imgUintCurrency,biz.currencyIcon);

			switch(withoutPurchaseErrorCode)
			{
			case 3:
				txtPurchaseLimit.text = GameMessage.GetLang("SpecialShopPurchaseLimitTip");
				break;
			case 4: 
				RefVip vipInfo = RefVip.GetRefData(biz.GetVipLevelLimit());
				// Missing VIP data gives an empty name in the tip instead of failing.
				txtPurchaseLimit.text = GameMessage.GetLang("SpecialShopVipLevelLimitTipNew",
				                                            vipInfo == null?string.Empty:GameMessage.GetLang(vipInfo.vipName));
				break;
			}
		}
	}
	private void PurchaseCallBack(bool _ok)
	{
		// A failed purchase leaves the window open so the player can try again.
		if (!_ok) 
		{
			return;
		}
		Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
	}

	#region IEscapeClickHandler implementation
	public bool OnEscapeClick()
	{
		// Closes only a fully opened window; returning false otherwise tells the caller the escape
		// was not handled.
		if (this.windowState == UIBaseWindow.WindowState.Opened) 
		{
			Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
			return true;
		}

		return false;
	}
	#endregion
}
