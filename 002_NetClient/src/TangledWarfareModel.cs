/*
 * Holds the client state of the melee activity: its weekly schedule and vigor cost read from the
 * general config table, plus the player's score, rank and weekly stats from the server. InitConfig
 * parses the schedule once and sets m_IsInited. After that, IsActivityStarted anchors the
 * configured minutes to the current client date on every read. Send_FreePvPQueryScene stores a
 * single pending callback, which OnRecv_FreePvPQueryScene fires once and then clears after copying
 * the reply into both this model and CharacterMgr. Init and Unit add and remove a reconnect
 * handler, and Unit also clears m_IsInited so the config is parsed again next time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NetClient;

public class TangledWarfareModel : IPersistent
{
    /// <summary>
    /// 活动是否开始
    /// </summary>
    private bool m_IsActivityStarted = true;

    /// <summary>
    /// 活动开启日期 周几
    /// </summary>
    private List<DayOfWeek> m_ActivityDays;

    /// <summary>
    /// 活动开始时间
    /// </summary>
    private DateTime m_BeginTime;

    /// <summary>
    /// 活动开始 时间 int 为general的时间转换 上层转换 如 12.5
    /// </summary>    
    private int m_IntBeginTime;

    /// <summary>
    /// 活动结束时间
    /// </summary>
    private DateTime m_EndTime;

    /// <summary>
    /// 活动结束 时间 int 为general的时间转换 上层转换 如 12.5
    /// </summary>
    private int m_IntEndTime;

    /// <summary>
    /// 需要体力值
    /// </summary>
    private int m_NeedVigor;

    /// <summary>
    /// 积分
    /// </summary>
    private int m_Score;

    /// <summary>
    /// 本周参与次数
    /// </summary>
    private int m_WeekJoinTimes;

    /// <summary>
    /// 本周击杀数量
    /// </summary>
    private int m_WeekKillCount;

    /// <summary>
    /// 段位称号
    /// </summary>
    private string m_RankTitle;

    /// <summary>
    /// 名次
    /// </summary>
    private int m_Ranking;

    /// <summary>
    /// 段位图片
    /// </summary>
    private string m_RankIcon;

    /// <summary>
    /// 劲敌勋章
    /// </summary>
    private int m_DuelistCoin;

    /// <summary>
    /// 活动时间和活动周几已经修改
    /// </summary>
    private bool m_IsInited;

    /// <summary>
    /// Leaves every field at its default; m_ActivityDays stays null until InitConfig gets past its
    /// two format checks.
    /// </summary>
    public TangledWarfareModel()
    {
       
    }

    /// <summary>
    /// 活动开启日期 周几
    /// </summary>
    public List<DayOfWeek> ActivityDays
    {
        get
        {
            return m_ActivityDays;
        }
    }


    /// <summary>
    /// 活动开始时间
    /// </summary>
    public DateTime BeginTime
    {
        get
        {
            // Holds the date of whichever came later, the last InitConfig or the last
            // IsActivityStarted read, because both write this field.
            return m_BeginTime;
        }
    }

    /// <summary>
    /// 活动开始 时间 int 为general的时间转换 上层转换 如 12.5
    /// </summary>    
    public int BegIntTimeInt
    {
        get
        {
            // Minutes after midnight, since InitConfig multiplies it by TimeSpan.TicksPerMinute;
            // 720 gives 12:00.
            return m_IntBeginTime;
        }
    }

    /// <summary>
    /// 活动结束时间
    /// </summary>
    public DateTime EndTime
    {
        get
        {
            return m_EndTime;
        }
    }

    /// <summary>
    /// 活动结束 时间 int 为general的时间转换 上层转换 如 12.5
    /// </summary>
    public int EndIntTime
    {
        get
        {
            return m_IntEndTime;
        }
    }

    /// <summary>
    /// 活动是否开始
    /// </summary>
    public bool IsActivityStarted
    {
        // True only when today is a configured day and the client time lies within [m_BeginTime,
        // m_EndTime], both ends inclusive. The comparison uses the configured times anchored to the
        // current client date. It throws if InitConfig has never succeeded, because m_ActivityDays
        // is null then.
        get
        {
            // Reset first so that a true left from an earlier read cannot survive on a day that is
            // not listed.
            m_IsActivityStarted = false;
            DateTime time = TimeUtil.GetCurrentTimeByClient();
            for (int i = 0; i < m_ActivityDays.Count; i++)
            {
                if (time.DayOfWeek == m_ActivityDays[i])
                {
                    m_IsActivityStarted = true;
                    break;
                }
            }

            if (m_IsInited)
            {
                // Anchoring on each read keeps the window on today's date: with 720 and 780 parsed
                // on Monday, a read on Tuesday at 12:30 compares against Tuesday 12:00–13:00, not
                // Monday's times.
                m_BeginTime = time.Date + new TimeSpan(m_IntBeginTime * TimeSpan.TicksPerMinute);
                m_EndTime = time.Date + new TimeSpan(m_IntEndTime * TimeSpan.TicksPerMinute);
            }

            if (time < m_BeginTime || time > m_EndTime)
            {
                m_IsActivityStarted = false; //当前日期不在活动开呢么时间段
            }

            return m_IsActivityStarted;
        }
    }

    /// <summary>
    /// 需要体力值
    /// </summary>
    public int NeedVigor
    {
        get
        {
            return m_NeedVigor;
        }
    }

    /// <summary>
    /// 积分
    /// </summary>
    public int Score
    {
        get
        {
            return m_Score;
        }
    }

    /// <summary>
    /// 本周参与次数
    /// </summary>
    public int WeekJoinTimes
    {
        get
        {
            return m_WeekJoinTimes;
        }
    }

    /// <summary>
    /// 本周击杀数量
    /// </summary>
    public int WeekKillCount
    {
        get
        {
            return m_WeekKillCount;
        }
    }

    /// <summary>
    /// 段位称号
    /// </summary>
    public string RankTitle
    {
        get
        {
            return m_RankTitle;
        }
    }

    /// <summary>
    /// 名次
    /// </summary>
    public int Ranking
    {
        get
        {
            return m_Ranking;
        }
    }

    /// <summary>
    /// 段位图片
    /// </summary>
    public string RankIcon
    {
        get
        {
            return m_RankIcon;
        }
    }

    /// <summary>
    /// 劲敌勋章
    /// </summary>
    public int DuelistCoin
    {
        get
        {
            return m_DuelistCoin;
        }
    }

    /// <summary>
    /// 活动时间和活动周几已经修改
    /// </summary>
    public void InitConfig()
    {
        // Parsing runs once; every early return below leaves m_IsInited false, so a later call
        // tries again.
        if (m_IsInited)
        {
            return;
        }

        // The expected shape is two bracketed lists joined by ';', such as "[1,3,5];[720,780]":
        // first the days of the week, then the begin and end in minutes after midnight.
        string general = RefGeneral.GetStringValue("MeleeBattleActivityTime", string.Empty);
        if (string.IsNullOrEmpty(general))
        {
            CatDebugger.LogError("查询5人混战活动是否开启 => general表配置有错. => 1");
            return;
        }
        
        // A value with fewer than two parts, such as one without ';', is logged and returns before
        // the day list is touched.
        string[] strPily = general.Split(';');
        if (null == strPily || strPily.Length < 2)
        {
            CatDebugger.LogError("查询5人混战活动是否开启 => general表配置有错. => 2");
            return;
        }
        //------------ init dayOfWeek ------------
        strPily[0] = strPily[0].Replace("[", string.Empty);
        strPily[0] = strPily[0].Replace("]", string.Empty);
        string[] strs = strPily[0].Split(',');
        if (null == m_ActivityDays)
        {
            m_ActivityDays = new List<DayOfWeek>();
        }
        // The same list object is reused, so clearing it drops days from an earlier parse before
        // it is refilled.
        m_ActivityDays.Clear();

        for(int i=0;i<strs.Length;i++)
        {
            int day = -1;
            // Each number is cast straight to DayOfWeek, where 0 is Sunday, so "1,3,5" yields
            // Monday, Wednesday and Friday. An entry that does not parse is logged and skipped,
            // and the loop goes on.
            if (int.TryParse(strs[i], out day))
            {
                m_ActivityDays.Add((DayOfWeek)day);
                CatDebugger.Log("配置5人混战开启日有: {0}", m_ActivityDays[m_ActivityDays.Count - 1]);
            }
            else
            {
                CatDebugger.LogError("查询5人混战活动是否开启 => general表配置有错. => 3");
            }
        }

        //------------ init time ------------
        strPily[1] = strPily[1].Replace("[", string.Empty);
        strPily[1] = strPily[1].Replace("]", string.Empty);
        string[] strArray = strPily[1].Split(',');
        DateTime time = TimeUtil.GetCurrentTimeByClient();
        // Only the first two numbers of the second part are read; a begin of 720 and an end of 780
        // give 12:00 and 13:00 on the current client date.
        m_IntBeginTime = int.Parse(strArray[0]);
        m_IntEndTime = int.Parse(strArray[1]);
        m_BeginTime = new DateTime(time.Year, time.Month, time.Day) + new TimeSpan(m_IntBeginTime * TimeSpan.TicksPerMinute);
        m_EndTime = new DateTime(time.Year, time.Month, time.Day) + new TimeSpan(m_IntEndTime * TimeSpan.TicksPerMinute);

        //------------ init vigor ------------
        m_NeedVigor = RefGeneral.GetIntValue("freePvPNeedVigor", 5);

        CatDebugger.Log("配置5人混战开启时间为: {0} - {1}", m_BeginTime.ToString(), m_EndTime.ToString());
        // Set last, so the flag is true only after the days, the times and the vigor cost have all
        // been written.
        m_IsInited = true;
    }

    /// <summary>
    /// 挑战状态
    /// </summary>
    public enum E_ChallengeStatu
    {
        /// <summary>
        /// Returned only when the activity window is open and current vigor is at least NeedVigor.
        /// </summary>
        Ok,
        /// <summary>
        /// 活动没开启
        /// </summary>
        NoStarted,
        /// <summary>
        /// 无体力
        /// </summary>
        NoEnergy,
    }

    /// <summary>
    /// 获取当前可挑战状态
    /// </summary>
    /// <returns></returns>
    public E_ChallengeStatu GetChallengeStatu()
    {
        // Reads the instance registered with PersistentMgr rather than this object, so the checks
        // use whatever model that manager holds.
        TangledWarfareModel _model = Singleton<PersistentMgr>.Instance.GetInterface<TangledWarfareModel>();
        // The schedule is checked before vigor, so a player outside the window who also lacks
        // vigor gets NoStarted, not NoEnergy.
        if (false == _model.IsActivityStarted)
        {
            return E_ChallengeStatu.NoStarted;
        }
        // The test is strictly less than: with a cost of 5, vigor 5 passes and vigor 4 returns
        // NoEnergy.
        if (Singleton<CurrencyMgr>.Instance.Vigor.Value < _model.NeedVigor)
        {
            return E_ChallengeStatu.NoEnergy;
        }
        return E_ChallengeStatu.Ok;
    }


    /// <summary>
    /// 请求自由战斗场景数据
    /// </summary>
    /// <param name="callBack"></param>
    public void Send_FreePvPQueryScene(Action<bool> callBack)
    {
        // Only one callback is held; a second request made before the reply replaces the first,
        // and only the later caller is notified.
        this.m_FreePvPQuerySceneCallBack = callBack;
        FreePvPQueryScene _proto = new FreePvPQueryScene();
        ProtoSend send = new ProtoSend(OutCodes.FreePvPQueryScene, MessageType.Request, 122, _proto);
        LogicSession.Instance.Send(send, OnRecv_FreePvPQueryScene);
    }

    /// <summary>
    /// The pending caller of Send_FreePvPQueryScene; it is cleared after it is invoked, so each
    /// reply notifies it once.
    /// </summary>
    private Action<bool> m_FreePvPQuerySceneCallBack;

    /// <summary>
    /// 请求自由战斗场景数据回调
    /// </summary>
    /// <param name="_send"></param>
    /// <param name="_recv"></param>
    private void OnRecv_FreePvPQueryScene(ProtoSend _send, ProtoRecv _recv)
    {
        // Reply codes other than the two handled here fall through, leaving the callback stored
        // and uncalled.
        switch (_recv.InCode)
        {
            case InCodes.FreePvPQuerySceneOk:
                FreePvPQuerySceneOk _Ok = new FreePvPQuerySceneOk();
                _recv.UnPack<FreePvPQuerySceneOk>(_Ok);

                // The chained assignments put the same reply values into both CharacterMgr's melee
                // fields and this model.
                Singleton<CharacterMgr>.Instance.MeleeBattleRank = this.m_Ranking = _Ok._my_rank;
                Singleton<CharacterMgr>.Instance.MeleeBattleWeekJoinTimes = this.m_WeekJoinTimes = (int)_Ok._free_pvp_play_times;
                Singleton<CharacterMgr>.Instance.MeleeBattleWeekKillNum = this.m_WeekKillCount = (int)_Ok._free_pvp_kill_times;
                Singleton<CharacterMgr>.Instance.MeleeBattleWeekScore = this.m_Score = (int)_Ok._free_pvp_score;
                this.m_DuelistCoin = (int)_Ok._duelist_coin;

                MeleeBattleModel model = Singleton<PersistentMgr>.Instance.GetInterface<MeleeBattleModel>();
                // The grading record is looked up for every rank, including 0, and it supplies the
                // icon in both branches below.
                RefFreePvPRankBonus _ref = model.GetGrading(this.m_Ranking);

                // Rank 0 means the player is not on the leaderboard. The title then becomes the
                // "OutLeaderboard" key, which the window passes through GameMessage.GetLang just
                // like a grade name.
                if (m_Ranking != 0)
                {
                    this.m_RankTitle = _ref.GradeName;
                }
                else
                {
                    this.m_RankTitle = "OutLeaderboard";
                }
                //get rank icon from _ref
                this.m_RankIcon = _ref.rankIcon;

                if (null != m_FreePvPQuerySceneCallBack)
                {
                    m_FreePvPQuerySceneCallBack(true);
                    m_FreePvPQuerySceneCallBack = null;
                }
                break;
            // A rejected request logs a warning and reports false, leaving the previous stats in
            // place.
            case InCodes.OpNg:
                CatDebugger.LogWarning("-------------- FreePvPQueryScene => OpNG");
                if (null != m_FreePvPQuerySceneCallBack)
                {
                    m_FreePvPQuerySceneCallBack(false);
                    m_FreePvPQuerySceneCallBack = null;
                }
                break;
        }
    }

    /// <summary>
    /// 是否正在请求服务器数据
    /// </summary>
    private bool m_IsQuering;

    /// <summary>
    /// Nothing in this class sets this true; OnReconnected sets it back to false whenever a session
    /// is built.
    /// </summary>
    public bool isQuering
    {
        get { return m_IsQuering; }
        set { m_IsQuering = value; }
    }

    /// <summary>
    ///model实例化
    /// </summary>
    public void Init()
    {
        // Must be paired with Unit, which removes this same handler.
        NetClient.LogicSession.Instance.RegSessionBuiltEvent(OnReconnected);
    }

    public void Unit()
    {
        NetClient.LogicSession.Instance.UnRegSessionBuiltEvent(OnReconnected);
        // Clearing the flag makes the next InitConfig reread the general table instead of
        // returning early.
        m_IsInited = false;
    }

    /// <summary>
    /// 服务器重连接回调
    /// </summary>
    private void OnReconnected()
    {
        this.isQuering = false;
    }
}
