using System;

/// <summary>
/// 军团导航界面业务类
/// Backs the guild navigation window (tabs: base info, log, join requests, activities, skills) and
/// the activities hub it opens (prayer, chest, mutual help, guild war). Each tab asks the models
/// for its data and the window opens the page when the request succeeds. Closing the navigation
/// runs the close callback the opener gave, once (e.g. reopening the guild scene window).
/// </summary>
public class GuildNavigationBiz : CatBizBase
{
    /// <summary>
    /// The tab the navigation window shows.
    /// </summary>
    public enum ViewType
    {
        None,
        BaseInfo,           // 军团信息
        Log,                // 军团日志
        ApplyInfo,          // 入会申请
        PlayingMethod,      // 军团玩法
        GuildSkill,         // 军团科技
    }

    /// <summary> The tab to show on opening </summary>
    public ViewType viewType;

    private GuildModel guildModel;
    private GuildCompetitionModel competitionModel;
    private GuildCultivateModel cultivateModel;

    // 打开回调
    private Action<bool> mActionOpen;

    // 关闭回调
    private Action mActionClose;

    // 自己的职位
    // Kept to see when it changes.
    private GuildJob myJob;

    private Action<bool> requestGuildBaseInfoCallBack;

    /// <summary>
    /// Raised with the local player's new job when a refresh of the guild data shows it changed.
    /// </summary>
    public event Action<GuildJob> GuildJobChangeEvent;

    /// <summary>
    /// Relays the cultivate model's chest red dot changes.
    /// </summary>
    public event Action GuildChestRedpointUpdateEvent;

    public GuildNavigationBiz(ViewType _viewType) : this(_viewType, null, null)
    {
    }

    /// <summary>
    /// _openCallBack is told once whether the first guild info request succeeded (the opener may
    /// close its own window then); _closeCallBack runs when the navigation closes.
    /// </summary>
    public GuildNavigationBiz(ViewType _viewType, Action<bool> _openCallBack, Action _closeCallBack)
    {
        viewType = _viewType;
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        competitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
        cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCultivateModel>();
        myJob = GetMyJob();
        mActionClose = _closeCallBack;
        mActionOpen = _openCallBack;
        cultivateModel.GuildRedpointUpdateEvent += OnGuildChestRedpointUpdate;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        cultivateModel.GuildRedpointUpdateEvent -= OnGuildChestRedpointUpdate;
    }

    /// <summary>
    /// 关闭的回调
    /// Run at most once.
    /// </summary>
    public void ActionClose()
    {
        if (mActionClose != null)
        {
            Action close = mActionClose;
            mActionClose = null;
            close();
        }
    }

    private GuildJob GetMyJob()
    {
        return guildModel.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value).Job;
    }

    /// <summary>
    /// Only those who may accept members see the join request tab.
    /// </summary>
    public bool CanViewJoinApplyInfo()
    {
        return guildModel.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value).CanAccept();
    }

    /// <summary>
    /// The activities tab's dot: help requests, prayer, chest gifts or a guild war to prepare.
    /// </summary>
    public bool IsPlayingMethodRedPoint()
    {
        return guildModel.heroShardHelp.Value
            || guildModel.IsPrayRedPointShow()
            || cultivateModel.guildChestRedpoint
            || competitionModel.fightStageChage.Value;
    }

    /// <summary>
    /// Read from the model on each access.
    /// </summary>
    public bool guildChestRedpoint { get { return cultivateModel.guildChestRedpoint; } }

    private void OnGuildChestRedpointUpdate()
    {
        if (GuildChestRedpointUpdateEvent != null)
        {
            GuildChestRedpointUpdateEvent();
        }
    }

    /// <summary>
    /// 获的军团争霸model
    /// </summary>
    public GuildCompetitionModel GetGuildCompetitionModel()
    {
        return competitionModel;
    }

    public GuildStageType GetStageType()
    {
        return competitionModel.StageType;
    }

    /// <summary>
    /// Whether the guild war navigation reopens by itself once the guild stage is entered.
    /// </summary>
    public void SetAuToNavigation(bool _isAuto)
    {
        competitionModel.IsAuToNavigation = _isAuto;
    }

    /// <summary>
    /// 军团信息
    /// The guild info and then its manage info (declaration, join requirement).
    /// </summary>
    public void RequestGuildBaseInfo(Action<bool> _callBack)
    {
        requestGuildBaseInfoCallBack = _callBack;
        guildModel.RequestQueryGuildInfo(RequestQueryGuildInfoCallBack);
    }

    private void RequestQueryGuildInfoCallBack(bool _ok)
    {
        if (_ok)
        {
            CheckJobChange();
            guildModel.RequestManageInfo(RequestManageInfoCallBack);
        }
        else
        {
            RequestManageInfoCallBack(false);
        }
    }

    private void RequestManageInfoCallBack(bool _ok)
    {
        if (requestGuildBaseInfoCallBack != null)
        {
            Action<bool> callBack = requestGuildBaseInfoCallBack;
            requestGuildBaseInfoCallBack = null;
            callBack(_ok);
        }
        if (mActionOpen != null)
        {
            Action<bool> open = mActionOpen;
            mActionOpen = null;
            open(_ok);
        }
    }

    private void CheckJobChange()
    {
        GuildJob job = GetMyJob();
        if (job != myJob)
        {
            myJob = job;
            if (GuildJobChangeEvent != null)
            {
                GuildJobChangeEvent(job);
            }
        }
    }

    /// <summary> 军团日志 </summary>
    public void RequestGuildLog(Action<bool> _callBack)
    {
        guildModel.RequestGuildLog(_callBack);
    }

    /// <summary> 军团管理信息 </summary>
    public void RequestGuildManagerInfo(Action<bool> _callBack)
    {
        guildModel.RequestManageInfo(_callBack);
    }

    /// <summary> 入会申请列表 </summary>
    public void RequestGuildApplyInfo(Action<bool> _callBack)
    {
        guildModel.RequestJoinRequest(_callBack);
    }

    /// <summary> 军团争霸 </summary>
    public void RequestCompetition(Action<bool> _callBack)
    {
        competitionModel.QueryGuildFightInfo(_callBack);
    }

    /// <summary> 军团祈福 </summary>
    public void RequestGuildPray(Action<bool> _callBack)
    {
        guildModel.GuildQueryBlessInfo(_callBack);
    }

    /// <summary> 军团宝库 </summary>
    public void RequestGuildChestInfo(Action<bool> _callBack)
    {
        cultivateModel.RequestQueryChestInfo(_callBack);
    }

    /// <summary>
    /// 军团互助
    /// True when the player's own request was completed and its shards taken.
    /// </summary>
    public void RequestGuildMutualHelp(Action<bool> _callBack)
    {
        guildModel.QueryMutualHelpHero(_callBack);
    }
}
