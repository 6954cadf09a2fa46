/*
 * Shows a 16-guild cross-server bracket by reading, by position, the GuildWarGlobalInfo array of
 * the bound GuildWarGlobalListBiz: slots 0–15 feed the sixteen guild entries and slots 16–29 feed
 * the lines of later rounds. OnInitGUI caches every widget and fixes which slots each one reads,
 * AddSubscribe binds the biz and draws everything through InitWin, and OnAfterOpen and OnPreClose
 * add and remove the button and stage-update subscriptions. While the fight is not over, a
 * coroutine counts the biz's cross-server time down once per second; once it is over, the winner's
 * details replace the round info. A stage-update message re-queries the competition and either
 * redraws here or hands over to the window for the new stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildWarGlobalListWin : UIBaseWindow,IEscapeClickHandler
{
    #region 模块变量
    //关闭按钮
    private Button btnClose;
    //跨服战业务逻辑
    private GuildWarGlobalListBiz biz;
    //16个战盟
    private WarGlobalItem[] warGlobalItemArray=new WarGlobalItem[16];

    /// <summary>
    /// Shown only while the fight is not over; holds the stage text and the countdown.
    /// </summary>
    private GameObject goRoundInfo;
    private Text     txtRoundInfo;
    private Text     txtTime;

    /// <summary>
    /// Shown only once the fight is over, filled with the winner's icon, server, name and level.
    /// </summary>
    private GameObject goResult;
    private Image imgGuildIcon;
    private Text txtServer;
    private Text txtName;
    private Text txtLevel;

    //历史查看
    private Button btnView;
    
    //信息查看
    private Button btnInfo;

    //连线
    private LineRound[] EightLineRound = new LineRound[8];
    /// <summary>
    /// Together with EightLineRound above, these lines read slots 16–23, 24–27 and 28–29 of the
    /// info array; each size must match the Go_Line children under its Go_LineRound group.
    /// </summary>
    private LineRound[] FourLineRound = new LineRound[4];
    private LineRound[] TwoLineRound = new LineRound[2];

    //战报
    private FightImg[] FightImgArray = new FightImg[14];
    
    #endregion
    /// <summary>
    /// Every child is found by a fixed hierarchy path, so these paths must match the prefab. The
    /// index arithmetic here decides which entries of the info array each line and fight marker
    /// reads later in InitLine and InitWin.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Close");
        goRoundInfo = transform.Find("Go_Content/Go_RoundInfo").gameObject;
        txtRoundInfo = UGUITool.GetChildControl<Text>(gameObject,"Go_Content/Go_RoundInfo/Txt_RoundInfo");
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_RoundInfo/Go_TimeShow/Tex_Time");

        goResult = transform.Find("Go_Content/Go_Result").gameObject;
        imgGuildIcon = UGUITool.GetChildControl<Image>(gameObject,"Go_Content/Go_Result/Go_Guild_Info/Img_GuildIcon");
        txtServer = UGUITool.GetChildControl<Text>(gameObject,"Go_Content/Go_Result/Go_Guild_Info/Txt_Server");
        txtName = UGUITool.GetChildControl<Text>(gameObject,"Go_Content/Go_Result/Go_Guild_Info/Go_GuildBaseInfo/Txt_Name");
        txtLevel = UGUITool.GetChildControl<Text>(gameObject,"Go_Content/Go_Result/Go_Guild_Info/Go_GuildBaseInfo/Txt_Level");
        
        for (int i=0; i<warGlobalItemArray.Length; i++)
        {
            // Children are named Go_Guild_1 to Go_Guild_16, so entry i takes child i+1; SetIndex
            // receives both the zero-based slot and that one-based number.
            warGlobalItemArray[i] = transform.Find("Go_Content/Go_GuildList/Go_Guild_" + (i + 1)).GetComponent<WarGlobalItem>();
            warGlobalItemArray[i].SetIndex(i, i + 1);
        }

        btnView = UGUITool.GetChildControl<Button>(gameObject,"Go_Content/Btn_View");
        btnInfo = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_RoundInfo/Btn_Info");
        for (int i = 0; i < EightLineRound.Length; i++)
        {
            // Pairs neighbouring positions: odd i looks back and even i looks forward, so 2 pairs
            // with 3 and 3 with 2.
            int enemyIndex = i % 2 != 0 ? i - 1 : i + 1;
            // Lines Go_Line_1 to Go_Line_8 read slots 16–23 against their partners; e.g. i = 3
            // gives Index 19 and enemyIndex 2 + 16 = 18.
            EightLineRound[i] = new LineRound(transform.Find("Go_Content/Go_LineRound_2/Go_Line_" + (i+1) + "/Go_Activate").gameObject ,i+16, enemyIndex + 16);
        }
        for (int i = 0; i < FourLineRound.Length; i++)
        {
            int enemyIndex = i % 2 != 0 ? i - 1 : i + 1;
            // Same pairing shifted to slots 24–27: i = 0 reads slot 24 against 25.
            FourLineRound[i] = new LineRound(transform.Find("Go_Content/Go_LineRound_3/Go_Line_" + (i+1) + "/Go_Activate").gameObject ,i+24, enemyIndex + 24);
        }
        for (int i = 0; i < TwoLineRound.Length; i++)
        {
            int enemyIndex = i % 2 != 0 ? i - 1 : i + 1;
            // These two lines read slots 28 and 29 against each other, so the info array must hold
            // at least 30 entries.
            TwoLineRound[i] = new LineRound(transform.Find("Go_Content/Go_LineRound_4/Go_Line_" + (i+1) + "/Go_Activate").gameObject ,i+28, enemyIndex + 28);
        }

        for (int i = 0; i < FightImgArray.Length; i++)
        {
            int tempIndex = i + 1;
            // Fourteen markers cover the pairs (0,1), (2,3) up to (26,27); e.g. i = 13 gives red
            // 26 and blue 27. Slots 28–29 get no marker.
            FightImgArray[i] = new FightImg(transform.Find("Go_Content/Go_LineFight/Go_Fight_" + tempIndex).gameObject, i*2, i*2+1);
        }

    }
    /// <summary>
    /// 打开界面后响应
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // 绑定关闭按钮
        btnClose.onClick.AddListener(BtnCloseOnClick);
        // Listeners added here are removed in OnPreClose, so reopening the window does not stack
        // duplicate handlers.
        btnView.onClick.AddListener(BtnViewOnClick);
        btnInfo.onClick.AddListener(BtnInfoOnClick);

        // 监听协议
        WinMsg.RegisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
    }
    /// <summary>
    /// 关闭界面之前响应
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Stops the countdown by name so it no longer decrements the biz's cross-server time after
        // the window closes.
        StopCoroutine("CrossServerTimeCountDown");

        btnInfo.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        btnView.onClick.RemoveAllListeners();

        biz.CloseCallback();

        // 取消监听协议
        WinMsg.UnregisterMsg(WinMsgType.GuildFightStageUpdate, GuildFightStageUpdate);
       
    }

    /// <summary>
    /// 当业务逻辑添加绑定之后的响应
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Precondition: windowBiz must be a GuildWarGlobalListBiz, since the as-cast otherwise
        // yields null and InitWin uses biz at once.
        biz = windowBiz as GuildWarGlobalListBiz;
        InitWin();
    }

    /// <summary>
    /// 拼线
    /// </summary>
    private void InitLine()
    {
        // Each line and fight marker re-evaluates its visibility from a fresh call to
        // guildWarGlobalInfoList(), so calling InitLine again fully redraws the bracket lines.
        for (int i = 0; i < EightLineRound.Length; i++)
        {
            EightLineRound[i].Init(biz.guildWarGlobalInfoList());
        }

        for (int i = 0; i < FourLineRound.Length; i++)
        {
            FourLineRound[i].Init(biz.guildWarGlobalInfoList());
        }

        for (int i = 0; i < TwoLineRound.Length; i++)
        {
            TwoLineRound[i].Init(biz.guildWarGlobalInfoList());
        }

        for (int i = 0; i < FightImgArray.Length; i++)
        {
            FightImgArray[i].Init(biz.guildWarGlobalInfoList());
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void InitWin()
    {
        // Lines are redrawn before the header, so a stage update routed through
        // RequestCompetitionCallBack refreshes the whole bracket as well.
        InitLine();
        // Exactly one of the round-info and result panels is visible, chosen by this flag.
        bool isFightOver = biz.IsFightOver();

        goRoundInfo.SetActive(!isFightOver);
        goResult.SetActive(isFightOver);
        if (isFightOver)
        {
            GuildWarGlobalInfo tempInfo = biz.GetWinWarGlobalInfo();
            RefIcon.SetSprite(imgGuildIcon, GuildBaseData.GetIconById(tempInfo.iconID));
            txtServer.text = biz.GetSeverName(tempInfo.serverID);
            txtName.text = tempInfo.guildName;
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"),tempInfo.guildLevel);
        }
        else
        {
            // The text is set before the check, so a remaining time of zero still shows its
            // formatted value.
            txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(biz.GetCrossServerTime);
            if (biz.GetCrossServerTime > 0)
            {
                // Stopping first keeps a single countdown running; two would each subtract a
                // second per tick from the shared biz value.
                StopCoroutine("CrossServerTimeCountDown");
                StartCoroutine("CrossServerTimeCountDown");
            }
            // The round text comes from the stage table row for the biz's planned stage.
            RefGuildWarStage refLocalSetting = RefGuildWarStage.GetRefData(biz.GetPlanStage());
            txtRoundInfo.text = GameMessage.GetLang(refLocalSetting.keyForWinPrepare);
        }

        for (int i = 0; i < warGlobalItemArray.Length; i++)
        {
            //比如0-1是一组，2-3是一组，所以最后一个下标-1，如果是下标偶数的话+1
            int enemyIndex = i % 2 != 0 ? i - 1 : i + 1;
            // Each entry gets its own slot and its partner's slot from the first-round pairing,
            // e.g. entry 6 gets slots 6 and 7.
            warGlobalItemArray[i].InitInfo(biz.guildWarGlobalInfoList()[i], biz.guildWarGlobalInfoList()[enemyIndex] ,biz);
        }

    }

        /// <summary>
    /// 展示倒计时
    /// </summary>
    /// <returns></returns>
    IEnumerator CrossServerTimeCountDown()
    {
        // Counts the biz's cross-server time down in place, one second per tick; e.g. 3 shows 2, 1
        // and 0, then the loop ends.
        while (biz.GetCrossServerTime>0)
        {
            yield return new WaitForSeconds(1);
            biz.GetCrossServerTime -= 1;
            txtTime.text = TimeUtil.ConvertSecondsToStringByActivity(biz.GetCrossServerTime);
        }
    }

    private void GuildFightStageUpdate(params object[] _objs)
    {
        // Messages that arrive before AddSubscribe has bound biz are ignored.
        if (biz != null)
        {
            biz.RequestCompetition(RequestCompetitionCallBack);
        }
    }

    /// <summary>
    /// Runs after the competition is re-queried: ApplyInfo and RankList close this window and open
    /// the list window, FightInfo and FightResult open the prepare window, each with a new biz, and
    /// CrossServer redraws in place. Failed queries and other stages change nothing.
    /// </summary>
    private void RequestCompetitionCallBack(bool _ok)
    {
        if (_ok)
        {
            switch (biz.GetStageType())
            {
                case GuildStageType.ApplyInfo:
                case GuildStageType.RankList:
                    Singleton<UIWindowController>.Instance.CloseWindow("GuildWarGlobalListWin", true);
                    GuildCompetitionApplicantBiz applicantBiz = new GuildCompetitionApplicantBiz(null, 0,true);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarListWin", applicantBiz);
                    break;
                case GuildStageType.FightInfo:
                case GuildStageType.FightResult:
                    Singleton<UIWindowController>.Instance.CloseWindow("GuildWarGlobalListWin", true);
                    GuildCompetitionBattlePrepareBiz battlePrepareBiz = new GuildCompetitionBattlePrepareBiz(null);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildWarPrepareWin", battlePrepareBiz);
                    break;
                case GuildStageType.CrossServer://跨服战阶段
                    InitWin();
                    break;
                default:
                    break;
            }

        }
    }

    #region 响应事件
    private void BtnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildWarGlobalListWin", true);
    }

    private void BtnViewOnClick()
    {
        // Opens the record window directly with true, whereas the list window queries records
        // first and passes false.
        GuildWarRecordBiz biz = new GuildWarRecordBiz(true);
        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarRecordWin", biz);
    }

    private void BtnInfoOnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("GuildWarRuleDescriptionWin");
    }
    #endregion
    #region 接口实现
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

    /// <summary>
    /// Binds one connector line to a slot and its partner slot in the info array.
    /// </summary>
    public class LineRound
    {
        public GameObject goLine = null;
        public int Index;
        public int enemyIndex;

        public LineRound(GameObject _go, int _index, int _enemyIndex)
        {
            goLine = _go;
            Index = _index;
            enemyIndex = _enemyIndex;
        }
        public void Init(GuildWarGlobalInfo[] _infoArry)
        {
            // A line shows when its slot holds a guild (non-zero guildeID) and the partner has
            // fewer than 2 points; e.g. Index 16 hides when slot 17 has score 2 and shows when it
            // has score 1.
            goLine.SetActive(_infoArry[Index].guildeID != 0 && _infoArry[enemyIndex].score<2);
        }
    }

    /// <summary>
    /// Binds one fight marker to a red slot and a blue slot in the info array.
    /// </summary>
    public class FightImg
    {
        public GameObject goFight = null;
        public int RedIndex;
        public int BlueIndex;
        public FightImg(GameObject _go, int _redIndex, int _blueIndex)
        {
            goFight = _go;
            RedIndex = _redIndex;
            BlueIndex = _blueIndex;
        }
        public void Init(GuildWarGlobalInfo[] _infoArry)
        {
            bool isHave = _infoArry[RedIndex].guildeID != 0 && _infoArry[BlueIndex].guildeID != 0;
            // isOver is true as soon as either side reaches a score of 2, which hides the marker;
            // otherwise it shows only when both slots hold a guild. Scores 1 and 1 with both
            // guilds present show it, 2 and 0 hide it.
            bool isOver = !(_infoArry[RedIndex].score < 2 && _infoArry[BlueIndex].score < 2);
            goFight.SetActive(isOver ? false : isHave);
        }
    }

}
