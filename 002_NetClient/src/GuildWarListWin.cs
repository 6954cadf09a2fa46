/*
 * Lists the guilds in the guild war's apply or rank stage, driven by a
 * GuildCompetitionApplicantBiz. AddSubscribe binds the biz, and InitInfoWin sets up the
 * description, the list, the player's own guild row, the apply button and a countdown whose length
 * depends on whether the stage is ApplyInfo or a later one. The countdown lives in CdTime, is
 * decremented once per second by the ShowCountDown coroutine and is reset by the rank-time message
 * or a successful enrolment. A stage-update message re-queries the competition and either redraws
 * this window or hands over to the prepare or cross-server window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class GuildWarListWin : UIBaseWindow, IEscapeClickHandler
{
    #region 模块变量
    /** 描述 */
    private Text txtDes = null;
    /// <summary>
    ///据点战时间
    /// </summary>		
    private Text txtTime = null;
    /** 战盟排名按钮 */
    private Button btnView = null;
    /** 报名按钮Go */
    private GameObject goApplyBtn = null;
    /** 报名按钮 */
    private Button btnApply = null;
    /** 我的战盟信息Go */
    private GameObject goMyGuildInfo = null;
    /** 排名图标*/
    private Image imgRankIcon = null;
    /** 排名文字 */
    private Text txtRank = null;
    /** 我的战盟名字 */
    private Text txtMyName = null;
    /** 战盟周积分 */
    private GameObject goWeekPoint = null;
    /** 战盟本轮积分Go */
    private GameObject goScore = null;
    /** 战盟周积分文字 */
    private Text txtweekPoint = null;
    /** 战盟本轮积分 */
    private Text txtScore = null;
    /** 关闭按钮 */
    private Button btnClose = null;
    /** 报名按钮文字 */
    private Text txtContent=null;
    /** 帮助按钮 */
    private Button btnInfo = null;
    /// <summary> 报名列表 </summary>
    private ApplicantScrollView applicantScrollView;
    /// <summary> 我的战盟报名条目 </summary>
    private GCApplicantInfiniteItem myApplicantInfiniteItem;

    /// <summary>
    /// Bound in AddSubscribe; it is null until then, which GuildFightStageUpdate checks.
    /// </summary>
    private GuildCompetitionApplicantBiz Biz;
    /// <summary>
    /// Remaining seconds shown in txtTime; ShowCountDown decrements it, and InitInfoWin,
    /// CDTimeChange and FightEnrollJoinCallBack overwrite it.
    /// </summary>
    private int CdTime = 0;
    #endregion
    #region 系统函数
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtDes = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Top/Tex_Des");
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Top/Tex_Time");
        goApplyBtn = transform.Find("Go_Content/Go_Btn").gameObject;
        btnApply = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_Btn/Btn_Open");
        btnView = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_Top/Btn_View");
        btnInfo = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_Top/Btn_Info");
        goMyGuildInfo = transform.Find("Go_Content/Go_MyGuildInfo").gameObject;
        myApplicantInfiniteItem = goMyGuildInfo.GetComponent<GCApplicantInfiniteItem>();
        imgRankIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Content/Go_MyGuildInfo/Go_RankInfo/Img_Rank");
        txtRank = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_MyGuildInfo/Go_RankInfo/Img_Rank");
        txtMyName = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_MyGuildInfo/Go_Name/Txt_Name");
        txtweekPoint = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_MyGuildInfo/Go_WeekPoint/Txt_WeekPoint");
        txtScore = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_MyGuildInfo/Go_Score/Txt_Score");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Close");
        goWeekPoint = transform.Find("Go_Content/Go_Title/Go_GuildInfo/Go_WeekPoint").gameObject;
        goScore = transform.Find("Go_Content/Go_Title/Go_GuildInfo/Go_Score").gameObject;
        applicantScrollView = transform.Find("Go_Content/Go_List/Go_Scroll").GetComponent<ApplicantScrollView>();
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_Btn/Tex_Content");
    }
    /// <summary>
    /// 打开界面后响应
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnApply.onClick.AddListener(BtnApplyOnClick);
        btnClose.onClick.AddListener(BtnCloseOnClick);
        btnInfo.onClick.AddListener(btnInfoOnClick);
        btnView.onClick.AddListener(BtnViewOnClick);

        // 监听协议
        WinMsg.RegisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
        // The rank-time message restarts the countdown from the model's time for the current
        // stage.
        WinMsg.RegisterMsg(WinMsgType.GuildRankListTime, CDTimeChange);
    }
    /// <summary>
    /// 关闭界面之前响应
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnApply.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        btnInfo.onClick.RemoveAllListeners();
        btnView.onClick.RemoveAllListeners();
        // Stops the countdown by name before the window closes; the next InitInfoWin restarts it
        // when time remains.
        StopCoroutine("ShowCountDown");
        // 取消监听协议
        WinMsg.UnregisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
        WinMsg.UnregisterMsg(WinMsgType.GuildRankListTime, CDTimeChange);
        Biz.CloseCallback();
    }
    /// <summary>
    /// 当业务逻辑添加绑定之后的响应
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Precondition: windowBiz must be a GuildCompetitionApplicantBiz, since the as-cast
        // otherwise yields null and InitInfoWin uses Biz at once.
        Biz = windowBiz as GuildCompetitionApplicantBiz;
        InitInfoWin();
    }
    #endregion
    /// <summary>
    /// 协议发过来时需要重新获取一次状态
    /// </summary>
    /// <param name="_objs"></param>
    private void GuildFightStageUpdate(params object[] _objs)
    {
        // Re-queries only when the biz is bound and its isRefresh flag is set; otherwise the
        // message is ignored.
        if (Biz!=null && Biz.isRefresh)
        {
            Biz.RequestCompetition(RequestCompetitionCallBack);
        }
    }

    private void CDTimeChange(params object[] _objs)
    {
        // Reads the time left in the current stage from the competition model, cast to int, and
        // hides the timer when none is left.
        CdTime = (int)Biz.m_CompetitionModel.GetCurStageTime(Biz.GetStageType());
        txtTime.gameObject.SetActive(CdTime > 0);
        if (CdTime > 0)
        {
            // Stopping first keeps a single coroutine decrementing CdTime.
            StopCoroutine("ShowCountDown");
            StartCoroutine("ShowCountDown");
        }
    }

    /// <summary>
    /// ApplyInfo and RankList redraw here, FightInfo and FightResult switch to the prepare window,
    /// and CrossServer switches to the cross-server list with a fresh biz; failed queries and other
    /// stages change nothing.
    /// </summary>
    private void RequestCompetitionCallBack(bool _ok)
    {
        if (_ok)
        {
            switch (Biz.GetStageType())
            {
                case GuildStageType.ApplyInfo:
                case GuildStageType.RankList:
                    InitInfoWin();
                    break;
                case GuildStageType.FightInfo:
                case GuildStageType.FightResult:
                    Singleton<UIWindowController>.Instance.CloseWindow("GuildWarListWin", true);
                    GuildCompetitionBattlePrepareBiz battlePrepareBiz = new GuildCompetitionBattlePrepareBiz(null);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarPrepareWin", battlePrepareBiz);
                    break;
                case GuildStageType.CrossServer://跨服战阶段
                    Singleton<UIWindowController>.Instance.CloseWindow("GuildWarListWin", true);
                    GuildWarGlobalListBiz biz = new GuildWarGlobalListBiz(null);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarGlobalListWin",biz);
                    break;
                default:
                    break;
            }
            
        }
    }

    private void InitInfoWin()
    {
        // The description comes from the stage table row for the biz's plan type.
        RefGuildWarStage refLocalSetting = RefGuildWarStage.GetRefData(Biz.GetPlanType());

        txtDes.text = GameMessage.GetLang(refLocalSetting.keyForWinList);
        // The header shows the round score column in later stages and the weekly points column
        // during ApplyInfo, never both.
        goScore.SetActive(Biz.GetStageType() != GuildStageType.ApplyInfo);
        goWeekPoint.SetActive(Biz.GetStageType() == GuildStageType.ApplyInfo);
        applicantScrollView.RefreshList(Biz);
        // The own-guild row appears only when the guild is already in the list.
        bool isInList = Biz.IsInApplyList();
        goMyGuildInfo.SetActive(isInList);
        if (isInList)
        {
            myApplicantInfiniteItem.DisplayApplicant(Biz.myGuildCompetitionAgainst, Biz);
        }
        // During ApplyInfo the apply area is offered only to a guild president whose guild has not
        // applied, and the countdown uses the apply cooldown.
        if (Biz.GetStageType() == GuildStageType.ApplyInfo)
        {
            if (!isInList)
            {
                goApplyBtn.SetActive(Biz.IsGuildPresident());
                btnApply.gameObject.SetActive(Biz.IsGuildPresident());
                
                txtContent.text = GameMessage.GetLang("$Win_GuildWarList_02");
            }
            else
            {
                goApplyBtn.SetActive(false);
                btnApply.gameObject.SetActive(false);
            }
            CdTime=(int)Biz.GetApplyCdTime();

        }
        else
        {
            // In later stages the apply button itself stays hidden; its container, with a
            // different message, shows only to guilds outside the list, and the countdown uses the
            // rank cooldown.
            CdTime = (int)Biz.GetRankCdTime();
            btnApply.gameObject.SetActive(false);
            goApplyBtn.SetActive(!isInList);
            if (!isInList)
            {
                txtContent.text = GameMessage.GetLang("$Win_GuildWarList_13");
            }
        }
        // With CdTime at 0 the timer is hidden and no countdown starts.
        txtTime.gameObject.SetActive(CdTime > 0);
        txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(CdTime);
        if (CdTime > 0)
        {
            StopCoroutine("ShowCountDown");
            StartCoroutine("ShowCountDown");
        }
    }

    /// <summary>
    /// 展示倒计时
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowCountDown()
    {
        // E.g. CdTime 2 shows 1, then 0, then hides the timer; starting at 0 hides it at once.
        while (CdTime > 0)
        {
            yield return new WaitForSeconds(1);
            CdTime--;
            txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(CdTime);
        }
        txtTime.gameObject.SetActive(false);
    }

    #region 响应事件
    private void BtnApplyOnClick()
    {
        // Enrolment goes through the biz, and the UI changes only in FightEnrollJoinCallBack.
        Biz.FightEnrollJoin(FightEnrollJoinCallBack);
    }
    private void BtnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildWarListWin",true);
    }
    private void btnInfoOnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarRuleDescriptionWin");
    }
    private void BtnViewOnClick()
    {
        // Records are queried first, and the record window opens only if the query succeeds.
        Biz.QueryGuildFightRecordList(QueryGuildFightRecordListCallBack);
    }

    private void QueryGuildFightRecordListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            GuildWarRecordBiz biz = new GuildWarRecordBiz(false);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildWarRecordWin", biz);
        }
    }

    private void FightEnrollJoinCallBack(bool _isOk)
    {
        if(_isOk)
        {
            // ShowCountDown reads CdTime on every tick, so a countdown already running carries on
            // from this apply cooldown.
            CdTime = (int)Biz.GetApplyCdTime();
            applicantScrollView.RefreshList(Biz);
            // Hides the apply area and shows the own-guild row, matching what InitInfoWin shows
            // during ApplyInfo for a guild already in the list.
            goApplyBtn.SetActive(false);
            goMyGuildInfo.SetActive(true);
            myApplicantInfiniteItem.DisplayApplicant(Biz.myGuildCompetitionAgainst,Biz);
        }
    }

    public bool OnEscapeClick()
    {
        // Escape closes only a fully opened window and reports the key as handled; otherwise it
        // returns false.
        if (windowState == WindowState.Opened)
        {
            BtnCloseOnClick();
            return true;
        }
        return false;
    }
    #endregion
}
