/*
 * Runs the star soul draw screen: it shows the draw costs, sends one-draw or ten-draw requests
 * through the window's StarSoulLuckdrawBiz, and animates the results. When the window opens,
 * AddSubscribe fetches biz and calls InitWindowInfo, which resets the panels and the cost display.
 * OnAfterOpen then hooks the buttons and events, and OnPreClose unhooks them. A successful draw
 * callback shows the result panel and starts a coroutine that flies an effect from a star to each
 * result item. The showing flag blocks Back and Escape while that runs, and starCloudEffect is the
 * looping cloud shared by the setup code and the coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 星魂抽卡
/// </summary>
public class StarSoulLuckdrawWin: UIBaseWindow,IEscapeClickHandler
{
	private Button btnBack;
	private Button btnStarSoul;
	/// <summary>
	/// Seven star anchors Go_Star_1 to Go_Star_7. Star number n maps to index n-1, clamped into
	/// 0..6.
	/// </summary>
	private Transform[] starPositions;
	/// <summary>
	/// Shared fly object that the result animation moves from a star to an item; the coroutine's
	/// local starEffect shadows this field.
	/// </summary>
	private Transform starEffect;
	private GameObject goLuckdraw;
	private Button btnOneTime;
	private Button btnTenTimes;
	private GameObject goFreeTip;
	private Text txtFreeTimes;
	private GameObject goDiamondChance;
	private Text txtDiamondBuyTimes;

	private CostPanel oneTimeCost;
	private CostPanel tenTimesCost01;
	private CostPanel tenTimesCost02;

	//result
	private GameObject goResultOne;
	private GameObject goResultTenTimes;
	private StarSoulLuckdrawBehavior oneStarSoul;
	private StarSoulToolTipTrigger oneStarSoulTrigger;
	/// <summary>
	/// Ten result items, Go_Item_0 to Go_Item_9, paired by index with tensStarSoulTrigger and with
	/// result index i in ShowTensResult.
	/// </summary>
	private StarSoulLuckdrawBehavior[] tensStarSoul = new StarSoulLuckdrawBehavior[10];
	private StarSoulToolTipTrigger[] tensStarSoulTrigger = new StarSoulToolTipTrigger[10];
	private ResourcePanel soulStonePanel;
	private ResourcePanel diamondPanel;
	private Button btnDiamondBuy;

	/// <summary>
	/// True while a result coroutine runs; Back and Escape do nothing until it clears.
	/// </summary>
	private bool showing;
	/// <summary>
	/// Cleared in OnPreOpen and set in OnAfterOpen; ResourcePanel.UpdateCount pulses the count only
	/// while it is true.
	/// </summary>
	private bool heartBeat=false;
	/// <summary>
	/// Looping cloud effect on the current slot star; InitWindowInfo and the coroutines move or
	/// recreate it, and OnPreClose stops it.
	/// </summary>
	private EffectCtrl starCloudEffect;
	private StarSoulLuckdrawBiz biz;

	protected override void OnInitGUI ()
	{
		base.OnInitGUI ();
		btnBack = this.GetChildControl<Button> ("Btn_Close");
		btnStarSoul = this.GetChildControl<Button> ("Go_Btn/Go_GotoStarSoul/Btn_Ten");
		// The loop fills all seven star anchors before any code indexes them with a clamped star
		// number.
		starPositions = new Transform[7];
		for(int i=0;i<starPositions.Length;i++)
		{
			starPositions[i]=this.transform.Find("Go_Star/Go_Star_"+(i+1));
		}
		starEffect = this.transform.Find ("Go_Star/Go_FlyObj");
		goLuckdraw = transform.Find ("Go_Btn").gameObject;
		btnOneTime = this.GetChildControl<Button> ("Go_Btn/Go_One/Btn_One");
		btnTenTimes = this.GetChildControl<Button> ("Go_Btn/Go_Ten/Btn_Ten");
		goFreeTip = transform.Find ("Go_Btn/Go_One/Go_Free").gameObject;
		txtFreeTimes = this.GetChildControl<Text> ("Go_Btn/Go_One/Go_Free/Txt_FreeDes");
		goDiamondChance = transform.Find ("Go_Btn/Go_Chance").gameObject;
		txtDiamondBuyTimes = this.GetChildControl<Text> ("Go_Btn/Go_Chance/Txt_Chance");

		goResultOne = transform.Find ("Go_ResultOneTime").gameObject;
		goResultTenTimes = transform.Find ("Go_ResultTenTimes").gameObject;
		oneStarSoul = this.GetChildControl<StarSoulLuckdrawBehavior>("Go_ResultOneTime/Go_Item");
		oneStarSoulTrigger = this.GetChildControl<StarSoulToolTipTrigger> ("Go_ResultOneTime/Go_Item");
		for(int i=0;i<tensStarSoul.Length;i++)
		{
			 tensStarSoul[i] = this.GetChildControl<StarSoulLuckdrawBehavior>("Go_ResultTenTimes/Go_Item_"+i);
			 tensStarSoulTrigger[i] = this.GetChildControl<StarSoulToolTipTrigger>("Go_ResultTenTimes/Go_Item_"+i);
		}

		oneTimeCost = new CostPanel ();
		oneTimeCost.BindController (transform.Find ("Go_Btn/Go_One/Go_Cost/Go_Cost_1").gameObject);
		tenTimesCost01 = new CostPanel ();
		tenTimesCost01.BindController (transform.Find ("Go_Btn/Go_Ten/Go_Cost/Go_Cost_1").gameObject);
		tenTimesCost02 = new CostPanel ();
		tenTimesCost02.BindController (transform.Find ("Go_Btn/Go_Ten/Go_Cost/Go_Cost_2").gameObject);

		soulStonePanel = new ResourcePanel ();
		soulStonePanel.BindController (transform.Find ("Go_SoulStone").gameObject);
		diamondPanel = new ResourcePanel ();
		diamondPanel.BindController (transform.Find ("Go_Diamond").gameObject);
		btnDiamondBuy = this.GetChildControl<Button> ("Go_Diamond/Btn_Buy");
	}

	protected override void OnPreOpen ()
	{
		base.OnPreOpen ();
		heartBeat = false;
	}

	//每次打开才会调用
	protected override void AddSubscribe ()
	{
		base.AddSubscribe ();
		biz = this.windowBiz as StarSoulLuckdrawBiz;
		// The returned subscription goes into subscribe, which the base window holds, so this
		// handler is not detached in OnPreClose.
		subscribe.Add (Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe (x => OnDiamondChange (x)));
		InitWindowInfo ();
	}

	protected override void OnAfterOpen ()
	{
		base.OnAfterOpen ();
		heartBeat = true;
		btnBack.onClick.AddListener (BtnBack_OnClick);
		btnStarSoul.onClick.AddListener (BtnGotoStarSoul_OnClick);
		btnOneTime.onClick.AddListener (BtnOneLuckdraw_OnClick);
		btnTenTimes.onClick.AddListener (BtnTenLuckdraw_OnClick);
		btnDiamondBuy.onClick.AddListener (BtnDiamond_OnClick);

		// Added here and removed in OnPreClose, so each open and close cycle adds one handler and
		// removes one.
		biz.reconnectedEvent += OnReconnected;
		Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnSoulStoneChange;
	}

	protected override void OnPreClose ()
	{
		// Releases each cost panel's diamond subscription and item event handler; the
		// RefreshLuckdrawCost call from InitWindowInfo binds them again on the next open.
		oneTimeCost.Dispose ();
		tenTimesCost01.Dispose ();
		tenTimesCost02.Dispose ();

		btnBack.onClick.RemoveAllListeners ();
		btnStarSoul.onClick.RemoveAllListeners ();
		btnOneTime.onClick.RemoveAllListeners ();
		btnTenTimes.onClick.RemoveAllListeners ();
		btnDiamondBuy.onClick.RemoveAllListeners ();

		// This also kills a result animation midway, so its own "showing = false" never runs. That
		// is why showing is reset below.
		StopAllCoroutines ();

		biz.reconnectedEvent -= OnReconnected;
		Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnSoulStoneChange;
		// Also cleared because a coroutine stopped midway never reaches its own reset, which would
		// leave Back and Escape blocked.
		showing = false;
		if(null!=starCloudEffect)
		{
			// Nulled after stopping so the next InitWindowInfo or coroutine creates a new cloud
			// instead of reparenting a stopped one.
			Singleton<SFXPlay>.Instance.StopSfx (starCloudEffect);
			starCloudEffect = null;
		}
		base.OnPreClose ();
	}

	protected override void OnAfterClose ()
	{
		base.OnAfterClose ();
	}

	#region UI功能响应
	private void BtnBack_OnClick(){
		// Ignored during a result animation; otherwise closes this window and reopens ResourceWin
		// and MainWin.
		if(false==showing)
		{
			Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name,true);
			Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
			Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
		}
	}

	private void BtnGotoStarSoul_OnClick(){
		QuicklySkipProcessor.GotoStarSoul ();
	}

	private void BtnOneLuckdraw_OnClick() {
		int errCode=0;
		// TestLuckdraw checks locally whether one draw is possible; only then is the request sent,
		// and the callback runs with the server outcome.
		if(biz.TestLuckdraw(1,out errCode))
		{
			biz.RequstLuckdraw (1, OnOneLuckDrawCallBack);
		}
		else
		{
			switch(errCode)
			{
			// Codes 2 and 4 go to the diamond shortage handler.
			case 2:
			case 4:
				Singleton<ItemManager>.Instance.ProcessCurrencyLack (ItemType.Diamond);
				break;
			// For codes 1 and 3, a player at the top VIP level (RefVip.Count-1) gets only a tip.
			// Below that level, the player gets a box whose Confirm button opens recharge.
			case 1:
			case 3:
				if(Singleton<CharacterMgr>.Instance.VipLevel.Value>=RefVip.Count-1)
				{
					GameMessage.TipsMessage (GameMessage.GetLang ("DrawLackTips"));
				}
				else
				{
					GameMessage.ConfirmCancelBox (GameMessage.GetLang ("DrawVIPLackTips"), GameMessage.GetLang ("Cancel"), GameMessage.GetLang ("Confirm"), () => {
					}, ()=>{
						Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
					});
				}
				break;
			}
		}
	}

	/// <summary>
	/// Same flow as the single draw, with a count of 10 and the ten-result callback.
	/// </summary>
	private void BtnTenLuckdraw_OnClick() {
		int errCode=0;
		if(biz.TestLuckdraw(10,out errCode))
		{
			biz.RequstLuckdraw (10, OnTenLuckdrawCallBack);
		}
		else
		{
			switch(errCode)
			{
			case 2:
			case 4:
				Singleton<ItemManager>.Instance.ProcessCurrencyLack (ItemType.Diamond);
				break;
			case 1:
			case 3:
				if(Singleton<CharacterMgr>.Instance.VipLevel.Value>=RefVip.Count-1)
				{
					GameMessage.TipsMessage (GameMessage.GetLang ("DrawLackTips"));
				}
				else
				{
					GameMessage.ConfirmCancelBox (GameMessage.GetLang ("DrawVIPLackTips"), GameMessage.GetLang ("Cancel"), GameMessage.GetLang ("Confirm"), () => {
					}, ()=>{
						Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
					});
				}
				break;
			}
		}
	}

	private void BtnDiamond_OnClick()
	{
		Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen ();
	}

	/// <summary>
	/// A failed request changes nothing; on success the cost display is refreshed because free and
	/// paid counts have changed.
	/// </summary>
	private void OnOneLuckDrawCallBack(bool _ok)
	{
		if(_ok)
		{
			ShowOneResult ();
			RefreshLuckdrawCost ();
		}
	}

	private void OnTenLuckdrawCallBack(bool _ok){
		if (_ok) {
			ShowTensResult ();
			RefreshLuckdrawCost ();
		}
	}
	#endregion

	#region 功能函数
	/// <summary>
	/// Returns the window to its idle state: results hidden, draw buttons shown, fly object hidden.
	/// It also puts the cloud on the slot star and refreshes costs and the soul stone count.
	/// </summary>
	private void InitWindowInfo()
	{
		goResultOne.SetActive (false);
		goResultTenTimes.SetActive (false);
		goLuckdraw.SetActive (true);
		starEffect.gameObject.SetActive (false);
		// With a slot of 0 or less, no cloud is placed. A slot of 3 uses Go_Star_3 (index 2), and
		// a slot of 9 clamps to index 6 (Go_Star_7).
		if(biz.starSoulLuckdrawSlot>0)
		{
			GameObject starObj = starPositions[Mathf.Clamp (biz.starSoulLuckdrawSlot - 1, 0, starPositions.Length - 1)].gameObject;
			if(null!=starCloudEffect)
			{
				// Stops any earlier cloud before playing a new one so that only one looping cloud
				// is tracked.
				Singleton<SFXPlay>.Instance.StopSfx (starCloudEffect);
			}
			starCloudEffect = Singleton<SFXPlay>.Instance.PlayUIEffect (starObj, "E_UI_StarSoul_1", 1f, true, this.winInfo.windowType);
		}
		RefreshLuckdrawCost ();
		soulStonePanel.UpdateCount (Singleton<ItemManager>.Instance.GetItemNum (biz.luckdrawInfo.priorityUse),heartBeat);
	}

	//单发抽卡
	private void ShowOneResult()
	{
		goLuckdraw.SetActive (false);
		goResultOne.SetActive (true);
		goResultTenTimes.SetActive (false);
		// The item stays hidden until the animation reaches it; the trigger gets the instance id,
		// and the behavior is initialised before the coroutine starts.
		oneStarSoul.gameObject.SetActive(false);
		StarSoulLuckdrawResult result;
		// Only the result at index 0 is read for a single draw; if none exists, no animation
		// starts.
		if(biz.TryGetResult(0,out result))
		{
			oneStarSoulTrigger.instanceId = result.instanceId;
			oneStarSoul.Init (result.itemId);
			StartCoroutine (Co_OneResultsShow (result.starIndex, oneStarSoul));
		}
	}

	private void ShowTensResult()
	{
		goLuckdraw.SetActive (false);
		goResultOne.SetActive (false);
		goResultTenTimes.SetActive (true);
		List<int> starIndexs = new List<int> ();
		// Every slot is hidden first; only the slots with a result get an instance id, an item and
		// a star index in starIndexs.
		for(int i=0;i<tensStarSoul.Length;i++)
		{
			tensStarSoul [i].gameObject.SetActive (false);
			StarSoulLuckdrawResult result;
			if(biz.TryGetResult(i,out result))
			{
				tensStarSoulTrigger[i].instanceId = result.instanceId;
				tensStarSoul [i].Init (result.itemId);
				starIndexs.Add (result.starIndex);
			}
		}
		// With no results, no coroutine runs and the ten-result panel stays empty.
		if(starIndexs.Count>0)
		{
			StartCoroutine (Co_TenResultsShow (starIndexs));
		}
	}

	private void RefreshLuckdrawCost()
	{
		// While free draws remain, the free tip replaces the single-draw cost.
		if(biz.freeTimes>0)
		{//免费
			goFreeTip.SetActive (true);
			oneTimeCost.SetActive (false);
			txtFreeTimes.text = GameMessage.GetLang ("LuckDrawFreeTimesSurplus", biz.freeTimes);
		}
		else
		{
			goFreeTip.SetActive (false);
			var cost = biz.CalculateOneTimeCost ();
			oneTimeCost.SetActive (true);
			oneTimeCost.DisplayItemCost (cost.id, cost.num);
		}
		RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
		// Remaining diamond draws are the VIP allowance minus the draws already used, e.g. 5 - 2 =
		// 3 in white; 5 - 5 = 0, or any negative value, in red.
		int freeTimes = refVip.starSoulDraw - biz.diamondeLuckdrawTimes;
		txtDiamondBuyTimes.text=freeTimes.ToString();
		txtDiamondBuyTimes.color = freeTimes <= 0 ? Constant.CatColorRed : Constant.CatColorWhite;

		// Each of the two ten-draw cost slots is shown only when its amount is above zero, so a
		// cost paid in a single item hides the second slot.
		var costs = biz.CalculateTenTimesCost ();
		if(costs[0].num>0)
		{
			tenTimesCost01.SetActive (true);
			tenTimesCost01.DisplayItemCost (costs [0].id, costs [0].num);
		}
		else
		{
			tenTimesCost01.SetActive (false);
		}
		if(costs[1].num>0)
		{
			tenTimesCost02.SetActive (true);
			tenTimesCost02.DisplayItemCost (costs[1].id, costs[1].num);
		}
		else
		{
			tenTimesCost02.SetActive (false);
		}
	}

	private void OnDiamondChange(int _diamond)
	{
		diamondPanel.UpdateCount (_diamond,heartBeat);
	}

	private void OnSoulStoneChange(ItemStack _stack)
	{
		// Only changes to the item with the priorityUse id update the soul stone count.
		if(_stack.Item.UniformRefdata.ItemID==biz.luckdrawInfo.priorityUse)
		{
			soulStonePanel.UpdateCount (_stack.Count.Value, heartBeat);
		}
	}

	private void OnReconnected()
	{
		// After a reconnect, the running animation is dropped and the window returns to its idle
		// state with freshly read costs.
		StopAllCoroutines ();
		showing = false;
		InitWindowInfo ();
	}
	#endregion

	#region 协程
	#region Single Luckdraw
	private IEnumerator Co_ResultShow(int _starIndex,StarSoulLuckdrawBehavior _starsoul)
	{
		// Star numbers are 1-based and clamped into 0..6, so out-of-range values land on the first
		// or last star.
		Transform starTarget = starPositions[Mathf.Clamp (_starIndex - 1, 0, starPositions.Length - 1)];
		// The cloud moves to the drawn star, or is created there if it was stopped.
		if(null==starCloudEffect)
		{
			starCloudEffect = Singleton<SFXPlay>.Instance.PlayUIEffect (starTarget.gameObject, "E_UI_StarSoul_1", 1f, true, this.winInfo.windowType);
		}
		else
		{
			starCloudEffect.transform.SetParentEx (starTarget, Vector3.zero, Quaternion.identity, Vector3.one);
		}
		// After a 0.3 s pause, a burst plays at the star before the fly object leaves.
		yield return new WaitForSeconds (0.3f);
		EffectCtrl starEffect = Singleton<SFXPlay>.Instance.PlayUIEffect (starTarget.gameObject, "E_UI_StarSoul_2", 1f, true,this.winInfo.windowType);

		Vector3 startPos = starTarget.position;
		Vector3 endPos = _starsoul.transform.position;
		this.starEffect.transform.position = startPos;
		EffectCtrl effect = Singleton<SFXPlay>.Instance.PlayUIEffect (this.starEffect.gameObject, "E_UI_StarSoul_3", 1f, true, this.winInfo.windowType);
		float timer = 0;
		// Moves from the star to the item over 0.25 s. With 0.1 s frames the fraction goes 0.4,
		// 0.8, then 1.0 (0.3/0.25 clamped), so the last frame lands on the item.
		while (timer < 0.25f) {
			timer += Time.deltaTime;
			this.starEffect.position= Vector3.Lerp (startPos, endPos, Mathf.Clamp01 (timer / 0.25f));
			yield return null;
		}
		_starsoul.gameObject.SetActive (true);
		Singleton<SFXPlay>.Instance.PlayUIEffect (_starsoul.gameObject,"E_Chouka_Qiubaozha_2",1f,false,this.winInfo.windowType);
		var starsoulData = RefStarSoul.GetRefData (_starsoul.itemId);
		// Star level 5 and above plays the item's extra effect; lower levels recycle it so that a
		// reused slot shows none.
		if (starsoulData.StarLevel >= 5) {
			_starsoul.effectTrigger.PlayEffect ();
		} else {
			_starsoul.effectTrigger.RecyleEffect ();
		}
		// Stops the fly and burst effects from this pass before the next item's pass begins.
		Singleton<SFXPlay>.Instance.StopSfx (effect);
		Singleton<SFXPlay>.Instance.StopSfx (starEffect);
	}

	/// <summary>
	/// Runs one pass of Co_ResultShow, then moves the cloud back to the current slot star and
	/// restores the draw buttons.
	/// </summary>
	private IEnumerator Co_OneResultsShow(int _starIndex,StarSoulLuckdrawBehavior _starsoul)
	{
		showing = true;
		starEffect.gameObject.SetActive (true);
		goLuckdraw.SetActive (false);
		// Waiting on the nested coroutine keeps the restore steps below from running until the
		// reveal has finished.
		yield return StartCoroutine (Co_ResultShow (_starIndex,_starsoul));
		if(biz.starSoulLuckdrawSlot>0)
		{
			GameObject starObj = starPositions[Mathf.Clamp (biz.starSoulLuckdrawSlot - 1, 0, starPositions.Length - 1)].gameObject;
			if(null==starCloudEffect)
			{
				starCloudEffect = Singleton<SFXPlay>.Instance.PlayUIEffect (starObj.gameObject, "E_UI_StarSoul_1", 1f, true, this.winInfo.windowType);
			}
			else
			{
				starCloudEffect.transform.SetParentEx (starObj.transform, Vector3.zero, Quaternion.identity, Vector3.one);
			}
		}
		goLuckdraw.SetActive (true);
		starEffect.gameObject.SetActive (false);

		showing = false;
	}
	#endregion

	#region TenTimes Luckdraw
	/// <summary>
	/// Runs ten passes one after another, then does the same restore as the single draw.
	/// </summary>
	private IEnumerator Co_TenResultsShow(List<int> _starIndexs)
	{
		showing = true;
		starEffect.gameObject.SetActive (true);
		goLuckdraw.SetActive (false);
		for(int i=0;i<tensStarSoul.Length;i++)
		{
			// The loop runs for all ten slots. If only 3 results came back, slots 3 to 9 reuse the
			// third result's star index, because Mathf.Min caps the index at Count-1.
			yield return StartCoroutine (Co_ResultShow (_starIndexs [Mathf.Min(i,_starIndexs.Count-1)],tensStarSoul[i]));
		}
		if(biz.starSoulLuckdrawSlot>0)
		{
			GameObject starObj = starPositions[Mathf.Clamp (biz.starSoulLuckdrawSlot - 1, 0, starPositions.Length - 1)].gameObject;
			if(null==starCloudEffect)
			{
				starCloudEffect = Singleton<SFXPlay>.Instance.PlayUIEffect (starObj.gameObject, "E_UI_StarSoul_1", 1f, true,this.winInfo.windowType);
			}
			else
			{
				starCloudEffect.transform.SetParentEx (starObj.transform, Vector3.zero, Quaternion.identity, Vector3.one);
			}
		}
		goLuckdraw.SetActive (true);
		starEffect.gameObject.SetActive (false);
		showing = false;
	}
	#endregion

	#endregion

	/// <summary>
	/// Returns true when Escape was handled, which is only when the window is fully open and no
	/// animation is running.
	/// </summary>
	public bool OnEscapeClick ()
	{
		if(this.windowState == WindowState.Opened && !showing)
		{
			BtnBack_OnClick ();
			return true;
		}
		return false;
	}

	#region 内部封闭类
	/// <summary>
	/// One cost display, an icon and an amount, whose text turns red while the player holds less
	/// than the required amount of the cost item.
	/// </summary>
	private class CostPanel
	{
		private GameObject parent;
		private Image imgIcon;
		private Text txtCost;
		private int itemId;
		private int requireNum;
		private System.IDisposable subscribe;

		public void BindController(GameObject _parent)
		{
			this.parent = _parent;
			imgIcon = parent.GetChildControl<Image> ("Img_Icon");
			txtCost = parent.GetChildControl<Text> ("Txt_Num");
		}

		public void Dispose()
		{
			if(null!=subscribe)
			{
				subscribe.Dispose ();
				subscribe = null;
			}
			// Removing a handler that was never added has no effect, so this runs even for a panel
			// that never showed an item cost.
			Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemNumChange;
		}

		public void DisplayItemCost(int _costId,int _num)
		{
			itemId = _costId;
			requireNum = _num;
			RefUniformItem refItem = RefUniformItem.GetRefdata (_costId);
			RefIcon.SetSprite (imgIcon, refItem.Icon);
			txtCost.text = _num.ToString();

			// Diamond costs follow the diamond count through a subscription, and any earlier
			// subscription is disposed first. Other items get their color set now and are then
			// tracked through the item event.
			if(refItem.ItemType==ItemType.Diamond)
			{
				if(null!=subscribe)
				{
					subscribe.Dispose ();
					subscribe = null;
				}
				subscribe = Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe (x => OnDiamondChange (x));
			}
			else
			{
				var count = Singleton<ItemManager>.Instance.GetItemNum (itemId);
				txtCost.color = count < requireNum ? Constant.CatColorRed : Constant.CatColorWhite;
				// Removing the handler before adding it keeps a single registration when the panel
				// is redisplayed.
				Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemNumChange;
				Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemNumChange;
			}
		}

		public void SetActive(bool _active)
		{
			parent.SetActive (_active);
		}

		private void OnItemNumChange(ItemStack _itemStack)
		{
			// Events for other items are ignored. The count is read again from ItemManager rather
			// than from the stack, since it is the total that must meet requireNum.
			if(_itemStack.Item.UniformRefdata.ItemID==itemId)
			{
				var count = Singleton<ItemManager>.Instance.GetItemNum (itemId);
				txtCost.color = count < requireNum ? Constant.CatColorRed : Constant.CatColorWhite;
			}
		}

		private void OnDiamondChange(int _diamond)
		{
			txtCost.color = _diamond < requireNum ? Constant.CatColorRed : Constant.CatColorWhite;
		}
	}

	/// <summary>
	/// Count display for one resource, with an icon and a text that can pulse when the count
	/// changes.
	/// </summary>
	private class ResourcePanel
	{
		private GameObject parent;
		private Text txtCount;
		private HeartBeatScale heartBeat;
		private Image imgIcon;

		public void BindController(GameObject _parent)
		{
			parent = _parent;
			txtCount = parent.GetChildControl<Text> ("Txt_Count");
			heartBeat = parent.GetChildControl<HeartBeatScale> ("Txt_Count");
			imgIcon = parent.GetChildControl<Image> ("Img_Icon");
		}

		public void UpdateCount(int _count,bool _heartBeat)
		{
			if(_heartBeat)
			{
				// The pulse plays only when the caller passes true, which this window does through
				// its heartBeat field.
				heartBeat.Trigger (1.1f, 0.3f);
			}
			txtCount.text = _count.ToString ();
		}
	}
	#endregion
}
