/*
 * Static time helpers that format second counts as clock strings or localized phrases, convert
 * between local DateTime values and epoch-based numbers, and keep a copy of the server clock.
 * RequestServerTime stores the caller's callback, notes the send moment and sends a GetServerTime
 * request. OnRecv_ServerTime fills the shared static fields serverTime, curTimeBase,
 * serverTimeZone and IsRUTimeZoneOffSet, then calls the stored callback once and clears it.
 * GetCurrentTimeByClient and GetDataTime read those fields, so their results only reflect the
 * server after a successful reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimeUtil
{
    //服务端的时间
    public static DateTime  serverTime      = new DateTime();

    //开始收到服务端时间的时间基点
    public static float     curTimeBase = 0;

    /// <summary>
    /// Value of realtimeSinceStartup when the request is sent; the reply handler uses it to push
    /// serverTime forward by the round-trip time.
    /// </summary>
    public static float localTimeBefore = 0;

    /// <summary>
    /// Passed through TimeZone.CurrentTimeZone.ToLocalTime to give the epoch base used by FromUTC,
    /// ToUTC, GetNowTimeMs and GetTodayZeroClock.
    /// </summary>
    public static DateTime dt_1970 = new DateTime(1970, 1, 1);
    public static DateTime dt_2014 = new DateTime(2014, 1, 1, 0, 0, 0, 0); //服务器2014年1月1号0时0分

    /// <summary>
    /// Server zone hours minus the hours part of the local UTC offset; with a server zone of 8 and
    /// a local offset of +3h it becomes 5.
    /// </summary>
    public static int serverTimeZone = 0;
    /// <summary>
    /// Set only from the server reply; when true, GetDataTime subtracts one hour.
    /// </summary>
    public static bool IsRUTimeZoneOffSet = false;

    /// <summary>
    /// 得到现在的时间和日期
    /// </summary>
    /// <returns></returns>
    public static string GetNowTimeString()
    {
        // Uses the local machine clock, 24-hour, e.g. "14:05:09.123".
        return DateTime .Now .ToString ("HH:mm:ss.fff");
    }

    public static DateTime FromUTC(long utc)
    {
        DateTime time = DateTime.MinValue;
        // The argument counts milliseconds from the epoch base, so FromUTC(GetNowTimeMs()) is
        // roughly the current local time.
        time = TimeZone.CurrentTimeZone.ToLocalTime(dt_1970).AddMilliseconds(utc);
        return time;
    }

    public static int ToUTC(DateTime time) {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(dt_1970);
        // Returns whole seconds, truncated by the int cast, while FromUTC takes milliseconds.
        return (int)(time.Subtract(startTime)).TotalSeconds;
    }

    public static long GetNowTimeMs()
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(dt_1970);
        TimeSpan runtime = DateTime.Now.Subtract(startTime);
        return (long)runtime.TotalMilliseconds;
    }

    public static long GetTodayZeroClock()
    {
        DateTime now = DateTime.Now;
        // Both today's date and the 1970 base go through the same conversion, so when the offset
        // is equal for both dates it cancels and the result is milliseconds from 1970-01-01 to
        // today's date at 00:00.
        DateTime localDt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(now.Year, now.Month, now.Day));
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(dt_1970);
        TimeSpan runtime = localDt.Subtract(startTime);
        return (long)runtime.TotalMilliseconds;
    }

    /// <summary>
    /// 秒为单位，
    /// </summary>
    /// <param name="_seconds"></param>
    /// <returns></returns>
    public static string ConvertSecondsToFormatStringHM(int _seconds)
    {
        // Hours are not wrapped at 24 but minutes wrap at 60: 3725 gives "01:02" and 90000 gives
        // "25:00".
        int hours = _seconds / 3600;
        int minutes = (_seconds / 60) % 60;
        return StringUtil.StringBuild(hours.ToString("D2"), ":", minutes.ToString("D2"));
    }

    /// <summary>
    /// 秒为单位，
    /// </summary>
    /// <param name="_seconds"></param>
    /// <returns></returns>
    public static string ConvertSecondsToFormatStringHMS(int _seconds)
    {
        int hours = _seconds / 3600;
        int minutes = (_seconds / 60) % 60;
        // 3725 gives "01:02:05"; "D2" only pads, so 360000 seconds gives "100:00:00".
        int seconds = _seconds % 60;
        return StringUtil.StringBuild(hours.ToString("D2"), ":", minutes.ToString("D2"), ":", seconds.ToString("D2"));
    }

    /// <summary>
    /// 输入秒数转化时间
    /// </summary>
    /// <param name="_seconds"></param>
    /// <returns></returns>
    public static string ConvertSecondsToFormatStringDHMS(int _seconds)
    {
        // Hours here are taken after removing whole days: 90061 gives days 1 and "01:01:01",
        // prefixed by the MonthCardTime text filled with the day count.
        int days = _seconds / (24 * 3600);
        int hours = (_seconds % (24 * 3600)) / 3600;
        int minutes = (_seconds / 60) % 60;
        int seconds = _seconds % 60;
        if (days > 0)
        {
            string lang = GameMessage.GetLang("MonthCardTime", new object[] { days });
            return StringUtil.StringBuild(lang, "  ", hours.ToString("D2"), ":", minutes.ToString("D2"), ":", seconds.ToString("D2"));
        }
        return StringUtil.StringBuild(hours.ToString("D2"), ":", minutes.ToString("D2"), ":", seconds.ToString("D2"));
    }
    

    /// <summary>
    /// 秒为单位，
    /// </summary>
    /// <param name="_seconds"></param>
    /// <returns></returns>
    public static string ConvertSecondsToFormatStringMS(int _seconds)
    {
        // Hours are dropped entirely, so 3725 gives "02:05".
        int minutes = (_seconds / 60) % 60;
        int seconds = _seconds % 60;
        return StringUtil.StringBuild(minutes.ToString("D2"), ":", seconds.ToString("D2"));
    }

    /// <summary>
    /// 秒为单位，
    /// </summary>
    /// <param name="_seconds"></param>
    /// <returns></returns>
    public static string ConvertSecondsToString(int _seconds)
    {
        // Returns only the largest non-zero unit, truncated: 7200 gives "2" plus the Hour text, 90
        // gives "1" plus the Minute text, 0 gives "0" plus the Second text.
        int days = _seconds / (24 * 3600);
        if (days > 0)
        {
            return StringUtil.StringBuild(days, GameMessage.GetLang("Day"));
        }
        int hours = _seconds / 3600;
        if (hours > 0)
        {
            return StringUtil.StringBuild(hours, GameMessage.GetLang("Hour"));
        }
        int minutes = (_seconds / 60) % 60;
        if (minutes > 0)
        {
            return StringUtil.StringBuild(minutes, GameMessage.GetLang("Minute"));
        }
        int seconds = _seconds % 60;
        return StringUtil.StringBuild(seconds, GameMessage.GetLang("Second"));
    }

    /// <summary>
    /// 秒为单位，
    /// </summary>
    /// <param name="_seconds"></param>
    /// <returns></returns>
    public static string ConvertOffLineTimeString(int _seconds)
    {
        string info = string.Empty;
        // Hours and minutes are totals, not remainders, and their tests are "> 1": 5400 seconds
        // lands in the minutes branch as 90, and anything under 120 seconds uses OfflineTimeTips_1
        // with no number.
        int days = _seconds / (24 * 3600);
        int hours = _seconds / 3600;
        int minutes = _seconds / 60;
        if (days > 0)
            info = string.Format(GameMessage.GetLang("OfflineTimeTips_4"), days);
        else if (hours > 1)
            info = string.Format(GameMessage.GetLang("OfflineTimeTips_3"), hours);
        else if (minutes > 1)
            info = string.Format(GameMessage.GetLang("OfflineTimeTips_2"), minutes);
        else
            info = GameMessage.GetLang("OfflineTimeTips_1");
        return info;
 
    }

    //将Int时间转化为日期
    public static DateTime GetDataTime(int time)
    {
        // Counts seconds from 2014-01-01 00:00 with no time zone conversion; 86400 gives
        // 2014-01-02 00:00, or 2014-01-01 23:00 when IsRUTimeZoneOffSet is set.
        TimeSpan span = new TimeSpan(0, 0, time);
        DateTime dt = dt_2014.Add(span);

        if (IsRUTimeZoneOffSet)
        {
            dt = dt.AddHours(-1);
        }

        return dt;
    }


    //获取格式化时间
    public static string GetNormTimeFormat(DateTime _datetime)
    {
        // Year is not padded, month and day are: e.g. "2014.01.02".
        return StringUtil.StringBuild(_datetime.Year.ToString(), ".", _datetime.Month.ToString("D2"), ".", _datetime.Day.ToString("D2"));
    }

    /// <summary>
    /// 时间相差 秒
    /// </summary>
    public static double GetDeltaTimeInSeconds(DateTime time1, DateTime time2)
    {
        // Positive when time1 is later than time2.
        TimeSpan t = time1 - time2;

        return t.TotalSeconds;
    }

    /// <summary>
    /// 秒为单位，（X天）00:00:00
    /// </summary>
    /// <param name="_seconds"></param>
    /// <returns></returns>
    public static string ConvertSecondsToStringByActivity(int _seconds)
    {
        string info = string.Empty;

        int days = _seconds / (24 * 3600);
        // Hours wrap at 24 here; 90061 gives "1" plus the Day text followed by " 01:01:01", unlike
        // ConvertSecondsToFormatStringDHMS, which uses the MonthCardTime text.
        int hours = (_seconds / 3600) % (24);
        int minutes = (_seconds / 60) % 60;
        int seconds = _seconds % 60;

        if (days > 0)
        {
            info = StringUtil.StringBuild(days.ToString(), GameMessage.GetLang("Day"), " ", hours.ToString("D2"), ":", minutes.ToString("D2"), ":", seconds.ToString("D2"));
        }
        else
        {
            info = StringUtil.StringBuild(hours.ToString("D2"), ":", minutes.ToString("D2"), ":", seconds.ToString("D2"));
        }
        return info;
    }

    /// <summary>
    /// 1260,1320 => 21:00 - 22:00
    /// </summary>
    /// <returns></returns>
    public static string GetBeginAndEndTime(int beginTime, int endTime)
    {
        System.Text.StringBuilder time = new System.Text.StringBuilder();
        
        //开始时间
        int beginMin = beginTime / 60;
        // Input is split by 60 into a left and a right field: 1260 gives 21 and 0, printed
        // "21:00".
        int beginSec = beginTime - beginMin * 60;

        //结束时间
        int endMin = endTime / 60;
        int endSec = endTime - endMin * 60;

        // Zero padding is added by hand only below 10; values of 100 or more print every digit.
        if (beginMin < 10)
            time.Append(0);
        time.Append(beginMin); time.Append(":");
        if (beginSec < 10)
            time.Append(0);
        time.Append(beginSec);

        time.Append(" - ");

        if (endMin < 10)
            time.Append(0);
        time.Append(endMin); time.Append(":");
        if (endSec < 10)
            time.Append(0);
        time.Append(endSec);

        return time.ToString();
    }

    public static string CovertDayOfWeekToString(List<DayOfWeek> dayofWeek)
    {
        System.Text.StringBuilder week = new System.Text.StringBuilder();
        
        // Seven or more entries, duplicates included, return the single Win_MeleeBattlePage_14
        // text; a null list throws on Count.
        if (dayofWeek.Count < 7)
        {
            for (int i = 0; i < dayofWeek.Count; i++)
            {
                // Entries keep their given order; a value outside the seven cases appends nothing
                // but still gets a separator.
                switch (dayofWeek[i])
                {
                    case DayOfWeek.Monday:
                        week.Append(GameMessage.GetLang("Win_MeleeBattlePage_07"));
                        break;
                    case DayOfWeek.Tuesday:
                        week.Append(GameMessage.GetLang("Win_MeleeBattlePage_08"));
                        break;
                    case DayOfWeek.Wednesday:
                        week.Append(GameMessage.GetLang("Win_MeleeBattlePage_09"));
                        break;
                    case DayOfWeek.Thursday:
                        week.Append(GameMessage.GetLang("Win_MeleeBattlePage_10"));
                        break;
                    case DayOfWeek.Friday:
                        week.Append(GameMessage.GetLang("Win_MeleeBattlePage_11"));
                        break;
                    case DayOfWeek.Saturday:
                        week.Append(GameMessage.GetLang("Win_MeleeBattlePage_12"));
                        break;
                    case DayOfWeek.Sunday:
                        week.Append(GameMessage.GetLang("Win_MeleeBattlePage_13"));
                        break;
                }

                // Comma with no space, only between entries.
                if (i < dayofWeek.Count - 1)
                {
                    week.Append(",");
                }
            }

            return week.ToString();
        }
        else
            return GameMessage.GetLang("Win_MeleeBattlePage_14");
    }

    //---------------相关服务器接口----------------------------

    /// <summary>
    /// 请求服务端时间 并 缓存到本地
    /// </summary>
    /// <param name="_callBack"></param>
    public static void RequestServerTime(Action<bool> _callBack)
    {
        // Only one callback is held, so a second call before the reply arrives replaces the first
        // one.
        getServerTimeCallBack = _callBack;        
        localTimeBefore = Time.realtimeSinceStartup;
        // Resolves to the private overload taking a network handler, not to this method.
        TimeUtil.RequestServerTime(OnRecv_ServerTime);
    }

    private static Action<bool> getServerTimeCallBack = null;
    
    /// <summary>
    /// 根据本地时间获得服务端时间
    /// </summary>
    /// <returns></returns>
    public static DateTime GetCurrentTimeByClient()
    {
        // Adds the real time elapsed since the reply arrived; before a successful reply serverTime
        // is the default DateTime and curTimeBase is 0.
        return serverTime.AddSeconds((double)(Time.realtimeSinceStartup - curTimeBase));
    }
    
    private static void RequestServerTime(Action<NetClient.ProtoSend, NetClient.ProtoRecv> _handler)
    {
        NetClient.GetServerTime body = new NetClient.GetServerTime();
        NetClient.ProtoSend protoSend = new NetClient.ProtoSend(NetClient.OutCodes.GetServerTime, NetClient.MessageType.Request, 122, body, true);
        // The session calls _handler with the sent and received messages when the reply comes in.
        NetClient.LogicSession.Instance.InteralSend(protoSend, _handler);
    }

    private static void OnRecv_ServerTime(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            // On a failed reply the callback gets false and every cached time field stays
            // unchanged.
            case NetClient.InCodes.OpNg:
                {
                    if (getServerTimeCallBack != null)
                    {
                        getServerTimeCallBack(false);
                        getServerTimeCallBack = null;
                    }
                } break;
            case NetClient.InCodes.GetServerTimeOk:
                {
                    NetClient.GetServerTimeOk getServerTimeOk = new NetClient.GetServerTimeOk();
                    _protoRecv.UnPack(getServerTimeOk);
                    // Built from the server's wall-clock fields, so it carries no DateTimeKind
                    // information.
                    serverTime = new DateTime(getServerTimeOk._year, getServerTimeOk._month, getServerTimeOk._day,
                                                    getServerTimeOk._hour, getServerTimeOk._minute, getServerTimeOk._second);

                    curTimeBase = Time.realtimeSinceStartup;

                    // Adds the whole time from send to receipt: sent at 10.0 and received at 10.4
                    // moves serverTime 0.4 seconds ahead.
                    serverTime = serverTime.AddSeconds((double)(curTimeBase - localTimeBefore));// 时间偏移

                    serverTimeZone = getServerTimeOk._time_zone - TimeZone.CurrentTimeZone.GetUtcOffset(serverTime).Hours; //计算时区

                    IsRUTimeZoneOffSet = (getServerTimeOk._time_zone == 3);

                    // Cleared after the call so the callback fires at most once per request; reply
                    // codes other than these two leave it in place.
                    if (getServerTimeCallBack != null)
                    {
                        getServerTimeCallBack(true);
                        getServerTimeCallBack = null;
                    }
                } break;
        }
    }
}
