/*
 * Gives the boss invade team screen the view of a player who joined another player's team as an
 * assistant, in slot myIndex, which the code treats as 1 or 2. Team and boss data are read live
 * from the shared BossInvadeModel. Requests go to the model with a private callback. That callback
 * first runs the UI callback kept in a field and then, on success, raises this object's change
 * event. After RegNotify, model events are forwarded to this object's events until UnRegNotify
 * detaches them. Reward lists and today's bonus activity windows are built at construction, and
 * rewards are rebuilt after a successful purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static HeroModule;
using NetClient;

public class BITeammateBiz : CatBizBase
{
    /// <summary>
    /// Captured once from model.assistorIndex at construction. GetRelationRewardRate, BeginEditTeam
    /// and SetReady act only on slot 1 or 2 and fall through for any other value; SetReady, for
    /// example, then sees zero heroes and shows its tip.
    /// </summary>
    public readonly int myIndex;
    private BossInvadeModel model;
    private List<ActivityTime> activityTimeSet;
    public BITeammateBiz()
    {
        // The model must be fetched first: myIndex reads it, and RefreshRewards needs BossId,
        // BossLevel and the reward time counts from it. activityTimeSet stays null until
        // InitActivityTime runs, so the activity methods work only once construction finishes.
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        myIndex = model.assistorIndex;
        RefreshRewards();
        RegNotify();
        TimeUtil.RequestServerTime(null);
        InitActivityTime();
    }

    public event BITeamLeaderOperationHandler DestroyTeamEvent;
    /// <summary>
    /// These events carry a slot index. ChangeReadyEvent and ChangeHeroesEvent fire both for this
    /// player's own successful requests and for notifications forwarded from the model.
    /// </summary>
    public event BITeammateOperationHandler ChangeReadyEvent;
    public event BITeammateOperationHandler ChangeHeroesEvent;
    public event BITeammateOperationHandler JoinTeamEvent;
    public event BITeammateOperationHandler LeaveTeamEvent;
    public event BITeammateOperationHandler KickTeammateEvent;


    #region datas for UI

    public BITeammate TeamLeader { get { return model.teamLeader; } }

    public BITeammate Teammate01 { get { return model.teammate01; } }

    public BITeammate Teammate02 { get { return model.teammate02; } }

    /// <summary>
    /// Each access builds a new BIBattleTeam whose Heros is the teammate's own HeroList, not a
    /// copy, so edits to it reach the model's list. HeroList is null after BITeammate.Reset.
    /// </summary>
    public BIBattleTeam TeamLeaderHeroes
    {
        get
        {
            BITeammate leader = model.teamLeader;
            return new BIBattleTeam(leader.PlayerId, model.teamLeader.Power, model.teamLeader.HeroList);
        }
    }

    public BIBattleTeam TeammateHeroes01
    {
        get
        {
            BITeammate teammate01 = model.teammate01;
            return new BIBattleTeam(teammate01.PlayerId, model.teammate01.Power, model.teammate01.HeroList);
        }
    }

    public BIBattleTeam TeammateHeroes02
    {
        get
        {
            BITeammate teammate02 = model.teammate02;
            return new BIBattleTeam(teammate02.PlayerId, model.teammate02.Power, model.teammate02.HeroList);
        }
    }

    public int BossId { get { return model.assistBIData.BossId; } }

    public int BossLevel { get { return model.assistBIData.BossLevel; } }

    /// <summary>
    /// Measured against the local clock and truncated toward zero, so 90.7 seconds left gives 90;
    /// it goes negative once EndTime has passed.
    /// </summary>
    public int SecondLeft { get { return (int)(model.assistBIData.EndTime - DateTime.Now).TotalSeconds; } }

    /// <summary>
    /// Returns a new list on each access, so callers can't change the stored list, though the
    /// Reward objects inside are shared.
    /// </summary>
    public List<Reward> Rewards { get { return new List<Reward>(rewards); } }

    #endregion

    #region datas

    /// <summary>
    /// Each request keeps its UI callback in one field, so a second call before the reply
    /// overwrites the first callback. The fields are not cleared after they run.
    /// </summary>
    private Action<bool> beginEditTeamCallBack_UI;
    private Action<bool> setFormCallBack_UI;
    private Action<bool> setReadyCallBack_UI;
    private Action<bool> cancelReadyCallBack_UI;
    private Action<bool> leaveTeamCallBack_UI;
    private List<Reward> rewards;
    private Action<bool> buyRewardTimesCallBack;

    public int bossRewardBuyTimes { get { return model.bossBuyTimes; } }

    /// <summary>
    /// Reads the VIP table row for the current VIP level on every access.
    /// </summary>
    public int bossRewardCanBuyTimes { get { return RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value).bossPurchaseTimes; } }

    #endregion

    #region Activity Reward

    /// <summary>
    /// One bonus window on today's date, built by InitActivityTime.
    /// </summary>
    public struct ActivityTime
    {
        public DateTime start;
        public DateTime end;
        public ActivityTime(DateTime _start, DateTime _end)
        {
            start = _start;
            end = _end;
        }

        /// <summary>
        /// Seconds until end, truncated, or 0 once end is reached; the start time plays no part.
        /// </summary>
        public int GetRemainderSecond()
        {
            if (end > TimeUtil.GetCurrentTimeByClient())
            {
                return (int)((end - TimeUtil.GetCurrentTimeByClient()).TotalSeconds);
            }
            else
            {
                return 0;
            }
        }
    }

    #endregion

    #region Notify Method

    /// <summary>
    /// Must be paired with UnRegNotify, because the model's events hold delegates to this object.
    /// Calling RegNotify twice would deliver each notification twice.
    /// </summary>
    public void RegNotify()
    {
        model.JoinTeamEvent += AddTeammateNotify;
        model.LeaveTeamEvent += LeaveTeamNotify;
        model.ChangeReadyEvent += ChangeReadyNotify;
        model.ChangeHeroesEvent += ChangeFormNotify;
        model.KickTeammateEvent += KickTeammateNotify;
    }

    public void UnRegNotify()
    {
        model.JoinTeamEvent -= AddTeammateNotify;
        model.LeaveTeamEvent -= LeaveTeamNotify;
        model.ChangeReadyEvent -= ChangeReadyNotify;
        model.ChangeHeroesEvent -= ChangeFormNotify;
        model.KickTeammateEvent -= KickTeammateNotify;
    }

    #endregion

    #region Request Method

    /// <summary>
    /// Activity bonus plus relation bonus. Only the relation part is clamped, so the sum can exceed
    /// BossSocialCoefficientMax.
    /// </summary>
    public float GetRewardRate()
    {
        float pencent = 0;
        pencent += GetActivityRewardRate();
        pencent += GetRelationRewardRate();
        return pencent;
    }

    public float GetActivityRewardRate()
    {
        // Gives the configured event bonus while now is inside any window, else 0.
        float pencent = IsDuringActivity() ? RefGeneral.GetFloatValue("BossRewardFixEvent", 0) : 0;
        return pencent;
    }

    /// <summary>
    /// Walks the windows in list order and returns the seconds to the end of the first window that
    /// hasn't ended, whether or not it has started; 0 when every window is over or there are none.
    /// Example: with windows 12:00-13:00 and 18:00-19:00, at 14:00 it gives 5 hours, to 19:00.
    /// </summary>
    public int GetActivityRemainderSeconds()
    {
        int remainderSec = 0;
        for (int i = 0; i < activityTimeSet.Count; i++)
        {
            remainderSec = activityTimeSet[i].GetRemainderSecond();
            if (remainderSec > 0)
            {
                break;
            }
        }
        return remainderSec;
    }

    /// <summary>
    /// Seconds until a window starts. Before the last window's end, it uses the first window
    /// starting after now; inside the last window no start is ahead, so it returns 0. Example: with
    /// windows 12:00-13:00 and 18:00-19:00, at 14:00 it gives 4 hours.
    /// </summary>
    public int GetNextActivityRemainderSeconds()
    {
        int remainderSec = 0;
        DateTime now = TimeUtil.GetCurrentTimeByClient();
        bool beforeLastWindowEnd = false;
        beforeLastWindowEnd = (activityTimeSet.Count > 0) && (now < activityTimeSet[activityTimeSet.Count - 1].end);
        if (beforeLastWindowEnd)
        {
            for (int i = 0; i < activityTimeSet.Count; i++)
            {
                if (now < activityTimeSet[i].start)
                {
                    remainderSec = (int)((activityTimeSet[i].start - now).TotalSeconds);
                    break;
                }
            }
        }
        else if (activityTimeSet.Count > 0)
        {
            // After today's last window, counts toward the first start plus 1 day. Example:
            // first start 12:00 today and now 23:00 gives about 13 hours.
            remainderSec = (int)((new DateTime(activityTimeSet[0].start.Ticks + new TimeSpan(1, 0, 0, 0).Ticks) - now).TotalSeconds);
        }
        return remainderSec;
    }

    /// <summary>
    /// Both bounds are strict, so the exact start or end instant counts as outside.
    /// </summary>
    public bool IsDuringActivity()
    {
        DateTime now = TimeUtil.GetCurrentTimeByClient();
        bool inActivity = false;
        for (int i = 0; i < activityTimeSet.Count; i++)
        {
            if (now > activityTimeSet[i].start)
            {
                if (now < activityTimeSet[i].end)
                {
                    inActivity = true;
                    break;
                }
            }
        }
        return inActivity;
    }

    /// <summary>
    /// Relation is 1 friend, 2 guild, 3 both, as set in BITeammate. The leader always counts. Slot
    /// 1 adds Teammate02 and slot 2 adds Teammate01, so only the other players count. Example: with
    /// friend 0.1 and guild 0.15, a leader at 3 gives 0.25, and another teammate at 3 brings 0.5,
    /// which is clamped to BossSocialCoefficientMax, say 0.4.
    /// </summary>
    public float GetRelationRewardRate()
    {
        float finalRate = 0;
        finalRate += ((TeamLeader.Relation == 1) || (TeamLeader.Relation == 3)) ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0) : 0;
        finalRate += ((TeamLeader.Relation == 2) || (TeamLeader.Relation == 3)) ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0) : 0;
        // teammate 
        switch (myIndex)
        {
            case 1:
                finalRate += ((Teammate02.Relation == 1) || (Teammate02.Relation == 3)) ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0) : 0;
                finalRate += ((Teammate02.Relation == 2) || (Teammate02.Relation == 3)) ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0) : 0;
                break;
            case 2:
                finalRate += ((Teammate01.Relation == 1) || (Teammate01.Relation == 3)) ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0) : 0;
                finalRate += ((Teammate01.Relation == 2) || (Teammate01.Relation == 3)) ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0) : 0;
                break;
        }
        return Mathf.Clamp(finalRate, 0, RefGeneral.GetFloatValue("BossSocialCoefficientMax", 0.4f));
    }

    /// <summary>
    /// Pairs each lucky hero id from the model with this client's hero data from HeroModule and
    /// that hero's attack fix, keeping the model's order. An empty list gives an empty result.
    /// </summary>
    public List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> QueryLuckyHeroInfoList()
    {
        List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> luckyHeroInfos = new List<BossInvadeLuckyHeroBiz.LuckyHeroInfo>();
        List<BILuckyHero> luckyHeroList = model.LuckyHeroList;
        {
            BoHeroInfoStruct heroData;
            for (int i = 0; i < luckyHeroList.Count; i++)
            {
                BILuckyHero data = luckyHeroList[i];
                heroData = HeroModule.BizHero.GetBoHeroData(data.heroId);
                luckyHeroInfos.Add(new BossInvadeLuckyHeroBiz.LuckyHeroInfo(heroData, luckyHeroList[i].attackFix));
            }
        }

        return luckyHeroInfos;
    }

    /// <summary>
    /// Bought times plus the configured daily kill chances; for example, 2 bought and 3 daily give
    /// 5. RefreshRewards compares GetHasRewardTimes against this total.
    /// </summary>
    public int GetTotalRewardTimes()
    {
        int times = 0;
        times = model.bossBuyTimes + RefGeneral.GetIntValue("BossDailyKillChance", 0);
        return times;
    }

    public int GetHasRewardTimes()
    {
        int times = model.bossRewardTimes;
        return times;
    }

    /// <summary>
    /// If this player's slot is ready, only a cancel-ready request is sent and no form goes out in
    /// this call. Otherwise the local BossInvade attacker team's hero ids are sent as the form.
    /// Each path stores the UI callback in a different field.
    /// </summary>
    public void BeginEditTeam(Action<bool> _callBack)
    {
        bool haveToCancelReady = false;
        if (myIndex == 1)
        {
            BITeammate teammate = Teammate01;
            haveToCancelReady = teammate.Ready;
        }
        else if (myIndex == 2)
        {
            haveToCancelReady = Teammate02.Ready;
        }

        if (haveToCancelReady)
        {
            beginEditTeamCallBack_UI = _callBack;
            model.RequestCancelReady(CancelReadyForEditTeamCallBack);
        }
        else
        {
            setFormCallBack_UI = _callBack;
            int teamId = DungeonTeamIds.Get(EDungeonType.BossInvade, EDungeonTeamType.Attacker);
            List<int> heroIdList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId).HeroList;
            model.RequestSetForm(heroIdList, 0, SetFormCallBack);
        }
    }

    /// <summary>
    /// Checked locally before asking the server. With no heroes in this player's slot, whether the
    /// list is null or empty, a tip shows and _callBack is never called.
    /// </summary>
    public void SetReady(Action<bool> _callBack)
    {
        int heroCount = 0;
        if (myIndex == 1)
        {
            BIBattleTeam teammate01Heroes = TeammateHeroes01;
            heroCount = teammate01Heroes.Heros == null ? 0 : TeammateHeroes01.Heros.Count;
        }
        else if (myIndex == 2)
        {
            BIBattleTeam teammate02Heroes = TeammateHeroes02;
            heroCount = teammate02Heroes.Heros == null ? 0 : TeammateHeroes02.Heros.Count;
        }

        if (heroCount <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeWhileNoneHeroToSetReady"), 200, 1f);
            return;
        }

        setReadyCallBack_UI = _callBack;
        model.RequestSetReady(SetReadyCallBack);
    }

    public void CancelReady(Action<bool> _callBack)
    {
        cancelReadyCallBack_UI = _callBack;
        model.RequestCancelReady(CancelReadyCallBack);
    }

    public void LeaveTeam(Action<bool> _callBack)
    {
        leaveTeamCallBack_UI = _callBack;
        model.RequestLeaveTeam(LeaveTeamCallBack);
    }

    /// <summary>
    /// Returns true when the request was sent, not when the purchase succeeded; the result arrives
    /// later through _callBack. _errorId 1 means the bought count has reached the VIP allowance
    /// (e.g. 3 bought of 3), and no request is sent.
    /// </summary>
    public bool RequestBuyRewardTimes(Action<bool> _callBack, out int _errorId)
    {
        bool canBuy = false;
        _errorId = 0;
        if (bossRewardBuyTimes >= bossRewardCanBuyTimes)
        {
            _errorId = 1;
            canBuy = false;
        }
        else
        {
            buyRewardTimesCallBack = _callBack;
            model.RequestBuyRewardTimes(BuyRewardTimesCallBack);
            canBuy = true;
        }
        return canBuy;
    }

    #endregion

    #region CallBack

    /// <summary>
    /// Reports the cancel-ready result to the edit-team UI callback and, on success, raises
    /// ChangeReadyEvent for this player's slot.
    /// </summary>
    void CancelReadyForEditTeamCallBack(bool _isOk)
    {
        if (beginEditTeamCallBack_UI != null)
        {
            beginEditTeamCallBack_UI(_isOk);
        }

        if (_isOk && ChangeReadyEvent != null)
        {
            ChangeReadyEvent(myIndex);
        }
    }

    void SetReadyCallBack(bool _isOk)
    {
        if (setReadyCallBack_UI != null)
        {
            setReadyCallBack_UI(_isOk);
        }

        if (_isOk && ChangeReadyEvent != null)
        {
            ChangeReadyEvent(myIndex);
        }
    }

    void CancelReadyCallBack(bool _isOk)
    {
        if (cancelReadyCallBack_UI != null)
        {
            cancelReadyCallBack_UI(_isOk);
        }

        if (_isOk && ChangeReadyEvent != null)
        {
            ChangeReadyEvent(myIndex);
        }
    }

    /// <summary>
    /// On success only ChangeHeroesEvent fires, with this player's slot.
    /// </summary>
    void SetFormCallBack(bool _isOk, int _power)
    {
        if (setFormCallBack_UI != null)
        {
            setFormCallBack_UI(_isOk);
        }

        if (_isOk && ChangeHeroesEvent != null)
        {
            ChangeHeroesEvent(myIndex);
        }
    }

    /// <summary>
    /// Leaving raises no event here; only the UI callback learns the result.
    /// </summary>
    void LeaveTeamCallBack(bool _isOk)
    {
        if (leaveTeamCallBack_UI != null)
        {
            leaveTeamCallBack_UI(_isOk);
        }
    }

    /// <summary>
    /// Rewards are rebuilt before the UI callback runs, so after a successful purchase the callback
    /// already sees the new Rewards.
    /// </summary>
    void BuyRewardTimesCallBack(bool _ok)
    {
        if (_ok)
        {
            RefreshRewards();
        }

        if (buyRewardTimesCallBack != null)
        {
            buyRewardTimesCallBack(_ok);
        }
    }


    #endregion

    #region Notify

    /// <summary>
    /// The notify handlers re-raise model events on this object's events unchanged, passing the
    /// slot index through, so UI code subscribes here instead of on the model.
    /// </summary>
    void AddTeammateNotify(int _index)
    {
        if (JoinTeamEvent != null)
        {
            JoinTeamEvent(_index);
        }
    }

    void LeaveTeamNotify(int _index)
    {
        if (LeaveTeamEvent != null)
        {
            LeaveTeamEvent(_index);
        }
    }

    void KickTeammateNotify(int _index)
    {
        if (KickTeammateEvent != null)
        {
            KickTeammateEvent(_index);
        }
    }

    void ChangeReadyNotify(int _index)
    {
        if (ChangeReadyEvent != null)
        {
            ChangeReadyEvent(_index);
        }
    }

    void ChangeFormNotify(int _index)
    {
        if (ChangeHeroesEvent != null)
        {
            ChangeHeroesEvent(_index);
        }
    }

    #endregion


    #region help method

    /// <summary>
    /// Picks the guaranteed list once used reward times reach the total, otherwise the base list.
    /// For example, 5 used of 5 gives guaranteed rewards and 4 of 5 gives base rewards. Item and
    /// count lists are read by the same index, so each count list must be at least as long as its
    /// item list.
    /// </summary>
    private void RefreshRewards()
    {
        RefbossRaid data = RefbossRaid.GetRefData(BossId, BossLevel);
        rewards = new List<Reward>();
        Reward reward = null;

        if (GetHasRewardTimes() >= GetTotalRewardTimes())
        {
            for (int i = 0; i < data.guaranteedReward.Count; i++)
            {
                reward = new Reward();
                reward.ItemId = data.guaranteedReward[i];
                reward.Count = data.guaranteedRewardNum[i];

                rewards.Add(reward);
            }
        }
        else
        {
            for (int i = 0; i < data.baseReward.Count; i++)
            {
                reward = new Reward();
                reward.ItemId = data.baseReward[i];
                reward.Count = data.baseRewardNum[i];

                rewards.Add(reward);
            }
        }
    }

    /// <summary>
    /// Built once at construction on the client clock's date, so the windows stay on that day until
    /// a new object is made. An end of 1440 minutes lands on the following midnight.
    /// </summary>
    private void InitActivityTime()
    {
        activityTimeSet = new List<ActivityTime>();
        DateTime now = TimeUtil.GetCurrentTimeByClient();
        string fullTimeRange = RefGeneral.GetStringValue("BossRewardFixEventTime", string.Empty);

        // Expected format is "[start,end];[start,end]", with each value in minutes from midnight.
        // Example: "[720,780]" gives 12:00 to 13:00. A malformed entry makes int.Parse throw; an
        // empty string gives no windows. Windows are assumed to be in order, since the methods
        // above rely on the last one ending latest.
        string[] timeRanges = fullTimeRange.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < timeRanges.Length; i++)
        {
            timeRanges[i] = timeRanges[i].Replace("[", string.Empty);
            timeRanges[i] = timeRanges[i].Replace("]", string.Empty);
            string[] times = timeRanges[i].Split(',');
            DateTime startTime = new DateTime(now.Year, now.Month, now.Day) + new TimeSpan((int.Parse(times[0]) * TimeSpan.TicksPerMinute));
            DateTime endTime = new DateTime(now.Year, now.Month, now.Day) + new TimeSpan((int.Parse(times[1]) * TimeSpan.TicksPerMinute));
            activityTimeSet.Add(new ActivityTime(startTime, endTime));
        }
    }
    #endregion
}
