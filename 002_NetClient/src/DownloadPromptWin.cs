/*
 * Two-button prompt whose labels and callbacks the caller supplies through ShowMessageBox.
 * Controls are looked up once in OnInitGUI. Click handlers are attached each time the window
 * finishes opening and all removed before it closes, so listeners do not pile up across
 * reopenings. Each handler runs its stored callback, if any, then closes the window by its
 * GameObject name.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DownloadPromptWin : UIBaseWindow
{
    private Button btnEnsure;
    private Button btnCancel;
    private Text txtEnsure;
    private Text txtCancel;
    private Text txtTitle;
    private Text txtContent;

    /// <summary>
    /// Callbacks stored by ShowMessageBox; they persist across openings until a later call replaces
    /// them.
    /// </summary>
    private Action ensureEvent;
    private Action cancelEvent;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Go_DownloadPrompt/Go_ButtonGrid/Btn_Cancel");
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_DownloadPrompt/Go_ButtonGrid/Btn_Ensure");
        txtEnsure = UGUITool.GetChildControl<Text>(btnEnsure.gameObject, "Txt_ButtonTitle");
        txtCancel = UGUITool.GetChildControl<Text>(btnCancel.gameObject, "Txt_ButtonTitle");
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_DownloadPrompt/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_DownloadPrompt/Txt_Content");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        UGUITool.OpenEventSystem();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnEnsure.onClick.AddListener(OnBtnEnsure_OnClick);
        btnCancel.onClick.AddListener(OnBtnCancel_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnEnsure.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
    }


    public void ShowMessageBox(string _content, string _ensure, string _cancel, Action _ensureEvent, Action _cancelEvent, string title = "")
    {
        // A button counts only when it has both a label and a callback. For example, an empty
        // cancel label hides the cancel button even when a cancel callback is given.
        bool hasEnsure = !string.IsNullOrEmpty(_ensure) && _ensureEvent != null;
        bool hasCancel = !string.IsNullOrEmpty(_cancel) && _cancelEvent != null;

        if (!hasEnsure && !hasCancel)
        {
            // With neither button usable the call changes nothing, so the previous text and
            // callbacks stay in place.
            return;
        }

        txtContent.text = _content;

        if (hasEnsure)
        {
            btnEnsure.gameObject.SetActive(true);

            txtEnsure.text = _ensure;
            ensureEvent = _ensureEvent;
        }
        else
        {
            // The old ensure callback is kept, but the inactive button cannot be clicked to run
            // it.
            btnEnsure.gameObject.SetActive(false);
        }

        if (hasCancel)
        {
            btnCancel.gameObject.SetActive(true);

            txtCancel.text = _cancel;
            cancelEvent = _cancelEvent;
        }
        else
        {
            btnCancel.gameObject.SetActive(false);
        }

        txtTitle.text = title;
    }

    private void OnBtnEnsure_OnClick()
    {
        if (ensureEvent != null)
        {
            ensureEvent();
        }
        // The callback runs before the close, so it executes while this window is still open.
        Singleton<UIWindowController>.Instance.CloseWindow(gameObject.name, true);
    }

    private void OnBtnCancel_OnClick()
    {
        if (cancelEvent != null)
        {
            cancelEvent();
        }
        Singleton<UIWindowController>.Instance.CloseWindow(gameObject.name, true);
    }
}
