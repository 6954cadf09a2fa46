/*
 * Binds one GuildFightRecord to a recycled row of the guild war record list. Awake caches the
 * row's child texts and images and the owning GuildWarRecordScrollView. InitWarRecord writes the
 * names, scores, win and lose marks, server names and a round label. DoFirstToLast and
 * DoLastToFirst pull the next or previous record from that scroll view each time the row is
 * recycled, and hide the row when no record is left. Records with stage -1 take a separate path
 * that shows server names and builds the round label from eventid.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildRecordInfiniteItem : InfiniteItem
{
    float recorderHeight;
    protected GuildWarRecordScrollView guildWarRecordScrollView;
    /// <summary>
    /// 红方成员名称
    /// </summary>
    private Text txtRedName;
    /// <summary>
    /// 蓝方成员名称
    /// </summary>
    private Text txtBlueName;
    /// <summary>
    /// 红方服务器名称
    /// </summary>
    private Text txtRedServerName;
    /// <summary>
    /// 蓝方服务器名称
    /// </summary>
    private Text txtBlueServerName;
    /// <summary>
    /// 排名
    /// </summary>
    private Text txtRank;
    /// <summary>
    /// 红方得分
    /// </summary>
    private Text txtRedScore;
    /// <summary>
    /// 蓝方得分
    /// </summary>
    private Text txtBlueScore;
    /// <summary>
    /// 红方胜利
    /// </summary>
    private Image imgRenWin;
    /// <summary>
    /// 蓝方胜利
    /// </summary>
    private Image imgBlueWin;
    /// <summary>
    /// 红方失败
    /// </summary>
    private Image ImgRenLose;
    /// <summary>
    /// 蓝方失败
    /// </summary>
    private Image ImgBlueLose;

    protected override void Awake()
    {
        base.Awake();
        recorderHeight=mRect.rect.height;
        // The explicit cast throws if the scroll rect this item belongs to is not a
        // GuildWarRecordScrollView, so this item only works inside that view.
        guildWarRecordScrollView = (GuildWarRecordScrollView)scrollRect;

        txtRedName = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Go_GuildName_1/Txt_GuildName");
        txtBlueName = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Go_GuildName_2/Txt_GuildName");

        txtRedScore = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Txt_GuildScore_1");
        txtBlueScore = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Txt_GuildScore_2");

        imgRenWin = UGUITool.GetChildControl<Image>(gameObject, "Go_Info/Go_GuildName_1/Img_Win");
        imgBlueWin = UGUITool.GetChildControl<Image>(gameObject, "Go_Info/Go_GuildName_2/Img_Win");

        ImgRenLose = UGUITool.GetChildControl<Image>(gameObject, "Go_Info/Go_GuildName_1/Img_Lose");
        ImgBlueLose = UGUITool.GetChildControl<Image>(gameObject, "Go_Info/Go_GuildName_2/Img_Lose");

        txtRank = UGUITool.GetChildControl<Text>(gameObject, "Go_RankInfo/Txt_Rank");

        txtRedServerName = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Go_GuildName_1/Txt_ServerName");
        txtBlueServerName = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Go_GuildName_2/Txt_ServerName");
    }
    public void InitWarRecord(GuildFightRecord _Info)
    {
        // A null or empty side name is shown with the "$bye" text, and that side's server name is
        // hidden further down.
        txtRedName.text = string.IsNullOrEmpty(_Info.redname) ? GameMessage.GetLang("$bye") : _Info.redname;
        txtBlueName.text = string.IsNullOrEmpty(_Info.bluename) ? GameMessage.GetLang("$bye") : _Info.bluename;

        txtRedScore.text = _Info.redresult.ToString();
        txtBlueScore.text = _Info.blueresult.ToString();
        // Win and lose marks come from comparing the two results. Red 3 against blue 1 shows the
        // red win mark and the blue lose mark. On a tie such as 2 against 2, both win marks show
        // and neither lose mark does.
        imgRenWin.gameObject.SetActive(_Info.redresult >= _Info.blueresult);
        imgBlueWin.gameObject.SetActive(_Info.redresult <= _Info.blueresult);
        ImgRenLose.gameObject.SetActive(_Info.redresult < _Info.blueresult);
        ImgBlueLose.gameObject.SetActive(_Info.redresult > _Info.blueresult);
        // Server names show only for stage -1 records, the only branch that fills them, and only
        // for a side that has a name.
        txtRedServerName.gameObject.SetActive(_Info.stage == -1 && !string.IsNullOrEmpty(_Info.redname));
        txtBlueServerName.gameObject.SetActive(_Info.stage == -1 && !string.IsNullOrEmpty(_Info.bluename));
        if (_Info.stage != -1)
        {
            // Any other stage takes its round label from the stage reference data's keyRound.
            RefGuildWarStage _StageRef = RefGuildWarStage.GetRefData(_Info.stage);
            txtRank.text = GameMessage.GetLang(_StageRef.keyRound);
        }
        else
        {
            GuildCompetitionModel _Model = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
            if (!string.IsNullOrEmpty(_Info.redname))
            {
                txtRedServerName.text = _Model.GetSeverName(_Info.redSeverID);
            }
            if (!string.IsNullOrEmpty(_Info.bluename))
            {
                txtBlueServerName.text = _Model.GetSeverName(_Info.blueSeverID);
            }
            string Str = string.Empty;
            // eventid picks a round label key by range: up to 16 gives Round_16, 17 to 24 gives
            // Round_8, 25 to 28 gives Round_4, and anything above gives Round_2. For example,
            // eventid 20 shows the GuildWarGlobal_Round_8 text.
            if (_Info.eventid <= 16)
            {
                Str = "GuildWarGlobal_Round_16";
            }
            else if (_Info.eventid > 16 && _Info.eventid <= 24)
            {
                Str = "GuildWarGlobal_Round_8";
            }
            else if (_Info.eventid > 24 && _Info.eventid <= 28)
            {
                Str = "GuildWarGlobal_Round_4";
            }
            else
            {
                Str = "GuildWarGlobal_Round_2";
            }
            txtRank.text =  GameMessage.GetLang(Str);
        }
    }
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // GetNextItem also shifts the view's record lists, so it must be called exactly once per
        // recycle. When no records remain it returns a freshly constructed record, and a rank of 0
        // hides this row.
        GuildFightRecord _Info = guildWarRecordScrollView.GetNextItem();
        if (_Info.rank != 0)
        {
            InitWarRecord(_Info);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Mirrors DoFirstToLast for the other scroll direction, taking the record just before the
        // visible ones from GetLastItem.
        GuildFightRecord _Info = guildWarRecordScrollView.GetLastItem();
        if (_Info.rank != 0)
        {
            InitWarRecord(_Info);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
