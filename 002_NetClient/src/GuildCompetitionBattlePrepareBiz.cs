/*
 * Serves as the business layer for the preparation stage of a guild war. The constructor fetches
 * GuildCompetitionModel from PersistentMgr and reads CompetitionMaxSlotNum from configuration
 * once. Getters expose the model's plan stage, stage type, current round, results and per-guild
 * outcomes. Each query stores the caller's callback in a single field and forwards the request to
 * the model, so a later query of the same kind replaces the earlier caller. The close callback can
 * either be run once and cleared by CloseCallback, or discarded unrun by CleanCloseCallback.
 */
using System;
using System.Collections.Generic;

//工会战竞赛临战准备业务(第三阶段)
public class GuildCompetitionBattlePrepareBiz : CatBizBase
{
    public GuildCompetitionModel competitionModel;                      //工会战模块
    #region public and private members   
    private Action<bool> guildFightTeamList;                            //工会战队伍查询回调
    private Action<bool> guildCompetitionCallBack;                      //工会战竞赛回调
    private Action<bool> guildFightRankListCallBack;                    //工会战冲榜回调
    /// <summary>
    /// The configured maximum number of slots, shown by the entrance buttons as the denominator of
    /// the occupancy count.
    /// </summary>
    public int CompetitionMaxSlotNum;                                   //工会战最大槽位
    private Action mActionClose;
    #endregion

    #region 

    public GuildCompetitionBattlePrepareBiz(Action closeCallback = null)
    {
        // The field starts null, so it ends up holding closeCallback, or null when none is passed.
        mActionClose -= closeCallback;
        mActionClose += closeCallback;
        competitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
        CompetitionMaxSlotNum = RefGeneral.GetIntValue("CompetitionMaxSlotNum");
    }

    /// <summary>
    /// Invokes the close callback once and clears it, so repeated calls do nothing.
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
    /// Clears the close callback without invoking it. Go_Entrance calls this before closing all
    /// windows to switch to the slot window.
    /// </summary>
    public void CleanCloseCallback()
    {
        if (mActionClose != null)
        {
            mActionClose = null;
        }
    }
    /// <summary>
    /// 工会战查询工会排行榜(第二阶段)
    /// </summary>
    /// <param name="_callBack">工会战查询工会排行榜回调</param>
    public void QueryGuildFightRankList(Action<bool> _callBack)
    {
        guildFightRankListCallBack = _callBack;
        competitionModel.QueryGuildFightRankList(QueryGuildFightRankListCallBack);
    }

    private void QueryGuildFightRankListCallBack(bool _ok)
    {
        if (_ok)
        {
        }

        if (guildFightRankListCallBack != null)
        {
            guildFightRankListCallBack(_ok);
        }
    }

    /// <summary>
    /// 查询工会战阶段(战斗信息,战斗结果)
    /// </summary>
    /// <param name="_callBack">工会战查询战斗信息和战斗结果回调</param>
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
    /// <summary>
    /// 判断是哪个阶段
    /// </summary>
    public int GetPlanStage()
    {
        return competitionModel.PlanStage;
    }

    /// <summary>
    /// Go_Entrance compares this round with its battlefield index to decide which entrance is
    /// highlighted.
    /// </summary>
    public int GetCurbattleRround()
    {
        return competitionModel.CurbattleRround;
    }

    public GuildStageType GetStageType()
    {
        return competitionModel.StageType;
    }

    public List<int> GetGuildResultList()
    {
        return competitionModel.GuildResultList;
    }

    public string getGuildIconById(int _id)
    {
        return GuildBaseData.GetIconById(_id);
    }

    public GuildResult GetSelfResult()
    {
        return competitionModel.selfResult;
    }
    /// <summary>
    /// An enemy result id of 0 makes Go_Entrance show a join tip instead of entering.
    /// </summary>
    public GuildResult GetEnemyResult()
    {
        return competitionModel.enemyResult;
    }

    /// <summary>
    /// Go_Entrance sets this flag to true before it enters the guild stage from the confirm box.
    /// </summary>
    public void SetAuToNavigation(bool _isAuToNavigation)
    {
        competitionModel.IsAuToNavigation = _isAuToNavigation;
    }

    /// <summary>
    /// _battleGround is the index of the entrance that was clicked.
    /// </summary>
    public void QueryGuildFightTeamList(int _battleGround, Action<bool> _callBack)
    {
        // Only the latest caller's callback is kept and relayed when the model answers.
        guildFightTeamList = _callBack;
        competitionModel.QueryGuildFightTeamList(_battleGround, QueryGuildFightTeamListCallBack);
    }

    private void QueryGuildFightTeamListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            
        }

        if (guildFightTeamList != null)
        {
            guildFightTeamList(_isOk);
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
