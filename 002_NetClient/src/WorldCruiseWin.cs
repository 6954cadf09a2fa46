/*
 * Window that plays a cloud UI effect and fires two one-shot callbacks on timers: animationEvent
 * after 3 seconds and animationOver after 6.3 seconds, both counted from PlayEffect. Each callback
 * is cleared after it runs, so it fires at most once per assignment.
 */
using UnityEngine;
using System.Collections;
using System;

public class WorldCruiseWin : UIBaseWindow
{
    private EffectCtrl go;

    public Action animationEvent;
    public Action animationOver;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    /// <summary>
    /// Drops the effect reference on close. Pending Invoke timers are not cancelled here.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        go = null;
    }

    /// <summary>
    /// The coroutine and both timers are started by method name strings, so renaming those methods
    /// breaks them.
    /// </summary>
    public void PlayEffect()
    {
        go = Singleton<SFXPlay>.Instance.PlayUIEffect(SingletonMonoBehaviour<UIRootTwoD>.Instance.systemCanvas.gameObject,
            "E_UI_Cloud_S_01", 1f, _modifyParent: true, _winType: WindowType.Flag);
        
        StartCoroutine("DeplayEffect");

        Invoke("EffectEvent", 3f);
        Invoke("EffectEventOver", 6.3f);
    }

    /// <summary>
    /// Keeps the effect at zero scale for one frame, then restores full scale.
    /// </summary>
    IEnumerator DeplayEffect()
    {
        go.transform.localScale = Vector3.zero;
        yield return null;
        go.transform.localScale = Vector3.one;
    }

    private void EffectEvent()
    {
        if (animationEvent != null)
        {
            animationEvent();
            animationEvent = null;
        }
    }

    private void EffectEventOver()
    {
        if (animationOver != null)
        {
            animationOver();
            animationOver = null;
        }
        CatDebugger.Log("sssssss");
    }
}
