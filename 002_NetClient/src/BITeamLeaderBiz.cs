/*
 * Team-leader logic for a boss-invade team. Team, boss and reward-count state is read from a
 * shared BossInvadeModel, and the model's join, leave, ready and hero-change notifications are
 * relayed through this object's own events. UI actions (kick, begin fight, query invitees, destroy
 * team, abandon, buy reward times) are forwarded to model requests. Each request stores its UI
 * callback in a field before calling the model, and a private handler later invokes it. The
 * constructor builds the reward list and today's activity windows, which feed the reward-rate
 * calculation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BITeamLeaderBiz : CatBizBase
{
    /// <summary>
    /// These are raised with the seat index the model reports. LeaveTeamEvent is also raised after
    /// a successful kick, with the index from the kick reply.
    /// </summary>
    public event BITeammateOperationHandler ChangeReadyEvent = null;
    public event BITeammateOperationHandler ChangeHeroesEvent = null;
    public event BITeammateOperationHandler JoinTeamEvent = null;
    public event BITeammateOperationHandler LeaveTeamEvent = null;

    /// <summary>
    /// Each action keeps one pending UI callback. A second request of the same kind before the
    /// reply replaces the first, and only the newer callback is invoked.
    /// </summary>
    System.Action<bool> kickTeammateCallBack_UI;
    System.Action<bool> refreshRewardsCallBack_UI;  
    System.Action<bool> beginFightCallBack_UI;
    System.Action<bool, List<BIInviteeData>> queryInviteeListCallBack_UI;
    System.Action<bool> destroyTeamCallBack_UI;
    System.Action<bool> buyRewardTimesCallBack;
    System.Action<bool> bossAbandonCallBack;

    /// <summary>
    /// One bonus window for the current day. GetRemainderSecond counts whole seconds until end by
    /// the client clock and returns 0 once end has passed; for example, end 20:00 and now 19:58:30
    /// gives 90.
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

        public int GetRemainderSecond()
        {
            if (end > TimeUtil.GetCurrentTimeByClient())
            {
                return (int)(end - TimeUtil.GetCurrentTimeByClient()).TotalSeconds;
            }

            return 0;
        }
    }

    /// <summary>
    /// Fetched once from PersistentMgr; every property and request below goes through it.
    /// </summary>
    BossInvadeModel model;

    /// <summary>
    /// Filled once by InitActivityTime in config order, with dates fixed to the day this object was
    /// constructed.
    /// </summary>
    List<ActivityTime> activityTimeSet;

    /// <summary>
    /// The model must be assigned first, because RefreshRewards reads BossId, BossLevel and reward
    /// counts from it.
    /// </summary>
    public BITeamLeaderBiz()
    {
        model = PersistentMgr.Instance.GetInterface<BossInvadeModel>();
        RefreshRewards();
        RegNotify();
        InitActivityTime();
    }

    public BITeammate TeamLeader
    {
        get
        {
            return model.teamLeader;
        }
    }

    public BITeammate Teammate01
    {
        get
        {
            return model.teammate01;
        }
    }

    public BITeammate Teammate02
    {
        get
        {
            return model.teammate02;
        }
    }

    /// <summary>
    /// Each read builds a fresh BIBattleTeam from the seat's player id, power and hero list.
    /// </summary>
    public BIBattleTeam TeamLeaderHeroes
    {
        get
        {
            BITeammate mate = model.teamLeader;
            return new BIBattleTeam(mate.PlayerId, model.teamLeader.Power, model.teamLeader.HeroList);
            
        }
    }

    public BIBattleTeam TeammateHeroes01
    {
        get
        {
            BITeammate mate = model.teammate01;
            return new BIBattleTeam(mate.PlayerId, model.teammate01.Power, model.teammate01.HeroList);
        }
    }

    public BIBattleTeam TeammateHeroes02
    {
        get
        {
            BITeammate mate = model.teammate02;
            return new BIBattleTeam(mate.PlayerId, model.teammate02.Power, model.teammate02.HeroList);
        }
    }

    public int BossId
    {
        get
        {
            return model.ownBIData.BossId;
        }
    }

    public int BossLevel
    {
        get
        {
            return model.ownBIData.BossLevel;
        }
    }

    /// <summary>
    /// There is no clamp, so this goes negative once the boss EndTime has passed.
    /// </summary>
    public int SecondLeft
    {
        get
        {
            TimeSpan ts = model.ownBIData.EndTime - DateTime.Now;
            return (int)ts.TotalSeconds;
        }
    }

    /// <summary>
    /// Returns a new list holding the same Reward objects, so adding or removing entries does not
    /// change the cached list.
    /// </summary>
    public List<Reward> Rewards
    {
        get
        {
            return new List<Reward>(rewards);
        }
    }

    public int bossRewardBuyTimes
    {
        get
        {
            return model.bossBuyTimes;
        }
    }

    /// <summary>
    /// The purchase cap comes from VIP reference data for the player's current VIP level.
    /// </summary>
    public int bossRewardCanBuyTimes
    {
        get
        {
            return RefVip.GetRefData(CharacterMgr.Instance.VipLevel.Value).bossPurchaseTimes;
        }
    }

    List<Reward> rewards;

    /// <summary>
    /// The constructor already calls this. Subscribing again without UnRegNotify would relay each
    /// model event twice.
    /// </summary>
    public void RegNotify()
    {
        model.JoinTeamEvent += AddTeammateNotify;
        model.LeaveTeamEvent += LeaveTeamNotify;
        model.ChangeReadyEvent += ChangeReadyNotify;
        model.ChangeHeroesEvent += ChangeFormNotify;
    }

    public void UnRegNotify()
    {
        model.JoinTeamEvent -= AddTeammateNotify;
        model.LeaveTeamEvent -= LeaveTeamNotify;
        model.ChangeReadyEvent -= ChangeReadyNotify;
        model.ChangeHeroesEvent -= ChangeFormNotify;
    }

    /// <summary>
    /// The activity and social parts are added without an overall cap. For example, an activity
    /// bonus of 0.2 plus a social bonus of 0.3 gives 0.5.
    /// </summary>
    public float GetRewardRate()
    {
        float rate = 0;

        //活动系数
        rate += GetActivityRewardRate();

        //社交系数
        rate += GetRelationRewardRate();

        return rate;
    }

    public float GetActivityRewardRate()
    {
        return IsDuringActivity() ? RefGeneral.GetFloatValue("BossRewardFixEvent", 0f) : 0;
    }

    /// <summary>
    /// Returns the seconds left in the first window, in list order, whose end is still ahead, even
    /// if it has not started yet. With windows 10:00–11:00 and 20:00–21:00 and now 15:00, the first
    /// gives 0 and the second gives 21600. An empty or fully past list gives 0.
    /// </summary>
    public int GetActivityRemainderSeconds()
    {
        int ret = 0;
        for (int i = 0; i < activityTimeSet.Count; i++)
        {
            ret = activityTimeSet[i].GetRemainderSecond();
            if (ret > 0)
            {
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// 距离下一倍率加成活动的时间
    /// </summary>
    /// <returns></returns>
    public int GetNextActivityRemainderSeconds()
    {
        int ret = 0;
        DateTime now = TimeUtil.GetCurrentTimeByClient();

        bool haveNext = false;
        // A next window can exist only if the last window's end is still ahead. In that case the
        // loop returns the seconds to the first start after now, or 0 when now is already inside
        // the last window. When every window is over, the else branch counts to the first window's
        // start tomorrow: first start 10:00 and now 22:00 gives 43200.
        haveNext = activityTimeSet.Count > 0 && now < activityTimeSet[activityTimeSet.Count - 1].end;

        if (haveNext)
        {
            DateTime lastStartTime = activityTimeSet.Count > 0 ? activityTimeSet[0].start : DateTime.Now;
            DateTime targetTime = lastStartTime;
      
            for (int i = 0;  i < activityTimeSet.Count;  i++)
            {
                if (now < activityTimeSet[i].start)
                {
                    targetTime = activityTimeSet[i].start;
                    TimeSpan ts = targetTime - now;
                    ret = (int)ts.TotalSeconds;
                    break;
                }
            }
        }
        else if (activityTimeSet.Count > 0)
        {
            //无活动戴相时间，则显示室距离明天第一个活动时间
            ret = (int)((activityTimeSet[0].start + new TimeSpan(TimeSpan.TicksPerDay)) - now).TotalSeconds;
        }

        return ret;
    }

    /// <summary>
    /// Both bounds are strict, so the exact start or end instant does not count as inside a window.
    /// </summary>
    public bool IsDuringActivity()
    {
        DateTime now = TimeUtil.GetCurrentTimeByClient();
        bool isBetween = false;
        for (int i = 0; i <  activityTimeSet.Count; i++)
        {
            if (now > activityTimeSet[i].start)
            {
                if (now < activityTimeSet[i].end)
                {
                    isBetween = true;
                    break;
                }
            }
        }

        return isBetween;      
    }

    /// <summary>
    /// Only occupied seats (PlayerId &gt; 0) contribute. Relation 1 or 3 adds the friend bonus, and
    /// 2 or 3 adds the guild bonus, so 3 earns both. With a friend bonus of 0.1 and a guild bonus
    /// of 0.15, teammates with relations 3 and 1 sum to 0.35. The result is clamped to [0,
    /// BossSocialCoefficientMax], which defaults to 0.4.
    /// </summary>
    public float GetRelationRewardRate()
    {
        float relationRate = 0;

        if (Teammate01.PlayerId > 0)
        {
            relationRate += Teammate01.Relation == 1 || Teammate01.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0f) : 0;
            relationRate += Teammate01.Relation == 2 || Teammate01.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0f) : 0;
        }

        if (Teammate02.PlayerId > 0)
        {
            relationRate += Teammate02.Relation == 1 || Teammate02.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixFriend", 0f) : 0;
            relationRate += Teammate02.Relation == 2 || Teammate02.Relation == 3 ? RefGeneral.GetFloatValue("BossRewardFixGuild", 0f) : 0;
        }

        return Mathf.Clamp(relationRate, 0, RefGeneral.GetFloatValue("BossSocialCoefficientMax", 0.4f));
    }

    /// <summary>
    /// Pairs each lucky hero's hero data with its attackFix, in the model's list order.
    /// </summary>
    public List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> QueryLuckyHeroInfoList()
    {
        List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> infoList = new List<BossInvadeLuckyHeroBiz.LuckyHeroInfo>();

        List<BILuckyHero> list = model.LuckyHeroList;

        HeroModule.BoHeroInfoStruct boHeroInfoStruct;
        for (int i = 0; i <  list.Count; i++)
        {
            BILuckyHero data = list[i];
            boHeroInfoStruct = HeroModule.BizHero.GetBoHeroData(data.heroId);
            infoList.Add(new BossInvadeLuckyHeroBiz.LuckyHeroInfo(boHeroInfoStruct, list[i].attackFix));
        }

        return infoList;
    }

    /// <summary>
    /// Purchased times plus the configured daily kill chances; RefreshRewards compares this against
    /// times already rewarded.
    /// </summary>
    public int GetTotalRewardTimes()
    {
        int ret = 0;
        ret = model.bossBuyTimes + RefGeneral.GetIntValue("BossDailyKillChance", 0);
        return ret;
    }

    public int GetHasRewardTimes()
    {
        int ret = model.bossRewardTimes ;
        return ret;
    }

    /// <summary>
    /// No server call is made; the callback receives true synchronously.
    /// </summary>
    public void BeginEditTeam(System.Action<bool> _callBack)
    {
        bool isOk = true;
        if (_callBack != null)
        {
            _callBack(isOk);
        }
    }

    /// <summary>
    /// Index 1 or 2 selects the seat, and any other index is logged. The UI callback is stored and
    /// the kick is requested only when the player confirms the dialog. Cancel returns without ever
    /// invoking _callBack.
    /// </summary>
    public void KickTeammate(int _index, System.Action<bool> _callBack)
    {
        string playName;
        int playerId = 0;
        playName = string.Empty;
        if (_index == 1)
        {
            playerId = model.teammate01.PlayerId;
            BITeammate mate = model.teammate01;
            playName = mate.Name;
        }
        else if (_index == 2)
        {
            playerId = model.teammate02.PlayerId;
            playName = model.teammate02.Name;
        }
        else
        {
            CatDebugger.Log(string.Format("Error index:{0}", _index));
        }

        GameMessage.ConfirmCancelBox(string.Format(GameMessage.GetLang("BossInvadeKickMateTip"), playName), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate ()
        {
            return;
        }, delegate () 
        {
            kickTeammateCallBack_UI = _callBack;
            model.RequestKickTeammate(playerId, OnKickTeammateCallBack);
        }
        , string.Empty, false);
    }

    /// <summary>
    /// 一键开始
    /// </summary>
    public void BeginFight(System.Action<bool> _callBack)
    {
        bool bAllReady = true;
        // This starts true and is cleared by any occupied seat, so it stays true only when both
        // teammate seats are empty.
        bool isHaveEmptySeat = true;
        bool isHeroesEmpty = false;

        BIBattleTeam at = TeamLeaderHeroes;
        // The checks run in order: the leader must have heroes, then every occupied seat must be
        // ready, then an entirely empty team needs confirmation. Each failed check returns without
        // calling _callBack.
        if (at.Heros == null || TeamLeaderHeroes.Heros.Count <= 0)
            isHeroesEmpty = true;

        if (isHeroesEmpty)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeWhileNoneHeroToBeginFight"), 200, 1);
            return;
        }

        if (Teammate01.PlayerId > 0)
        {
            isHaveEmptySeat = false;

            BITeammate mate = Teammate01;
            if (!mate.Ready)
            {
                bAllReady = false;
            }
        }

        if (Teammate02.PlayerId > 0)
        {
            isHaveEmptySeat = false;
            if (!Teammate02.Ready)
            {
                bAllReady = false;
            }
        }

        if (!bAllReady)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeNotAllReadyTip"), 200, 1);
            return;
        }

        // Starting alone goes through the confirm box. The callback is stored only on Confirm, and
        // the request is sent from there.
        if (isHaveEmptySeat)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeLackOfTeammates"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate()
            {
                return;
            }, delegate ()
            {
                beginFightCallBack_UI = _callBack;
                model.RequestBeginFight(OnBeginFightCallBack);
            }
            , string.Empty, false);
            return;
        }

        // At least one teammate is present and all are ready, so the fight is requested
        // immediately.
        beginFightCallBack_UI = _callBack;
        model.RequestBeginFight(OnBeginFightCallBack);
    }

    public void QueryInviteeList(System.Action<bool, List<BIInviteeData>> _callBack)
    {
        queryInviteeListCallBack_UI = _callBack;
        model.RequestQueryInviteeList(OnQueryInviteeListCallBack);
    }

    public void DestroyTeam(System.Action<bool> _callBack)
    {
        destroyTeamCallBack_UI = _callBack;
        model.RequestDestroyTeam(OnDestroyTeamCallBack);
    }

    public void RequestBossAbandon(System.Action<bool> _callBack)
    {
        bossAbandonCallBack = _callBack;
        model.RequestLeaveBossFight(BossAbandonCallBack);
    }
    
    /// <summary>
    /// 请求购买奖励次数
    /// </summary>
    /// <param name="_callBack"></param>
    /// <returns>返回true表示请求发送成功，返回false表示已达购买上线</returns>
    public bool RequestBuyRewardTimes(System.Action<bool> _callBack, out int _errorId)
    {
        // True means only that the request was sent; the purchase result arrives later through
        // _callBack. At the cap, _errorId is 1, no request is made and the callback is never
        // invoked.
        bool succecss = false;
        _errorId = 0;

        if (bossRewardBuyTimes >= bossRewardCanBuyTimes)
        {
             _errorId = 1;
            succecss = false;
        }
        else
        {
            buyRewardTimesCallBack = _callBack;
            model.RequestBuyRewardTimes(BuyRewardTimesCallBack);
            succecss = true;
        }

        return succecss;
    }

    void BossAbandonCallBack(bool _ok)
    {
        if (_ok)
        {
           
        }
        if (bossAbandonCallBack != null)
        {
            bossAbandonCallBack(_ok);
        }
    }

    /// <summary>
    /// On success the model events are unhooked, so this object stops relaying team changes for the
    /// destroyed team.
    /// </summary>
    void OnDestroyTeamCallBack(bool _isOk)
    {
        if (_isOk)
        {
            UnRegNotify();
        }

        if (destroyTeamCallBack_UI != null)
        {
            destroyTeamCallBack_UI.Invoke(_isOk);
        }
    }

    void OnGlobalInviteJoinCallBack(bool _isOk)
    {
    }

    /// <summary>
    /// On success LeaveTeamEvent is raised first, then the UI callback runs whether or not the kick
    /// succeeded.
    /// </summary>
    void OnKickTeammateCallBack(bool _isOk, int _index)
    {
        if(_isOk)
        {
            if (LeaveTeamEvent != null)
            {
                LeaveTeamEvent(_index);
            }
            else
            {
                CatDebugger.Log(string.Format("Error PlayerId:{0}", _index));
            }
        }

        if (kickTeammateCallBack_UI != null)
        {
            kickTeammateCallBack_UI.Invoke(_isOk);
        }
    }

    void OnBeginFightCallBack(bool _isOk)
    {
        if (_isOk)
        { 
        }

        if(beginFightCallBack_UI != null)
        {
            beginFightCallBack_UI.Invoke(_isOk);
        } 
    }

    void OnQueryInviteeListCallBack(bool _isOk, List<BIInviteeData> _inviteeList)
    {
        if(_isOk)
        {
            
        }

        if (queryInviteeListCallBack_UI != null)
        {
            queryInviteeListCallBack_UI.Invoke(_isOk, _inviteeList);
        }
    }

    /// <summary>
    /// A successful purchase raises the total reward times, which can move the reward list from the
    /// guaranteed set back to the base set. The list is therefore rebuilt before the UI is told.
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

    /// <summary>
    /// The four notify handlers forward the model's seat index unchanged to this object's matching
    /// event, doing nothing when there are no subscribers.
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

    /// <summary>
    /// Reward times already used at or above the total select the guaranteed rewards; otherwise the
    /// base rewards are used. Item ids and counts are parallel lists matched by index: baseReward
    /// [A, B] with baseRewardNum [5, 1] gives A×5 and B×1.
    /// </summary>
    void RefreshRewards()
    {
        RefbossRaid boss = RefbossRaid.GetRefData(BossId, BossLevel);
        rewards = new List<Reward>();
        Reward reward = null;

        if (GetHasRewardTimes() >= GetTotalRewardTimes())
        {
            for (int i = 0; i <boss.guaranteedReward.Count ; i++)
            {
                reward = new Reward();
                reward.ItemId = boss.guaranteedReward[i];
                reward.Count = boss.guaranteedRewardNum[i];
                rewards.Add(reward);
            }
        }
        else
        {
            for (int i = 0; i < boss.baseReward.Count; i++)
            {
                reward = new Reward();
                reward.ItemId = boss.baseReward[i];
                reward.Count = boss.baseRewardNum[i];
                rewards.Add(reward);
            }
        }
       
    }

    /// <summary>
    /// 初始化活动时间段
    /// </summary>
    void InitActivityTime()
    {
        // The config holds ';'-separated entries such as "[600,660];[1200,1260]". Brackets are
        // stripped and each pair is read as minutes after today's midnight, giving 10:00–11:00 and
        // 20:00–21:00. An entry without a comma or with a non-numeric part throws during parsing.
        activityTimeSet = new List<ActivityTime>();
        DateTime now = TimeUtil.GetCurrentTimeByClient();
        string str = RefGeneral.GetStringValue("BossRewardFixEventTime", string.Empty);
        string[] str_arr = str.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < str_arr.Length; i++)
        {
            str_arr[i] = str_arr[i].Replace("[", string.Empty);
            str_arr[i] = str_arr[i].Replace("]", string.Empty);
            string[] child_strArr = str_arr[i].Split(new char[]{','});
            DateTime start = new DateTime(now.Year, now.Month, now.Day) + new TimeSpan(int.Parse(child_strArr[0]) * TimeSpan.TicksPerMinute);
            DateTime end = new DateTime(now.Year, now.Month, now.Day) + new TimeSpan(int.Parse(child_strArr[1]) * TimeSpan.TicksPerMinute);
            activityTimeSet.Add(new ActivityTime(start, end));
        }
    }
}
