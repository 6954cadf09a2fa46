/*
 * A window with no behaviour of its own: every lifecycle override only forwards to UIBaseWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BossDeathShowWin : UIBaseWindow
{
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
}
