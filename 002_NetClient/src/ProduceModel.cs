/*
 * Keeps one ProduceData per building id and runs the collect exchange with the server. Init must
 * run before any other call because it creates the dictionary. InitProduceData adds income earned
 * while away from a list of remaining-time entries. Send_BuildCollect keeps one pending callback;
 * a successful reply zeroes the building's stored amount and then invokes that callback with the
 * collected quantity.
 */
using System;
using System.Collections.Generic;

public class ProduceModel : IProduceData, IProduceNet, IPersistent
{
    private Dictionary<int, ProduceData> produceDataDict;
    private IMainCityData mainCityData;
    /// <summary>
    /// Only one pending callback is held; a second send before the reply replaces the first.
    /// </summary>
    private Action<int> buildingCollectCallBack;

    public ProduceModel()
    {
    }

    #region Implement IPersistent

    public void Init()
    {
        produceDataDict = new Dictionary<int, ProduceData>();
    }

    #endregion


    /// <summary>
    /// Resolved on first use rather than in Init.
    /// </summary>
    private IMainCityData MainCityData
    {
        get
        {
            if (mainCityData == null)
                mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
            return mainCityData;
        }
    }

    #region Implement IProduceData

    public List<ProduceData> GetAllProduceData()
    {
        // Returns a new list, so callers can reorder or trim it without touching the dictionary.
        return new List<ProduceData>(produceDataDict.Values);
    }

    public ProduceData GetProduceData(int _buildingId)
    {
        ProduceData pData = null;
        produceDataDict.TryGetValue(_buildingId, out pData);
        return pData;
    }
    public void InitProduceData()
    {
    }

    /// <summary>
    /// Returns the existing entry for a repeated id, so each building has at most one ProduceData.
    /// </summary>
    public ProduceData AddProduceData(int _buildingId)
    {
        ProduceData pData = null;
        if (!produceDataDict.TryGetValue(_buildingId, out pData))
        {
            ProduceData tempData = new ProduceData(_buildingId);
            produceDataDict[_buildingId] = tempData;
            pData = tempData;
        }
        return pData;
    }

    /// <summary>
    /// Skips ids with no registered data and timers that are not Income. For each remaining entry,
    /// _remain_tm is multiplied by the per-second speed and added. For example, 600 × 0.5 adds 300.
    /// </summary>
    public void InitProduceData(List<NetClient.MsgRemainTime> _timeList)
    {
        int buildingId;
        ProduceData pData = null;
        BuildingData buildingData = null;
        for (int i = 0; i < _timeList.Count; i++)
        {
            buildingId = _timeList[i]._id;
            produceDataDict.TryGetValue(buildingId, out pData);
            if (pData == null)
                continue;
            if ((PlayerTimerType)_timeList[i]._etype != PlayerTimerType.Income)
                continue;

            buildingData = MainCityData.GetBuildingData((BuildingType)buildingId);
            float speed = CalProductSpeed(buildingData.BuildingId);
            pData.ACapacity.Value += _timeList[i]._remain_tm * speed;
        }
    }

    public void Send_BuildCollect(ushort _biztype, Action<int> _callBack)
    {
        buildingCollectCallBack = _callBack;

        ProtoSender.Send_BldgCollect(_biztype, OnRecv_BuildCollect);
    }
    #endregion

    #region Implement IProduceNet

    /// <summary>
    /// On success, capacity is zeroed before the callback runs, so listeners see the reset first.
    /// On OpNg only a tip is shown, and the pending callback stays set.
    /// </summary>
    private void OnRecv_BuildCollect(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.MsgQuantity:

                NetClient.MsgQuantity protoBody = new NetClient.MsgQuantity();
                _protoRecv.UnPack(protoBody);
                NetClient.BldgCollect reqBody = (NetClient.BldgCollect)_protoSend.ProtoBody;
                ProduceData pData = null;
                produceDataDict.TryGetValue(reqBody._bldg_id, out pData);
                if (pData != null)
                {
                    pData.ACapacity.Value = 0f;
                    pData.POTtime = 0f;
                }
                // This debug line runs even when no data is registered for the building id.
                CatDebugger.Log(string.Format("{0}收集:{1}", (BuildingType)reqBody._bldg_id, protoBody._quantity));

                if (this.buildingCollectCallBack != null)
                {
                    this.buildingCollectCallBack((int)protoBody._quantity);
                    this.buildingCollectCallBack = null;
                }

                break;
            case NetClient.InCodes.OpNg:

                GameMessage.TipsMessage("Fail To Collect!", 200f, 1f);
                break;
        }
    }

    #endregion

    /// <summary>
    /// Per-second rate is ResourcePerHour / 3600 × the stationed-hero factor. For example, 7200 per
    /// hour with factor 1 gives 2 per second.
    /// </summary>
    public static float CalProductSpeed(int _buildingId)
    {
        float res = 0f;
        IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData buildingData = mainCityData.GetBuildingData((BuildingType)_buildingId);
        int rankKey = CatMathUtil.GetBuildingRankKey(buildingData.BuildingId, buildingData.Level.Value);
        RefProductBuildingRank rank = RefProductBuildingRank.GetRefData(rankKey);

        res = rank.ResourcePerHour / 3600f * BuildingStationBiz.GetAllHeroStationFix(buildingData);
        return res;
    }
}
