/*
 * Shows a pre-battle countdown, then a brief fight banner, then closes itself. OnPreOpen resets
 * state and registers for the CountDownWinInit message. In AsyncBattle dungeons it sets a
 * four-second deadline itself; otherwise the deadline arrives through OnCountDownWinInitEvent.
 * Every frame, Update compares that absolute Environment.TickCount deadline with the current tick
 * and shows the whole seconds left, playing one sound per digit. At zero it hides the number,
 * shows the banner for about 600 ms outside AsyncBattle, and closes; b_end then stops all further
 * work.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CountDownWin : UIBaseWindow
{
    private bool b_init;
    private bool b_end;
    private bool b_fight;
    private Text t_countDownNumber;
    /// <summary>
    /// Absolute Environment.TickCount value in milliseconds at which the fight starts, not a
    /// duration.
    /// </summary>
    private int i_beginFightTimeMs;
    private int i_countDownint;
    /// <summary>
    /// One flag per spoken digit, so each countdown sound plays once even though the same digit
    /// stays on screen across many frames.
    /// </summary>
    private bool b_3countDownAudioPlayed = false;
    private bool b_2countDownAudioPlayed = false;
    private bool b_1countDownAudioPlayed = false;
    private GameObject goFight;
    private Animator countDownAni;
    private Image imgFrame1;
    /// <summary>
    /// Tick at which the fight banner was shown; it stays 0 in AsyncBattle, where the banner is
    /// never shown.
    /// </summary>
    private int activityGoFightTickCount = 0;

    protected override void OnInitGUI()
    {
        b_init = false;
        b_end = false;

        t_countDownNumber = transform.Find("Txt_CountDownNumber").gameObject.GetComponent<Text>();
        countDownAni = t_countDownNumber.GetComponent<Animator>();

        goFight = transform.Find("Go_Fight").gameObject;

        imgFrame1 = UGUITool.GetChildControl<Image>(gameObject, "Image");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        b_end = false;
        b_fight = false;

        activityGoFightTickCount = 0;

        b_init = true;

        WinMsg.RegisterMsg(WinMsgType.CountDownWinInit, OnCountDownWinInitEvent);

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            i_beginFightTimeMs = 0;

            imgFrame1.gameObject.SetActive(false);
            // Deadline four seconds ahead: 4 shows at open, 3 once fewer than 4000 ms remain, and
            // so on.
            i_beginFightTimeMs = (int)(Environment.TickCount + 4000f);
            t_countDownNumber.gameObject.SetActive(true);
            t_countDownNumber.text = "4";
            countDownAni.Play("NumCountDown", 0, 0f);
        }

        b_3countDownAudioPlayed = false;
        b_2countDownAudioPlayed = false;
        b_1countDownAudioPlayed = false;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            b_init = true;
        }
    }

    protected override void Update()
    {
        if (b_end) return;

        if (!b_init) return;

        // Integer division truncates toward zero: 3500 ms left gives 3, 999 ms gives 0, and a
        // passed deadline such as -200 ms also gives 0, so the fight branch fires for anything
        // under one second.
        i_countDownint = (i_beginFightTimeMs - Environment.TickCount) / 1000;

        if (i_countDownint <= 0 && !b_fight)
        {
            b_fight = true;
            t_countDownNumber.gameObject.SetActive(false);
            if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
            {
                goFight.SetActive(true);
                activityGoFightTickCount = Environment.TickCount;
            }
        }

        if (i_countDownint > 0)
        {
            if (i_countDownint == 3 && !b_3countDownAudioPlayed)
            {
                b_3countDownAudioPlayed = true;
                FMODUnity.RuntimeManager.PlayOneShot("event:/ui/vfx/E_UI_countdown3", default(Vector3));
                Debug.Log("Play event:/ui/vfx/E_UI_countdown3");
            }
            else if (i_countDownint == 2 && !b_2countDownAudioPlayed)
            {
                b_2countDownAudioPlayed = true;
                FMODUnity.RuntimeManager.PlayOneShot("event:/ui/vfx/E_UI_countdown2", default(Vector3));
                Debug.Log("Play event:/ui/vfx/E_UI_countdown2");
            }
            else if (i_countDownint == 1 && !b_1countDownAudioPlayed)
            {
                b_1countDownAudioPlayed = true;
                FMODUnity.RuntimeManager.PlayOneShot("event:/ui/vfx/E_UI_countdown1", default(Vector3));
                Debug.Log("Play event:/ui/vfx/E_UI_countdown1");
            }

            t_countDownNumber.text = i_countDownint.ToString();
        }

        // Outside AsyncBattle this keeps the banner up for 600 ms. In AsyncBattle
        // activityGoFightTickCount is 0, so the raw tick count is compared with 600 and the window
        // closes right after reaching zero.
        if (b_fight && Environment.TickCount - activityGoFightTickCount > 600)
        {
            goFight.SetActive(false);
            // Set before closing so any later frame returns at once.
            b_end = true;
            Singleton<UIWindowController>.Instance.CloseWindow("CountDownWin", true);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle ||
            Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode)
        {
            WinMsg.UnregisterMsg(WinMsgType.CountDownWinInit, OnCountDownWinInitEvent);
        }
        FMODUnity.RuntimeManager.PlayOneShot("event:/ui/vfx/E_UI_warhorn", default(Vector3));
    }

    public void OnCountDownWinInitEvent(params object[] _objs)
    {
        b_init = true;

        // The payload's first element must be a boxed int; it becomes the absolute tick deadline
        // that Update counts down to.
        i_beginFightTimeMs = (int)_objs[0];

        t_countDownNumber.gameObject.SetActive(true);
        t_countDownNumber.text = i_beginFightTimeMs.ToString();
    }
}
