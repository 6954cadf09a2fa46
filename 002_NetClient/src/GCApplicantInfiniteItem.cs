/*
 * Drives one recycled row of the enrolment ranking list in an infinite scroll view. Awake caches
 * the row's height, the owning scroll view and the two child groups that hold the score and weekly
 * point displays. DisplayApplicant fills the row from one record and shows either the weekly
 * contribution or the score, depending on the stage that the biz reports. When the scroll view
 * recycles the row, DoFirstToLast and DoLastToFirst pull the next or previous record from that
 * view and redraw it with the biz kept from the last display. A record whose order is 0 hides the
 * row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

//报名列表的项
public class GCApplicantInfiniteItem : InfiniteItem
{
    [SerializeField]
    private Image m_BackGround;
    [SerializeField]
    private Text m_Rank;
    [SerializeField]
    private Text m_GuildName;
    [SerializeField]
    private Text m_Score;
    [SerializeField]
    private Text m_VictoryNum;


    public Image backGround
    {
        get { return m_BackGround; } 
    }
    public Text rank
    {
        get { return m_Rank; }
    }
    public Text guildName
    {
        get { return m_GuildName; }
    }
    public Text score 
    {
        get { return m_Score; }
    }
    public Text victoryNum
    {
        get { return m_VictoryNum; }
    }

    private GameObject goWeekPoint;
    private GameObject goScore;
    private GuildCompetitionApplicantBiz biz;
    private GuildCompetitionAgainst applicant;
    private float recorderHeight;
    protected ApplicantScrollView guildApplyScrollView; //无限滚动列表

    protected override void Awake()
    {
        base.Awake();

        recorderHeight = mRect.rect.height;
        // The cast requires the scroll rect found by the base class to be an ApplicantScrollView;
        // any other type throws here.
        guildApplyScrollView = (ApplicantScrollView)scrollRect;

        goWeekPoint = transform.Find("Go_WeekPoint").gameObject;
        goScore = transform.Find("Go_Score").gameObject;
    }

    /// <summary>
    /// 显示报名列表
    /// </summary>
    /// <param name="_applicant">历史对战信息</param>
    public void DisplayApplicant(GuildCompetitionAgainst _applicant, GuildCompetitionApplicantBiz _biz)
    {
        applicant = _applicant;
        biz = _biz;
        // Any exception raised while filling the row, for example from a null record or a null
        // biz, is logged and does not propagate to the scroll view.
        try
        {
            // Orders up to 3 use a badge sprite built from the order: order 2 selects
            // Adorn_Rank_02. Order 4 and above hide the badge and show localized rank text
            // instead.
            if(applicant.order <= 3)
            {
                RefIcon.SetSprite(m_BackGround, string.Format("Adorn_Rank_0{0}",applicant.order));
                m_BackGround.gameObject.SetActive(true);
                rank.gameObject.SetActive(false);
            }
            else
            {
                rank.gameObject.SetActive(true);
                rank.text = GameMessage.GetLang("BossInvadeRank_1", applicant.order);
                m_BackGround.gameObject.SetActive(false);
            }
            guildName.text = applicant.guildName;

            // The two groups are mutually exclusive. In the ApplyInfo stage the weekly
            // contribution goes into the score text; in every other stage the score goes into the
            // victory text.
            goScore.SetActive(!( biz.GetStageType() == GuildStageType.ApplyInfo));
            goWeekPoint.SetActive(biz.GetStageType() == GuildStageType.ApplyInfo);
            if(biz.GetStageType() != GuildStageType.ApplyInfo )
            {
                victoryNum.text = applicant.score.ToString();
            }
            else
            {
                score.text = applicant.weekcontribution.ToString();
            }
        }
        catch (Exception e)
        {
            CatDebugger.Log(e);
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        // This reuses the biz stored by an earlier DisplayApplicant call. If the row was never
        // displayed, biz is null and the resulting exception is caught and logged.
        var _applicant = guildApplyScrollView.GetNextItem();

        // An order of 0 means there is no record at this position, so the row is hidden rather
        // than redrawn.
        if (_applicant.order != 0)
        {
            DisplayApplicant(_applicant, biz);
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

        var _applicant = guildApplyScrollView.GetLastItem();

        if (_applicant.order != 0)
        {
            DisplayApplicant(_applicant, biz);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
