/*
 * Runs the guild war preparation window: OnInitGUI finds the controls once, and AddSubscribe takes
 * the GuildCompetitionBattlePrepareBiz and draws both guilds, three entrances and a countdown.
 * Button listeners and four WinMsg handlers exist only between OnAfterOpen and OnPreClose. Join,
 * exit and fight-over messages redraw only the entrances. A stage update re-requests competition
 * data, then either redraws everything or replaces this window with a list window. The countdown
 * coroutines decrement the biz model's ready or result timer once a second, so that shared value
 * changes while the window is open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会战 准备界面
/// </summary>
public class GuildWarPrepareWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtStatic;  // 比赛阶段文本
    private Text txtTime;  // 剩余时间
    private Button btnView;  // 排名界面

    private Image imgGuildIconAttack;
    private Text txtLevelAttack;
    private Text txtNameAttack;

    private Image imgGuildIconDefend;
    private Text txtLevelDefend;
    private Text txtNameDefend;

    /// <summary>
    /// Filled by child names ending in _1 to _3 (i + 1). RefreshBattleground indexes
    /// selfResult.count and the biz result list with the same indices, so both need at least three
    /// entries.
    /// </summary>
    private Go_Entrance[] EntranceArray = new Go_Entrance[3];

    private GameObject goGuildEmpty;
    private GameObject goGuild2;

    private Button btnClose;

    /// <summary>
    /// Cast from windowBiz in AddSubscribe. Only GuildFightStageUpdate checks it for null; the
    /// other methods use it directly, so the window must be opened with this biz type.
    /// </summary>
    private GuildCompetitionBattlePrepareBiz biz;
    /// <summary>
    /// Both results are replaced by RefreshBattleground, and InitInfoWin reads them right after
    /// calling it, so that order must be kept.
    /// </summary>
    private GuildResult selfResult;
    private GuildResult enemyResult;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_RoundInfo/Go_TimeShow/Tex_Time");

        btnView = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_Info/Go_RoundInfo/Btn_View");

        imgGuildIconAttack = UGUITool.GetChildControl<Image>(gameObject, "Go_Content/Go_Info/Go_GuildInfo/Go_Guild_1/Img_GuildIcon");
        txtLevelAttack = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_GuildInfo/Go_Guild_1/Go_GuildBaseInfo/Txt_Level");
        txtNameAttack = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_GuildInfo/Go_Guild_1/Go_GuildBaseInfo/Txt_Name");

        imgGuildIconDefend = UGUITool.GetChildControl<Image>(gameObject, "Go_Content/Go_Info/Go_GuildInfo/Go_Guild_2/Img_GuildIcon");
        txtLevelDefend = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_GuildInfo/Go_Guild_2/Go_GuildBaseInfo/Txt_Level");
        txtNameDefend = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_GuildInfo/Go_Guild_2/Go_GuildBaseInfo/Txt_Name");

        for (int i = 0; i < EntranceArray.Length; i++)
        {
            EntranceArray[i] = transform.Find(StringUtil.StringBuild("Go_Content/Go_Info/Go_GuildEntrance/Go_Entrance_", i + 1)).
                GetComponent<Go_Entrance>();
        }

        goGuildEmpty = transform.Find("Go_Content/Go_Info/Go_GuildInfo/Go_Guild_Empty").gameObject;
        goGuild2 = transform.Find("Go_Content/Go_Info/Go_GuildInfo/Go_Guild_2").gameObject;

        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Close");

        txtStatic = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Info/Go_RoundInfo/Txt_Static");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on each open and cleared with RemoveAllListeners on close, so
        // repeated open and close cycles do not stack handlers.
        btnClose.onClick.AddListener(BtnCloseOnClick);
        btnView.onClick.AddListener(BtnViewOnClick);

        WinMsg.RegisterMsg(WinMsgType.GuildFightPrepareExitInform, GuildFightPrepareExitInform);
        WinMsg.RegisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
        WinMsg.RegisterMsg(WinMsgType.GuildFightPrepareJoin, GuildFightPrepareJoin);
        WinMsg.RegisterMsg(WinMsgType.GuildFightOver, GuildFightOver);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnClose.onClick.RemoveAllListeners();
        btnView.onClick.RemoveAllListeners();

        WinMsg.UnregisterMsg(WinMsgType.GuildFightPrepareExitInform, GuildFightPrepareExitInform);
        WinMsg.UnregisterMsg(WinMsgType.GuildFightPrepareJoin, GuildFightPrepareJoin);
        WinMsg.UnregisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
        WinMsg.UnregisterMsg(WinMsgType.GuildFightOver, GuildFightOver);

        // Comes after the unregistering, so none of this window's message handlers can fire once
        // the biz has been told of the close.
        biz.CloseCallback();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The biz is bound here rather than in OnInitGUI, and InitInfoWin depends on it, so the
        // first draw happens only after subscription.
        biz = windowBiz as GuildCompetitionBattlePrepareBiz;

        InitInfoWin();
    }

    /// <summary>
    /// Ignores the payload and only asks the biz to refetch; RequestCompetitionCallBack decides
    /// what to show.
    /// </summary>
    private void GuildFightStageUpdate(params object[] _objs)
    {
        if (biz != null)
            biz.RequestCompetition(RequestCompetitionCallBack);
    }

    private void RequestCompetitionCallBack(bool _ok)
    {
        if (_ok)
        {
            // A failed request does nothing. ApplyInfo or RankList closes this window and opens
            // GuildWarListWin with 0 seconds and a true flag. FightInfo and FightResult redraw in
            // place. CrossServer opens GuildWarGlobalListWin. Any other stage leaves the window as
            // it is.
            switch (biz.GetStageType())
            {
                case GuildStageType.ApplyInfo:
                case GuildStageType.RankList:
                    Singleton<UIWindowController>.Instance.CloseWindow("GuildWarPrepareWin", true);

                    GuildCompetitionApplicantBiz biz1 = new GuildCompetitionApplicantBiz(null, 0, true);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarListWin", biz1);
                    break;
                case GuildStageType.FightInfo:
                case GuildStageType.FightResult:
                    InitInfoWin();
                    break;
                case GuildStageType.CrossServer:
                    Singleton<UIWindowController>.Instance.CloseWindow("GuildWarPrepareWin", true);

                    GuildWarGlobalListBiz biz2 = new GuildWarGlobalListBiz(null);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarGlobalListWin", biz2);
                    break;
            }
        }
    }

    /// <summary>
    /// These three handlers refresh only the cached results and entrances; labels, icons and the
    /// timer keep what InitInfoWin last set.
    /// </summary>
    private void GuildFightOver(params object[] _objs)
    {
        RefreshBattleground();
    }

    private void GuildFightPrepareExitInform(params object[] _objs)
    {
        RefreshBattleground();
    }

    private void GuildFightPrepareJoin(params object[] _objs)
    {
        RefreshBattleground();
    }

    private void InitInfoWin()
    {
        RefreshBattleground();

        // The rank button shows only up to plan stage 18, the same cutoff above which the rule
        // window switches to its cross-server rules.
        btnView.gameObject.SetActive(biz.GetPlanStage() <= 18);

        RefGuildWarStage stage = RefGuildWarStage.GetRefData(biz.GetPlanStage());
        txtStatic.text = GameMessage.GetLang(stage.keyForWinPrepare);

        // An enemy id of 0 means no opponent. The placeholder replaces the second guild panel, and
        // the defender labels below are left untouched.
        goGuildEmpty.SetActive(enemyResult.id == 0);
        goGuild2.SetActive(enemyResult.id != 0);

        txtLevelAttack.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), selfResult.level);
        txtNameAttack.text = selfResult.name;
        RefIcon.SetSprite(imgGuildIconAttack, biz.getGuildIconById(selfResult.icon));

        if (enemyResult.id != 0)
        {
            txtLevelDefend.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), enemyResult.level);
            txtNameDefend.text = enemyResult.name;
            RefIcon.SetSprite(imgGuildIconDefend, biz.getGuildIconById(enemyResult.icon));
        }

        // FightResult shows and counts ResultCDTime; every other stage uses ReadyCDTime. The text
        // is set here so a zero timer still displays. Stopping the coroutine by name before
        // starting it keeps a repeated call from running two copies, which would subtract two
        // seconds per tick.
        if (biz.GetStageType() == GuildStageType.FightResult)
        {
            txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(biz.competitionModel.ResultCDTime);
            if (biz.competitionModel.ResultCDTime > 0)
            {
                StopCoroutine("ShowResultCountDown");
                StartCoroutine("ShowResultCountDown");
            }
        }
        else
        {
            txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(biz.competitionModel.ReadyCDTime);
            if (biz.competitionModel.ReadyCDTime > 0)
            {
                StopCoroutine("ShowReadCountDown");
                StartCoroutine("ShowReadCountDown");
            }
        }
    }

    private void RefreshBattleground()
    {
        selfResult = biz.GetSelfResult();
        enemyResult = biz.GetEnemyResult();

        for (int i = 0; i < EntranceArray.Length; i++)
            EntranceArray[i].InitInfo(i + 1, biz, selfResult.count[i], biz.GetGuildResultList()[i]);
    }

    /// <summary>
    /// Changes the model's ReadyCDTime in place, so the rank-list button later passes the ticking
    /// value. Example: starting at 3, InitInfoWin shows 3, then this shows 2, 1 and 0 at one-second
    /// steps and stops.
    /// </summary>
    private IEnumerator ShowReadCountDown()
    {
        while (biz.competitionModel.ReadyCDTime > 0)
        {
            yield return new WaitForSeconds(1);

            biz.competitionModel.ReadyCDTime -= 1;

            txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(biz.competitionModel.ReadyCDTime);
        }
    }

    /// <summary>
    /// Same loop for ResultCDTime during the FightResult stage.
    /// </summary>
    private IEnumerator ShowResultCountDown()
    {
        while (biz.competitionModel.ResultCDTime > 0)
        {
            yield return new WaitForSeconds(1);

            biz.competitionModel.ResultCDTime -= 1;

            txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(biz.competitionModel.ResultCDTime);
        }
    }

    #region btn event

    private void BtnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildWarPrepareWin", true);
    }

    private void BtnViewOnClick()
    {
        biz.QueryGuildFightRankList(QueryGuildFightRankListCallBack);
    }

    /// <summary>
    /// Passes the remaining seconds of the timer that matches the stage; for example, in
    /// FightResult with ResultCDTime 40 the list opens with 40. Unlike the stage-update path, this
    /// window stays open and the flag is false.
    /// </summary>
    private void QueryGuildFightRankListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            int seconds = biz.GetStageType() == GuildStageType.FightResult ? 
                biz.competitionModel.ResultCDTime : biz.competitionModel.ReadyCDTime;

            GuildCompetitionApplicantBiz biz1 = new GuildCompetitionApplicantBiz(null, seconds, false);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildWarListWin", biz1);
        }
    }

    #endregion

    /// <summary>
    /// Closes the window and reports the key as handled only while it is Opened; otherwise returns
    /// false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnCloseOnClick();
            return true;
        }

        return false;
    }
}
