/*
 * Matchmaking wait screen that shows a running hh:mm:ss clock and lets the player cancel. On
 * opening it shuts the 2D UI camera, zeroes the clock and sends UI3DRemoveEvent with true. On
 * closing it sends the event with false and reopens the camera. Cancelling only sends
 * CancleNetFightMatch. EndMatching fires the "Stop" animation trigger, and OnAnimationEnd sends
 * EnterMultipPlayerBattle. WaitingmatchWinProxy gives access to the window, opening it
 * synchronously if it is not already found.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingmatchWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>The name the window controller knows this window by.</summary>
    public const string WinName = "WaitingmatchWin";

    private Button btnCancel;
    private Animator __roll_animator;
    private Text __txt_waitting_time;
    /// <summary>
    /// Fraction of a second built up since the last whole second was counted.
    /// </summary>
    private float tc;
    private int min;
    private int second;
    private int hour;

    #region implicit handler

    /// <summary>
    /// Escape always cancels and always reports the key as handled, whatever the window state.
    /// </summary>
    bool IEscapeClickHandler.OnEscapeClick()
    {
        BtnCancel_OnClick();
        return true;
    }

    #endregion

    protected override void OnInitGUI()
    {
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Btn_CancelMatch");
        __txt_waitting_time = UGUITool.GetChildControl<Text>(gameObject, "Txt_Label/Txt_WaittingTime");
        __roll_animator = transform.GetComponent<Animator>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpCamera();
        // The chained assignment resets all four clock fields to zero, so every open starts timing
        // from 00:00:00.
        tc = min = hour = second = 0;
        WinMsg.SendMsg(WinMsgType.UI3DRemoveEvent, new object[] { true });
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnCancel.onClick.AddListener(BtnCancel_OnClick);
    }

    protected override void OnPreClose()
    {
        WinMsg.SendMsg(WinMsgType.UI3DRemoveEvent, new object[] { false });
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenCamera();
        btnCancel.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    //取消匹配
    void BtnCancel_OnClick()
    {
        MsgSender.SendMsg(SendType.CancleNetFightMatch);
    }

    protected override void Update()
    {
        base.Update();

        tc += Time.deltaTime;
        if (tc > 1)
        {
            second += 1;
            // Subtracting one second rather than zeroing keeps the remainder. Example: tc = 1.03
            // becomes second + 1 and tc = 0.03. At most one second is counted per frame.
            tc--;
            if (second > 59)
            {
                min += 1;
                second = 0;

                if (min > 59)
                {
                    hour += 1;
                    min = 0;
                }
            }
        }

        // Each part below 10 gets a leading zero. Example: hour 1, min 5, second 42 gives
        // "01:05:42". Hours above 99 simply show more digits.
        __txt_waitting_time.text = string.Format("{0}:{1}:{2}", hour >= 10 ? hour.ToString() : ("0" + hour.ToString()),
                                                               min >= 10 ? min.ToString() : ("0" + min.ToString()),
                                                               second >= 10 ? second.ToString() : ("0" + second.ToString()));
        
    }

    public void EndMatching()
    {
        __roll_animator.SetTrigger("Stop");
    }

    void OnAnimationEnd()
    {
        WinMsg.SendMsg(WinMsgType.EnterMultipPlayerBattle);
    }
}
public class WaitingmatchWinProxy : Singleton<WaitingmatchWinProxy>
{
    WaitingmatchWin mainWin;

    /// <summary>
    /// The window is looked up once and then cached. If the controller does not have it, the window
    /// is opened synchronously, so reading MainWin can open the window.
    /// </summary>
    public WaitingmatchWin MainWin
    {
        get
        {
            if (mainWin == null)
            {
                mainWin = Singleton<UIWindowController>.Instance.GetWindow<WaitingmatchWin>("WaitingmatchWin");
                if (mainWin == null)
                {
                    mainWin = Singleton<UIWindowController>.Instance.OpenWindowSync("WaitingmatchWin") as WaitingmatchWin;
                }
            }
            return mainWin;
        }
    }

    /// <summary>
    /// 取消匹配
    /// </summary>
    public void StopWaitingmatch()
    {
        // Goes through MainWin, so calling this while the window is closed opens it first and then
        // fires the stop trigger.
        MainWin.EndMatching();
    }
}
