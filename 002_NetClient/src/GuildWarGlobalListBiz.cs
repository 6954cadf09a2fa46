/*
 * Gives the cross-server guild war list screen access to the shared GuildCompetitionModel. It
 * forwards the fight-info query and its result, and exposes the stage, plan stage, info list and
 * server names. It decides from list entries 28 and 29 whether the fight is over and who won, and
 * holds a one-shot close callback.
 */
using System;
using UnityEngine;

public class GuildWarGlobalListBiz : CatBizBase
{
    Action mActionClose;
    GuildCompetitionModel competitionModel;
    /// <summary>
    /// 请求宗门跨服战信息回调
    /// </summary>
    Action<bool> guildCompetitionCallBack;

    public GuildWarGlobalListBiz(Action closeCallback = null)
    {
        // The field starts null, so the removal has no effect and mActionClose ends up holding
        // just closeCallback, or null when none is passed.
        mActionClose -= closeCallback;
        mActionClose += closeCallback;
        competitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
    }
    public void CloseCallback()
    {
        // The callback is invoked and then cleared, so a second call does nothing.
        if (mActionClose != null)
        {
            mActionClose();
            mActionClose = null;
        }
    }
    public void CleanCloseCallback()
    {
        // Drops the callback without invoking it.
        if (mActionClose != null)
        {
            mActionClose = null;
        }
    }
    /// <summary>
    /// 获取打开本宗门跨服战界面的次数
    /// </summary>
    public int GetCrossServerTime
    {
        get { return competitionModel.CrossServerTime; }
        set { competitionModel.CrossServerTime = value; }
    }
    /// <summary>
    /// 请求跨服战信息
    /// </summary>
    public void RequestCompetition(Action<bool> _callBack)
    {
        // Only the most recent callback is kept, so the reply to an earlier request reports to it.
        guildCompetitionCallBack = _callBack;
        competitionModel.QueryGuildFightInfo(RequestQueryGuildFightInfoCallback);
    }
    void RequestQueryGuildFightInfoCallback(bool _ok)
    {
        if (guildCompetitionCallBack != null)
        {
            guildCompetitionCallBack(_ok);
        }
    }
    public GuildStageType GetStageType()
    {
        return competitionModel.StageType;
    }
    public int GetPlanStage()
    {
        return competitionModel.PlanStage;
    }
    public GuildWarGlobalInfo[] guildWarGlobalInfoList()
    {
        return competitionModel.GuildWarGlobalInfoList;
    }
    public string GetSeverName(int _id)
    {
        return competitionModel.GetSeverName(_id);
    }

    public bool IsFightOver()
    {
        // The fight counts as over once the entry at index 28 or 29 reaches a score of 2. The list
        // needs at least 30 entries, or this throws.
        return (competitionModel.GuildWarGlobalInfoList[28].score >= 2 || competitionModel.GuildWarGlobalInfoList[29].score >= 2);
    }
    public GuildWarGlobalInfo GetWinWarGlobalInfo()
    {
        if (competitionModel.GuildWarGlobalInfoList[28].score >= 2)
        {
            return competitionModel.GuildWarGlobalInfoList[28];
        }
        if (competitionModel.GuildWarGlobalInfoList[29].score >= 2)
        {
            return competitionModel.GuildWarGlobalInfoList[29];
        }
        // Returns a freshly constructed info, not null, when neither entry has reached 2.
        return new GuildWarGlobalInfo();
    }
}
