/*
 * Wraps the shared QuestModel for the achievement screens. It filters and sorts achievement quest
 * ids by category, reports which categories or point totals can be claimed, and passes reward and
 * data requests on to the model. Each request method keeps the caller's callback in a field and
 * hands one of its private reply handlers to the model. When the model replies, that handler
 * raises GetAwardSuccessEvent where it applies and then invokes the stored callback. Progress
 * changes from the model are re-raised as QuestProgressUpdateEvent through a subscription made in
 * the constructor and removed in OnDispose, and category lists are rebuilt from the model on every
 * call.
 */
using System;
using System.Collections.Generic;

public class AchievementBiz : CatBizBase
{
    public delegate void AchievementHandle2(QuestContent _content);
    public delegate void AchievementHandler();
    /// <summary>
    /// Raised after a quest reward or an achievement point reward succeeds, before the caller's own
    /// callback runs.
    /// </summary>
    public event AchievementHandler GetAwardSuccessEvent;
    /// <summary>
    /// Re-raises the model's QuestCountRefreshEvent with the same content argument.
    /// </summary>
    public event AchievementHandle2 QuestProgressUpdateEvent;

    /// <summary>
    /// Each request keeps only the latest callback, so a second request made before the reply
    /// replaces the first and only the newer caller is told the result.
    /// </summary>
    private Action<bool> getAwardCallBack;
    private Action<bool, QuestCategory> getAchievementCallBack;
    private Action<bool> getAchievementPandectCallBack;
    private Action<bool> getAchievementPointRewardCallBack;

    /// <summary>
    /// Set to true once an overview reply succeeds; after that GetAchievementPandect answers the
    /// next caller at once and also sends a new request.
    /// </summary>
    private bool alreadyGetPandect;
    private bool alreadyGetAchievement;

    /// <summary>
    /// Category remembered by GetAchievementByPart and handed back with the reply, so overlapping
    /// calls report the last category asked for.
    /// </summary>
    private QuestCategory part;

    private QuestModel model = null;

    public AchievementBiz()
    {
        // The model comes from the PersistentMgr singleton, so every instance of this class reads
        // and changes the same quest data.
        model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();

        alreadyGetPandect = false;
        alreadyGetAchievement = false;

        // Subscribed here and removed in OnDispose; without the removal the singleton-held model
        // would keep calling into a disposed instance.
        model.QuestCountRefreshEvent += OnAchievementProgressUpdate;
    }

