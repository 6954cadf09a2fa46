/*
 * Shows an opening animation window that plays its Open clip once the window is open and then
 * closes itself. The opener may set callBack, and each invocation clears it. Co_WaitFofClose fires
 * callBack 0.2 s before the clip ends, then closes the window after that delay. Skip, Escape and
 * that close all reach OnPreClose, which fires callBack only if it is still set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OPShowWin : UIBaseWindow, IEscapeClickHandler
{
    #region Private Vars

    #region Vars
    private Animator animator;
    private Button Btn_Skip;

    #endregion
    #endregion
    #region Public Callback
    /// <summary>
    /// Set by the opener. It is nulled after each call, so the coroutine and OnPreClose do not both
    /// run it.
    /// </summary>
    public System.Action callBack;
    #region Life Cycle
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        animator = UGUITool.GetChildControl<Animator>(gameObject, "Go_OPShow");
        Btn_Skip = UGUITool.GetChildControl<Button>(gameObject, "Go_OPShow/Btn_Skip");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Skip.onClick.AddListener(Btn_Skip_OnClick);
        // Restarts the Open state on layer 0 from normalized time 0.
        animator.Play("Open", 0, 0);
        StartCoroutine("Co_WaitFofClose");
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Skip.onClick.RemoveAllListeners();
        if(callBack != null)
        {
            callBack();
            callBack = null;
        }
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    #endregion
    #region
    /// <summary>
    /// Returns true only when the window is Opened, which consumes the escape press. Any other
    /// state returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == UIBaseWindow.WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }

        return false;
    }
    #endregion
    #endregion
    #region Private Callback
    void Btn_Skip_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    IEnumerator Co_WaitFofClose()
    {
        // Waits one frame so the animator state info reflects the Open clip started in
        // OnAfterOpen. Example: for a 3 s clip, the next wait is 2.8 s.
        yield return null;
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length - 0.2f);
        if (callBack != null)
        {
            callBack();
            callBack = null;
        }

        yield return new  WaitForSeconds(0.2f);
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }
    #endregion
}
