/*
 * Window with no controls, listeners or state of its own. Every lifecycle override only calls its
 * base version, so its behavior comes entirely from UIBaseWindow.
 */
using UnityEngine;

public class ModifyGuildNameWin : UIBaseWindow
{

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
}
