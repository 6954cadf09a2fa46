/*
 * Builds and cancels local reminders through ThirdPlatformManager.getSDKConfig, driven by rows of
 * the Refnotification table. OpenAllNotification and CleanAllNotification copy every table id into
 * a list, then call OpenNotification or CleanNotification once per id. OpenNotification first
 * clears the id. If the row exists, is activated and its CharacterMgr switch is on, it works out a
 * delay by type and hands it to NotificationMessage, which sends only fire times still in the
 * future. Both sending paths put the same underscore-joined layout behind the prefix 25 + ";_;_;",
 * differing in the time fields and in a final flag: 1 when adding, 0 when clearing.
 */
using UnityEngine;
using System.Collections;
using System;

public class CatNotificationMgr : Singleton<CatNotificationMgr>
{
    public CatNotification catNotification;

    public void Init()
    {
    }

    /// <summary>
    /// Logs every request, but forwards one only when newDate is later than DateTime.Now; a fire
    /// time not in the future is dropped after the log line.
    /// </summary>
    public void NotificationMessage(string message, DateTime newDate, bool isRepeatDay, string title, int id)
    {
        CatDebugger.LogWarning("推送id:{0} ---推送标题:{1}-----推送内容:{2}-----推送时间:{3}:{4}", id, title, message, newDate.Hour, newDate.Minute);
        if (newDate > DateTime.Now)
        {
            // 推送通知 id_title_content_time_isRepeay
            string notification = string.Format("{0}_{1}_{2}_{3}:{4}_{5}_{6}_&_", id, title, message, newDate.Hour, newDate.Minute, isRepeatDay == true ? 1 : 0, 1);
            // The payload holds id, title, content, hour:minute, repeat flag 1 or 0, and a
            // trailing 1. It has no date, so the receiver gets only a clock time, and title and
            // content are inserted as they are between the underscores.
            Singleton<ThirdPlatformManager>.Instance.getSDKConfig(25 + ";_;_;" + notification);
        }
    }

    // 开启所有本地通知
    public void OpenAllNotification()
    {
        // Ids are drained from the enumerator into a list first, so each OpenNotification call
        // below runs without an enumeration in progress.
        System.Collections.Generic.List<int> refNotificationIDList = new System.Collections.Generic.List<int>();
        System.Collections.Generic.IEnumerator<Refnotification> enumerator = Refnotification.GetEnumerator();
        while (enumerator.MoveNext())
        {
            refNotificationIDList.Add(enumerator.Current.id);
        }

        for (int i = 0; i < refNotificationIDList.Count; i++)
        {
            OpenNotification(refNotificationIDList[i]);
        }
    }

