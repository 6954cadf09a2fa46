/*
 * Shows a confirm dialog for skipping the new-player guide and pauses the game while it is open.
 * OpenSkipMsgBox loads and instantiates the prefab once into the static goBox and moves it to the
 * guide layer. It then attaches this component, parents it under the guide canvas, calls Open,
 * zeroes the game time scale and sets opening. Awake finds the child controls, fills the default
 * localized texts and stores the time scale in effect beforehand. Either button runs its callback
 * and destroys the dialog, and OnDestroy restores the stored time scale, disables the guide camera
 * and clears opening.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class NewGuideSkipConfirmBox : MonoBehaviour
{
    private Button btnEnsure;

    private Button btnCancel;

    private Text txtEnsure;

    private Text txtCancel;

    private Text txtTitle;

    private Text txtContent;

    private Text txtWaring;

    private Action ensureEvent;

    private Action cancelEvent;

    private RectTransform rectTrans;

    /// <summary>
    /// Shared instance. After the dialog destroys itself, Unity's null check treats this as null,
    /// so the next OpenSkipMsgBox builds a fresh box.
    /// </summary>
    private static GameObject goBox;

    /// <summary>
    /// Set by OpenSkipMsgBox and cleared in OnDestroy, so outside code can tell the box is showing.
    /// </summary>
    public static bool opening;

    private static string prefabName = "NewGuideSkipConfirmBox";

    /// <summary>
    /// Captured in Awake. Awake runs before OpenSkipMsgBox zeroes the scale, so this holds the
    /// pre-pause value that OnDestroy restores.
    /// </summary>
    private float backupTimeScale = 1f;

    private void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
        btnCancel = UGUITool.GetChildControl<Button>(base.gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Cancel");
        btnEnsure = UGUITool.GetChildControl<Button>(base.gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
        // The button label lookups search under the button objects, so the buttons must be
        // resolved first.
        txtEnsure = UGUITool.GetChildControl<Text>(btnEnsure.gameObject, "Txt_ButtonTitle");
        txtCancel = UGUITool.GetChildControl<Text>(btnCancel.gameObject, "Txt_ButtonTitle");
        txtTitle = UGUITool.GetChildControl<Text>(base.gameObject, "Go_MessageBox/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(base.gameObject, "Go_MessageBox/Txt_Content");
        txtWaring = UGUITool.GetChildControl<Text>(base.gameObject, "Go_MessageBox/Txt_Warning");
        btnEnsure.onClick.AddListener(OnBtnEnsure_OnClick);
        btnCancel.onClick.AddListener(OnBtnCancel_OnClick);
        backupTimeScale = CatGame.CurrentTimeScale;
        string content = RefLanguage.GetLanguage("GuideSkipAll").Content;
        txtContent.text = content;
        content = RefLanguage.GetLanguage("GuideSkipWarning").Content;
        txtWaring.text = content;
        txtEnsure.text = RefLanguage.GetLanguage("Confirm").Content;
        txtCancel.text = RefLanguage.GetLanguage("Cancel").Content;
        txtTitle.text = RefLanguage.GetLanguage("GuideSkipTitle").Content;
    }

    private void OnDestroy()
    {
        // Undoes what OpenSkipMsgBox and Open changed. Both buttons destroy the object, so this
        // runs on either choice.
        CatGame.CurrentTimeScale = backupTimeScale;
        CameraManager.NewGuideUICamera.enabled = false;
        opening = false;
    }

    /// <summary>
    /// A null or empty argument keeps the localized default from Awake, so callers can override
    /// just one text.
    /// </summary>
    public void SetContent(string _content, string _ensure, string _cancel)
    {
        if (!string.IsNullOrEmpty(_content))
        {
            txtContent.text = _content;
        }
        if (!string.IsNullOrEmpty(_ensure))
        {
            txtEnsure.text = _ensure;
        }
        if (!string.IsNullOrEmpty(_cancel))
        {
            txtCancel.text = _cancel;
        }
    }

    /// <summary>
    /// Both buttons are made visible on every call. A null callback leaves any earlier callback in
    /// place rather than clearing it.
    /// </summary>
    public void SetAction(Action _ensureEvent, Action _cancelEvent)
    {
        btnEnsure.gameObject.SetActive(value: true);
        if (_ensureEvent != null)
        {
            ensureEvent = _ensureEvent;
        }
        btnCancel.gameObject.SetActive(value: true);
        if (_cancelEvent != null)
        {
            cancelEvent = _cancelEvent;
        }
    }

    public void Open()
    {
        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(value: true);
        }
        // Stretches to the full parent with zero offsets, so the box covers the guide canvas
        // whatever transform it got from instantiation or reparenting.
        rectTrans.anchorMin = new Vector2(0f, 0f);
        rectTrans.anchorMax = new Vector2(1f, 1f);
        rectTrans.anchoredPosition = new Vector2(0f, 0f);
        rectTrans.sizeDelta = new Vector2(0f, 0f);
        rectTrans.localPosition = Vector3.zero;
        rectTrans.localRotation = Quaternion.identity;
        rectTrans.localScale = Vector3.one;
        CameraManager.NewGuideUICamera.enabled = true;
    }

    public static NewGuideSkipConfirmBox OpenSkipMsgBox()
    {
        NewGuideSkipConfirmBox newGuideSkipConfirmBox = null;
        if (goBox == null)
        {
            // The prefab is loaded only when no live box exists. A failed load logs and returns
            // null without pausing the game.
            GameObject g = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(prefabName, false, true);
            if (g == null)
            {
                CatDebugger.LogError($"无法获得功能指引提示{prefabName}预制体！");
                return null;
            }
            goBox = Object.Instantiate(g);
            // Recursive, so every descendant gets the guide layer, not just the root.
            ChangeChildGameObjectLayer(goBox, Layer.GameGuideLayer);
            newGuideSkipConfirmBox = goBox.AddComponent<NewGuideSkipConfirmBox>();
            goBox.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.newGuideCanvas.transform);
        }
        else
        {
            newGuideSkipConfirmBox = goBox.GetComponent<NewGuideSkipConfirmBox>();
        }
        // Reopening an existing box reuses it and pauses the game again.
        newGuideSkipConfirmBox.Open();
        opening = true;
        CatGame.CurrentTimeScale = 0f;
        return newGuideSkipConfirmBox;
    }

    /// <summary>
    /// Depth-first over the whole hierarchy. A null root does nothing.
    /// </summary>
    private static void ChangeChildGameObjectLayer(GameObject _gameObject, int _layer)
    {
        if (!(_gameObject == null))
        {
            _gameObject.layer = _layer;
            int childCount = _gameObject.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                ChangeChildGameObjectLayer(_gameObject.transform.GetChild(i).gameObject, _layer);
            }
        }
    }

    private void OnBtnEnsure_OnClick()
    {
        if (ensureEvent != null)
        {
            ensureEvent();
        }
        // Destroying triggers OnDestroy, which resumes the game. The callback itself still runs
        // while the time scale is zero.
        Object.Destroy(base.gameObject);
    }

    private void OnBtnCancel_OnClick()
    {
        if (cancelEvent != null)
        {
            cancelEvent();
        }
        Object.Destroy(base.gameObject);
    }
}