    public bool AchievementChest
    {
        get
        {
            // True once the current point total reaches the next threshold: 120 against 100 is
            // true, 99 against 100 is false; CanGetAchievementPointReward makes the same test.
            return model.CurrentAchievementPoint >= model.nextAchievementPoint;
        }
    }
    public bool BattleCanAward
    {
        // Each of these five properties rebuilds and sorts its category list on every read, and is
        // true when any entry's progress reports completed.
        get { return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.battle)); }
    }

    public bool ExploreCanAward
    {
        get { return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.explore)); }
    }

    public bool HeroCanAward
    {
        get { return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.hero)); }
    }

    public bool EquipmentCanAward
    {
        get { return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.equipment)); }
    }

    public bool SynthesisCanAward
    {
        get { return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.synthesis)); }
    }

    public int CurrentAchievementPoint
    {
        get { return model.CurrentAchievementPoint; }
    }

    public int NextAchievementAwardPoint
    {
        get { return model.nextAchievementPoint; }
    }

    public List<AchievementPoint> CategoryAchievementPoint
    {
        get
        {
            // Always five entries, in the order battle, hero, equipment, explore, synthesis, each
            // holding the model's point count for that category.
            List<AchievementPoint> pointList = new List<AchievementPoint>();

            int point = model.GetAchievementPoint(QuestCategory.battle);
            pointList.Add(new AchievementPoint(QuestCategory.battle, point));

            point = model.GetAchievementPoint(QuestCategory.hero);
            pointList.Add(new AchievementPoint(QuestCategory.hero, point));

            point = model.GetAchievementPoint(QuestCategory.equipment);
            pointList.Add(new AchievementPoint(QuestCategory.equipment, point));

            point = model.GetAchievementPoint(QuestCategory.explore);
            pointList.Add(new AchievementPoint(QuestCategory.explore, point));

            point = model.GetAchievementPoint(QuestCategory.synthesis);
            pointList.Add(new AchievementPoint(QuestCategory.synthesis, point));

            return pointList;
        }
    }



    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        model.QuestCountRefreshEvent -= OnAchievementProgressUpdate;
    }



    //---------------------------------------------------------------------
    //获取成就任务完成进度
    //---------------------------------------------------------------------
    public QuestProgress GetQuestProgress(int _id)
    {
        return model.GetQuestProgress(_id);
    }

    public int GetAchievementId(QuestContent _content)
    {
        return model.GetAchievementId(_content);
    }

    //---------------------------------------------------------------------
    //根据任务分类获得成就列表
    //---------------------------------------------------------------------
    public List<int> GetAchievementListByPart(QuestCategory _part)
    {
        // Copies the model's achievement quest ids, keeps those whose RefQuest category equals
        // _part and returns them sorted; a category with no entries gives an empty list, not null.
        List<int> notGetAwardList = new List<int>();
        notGetAwardList.AddRange(model.GetQuestList(QuestType.achievement));

        List<int> resultList = new List<int>();
        RefQuest refdata;
        for (int i = 0; i < notGetAwardList.Count; i++)
        {
            refdata = RefQuest.GetRefData(notGetAwardList[i]);
            if (refdata.category == _part)
            {
                resultList.Add(notGetAwardList[i]);
            }
        }
        if (resultList.Count > 0)
        {
            SortQuestList(resultList);
        }
        return resultList;
    }

    public List<int> GetOverCoverAchievementListByPart(QuestCategory _part)
    {
        List<int> notGetAwardList = new List<int>();
        // Same filter as GetAchievementListByPart, but drawn from the model's completed list and
        // also requiring IsOverCover to be true for the quest's content.
        notGetAwardList.AddRange(model.GetCompletedList(QuestType.achievement));

        List<int> resultList = new List<int>();
        RefQuest refdata;
        for (int i = 0; i < notGetAwardList.Count; i++)
        {
            refdata = RefQuest.GetRefData(notGetAwardList[i]);
            if (refdata.category == _part && IsOverCover(refdata.questContent))
            {
                resultList.Add(notGetAwardList[i]);
            }
        }
        if (resultList.Count > 0)
        {
            SortQuestList(resultList);
        }
        return resultList;
    }

    //---------------------------------------------------
    //收到服务器完成任务回复
    //---------------------------------------------------
    public void GetReward(int _questId, Action<bool> _callBack)
    {
        // The model answers through GetRewardCallBack, which raises the success event before
        // invoking this stored callback.
        getAwardCallBack = _callBack;
        model.RequestQuestReward(_questId, GetRewardCallBack);
    }

    //---------------------------------------------------
    //打开成就界面
    //---------------------------------------------------
    public void GetAchievementByPart(QuestCategory _part, Action<bool, QuestCategory> _callBack)
    {
        // When this flag is set, the caller is answered with true immediately and still receives a
        // second call when the new request returns.
        if(alreadyGetAchievement && _callBack != null)
        {
            _callBack(true, _part);
        }
        part = _part;
        getAchievementCallBack = _callBack;
        // The reply goes to GetAchievementCallBack, which passes on the result together with the
        // stored part.
        model.RequestAchievement(GetAchievementCallBack);
    }

    //---------------------------------------------------
    //打开成就总览界面
    //---------------------------------------------------
    public void GetAchievementPandect(Action<bool> _callBack)
    {
        // When the overview was already fetched successfully, the callback runs at once with true
        // and then again with the result of the fresh request sent below.
        if (alreadyGetPandect && _callBack != null)
        {
            _callBack(true);
        }
        getAchievementPandectCallBack = _callBack;
        model.RequestAchievementPandect(GetAchievementPandectCallBack);
    }

    //---------------------------------------------------
    //检查是否可以领取成就分数奖励
    //---------------------------------------------------
    public bool CanGetAchievementPointReward()
    {
        int currentPoint = model.CurrentAchievementPoint;
        int minPoint = model.nextAchievementPoint;
        return currentPoint >= minPoint;
    }

    //---------------------------------------------------
    //领取成就分数奖励是服务器回复
    //---------------------------------------------------
    public void GetAchievementPointReward(Action<bool> _callBack)
    {
        getAchievementPointRewardCallBack = _callBack;
        // The reply goes to GetAchievementPointRewardCallBack, which, like the quest reward path,
        // raises GetAwardSuccessEvent only on success.
        model.RequestAchievementPointAward(GetAchievementPointRewardCallBack);
    }

    //---------------------------------------------------
    //判断某一成就任务是否完成并领奖
    //---------------------------------------------------
    public bool IsOverCover(QuestContent _conent)
    {
        // Decided entirely by the model's IsAchievementCompleted for this content; SortQuestList
        // puts entries for which this is true last.
        return model.IsAchievementCompleted(_conent);
    }

    public void GotoCompleteAchievement(Action<QuestCategory> _callBack)
    {
        // Picks the first category with a completed entry, checked in the order battle, equipment,
        // explore, hero, synthesis. Failing that, it takes the first non-empty category, checked
        // battle, hero, explore, equipment, synthesis. Failing both, None is passed to the
        // callback.
        QuestCategory category = FindCompletedCategory();

        if(category == QuestCategory.None)
        {
            category = FindUnNullCategory();
        }

        if (_callBack != null)
        {
            _callBack(category);
        }
    }


    //---------------------------------------------------
    //获取服务器领取任务回复回调
    //---------------------------------------------------
    private void GetRewardCallBack(bool _isOk)
    {
        // The success event is raised only on success, but the stored callback gets the result
        // either way.
        if (_isOk)
        {
            if (GetAwardSuccessEvent != null)
            {
                GetAwardSuccessEvent();
            }
        }
        if (getAwardCallBack != null)
        {
            getAwardCallBack(_isOk);
        }
    }

    //---------------------------------------------------
    //获取服务器获得成就表回复回调
    //---------------------------------------------------
    private void GetAchievementCallBack(bool _isOk)
    {
        if (getAchievementCallBack != null)
        {
            getAchievementCallBack(_isOk, part);
        }
    }

    //---------------------------------------------------
    //获取服务器获得成就总览回复回调
    //---------------------------------------------------
    private void GetAchievementPandectCallBack(bool _isOk)
    {
        if (_isOk)
        {
            alreadyGetPandect = true;
        }
        if (getAchievementPandectCallBack != null)
        {
            getAchievementPandectCallBack(_isOk);
        }
    }


    private void GetAchievementPointRewardCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (GetAwardSuccessEvent != null)
            {
                GetAwardSuccessEvent();
            }
        }
        if (getAchievementPointRewardCallBack != null)
        {
            getAchievementPointRewardCallBack(_isOk);
        }
    }

    private QuestCategory FindCompletedCategory()
    {
        List<int> tempList = null;
        tempList = GetAchievementListByPart(QuestCategory.battle);
        if (HasAnyAchievementCompleted(tempList))
        {
            return QuestCategory.battle;
        }

        tempList = GetAchievementListByPart(QuestCategory.equipment);
        if (HasAnyAchievementCompleted(tempList))
        {
            return QuestCategory.equipment;
        }

        tempList = GetAchievementListByPart(QuestCategory.explore);
        if (HasAnyAchievementCompleted(tempList))
        {
            return QuestCategory.explore;
        }

        tempList = GetAchievementListByPart(QuestCategory.hero);
        if (HasAnyAchievementCompleted(tempList))
        {
            return QuestCategory.hero;
        }

        tempList = GetAchievementListByPart(QuestCategory.synthesis);
        if (HasAnyAchievementCompleted(tempList))
        {
            return QuestCategory.synthesis;
        }

        return QuestCategory.None;
    }

    private QuestCategory FindUnNullCategory()
    {
        List<int> tempList = null;
        tempList = GetAchievementListByPart(QuestCategory.battle);
        if (tempList != null && tempList.Count >= 1)
        {
            return QuestCategory.battle;
        }

        tempList = GetAchievementListByPart(QuestCategory.hero);
        if (tempList != null && tempList.Count >= 1)
        {
            return QuestCategory.hero;
        }

        tempList = GetAchievementListByPart(QuestCategory.explore);
        if (tempList != null && tempList.Count >= 1)
        {
            return QuestCategory.explore;
        }

        tempList = GetAchievementListByPart(QuestCategory.equipment);
        if (tempList != null && tempList.Count >= 1)
        {
            return QuestCategory.equipment;
        }

        tempList = GetAchievementListByPart(QuestCategory.synthesis);
        if (tempList != null && tempList.Count >= 1)
        {
            return QuestCategory.synthesis;
        }
        return QuestCategory.None;
    }


    private bool HasAnyAchievementCompleted(List<int> _achievementList)
    {
        // Null or an empty list gives false; otherwise the loop stops at the first id whose
        // progress reports IsCompleted.
        if (_achievementList == null)
        {
            return false;
        }
        for (int i = 0; i < _achievementList.Count; i++)
        {
            if (GetQuestProgress(_achievementList[i]).IsCompleted())
            {
                return true;
            }
        }
        return false;
    }

    private void OnAchievementProgressUpdate(QuestContent _content)
    {
        if (QuestProgressUpdateEvent != null)
        {
            QuestProgressUpdateEvent(_content);
        }
    }

    /// <summary>
    /// Sorts in place. Entries not yet IsOverCover come before those that are, then entries with
    /// completed progress before incomplete ones, then lower achievementPriority first, then higher
    /// id first.
    /// </summary>
    private void SortQuestList(List<int> _questList)
    {
        /// 1 已完成任务领取
        /// 10 进行中任务，按公布的优先级排序
        _questList.Sort( (a,b)=>{
            RefQuest q1 = RefQuest.GetRefData(a);
            RefQuest q2 = RefQuest.GetRefData(b);
            QuestProgress p1 = GetQuestProgress(a);
            QuestProgress p2 = GetQuestProgress(b);
            bool c1 = IsOverCover(q1.questContent);
            bool c2 = IsOverCover(q2.questContent);
            // c1 false with c2 true returns -1, placing a ahead of b.
            if(!c1)
            {
                if(c2)                
                    return -1;
            }
            if(c1 && !c2)
            {
                return 1;
            }

            if(p1.IsCompleted() && !p2.IsCompleted())
            {
                return -1;
            }
            if(!p1.IsCompleted() && p2.IsCompleted())
            {
                return 1;
            }
            // Example: two completed quests that are not IsOverCover, with priorities 2 and 5,
            // sort 2 first; with equal priority, ids 9 and 7 sort 9 first.
            if (q1.achievementPriority < q2.achievementPriority)
            {
                return -1;
            }
            else if (q1.achievementPriority > q2.achievementPriority)
            {
                return 1;
            }
            else
            {
                if (q1.id > q2.id)
                {
                    return -1;
                }
                else if (q2.id > q1.id)
                {
                    return 1;
                }
            }
            return 0;
        });
    }

    
}
