/*
 * Shows the matchmaking wait screen with an elapsed-time counter and lets the player cancel.
 * Update adds each frame's time and rewrites the minutes-and-seconds text once per whole second.
 * Cancel, close and the escape key all take the same path: leave the fight queue, then, on the
 * server's reply, let the team edit state accept operations again and close this window.
 */
using UnityEngine;
using UnityEngine.UI;
using NetClient;
using AR;

public class MeleeBattleMatchWin : UIBaseWindow, IEscapeClickHandler
{
    private Text m_Txt_MatchTime;
    private Button m_Btn_Cancel;
    private Button m_Btn_Close;

    /// <summary>
    /// Seconds elapsed since opening; reset to zero in OnPreOpen.
    /// </summary>
    private float m_MatchingTime;
    private int m_IntMathchingTime;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        m_Txt_MatchTime = UGUITool.GetChildControl<Text>(gameObject, "Go_MeleeBattleMatch/Go_Content/Go_MatchInfo/Txt_Time");
        m_Btn_Cancel = UGUITool.GetChildControl<Button>(gameObject, "Go_MeleeBattleMatch/Go_Content/Btn_Cancel");
        m_Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_MeleeBattleMatch/Btn_Close");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        m_MatchingTime = 0f;
        m_Btn_Close.onClick.AddListener(OnCloseBtnClick);
        m_Btn_Cancel.onClick.AddListener(OnCancelBtnClick);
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
        // Removes the listeners added in OnPreOpen, so each opening registers them only once.
        m_Btn_Close.onClick.RemoveAllListeners();
        m_Btn_Cancel.onClick.RemoveAllListeners();
    }

    protected override void Update()
    {
        base.Update();
        m_MatchingTime += Time.deltaTime;
        int _newTime = (int)m_MatchingTime;
        if (m_IntMathchingTime != _newTime)
        {
            m_Txt_MatchTime.text = TimeUtil.ConvertSecondsToFormatStringMS(_newTime);
            m_IntMathchingTime = _newTime;
        }
    }

    private void OnCancelBtnClick()
    {
        MeleeBattleModel _model = Singleton<PersistentMgr>.Instance.GetInterface<MeleeBattleModel>();
        // The window closes only inside the reply callback, so it stays open until the server
        // answers. When windowBiz is set, it must be a TeamEditBiz.
        _model.LeaveFightQueue((_send, _recv) =>
        {
            if (windowBiz != null)
            {
                (windowBiz as TeamEditBiz).AcceptOperation();
                
            }

            Singleton<UIWindowController>.Instance.CloseWindow("MeleeBattleMatchWin", true);
        });
    }

    private void OnCloseBtnClick()
    {
        OnCancelBtnClick();
    }

    public bool OnEscapeClick()
    {
        // Handles the key only while the window is fully open; otherwise it returns false and the
        // press is not consumed here.
        if (windowState == WindowState.Opened)
        {
            OnCancelBtnClick();
            return true;
        }
        return false;
    }
}
