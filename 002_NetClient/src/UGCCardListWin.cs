/*
 * Shows the player's cards by category on one page and a collection handbook on another, switched
 * by five tab toggles. Data and filtering live in UGCCardListBiz. Each category toggle calls
 * SwitchCategory and redraws the upgrade scroll rect from TryGetCardSet, while the collect toggle
 * swaps to the handbook and shows collected against total counts. Listeners for the buttons, the
 * toggles and the biz's monster and tile upgrade events are added in OnAfterOpen and removed in
 * OnPreClose, so upgrades refresh the window only in between. The collect-earnings button opens
 * UGCCardCollectBonusWin with the same biz instance.
 */
using UnityEngine.UI;
using System.Collections.Generic;

public class UGCCardListWin : UIBaseWindow, IEscapeClickHandler {
    #region 模块私有
    //--------------------------------------------------------
    //Controller
    private Button btnClose;

    private Toggle togAll;
    private Toggle togMonster;
    private Toggle togTurret;
    private Toggle togTrap;
    private Toggle togCollect;

    private UnityEngine.GameObject goCardDetailContainer;
    private UnityEngine.GameObject goHandBookContainer;

    private UGCCardUpgradeScrollRect cardDetailScrollRect;
    private UGCCardHandBookScrollRect handBookScrollRect;

    private Text txtCardCollect;
    private Button btnCollectEarnings;

    //数据
    UGCCardListBiz biz;
    //---------------------------------------------------------
    #endregion

    #region 构造函数

    public UGCCardListWin()
        : base() {
    }

    #region UI override

    protected override void OnInitGUI() {
        base.OnInitGUI();
        btnClose = gameObject.GetChildControl<Button>("Go_UGCCardList/Btn_Close");
        togAll = gameObject.GetChildControl<Toggle>("Go_UGCCardList/Go_Toggle/Tog_Card0");
        togMonster = gameObject.GetChildControl<Toggle>("Go_UGCCardList/Go_Toggle/Tog_Card1");
		togTurret = gameObject.GetChildControl<Toggle>("Go_UGCCardList/Go_Toggle/Tog_Card2");
		togTrap = gameObject.GetChildControl<Toggle>("Go_UGCCardList/Go_Toggle/Tog_Card3");
		togCollect = gameObject.GetChildControl<Toggle>("Go_UGCCardList/Go_Toggle/Tog_Card4");

		goCardDetailContainer = this.transform.Find("Go_UGCCardList/Go_ScrollRect").gameObject;
		goHandBookContainer = this.transform.Find("Go_UGCCardList/Go_Collect").gameObject;

		cardDetailScrollRect = gameObject.GetChildControl<UGCCardUpgradeScrollRect>("Go_UGCCardList/Go_ScrollRect");
		handBookScrollRect = gameObject.GetChildControl<UGCCardHandBookScrollRect>("Go_UGCCardList/Go_Collect/Go_ScrollRect");
		txtCardCollect = gameObject.GetChildControl<Text>("Go_UGCCardList/Go_Collect/Go_CardNum/Go_Num/Txt_Num");
		btnCollectEarnings = gameObject.GetChildControl<Button>("Go_UGCCardList/Go_Collect/Go_CardNum/Btn_Info");
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
		// Resets to the card detail page with both lists hidden, so nothing from the previous open
		// shows before data is drawn.
		goHandBookContainer.SetActive (false);
		goCardDetailContainer.SetActive (true);
		cardDetailScrollRect.HideContent ();
		handBookScrollRect.HideContent ();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();

        biz = windowBiz as UGCCardListBiz;

        InitWindowInfo();
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
		btnCollectEarnings.onClick.AddListener (BtnCollectEarnings_OnClick);

		togAll.onValueChanged.AddListener (TogAll_OnValueChange);
		togMonster.onValueChanged.AddListener(TogMonster_OnValueChange);
		togTrap.onValueChanged.AddListener (TogTrap_OnValueChange);
		togTurret.onValueChanged.AddListener (TogTurret_OnValueChange);
		togCollect.onValueChanged.AddListener (TogCollect_OnValueChange);

		// Monster and tile upgrades share one handler, which redraws whichever list is visible.
		biz.UGCMonsterUpgradeEvent += OnCardUpgrade;
		biz.UGCTileUpgradeEvent += OnCardUpgrade;
    }

    protected override void OnPreClose() {
        btnClose.onClick.RemoveAllListeners();
		btnCollectEarnings.onClick.RemoveAllListeners ();

		togAll.onValueChanged.RemoveAllListeners ();
		togMonster.onValueChanged.RemoveAllListeners ();
		togTrap.onValueChanged.RemoveAllListeners ();
		togTurret.onValueChanged.RemoveAllListeners ();
		togCollect.onValueChanged.RemoveAllListeners ();

		// Unsubscribing here removes the biz's references to this window, so a later upgrade does
		// not redraw a closed window.
		biz.UGCMonsterUpgradeEvent -= OnCardUpgrade;
		biz.UGCTileUpgradeEvent -= OnCardUpgrade;

        base.OnPreClose();
    }

    protected override void OnAfterClose() {
        base.OnAfterClose();
    }

    #endregion
    #endregion


    #region 事件

