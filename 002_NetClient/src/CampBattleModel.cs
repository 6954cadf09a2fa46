/*
 * Holds the player's camp layout and the UGC battle actors. Camp data arrives from the server
 * through RequestCampInfo and is padded to every configured position by ConvertToClientCampInfo.
 * Each unit then goes to the attack-side list or the other list by its position's reference camp
 * type, SerializeCampInfo flattens the layout into a position-to-string map, and the camp edit
 * window opens. Edits return through CommitCampChange and SaveToServer, and after a successful
 * save the sent layout is applied locally the same way. A separate dictionary tracks attacking
 * players and defending monsters and prunes dead actors whenever one is added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampBattleModel : ICampBattleInterface, IPersistent
{
    /// <summary>
    /// Units whose reference position is not on the attack side; this list drives editing, saving
    /// and serialization.
    /// </summary>
    private List<CampUnitData> mCampUnitDataList;
    /// <summary>
    /// Units at attack-side positions; SerializeCampInfo reads their position ids by the same index
    /// as the other list.
    /// </summary>
    private List<CampUnitData> mAttackCampUnitDataList;
    /// <summary>
    /// Building catalog filled by Init, keyed by build type.
    /// </summary>
    private Dictionary<BuildType, List<CampBuildingData>> mBuildTypeDict;
    /// <summary>
    /// Position id mapped to a "buildingId" or "buildingId;heroId" string, rebuilt by
    /// SerializeCampInfo.
    /// </summary>
    private Dictionary<int, string> mSerializeCampInfo;

    private Dictionary<UGCActorType, List<ActorInfo>> mUGCActorInfoDict;

    public CampBattleModel()
    {
        mCampUnitDataList = new List<CampUnitData>();
        mAttackCampUnitDataList = new List<CampUnitData>();
        mBuildTypeDict = new Dictionary<BuildType, List<CampBuildingData>>();
        mSerializeCampInfo = new Dictionary<int, string>();
        // Only these two actor types are seeded; SetActorListByType ignores any other type, so
        // actors of other types are never stored.
        mUGCActorInfoDict = new Dictionary<UGCActorType, List<ActorInfo>>
        {
            {UGCActorType.UGCActorAtkPlayer, new List<ActorInfo>()},
            {UGCActorType.UGCActorDefMonster, new List<ActorInfo>()}
        };
    }

    /// <summary>
    /// Builds the barrack and trap catalogs at level 1, each with the count from its reference row.
    /// Dictionary.Add throws on an existing key, so this can run only once per instance.
    /// </summary>
    public void Init()
    {
        List<CampBuildingData> barrackList = new List<CampBuildingData>();
        List<RefBarrackForUGC> RefBarrackForUGCList = RefBarrackForUGC.GetAllBarrackType();
        for (int i = 0; i < RefBarrackForUGCList.Count; i++)
        {
            CampBuildingData tmpData = new CampBuildingData
            {
                buildingClass = (int)RefBarrackForUGCList[i].barrackType,
                buildType = BuildType.barrack,
                num = RefBarrackForUGCList[i].setNum,
                level = 1
            };
            barrackList.Add(tmpData);
        }

        mBuildTypeDict.Add(BuildType.barrack, barrackList);

        List<CampBuildingData> trapList = new List<CampBuildingData>();
        List<RefTrapForUGC> RefTrapForUGCList = RefTrapForUGC.GetAllTrapType();
        for (int i = 0; i < RefTrapForUGCList.Count; i++)
        {
            CampBuildingData tmpData = new CampBuildingData
            {
                buildingClass = RefTrapForUGCList[i].trapClass,
                buildType = BuildType.trap,
                num = RefTrapForUGCList[i].setNum,
                level = 1
            };
            trapList.Add(tmpData);
        }
        mBuildTypeDict.Add(BuildType.trap, trapList);
    }

    public void RequestCampInfo(bool self, int playerId)
    {
        // The reply is handled asynchronously in OnRecv_QueryCampInfo; the player id is cast to
        // uint for the request.
        ProtoSender.Send_QueryCampInfo(self, (uint)playerId,
            (protoSend, protoRecv) => { OnRecv_QueryCampInfo(protoSend, protoRecv); });
    }

    private void OnRecv_QueryCampInfo(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        // Only these three reply codes are handled; any other code does nothing.
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.EmbattleQueueQueryOk:
                NetClient.EmbattleQueueQueryOk protoBody = new NetClient.EmbattleQueueQueryOk();
                protoRecv.UnPack(protoBody);

                // Both lists are cleared before they are refilled, so a repeated query replaces
                // the layout instead of appending to it.
                mAttackCampUnitDataList.Clear();
                mCampUnitDataList.Clear();
                List<NetClient.EmbattleInfo> serverCampList = protoBody._queue;
                List<CampUnitData> clientCampInfo = ConvertToClientCampInfo(serverCampList);

                for (int i = 0; i < clientCampInfo.Count; i++)
                {
                    CampUnitData unitData = clientCampInfo[i];
                    RefPositionForUGC refPosForUGC = RefPositionForUGC.GetRefData(unitData.mPosId);
                    if (refPosForUGC.campType == CampType.atkSide)
                    {
                        mAttackCampUnitDataList.Add(unitData);
                    }
                    else
                    {
                        mCampUnitDataList.Add(unitData);
                    }
                }
                SerializeCampInfo();
                // The edit window gets a model fetched from PersistentMgr rather than this
                // instance, along with the character manager and the currency data.
                CampBattleModel mModel = Singleton<PersistentMgr>.Instance.GetInterface<CampBattleModel>();
                CampEditBiz mBiz = new CampEditBiz(mModel, Singleton<CharacterMgr>.Instance,
                                                   Singleton<CurrencyMgr>.Instance.Data);

                Singleton<UIWindowController>.Instance.OpenWindow("CampEditWin", mBiz);
                break;
            case NetClient.InCodes.NotFound:
                // The player id for the log is read back from the request that was sent.
                NetClient.EmbattleQueueQuery protoBody1 = (NetClient.EmbattleQueueQuery)protoSend.ProtoBody;
                CatDebugger.Log(string.Format("PlayerId = {0}, CampInfo NotFound", protoBody1._player_id));
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("查询阵营信息，服务端返回失败");
                break;
        }
    }

    private void SaveToServer(List<CampUnitData> allCampInfo)
    {
        List<NetClient.EmbattleInfo> serverCampList = ConvertToServerCampInfo(allCampInfo);
        ProtoSender.Send_SaveCampInfo(serverCampList,
            (protoSend, protoRecv) => { OnRecv_SaveToServer(protoSend, protoRecv); });
    }

    private void OnRecv_SaveToServer(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                // The saved layout is rebuilt from the request body that was sent, not from the
                // reply, and is then split and serialized the same way as after a query.
                NetClient.EmbattleQueueSave protoBody = (NetClient.EmbattleQueueSave)protoSend.ProtoBody;
                List<CampUnitData> clientCampInfo = ConvertToClientCampInfo(protoBody._queue);
                mAttackCampUnitDataList.Clear();
                mCampUnitDataList.Clear();

                for (int i = 0; i < clientCampInfo.Count; i++)
                {
                    CampUnitData unitData = clientCampInfo[i];
                    RefPositionForUGC refPosForUGC = RefPositionForUGC.GetRefData(unitData.mPosId);
                    if (refPosForUGC.campType == CampType.atkSide)
                    {
                        mAttackCampUnitDataList.Add(unitData);
                    }
                    else
                    {
                        mCampUnitDataList.Add(unitData);
                    }
                }
                SerializeCampInfo();
                // Listeners are notified only after the lists and the serialized map have been
                // updated.
                MsgSender.SendMsg(SendType.UGCCampInfoSaveSuccess);
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("保存阵营数据，服务端返回失败");
                break;
        }
    }

    /// <summary>
    /// Returns the live list, so callers see later refreshes, and any change they make alters this
    /// model.
    /// </summary>
    public List<CampUnitData> GetCampInfo()
    {
        return mCampUnitDataList;
    }

    public void SetCampList(List<CampUnitData> campList)
    {
    }

    /// <summary>
    /// An unknown build type yields a fresh empty list that is not stored.
    /// </summary>
    public List<CampBuildingData> GetAllBuildingByType(BuildType buildType)
    {
        if (mBuildTypeDict.ContainsKey(buildType))
        {
            return mBuildTypeDict[buildType];
        }

        return new List<CampBuildingData>();
    }

    public Dictionary<BuildType, List<CampBuildingData>> GetAllBuildingData()
    {
        return mBuildTypeDict;
    }

    /// <summary>
    /// curPosInfoList is read in step with mCampUnitDataList by index, so it needs at least as many
    /// entries, in the same position order. Only units that are not on the attack side are rebuilt
    /// and sent.
    /// </summary>
    public void CommitCampChange(List<UGCBuildingPositionInfo> curPosInfoList)
    {
        List<CampUnitData> campInfo = new List<CampUnitData>();
        for (int i = 0; i < mCampUnitDataList.Count; i++)
        {
            UGCBuildingPositionInfo locationInfo = curPosInfoList[i];
            CampUnitData unitData = new CampUnitData();
            unitData.mPosId = locationInfo.mPosId;
            RefPositionForUGC refPosForUGC = RefPositionForUGC.GetRefData(locationInfo.mPosId);
            unitData.mBuildType = refPosForUGC.buildType;
            // An empty slot keeps building id 0, and ConvertToServerCampInfo later drops it from
            // the request.
            if (locationInfo.mUGCBuildingData.Value == null)
            {
                unitData.mBuildingId = 0;
                campInfo.Add(unitData);
                continue;
            }
            int buildClass = locationInfo.mUGCBuildingData.Value.mBuildingClass;
            int mLevel = locationInfo.mUGCBuildingData.Value.mLevel.Value;

            int buildingId = 0;
            unitData.mStationHeroId = 0;
            // The barrack or trap branch is chosen by the type already stored at this index, while
            // mBuildType above comes from the new position's reference row. A barrack slot must be
            // a UGCBarrackItem for the hero id cast, and any other type leaves buildingId at 0.
            if (mCampUnitDataList[i].mBuildType == BuildType.barrack)
            {
                RefBarrackForUGC refBarrackForUGC = RefBarrackForUGC.GetRefBarrackForUGCByType(buildClass, mLevel);
                buildingId = refBarrackForUGC.barrackId;
                unitData.mStationHeroId = ((UGCBarrackItem)locationInfo).mStationHeroId.Value;
            }
            else if (mCampUnitDataList[i].mBuildType == BuildType.trap)
            {
                RefTrapForUGC refTrapForUGC = RefTrapForUGC.GetRefTrapForUGCByType(buildClass, mLevel);
                buildingId = refTrapForUGC.trapId;
            }
            unitData.mBuildingId = buildingId;
            campInfo.Add(unitData);
        }
        SaveToServer(campInfo);
    }

    /// <summary>
    /// First pass example: a barrack with building id 12 and hero 5 at position 7 gives key 7 and
    /// value "12;5", and a trap with id 30 at position 9 gives "30". Slots with id 0 are skipped.
    /// </summary>
    private void SerializeCampInfo()
    {
        mSerializeCampInfo.Clear();
        for (int i = 0; i < mCampUnitDataList.Count; i++)
        {
            if (mCampUnitDataList[i].mBuildingId == 0)
            {
                continue;
            }

            string tmpStr = mCampUnitDataList[i].mBuildingId.ToString();
            if (mCampUnitDataList[i].mBuildType == BuildType.barrack)
            {
                tmpStr += ";" + mCampUnitDataList[i].mStationHeroId;
            }

            mSerializeCampInfo.Add(mCampUnitDataList[i].mPosId, tmpStr);
        }

        //反转数据，存护盾
        //6001(100-999) 地堡(1000-9999)
        int keyPosId = 0;
        // The second pass copies each non-empty barrack or HQ to the attack-side position at the
        // same index, offsets its id and writes hero 0, so barrack 12 becomes "112;0" and HQ 5
        // becomes "1005;0". mAttackCampUnitDataList needs an entry at each such index, and because
        // Add throws on a duplicate key, these positions must not repeat keys from the first pass.
        int buildingId = 0;
        for (int i = 0; i < mCampUnitDataList.Count; i++)
        {
            buildingId = mCampUnitDataList[i].mBuildingId;
            if (mCampUnitDataList[i].mBuildType == BuildType.trap)
            {
                continue;
            }

            if (mCampUnitDataList[i].mBuildingId == 0)
            {
                continue;
            }

            keyPosId = mAttackCampUnitDataList[i].mPosId;
            if (mCampUnitDataList[i].mBuildType == BuildType.barrack)
            {
                buildingId += 100;
            }
            else if (mCampUnitDataList[i].mBuildType == BuildType.HQ)
            {
                buildingId += 1000;
            }

            string tmpStr = buildingId.ToString();
            tmpStr += ";" + 0;
            mSerializeCampInfo.Add(keyPosId, tmpStr);
        }
    }

    public Dictionary<int, string> GetSerializeCampInfo()
    {
        return mSerializeCampInfo;
    }

    /// <summary>
    /// Dead actors are pruned first, and then a duplicate reference is rejected with an error log.
    /// For a type outside the two seeded keys nothing is stored, yet UGCActorCreated is still sent.
    /// </summary>
    public void AddActorInfo(UGCActorType ugcActorType, ActorInfo actorInfo)
    {
        if (actorInfo == null)
        {
            CatDebugger.LogError("actorInfo = null");
            return;
        }

        // ClearList stores a new list in place of the old one, so the list must be fetched again
        // after this call.
        ClearList(ugcActorType);

        List<ActorInfo> temList = GetActorListByType(ugcActorType);
        if (temList.IndexOf(actorInfo) != -1)
        {
            CatDebugger.LogError("actorInfo 已存在 instId = " + actorInfo.InstId);
            return;
        }
        temList.Add(actorInfo);
        SetActorListByType(ugcActorType, temList);

        MsgSender.SendMsg(SendType.UGCActorCreated, ugcActorType, actorInfo);
    }

    public Dictionary<UGCActorType, List<ActorInfo>> GetUGCMapActorInfoDict()
    {
        return mUGCActorInfoDict;
    }

    /// <summary>
    /// Empties each list in place; both keys remain.
    /// </summary>
    public void ClearUGCMapActorInfoDict()
    {
        var enumerator = mUGCActorInfoDict.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.Clear();
        }
    }

    /// <summary>
    /// Pads the server list to one entry per configured position. The server list is sorted by
    /// descending _idx and then consumed in step with the position ids, and the next server entry
    /// is taken only when its _idx matches. Example: positions 3, 2, 1 with server entries at 3 and
    /// 1 give entry 3 from the server, an empty entry for 2, and entry 1 from the server.
    /// </summary>
    private List<CampUnitData> ConvertToClientCampInfo(List<NetClient.EmbattleInfo> serverCampList)
    {
        if (serverCampList == null)
        {
            CatDebugger.LogError("serverCampList = null");
            return new List<CampUnitData>();
        }

        List<CampUnitData> clientCampInfoList = new List<CampUnitData>();

        // The comparer sorts the caller's list in place, highest _idx first.
        serverCampList.Sort((data1, data2) =>
                            data1._idx <= data2._idx ? 1 : -1);

        List<int> mAllPositionIds = RefPositionForUGC.GetAllPositionIds();
        List<NetClient.EmbattleInfo> tmpServerCampList = new List<NetClient.EmbattleInfo>();
        //serverCampInfo数据可能不全，bug修改，统一保存 位置idx。注意这里占用的势力ID
        int countNum = 0;
        for (int i = 0; i < mAllPositionIds.Count; i++)
        {
            if (serverCampList.Count > countNum && serverCampList[countNum]._idx == mAllPositionIds[i])
            {
                tmpServerCampList.Add(serverCampList[countNum]);
                countNum += 1;
            }
            else
            {
                NetClient.EmbattleInfo emptyEmInfo = new NetClient.EmbattleInfo();
                emptyEmInfo._idx = (byte)mAllPositionIds[i];
                RefPositionForUGC tmpRef = RefPositionForUGC.GetRefData(mAllPositionIds[i]);
                // Missing HQ positions are filled with building id 2001, and every other missing
                // position gets 0, which the rest of this class treats as empty.
                if (tmpRef.buildType == BuildType.HQ)
                {
                    emptyEmInfo._uints_id = 2001;
                }
                else
                {
                    emptyEmInfo._uints_id = 0;
                }

                tmpServerCampList.Add(emptyEmInfo);
            }
        }

        for (int i = 0; i < tmpServerCampList.Count; i++)
        {
            NetClient.EmbattleInfo tmpEmInfo = tmpServerCampList[i];
            CampUnitData unitData = new CampUnitData();
            unitData.mPosId = tmpEmInfo._idx;
            RefPositionForUGC refPosData = RefPositionForUGC.GetRefData(unitData.mPosId);
            unitData.mBuildType = refPosData.buildType;
            unitData.mBuildingId = tmpEmInfo._uints_id;
            unitData.mStationHeroId = tmpEmInfo._hero_id;
            clientCampInfoList.Add(unitData);
        }
        return clientCampInfoList;
    }

    /// <summary>
    /// Also sorts the caller's list in place by descending position id, then drops empty slots. Ids
    /// are narrowed to byte and ushort, so position ids above 255 and building or hero ids above
    /// 65535 wrap.
    /// </summary>
    private List<NetClient.EmbattleInfo> ConvertToServerCampInfo(List<CampUnitData> clientList)
    {
        if (clientList == null)
        {
            CatDebugger.Log("clientList = null");
            return new List<NetClient.EmbattleInfo>();
        }

        List<NetClient.EmbattleInfo> serverInfoList = new List<NetClient.EmbattleInfo>();

        clientList.Sort((data1, data2) => (data1.mPosId <= data2.mPosId) ? 1 : -1);

        for (int i = 0; i < clientList.Count; i++)
        {
            CampUnitData unitData = clientList[i];
            if (unitData.mBuildingId == 0)
            {
                continue;
            }
            NetClient.EmbattleInfo tmpEmInfo = new NetClient.EmbattleInfo();
            tmpEmInfo._idx = (byte)unitData.mPosId;
            tmpEmInfo._uints_id = (ushort)unitData.mBuildingId;
            tmpEmInfo._hero_id = (ushort)unitData.mStationHeroId;
            serverInfoList.Add(tmpEmInfo);
        }
        return serverInfoList;
    }

    /// <summary>
    /// Builds a new list of the living actors and stores it in place of the old one.
    /// </summary>
    private void ClearList(UGCActorType ugcActorType)
    {
        List<ActorInfo> temList = GetActorListByType(ugcActorType);
        List<ActorInfo> retList = new List<ActorInfo>();
        for (int i = 0; i < temList.Count; i++)
        {
            if (temList[i].IsDead())
            {
                continue;
            }

            retList.Add(temList[i]);
        }
        SetActorListByType(ugcActorType, retList);
    }

    /// <summary>
    /// An unknown type gets a throwaway empty list.
    /// </summary>
    private List<ActorInfo> GetActorListByType(UGCActorType ugcActorType)
    {
        if (!mUGCActorInfoDict.ContainsKey(ugcActorType))
        {
            return new List<ActorInfo>();
        }

        return mUGCActorInfoDict[ugcActorType];
    }

    private void SetActorListByType(UGCActorType ugcActorType, List<ActorInfo> list)
    {
        if (!mUGCActorInfoDict.ContainsKey(ugcActorType))
        {
            return;
        }

        mUGCActorInfoDict[ugcActorType] = list;
    }
}
