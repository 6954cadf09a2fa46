/*
 * Keeps the client's table of main-city buildings keyed by building id and runs their network
 * requests: unlock, upgrade, quickened upgrade, garrisoning heroes and collecting garrison
 * rewards. Each Request method stores the caller's callback in one field per request kind, then
 * sends a protocol message. The matching private callback switches on the reply code, updates the
 * BuildingData entries, invokes the stored callback and opens or clears notifications. Init must
 * run first because it creates the dictionary. SetBuildingBaseData and SetBuildingTimerData load
 * server snapshots into the same entries.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UnityEngine;

public partial class MainCityModel : IMainCityData, IMainCityNetWork,IPersistent
{
    /// <summary>
    /// Keys are building ids that match the int values of BuildingType, which is how
    /// GetBuildingData looks entries up.
    /// </summary>
    private Dictionary<int, BuildingData> buildingDataDict;

    /// <summary>
    /// Each callback field holds only one delegate. A second request of the same kind sent before
    /// the reply arrives replaces it, so only the latest caller hears the result.
    /// </summary>
    private Action buildingUnLockCallBack;

    private Action buildingUpgradeCallBack;

    private Action<int, int> onFastBuildingUpgradeCallBack;

    private Action<bool> buildingStationCallBack;

    private Action<bool> getStationRewardCallBack;

    public void Init()
    {
        buildingDataDict = new Dictionary<int, BuildingData>();

        // Fifteen entries are created, with ids 1 to 10 and 12 to 16. Lookups that use TryGetValue
        // skip any other id.
        buildingDataDict[1] = new BuildingData(1);
        buildingDataDict[2] = new BuildingData(2);
        buildingDataDict[3] = new BuildingData(3);
        buildingDataDict[9] = new BuildingData(9);
        buildingDataDict[5] = new BuildingData(5);
        buildingDataDict[6] = new BuildingData(6);
        buildingDataDict[8] = new BuildingData(8);
        buildingDataDict[4] = new BuildingData(4);
        buildingDataDict[16] = new BuildingData(16);
        buildingDataDict[10] = new BuildingData(10);
        buildingDataDict[7] = new BuildingData(7);
        buildingDataDict[12] = new BuildingData(12);
        buildingDataDict[13] = new BuildingData(13);
        buildingDataDict[14] = new BuildingData(14);
        buildingDataDict[15] = new BuildingData(15);
    }

    public void Unit()
    {

    }

    public List<BuildingData> GetAllBuildingData()
    {
        // The list is new, but the BuildingData objects are shared with the dictionary. The list
        // follows dictionary enumeration order, not id order.
        return new List<BuildingData>(buildingDataDict.Values);
    }

    public BuildingData GetBuildingData(BuildingType _type)
    {
        BuildingData buildingData = null;
        // Returns null when the type's int value is not a key.
        buildingDataDict.TryGetValue((int)_type, out buildingData);
        return buildingData;
    }

    public bool TryGetUpgradingBuilding(out BuildingData _buildingData)
    {
        // Reports only the first upgrading building in enumeration order, even if several are
        // upgrading.
        foreach (int buildingId in buildingDataDict.Keys)
        {
            if (buildingDataDict[buildingId].isUpgrading.Value)
            {
                _buildingData = buildingDataDict[buildingId];
                return true;
            }
        }

        _buildingData = null;
        return false;
    }

    #region BuildingUnLock

    public void RequestBuildingUnLock(ushort _buildingId, Action _callBack)
    {
        buildingUnLockCallBack = _callBack;
        // The server reply is routed to BuildingUnLockCallBack.
        ProtoSender.Send_BuildingUnLock(_buildingId, BuildingUnLockCallBack);
    }

    private void BuildingUnLockCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        // Only OpNg and OpOk are handled. Any other reply code changes nothing and leaves the
        // caller uncalled.
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("建筑解锁失败！");
                break;

            case InCodes.OpOk:
                // The building id is taken from the request body that was sent, not from the
                // reply.
                BldgActivate bldgActivate = _protoSend.ProtoBody as BldgActivate;

                BuildingData data = null;

                if (buildingDataDict.TryGetValue((int)bldgActivate._bldg_id, out data))
                {
                    RefBuildingInfo refBuildingInfo = RefBuildingInfo.GetRefData(data.buildingId);
                    // Unlocking is represented by raising the level to 1, which notifies
                    // subscribers of the level.
                    data.level.Value = 1;

                    if (buildingUnLockCallBack != null)
                    {
                        buildingUnLockCallBack();
                        // The callback is cleared after one use. If the id is not in the table,
                        // the callback is neither invoked nor cleared.
                        buildingUnLockCallBack = null;
                    }
                }
                break;
        }

    }
    #endregion

    #region BuildingUpgrade

    public void RequestBuildingUpgrade(ushort _buildlingId, Action _callBack)
    {
        buildingUpgradeCallBack = _callBack;
        ProtoSender.Send_BuildUpgrade(_buildlingId, BuildingUpgradeCallBack);
    }


    private void BuildingUpgradeCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        // The request body is read before the switch because the failure log also needs the
        // building id.
        BldgUpgrade bldgUpgrade = _protoSend.ProtoBody as BldgUpgrade;

        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log(string.Format("{0}升级失败！", (BuildingType)bldgUpgrade._bldg_id));
                break;

            case InCodes.BldgUpgradeOk:
                BldgUpgradeOk bldgUpgradeOk = new BldgUpgradeOk();
                _protoRecv.UnPack(bldgUpgradeOk);

                BuildingData data = GetBuildingData((BuildingType)bldgUpgrade._bldg_id);
                // The total time comes from the rank table, keyed by building id and the level
                // held before the upgrade, because the level is not raised here. It rises later,
                // in the quicken reply or in a base-data snapshot.
                data.upGradeTotalTime = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(data.buildingId, data.level.Value)).TimeCost;
                // Setting the remaining time to the total flips isUpgrading to true through the
                // subscription, unless the TimeCost is 0.
                data.upGradeRemainTime.Value = data.upGradeTotalTime;
                CatDebugger.Log(string.Format("{0}升级成功！", (BuildingType)bldgUpgrade._bldg_id));

                // Broadcasts BuildingStartUpgrade with the building id before the caller's
                // callback runs.
                MsgSender.SendMsg(SendType.BuildingStartUpgrade, data.buildingId);
                if (buildingUpgradeCallBack != null)
                {
                    buildingUpgradeCallBack();
                }
                //刷新主城建筑通知
                Singleton<CatNotificationMgr>.Instance.OpenNotification((int)NotifyType.BuildingLVUp);

                break;
        }
    }
    #endregion

    #region FastBuildingLevelUp

    /// <summary>
    /// Requests the fast building upgrade.
    /// </summary>
    /// <param name="_biztype"> Biztype. </param>
    /// <param name="_callBack">Call back. </param>
    public void RequestFastBuildingUpgrade(ushort _biztype, Action<int, int> _callBack)
    {
        onFastBuildingUpgradeCallBack = _callBack;
        // The reply is routed to FastBuildingUpgradeCallBack, which reads the building id from the
        // request body it sent.
        ProtoSender.Send_BldgUpgradeQuicken(_biztype, FastBuildingUpgradeCallBack);
    }

    private void FastBuildingUpgradeCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("Fail To Upgrade Building Instant!");
                break;

            case InCodes.BldgUpgradeQuickenOk:

                BldgUpgradeQuicken bldgUpgradeQuicken = _protoSend.ProtoBody as BldgUpgradeQuicken;

                BldgUpgradeQuickenOk bldgUpgradeQuickenOk = new BldgUpgradeQuickenOk();

                _protoRecv.UnPack(bldgUpgradeQuickenOk);

                // Uses the indexer, so the id carried in the request must be one of the keys
                // created by Init.
                BuildingData data = buildingDataDict[bldgUpgradeQuicken._bldg_id];

                // Zeroing the time clears isUpgrading before the level changes, so level
                // subscribers already see the building as idle.
                data.upGradeRemainTime.Value = 0;

                // The new level is taken from the server reply instead of being incremented
                // locally.
                data.level.Value = bldgUpgradeQuickenOk._level;

                if (onFastBuildingUpgradeCallBack != null)
                {
                    // The callback receives the building id and the new level, and stays stored
                    // after it runs.
                    onFastBuildingUpgradeCallBack(bldgUpgradeQuicken._bldg_id, bldgUpgradeQuickenOk._level);
                }
                //刷新主城建筑通知
                Singleton<CatNotificationMgr>.Instance.CleanNotification((int)NotifyType.BuildingLVUp);
                // Clears the BuildingLVUp notification, whereas a started upgrade opens it.
                break;

        }
    }

    #endregion

    #region BuildingStation
    public void RequestBuildingStation(int _buildingId, int _hero01, int _hero02, int _hero03, int _hero04, StationType _model, Action<bool> _callBack)
    {
        buildingStationCallBack = _callBack;
        // The station mode is sent as its int value, and the reply goes to
        // BuildingStationCallBack.
        ProtoSender.Send_BldgGarrison(_buildingId, _hero01, _hero02, _hero03, _hero04, (int)_model, BuildingStationCallBack);
    }

    private void BuildingStationCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                // A failure reports false to the caller before logging.
                if (buildingStationCallBack != null)
                {
                    buildingStationCallBack(false);
                }
                CatDebugger.Log("Error Return From Server");
                break;

            case InCodes.BldgGarrisonOk:
                BldgGarrison bldgGarrison = (BldgGarrison)_protoSend.ProtoBody;
                int buildingId = bldgGarrison._bldg_id;

                BldgGarrisonOk bldgGarrisonOk = new BldgGarrisonOk();
                _protoRecv.UnPack(bldgGarrisonOk);

                BuildingData data = null;
                if (buildingDataDict.TryGetValue(buildingId, out data))
                {
                    // The remaining garrison time comes from the server reply.
                    data.stationReduceTime = (int)bldgGarrisonOk._remain_time;
                    // Handlers of the station-state event run at this point, before the mode,
                    // points and hero ids below are updated.
                    data.stationState = BuildingStationState.Stationing;
                    data.stationType = (StationType)bldgGarrison._mode;

                    data.point = (int)bldgGarrisonOk._interior_point;
                    // The new interior level is compared with the old one before it is
                    // overwritten, and only a rise triggers recalculating hero properties. For
                    // example, old 2 and new 3 gives true; old 2 and new 2 gives false.
                    bool _ifCalculate = bldgGarrisonOk._interior_level > data.pointLevel;
                    data.pointLevel = bldgGarrisonOk._interior_level;

                    // The sent hero list is comma-separated and must hold at least four entries.
                    // For example, "12,0,7,0" yields slots 12, 0, 7 and 0.
                    string[] ids = bldgGarrison._hero_ids.Split(',');

                    data.hero01 = int.Parse(ids[0]);
                    data.hero02 = int.Parse(ids[1]);
                    data.hero03 = int.Parse(ids[2]);
                    data.hero04 = int.Parse(ids[3]);

                    // set different station buildings'HeroInfo
                    foreach (var _buildingData in buildingDataDict.Values)
                    {
                        // A hero now stationed here is removed from every other building by
                        // zeroing the slot that holds it. For example, if this building gets 12,
                        // 0, 7, 0, another building with 7, 9, 0, 0 becomes 0, 9, 0, 0. A slot
                        // that is already 0 stays 0.
                        if (_buildingData == data) continue;

                        _buildingData.hero01 = _buildingData.hero01 != data.hero01 && _buildingData.hero01 != data.hero02 && _buildingData.hero01 != data.hero03 && _buildingData.hero01 != data.hero04 ? _buildingData.hero01 : 0;
                        _buildingData.hero02 = _buildingData.hero02 != data.hero01 && _buildingData.hero02 != data.hero02 && _buildingData.hero02 != data.hero03 && _buildingData.hero02 != data.hero04 ? _buildingData.hero02 : 0;
                        _buildingData.hero03 = _buildingData.hero03 != data.hero01 && _buildingData.hero03 != data.hero02 && _buildingData.hero03 != data.hero03 && _buildingData.hero03 != data.hero04 ? _buildingData.hero03 : 0;
                        _buildingData.hero04 = _buildingData.hero04 != data.hero01 && _buildingData.hero04 != data.hero02 && _buildingData.hero04 != data.hero03 && _buildingData.hero04 != data.hero04 ? _buildingData.hero04 : 0;
                        
                    }

                    //更新综合战力
                    if (_ifCalculate) HeroModule.BizHero.CalculateAllProperties();
                }

                // Success is reported even when the building id was not found in the table.
                if (buildingStationCallBack != null)
                {
                    buildingStationCallBack(true);
                }
                //刷新通知：参与驻防、速度提升、建筑驻防收益、学院驻防收益
                Singleton<CatNotificationMgr>.Instance.OpenNotification((int)NotifyType.BuildingStation);
                Singleton<CatNotificationMgr>.Instance.OpenNotification((int)NotifyType.SpeedUp);
                Singleton<CatNotificationMgr>.Instance.OpenNotification((int)NotifyType.BuildingIncome);
                Singleton<CatNotificationMgr>.Instance.OpenNotification((int)NotifyType.AcademyIncome);

                break;

        }
    }
    #endregion

    #region StationRewardGet
    public void RequestGetStationReward(int _buildingId, Action<bool> _callBack)
    {
        // pop tips if backpack is full.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            // If the backpack is over the stack limit, a tip is shown and the method returns.
            // Nothing is sent, and the callback is never called.
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }

        getStationRewardCallBack = _callBack;
        // The reply is routed to GetStationRewardCallBack.
        ProtoSender.Send_BldgGarrisonReward(_buildingId, GetStationRewardCallBack);
    }

    private void GetStationRewardCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                if (getStationRewardCallBack != null)
                {
                    getStationRewardCallBack(false);
                }
                break;

            case InCodes.BldgGarrisonRewardOk:
                BldgGarrisonReward bldgGarrisonReward = _protoSend.ProtoBody as BldgGarrisonReward;
                int buildingId = bldgGarrisonReward._bldg_id;

                BldgGarrisonRewardOk bldgGarrisonRewardOk = new BldgGarrisonRewardOk();
                _protoRecv.UnPack(bldgGarrisonRewardOk);

                BuildingData data = null;
                if (buildingDataDict.TryGetValue(buildingId, out data))
                {
                    // Collecting the reward returns the building to Vacant, which fires its
                    // station-state event.
                    data.stationState = BuildingStationState.Vacant;
                }

                // The reply carries two batches: a fixed reward and a random reward.
                GainItemBatch _gainItems = bldgGarrisonRewardOk._reward;
                GainItemBatch _gainRandomItems = bldgGarrisonRewardOk._random_reward;

                // Builds one award window model per batch, each with its own title key.
                AwardReceiveBiz rbiz = new AwardReceiveBiz(
                                           _gainItems._hero_set,
                                           _gainItems._equip_set,
                                           _gainItems._item_set,
                                           "$Win_BuildingStation_11");


                AwardReceiveBiz _rbiz = new AwardReceiveBiz(
                                            _gainRandomItems._hero_set,
                                            _gainRandomItems._equip_set,
                                            _gainRandomItems._item_set,
                                            "$Win_BuildingStation_12");

                // Equipment from both batches is added to ItemManager here; this method does not
                // add the hero and item sets.
                Singleton<ItemManager>.Instance.AddEquipList(_gainItems._equip_set);
                Singleton<ItemManager>.Instance.AddEquipList(_gainRandomItems._equip_set);

                // The random-reward window opens only when its batch has content, and it is
                // chained to open after the fixed-reward window closes.
                if (_gainRandomItems._hero_set.Count > 0 || _gainRandomItems._equip_set.Count > 0 || _gainRandomItems._item_set.Count > 0)
                {
                    rbiz.AfterCloseWindownEvent += () =>
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", _rbiz);
                    };
                }

                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", rbiz);

                // The caller hears success after the award window has been requested.
                if (getStationRewardCallBack != null)
                {
                    getStationRewardCallBack(true);
                }


                break;
        }
    }
    #endregion

    #region PersistentData

    /// <summary>
    /// 设置主城建筑基础数据
    /// </summary>
    /// <param name="_dataString"></param>
    public void SetBuildingBaseData(string _dataString)
    {

        CatDebugger.Log(string.Format("服务器下发建筑基本信息字符串:{0}", _dataString));

        BuildingData data = null;
        RefBuildingInfo refInfo = null;

        // Only the segment after the first '.' is used. Buildings in it are separated by ';' and
        // fields by ','. The fields are: id, level, station mode, point, point level and four hero
        // ids.
        string[] cityAreaDataStrings = _dataString.Split('.');
        string[] cityBuildingDatas = cityAreaDataStrings[1].Split(';');
        // For example, the entry "3,2,Short,40,1,12,0,7,0" sets building 3 to level 2, mode Short,
        // point 40, point level 1 and heroes 12, 0, 7, 0.
        foreach (string _dataStr in cityBuildingDatas)
        {
            string[] _data = _dataStr.Split(',');

            // An empty id becomes 0, which is not a key, so a blank entry such as one left by a
            // trailing ';' is skipped. A found entry must have at least nine fields.
            int bldgId = !string.IsNullOrEmpty(_data[0]) ? int.Parse(_data[0]) : 0;
            if (buildingDataDict.TryGetValue(bldgId, out data))
            {
                refInfo = RefBuildingInfo.GetRefData(bldgId);
                data = buildingDataDict[bldgId];
                // The level is clamped to the range 0 to MaxLevel. For example, 25 with a MaxLevel
                // of 20 gives 20, and -1 gives 0. An empty field gives 0.
                data.level.Value = !string.IsNullOrEmpty(_data[1]) ? Mathf.Clamp(int.Parse(_data[1]), 0, refInfo.MaxLevel) : 0;
                // Enum.Parse accepts either an enum name or a numeric string; an empty field falls
                // back to Short.
                data.stationType = !string.IsNullOrEmpty(_data[2]) ? (StationType)Enum.Parse(typeof(StationType), _data[2]) : StationType.Short;
                data.point = !string.IsNullOrEmpty(_data[3]) ? int.Parse(_data[3]) : 0;
                data.pointLevel = !string.IsNullOrEmpty(_data[4]) ? int.Parse(_data[4]) : 1;
                data.hero01 = !string.IsNullOrEmpty(_data[5]) ? int.Parse(_data[5]) : 0;
                data.hero02 = !string.IsNullOrEmpty(_data[6]) ? int.Parse(_data[6]) : 0;
                data.hero03 = !string.IsNullOrEmpty(_data[7]) ? int.Parse(_data[7]) : 0;
                data.hero04 = !string.IsNullOrEmpty(_data[8]) ? int.Parse(_data[8]) : 0;
                // The total upgrade time is recomputed for the loaded level. The remaining time
                // arrives separately through SetBuildingTimerData.
                data.upGradeTotalTime = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(data.buildingId, data.level.Value)).TimeCost;
            }
        }
    }

    /// <summary>
    /// 设置主城建筑计时器数据
    /// 
    /// *驻防类计时器 ： 计时器剩余时间为 0代表已经可以收获奖励，但是还不能重新驻防。
    /// *升级类计时器 ： 计时器剩余时间为 0代表该建筑物已经升级完成
    /// </summary>
    /// <param name="_timeList"></param>
    public void SetBuildingTimerData(List<MsgRemainTime> _timeList)
    {
        BuildingData data = null;
        int remainTime = 0;
        for (int i = 0; i < _timeList.Count; i++)
        {
            remainTime = (int)_timeList[i]._remain_tm;

            // Timer entries whose id is not in the table are only logged.
            if (buildingDataDict.TryGetValue(_timeList[i]._id, out data))
            {
                // Only the Upgrade and Station timer types change data; other types are ignored.
                switch ((PlayerTimerType)_timeList[i]._etype)
                {
                    case PlayerTimerType.Upgrade:
                        // Drives isUpgrading, so any value above 0 marks the building as
                        // upgrading.
                        data.upGradeRemainTime.Value = remainTime;
                        break;
                    case PlayerTimerType.Station:
                        // Zero or less means the garrison has finished and its reward can be
                        // collected, so the state is HadSettled; for example, 120 gives
                        // Stationing. The state is set before stationReduceTime, so event handlers
                        // still see the old time.
                        data.stationState = remainTime <= 0 ? BuildingStationState.HadSettled : BuildingStationState.Stationing;
                        data.stationReduceTime = remainTime;
                        break;
                }

            }

            // Logs every entry, including entries with unknown ids and unhandled timer types.
            CatDebugger.Log(string.Format("建筑物ID {0},计时器类型{1}, 剩余时间长度{2}", _timeList[i]._id, (PlayerTimerType)_timeList[i]._etype, remainTime));

        }

    }
    #endregion
}
