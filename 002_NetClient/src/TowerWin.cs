/*
 * Drives the climbing-tower screen. It binds its UI children by path when built, takes a TowerBiz
 * from windowBiz and subscribes to its current-floor value. Each time that value changes it
 * redraws the floor title, stars, star-condition tips, reward rows and the team's power against
 * the floor's requirement. Button listeners are added in OnAfterOpen and removed in OnPreClose, so
 * OnInitGUI, AddSubscribe and OnAfterOpen must run in that order before any click. LateUpdate ties
 * the tower scroll position to a sky and a front cloud layer, while resets, sweeps, star-reward
 * queries and challenges finish in callbacks that refresh counters or hand control to another
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TowerWin : UIBaseWindow, IEscapeClickHandler
{
	#region 数据定义

	/// <summary>
	/// Name this window uses when it closes itself through UIWindowController.
	/// </summary>
	public static string towerWinName = "TowerWin";
	/// <summary>
	/// Floor title format string, static and so shared by every instance; ProgressUpdate loads it
	/// once while it is empty, and later calls reuse that first text.
	/// </summary>
	private static string TowerName = string.Empty;
	/// <summary>
	/// One reward row per star tier, index 0 for the first star up to 2 for the third, bound to
	/// Go_Reward_0..Go_Reward_2.
	/// </summary>
	Go_TowerReward[] Go_TowerRewardList = new Go_TowerReward[3];
	/// <summary>
	/// Condition text per star tier, bound to Go_tip0..Go_tip2 and written in CheckTowerInfo.
	/// </summary>
	Go_TowerTip[] Go_TowerTipList = new Go_TowerTip[3];
	/// <summary>
	/// The five first-pass reward slots; slots beyond the floor's first reward list are hidden.
	/// </summary>
	private List<ItemSlotCtrl> controllerList = new List<ItemSlotCtrl>();

	#endregion

	#region 组件实例

	private Button btnReset;
	private Text txtResetTimes;
	private Button btnFastPass;
	private Text txtPassLevel;
	private Image imgPassRedPoint;
	private Button btnInfo;
	private GameObject goRewardList;
	private GameObject goImg_Adorn;
	private GameObject goTxt_First;
	private Text txttip;
	private GameObject goTips;

	private Button btnBack;
	private Button btnTowerShop;
	private Button btnStarsReward;
	private Button btnChallenge;
	private Button btnTeamEdit;
	private ImageEffect btnChallengeEffect;
	private Text txtTowerCoin;
	private Text txtTomorrowReward;
	private Text txtLevelName;
	private Text txtStarNum;
	private Text[] txtFirstPassRewardNums;
	private Text txtTotalStarNum;
	private GameObject goPowerRequire;
	private Image imageStar_1;
	private Image imageStar_2;
	private Image imageStar_3;
	private Image imageStarRewardRedPoint;
	private ClimbingTowerScrollRect towerScrollRect;
	private GameObject goStarReward;
	private GameObject goPowerRequired;
	private Button btnWindowMask;
	private TowerStarRewardScrollRect starRewardScrollRect;
	private RectTransform backSky;
	private RectTransform frontCloud;
	/// <summary>
	/// Resting Y of the sky, the base from which LateUpdate subtracts the scroll offset.
	/// </summary>
	private float originY;
	private float frontCloudOriginY;

	#endregion

	#region 自定义变量

	/// <summary>
	/// Velocity that SmoothDamp updates by ref; it must live in a field so the easing carries over
	/// between frames.
	/// </summary>
	private Vector3 curVel = Vector3.zero;
	private TowerBiz towerBiz;
	/// <summary>
	/// Last floor info loaded by ProgressUpdate; OnBtn_Challenge reads it, and it stays null until
	/// a floor with data arrives.
	/// </summary>
	private TowerTierInfo info;
	private ImageAction imageTip;
	//当前正在查看的楼层
	private int __towerId = 1;
	private RefVip vip;
	private FrontCloudScrollRect frontCloudScrollRect;
	private TeamPanel teamPanel;//战斗队伍
	private BattleTeamBiz battleTeamBiz;
	/// <summary>
	/// Power required by the viewed floor, copied from refTower.powerLimit; it is 0 until
	/// ProgressUpdate sets it.
	/// </summary>
	private int requirePower;
	private TowerModel mode;
	private ScrollRect scrollView;
	private GameObject goClear;
	private GameObject goMask;
	/// <summary>
	/// Last tower scroll height passed to the cloud layer, so LateUpdate writes the cloud only when
	/// the height moves.
	/// </summary>
	private float oldScrollRectNormalizedHeight;

	#endregion

	#region 界面创建
	/// <summary>
	/// 关联显示对象
	/// </summary>
	protected override void OnInitGUI()
	{
		base.OnInitGUI();

		// Lookups below go by hierarchy path; if a child is renamed, Transform.Find returns null
		// and the .gameObject access throws.
		goPowerRequired = transform.Find("Go_Bable/Front/Go_LevelInfo/Go_DefenceTeam/Go_PowerRequired").gameObject;
		btnReset = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_Btn/Go_Reset/Btn_Reset");
		txtResetTimes = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_Btn/Go_Reset/Txt_Times");
		btnFastPass = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_Btn/Go_FastPass/Btn_FastPass");
		txtPassLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_Btn/Go_FastPass/Txt_Level");
		imgPassRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Bable/Front/Go_Btn/Go_FastPass/Btn_FastPass/Img_RedPoint");
		btnInfo = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_Btn/Btn_Info");
		goRewardList = transform.Find("Go_Bable/Front/Go_LevelInfo/Go_Detail/Go_RewardMask/Go_RewardList").gameObject;
		goClear = goRewardList.transform.Find("Go_Firstpass/Go_ItemList/Go_Clear").gameObject;
		goMask = goRewardList.transform.Find("Go_Firstpass/Go_Mask").gameObject;
		goImg_Adorn = goRewardList.transform.Find("Go_Firstpass/Img_Adorn").gameObject;
		goTxt_First = goRewardList.transform.Find("Go_Firstpass/Txt_First").gameObject;
		GameObject goGo_Detail = transform.Find("Go_Bable/Front/Go_LevelInfo/Go_Detail").gameObject;
		scrollView = UGUITool.GetChildControl<ScrollRect>(goGo_Detail, "Go_RewardMask");
		txttip = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_LevelInfo/Go_Des/Txt_tip");
		goTips = transform.Find("Go_Bable/Front/Go_LevelInfo/Go_Tips").gameObject;
		GameObject goItemList = goRewardList.transform.Find("Go_Firstpass/Go_ItemList").gameObject;
		// Takes the first five children of the item list, so the prefab needs at least five or
		// GetChild throws.
		for (int i = 0; i < 5; i++)
		{
			GameObject goItem = goItemList.transform.GetChild(i).gameObject;
			var itemSlotCtrl = goItem.AddMissingComponent<ItemSlotCtrl>();
			controllerList.Add(itemSlotCtrl);
		}
		for (int i = 0; i < Go_TowerTipList.Length; i++)
		{
			// Child names end in the loop index, so Go_tip0..Go_tip2 line up with star tiers 0..2.
			Go_TowerTipList[i] = new Go_TowerTip(transform.Find("Go_Bable/Front/Go_LevelInfo/Go_Tips/Go_tip" + i).gameObject);
		}
		for (int i = 0; i < Go_TowerRewardList.Length; i++)
		{
			Go_TowerRewardList[i] = new Go_TowerReward(transform.Find("Go_Bable/Front/Go_LevelInfo/Go_Detail/Go_RewardMask/Go_RewardList/Go_Reward_" + i).gameObject);
		}
		btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Btn_Back");
		btnTowerShop = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_Resources/Btn_Shop");
		btnStarsReward = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_StarResources/Btn_ClearReward");
		btnChallenge = UGUITool.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_LevelInfo/Btn_Challenge");
		btnChallengeEffect = UGUITool.GetChildControl<ImageEffect>(gameObject, "Go_Bable/Front/Go_LevelInfo/Btn_Challenge/Img_Btn");
		txtTowerCoin = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_Resources/Txt_Num");
		txtStarNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_StarResources/Txt_Num");
		txtTomorrowReward = UGUITool.GetChildControl<Text>(gameObject, "Go_Bable/Front/Go_TomorrowReward/Txt_Num");
		imageTip = UGUITool.GetChildControl<ImageAction>(gameObject, "Go_Bable/Front/Go_LevelInfo/Btn_Tip");
		GameObject go_middle = transform.Find("Go_Bable/Front/Go_LevelInfo").gameObject;
		txtLevelName = UGUITool.GetChildControl<Text>(go_middle, "Txt_LevelName");
		imageStar_1 = UGUITool.GetChildControl<Image>(go_middle, "Go_Star/Img_Star0/Img_Star");
		imageStar_2 = UGUITool.GetChildControl<Image>(go_middle, "Go_Star/Img_Star1/Img_Star");
		imageStar_3 = UGUITool.GetChildControl<Image>(go_middle, "Go_Star/Img_Star2/Img_Star");
		imageStarRewardRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Bable/Front/Go_StarResources/Btn_ClearReward/Img_RedPoint");
		// Stays hidden until the red-point subscription in AddSubscribe sets it.
		imageStarRewardRedPoint.enabled = false;

		towerScrollRect = UGUITool.GetChildControl<ClimbingTowerScrollRect>(gameObject, "Go_Bable/Go_ScrollRect");
		if (towerScrollRect != null)
		{
			// Kept inactive until OnAfterOpen activates it and jumps to the viewed floor.
			towerScrollRect.gameObject.SetActive(false);
		}
		goStarReward = this.transform.Find("Go_Bable/Front/Go_FullStarReward").gameObject;
		btnWindowMask = UGUITool.GetChildControl<Button>(goStarReward, "Btn_WindowMask");
		txtTotalStarNum = UGUITool.GetChildControl<Text>(goStarReward, "Go_RewardList/Go_Title/Txt_Num");
		starRewardScrollRect = UGUITool.GetChildControl<TowerStarRewardScrollRect>(goStarReward, "Go_RewardList/Go_ScrollRect");

		backSky = transform.Find("Go_Bable/Go_Bg") as RectTransform;
		// LateUpdate offsets the sky from this value, so it is captured here before any frame
		// moves the sky.
		originY = backSky.localPosition.y;
		frontCloud = transform.Find("Go_Bable/FrontCloud") as RectTransform;
		frontCloudOriginY = frontCloud.localPosition.y;
		frontCloudScrollRect = UGUITool.GetChildControl<FrontCloudScrollRect>(gameObject, "Go_Bable/FrontCloud");
		teamPanel = new TeamPanel();
		// TeamPanel finds its own children under the defence team object; its listeners are added
		// later, in AddSubscribe.
		teamPanel.BindController(transform.Find("Go_Bable/Front/Go_LevelInfo/Go_DefenceTeam").gameObject);

		btnTeamEdit = UnityEngineExtends.GetChildControl<Button>(gameObject, "Go_Bable/Front/Go_LevelInfo/Btn_Edit");
	}

	protected override void OnPreOpen()
	{
		base.OnPreOpen();
	}

	protected override void AddSubscribe()
	{
		base.AddSubscribe();
		// Every later method uses towerBiz, so this cast must come before InitBattleTeam and the
		// subscriptions.
		towerBiz = windowBiz as TowerBiz;
		mode = Singleton<PersistentMgr>.Instance.GetInterface<TowerModel>();
		InitBattleTeam();
		// Floor data is refreshed before the subscription below, so ProgressUpdate reads refreshed
		// data.
		towerBiz.RefreshInfo(mode.GetShowFightTower());
		// Each change of the current floor id runs ProgressUpdate; the handle goes into subscribe,
		// which OnPreClose releases through DisposeSubscribe.
		subscribe.Add(towerBiz.CurrentProgressTowerId.Subscribe(ProgressUpdate));
		//金币
		subscribe.Add(Singleton<CurrencyMgr>.Instance.TowerCoin.Subscribe((x) => { txtTowerCoin.text = x + ""; }));
		//是否有星级奖励可领取
		if (Singleton<StageMgr>.Instance.Stage is MainStage)
		{
			TowerRedPointBiz redPointBiz = ((MainStage)Singleton<StageMgr>.Instance.Stage).TowerRedPoint;
			subscribe.Add(redPointBiz.TowerRedPointStarsReward.Subscribe((x) => { imageStarRewardRedPoint.enabled = x; }));

		}
		towerScrollRect.Init(towerBiz);
		teamPanel.DrawHeroSet(battleTeamBiz);
		// Draws with whatever requirePower holds at this point; ProgressUpdate redraws it with the
		// floor's own limit.
		teamPanel.DrawPower(battleTeamBiz.GetTeamCombatPower(), requirePower);
		teamPanel.InitBindController();
		// Added with +=, so each open adds a handler; UnitBindController sets EditAction to null
		// on close, which leaves one handler per open.
		teamPanel.EditAction += BtnTeamEdit_OnClick;
	}

	/// <summary>
	/// Takes the tower attack team from towerBiz; when it has no heroes, appends the entries of the
	/// level-challenge attacker team so the panel and power start from that lineup.
	/// </summary>
	private void InitBattleTeam()
	{
		battleTeamBiz = towerBiz.GetBattleTeam();
		if (battleTeamBiz.HeroList.Count == 0)//为0，拉关卡的编队
		{
			int battleTeamId = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
			BattleTeamBiz bizFormLevel = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(battleTeamId);
			battleTeamBiz.HeroList.AddRange(bizFormLevel.HeroList);
		}
	}
	#endregion

	#region 窗口打开、关闭
	/// <summary>
	/// 窗口打开之后
	/// </summary>
	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
		// Listeners are added on every open and cleared with RemoveAllListeners in OnPreClose, so
		// each open starts with one handler per button.
		btnReset.onClick.AddListener(BtnReset_OnClick);
		btnFastPass.onClick.AddListener(BtnFastPass_OnClick);
		btnInfo.onClick.AddListener(BtnInfo_OnClick);

		btnBack.onClick.AddListener(OnBtn_Back);
		btnChallenge.onClick.AddListener(OnBtn_Challenge);
		btnTowerShop.onClick.AddListener(OnBtn_TowerShop);
		btnStarsReward.onClick.AddListener(OnBtn_StarsReward);
		btnWindowMask.onClick.AddListener(CloseStarRewardWin);
		btnTeamEdit.onClick.AddListener(BtnTeamEdit_OnClick);
		txtStarNum.text = towerBiz.GetTotalStars() + "";
		towerScrollRect.gameObject.SetActive(true);
		// Jumps first to ten floors below the viewed one and then eases up to it; for example,
		// __towerId 25 jumps to 15 and glides to 25, while 4 clamps to 0.
		towerScrollRect.GotoTowerLayer(Mathf.Clamp(__towerId - 10, 0, __towerId));
		towerScrollRect.SelerpToTowerLayer(__towerId);
		// InitInfo loads vip, which RefreshReset and BtnReset_OnClick read, so it runs before any
		// reset or sweep callback can arrive.
		InitInfo();
		if (Singleton<GameGuideManager>.Instance.isEquipmentGuide)
		{
			// The guide flag is cleared before its next step opens, so this hand-off fires once
			// per flag set.
			Singleton<GameGuideManager>.Instance.isEquipmentGuide = false;
			Singleton<GameGuideManager>.Instance.SetNextFuncGuideStep(GuideType.Wearequipment);
			Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.Wearequipment);
		}
	}

	/// <summary>
	/// 窗口关闭之前
	/// </summary>
	protected override void OnPreClose()
	{
		base.OnPreClose();
		DisposeSubscribe();

		btnReset.onClick.RemoveAllListeners();
		btnFastPass.onClick.RemoveAllListeners();
		btnInfo.onClick.RemoveAllListeners();

		btnBack.onClick.RemoveAllListeners();
		btnChallenge.onClick.RemoveAllListeners();
		btnTowerShop.onClick.RemoveAllListeners();
		btnStarsReward.onClick.RemoveAllListeners();
		btnWindowMask.onClick.RemoveAllListeners();
		btnTeamEdit.onClick.RemoveAllListeners();
		// Removes the TeamPanel slot listeners and clears its EditAction.
		teamPanel.UnitBindController();
		// Undoes the SetPressEvent made in InitInfo.
		imageTip.RemovePressEvent();
	}

	void InitInfo()
	{
		// VIP row for the current VIP level; its towerResetTimes is the denominator of the reset
		// counter.
		vip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
		RefreshReset();
		// Passes TipShow and TipHide to the tip image's press event so the condition panel follows
		// the press.
		imageTip.SetPressEvent(0, TipShow, TipHide);
	}
	void TipShow()
	{
		goTips.SetActive(true);
	}
	void TipHide()
	{
		goTips.SetActive(false);
	}

	private void RefreshReset()
	{
		// Remaining resets over the VIP allowance, for example "1/3".
		txtResetTimes.text = string.Format("{0}/{1}", towerBiz.TowerResetTimes, vip.towerResetTimes);
		txtPassLevel.text = towerBiz.maxTowerLayer + "";
		// The sweep red point follows CheckSweepable, the same check BtnFastPass_OnClick uses.
		imgPassRedPoint.gameObject.SetActive(towerBiz.CheckSweepable());
	}
	/// <summary>
	/// Shows or hides the reward list and, when shown, fills the three star rows, three condition
	/// tips and the first-pass slots for the floor in CurrentProgressTowerId rather than for an
	/// argument.
	/// </summary>
	private void CheckTowerInfo(bool _isInfo)
	{
		goRewardList.SetActive(_isInfo);
		// This local info shadows the field and is read again from towerBiz.
		TowerTierInfo info = towerBiz.GetTowerTierInfo(towerBiz.CurrentProgressTowerId.Value);
		if (_isInfo)
		{
			InitReward(0, info.refTower.star_1_RewardItemId, info.refTower.star_1_RewardItemNum, info);
			InitReward(1, info.refTower.star_2_RewardItemId, info.refTower.star_2_RewardItemNum, info);
			InitReward(2, info.refTower.star_3_RewardItemId, info.refTower.star_3_RewardItemNum, info);
			Go_TowerTipList[0].txttip.text = GameMessage.GetConditionString(info.refTower.Star_1_Type, info.refTower.Star_1_Condition);
			Go_TowerTipList[1].txttip.text = GameMessage.GetConditionString(info.refTower.Star_2_Type, info.refTower.Star_2_Condition);
			Go_TowerTipList[2].txttip.text = GameMessage.GetConditionString(info.refTower.Star_3_Type, info.refTower.Star_3_Condition);
			for (int i = 0; i < controllerList.Count; i++)
			{
				// Slots past the first reward list are hidden; two first rewards leave slots 2 to
				// 4 hidden.
				if (i >= info.refTower.firstRewardId.Count)
				{
					if (controllerList[i].gameObject.activeSelf)
					{
						controllerList[i].gameObject.SetActive(false);
					}
					continue;

				}
				if (!controllerList[i].gameObject.activeSelf)
				{
					controllerList[i].gameObject.SetActive(true);
				}
				// firstRewardNum is indexed in step with firstRewardId, so it must be at least as
				// long.
				controllerList[i].Init(info.refTower.firstRewardId[i], info.refTower.firstRewardNum[i]);
				// Runs once per shown slot with the same result each time; when a floor lists no
				// first rewards, this block never runs and these objects keep their previous
				// state.
				if (info.historystar > 0)
				{
					// Cleared floor: marks shown and the list scrolled near the bottom, since a
					// ScrollRect's vertical 1 is the top and 0 the bottom.
					goClear.SetActive(true);
					goMask.SetActive(true);
					goImg_Adorn.SetActive(false);
					goTxt_First.SetActive(false);
					scrollView.verticalNormalizedPosition = 0.06f;
				}
				else
				{
					goClear.SetActive(false);
					goMask.SetActive(false);
					goImg_Adorn.SetActive(true);
					goTxt_First.SetActive(true);
					// Uncleared floor: the list is scrolled to the top.
					scrollView.verticalNormalizedPosition = 1f;
				}
			}
		}

	}

	#endregion

	#region 逻辑方法

	void LateUpdate()
	{
		if (backSky)
		{
			// Target Y is originY minus sky height times scroll fraction; for example, originY 0,
			// height 2000 and fraction 0.25 give -500. The test below uses that target's absolute
			// value, so a target within 0.2 of zero leaves the sky in place.
			float destination = originY - backSky.sizeDelta.y * towerScrollRect.NormalizedHeight;
			if (Mathf.Abs(destination) >= 0.2f)//差距比较小的时候就跳
			{
				// SmoothDamp keeps curVel between frames, so the sky eases toward the target
				// instead of jumping. It runs every frame, so the sky keeps easing after the scroll stops.
				backSky.localPosition = Vector3.SmoothDamp(backSky.localPosition, new Vector3(backSky.localPosition.x, destination, backSky.localPosition.z), ref curVel, 0.1f);
			}
		}
		// The cloud is only updated when the tower scroll height differs from the last value seen.
		if (CatMathUtil.CompareTo(oldScrollRectNormalizedHeight, towerScrollRect.NormalizedHeight) != 0)
		{
			// The new height is stored first, so the cloud setter runs once per change and not
			// every frame.
			oldScrollRectNormalizedHeight = towerScrollRect.NormalizedHeight;
			if (frontCloudScrollRect != null)
			{
				frontCloudScrollRect.TowerNormalizedHeight = this.towerScrollRect.NormalizedHeight;
			}
		}
	}

	/// <summary>
	/// Ignores ids outside 1..RefTower.Tiers and loads the floor info, then redraws title,
	/// description, stars, button tint and power. __towerId is set even when info is null, but not
	/// when the floor's static data is missing.
	/// </summary>
	void ProgressUpdate(ushort _towerId)
	{
		if (_towerId < 1 || _towerId > RefTower.Tiers)
		{
			return;
		}
		info = towerBiz.GetTowerTierInfo(_towerId);
		if (info != null)
		{
			if (info.refTower == null)
			{
				CatDebugger.LogError(string.Format("楼层{0}找不到静态配置数据", _towerId));
				return;
			}
			if (string.IsNullOrEmpty(TowerName))
			{
				TowerName = GameMessage.GetLang("Tower_Name");
			}
			CheckTowerInfo(true);
			// TowerName holds {0} for the floor id.
			txtLevelName.text = string.Format(TowerName, _towerId);
			txttip.text = GameMessage.GetLang(info.refTower.description);
			// A locked floor lights no stars and grays the challenge button.
			if (info.inLock)
			{
				imageStar_1.enabled = false;
				imageStar_2.enabled = false;
				imageStar_3.enabled = false;
				btnChallengeEffect.BeginGray();//按钮变灰
			}
			else
			{
				// Stars light up to info.star; a value of 2 lights the first two.
				imageStar_1.enabled = (info.star >= 1);
				imageStar_2.enabled = (info.star >= 2);
				imageStar_3.enabled = (info.star >= 3);
				btnChallengeEffect.EndGray();//按钮变亮
			}
			// Stored for the power check in OnBtn_Challenge and for TeamEditBiz.
			requirePower = info.refTower.powerLimit;
			teamPanel.DrawPower(battleTeamBiz.GetTeamCombatPower(), requirePower);
		}
		__towerId = _towerId;
	}

	/// <summary>
	/// Fills reward row _index with up to three items, bounded by Go_TowerRewardList.Length, and
	/// hides unused item slots. It then shows txtNotReceived when the tier number is above the
	/// current star count but within historystar.
	/// </summary>
	void InitReward(int _index, List<int> _itemID, List<int> _itemNum, TowerTierInfo _info)
	{
		for (int i = 0; i < Go_TowerRewardList.Length; i++)
		{
			if (_itemID.Count > i)
			{
				Go_TowerRewardList[_index].goRewardItemList[i].gameObject.SetActive(true);
				Go_TowerRewardList[_index].goRewardItemList[i].Init(_itemID[i], _itemNum[i]);
			}
			else
			{
				Go_TowerRewardList[_index].goRewardItemList[i].gameObject.SetActive(false);
			}
		}
		int _nextIndex = _index + 1;
		// For example, star 1 and historystar 3: index 1 (tier 2) shows it because 1 < 2 <= 3,
		// while index 0 (tier 1) hides it because 1 < 1 fails.
		Go_TowerRewardList[_index].txtNotReceived.gameObject.SetActive(_info.star < _nextIndex && _nextIndex <= _info.historystar);
	}

	#region 回调#####
	/// <summary>
	/// Empty completion handler for the scroll back to floor 1 after a reset.
	/// </summary>
	void RectAutoScrollCallBack()
	{

	}
	/// <summary>
	/// On success refreshes the counters, sets the current tier to 1 and scrolls there; a failed
	/// reset changes nothing here.
	/// </summary>
	void ResetChallengeCallBack(bool _isOk)
	{
		if (_isOk)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("TowerResetSucceedTip"));
			RefreshReset();
			towerBiz.SetCurrentTier(1);
			towerScrollRect.SelerpToTowerLayer(1, RectAutoScrollCallBack);
		}
	}

	void TowerSweepCallBack(bool _isOk)//扫荡后跳界面
	{
		if (_isOk)
		{
			// The result window receives towerBiz; the list then reselects the floor being viewed
			// and the counters refresh.
			Singleton<UIWindowController>.Instance.OpenWindow("TowerRushResultWin", towerBiz);
			towerScrollRect.SelectTowertier(__towerId);
			RefreshReset();
		}
	}
	#endregion
	/// <summary>
	/// 重置点击的回调
	/// </summary>
	void BtnReset_OnClick()
	{
		// The guards run in order: floor one never cleared, a sweep still available, or no resets
		// left. Each ends with a tip before any cost is shown.
		if (towerBiz.GetTowerTierInfo(1).historystar == 0)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("TowerResetTipNoNeedTip"));
			return;
		}
		if (towerBiz.CheckSweepable())
		{
			GameMessage.TipsMessage(GameMessage.GetLang("TowerResetTipNoNeedTip"));//最高楼层不需要重置
			return;
		}
		if (towerBiz.TowerResetTimes <= 0)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("TowerResetLimitTip"));
			return;
		}
		//消耗钻
		int cost = RefGeneral.GetListValue<int>("TowerResetCost")[Mathf.Clamp(vip.towerResetTimes - towerBiz.TowerResetTimes, 0, 3)];
		//计算消耗
		string con = cost != 0 ? GameMessage.GetLang("TowerResetConfirmPayDiamondTip") : GameMessage.GetLang("TowerResetConfirmTip");
		// The second callback sends the reset and the first does nothing; a zero cost passes null
		// instead of a cost list.
		GameMessage.CostConfirmCancelBox(con,
			() => { }, () =>
			{
				towerBiz.ResetChallenge(ResetChallengeCallBack);
			}
			, new List<int>() { 1 },
			cost > 0 ? new List<int>() { cost } : null);
	}

	void BtnFastPass_OnClick()//扫荡
	{
		if (towerBiz.CheckSweepable() == false)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("TowerCantRushTip"));
			CatDebugger.Log("当前无可扫荡楼层");
			return;
		}
		// The outcome is handled in TowerSweepCallBack.
		towerBiz.TowerSweep(TowerSweepCallBack);
	}

	void BtnInfo_OnClick() //打开帮助界面
	{
		// ruleId is static and set before OpenWindow.
		GeneralRuleDescriptionWin.ruleId = 103;
		Singleton<UIWindowController>.Instance.OpenWindow("GeneralRuleDescriptionWin");
	}

	void OnBtn_Back()
	{
		// Closes itself and reopens ResourceWin and MainWin; on the world map it also sends the
		// tower red-point state.
		Singleton<UIWindowController>.Instance.CloseWindow(towerWinName);
		Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
		Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
		if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)
		{
			WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, PlayModeType.tower, towerBiz.CheckRedPoint());
		}
	}
	void BtnTeamEdit_OnClick()
	{
		// The dungeon type is set to Tower before team edit opens; once that window opens,
		// ShowFightTower is turned off and this window closes.
		Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Tower;
		TeamEditBiz bizData = new TeamEditBiz(true, EDungeonType.Tower, EDungeonTeamType.Attacker, TeamEditType.Tower, _requirePower: requirePower);
		Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", bizData, (w) =>
		{
			mode.SetShowFightTower(false);
			Singleton<UIWindowController>.Instance.CloseWindow(towerWinName);
		});
	}

	/// <summary>
	/// Checks in order: bag over its stack limit, locked floor, floor above GetFightTowerId, and
	/// team power. Only when all pass does it call StartAdventure with SetTowerTeamCallBack.
	/// </summary>
	private void OnBtn_Challenge()//开始战斗
	{
		if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
		{
			GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
			return;
		}
		// A locked floor is rejected before the id check below. When `info` is not set by
		// ProgressUpdate, that check rejects the challenge.
		if (info != null && info.inLock)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("TowerLayerUnlockTip"));
			return;
		}
		// With GetFightTowerId 12, floor 13 is refused, while floor 12 or lower passes.
		if (info == null || info.id > mode.GetFightTowerId())
		{
			GameMessage.TipsMessage(GameMessage.GetLang("TowerCantChallengeTip"));
			return;
		}
		// Reads power from a fresh GetBattleTeam; power equal to the requirement passes.
		if (requirePower <= towerBiz.GetBattleTeam().GetTeamCombatPower())
		{
			StartAdventure(EDungeonType.Tower, SetTowerTeamCallBack);
		}
		else
		{
			GameMessage.TipsMessage(GameMessage.GetLang("TowerPwoerLimit"));
			return;
		}
	}
	/// <summary>
	/// Refuses an empty team and asks for confirmation when the team is short of min(MaxHeroCount,
	/// heroes owned). Otherwise it sets the dungeon type and saves the Tower attacker team, which
	/// reports through _setTeamCallBack.
	/// </summary>
	void StartAdventure(EDungeonType _type, Action<bool> _setTeamCallBack)
	{
		BattleTeamBiz battleTeamBiz = towerBiz.GetBattleTeam();

		if (battleTeamBiz.HeroList.Count <= 0)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("PleaseSelectAHeroToCombat"));
			return;
		}
		else if (battleTeamBiz.HeroList.Count < Mathf.Min(battleTeamBiz.MaxHeroCount, Singleton<BattleTeamMgr>.Instance.AllHeroList.Count))
		{
			string teamNotFullTips = GameMessage.GetLang("TeamNotFullTips");
			string cancelStr = GameMessage.GetLang("Cancel");
			string confirmStr = GameMessage.GetLang("Confirm");
			GameMessage.ConfirmCancelBox(teamNotFullTips, cancelStr, confirmStr, () => { }, () =>
			{
				Singleton<DungeonMgr>.Instance.EDungeonType = _type;
				// _type sets only DungeonMgr's type; the team is always saved under Tower.
				Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.Tower, EDungeonTeamType.Attacker, _setTeamCallBack);
			});
			return;
		}
		else
		{
			Singleton<DungeonMgr>.Instance.EDungeonType = _type;
			Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.Tower, EDungeonTeamType.Attacker, _setTeamCallBack);
		}
	}

	private void SetTowerTeamCallBack(bool _ok)
	{
		if (_ok)
		{
			ITowerModel interfaceModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
			// Starts the fight for the static TowerBiz.CurrentTowerId cast to byte, not for
			// __towerId.
			interfaceModel.TowerBeginFight((byte)TowerBiz.CurrentTowerId);
		}
	}
	void OnBtn_TowerShop()//打开商店
	{
		// OnShopReady closes this window once the shop reports ready, and OnShopClose reopens the
		// tower window.
		GeneralShopBiz.OpenGeneraShop(ShopType.TowerShop, OnShopReady, OnShopClose);
	}
	private void OnShopReady(bool value)
	{
		if (value == true)
		{
			Singleton<UIWindowController>.Instance.CloseWindow(towerWinName);
		}
	}
	private void OnShopClose()
	{
		TowerBiz.OpenTowerWin();
	}

	void OnBtn_StarsReward()//星级奖池
	{
		// The star-reward panel opens only in StarsRewardCallBack after a successful query.
		towerBiz.TowerQueryStarRewards(StarsRewardCallBack);
	}

	void StarsRewardCallBack(bool _ok)
	{
		if (_ok)
		{
			// The total is read again here because the query may have changed it.
			txtTotalStarNum.text = towerBiz.GetTotalStars() + "";
			goStarReward.SetActive(true);
			if (starRewardScrollRect != null)
			{
				starRewardScrollRect.RefreshData(towerBiz);
			}
		}
	}
	void CloseStarRewardWin()
	{
		goStarReward.SetActive(false);
	}
	#endregion
	/// <summary>
	/// Returns true only when it navigated back; closing the star-reward panel, or any call while
	/// the window is not Opened, returns false.
	/// </summary>
	public bool OnEscapeClick()
	{
		bool re = false;
		if (windowState == WindowState.Opened)
		{
			if (goStarReward.activeSelf)
			{
				CloseStarRewardWin();
				return false;
			}
			else
			{
				OnBtn_Back();
				re = true;
			}
		}
		else
		{
			re = false;
		}
		return re;
	}
	#region 队伍
	/// <summary>
	/// Draws the defence-team area: power texts plus three main and three substitute hero slots
	/// with empty and lock buttons. BindController sets every field, so it must run before
	/// InitBindController, DrawHeroSet or DrawPower.
	/// </summary>
	class TeamPanel
	{
		GameObject parent;

		public GameObject Go_PowerRequired;
		private Text txtPowerRequire;
		private Text txtPower;

		private HeroPortraitCtrl[] heroSet;
		//替补队伍
		private HeroPortraitCtrl[] DefendheroSet;

		private Button[] imageNullSign;
		private Button[] imgLock;
		private Button[] imageDefendNullSign;

		/// <summary>
		/// Raised by EditWin when an empty slot is clicked; TowerWin adds BtnTeamEdit_OnClick here.
		/// </summary>
		public Action EditAction;

		public TeamPanel()
		{

		}

		/// <summary>
		/// Finds each child by path under _parent; every slot array has exactly three entries.
		/// </summary>
		public void BindController(GameObject _parent)
		{

			this.parent = _parent;
			Go_PowerRequired = parent.transform.Find("Go_PowerRequired").gameObject;
			txtPower = parent.GetChildControl<Text>("Go_TeamPower/Txt_PlayPowerNum");
			txtPowerRequire = Go_PowerRequired.GetChildControl<Text>("Txt_Num");
			heroSet = new HeroPortraitCtrl[3];
			heroSet[0] = parent.GetChildControl<HeroPortraitCtrl>("Go_Team/Go_HeroIcon_BattleSettlement_0/HeroHeadPortraitCtrl");
			heroSet[1] = parent.GetChildControl<HeroPortraitCtrl>("Go_Team/Go_HeroIcon_BattleSettlement_1/HeroHeadPortraitCtrl");
			heroSet[2] = parent.GetChildControl<HeroPortraitCtrl>("Go_Team/Go_HeroIcon_BattleSettlement_2/HeroHeadPortraitCtrl");

			DefendheroSet = new HeroPortraitCtrl[3];
			DefendheroSet[0] = parent.GetChildControl<HeroPortraitCtrl>("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_0/HeroHeadPortraitCtrl");
			DefendheroSet[1] = parent.GetChildControl<HeroPortraitCtrl>("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_1/HeroHeadPortraitCtrl");
			DefendheroSet[2] = parent.GetChildControl<HeroPortraitCtrl>("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_2/HeroHeadPortraitCtrl");

			imageNullSign = new Button[3];
			imageNullSign[0] = parent.GetChildControl<Button>("Go_Team/Go_HeroIcon_BattleSettlement_0/Img_Null");
			imageNullSign[1] = parent.GetChildControl<Button>("Go_Team/Go_HeroIcon_BattleSettlement_1/Img_Null");
			imageNullSign[2] = parent.GetChildControl<Button>("Go_Team/Go_HeroIcon_BattleSettlement_2/Img_Null");

			imgLock = new Button[3];
			imgLock[0] = parent.GetChildControl<Button>("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_0/Img_Lock");
			imgLock[1] = parent.GetChildControl<Button>("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_1/Img_Lock");
			imgLock[2] = parent.GetChildControl<Button>("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_2/Img_Lock");
			imageDefendNullSign = new Button[3];
			imageDefendNullSign[0] = parent.GetChildControl<Button>("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_0/Img_Null");
			imageDefendNullSign[1] = parent.GetChildControl<Button>("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_1/Img_Null");
			imageDefendNullSign[2] = parent.GetChildControl<Button>("Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_2/Img_Null");
		}

		void EditWin()
		{
			if (this.EditAction != null)
			{
				EditAction();
			}
		}

		/// <summary>
		/// Lock buttons show unlock tips and empty-slot buttons raise EditAction;
		/// UnitBindController removes these listeners.
		/// </summary>
		public void InitBindController()
		{
			imgLock[0].onClick.AddListener(UnlockBtn0);
			imgLock[1].onClick.AddListener(UnlockBtn1);
			imgLock[2].onClick.AddListener(UnlockBtn2);
			for (int i = 0; i < imageDefendNullSign.Length; i++)
			{
				imageDefendNullSign[i].onClick.AddListener(EditWin);
				imageNullSign[i].onClick.AddListener(EditWin);

			}
		}
		public void UnitBindController()
		{
			for (int i = 0; i < imageDefendNullSign.Length; i++)
			{
				imageDefendNullSign[i].onClick.RemoveAllListeners();
				imageNullSign[i].onClick.RemoveAllListeners();
			}
			imgLock[0].onClick.RemoveAllListeners();
			imgLock[1].onClick.RemoveAllListeners();
			imgLock[2].onClick.RemoveAllListeners();
			this.EditAction = null;
		}

		void UnlockBtn0()
		{
			// Reads the tower attacker team again and passes substitute slot 0's unlock level into
			// the GeneralLock text.
			BattleTeamBiz battleTeam = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.Tower, EDungeonTeamType.Attacker));
			GameMessage.TipsMessage(GameMessage.GetLang("GeneralLock", battleTeam.UnlockSubstitutionLevel(0)));
		}

		void UnlockBtn1()
		{
			BattleTeamBiz battleTeam = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.Tower, EDungeonTeamType.Attacker));
			GameMessage.TipsMessage(GameMessage.GetLang("GeneralLock", battleTeam.UnlockSubstitutionLevel(1)));
		}

		void UnlockBtn2()
		{
			BattleTeamBiz battleTeam = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.Tower, EDungeonTeamType.Attacker));
			GameMessage.TipsMessage(GameMessage.GetLang("GeneralLock", battleTeam.UnlockSubstitutionLevel(2)));
		}

		/// <summary>
		/// Main slots follow HeroList in order, and missing ones show the empty button. Substitute
		/// entries of 0 count as empty, so SubstitutionList needs at least three entries.
		/// </summary>
		public void DrawHeroSet(BattleTeamBiz _biz)//刷新头像
		{
			HeroModule.BoHeroInfoStruct heroData;
			for (int i = 0; i < heroSet.Length; i++)
			{
				if (i < _biz.HeroList.Count)
				{
					heroData = HeroModule.BizHero.GetBoHeroData(_biz.HeroList[i]);
					heroSet[i].SetContent(heroData.id, heroData.rankLevel, heroData.level, heroData.starLevel);
					imageNullSign[i].gameObject.SetActive(false);
				}
				else
				{
					heroSet[i].SetContent(0, 0, 0, 0);
					imageNullSign[i].gameObject.SetActive(true);
				}
			}
			for (int i = 0; i < DefendheroSet.Length; i++)
			{
				if (_biz.SubstitutionList[i] != 0)
				{
					heroData = HeroModule.BizHero.GetBoHeroData(_biz.SubstitutionList[i]);
					DefendheroSet[i].SetContent(heroData.id, heroData.rankLevel, heroData.level, heroData.starLevel);
					imageDefendNullSign[i].gameObject.SetActive(false);
					imgLock[i].gameObject.SetActive(false);
				}
				else
				{
					DefendheroSet[i].SetContent(0, 0, 0, 0);
					// An empty substitute slot shows the lock when locked and the empty button
					// when unlocked, never both.
					imgLock[i].gameObject.SetActive(!_biz.IsUnlockSubstitutionList(i));
					imageDefendNullSign[i].gameObject.SetActive(_biz.IsUnlockSubstitutionList(i));
				}
			}
		}
		public void DrawPower(int _power, int _require)
		{
			txtPower.text = _power.ToString();
			txtPowerRequire.text = _require.ToString();
			// Red when the team is below the requirement: 900 against 1000 is red, while 1000
			// against 1000 is white.
			txtPowerRequire.color = _power < _require ? Constant.CatColorRed : Constant.CatColorWhite;
		}
	}

	#endregion
}