    public void OpenNotification(int _id)
    {
        // Each call starts by sending the clear string for this id, even when the row turns out to
        // be inactive or switched off and nothing new is sent.
        CleanNotification(_id);

        Refnotification refnotification = Refnotification.GetRefData(_id);
        DateTime currentTime = TimeUtil.GetCurrentTimeByClient();

        if (refnotification != null && refnotification.activated)
        {
            // time is minutes since midnight: 480 gives hour 8 and minute 0.
            int hour = refnotification.time / 60;
            int minater = refnotification.time % 60;
            int dertaTime;
            switch (refnotification.type)
            {
                case NotificationType.energyRefill:  //归元状态开启
                    {
                        if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_energyRefill)
                            break;

                        // Seconds until today's hour:minute. With time 480 at 07:59:30: (8-7)*3600
                        // + (0-59)*60 - 30 = 30 seconds. Once that minute has passed the value is
                        // zero or negative and nothing is scheduled.
                        dertaTime = (hour - currentTime.Hour) * 3600 + (minater - currentTime.Minute) * 60 - currentTime.Second;
                        if (dertaTime > 0)
                        {
                            NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(dertaTime), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                        }
                    }
                    break;
                case NotificationType.energyMax:  //归元槽已满
                    {
                        if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_energyMax)
                            break;

                        // A full pool needs no reminder, and this check also keeps the
                        // missing-point count below from going negative.
                        if (Singleton<CurrencyMgr>.Instance.Energy.Value >= Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value)
                            break;

                        // Seconds left on the current point plus EnergyRecoverTimeOffset minutes
                        // for each further missing point. With limit 50, energy 49 and 90 s left,
                        // the count is 50-49-1 = 0, so the delay is just 90 seconds whatever the
                        // offset.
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
                            break;

                        if (Singleton<CurrencyMgr>.Instance.Vigor.Value >= Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value)
                            break;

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
                            break;

                        if (Singleton<CurrencyMgr>.Instance.Petroleum.Value >= Singleton<CurrencyMgr>.Instance.PetroleumUpperLimit.Value)
                            break;

                        // Same formula, reading the PetroleumTimeOffset key from the general
                        // table.
                        dertaTime = Singleton<CurrencyMgr>.Instance.PetroleumRecoverTimeLeft.Value + RefGeneral.GetIntValue("PetroleumTimeOffset", 0) * 60 * (Singleton<CurrencyMgr>.Instance.PetroleumUpperLimit.Value - Singleton<CurrencyMgr>.Instance.Petroleum.Value - 1);
                        if (dertaTime > 0)
                        {
                            NotificationMessage(GameMessage.GetLang(refnotification.content), DateTime.Now.AddSeconds(dertaTime), refnotification.isLoop, GameMessage.GetLang(refnotification.title), refnotification.id);
                        }
                    }
                    break;
                case NotificationType.buildingGarrisonDone:  //守城状态结束
                    {
                        if (!Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingGarrisonDone)
                            break;

                        MainCityModel mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
                        System.Collections.Generic.List<BuildingData> allBuildingData = mainCityModel.GetAllBuildingData();
                        for (int j = 0; j < allBuildingData.Count; j++)
                        {
                            // Only the building matching the row's buildId with positive
                            // stationReduceTime is scheduled, after exactly that many seconds.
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
                            break;

                        MainCityModel mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
                        System.Collections.Generic.List<BuildingData> allBuildingData = mainCityModel.GetAllBuildingData();
                        for (int j = 0; j < allBuildingData.Count; j++)
                        {
                            // Every upgrading building sends a separate request under the same
                            // table id; only the clear at the top of this method runs once per id.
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
                            break;

                        // Same daily clock delay as energyRefill.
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
                            break;

                        // Same daily clock delay, gated by the arenaReward switch.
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

    // 清除所有通知
    public void CleanAllNotification()
    {
        // Ids are collected before any clear is sent, the same pattern OpenAllNotification uses.
        System.Collections.Generic.IEnumerator<Refnotification> enumerator = Refnotification.GetEnumerator();
        System.Collections.Generic.List<int> refNotificationIDList = new System.Collections.Generic.List<int>();
        while (enumerator.MoveNext())
        {
            refNotificationIDList.Add(enumerator.Current.id);
        }

        for (int i = 0; i < refNotificationIDList.Count; i++)
        {
            CleanNotification(refNotificationIDList[i]);
        }
    }

    public void CleanNotification(int _id)
    {
        // The row is needed to rebuild the localized title, content and repeat flag for the clear
        // string.
        Refnotification refnotification = Refnotification.GetRefData(_id);

        // An id with no table row sends nothing.
        if (refnotification != null)
        {
            // 移除推送通知 id_title_content_time_isRepeay
            string notification = string.Format("{0}_{1}_{2}_{3}:{4}_{5}_{6}_&_", _id, GameMessage.GetLang(refnotification.title), GameMessage.GetLang(refnotification.content), DateTime.Now.Hour, DateTime.Now.Minute, refnotification.isLoop == true ? 1 : 0, 0);
            // The clear string uses the current hour:minute, not the scheduled one, and ends with
            // flag 0. Only the id, localized texts and repeat flag match what NotificationMessage
            // sent for this id.
            Singleton<ThirdPlatformManager>.Instance.getSDKConfig(25 + ";_;_;" + notification);
        }
    }
}
