/*
 * Shows one shared guide dialog over the game UI and ties it to the guide step flow.
 * OpenFuncGuideMsgBox builds the instance once from a prefab, parents it under the 3D or 2D guide
 * canvas, turns off normal responses and calls OnOpen, which lays out the dialog and skip button
 * and starts the guide step. OnClose stops the step, hides the box and, if the step has a reward,
 * requests it and opens the award window on success. Clear destroys the shared object so the next
 * open rebuilds it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuncGuideMessageBox : MonoBehaviour {
	/// <summary>
	/// 功能指引提示预制体
	/// </summary>
	static string prefabName = "Win_NewbieGuide";
	/// <summary>
	/// 指引信息
	/// </summary>
	private GuideInfo info;

	private RectTransform rectDialog;

	private Text Txt_Content;

	private Button btnSkip;

	private RectTransform rectTrans;
	private UIWindowInfo winInfo;

	/// <summary>
	/// The static pair is shared by all callers: box is the component on goBox, and both are null
	/// before the first open and after Clear.
	/// </summary>
	private static FuncGuideMessageBox box;
	private static GameObject goBox;

	// Use this for initialization
	void Awake () {
		rectTrans = GetComponent<RectTransform>();
		winInfo = GetComponent<UIWindowInfo>();
	}

	// Use this for initialization
	void Start () {
		// OpenFuncGuideMsgBox assigns btnSkip right after AddComponent, before Start runs, so the
		// listener attaches to a real button.
		btnSkip.onClick.AddListener (BtnSkip_OnClick);
	}

	/// <summary>
	/// 打开功能指引展示窗口，接收指引信息数据
	/// </summary>
	/// <param name="_info">Info.</param>
	public void OnOpen(GuideInfo _info) {
		if(!gameObject.activeSelf) {
			gameObject.SetActive (true);
		}
		// Stretches the box to fill its new parent, then restores the position and scale stored in
		// UIWindowInfo. This is needed because SetParent keeps the world position and changes the
		// local values.
		rectTrans.anchorMin = new Vector2(0, 0);
		rectTrans.anchorMax = new Vector2 (1, 1);

		rectTrans.anchoredPosition = new Vector2 (0, 0);
		rectTrans.sizeDelta = new Vector2 (0, 0);

		rectTrans.localPosition = winInfo.originalPosition;
		rectTrans.localRotation = Quaternion.identity;
		rectTrans.localScale = winInfo.originalScale;

		info = _info;

		rectDialog.anchoredPosition = info.DialogOffset;

		if (string.IsNullOrEmpty(info.Content)) {
			box.rectDialog.gameObject.SetActive (false);
		} else {
			box.rectDialog.gameObject.SetActive (true);
			Txt_Content.text = GameMessage.GetLang (info.Content);
		}

		RefGuideLimit refGuideLimit = RefGuideLimit.GetRefData (CharacterMgr.Instance.TeamLevel.Value);
		// A limit with Level 0 hides the skip button. Otherwise the button shows only when the
		// current guide step is in that limit's GuideList.
		if (refGuideLimit.Level == 0) {
			btnSkip.gameObject.SetActive (false);
		} else {
			btnSkip.gameObject.SetActive (refGuideLimit.GuideList.Contains (GameGuideManager.Instance.CurGuideStep));
		}

		//触发新指引
		NewGuideMgr.Instance.StartGuideStep (info, gameObject);
	}

	/// <summary>
	/// 关闭提示
	/// </summary>
	public void OnClose(){
		NewGuideMgr.Instance.StopGuideStep (info);
		gameObject.SetActive (false);
		//请求领取指引物品接口
		if (info.rewardsID != -1) {
			GameGuideManager.Instance.RequireGuideRewards(info.rewardsID, RequireGuideRewardsCallBack);
		}
	}

	void RequireGuideRewardsCallBack(bool _isOk) {
		if (_isOk) {
			NetClient.GainItemBatch itemBatch = GameGuideManager.Instance.ItemBatch;
			AwardReceiveBiz awardBiz = new AwardReceiveBiz(itemBatch._hero_set, itemBatch._equip_set, itemBatch._item_set, null);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", awardBiz);
		}
	}

	/// <summary>
	/// 点斩跳过按钮
	/// </summary>
	void BtnSkip_OnClick() {
		GameGuideManager.Instance.SavePoint (GameGuideManager.Instance.CurGuideStep);
		GameGuideManager.Instance.CloseGuide (false);
	}

	//改变指引层级
	private static void ChangeChildGameObjectLayer(GameObject _gameObject, int _layer) {
		// Works depth-first: it sets the layer on the object, then recurses into each child, so
		// the whole prefab tree ends up on the guide layer.
		if (_gameObject == null) {
			return;
		}
		_gameObject.layer = _layer;
		int count = _gameObject.transform.childCount;
		for (int i = 0; i < count; i++) {
			Transform go = _gameObject.transform.GetChild(i);
			ChangeChildGameObjectLayer(go.gameObject, _layer);
		}
	}

	/// <summary>
	/// 开启功能指引信息框
	/// </summary>
	/// <param name="_guideInfo">指引信息.</param>
	public static void OpenFuncGuideMsgBox(GuideInfo _guideInfo) {
		// The box is built only once, and later calls just re-parent and reopen it. If the prefab
		// is missing, an error is logged and nothing opens.
		if (goBox == null) {
			GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab (prefabName, false);
			if (prefab == null) {
				CatDebugger.LogError (string.Format ("无法获得功能指引提示{0}预制体！", prefabName));
				return;
			}
			goBox = GameObject.Instantiate(prefab);
			ChangeChildGameObjectLayer (goBox, Layer.GameGuideLayer);
			box = goBox.AddComponent<FuncGuideMessageBox> ();
			box.rectDialog = UGUITool.GetChildControl<RectTransform> (goBox, "Go_NewbieGuide");
			box.Txt_Content = UGUITool.GetChildControl<Text> (goBox, "Go_NewbieGuide/Go_Guide/Txt_Content");
			box.btnSkip = UGUITool.GetChildControl<Button> (goBox, "Go_NewbieGuide/Go_Guide/Btn_Skip");
		}
		if (_guideInfo.ClickTargetType == NewGuideClickType.ThreeDUI) {
			goBox.transform.SetParent (SingletonMonoBehaviour<UIRootThreeD>.Instance.GuideCanvas.transform);			
		} else {
			goBox.transform.SetParent (SingletonMonoBehaviour<UIRootTwoD>.Instance.newGuideCanvas.transform);	
		}
		//屏蔽之前功能
		NewGuideMgr.Instance.RespondSwitch (false);

		box.OnOpen(_guideInfo);
	}

	public static void CloseFunGuideMsgBox() {
		if(box != null) {
			box.OnClose ();
		}
	}

	public static void Clear() {
		box = null;
		if (goBox != null) {
			Destroy (goBox);
			goBox = null;
		}
	}
}
