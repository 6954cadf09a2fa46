/*
 * Window for viewing an opponent's UGC castle before an attack. It lets the player step the
 * close-up camera between view points, open card setup, or go on to team editing. Opening hides
 * the content by zero scale, then adds button listeners, restores the scale in OnStartEdit and
 * registers a camera callback that keeps the arrow buttons in sync. Closing removes the listeners
 * and the callback. The window's biz is cast to UGCBiz in AddSubscribe, which supplies the
 * opponent info and the attacker's slotted cards.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UGCViewOpponentWin : UIBaseWindow {

	private GameObject goWin;
	
	private Button btnBack;
	private Button btnCardSetting;
	private Button btnAttack;

	private Button btnNextViewPoint;
    private Button btnLastViewPoint;

	private UGCBiz mUGCBiz;
	
	protected override void OnInitGUI() {
		base.OnInitGUI();
		
		goWin = transform.Find("Go_Win").gameObject;
		btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Return/Btn_Return");
		btnCardSetting = UGUITool.GetChildControl<Button>(goWin, "Go_BtnList/Btn_CardSetting");
		btnAttack = UGUITool.GetChildControl<Button>(goWin, "Go_BtnList/Btn_Attack");

		btnNextViewPoint = UGUITool.GetChildControl<Button>(goWin, "Btn_Arrow_R");
		btnLastViewPoint = UGUITool.GetChildControl<Button>(goWin, "Btn_Arrow_L");
	}

	protected override void OnPreOpen() {
		base.OnPreOpen();

		// The content starts at zero scale and is shown when OnStartEdit sets it back to one.
		goWin.transform.localScale = Vector3.zero;
	}

	protected override void OnAfterOpen() {
		base.OnAfterOpen();

		// Listeners are added on each open and all removed in OnPreClose, so reopening the window
		// never stacks handlers.
		btnLastViewPoint.onClick.AddListener(BtnLastViewPoint_OnClick);
		btnNextViewPoint.onClick.AddListener(BtnNextViewPoint_OnClick);

		btnBack.onClick.AddListener(BtnBack_OnClick);
		btnCardSetting.onClick.AddListener(BtnCardSetting_OnClick);
		btnAttack.onClick.AddListener(BtnAttack_OnClick);
		
		OnStartEdit();

		SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.RegCameraMoveCallBack(ChangeViewPointCallBack);
		if(!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide106)) {
			Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.UGCguide106, 0, true);
		}
	}
	
	protected override void OnPreClose() {
		base.OnPreClose();

		btnLastViewPoint.onClick.RemoveAllListeners();
		btnNextViewPoint.onClick.RemoveAllListeners();

		btnBack.onClick.RemoveAllListeners();
		btnCardSetting.onClick.RemoveAllListeners();
		btnAttack.onClick.RemoveAllListeners();
		SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.UnRegCameraMoveCallBack();
	}

	protected override void OnAfterClose() {
		base.OnAfterClose();
		
	}

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
		
		// Cast with as, so mUGCBiz is null if the window was opened with another biz type; card
		// setting and CheckRob both use it.
		mUGCBiz = windowBiz as UGCBiz;
	}
	
	void BtnNextViewPoint_OnClick() {
		SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.MoveToNextViewPoint();
	}

	void BtnLastViewPoint_OnClick() {
		SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.MoveToLastViewPoint();
	}
	
	void ChangeViewPointCallBack(bool _isFirst,bool _isLast) {
		// The camera manager reports whether the current view point is the first or last, and the
		// arrow pointing past that end is hidden.
		btnNextViewPoint.gameObject.SetActive(!_isLast);
		btnLastViewPoint.gameObject.SetActive(!_isFirst);
	}
	
	void BtnBack_OnClick() {

		// Closes this window first, then leaves castle edit mode and returns to the main stage.
		Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
		Singleton<UGCCastleEditMgr>.Instance.ExitUGCCastleEdit();
		SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
	}

	void BtnCardSetting_OnClick() {

		UGCBattlePrepareBiz ugcBattlePrepare = new UGCBattlePrepareBiz(Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr,false, mUGCBiz, mUGCBiz.GetCurUGCSceneOppInfo());
		Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", ugcBattlePrepare);
	}

	/// <summary>
	/// 打开配置编队界面
	/// </summary>
	void BtnAttack_OnClick() {
		int errorId = 0;
		if(!CheckRob(out errorId)){
			string tipsMsg = string.Empty;
			// Error 4 is not enough vigour: when vigour is already at the absolute limit only a
			// tip is shown; otherwise the purchase window opens. In both cases the attack stops
			// here.
			if(errorId == 4) {
				if(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit) {
					GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"),200f,1f);
				}
				else {
					IShopData compositeShopInfo = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
					ItemPurchaseBiz vigorItemPurchase = new ItemPurchaseBiz(compositeShopInfo,4003);
					Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin",vigorItemPurchase); 
				}
				return ;
			}
			switch(errorId) {
			case 1:
				tipsMsg = string.Format(GameMessage.GetLang("CardSlotNull"),GameMessage.GetLang("$Win_UGCDefenseDeploy_01"));
				break;
			case 2:
				tipsMsg = string.Format(GameMessage.GetLang("CardSlotNull"),GameMessage.GetLang("$Win_UGCDefenseDeploy_02"));
				break;
			case 3:
				tipsMsg = string.Format(GameMessage.GetLang("CardSlotNull"),GameMessage.GetLang("$Win_UGCDefenseDeploy_03"));
				break;
			}
			// Empty card groups only warn: one callback is empty, and the other makes the same
			// move as a passed check, closing this window and opening TeamEditWin in UGC mode.
			GameMessage.ConfirmCancelBox(tipsMsg,GameMessage.GetLang("Cancel"),GameMessage.GetLang("Confirm"),()=>{},()=> {
				Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
				// The dungeon type is set before TeamEditWin opens, so the team edit screen sees
				// UGC mode.
				Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
				TeamEditBiz beginTeamEditInfo = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
				Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", beginTeamEditInfo); 
			});
		} else {
			Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
			Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
			TeamEditBiz beginTeamEditInfo = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
			Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", beginTeamEditInfo); 
		}
	}

	void OnStartEdit() {
		goWin.transform.localScale = Vector3.one;
		
		int mapId = Singleton<UGCCastleEditMgr>.Instance.MapId;
		int mapLevel = Singleton<UGCCastleEditMgr>.Instance.MapLevel;
		RefUGCSceneData sceneRef = RefUGCSceneData.GetRefData(mapId,mapLevel);

		// The view point count is the shortest of the X, Y and Z lists; with counts 3, 3 and 2 it
		// is 2, so Next is shown.
		int minViewPointCount = Mathf.Min(sceneRef.ViewPointX.Count,sceneRef.ViewPointY.Count,sceneRef.ViewPointZ.Count);

		// With more than one view point, only Next is shown at first; with one or none, both
		// arrows stay hidden.
		if(minViewPointCount > 1) {
			btnLastViewPoint.gameObject.SetActive(false);
			btnNextViewPoint.gameObject.SetActive(true);
		}
		else {
			btnLastViewPoint.gameObject.SetActive(false);
			btnNextViewPoint.gameObject.SetActive(false);
		}
	}
	
	public bool CheckRob(out int _errorId) {
		bool res = true;
		_errorId = 0;
		// The floating island building's level decides which card groups are unlocked.
		int robLevel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland).Level.Value;
        bool isCardLocalUnlock1 = false;
        bool isCardLocalUnlock2 = false;
        bool isCardLocalUnlock3 = false;
        int cardLocationLevel1 = RefFloatIslandRank.GetCardLocaltionUnLockLevel(1);
        int cardLocationLevel2 = RefFloatIslandRank.GetCardLocaltionUnLockLevel(5);
        int cardLocationLevel3 = RefFloatIslandRank.GetCardLocaltionUnLockLevel(9);
		// Needs at least 12 entries: slots 0-3, 4-7 and 8-11 form three groups, and a value of 0
		// or less counts as empty.
		List<int> inUsedCardIds = mUGCBiz.GetAtkInUsedCardIds();
        // A group is flagged only when it is unlocked and all four of its slots are empty; for
        // example, if slots 4 to 7 are all 0 and group 2 is unlocked while group 1 has cards, the
        // result is error 2.
        isCardLocalUnlock1 = robLevel >= cardLocationLevel1 && inUsedCardIds[0] <= 0 && inUsedCardIds[1] <= 0 && inUsedCardIds[2] <= 0 && inUsedCardIds[3] <= 0;
        isCardLocalUnlock2 = robLevel >= cardLocationLevel2 && inUsedCardIds[4] <= 0 && inUsedCardIds[5] <= 0 && inUsedCardIds[6] <= 0 && inUsedCardIds[7] <= 0;
        isCardLocalUnlock3 = robLevel >= cardLocationLevel3 && inUsedCardIds[8] <= 0 && inUsedCardIds[9] <= 0 && inUsedCardIds[10] <= 0 && inUsedCardIds[11] <= 0;
        // Vigour is checked before the groups, so a vigour shortfall reports 4 even when groups
        // are also empty; after that the lowest flagged group wins.
        if(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) < RefGeneral.GetIntValue("UGCVigorCost")) {
			res = false;
			_errorId = 4;
		}
		else if(isCardLocalUnlock1) {
			res = false;
			_errorId = 1;
		}
		else if(isCardLocalUnlock2) {
			res = false;
			_errorId = 2;
		}
		else if(isCardLocalUnlock3) {
			res = false;
			_errorId = 3;
		}
		return res;
	}
}
