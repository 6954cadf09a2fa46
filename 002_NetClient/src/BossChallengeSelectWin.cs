/*
 * Runs a boss-challenge selection window. OnInitGUI binds its child controls once. Each opening
 * then moves the background image onto a shared 3D canvas and fills the boss list, reward slots,
 * power and activity tooltip from a BossChallengeSelectBiz. It also spawns the selected boss model
 * on an exhibition stage that pointer drags rotate. The biz must be assigned in AddSubscribe
 * before OnAfterOpen, the change event and Update read it. OnPreClose undoes what opening set up:
 * listeners, background parent, exhibition camera and model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BossChallengeSelectWin : UIBaseWindow, IEscapeClickHandler {

	private Button btnClose;
	private Text txtMyPower;
	private GameObject goActivity;
	private Text txtActivityRatioTitle;
	private Text txtActivityRatio;
	private Image imgActivityArrow;
	private GameObject goActivityToolTip;
	private Text txtActivityToolTip;
	private ImageAction activityToolTipTrigger;

	private Button btnLuckyHero;
	private Button btnRandomReward;
	private Button btnRank;
	private Button btnChallenge;

	private BossChallengeInfoBehavior[] bossChallengeBehaviors;
	/// <summary>
	/// Fixed at five slots; OnInitGUI binds each from the container path plus its index via
	/// StringUtil.StringBuild, and DisplayRewards hides slots beyond the boss's reward count.
	/// </summary>
	private ItemSlotCtrl[] rewardBehaviors = new ItemSlotCtrl[5];

	private SimpleInfiniteScrollRect bossChallengeScrollRect;

	private Image bgImage;
	private Transform platform;
	/// <summary>
	/// The model currently on the stage; DestroyBoss clears it, so a new one can be spawned without
	/// leaving the old behind.
	/// </summary>
	private Actor boss;
	private Animator heroAnimator;
	private Transform heroContainer;
	private Image heroShowImage;
	private CPDHandler cpdHandler;

	private BossChallengeSelectBiz biz;

	/// <summary>
	/// Set on pointer down and cleared on pointer up; OnDrag rotates only while it is true.
	/// </summary>
	private bool isStartDrag;

	/// <summary>
	/// Starts at 1 so the first Update with a positive deltaTime passes the check at once (1.0 +
	/// 0.016 = 1.016 &gt; 1). Resetting to 0 drops the overshoot, so later refreshes come slightly
	/// more than a second apart.
	/// </summary>
	private float timer = 1.0f;

	#region Base

	protected override void OnInitGUI() {
		base.OnInitGUI();
		btnClose = this.GetChildControl<Button>("Go_BossAttackInfo/Go_Back");
		txtMyPower = this.GetChildControl<Text>("Go_BossAttackInfo/Go_BossInfoList/Go_MyPower/Txt_Num");
		goActivity = transform.Find("Go_BossAttackInfo/Go_RewardList/Btn_Bonus").gameObject;
		txtActivityRatioTitle = this.GetChildControl<Text>("Go_BossAttackInfo/Go_RewardList/Btn_Bonus/Txt_Content");
		txtActivityRatio = this.GetChildControl<Text>("Go_BossAttackInfo/Go_RewardList/Btn_Bonus/Text");
		imgActivityArrow = this.GetChildControl<Image>("Go_BossAttackInfo/Go_RewardList/Btn_Bonus/Img_Btn");
		goActivityToolTip = transform.Find("Go_BossAttackInfo/Go_ActivityToolTip").gameObject;
		txtActivityToolTip = this.GetChildControl<Text>("Go_BossAttackInfo/Go_ActivityToolTip/Txt_Content");
		activityToolTipTrigger = this.GetChildControl<ImageAction>("Go_BossAttackInfo/ActivityToolTipTrigger");
		btnLuckyHero = this.GetChildControl<Button>("Go_BossAttackInfo/Go_BtnList/Btn_LuckyHero");
		btnRandomReward = this.GetChildControl<Button>("Go_BossAttackInfo/Go_RewardList/Go_List/Btn_RandomReward");
		btnChallenge = this.GetChildControl<Button>("Go_BossAttackInfo/Go_BossInfoList/Btn_Invade");
		btnRank = this.GetChildControl<Button>("Go_BossAttackInfo/Go_BtnList/Btn_Rank");

		string rewardContainerPath = "Go_BossAttackInfo/Go_RewardList/Go_List/Go_BaseReward/Go_Reward";
		for(int i = 0; i < rewardBehaviors.Length; ++i) {
			rewardBehaviors[i] = this.GetChildControl<ItemSlotCtrl>(StringUtil.StringBuild(rewardContainerPath, i));
		}

		bossChallengeScrollRect = this.GetChildControl<SimpleInfiniteScrollRect>("Go_BossAttackInfo/Go_BossInfoList/Go_ScrollRect");
		// includeInactive is true so rows that are currently hidden are also collected and can be
		// reused.
		bossChallengeBehaviors = bossChallengeScrollRect.content.GetComponentsInChildren<BossChallengeInfoBehavior>(true);
		cpdHandler = this.GetChildControl<CPDHandler>("Image_BG_Boss");
		bgImage = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Image_BG");
	}
	protected override void OnPreOpen() {
		base.OnPreOpen();
		Singleton<UIWindowController>.Instance.LoadHeroExhibition();
		// The background leaves the window for the 3D normal canvas and is stretched with anchors
		// 0..1 to fill it; OnPreClose parents it back under this window.
		UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, bgImage.transform);
		bgImage.rectTransform.anchorMin = Vector2.zero;
		bgImage.rectTransform.anchorMax = Vector2.one;
		goActivityToolTip.SetActive(false);
	}
	protected override void AddSubscribe() {
		base.AddSubscribe();
		// windowBiz must be a BossChallengeSelectBiz; the as-cast yields null otherwise and
		// InitWindowInfo would fail on it.
		biz = windowBiz as BossChallengeSelectBiz;
		InitWindowInfo();
	}
	protected override void OnAfterOpen() {
		base.OnAfterOpen();
		btnClose.onClick.AddListener(BtnClose_OnClick);
		btnLuckyHero.onClick.AddListener(BtnLuckyHero_OnClick);
		btnRandomReward.onClick.AddListener(BtnRandomReward_OnClick);
		btnRank.onClick.AddListener(ViewBossChallengeRank);
		btnChallenge.onClick.AddListener(BtnChallenge_OnClick);
		cpdHandler.PointDownHandler.Add(OnPointerDown);
		cpdHandler.PointDragHandler.Add(OnDrag);
		cpdHandler.PointUpHandler.Add(OnPointerUp);

		// The model always comes from the level-1 record of the selected boss, whatever level the
		// player has reached against it.
		int bossId = RefbossRaid.GetRefData(biz.selectedBoss, 1).actorId;
		StartCoroutine(Co_ShowBoss(bossId));

		// The tooltip trigger gets one callback that shows the tooltip and one that hides it;
		// OnPreClose removes them with RemovePressEvent.
		activityToolTipTrigger.SetPressEvent(
			0,
			() => { goActivityToolTip.SetActive(true); },
			() => { goActivityToolTip.SetActive(false); }
		);

		biz.selectedBossChangeEvent += OnChangeSelectedBoss;
	}
	/// <summary>
	/// RemoveAllListeners clears every listener on these buttons, not only those added in
	/// OnAfterOpen, while the pointer handlers are removed one by one with Del.
	/// </summary>
	protected override void OnPreClose() {
		btnClose.onClick.RemoveAllListeners();
		btnLuckyHero.onClick.RemoveAllListeners();
		btnRandomReward.onClick.RemoveAllListeners();
		btnRank.onClick.RemoveAllListeners();
		btnChallenge.onClick.RemoveAllListeners();
		cpdHandler.PointDownHandler.Del(OnPointerDown);
		cpdHandler.PointDragHandler.Del(OnDrag);
		cpdHandler.PointUpHandler.Del(OnPointerUp);
		biz.selectedBossChangeEvent -= OnChangeSelectedBoss;
		UGUITool.SetParentEx(transform, bgImage.transform);
		// Co_ShowBoss turns this camera on; turning it off here stops the exhibition from
		// rendering after the window closes.
		CameraManager.HeroExhibitiomCamera.enabled = false;
		activityToolTipTrigger.RemovePressEvent();
		DestroyBoss();
		base.OnPreClose();
	}
	protected override void OnAfterClose() {
		base.OnAfterClose();
	}
	protected override void Update() {
		base.Update();
		timer += Time.deltaTime;
		if(timer > 1) {
			timer = 0;
			DisplayActivityRatio();
		}

	}
	/// <summary>
	/// After closing by class name it restores the windows of the current scene. In the main city
	/// it opens MainWin and ResourceWin. In a dungeon it clears online battle state for online play
	/// and opens GuildSceneWin for guild dungeons. Any other scene is only logged.
	/// </summary>
	private void BtnClose_OnClick() {
		Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
		if(Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity) {
			Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
			Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
		} else if(Singleton<StageMgr>.Instance.GameScene == GameStage.Dungeon) {
			if(Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online) {
				Singleton<NetBattleMgr>.Instance.Clear();
			}
			if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Guild) {
				Singleton<UIWindowController>.Instance.OpenWindow("GuildSceneWin", new GuildSceneWinBiz());
			}
		} else {
			CatDebugger.Log("未知情况！");
		}
	}
	private void BtnLuckyHero_OnClick() {
		BossInvadeLuckyHeroBiz biz = new BossInvadeLuckyHeroBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeLuckyHeroWin", biz);
	}
	private void BtnRandomReward_OnClick() {
		int selectedBoss = biz.selectedBoss;
		BossChallenge bossChallenge = default(BossChallenge);
		// The reward preview opens only when the biz has a challenge record for the selected boss,
		// whose level selects the reward tier.
		if(biz.TryGetBossChallenge(selectedBoss, out bossChallenge)) {
			int level = bossChallenge.level;
			BossRandomRewardBiz biz1 = new BossRandomRewardBiz(selectedBoss, level);
			Singleton<UIWindowController>.Instance.OpenWindow("BossRandomRewardWin", biz1);
		}
	}
	private void BtnChallenge_OnClick() {
		int error = 0;
		// On success the hall window opens, and its callback closes every other window, this one
		// included; on failure the error code goes to ProcessChallengeBossError.
		if(biz.TestChallengeBoss(out error)) {
			Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeHallWin", new BossChallengeHallBiz(), (_win) => {
				Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeHallWin");
			});
		} else {
			ProcessChallengeBossError(error);
		}
	}
	private void ViewBossChallengeRank() {
		IGeneralRank interf = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
		// The rank query is asynchronous; the rank window opens only if the callback reports
		// success.
		interf.QueryBossRank(ViewBossChallengeRankCallBack);
	}

	private void ViewBossChallengeRankCallBack(bool _ok) {
		if(_ok) {
			GeneralRankBiz biz = new GeneralRankBiz(GeneralRankType.BossRank);
			Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", biz);
		}
	}
	#endregion Base

	#region

	private void InitWindowInfo() {
		// GameObject.Find needs an active HeroExhibition object in the scene. The lookup runs only
		// while platform is unset, so later openings reuse the cached transforms.
		if(platform == null) {
			GameObject exhibition = GameObject.Find("HeroExhibition");
			platform = exhibition.transform.Find("UI_Model_Stage");
			heroContainer = exhibition.transform.Find("Hero_Position");
		}
		if(heroContainer != null) {
			// The container's rotation is reset on each opening, so a turn dragged during an
			// earlier visit is not carried over.
			heroContainer.rotation = Quaternion.identity;
		}

		// A configured fraction becomes a truncated percentage, e.g. 0.5 → 50 → "50%", 0.257 →
		// 25.7 → "25%".
		float fix = RefGeneral.GetFloatValue("BossRewardFixEvent") * 100.0f;
		txtActivityRatio.text = StringUtil.StringBuild(((int)fix), "%");
		// The time set must hold at least two entries, since indexes 0 and 1 are read; times show
		// as 24-hour HH:mm.
		List<BossChallengeActivityTime> times = biz.GetActivityTimeSet();
		string start1, start2, end1, end2;
		start1 = times[0].start.ToString("HH:mm");
		start2 = times[1].start.ToString("HH:mm");
		end1 = times[0].end.ToString("HH:mm");
		end2 = times[1].end.ToString("HH:mm");
		txtActivityToolTip.text = GameMessage.GetLang("BossRaid2ActivityTime", start1, end1, start2, end2, (int)fix);

		ShowBossChallengeInfos();
		DisplayRewards();
		DisplayRequirements();
		DisplayActivityRatio();
	}

	private void ProcessChallengeBossError(int _error) {
		// Only a Power error is handled, by sending the player to the normal single-player
		// chapters; any other code does nothing.
		ChallengeBossError error = (ChallengeBossError)_error;
		switch(error) {
			case ChallengeBossError.Power: {
					QuicklySkipProcessor.GotoSinglePlayerChallenge(ChapterLevelType.Normal);
				}
				break;
		}
	}
	private void ShowBossChallengeInfos() {
		int count = biz.bossCount;
		// The scroll rect gets the boss count and uses the same method both to fill and to refresh
		// rows.
		bossChallengeScrollRect.Init(count, ShowBossChallengeInfo, ShowBossChallengeInfo);
		// The rows found in OnInitGUI are filled directly as well. With 3 bosses and 5 rows, rows
		// 0–2 show bosses 0–2 and rows 3–4 are disposed and hidden.
		for(var i = 0; i < bossChallengeBehaviors.Length; i++) {
			var behavior = bossChallengeBehaviors[i];
			if(i < count) {
				behavior.gameObject.SetActive(true);
				behavior.DisplayBossChallenge(biz.GetBossIdByIndex(i), biz);
			} else {
				behavior.Dispose();
				behavior.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// The scroll rect calls this with a list index, which is mapped to a boss id; rows without a
	/// BossChallengeInfoBehavior are skipped.
	/// </summary>
	private void ShowBossChallengeInfo(int _index, RectTransform _rect) {
		int bossId = biz.GetBossIdByIndex(_index);
		BossChallengeInfoBehavior beh = _rect.GetComponent<BossChallengeInfoBehavior>();
		if(beh != null) {
			beh.DisplayBossChallenge(bossId, biz);
		}
	}

	private void DisplayRewards() {
		int bossId = biz.selectedBoss;
		BossChallenge bossChallenge = default(BossChallenge);
		// Without a challenge record for the boss, the slots keep what they showed before.
		if(biz.TryGetBossChallenge(bossId, out bossChallenge)) {
			int level = bossChallenge.level;
			RefbossRaid refData = RefbossRaid.GetRefData(bossId, level);
			List<int> baseRewards = refData.baseReward;
			List<int> baseRewardNums = refData.baseRewardNum;

			for(int i = 0; i < rewardBehaviors.Length; i++) {
				ItemSlotCtrl ctrl = rewardBehaviors[i];
				if(i < baseRewards.Count) {
					ctrl.gameObject.SetActive(true);
					int itemId = baseRewards[i];
					// baseRewardNum is read in step with baseReward, so it needs at least as many
					// entries as the slots being shown.
					int itemNum = baseRewardNums[i];
					ctrl.Init(itemId, itemNum).ShowToolTip(true).ShowCount(false);
				} else {
					ctrl.gameObject.SetActive(false);
				}
			}
		}
	}
	private void DisplayRequirements() {
		txtMyPower.text = biz.power.ToString();
	}
	private void DisplayActivityRatio() {
		// The bonus block is always visible. Outside the activity period its texts turn gray and
		// the arrow is hidden.
		goActivity.SetActive(true);
		txtActivityRatio.color = biz.duringActivity ? Constant.CatColorWhite : Constant.CatColorGray;
		txtActivityRatioTitle.color = biz.duringActivity ? Constant.CatColorWhite : Constant.CatColorGray;
		imgActivityArrow.gameObject.SetActive(biz.duringActivity);
	}
	/// <summary>
	/// The old model is destroyed before the new one is started, and the rewards are redrawn for
	/// the new selection; the boss list itself is not refreshed.
	/// </summary>
	private void OnChangeSelectedBoss() {

		int bossId = RefbossRaid.GetRefData(biz.selectedBoss, 1).actorId;
		DestroyBoss();
		DisplayRewards();
		StartCoroutine(Co_ShowBoss(bossId));
	}

	private void OnPointerDown(PointerEventData eventData) {
		isStartDrag = true;
	}

	private void OnPointerUp(PointerEventData eventData) {
		if(heroAnimator != null) {
			// Replays the Show animation when a drag or tap ends.
			heroAnimator.Play("Show");
		}
		isStartDrag = false;
	}

	private void OnDrag(PointerEventData eventData) {
		if(isStartDrag) {
			// Platform and container turn together about Y by the negative horizontal delta: a
			// 10-pixel drag to the right turns both by −10 degrees.
			platform.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
			heroContainer.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
		}
	}

	private IEnumerator Co_ShowBoss(int _actorId) {
		// The one-frame wait lets the exhibition stage set up in OnPreOpen and InitWindowInfo
		// settle before the camera and model appear.
		yield return null;
		CameraManager.HeroExhibitiomCamera.enabled = true;
		RefActor cfg = RefActor.GetRefData(_actorId);
		GameObject actorObj = Singleton<LocalAssetMgr>.Instance.Load_Actor(cfg.ModelId, false);
		GameObject model = Instantiate(actorObj, Vector3.zero, Quaternion.identity);
		if(model != null) {
			boss = UGUITool.AddMissingComponent<Actor>(model);
			UGUITool.AddMissingComponent<SFXEventHelper>(model);

			boss.Exhibition(true, cfg, ActorMatType.InGame);
			// The model's animator controller is replaced with one LocalAssetMgr builds for this
			// actor.
			boss.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(_actorId, boss.Animator, "NoneShow", "Victory_1");

			boss.gameObject.SetActive(true);
			heroAnimator = boss.Animator;
			heroAnimator.Play("Show");

			// The model is placed at the container's origin with scale HeroInfoWinActorScale ×
			// 0.025, e.g. 40 → 1.0.
			ExtensionMethod.SetParentEx(boss.transform, heroContainer, Vector3.zero, Quaternion.identity, Vector3.one * (cfg.HeroInfoWinActorScale * 0.025f));
		}
	}
	private void DestroyBoss() {
		// Does nothing when no model is shown, so OnPreClose and OnChangeSelectedBoss can both
		// call it in any order. Sound effects on the model are stopped before it is destroyed.
		if(null != boss) {
			Singleton<SFXPlay>.Instance.Stop(boss.gameObject);
			Destroy(boss.gameObject);
			boss = null;
		}
	}
	public bool OnEscapeClick() {
		// Escape closes the window only while it is fully open; returning true marks the key as
		// handled.
		if(windowState == WindowState.Opened) {
			BtnClose_OnClick();
			return true;
		} else {
			return false;
		}
	}
	#endregion
}
