/*
 * Serves the quest window by wrapping QuestModel: it fetches main line and daily quest lists,
 * claims quest and liveness rewards, and computes daily liveness. Each request stores the caller's
 * callback in a field and passes a private callback to the model. That callback raises the
 * matching events on success, then hands the result back. Progress changes from the model are
 * re-raised as QuestProgressUpdateEvent through a subscription made in the constructor, so
 * OnDispose must run to remove it.
 */
using System;
using System.Collections.Generic;

public class QuestBiz : CatBizBase
{
    public enum ViewType
    {
        None,
        MainLine,
        Daily,
        Redemption
    }
    #region handler
    public delegate void QuestHandler();
    public event QuestHandler DailyLivenessUpdateEvent;
    public event QuestHandler GetQuestAwardEvent;

    public delegate void QuestHandler2( QuestContent _content );
    public event QuestHandler2 QuestProgressUpdateEvent;
    #endregion

    /// <summary>
    /// One slot per request type, so a new request of the same type made before the previous one
    /// answers overwrites the stored callback.
    /// </summary>
    private System.Action<bool> getAwardCallBack;
    private System.Action<bool> getMainLineQuestCallBack;
    private System.Action<bool> getDailyQuestCallBack;
    private System.Action<bool> getDailyLivenessAwardCallBack;

    private QuestModel model;
    private ViewType viewType;

    private List<int> mainLineQuestList;
    private List<int> dailyQuestList;

    public RedemptionMode redemptionMode;

    public QuestBiz(ViewType _viewType)
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
        redemptionMode = Singleton<PersistentMgr>.Instance.GetInterface<RedemptionMode>();

        viewType = _viewType;
        mainLineQuestList = new List<int>();
        dailyQuestList = new List<int>();

