/*
 * Sits between the quest UI and the QuestModel taken from PersistentMgr when this object is built.
 * Queries and requests go straight to the model, and model events are raised again as this class's
 * own events. RegEvent must be called for those relays to work, and UnRegEvent detaches the same
 * handlers. Each request kind stores one caller callback, so a newer request replaces an older
 * one's callback, and results are passed through whether true or false. A new achievement opens a
 * window instead of raising an event.
 */
using System.Collections.Generic;

public class QuestMsgProcessor
{
    public delegate void QuestGlobalHandler();
    public event QuestGlobalHandler MainLineQuestRefreshEvent;
    public event QuestGlobalHandler BranchQuestRefreshEvent;
    public event QuestGlobalHandler DailyQuestRefreshEvent;
    public event QuestGlobalHandler AchievementRefreshEvent;
    public event QuestGlobalHandler QuestGuideRefreshEvent;

	private System.Action<bool> getAwardCallBack;
    private System.Action<bool> requestMainLineQuestCallBack;

    private QuestModel model;

    public QuestMsgProcessor()
    {
        // Fetched once; every member below works on this same model instance.
        this.model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
    }

    public bool NeverRequestMainLineQuestList { get { return model.NeverRequestMainLineQuestList; } }

    public void RegEvent()
    {
        this.model.MainLineQuestRefreshEvent += OnMainLineRefresh;
        this.model.DailyQuestRefreshEvent += OnDailyRefresh;
        this.model.AchievementRefreshEvent += OnAchievementRefresh;
        this.model.QuestGuideRefreshEvent += OnQuestGuideRefresh;
        this.model.NewAchievementGetEvent += OnNewAchievementGet;
    }

    public void UnRegEvent()
    {
        this.model.MainLineQuestRefreshEvent -= OnMainLineRefresh;
        this.model.DailyQuestRefreshEvent -= OnDailyRefresh;
        this.model.AchievementRefreshEvent -= OnAchievementRefresh;
        this.model.QuestGuideRefreshEvent -= OnQuestGuideRefresh;
        this.model.NewAchievementGetEvent -= OnNewAchievementGet;
    }

    /// <summary>
    /// 根据任务类型获取任务数量
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public int QueryQuestCountByType(QuestType _type)
    {
        // A null list from the model counts as zero quests.
        int result = 0;
        List<int> questList = this.model.GetQuestList(_type);
        if (questList != null)
        {
            result = questList.Count;
        }
        return result;
    }

    /// <summary>
    /// 有无未领取的任务奖励（主线任务+日常任务+成就任务）
    /// </summary>
    /// <returns></returns>
    public bool CanAward()
    {
        // Short-circuits, so achievement rewards are checked only when neither main-line nor daily
        // quests have one.
        return CanMainLineAward() || CanDailyAward() || CanAchieveAward();
    }

    /// <summary>
    /// 有无未领取的任务奖励（主线任务+日常任务）
    /// </summary>
    /// <returns></returns>
    public bool CanQuestAward()
    {
        return CanMainLineAward() || CanDailyAward();
    }

    /// <summary>
    /// 是否有主线任务可领取奖励
    /// </summary>
    /// <returns></returns>
    public bool CanMainLineAward()
    {
        return this.model.CanMainLineAward();
    }

    /// <summary>
    /// 是否有日常任务奖励可领取
    /// </summary>
    /// <returns></returns>
    public bool CanDailyAward()
    {
        return this.model.CanDailyAward();
    }

    /// <summary>
    /// 是否有成就奖励可领取
    /// </summary>
    /// <returns></returns>
    public bool CanAchieveAward()
    {
        return this.model.CanAchievementAward();
    }

    public int GetQuestGuideId()
    {
        return this.model.GetGuideQuestId();
    }

    public QuestProgress GetQuestProgress(int _id)
    {
        return this.model.GetQuestProgress(_id);
    }

    public void RequestMainLineQuest(System.Action<bool> _callBack)
    {
        requestMainLineQuestCallBack = _callBack;
        this.model.RequestMainLineQuest(RequestMainLineQuestCallBack);
    }

    public void GetGuideQuestAward(System.Action<bool> _callBack)
    {
        getAwardCallBack = _callBack;
        // The guide quest id is read when this runs, so the reward requested is for whichever
        // quest is the guide at that moment.
        this.model.RequestQuestReward(GetQuestGuideId(), GetQuestAwardCallBack);
    }

    public bool ExistPreQuest(int _id)
    {
        // Asks the model which quest it holds for the same content and type. If it returns 1001
        // for an _id of 1002, another quest of that kind is reported and the result is true; a
        // return of 0 or 1002 gives false.
        RefQuest refdata = RefQuest.GetRefData(_id);
        var id = this.model.GetQuestId(refdata.questContent, refdata.questType);
        return id != 0 && id != _id;
    }

    public List<int> QueryWaitForShowAchievement()
    {
        return this.model.GetWaitForShowAchievementList();
    }

    /// <summary>
    /// Passes the model's result through unchanged, false included.
    /// </summary>
    private void RequestMainLineQuestCallBack(bool _ok)
    {
        if (requestMainLineQuestCallBack != null)
        {
            requestMainLineQuestCallBack(_ok);
        }
    }

    private void GetQuestAwardCallBack(bool _ok)
    {
        if (getAwardCallBack != null)
        {
            getAwardCallBack(_ok);
        }
    }

    #region handler

    private void OnMainLineRefresh()
    {
        if (MainLineQuestRefreshEvent != null)
        {
            MainLineQuestRefreshEvent();
        }
    }

    private void OnDailyRefresh()
    {
        if (DailyQuestRefreshEvent != null)
        {
            DailyQuestRefreshEvent();
        }
    }

    private void OnAchievementRefresh()
    {
        if (AchievementRefreshEvent != null)
        {
            AchievementRefreshEvent();
        }
    }

    private void OnQuestGuideRefresh()
    {
        if (QuestGuideRefreshEvent != null)
        {
            QuestGuideRefreshEvent();
        }
    }

    private void OnNewAchievementGet()
    {
        // A fresh show biz is built for each new-achievement event and handed to the window as it
        // opens.
        AchievementShowBiz _showBiz = new AchievementShowBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("AchievementShowWin", _showBiz, null);
    }

    #endregion
}