    //Button OnClick
    private void BtnClose_OnClick() {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

	//-----------------

	#region Toggle Callback

	private void TogAll_OnValueChange(bool _value){
		if (_value) {	//change to all card contain page and draw all card
			goHandBookContainer.SetActive (false);
			goCardDetailContainer.SetActive (true);
			
			// The category is switched in the biz first, so currentCategory, read on the next line
			// and by later upgrade refreshes, matches the tab.
			biz.SwitchCategory (UGCCardListBiz.Category.All);
			List<UGCCardListBiz.CardInfo> _cardUpgradeSet = null;
			// When TryGetCardSet fails, the scroll rect keeps whatever it showed last.
			if (biz.TryGetCardSet (biz.currentCategory, out _cardUpgradeSet)) {
				cardDetailScrollRect.RefreshContent (biz, _cardUpgradeSet);
			}
		}
	}

	private void TogMonster_OnValueChange(bool _value){
		if(_value){
			goHandBookContainer.SetActive (false);
			goCardDetailContainer.SetActive (true);

			biz.SwitchCategory (UGCCardListBiz.Category.Monster);
			List<UGCCardListBiz.CardInfo> _cardUpgradeSet = null;
			if(biz.TryGetCardSet(biz.currentCategory, out _cardUpgradeSet)) {
				cardDetailScrollRect.RefreshContent (biz, _cardUpgradeSet);
			}
		}
	}

	private void TogTrap_OnValueChange(bool _value){
		if (_value) {
			goHandBookContainer.SetActive (false);
			goCardDetailContainer.SetActive (true);

			biz.SwitchCategory (UGCCardListBiz.Category.Trap);
			List<UGCCardListBiz.CardInfo> _cardUpgradeSet = null;
			if (biz.TryGetCardSet (biz.currentCategory, out _cardUpgradeSet)) {
				cardDetailScrollRect.RefreshContent (biz, _cardUpgradeSet);
			}
		}
	}

	private void TogTurret_OnValueChange(bool _value){
		if (_value) {
			goHandBookContainer.SetActive (false);
			goCardDetailContainer.SetActive (true);

			biz.SwitchCategory (UGCCardListBiz.Category.Turret);
			List<UGCCardListBiz.CardInfo> _cardUpgradeSet = null;
			if (biz.TryGetCardSet (biz.currentCategory, out _cardUpgradeSet)) {
				cardDetailScrollRect.RefreshContent (biz, _cardUpgradeSet);
			}
		}
	}

	private void TogCollect_OnValueChange(bool _value){
		if (_value) {
			// The handbook page replaces the detail page, and currentCategory is left unchanged,
			// so the category tabs and upgrade refreshes still use the last category.
			goHandBookContainer.SetActive (true);
			goCardDetailContainer.SetActive (false);

			//update collect condition
			txtCardCollect.text = StringUtil.StringBuild(biz.GetCardCollectCondition(UGCCardGroupType.Card_Collect), "/", biz.GetCardTotalCount());
			// The count text above reads as collected over total; e.g. 12 of 40 cards gives 12/40.
			List<UGCCardListBiz.CardInfo> _cardList = null;
			if(biz.TryGetHandBookCardSet(out _cardList)) {
				handBookScrollRect.RefreshContent(biz, _cardList);
			}
		}
	}

	#endregion


	private void BtnCollectEarnings_OnClick(){
		// Passes this window's biz, which UGCCardCollectBonusWin casts back to UGCCardListBiz.
		Singleton<UIWindowController>.Instance.OpenWindow("UGCCardCollectBonusWin", biz, null);
	}

    //监听升级事件
    private void OnCardUpgrade(int _id) {
        List<UGCCardListBiz.CardInfo> _cardList = null;
        //获取怪物信息总集
        if (cardDetailScrollRect.gameObject.activeInHierarchy && biz.TryGetCardSet(biz.currentCategory, out _cardList)) {
            cardDetailScrollRect.RefreshContent(biz, _cardList);
        }

        // get card collect condition
        txtCardCollect.text = StringUtil.StringBuild(biz.GetCardCollectCondition(UGCCardGroupType.Card_Collect), "/", biz.GetCardTotalCount());
        // The collection count text is refreshed in every case, but the handbook list only when
        // visible; otherwise it is redrawn the next time its toggle turns on.
        if (handBookScrollRect.gameObject.activeInHierarchy && biz.TryGetHandBookCardSet(out _cardList)) {
            handBookScrollRect.RefreshContent(biz, _cardList);
        }
    }

    #endregion

    #region 辅助方法
    private void InitWindowInfo() {
		//tab toggle
		togAll.isOn = (biz.currentCategory == UGCCardListBiz.Category.All);
		togMonster.isOn = (biz.currentCategory == UGCCardListBiz.Category.Monster);
		togTrap.isOn = (biz.currentCategory == UGCCardListBiz.Category.Trap);
		togTurret.isOn = (biz.currentCategory == UGCCardListBiz.Category.Turret);

		//set toggle group
		goHandBookContainer.SetActive(false);
		goCardDetailContainer.SetActive(true);

        List<UGCCardListBiz.CardInfo> _cardUpgradeSet = null;
		// Unlike the toggle handlers, a failed lookup here hides the list explicitly.
		if(biz.TryGetCardSet(biz.currentCategory, out _cardUpgradeSet)) {
			cardDetailScrollRect.RefreshContent(biz, _cardUpgradeSet);
		}
		else {
			cardDetailScrollRect.HideContent();
		}
    }
	#endregion

    #region IEscape Process
    public bool OnEscapeClick() {
        if (windowState == WindowState.Opened) {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
    #endregion
}
