/*
 * Drives a generic prompt: ShowMessageBox fills the texts, decides which buttons show and stores
 * the callbacks, while OnAfterOpen and OnPreClose add and remove the click listeners. Each click
 * runs its stored callback, plays a sound and closes the window, and OnEscapeClick reuses the
 * ensureEvent callback when escape is allowed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;


/// <summary>
/// A generic prompt with up to two buttons, each with text and a callback. Escape can dismiss it,
/// as the cancel button does, only when both buttons are shown.
/// </summary>
public class ConfirmCancelWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnEnsure;
    private Button btnCancel;

    private Text txtEnsure;
    private Text txtCancel;
    private Text txtTitle;
    private Text txtContent;
    
    private Action ensureEvent;
    private Action cancelEvent;

    private bool mIsPurchase;

    private bool escapeAllow = false;   /**< 是否允许escape自动取消*/

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // The field and object names are crossed: btnEnsure, which shows the _ensure text and runs
        // ensureEvent, is the Btn_Cancel object, and btnCancel is Btn_Ensure.
        btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Cancel");
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");

        txtEnsure = UGUITool.GetChildControl<Text>(btnEnsure.gameObject, "Txt_ButtonTitle");
        txtCancel = UGUITool.GetChildControl<Text>(btnCancel.gameObject, "Txt_ButtonTitle");

        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Content");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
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

    public void ShowMessageBox(string _content, string _ensure, string _cancel, Action _ensureEvent, Action _cancelEvent, string title = "", bool isPurchase = false)
    {
        // A side is shown only when it has both a non-empty label and a callback; if neither side
        // is usable, the prompt closes at once and nothing else changes.
        bool ensureAllow = !string.IsNullOrEmpty(_ensure) && _ensureEvent != null;
        bool cancelAllow = !string.IsNullOrEmpty(_cancel) && _cancelEvent != null;
        if (!ensureAllow && !cancelAllow)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return;
        }

        // Escape is allowed only when both sides are shown, so a single-button notice cannot be
        // dismissed by escape.
        escapeAllow = ensureAllow && cancelAllow;
        txtContent.text = _content;
        txtTitle.text = title;

        mIsPurchase = isPurchase;

        if (ensureAllow)
        {
            btnEnsure.gameObject.SetActive(true);
            txtEnsure.text = _ensure;
            ensureEvent = _ensureEvent;
        }
        else
        {
            btnEnsure.gameObject.SetActive(false);
        }

        if (cancelAllow)
        {
            btnCancel.gameObject.SetActive(true);
            txtCancel.text = _cancel;
            cancelEvent = _cancelEvent;
        }
        else
        {
            btnCancel.gameObject.SetActive(false);
        }
    }

    private void OnBtnEnsure_OnClick()
    {
        if (ensureEvent != null)
        {
            ensureEvent();

            FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_generic");
        }

        // The window closes even when no callback is stored, and here it closes by its GameObject
        // name rather than its type name.
        Singleton<UIWindowController>.Instance.CloseWindow(this.gameObject.name);
    }

    private void OnBtnCancel_OnClick()
    {
        if (cancelEvent != null)
        {
            cancelEvent();

            // isPurchase only changes which sound this button plays after its callback.
            if (mIsPurchase)
            {
                FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_confirmBuy");
            }
            else
            {
                FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_generic");
            }
            
        }

        Singleton<UIWindowController>.Instance.CloseWindow(this.gameObject.name);
    }

    public bool OnEscapeClick()
    {
        // Returning false reports the key as not handled by this window.
        if (!escapeAllow)
        {
            return false;
        }
        // Outside the Opened state nothing runs, so an escape during opening or closing cannot
        // fire the callback.
        if(windowState == WindowState.Opened)
        {
            // Escape answers as the cancel side does: ensureEvent holds the caller's cancel
            // callback (the Btn_Cancel button, see OnInitGUI).
            ensureEvent();
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
}
