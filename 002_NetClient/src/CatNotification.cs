/*
 * Schedules local reminders from the Refnotification table when the application is paused, though
 * here the scheduling call only writes a warning log. OnApplicationPause is the trigger: pausing
 * runs OpenNotification and resuming runs CleanAllNotification. OpenNotification copies every
 * table id into a list and resolves each one again. It skips rows that are missing or not
 * activated and picks a delay by the row's type. Clock-based types count seconds until a daily
 * hour:minute, resource types count seconds until the pool is full, and building types take each
 * building's own remaining timer. A player switch on CharacterMgr gates each type.
 */
using UnityEngine;
using System.Collections;
using System;

public class CatNotification : MonoBehaviour
{
    /// <summary>
    /// Receives the localized content, fire time, repeat flag, localized title and table id, and
    /// only logs them; just the hour and minute of newDate reach the log, so a delay that crosses
    /// midnight prints the next day's clock time with no date.
    /// </summary>
    public void NotificationMessage(string message, DateTime newDate, bool isRepeatDay, string title, int id)
    {
        CatDebugger.LogWarning("推送id:{0} ---推送标题:{1}-----推送内容:{2}-----推送时间:{3}:{4}", id, title, message, newDate.Hour, newDate.Minute);
    }

    void Awake()
    {
    }

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it comes back, so
    /// reminders are computed from the state at the moment the player leaves.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            OpenNotification();
        }
        else
        {
            CleanAllNotification();
        }
    }

    public void OpenNotification()
    {
        // All ids are gathered before any work is done, so the loop below runs over a plain list;
        // each id is then looked up again through GetRefData.
        System.Collections.Generic.List<int> refNotificationIDList = new System.Collections.Generic.List<int>();
        System.Collections.Generic.IEnumerator<Refnotification> enumerator = Refnotification.GetEnumerator();
        while (enumerator.MoveNext())
        {
            refNotificationIDList.Add(enumerator.Current.id);
        }

        DateTime currentTime;
        for (int i = 0; i < refNotificationIDList.Count; i++)
        {
            Refnotification refnotification = Refnotification.GetRefData(refNotificationIDList[i]);
            // The clock is read once per row, so later rows see a slightly later time than earlier
            // ones.
            currentTime = TimeUtil.GetCurrentTimeByClient();

            if (refnotification != null && refnotification.activated)
            {
                // time holds minutes since midnight: a value of 1230 gives hour 20 and minute 30.
                int hour = refnotification.time / 60;
                int minater = refnotification.time % 60;
                int dertaTime;
                switch (refnotification.type)
                {
                    case NotificationType.energyRefill:  //归元状态开启
                        {
                            // Inside this switch, continue jumps to the next iteration of the
                            // outer for loop, so a disabled switch skips the whole row.
                            if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_energyRefill)
                                continue;

                            // Seconds from now until today's hour:minute. At 18:15:20 with time
                            // 1230: (20-18)*3600 + (30-15)*60 - 20 = 8080. At 21:00:00 the result
                            // is negative and nothing is logged, so a time already passed today is
                            // not moved to tomorrow.
                            dertaTime = (hour - currentTime.Hour) * 3600 + (minater - currentTime.Minute) * 60 - currentTime.Second;
                            if (dertaTime > 0)
                            {
                                // The delay was measured from TimeUtil's client time but is added
                                // to DateTime.Now.
                                NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(dertaTime), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                            }
                        }
                        break;
                    case NotificationType.energyMax:  //归元槽已满
                        {
                            if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_energyMax)
                                continue;

                            // A pool that is already full or above its limit gets no reminder.
                            if (Singleton<CurrencyMgr>.Instance.Energy.Value >= Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value)
                                continue;

                            // Time until full is the seconds left on the current point plus one
                            // interval of EnergyRecoverTimeOffset minutes (default 0) for each
                            // further missing point. With 120 s left, offset 5, limit 100 and
                            // energy 97: 120 + 5*60*(100-97-1) = 720 seconds. With the default
                            // offset only the current point's time counts.
                            dertaTime = Singleton<CurrencyMgr>.Instance.EnergyRecoverTimeLeft.Value + RefGeneral.GetIntValue("EnergyRecoverTimeOffset", 0) * 60 * (Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value - Singleton<CurrencyMgr>.Instance.Energy.Value - 1);
                            if (dertaTime > 0)
                            {
                                NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(dertaTime), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                            }
                        }
                        break;
                    case NotificationType.vigorMax:  //精力槽已满
                        {
                            if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_vigorMax)
                                continue;

                            if (Singleton<CurrencyMgr>.Instance.Vigor.Value >= Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value)
                                continue;

                            // Same formula as energyMax, using the Vigor values and the
                            // VigorRecoverTimeOffset key.
                            dertaTime = Singleton<CurrencyMgr>.Instance.VigorRecoverTimeLeft.Value + RefGeneral.GetIntValue("VigorRecoverTimeOffset", 0) * 60 * (Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value - Singleton<CurrencyMgr>.Instance.Vigor.Value - 1);
                            if (dertaTime > 0)
                            {
                                NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(dertaTime), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                            }
                        }
                        break;
                    case NotificationType.petroleumMax:  //石油槽已满
                        {
                            if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_petroleumMax)
                                continue;

                            if (Singleton<CurrencyMgr>.Instance.Petroleum.Value >= Singleton<CurrencyMgr>.Instance.PetroleumUpperLimit.Value)
                                continue;

                            // Same formula again; the general-table key read here is
                            // PetroleumTimeOffset.
                            dertaTime =Singleton<CurrencyMgr>.Instance.PetroleumRecoverTimeLeft.Value + RefGeneral.GetIntValue("PetroleumTimeOffset", 0) * 60 * (Singleton<CurrencyMgr>.Instance.PetroleumUpperLimit.Value - Singleton<CurrencyMgr>.Instance.Petroleum.Value - 1);
                            if (dertaTime > 0)
                            {
                                NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(dertaTime), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                            }
                        }
                        break;
                    case NotificationType.buildingGarrisonDone:  //守城状态结束
                        {
                            if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingGarrisonDone)
                                continue;

                            // The city model is fetched from PersistentMgr each time this case
                            // runs.
                            MainCityModel mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
                            System.Collections.Generic.List<BuildingData> allBuildingData = mainCityModel.GetAllBuildingData();
                            for (int j = 0; j < allBuildingData.Count; j++)
                            {
                                // Only the building whose id equals the row's buildId and whose
                                // stationReduceTime is still positive produces a message, fired
                                // after that many seconds.
                                if (allBuildingData[j].stationReduceTime > 0 && allBuildingData[j].buildingId == refnotification.buildId)
                                {
                                    NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(allBuildingData[j].stationReduceTime), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                                }
                            }
                        }
                        break;
                    case NotificationType.buildingUpGradeDone:  //建筑升级结束
                        {
                            if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingUpGradeDone)
                                continue;

                            MainCityModel mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
                            System.Collections.Generic.List<BuildingData> allBuildingData = mainCityModel.GetAllBuildingData();
                            for (int j = 0; j < allBuildingData.Count; j++)
                            {
                                // There is no buildId filter here: every building with upgrade
                                // time left produces its own message, and all of them carry the
                                // same table id.
                                if (allBuildingData[j].upGradeRemainTime.Value > 0)
                                {
                                    NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(allBuildingData[j].upGradeRemainTime.Value), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                                }
                            }
                        }
                        break;
                    case NotificationType.duelDoublePoint:  //角斗场双倍积分开始
                        {
                            if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_duelDoublePoint)
                                continue;

                            // Same daily clock delay as energyRefill; a time already passed today
                            // sends nothing.
                            dertaTime = (hour - currentTime.Hour) * 3600 + (minater - currentTime.Minute) * 60 - currentTime.Second;
                            if (dertaTime > 0)
                            {
                                NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(dertaTime), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                            }
                        }
                        break;
                    case NotificationType.arenaReward:  //竞技场结算
                        {
                            if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_arenaReward)
                                continue;

                            // Same daily clock delay again, gated by the arenaReward switch.
                            dertaTime = (hour - currentTime.Hour) * 3600 + (minater - currentTime.Minute) * 60 - currentTime.Second;
                            if (dertaTime > 0)
                            {
                                NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(dertaTime), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                            }
                        }
                        break;
                }
            }
        }

    }

    public void CleanAllNotification()
    {

    }

}