        // The model's event keeps a reference to this instance until OnDispose removes the
        // handler.
        model.QuestCountRefreshEvent += OnQuestProgressUpdate;
    }

    public ViewType VType
    {
        get { return viewType; }
    }
    public List<int> MainLineQuestList
    {
        get { return mainLineQuestList; }
    }
    public List<int> DailyQuestList
    {
        get { return dailyQuestList; }
    }

    /// <summary>
    /// This is the liveness the model records as already gained, not the value GetDailyLiveness
    /// computes from completed quests.
    /// </summary>
    public int GotLivenessPoint
    {
        get { return model.GotDailyLivenessPoint; }
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        model.QuestCountRefreshEvent -= OnQuestProgressUpdate;
    }

    public bool CanMainLineAward()
    {
        return model.CanMainLineAward();
    }

    public bool CanDailyAward()
    {
        return model.CanDailyAward();
    }

    /// <summary>
    /// Replaces the cached list with the model's current one and sorts it in place, so
    /// MainLineQuestList shows the result of the last call.
    /// </summary>
    public List<int> GetMainLineQuestList()
    {
        mainLineQuestList = model.GetQuestList(QuestType.mainLine);
        SortQuestList(mainLineQuestList);
        return mainLineQuestList;
    }

    public List<int> GetDailyQuestList()
    {
        dailyQuestList = model.GetQuestList(QuestType.daily);
        SortQuestList(dailyQuestList);
        return dailyQuestList;
    }

    /// <summary>
    /// Sums vitality across quest chains: for each completed daily quest, it counts every quest
    /// that shares its content, up to and including that quest. For example, content list [10, 11,
    /// 12] with 11 completed adds the vitality of 10 and 11. A completed id missing from its
    /// content list adds nothing, because IndexOf returns -1.
    /// </summary>
    public int GetDailyLiveness()
    {
        int liveness = 0;
        List<int> completedList = model.GetCompletedList(QuestType.daily);
        List<int> completedListByContent = new List<int>();

        RefQuest _info;
        for (int i = 0; i < completedList.Count; i++)
        {
            _info = RefQuest.GetRefData(completedList[i]);
            completedListByContent = RefQuest.GetQuestListByContent(_info.questContent);

            for (int j = 0; j < completedListByContent.Count; j++)
            {
                if (j <= completedListByContent.IndexOf(completedList[i]))
                {
                    _info = RefQuest.GetRefData(completedListByContent[j]);
                    liveness += _info.vitality;
                }
            }
        }

        return liveness;
    }

    public void RequestInitMainLineQuest(System.Action<bool> _callBack)
    {
        getMainLineQuestCallBack = _callBack;
        model.RequestMainLineQuest(RequestMainLineQuestCallBack);
    }

    public void RequestInitDailyQuest(System.Action<bool> _callBack)
    {
        getDailyQuestCallBack = _callBack;
        model.RequestDailyQuest(RequestDailyQuestCallBack);
    }

    public int GetQuestId(QuestContent _content, QuestType _type)
    {
        return model.GetQuestId(_content, _type);
    }

    public QuestProgress GetQuestProgress(int _id)
    {
        return model.GetQuestProgress(_id);
    }

    /// <summary>
    /// The quest type picks which private callback handles the answer. A type other than mainLine
    /// or daily sends no request, and the callback is never called.
    /// </summary>
    public void GetQuestReward(int _questId, System.Action<bool> _callBack)
    {
        getAwardCallBack = _callBack;
        RefQuest _info = RefQuest.GetRefData(_questId);

        if (_info.questType == QuestType.mainLine)
        {
            model.RequestQuestReward(_questId, GetMainLineRewardCallBack);
        }
        else if (_info.questType == QuestType.daily)
        {
            model.RequestQuestReward(_questId, GetDailyRewardCallBack);
        }
    }

    public void GetLivenessReward(System.Action<bool> _callBack)
    {
        getDailyLivenessAwardCallBack = _callBack;
        model.RequestDailyLivenessAward(LivenessAwardCallBack);
    }

    #region CallBack
    /// <summary>
    /// Events fire only on success, but the caller's callback always receives the result, failure
    /// included.
    /// </summary>
    private void GetMainLineRewardCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (GetQuestAwardEvent != null)
            {
                GetQuestAwardEvent();
            }
        }

        if (getAwardCallBack != null)
            getAwardCallBack(_isOk);
    }

    /// <summary>
    /// Same as the main line case, except that a successful daily claim also raises
    /// DailyLivenessUpdateEvent.
    /// </summary>
    private void GetDailyRewardCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (GetQuestAwardEvent != null)
            {
                GetQuestAwardEvent();
            }

            if (DailyLivenessUpdateEvent != null)
            {
                DailyLivenessUpdateEvent();
            }
        }

        if (getAwardCallBack != null)
            getAwardCallBack(_isOk);
    }

    private void RequestMainLineQuestCallBack(bool _isOk)
    {
        if (getMainLineQuestCallBack != null)
            getMainLineQuestCallBack(_isOk);
    }

    private void RequestDailyQuestCallBack(bool _isOk)
    {
        if (getDailyQuestCallBack != null)
            getDailyQuestCallBack(_isOk);
    }

    /// <summary>
    /// A liveness claim raises only DailyLivenessUpdateEvent, and only on success. The caller still
    /// gets the result either way.
    /// </summary>
    private void LivenessAwardCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (DailyLivenessUpdateEvent != null)
            {
                DailyLivenessUpdateEvent();
            }
        }

        if (getDailyLivenessAwardCallBack != null)
            getDailyLivenessAwardCallBack(_isOk);
    }

    private void OnQuestProgressUpdate(QuestContent _content)
    {
        if (QuestProgressUpdateEvent != null)
        {
            QuestProgressUpdateEvent(_content);
        }
    }
    #endregion

    /// <summary>
    /// Sorts completed quests first, then by higher achievementPriority, then by higher id. For
    /// example, two incomplete quests with equal priority and ids 5 and 7 sort as 7, 5. Progress is
    /// fetched on every comparison, so the model must have it for each listed id.
    /// </summary>
    private void SortQuestList(List<int> _questList)
    {
        _questList.Sort(
            delegate(int a, int b)
            {
                RefQuest q1 = RefQuest.GetRefData(a);
                RefQuest q2 = RefQuest.GetRefData(b);
                QuestProgress p1 = GetQuestProgress(a);
                QuestProgress p2 = GetQuestProgress(b);

                if (p1.IsCompleted() && !p2.IsCompleted())
                    return -1;
                else if (!p1.IsCompleted() && p2.IsCompleted())
                    return 1;

                if (q1.achievementPriority > q2.achievementPriority)
                    return -1;
                else if (q1.achievementPriority < q2.achievementPriority)
                    return 1;

                else if (q1.id > q2.id)
                    return -1;
                else if (q1.id < q2.id)
                    return 1;

                return 0;
            });
    }
}
