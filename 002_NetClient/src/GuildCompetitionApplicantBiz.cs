/*
 * Serves as the business layer for the guild war enrolment stage. GuildCompetitionModel and
 * GuildModel are fetched lazily from PersistentMgr and cached, and the constructor takes the
 * model's current against list as applicantList. Each query stores the caller's callback and
 * forwards the request to the model with a private callback that relays the ok flag. A later query
 * of the same kind therefore replaces the earlier caller. IsInApplyList and a successful enrolment
 * both search applicantList for the local player's guild and cache the match in
 * myGuildCompetitionAgainst. The cooldown getters return the fixed cdtime whenever isRefresh is
 * false.
 */
using System;
using System.Collections.Generic;

public class GuildCompetitionApplicantBiz:CatBizBase
{
    #region public and private members

    private Action<bool> guildCompetitionCallBack;
    private Action<bool> queryGuildFightRecordListCallBack;
    private Action mActionClose;
    public GuildCompetitionModel m_CompetitionModel;
    private GuildModel m_GuildModel;
    public List<GuildCompetitionAgainst> applicantList = new List<GuildCompetitionAgainst>();
    public GuildCompetitionAgainst myGuildCompetitionAgainst;

    #endregion

    #region 

    public GuildCompetitionApplicantBiz(Action closeCallback = null,int _cdtime = 0,bool _isRefresh = true)
    {
        isRefresh = _isRefresh;
        cdtime = _cdtime;
        // The field starts null, so this leaves it holding closeCallback, or null when none is
        // passed.
        mActionClose -= closeCallback;
        mActionClose += closeCallback;
        // Reading competitionModel here performs its lazy lookup the first time.
        applicantList = competitionModel.GetCompetitionAgainstList();
    }

    private GuildCompetitionModel competitionModel
    {
        get
        {
            // The first lookup is stored in the field, and later reads return that stored model.
            return m_CompetitionModel ?? (m_CompetitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>());
        }
    }

    private GuildModel guildModel
    {
        get
        {
            return m_GuildModel ?? (m_GuildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>());
        }
    }

    /// <summary>
    /// The close callback runs at most once; it is cleared after running, so later calls do
    /// nothing.
    /// </summary>
    public void CloseCallback()
    {
        if(mActionClose != null)
        {
            mActionClose();
            mActionClose = null;
        }
    }
    
    /// <summary>
    /// 查询历史对战信息
    /// </summary>
    /// <param name="_callBack">历史对战信息回调</param>
    public void QueryGuildFightRecordList(Action<bool> _callBack)
    {
        // Only the most recent caller is kept and notified when the model answers.
        queryGuildFightRecordListCallBack = _callBack;

        competitionModel.QueryGuildFightRecordList(QueryGuildFightRecordListCallBack);
    }
    private void QueryGuildFightRecordListCallBack(bool _ok)
    {
        if (_ok)
        {
        }

        if (queryGuildFightRecordListCallBack != null)
        {
            queryGuildFightRecordListCallBack(_ok);
        }
    }
    /// <summary>
    /// 获取工会战(第一、第二、第三阶段)
    /// </summary>
    public int GetPlanType()
    {
        return competitionModel.PlanStage;
    }
    /// <summary>
    /// 获取阶段的状态
    /// </summary>
    /// <returns>工会战阶段状态(战斗结果 = 3, 战斗信息 = 2,,报名排行 = 1,报名信息 = 0)</returns>
    public GuildStageType GetStageType()
    {
        return competitionModel.StageType;
    }

    #endregion

    #region 

    /// <summary>
    /// 查询工会战竞赛(报名阶段)
    /// </summary>
    /// <param name="_callBack">工会战竞赛回调</param>
    public void RequestCompetition(Action<bool> _callBack)
    {
        guildCompetitionCallBack = _callBack;

        competitionModel.QueryGuildFightInfo(RequestQueryGuildFightInfoCallback);
    }

    private void RequestQueryGuildFightInfoCallback(bool _ok)
    {
        if (_ok)
        {
        }

        if (guildCompetitionCallBack != null)
        {
            guildCompetitionCallBack(_ok);
        }
    }

    #endregion

    #region 

    /// <summary>
    /// 判断是否在报名表中
    /// </summary>
    public bool IsInApplyList()
    {
        // This is a linear scan for the local guild id. On a match it caches that entry in
        // myGuildCompetitionAgainst; on a miss it leaves the previous cached value unchanged.
        for (int i = 0; i < applicantList.Count; i++)
        {
            if (applicantList[i].guildId == Singleton<CharacterMgr>.Instance.GuildId.Value )
            {
                myGuildCompetitionAgainst = applicantList[i];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 判断是否是工会会长
    /// </summary>
    public bool IsGuildPresident()
    {
        // The president check reads the local player's member record from the guild model and
        // compares its Job.
        return guildModel.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value).Job == GuildJob.President;
    }

    #endregion

    #region 

    private Action<bool> guildFightEnrollJoinCallBack;
    public int cdtime;
    public bool isRefresh;

    public float GetApplyCdTime()
    {
        // With isRefresh false and cdtime 30, this returns 30 no matter what the model holds;
        // otherwise it returns the model's apply cooldown.
        return isRefresh == false ? cdtime : competitionModel.ApplyCDTime;
    }


    public float GetRankCdTime()
    {
        return isRefresh == false ? cdtime : competitionModel.RankCDTime;
    }


    public void FightEnrollJoin(Action<bool> __callBack)
    {
        guildFightEnrollJoinCallBack = __callBack;
        competitionModel.QueryGuildFightEnrollJoin(OnApplicantCallBack);
    }

    private void OnApplicantCallBack(bool _ok)
    {
        if (_ok)
        {
            // After a successful enrolment, the first entry in applicantList that matches the
            // local guild becomes myGuildCompetitionAgainst, and the caller is notified
            // afterwards.
            for (int i = 0; i < applicantList.Count; i++)
            {
                if (applicantList[i].guildId == Singleton<CharacterMgr>.Instance.GuildId.Value)
                {
                    myGuildCompetitionAgainst = applicantList[i];
                    break;
                }
            }
        }

        if (guildFightEnrollJoinCallBack != null)
        {
            guildFightEnrollJoinCallBack(_ok);
        }
    }
    #endregion

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }
}
