/*
 * Shows the defeat screen of a UGC battle. OnInitGUI caches the labels, icons and button by their
 * child paths. AddSubscribe fills them from the window's UGCBattleFailureWinBiz and starts
 * count-up coroutines for gains that are not zero. The confirm button leaves the stage through the
 * battle manager, and its listener lives from OnPreOpen to OnPreClose.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UGCBattleFailureWin : UIBaseWindow
{
    private Text m_TxtMyName;
    private Text m_TxtEnemyName;

    private Image m_ImgMyHeadIcon;
    private Image m_ImgEnemyHeadIcon;


    private Text m_TxtCurrentCupNum;
    private Text m_TxtAddCupNum;

    private Text m_TxtCastleExp;
    private Text m_TxtTeamExp;

    private Button m_Quit;

    UGCBattleFailureWinBiz m_WinBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        m_TxtMyName = UGUITool.GetChildControl<Text>(gameObject, "Go_PeakBattle/Go_Player/Go_PlayerName/Txt_Name");
        m_TxtEnemyName = UGUITool.GetChildControl<Text>(gameObject, "Go_PeakBattle/Go_Enemy/Go_EnemyName/Txt_Name");
        m_ImgMyHeadIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PeakBattle/Go_Player/Img_PlayerIcon");
        m_ImgEnemyHeadIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PeakBattle/Go_Enemy/Img_EnemyIcon");
        m_TxtCurrentCupNum = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCBattle/Go_RankUp/Go_CurrentRank/Txt_CurrentRankNum");
        m_TxtAddCupNum = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCBattle/Go_RankUp/Go_ExtraRankUp/Txt_RankUpNum");
        m_TxtCastleExp = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCBattle/Go_Resource/Go_TeamExp/Txt_Coin");
        m_TxtTeamExp = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCBattle/Go_Resource/Go_Exp/Txt_Coin");
        m_Quit = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_Confirm");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // This is paired with RemoveAllListeners in OnPreClose, so reopening the window does not
        // stack click handlers.
        m_Quit.onClick.AddListener(OnBtnQuitClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        m_WinBiz = windowBiz as UGCBattleFailureWinBiz;

        m_TxtMyName.text = m_WinBiz.myName;
        m_TxtEnemyName.text = m_WinBiz.enemyName;

        // myIcon is an actor id whose table row supplies the head sprite, while enemyIcon is
        // already a sprite name passed straight through.
        if (m_WinBiz.myIcon > 0)
        {
            RefActor refData = RefActor.GetRefData(m_WinBiz.myIcon);
            RefIcon.SetSprite(m_ImgMyHeadIcon, refData.HeadIcon);
        }

        if (!string.IsNullOrEmpty(m_WinBiz.enemyIcon))
        {
            RefIcon.SetSprite(m_ImgEnemyHeadIcon, m_WinBiz.enemyIcon);
        }

        m_TxtCurrentCupNum.text = m_WinBiz.finalCup.ToString();
        m_TxtAddCupNum.text = m_WinBiz.addCup.ToString();

        // During the one-second delay in NumberAnimation, each label shows what is written here:
        // empty for castle exp, and the full number for cups and team exp.
        m_TxtCastleExp.text = string.Empty;
        m_TxtTeamExp.text = m_WinBiz.addTeamExp.ToString();

        // A zero gain is written at once, since the count-up loop would have nothing to do.
        if (m_WinBiz.addCastleExp != 0)
        {
            StartCoroutine(NumberAnimation(m_TxtCastleExp, m_WinBiz.addCastleExp));
        }
        else
        {
            m_TxtCastleExp.text = m_WinBiz.addCastleExp.ToString();
        }

        if (m_WinBiz.addCup != 0)
        {
            StartCoroutine(NumberAnimation(m_TxtAddCupNum, m_WinBiz.addCup));
        }
        else
        {
            m_TxtAddCupNum.text = m_WinBiz.addCup.ToString();
        }

        if (m_WinBiz.addTeamExp != 0)
        {
            StartCoroutine(NumberAnimation(m_TxtTeamExp, m_WinBiz.addTeamExp));
        }
        else
        {
            m_TxtTeamExp.text = m_WinBiz.addTeamExp.ToString();
        }
    }

    private void OnBtnQuitClick()
    {
        // Quitting goes through the current dungeon stage, whose battle manager is used as a
        // UGCModuleBattleManager here.
        var curStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        var ugcBattle = curStage.BattleMgr as UGCModuleBattleManager;
        ugcBattle.DoQuitStage();
    }


    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        m_Quit.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Waits one second, then counts up from zero in steps of ceil(value × deltaTime), so it takes
    /// about one second of frames; for example, value 120 at deltaTime 0.016 adds 2 per frame. The
    /// last step can overshoot, so the exact value is written after the loop. A negative value
    /// skips the loop and writes only the final number.
    /// </summary>
    private IEnumerator NumberAnimation(Text text, int value)
    {
        yield return new WaitForSeconds(1f);
        int shownValue = 0;

        while (shownValue < value)
        {
            shownValue += Mathf.CeilToInt(value * Time.deltaTime);
            text.text = shownValue.ToString();
            yield return null;
        }

        text.text = value.ToString();
    }

}
