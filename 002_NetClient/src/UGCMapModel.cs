using FMODUnity;
using UnityEngine;
using NetClient;
using System.Collections.Generic;
using System;

public class UGCMapModel : IUGCMapInterface, IPersistent
{
    public string TestDefenderForm
    {
        get;
        set;
    }

    public int TestMapId
    {
        get;
        set;
    }

    public int TestMapLevel
    {
        get;
        set;
    }

    private UGCBaseEditMap      ugcBaseEditMap;
    private List<int>           mDefInUsedCardIdList        = new List<int>();
    private uint                mDataBits;
    private Dictionary<int, int> mMapDict                   = new Dictionary<int, int>();
    private int                 mCurDefMapId;

    private List<OnIdsChange>   mDefInUsedCardIdListChangeCallback = new List<OnIdsChange>();

    private AttackerFormDetail     mMyAtkFormDetail;
    private List<int>           mAtkInUsedCardIdList        = new List<int>();
    private List<int>           mAtkInUsedSkillIdList       = new List<int>();
    private List<OnIdsChange>   mOnAtkInUsedCardIdListChange = new List<OnIdsChange>();
    private List<OnIdsChange>   mOnAtkInUsedSkillIdListChange = new List<OnIdsChange>();

    private List<UGCSceneOpponentInfo>  mSceneOpponentInfoList          = new List<UGCSceneOpponentInfo>();
    private List<OnUGCOpponentListChange> mOnSceneOpponentInfoListChange = new List<OnUGCOpponentListChange>();

    private OppoDefenderForm    mCurOpponentDefForm;
    private UGCBuildingMapInfo  mCurOpponentBattleMapInfo;
    private int                 mCurUGCSceneOppIndex = -1; //当前攻击的UGC目标玩家。
    private List<int>           mCurOpponentDefCardIdList           = new List<int>();
    private List<OnIdsChange>   mOnCurOpponentDefCardIdListChange   = new List<OnIdsChange>();
    
    private List<UGCGridSerilizeData> mCurOpponentDefSeriliazeDataList = new List<UGCGridSerilizeData>();
    private List<UGCGridSerilizeData> mCurOpponentBattleSeriliazeDataList = new List<UGCGridSerilizeData>();

    private int                 mUGCScore;
    private List<Action<int>>   mOnUGCScoreChange = new List<Action<int>>();

    private int                 mDefFormVersion;
    private int                 mAtkFormVersion;
    private UgcBattleInfoData   mUGCBattleInfoData;

    private string              mAttkOppStrZ = string.Empty;

    private bool                mDefFormDirty;
    private bool                mAtkFormDirty;

    private BoUGCItem           mBoUGCItem;
    private BoUGCItem           mOppBoUGCItem;

    private Action              mReqOppDetailCallback;
    private int                 m_CurrentGuideStep = 0;
    private Action              mSetDefFormSuccCallback;
    private Action              mAttackOppCallback;

    public Dictionary<int, UGCBuildingMapInfo> mUGCPveMapInfo = new Dictionary<int, UGCBuildingMapInfo>();

    private Vector2[] m_PveCastlePos = new Vector2[]
    {
        new Vector2(10, 7),
        new Vector2(13, 13),
        new Vector2(7, 13),
    };
    public void Init()
    {}

    public void InitBaseData()
    {
        List<int> cardList              = RefMosterCard.GetAllCardId();
        List<int> globalSkillList       = RefUGCGlobalSkill.GetGlobalSkillList();
        List<int> mTrapIdList           = RefUGCTrap.GetTrapIdList();

        mBoUGCItem = new BoUGCItem(cardList, globalSkillList, mTrapIdList, true);
    }

    public void InitUGCMapSet(List<UgcMapSet> mapList)
    {
        if(mapList == null)
        {
            CatDebugger.LogError(string.Format("mapList = null"));
            return;
        }
        mMapDict = new Dictionary<int, int>();
        for (int i=0; i<mapList.Count; ++i)
        {
            UgcMapSet tMapSet = mapList[i];
            if (mMapDict.ContainsKey(tMapSet._id))
            {
                CatDebugger.LogError(string.Format("重复的地图Id = {0}", tMapSet._id));
            
            }
            else
            {
                mMapDict.Add(tMapSet._id, tMapSet._level);
            }
        }
    }
	
    public void InitCardSet(List<UgcMobCardSet> cardList)
    {
        if (cardList == null)
        {
            CatDebugger.LogError("cardList = null");
            return;
        }

        mBoUGCItem.InitPlayerCardSet(cardList);
    }

    public void InitSkillSet(List<UgcMapSkillSet> skillList)
    {
        if (skillList == null)
        {
            CatDebugger.LogError("skillList = null");
            return;
        }

        mBoUGCItem.InitPlayerGlobalSkillSet(skillList);
    }
	
    public void InitUGCTrapList(List<UgcUnitSet> trapList)
    {
        if(trapList == null)
        {
            CatDebugger.LogError(string.Format("trapList = null"));
            return;
        }

        mBoUGCItem.InitPlayerTrapSet(trapList);
    }

    public void InitAtkForm(string formStr)
    {
        AttackerForm tForm = new AttackerForm(formStr);
        mAtkFormVersion = tForm.mVersion;

        mAtkInUsedCardIdList = new List<int>();
        for (int i=0; i<tForm.mCardIdArr.Length; ++i)
        {
            int tCardId = tForm.mCardIdArr[i];
            mAtkInUsedCardIdList.Add(tCardId);
        }

        mAtkInUsedSkillIdList = new List<int>();
        for (int i=0; i<tForm.mSkillIdArr.Length; ++i)
        {
            int tSkillId = tForm.mSkillIdArr[i];
            mAtkInUsedSkillIdList.Add(tSkillId);
        }

        BattleTeamBiz tTeam = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
        tTeam.Clear();
        for (int i=0; i<tForm.mHeroIdArr.Length; ++i)
        {
            int tHeroId = tForm.mHeroIdArr[i];
            if (tHeroId == -1)
            {
                continue;
            }
            tTeam.AddHero(tHeroId);
        }
    }

    public void InitDefForm(string formStr)
    {
        DefenderForm tDefForm   = new DefenderForm(formStr);
        
        //地图Id下所有地图等级的建筑物是相同的，所以只需要取出当前缓存MapId下卡牌和建筑物的状态就可以了。
        mCurDefMapId = tDefForm.mMapId;

        if( !mMapDict.ContainsKey(mCurDefMapId))
        {
            CatDebugger.Log("不存在MapId = " + mCurDefMapId);
            return;
        }
        
        mDefInUsedCardIdList = new List<int>();
        int tCardIdLen = tDefForm.mCardArr.Length;
        for (int i = 0; i < tCardIdLen; ++i)
        {       // 保存出战卡牌的情况。
            int tCardId = tDefForm.mCardArr[i];
            mDefInUsedCardIdList.Add(tCardId);
        }
        
        tCardIdLen = tDefForm.mServerMapUnitDataList.Count;
        for (int i = 0; i < tCardIdLen; ++i)
        {
            ServerMapUnitData tServerMapUnitData = tDefForm.mServerMapUnitDataList[i];
            int tId = tServerMapUnitData.mId;
            UGCItemTrap tTrap = mBoUGCItem.GetTrapById(tId);

            if(tTrap == null)
            {
                tDefForm.mServerMapUnitDataList[i] = tServerMapUnitData;
                continue;
            }
            tTrap.Use();
            tDefForm.mServerMapUnitDataList[i] = tServerMapUnitData;
        }

        UGCBuildingMapInfo mapInfo = Singleton<UGCMapInfoManager>.Instance.Load(mCurDefMapId);
        ugcBaseEditMap  = new UGCBaseEditMap(mapInfo, mMapDict[mCurDefMapId], tDefForm.mServerMapUnitDataList,mBoUGCItem,true);
        mDefFormVersion = tDefForm.mVersion;
    }

    public void InitMyUGCChest()
    {
        ProtoSender.Send_GuildLoadTBSet(OnRecv_GuildLoadTBSet);
    }

    private void OnRecv_GuildLoadTBSet(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        InCodes inCode = protoRecv.InCode;
        switch (inCode)
        {
            case InCodes.GuildLoadTBSetOk:
                {
                    GuildLoadTBSetOk tMsg = new GuildLoadTBSetOk();
                    protoRecv.UnPack<GuildLoadTBSetOk>(tMsg);
                    mUGCChestList.Clear();
                    for (int i = 0; i < tMsg._box_set.Count; ++i)
                    {
                        UGCChestControl tCtrl = new UGCChestControl(tMsg._box_set[i]);
                        mUGCChestList.Add(tCtrl);
                    }
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("获取宝箱 OpNg");
                break;
        }
    }

    //我自己的所有UGC.  
    public UGCBaseEditMap GetUGCMapEditHandle()
    {
        return ugcBaseEditMap;
    }

    public bool DefSwitchCard(int oldInUseId, int avaliableId, int index)
    {
        mDefInUsedCardIdList[index] = avaliableId;
        SetDefInUsedCardIdList(mDefInUsedCardIdList);

        RuntimeManager.PlayOneShot("event:/ui/button/B_ugc_exchange");
        mDefFormDirty = true;
        return true;
    }

    public BoUGCItem GetBoUGCItem(BoUGCItemType type = BoUGCItemType.ME)
    {
        if(type == BoUGCItemType.ME)
        {
            return mBoUGCItem;
        }
        return mOppBoUGCItem;
    }

    public List<int> GetDefInUsedCardIdList()
    {
        return mDefInUsedCardIdList;
    }

    public List<int> GetDefInUsedCardRefDataList()
    {
        List<int> tRefIdList = new List<int>();
		
		for(int i=0;i<mDefInUsedCardIdList.Count;i++){
			if(mDefInUsedCardIdList[i]<=0){
				continue;
			}
			int id                  = mDefInUsedCardIdList[i];                  
        	UGCItemCard tUsedCard   = mBoUGCItem.GetCardById(id);
			
        	tRefIdList.Add(tUsedCard.GetRefDataId());
		}
        return tRefIdList;
    }

    public void SetDefInUsedCardIdList(List<int> inUsedIds)
    {
        mDefInUsedCardIdList = inUsedIds;
        
        for(int i=0;i< mDefInUsedCardIdListChangeCallback.Count; ++i)
        {
            mDefInUsedCardIdListChangeCallback[i](mDefInUsedCardIdList);
        }
    }

    public void SubscribeInUsedCardIdListChange(OnIdsChange func)
    {
        if (func == null)
        {
            return;
        }
        if((mDefInUsedCardIdListChangeCallback.IndexOf(func) != -1))
        {
            return;
        }
        
        mDefInUsedCardIdListChangeCallback.Add(func);
        func(mDefInUsedCardIdList);
    }
    
    public void RemoveSubscribeInUsedCardIdListChange(OnIdsChange func)
    {
        if( mDefInUsedCardIdListChangeCallback.IndexOf( func ) == -1)
        {
            return;
        }
        mDefInUsedCardIdListChangeCallback.Remove(func);
    }
    
    public void SetDataBits(uint dataBits)
    {
        mDataBits = dataBits;
    }

    public bool CanTileId(int index, int trapId, bool isOwn = false)
    {
        return ugcBaseEditMap.CanTileId(index, trapId, isOwn);
    }

    public int GetCurrentTrapCost()
    {
        return ugcBaseEditMap.GetCurrentTrapCost();
    }

    public bool CheckTrapTotalCost(int _id)
    {
        return ugcBaseEditMap.CheckTrapTotalCost(_id);
    }

    public bool UnTile(int index)
    {
        int tTrapId = ugcBaseEditMap.UnTile(index);
        if(tTrapId != -1)
        {
            mDefFormDirty = true; 
            return true;
        }
        return false;
    }

    public bool Tile(int index, int trapId, bool isOwn = false)
    {
        UGCItemTrap tTrap = mBoUGCItem.GetTrapById(trapId);
        if (tTrap == null || !tTrap.IsActive())
        {
            return false;
        }

        if(!tTrap.Use())
        {
            return false;
        }

        if (ugcBaseEditMap.Tile(index, trapId,isOwn))
        {
            mDefFormDirty = true;
            return true;
        }

        return false;
    }

    public bool Dismantle(int trapId)
    {
        if (trapId > 100)       // BOT 舍弃了 120 的范围 / 100 。
        {
            trapId = trapId / 100;
        }
        UGCItemTrap tTrap = mBoUGCItem.GetTrapById(trapId);
        if( tTrap == null || !tTrap.IsActive())
        {
            return false;
        }

        tTrap.Recycle();
        return true;
    }

    public void SetAtkInUsedCardIdList(List<int> inUsedList)
    {
        mAtkInUsedCardIdList = inUsedList;

        for (int i = 0; i < mOnAtkInUsedCardIdListChange.Count; ++i)
        {
            mOnAtkInUsedCardIdListChange[i](mAtkInUsedCardIdList);
        }
    }

    public List<int> GetAtkInUsedCardIdList()
    {
        return mAtkInUsedCardIdList;
    }

    public List<int> GetAtkInUsedCardRefDataIdList()
    {
        List<int> tRefIdList = new List<int>();
		
        for(int i=0;i<mAtkInUsedCardIdList.Count;i++){
			int id                  = mAtkInUsedCardIdList[i];                  
            if(id<=0){
				continue;
			}
        	UGCItemCard tUsedCard   = mBoUGCItem.GetCardById(id);
			
        	tRefIdList.Add(tUsedCard.GetRefDataId());
		}
        return tRefIdList;
    }

    public void SubscribeAtkInUsedCardIdListChange(OnIdsChange func)
    {
        if (func == null)
        {
            return;
        }

        if (mOnAtkInUsedCardIdListChange.IndexOf(func) != -1)
        {
            return;
        }

        mOnAtkInUsedCardIdListChange.Add(func);
        func(mAtkInUsedCardIdList);
    }

    public void RemoveSubscribeAtkInUsedCardIdListChange(OnIdsChange func)
    {
        if (mOnAtkInUsedCardIdListChange.IndexOf(func) != -1)
        {
            mOnAtkInUsedCardIdListChange.Remove(func);
        }
    }

    public void SetAtkInUsedSkillIdList(List<int> skillIds)
    {
        mAtkInUsedSkillIdList = skillIds;

        for (int i = 0; i < mOnAtkInUsedSkillIdListChange.Count; ++i)
        {
            mOnAtkInUsedSkillIdListChange[i](mAtkInUsedSkillIdList);
        }
    }

    public List<int> GetAtkInUsedSkillIdList()
    {
        return mAtkInUsedSkillIdList;
    }

    public List<int> GetAtkInUsedSkillRefDataIdList()
    {
        List<int> tRefIdList = new List<int>();
		
		for(int i=0;i<mAtkInUsedSkillIdList.Count;i++){
			int id                  = mAtkInUsedSkillIdList[i];                  
			if(id<=0){
				continue;
			}
        	UGCItemGlobalSkill tUsedSkill    = mBoUGCItem.GetGlobalSkillById(id);
			
        	tRefIdList.Add(tUsedSkill.GetRefDataId());
		}
        return tRefIdList;
    }

    public void SubscribeAtkInUsedSkillIdListChange(OnIdsChange func)
    {
        if (func == null)
        {
            return;
        }

        if (mOnAtkInUsedSkillIdListChange.IndexOf(func) != -1)
        {
            return;
        }

        mOnAtkInUsedSkillIdListChange.Add(func);
        func(mAtkInUsedSkillIdList);
    }

    public void RemoveSubscribeAtkInUsedSkillIdListChange(OnIdsChange func)
    {
        if (mOnAtkInUsedSkillIdListChange.IndexOf(func) != -1)
        {
            mOnAtkInUsedSkillIdListChange.Remove(func);
        }
    }

    public bool AtkSwitchCard(int oldInUseId, int avaliableId, int index)
    {
        mAtkInUsedCardIdList[index] = avaliableId;
        SetAtkInUsedCardIdList(mAtkInUsedCardIdList);

        RuntimeManager.PlayOneShot("event:/ui/button/B_ugc_exchange");
        mAtkFormDirty = true;
        return true;
    }

    public bool AtkSwitchSkill(int oldInUseId, int avaliableId, int index)
    {
        mAtkInUsedSkillIdList[index] = avaliableId;
        SetAtkInUsedSkillIdList(mAtkInUsedSkillIdList);

        RuntimeManager.PlayOneShot("event:/ui/button/B_ugc_exchange");
        mAtkFormDirty = true;
        return true;
    }

    public void RequestUGCOpponentDetail(int posId, Action callback)
    {
        mReqOppDetailCallback = callback;

        for (int i = 0; i < mSceneOpponentInfoList.Count; ++i)
        {
            UGCSceneOpponentInfo tInfo = mSceneOpponentInfoList[i];
            
            //tInfo.mPosId+1 = 1,2,3
            //posId            = 1,2,3,221
            //进入可攻击UI界面时，通过UGCQueryScene来请求新手引导请求信息
            //点击攻击按钮时，通过index找到玩家的数据对象（服务器目前 没有定义 引导关时的 点击指定index位置的  请求数据方法）
            
            if (tInfo.mPosId == posId )
            {
                mCurUGCSceneOppIndex = i;
                break;
            }
        }

        // 新手引导前引导关攻击打开CD界面会报错
        if (IsGuideFinished)
        {
            ProtoSender.Send_UGCQueryOpponentDetail((ushort)posId, OnRecv_UGCQueryOpponentDetail);
        }
        else
        {
            // 目前只有新手引导关会走这里，提前赋值地图
            if(mReqOppDetailCallback != null)
            {
                mCurOpponentBattleMapInfo = mUGCPveMapInfo[mSceneOpponentInfoList[mCurUGCSceneOppIndex].mPosId];
                mReqOppDetailCallback();
                mReqOppDetailCallback = null;
            }
            
        }
    }

    public UGCSceneOpponentInfo GetCurUGCSceneOpponentInfo()
    {
        return mSceneOpponentInfoList[mCurUGCSceneOppIndex];
    }

    public UGCSceneOpponentInfo GetTestUGCSceneOpponentInfo()
    {
        return new UGCSceneOpponentInfo() {mName = "Test",mTeamLevel = 1} ;
    }

    public void SetCurOpponentDefCardIdList(List<int> cardList)
    {
        mCurOpponentDefCardIdList = cardList;

        for (int i = 0; i < mOnCurOpponentDefCardIdListChange.Count; ++i)
        {
            mOnCurOpponentDefCardIdListChange[i](mCurOpponentDefCardIdList);
        }
    }

    public List<int> GetCurOpponentDefCardIdList()
    {
        return mCurOpponentDefCardIdList;
    }

    public List<int> GetCurOpponentDefCardRefDataIdList()
    {
        List<int> tRefIdList = new List<int>();
		for (int i=0;i<mCurOpponentDefCardIdList.Count;i++)
		{
		    int id			= mCurOpponentDefCardIdList[i];
		    if(id<=0){
				continue;
			}
		    UGCItemCard tUsedCard	= mOppBoUGCItem.GetCardById(id);
		
		    tRefIdList.Add(tUsedCard.GetRefDataId());
		}
        return tRefIdList;
    }

    public void SubscribeCurOpponentDefCardIdListChange(OnIdsChange func)
    {
        if (func == null)
        {
            return;
        }
        if (mOnCurOpponentDefCardIdListChange.IndexOf(func) != -1)
        {
            return;
        }
        
        mOnCurOpponentDefCardIdListChange.Add(func);
        func(mCurOpponentDefCardIdList);
    }

    public void RemoveSubscribeCurOpponentDefCardIdListChange(OnIdsChange func)
    {
        if (mOnCurOpponentDefCardIdListChange.IndexOf(func) !=-1)
        {
            mOnCurOpponentDefCardIdListChange.Remove(func);
        }
    }

    public int CurrentGuideStep
    {
        set
        {
            m_CurrentGuideStep = value;
        }

        get
        {
            return m_CurrentGuideStep;
        }
    }

    public bool IsGuideFinished
    {
        get
        {
            return m_CurrentGuideStep >= m_PveCastlePos.Length;
        }
    }

    //可攻击列表界面。 读取ugc列表记录。
    public void RequestUGCSceneOpponentList()
    {
        ProtoSender.Send_UGCQueryScene(OnRecv_UGCQuerySceneOK);
    }

    public void SetUGCSceneOpponentInfoList(List<UGCSceneOpponentInfo> list)
    {
        mSceneOpponentInfoList = list;

        for (int i = 0; i < mOnSceneOpponentInfoListChange.Count; ++i)
        {
            if (mOnSceneOpponentInfoListChange[i] != null)
            {
                mOnSceneOpponentInfoListChange[i](mSceneOpponentInfoList);
            }
        }
    }

    public List<UGCSceneOpponentInfo> GetUGCSceneOpponentInfoList()
    {
        return mSceneOpponentInfoList;
    }

    public void SubscribeUGCSceneOpponentInfoListChange(OnUGCOpponentListChange func)
    {
        if (func == null)
        {
            return;
        }
        if (mOnSceneOpponentInfoListChange.IndexOf( func ) != -1)
        {
            return;
        }

        mOnSceneOpponentInfoListChange.Add(func);
        func(mSceneOpponentInfoList);
    }

    public void RemoveSubscribeUGCSceneOpponentInfoListChange(OnUGCOpponentListChange func)
    {
        if (mOnSceneOpponentInfoListChange.IndexOf(func) != -1)
        {
            mOnSceneOpponentInfoListChange.Remove(func);
        }
    }

    public OppoDefenderForm GetCurOpponentDefenderForm()
    {
        return mCurOpponentDefForm;
    }

    public List<UGCGridSerilizeData> GetCurOpponentDefSeriliazeDataList()
    {
        return mCurOpponentDefSeriliazeDataList;
    }

    public List<UGCGridSerilizeData> GetCurOpponentBattleSerilizeDataList()
    {
        return mCurOpponentBattleSeriliazeDataList;
    }

    public UGCBuildingMapInfo GetCurOpponentBattleMapInfo()
    {
        return mCurOpponentBattleMapInfo;
    }

    public List<UGCGridSerilizeData> GetMyDefSeriliazeDataList()
    {
        return ugcBaseEditMap.GetSerilizeDataList();
    }

    public List<UGCGridSerilizeData> GetMyBattleSeriliazeDataList()
    {
        return ugcBaseEditMap.GetBattleSerilizeDataList();
    }

    public UGCBuildingMapInfo GetMyBattleMapInfo()
    {
        return ugcBaseEditMap.GetBattleMapInfo();
    }

    public void SetMyDefenderFormToServer(Action callback)
    {
        mSetDefFormSuccCallback = callback;

        string tPackStr = string.Empty;
        tPackStr += this.mDefFormVersion + ".";
        tPackStr += this.mCurDefMapId + ".";
        for (int i=0; i<12; ++i)
        {
            int tCardId = 0;
            if (i<mDefInUsedCardIdList.Count)
            {
                tCardId = mDefInUsedCardIdList[i];
            }
            else
            {
                tCardId = 0;
            }
            tPackStr += tCardId;
            if (i == 11)
            {
                tPackStr += ".";
            }
            else
            {
                tPackStr += ",";
            }
        }

        string tUnitStr = string.Empty;
        List<UGCGridSerilizeData> tServerMapUnitData = ugcBaseEditMap.GetSeriliazeUnitDataList();
        for (int i=0; i<tServerMapUnitData.Count; ++i)
        {
            UGCGridSerilizeData tSerilizeData = tServerMapUnitData[i];
            tUnitStr += tSerilizeData.mZ + ",";
            tUnitStr += tSerilizeData.mX + ",";
            tUnitStr += tSerilizeData.mPlaceBuildingId;

            if (i == tServerMapUnitData.Count - 1)
            {
                tUnitStr += ".";
            }
            else
            {
                tUnitStr += ";";
            }
        }

        if (tServerMapUnitData.Count == 0)
        {
            tUnitStr += ".";
        }
        tPackStr += tUnitStr;

        string tHeroSt = string.Empty;
        tServerMapUnitData = ugcBaseEditMap.GetSeriliazeStationHeroDataList();
         
        int tCount = tServerMapUnitData.Count;
        List<UGCGridSerilizeData> tNullData = new List<UGCGridSerilizeData>();
        for (int k = 0; k < tCount; ++k)
        {
            UGCGridSerilizeData tSerilizeData = tServerMapUnitData[k];
            if (tSerilizeData.mStationHeroId == 0)
            {
               tNullData.Add(tSerilizeData);
            }
        }
        for (int l = 0; l < tNullData.Count; ++l)
        {
            tServerMapUnitData.Remove(tNullData[l]);
        }
        
        for (int j = 0; j < tServerMapUnitData.Count; ++j)
        {
            UGCGridSerilizeData tSerilizeData = tServerMapUnitData[j];

            if (tSerilizeData.mStationHeroId == 0)
                continue;

            tHeroSt += tSerilizeData.mZ + ",";
            tHeroSt += tSerilizeData.mX + ",";
            tHeroSt += tSerilizeData.mStationHeroId;
            
            if ( j != tServerMapUnitData.Count-1)
            {
                tHeroSt += ";";
            }
        }

        tPackStr += tHeroSt;

        ProtoSender.Send_UGCSetDefenderForm(tPackStr, OnRecv_SetDefenderForm);
    }

    public void AttackOpponent(int posId, Action callback)
    {
        mAttackOppCallback = callback;

        string tAtkFormStr = mAtkFormVersion + ".";
        for (int i=0; i<mAtkInUsedSkillIdList.Count; ++i)
        {
            int tSkillId = mAtkInUsedSkillIdList[i];
            tAtkFormStr += tSkillId;
            if (i == mAtkInUsedSkillIdList.Count-1)
            {
                tAtkFormStr += ".";
            }
            else
            {
                tAtkFormStr += ",";
            }
        }

        for (int i=0; i<mAtkInUsedCardIdList.Count; ++i)
        {
            int tCardId = mAtkInUsedCardIdList[i];
            tAtkFormStr += tCardId;
            if (i == mAtkInUsedCardIdList.Count-1)
            {
                tAtkFormStr += ".";
            }
            else
            {
                tAtkFormStr += ",";
            }
        }

        BattleTeamBiz tTeam = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
        List<int> tHeroIdList = tTeam.HeroList;
        List<int> tValidHeroList = new List<int>();
        for (int i=0; i<tHeroIdList.Count; ++i)
        {
            if (tHeroIdList[i] != -1 && tHeroIdList[i] != 0)
            {
                tValidHeroList.Add(tHeroIdList[i]);
            }
        }
        for (int i=0; i<tValidHeroList.Count; ++i)
        {
            tAtkFormStr += tValidHeroList[i];
            if (i != tValidHeroList.Count-1)
            {
                tAtkFormStr += ",";
            }
        }

        string s = string.Empty;
        s += "PosId = " + posId + ", atkForm = " + tAtkFormStr;

        CatDebugger.Log(s);

        ProtoSender.Send_UGCAttackOpponent((ushort)posId, tAtkFormStr, OnRecv_UGCAttackOpponent);
    }

    public List<int> GetTileIndexList(int index,int buildingId)
    {
        return ugcBaseEditMap.GetTileIndexList(index, buildingId);
    }

    public string GetAtkOppStrZ()
    {
        return mAttkOppStrZ;
    }

    private void OnRecv_UGCQuerySceneOK(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        InCodes inCode = protoRecv.InCode;
        switch (inCode)
        {
            case InCodes.OpNg:
                CatDebugger.LogError("UgcQueryScene OpNg");
                break;
            case InCodes.UgcQuerySceneOk:
                {
                    m_CurrentGuideStep = int.MaxValue;
                    UgcQuerySceneOk tMsg = new UgcQuerySceneOk();
                    protoRecv.UnPack<UgcQuerySceneOk>(tMsg);

                    m_CurrentGuideStep = 10;
                    List<UGCSceneOpponentInfo> tList = new List<UGCSceneOpponentInfo>();
                    List<UgcOpponent> tOpponentList = tMsg._oppos;
                    for (int i = 0; i < tOpponentList.Count; ++i)
                    {
                        UgcOpponent tOpp = tOpponentList[i];
                        UGCSceneOpponentInfo tInfo = default(UGCSceneOpponentInfo);
                        tInfo.mPosId = tOpp._pos_id;
                        tInfo.mName = tOpp._name;
                        if (string.IsNullOrEmpty(tInfo.mName))
                        {
                            tInfo.mName = GameMessage.GetLang("UgcRobot");
                        }
                        tInfo.mServerId = tOpp._server_id;
                        tInfo.mIconId = tOpp._icon;
                        tInfo.mScore = tOpp._score;
                        tInfo.mIron = tOpp._iron;
                        tInfo.mMapId = tOpp._map_id;
                        tInfo.mMapLevel = tOpp._map_level;
                        tInfo.mTeamLevel = tOpp._level;
                        tList.Add(tInfo);
                    }
                    UGCSceneOpponentInfo tOwnInfo = default(UGCSceneOpponentInfo);
                    tOwnInfo.mPosId = 221;
                    tOwnInfo.mName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    tOwnInfo.mServerId = 1;
                    tOwnInfo.mIconId = 11;
                    tOwnInfo.mScore = mUGCScore;
                    tOwnInfo.mIron = Singleton<ItemManager>.Instance.GetItemNum(41);
                    tOwnInfo.mMapId = mCurDefMapId;
                    tOwnInfo.mMapLevel = mMapDict[mCurDefMapId];
                    tOwnInfo.mTeamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
                    tList.Add(tOwnInfo);
                    SetUGCSceneOpponentInfoList(tList);
                }
                break;
            case InCodes.UgcQuerySceneOkWithGuide:
                {
                    UgcQuerySceneOkWithGuide tMsg = new UgcQuerySceneOkWithGuide();
                    protoRecv.UnPack<UgcQuerySceneOkWithGuide>(tMsg);
                    m_CurrentGuideStep = tMsg._progress;
                    List<UGCSceneOpponentInfo> tList = new List<UGCSceneOpponentInfo>();

                    // 如果指引完了，默认为3个pve城堡。
                    for (int i = m_CurrentGuideStep; i < m_PveCastlePos.Length; ++i)
                    {
                        UGCBuildingMapInfo mapInfo;
                        Vector2 pos = m_PveCastlePos[i];
                        int mapIndex = (int)(pos.x * 21f + pos.y);

                        if (mUGCPveMapInfo.ContainsKey(mapIndex))
                        {
                            mapInfo = mUGCPveMapInfo[mapIndex];
                        }
                        else
                        {
                            mapInfo = Singleton<LocalAssetMgr>.Instance.Load_UGCBuildingMapInfo(i + 1, "pve_");
                            mUGCPveMapInfo.Add(mapIndex, mapInfo);
                        }

                        UGCSceneOpponentInfo tInfo = default(UGCSceneOpponentInfo);
                        tInfo.mPosId = mapIndex;
                        tInfo.mName = GameMessage.GetLang(StringUtil.StringBuild("UGCRobotName_0",i+1));
                        tInfo.mServerId = Singleton<CharacterMgr>.Instance.ServerId.Value;
                        tInfo.mIconId = 0;
                        tInfo.mScore = 0;
                        tInfo.mIron = 0;
                        tInfo.mMapId = 1;
                        tInfo.mMapLevel = mapInfo.mapLevel;
                        tInfo.mTeamLevel = mapInfo.mapLevel;
                        tList.Add(tInfo);
                    }

                    // 自己
                    UGCSceneOpponentInfo tOwnInfo = default(UGCSceneOpponentInfo);
                    tOwnInfo.mPosId = 221;
                    tOwnInfo.mName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    tOwnInfo.mServerId = Singleton<CharacterMgr>.Instance.ServerId.Value;
                    tOwnInfo.mIconId = 11;
                    tOwnInfo.mScore = mUGCScore;
                    tOwnInfo.mIron = Singleton<ItemManager>.Instance.GetItemNum(41);
                    tOwnInfo.mMapId = mCurDefMapId;
                    tOwnInfo.mMapLevel = mMapDict[mCurDefMapId];
                    tOwnInfo.mTeamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
                    tList.Add(tOwnInfo);
                    SetUGCSceneOpponentInfoList(tList);
                }
                break;
        }
    }

    private void OnRecv_UGCQueryOpponentDetail(ProtoSend protoSend, ProtoRecv protoRecv)
    {

        InCodes inCode = protoRecv.InCode;
        switch (inCode)
        {
            case InCodes.UgcQueryOpponentDetailOk:
                {
                    UgcQueryOpponentDetailOk tMsg = new UgcQueryOpponentDetailOk();
                    protoRecv.UnPack<UgcQueryOpponentDetailOk>(tMsg);
                    string tStrZ = tMsg._defender_form;
                    ParseUGCOpponentFormDetail(tStrZ);
                    if (mReqOppDetailCallback != null)
                    {
                        mReqOppDetailCallback();
                        mReqOppDetailCallback = null;
                    }
                }
                break;
            case InCodes.OpNg:
                CatDebugger.LogError("UgcQueryOpponentDetail OpNg");
                break;
        }
    }

    private void OnRecv_SetDefenderForm(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        InCodes inCode = protoRecv.InCode;
        switch (inCode)
        {
            case InCodes.OpOk:
                CatDebugger.Log("保存防守阵型成功");
                mDefFormDirty = false;

                if (mSetDefFormSuccCallback != null)
                {
                    mSetDefFormSuccCallback();
                    mSetDefFormSuccCallback = null;
                }

                break;
            case InCodes.OpNg:
                CatDebugger.Log("UgcSetDefenderForm OpNg");
                GameMessage.TipsMessage("Save Fail", 200, 1);
                if (mSetDefFormSuccCallback != null)
                {
                    mSetDefFormSuccCallback();
                    mSetDefFormSuccCallback = null;
                }
                
                break;
        }
    }

    private void OnRecv_UGCAttackOpponent(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        InCodes inCode = protoRecv.InCode;
        switch (inCode)
        {
            case InCodes.UgcAttackOpponentOk:
                {
                    UgcAttackOpponentOk tMsg = new UgcAttackOpponentOk();
                    protoRecv.UnPack<UgcAttackOpponentOk>(tMsg);
                    UgcBattleInfoData tInfoData;
                    string tStrZ = tMsg._opponent_form;
                    mAttkOppStrZ = tStrZ;
                    OppoDefenderForm tFormDetail = ParseUGCOpponentFormDetail(tStrZ);
                    tInfoData.mDefFormDetail = tFormDetail;
                    
                    string tAtkFormDetailStr = tMsg._attacker_form_detail;
                    byte[] tBytes = System.Convert.FromBase64String(tAtkFormDetailStr);
                    List<int> tBitsList = new List<int>();
                    UGCDataParser.CovertBytes2bits(tBitsList, tBytes);
                    AttackerFormDetail tAtkFormDetail = new AttackerFormDetail();
                    tAtkFormDetail.Init(tBitsList);
                    mMyAtkFormDetail = tAtkFormDetail;
                    tInfoData.mAtkFormDetail = tAtkFormDetail;
                    
                    tInfoData.mSeedForAttackerCard = tMsg._seed_for_attacker_card;
                    tInfoData.mSeedForAttackerCritHit = tMsg._seed_for_attacker_crit_hit;
                    tInfoData.mSeedForDefenderCard = tMsg._seed_for_defender_card;
                    tInfoData.mSeedForDefenderCritHit = tMsg._seed_for_defender_crit_hit;
                    mUGCBattleInfoData = tInfoData;

                    if (mAttackOppCallback != null)
                    {
                        mAttackOppCallback();
                        mAttackOppCallback = null;
                    }
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("UgcAttackOpponent OpNg");
                break;
        }
    }
    private OppoDefenderForm ParseUGCOpponentFormDetail(string strZ)
    {
        byte[] tBytes = System.Convert.FromBase64String(strZ);

        List<int> tBitsList = new List<int>();
        UGCDataParser.CovertBytes2bits(tBitsList, tBytes);

        OppoDefenderForm tOppoDef = new OppoDefenderForm();
        tOppoDef.Init(tBitsList);
        mCurOpponentDefForm = tOppoDef;
        List<int> cardList = RefMosterCard.GetAllCardId();
        List<int> globalSkillList = RefUGCGlobalSkill.GetGlobalSkillList();
        List<int> mTrapIdList = RefUGCTrap.GetTrapIdList();

        BoUGCItem tOppoItem = new BoUGCItem(cardList, globalSkillList, mTrapIdList, false);

        List<UgcMobCardSet> tOppoCardSetList = new List<UgcMobCardSet>();
        UgcMobCardSet tMobCardSet;

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId1;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel1;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId2;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel2;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId3;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel3;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId4;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel4;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId5;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel5;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId6;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel6;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId7;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel7;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId8;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel8;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId9;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel9;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId10;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel10;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId11;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel11;
        tOppoCardSetList.Add(tMobCardSet);

        tMobCardSet = new UgcMobCardSet();
        tMobCardSet._id = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardId12;
        tMobCardSet._level = (byte)mCurOpponentDefForm.mHeaderInfo.MobCardLevel12;
        tOppoCardSetList.Add(tMobCardSet);
        mCurOpponentDefCardIdList.Clear();
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId1);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId2);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId3);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId4);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId5);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId6);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId7);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId8);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId9);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId10);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId11);
        mCurOpponentDefCardIdList.Add(mCurOpponentDefForm.mHeaderInfo.MobCardId12);

        SetCurOpponentDefCardIdList(mCurOpponentDefCardIdList);

        mCurOpponentDefSeriliazeDataList.Clear();
        mCurOpponentBattleSeriliazeDataList.Clear();
        mCurOpponentBattleMapInfo = null;
        List<ServerMapUnitData> tServerMapUnitDataList = new List<ServerMapUnitData>();
        List<UgcUnitSet> tOppoTrapList = new List<UgcUnitSet>();

        if (mCurOpponentDefForm.mUnitInfoList != null)
        {
            for (int i = 0; i < mCurOpponentDefForm.mUnitInfoList.Count; ++i)
            {
                UgcUnitSet tUnitSet = new UgcUnitSet();
                OppoDefenderForm.UnitInfo tUnitInfo = mCurOpponentDefForm.mUnitInfoList[i];
                ServerMapUnitData tServerMapUnitData;
                tServerMapUnitData.mX = tUnitInfo.mZ;
                tServerMapUnitData.mZ = tUnitInfo.mX;
                tUnitSet._id = (byte)tUnitInfo.mUnitId;
                tUnitSet._level = (byte)tUnitInfo.mUnitLevel;
                tOppoTrapList.Add(tUnitSet);

                tServerMapUnitData.mId = tUnitInfo.mUnitId;
                tServerMapUnitDataList.Add(tServerMapUnitData);
            }
        }

        if (mCurOpponentDefForm.mHeroInfoList != null)
        {
            for (int i = 0; i < mCurOpponentDefForm.mHeroInfoList.Count; ++i)
            {
                OppoDefenderForm.HeroInfo tHeroInfo = mCurOpponentDefForm.mHeroInfoList[i];
                ServerMapUnitData tServerMapUnitData;
                tServerMapUnitData.mX = tHeroInfo.mZ;
                tServerMapUnitData.mZ = tHeroInfo.mX;
                tServerMapUnitData.mId = tHeroInfo.mHeroId;
                tServerMapUnitDataList.Add(tServerMapUnitData);
            }
        }

        tOppoItem.InitPlayerCardSet(tOppoCardSetList);
        tOppoItem.InitPlayerTrapSet(tOppoTrapList);

        int tMapId = mCurOpponentDefForm.mHeaderInfo.MapId;
        int tMapLevel = mCurOpponentDefForm.mHeaderInfo.MapLevel;

        TestMapId = tMapId;
        TestMapLevel = tMapLevel;
        UGCBuildingMapInfo buildingMapInfo = Singleton<UGCMapInfoManager>.Instance.Load(tMapId);
        UGCBaseEditMap tUGCMapEditHandle = new UGCBaseEditMap(buildingMapInfo, tMapLevel, tServerMapUnitDataList, tOppoItem,false);
        this.mCurOpponentDefSeriliazeDataList = tUGCMapEditHandle.GetSerilizeDataList();
        this.mCurOpponentBattleSeriliazeDataList = tUGCMapEditHandle.GetBattleSerilizeDataList();
        this.mCurOpponentBattleMapInfo = tUGCMapEditHandle.GetBattleMapInfo();

        this.mOppBoUGCItem = tOppoItem;
        return tOppoDef;
    }

    public UgcBattleInfoData GetUgcBattleInfoData()
    {
        return mUGCBattleInfoData;
    }

    public void MakeFakeBattleInfoData()
    {
    }

    public bool IsDefFormDirty()
    {
        return mDefFormDirty;
    }

    public UGCBaseMapData GetUGCOpponentBaseMapData()
    {
        return Singleton<NewUGCBaseDataHelper>.Instance.LoadBaseMapData(mCurOpponentDefForm.mHeaderInfo.MapId, mCurOpponentDefForm.mHeaderInfo.MapLevel);
    }

    public void DoUGCAttackOpponentWin(int score, int gainIron,int finalIron)
    {
        SetUGCScore(score);
        mSceneOpponentInfoList.RemoveAt(mCurUGCSceneOppIndex);
        SetUGCSceneOpponentInfoList(mSceneOpponentInfoList);
        mCurUGCSceneOppIndex = -1;
    }

    private List<UGCChestControl> mUGCChestList = new List<UGCChestControl>();

    //给我自己添加一个宝箱
    public void AddUGCChest(ushort _id)
    {
        //place 1 2 3
        int tPlace = 1;
        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < mUGCChestList.Count; ++j)
            {
                if (mUGCChestList[j].index == tPlace)
                    tPlace++;
            }
        }
        UGCTBSet tSet = new UGCTBSet();
        tSet._cd_ing = false;
        tSet._id = _id;
        tSet._slot = (byte)tPlace;
        tSet._cd_tm = (uint)RefcdBox.GetRefData(_id).cdTime; //倒计时时间秒为单位
        UGCChestControl _ctrl = new UGCChestControl(tSet);
        mUGCChestList.Add(_ctrl);
    }

    public List<UGCChestControl> GetUGCChestList()
    {
        return mUGCChestList;
    }
    public void RemoveUGCChest(UGCChestControl _ctrl)
    {
        if (mUGCChestList.Contains(_ctrl))
        {
            mUGCChestList.Remove(_ctrl);
        }
    }
    public bool CheckUGCChestCanOpen()
    {
        for (int i = 0; i < mUGCChestList.Count; ++i)
        {
            if (mUGCChestList[i].state.Value == UGCChestState.Opened)
            {
                return true;
            }
        }

        for (int i = 0; i < mUGCChestList.Count; ++i)
        {
            if (mUGCChestList[i].state.Value == UGCChestState.InTheOpen)
            {
                return false;
            }
        }

        if (mUGCChestList.Count == 0)
        {
            return false;
        }
        return true;
    }

    public void SetUGCScore(int ugcScore)
    {
        mUGCScore = ugcScore;

        for (int i = 0; i < mOnUGCScoreChange.Count; ++i)
        {
            Action<int> func = mOnUGCScoreChange[i];
            if (func != null)
            {
                mOnUGCScoreChange[i](ugcScore);
            }
        }
    }

    public int GetUGCScore()
    {
        return mUGCScore;
    }

    public void SubscribeUGCScoreChange(Action<int> func)
    {
        if (func == null)
        {
            return;
        }
        if (!mOnUGCScoreChange.Contains(func))
        {
            mOnUGCScoreChange.Add(func);
            func(mUGCScore);
        }
    }

    public void RemoveSubscribeUGCScoreChange(Action<int> func)
    {
        if (mOnUGCScoreChange.Contains(func))
        {
            mOnUGCScoreChange.Remove(func);
        }
    }

    public bool StationHero(int index, int heroId, Action<int> _callBack)
    {
        if (ugcBaseEditMap.StationHero(index, heroId, _callBack))
        {
            mDefFormDirty = true;
            return true;
        }
        return false;
    }

    public bool UnStationHero(int index)
    {
        if (ugcBaseEditMap.UnStationHero(index))
        {
            mDefFormDirty = true;
            return true;
        }

        return false;
    }

    #region  UGC战报

    private List<UgcFightRecords> fightRecordsList = new List<UgcFightRecords>();
    private Action<bool> ugcQueryFightRecordsCallBack;

    public List<UgcFightRecords> GetRecordsList()
    {
        return fightRecordsList;
    }

    public void UgcQueryFightRecords(Action<bool> _callBack)
    {
        ugcQueryFightRecordsCallBack = _callBack;
        ProtoSender.Send_UgcQueryFightRecords(OnRecv_UgcQueryFightRecords);
    }

    private void OnRecv_UgcQueryFightRecords(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        InCodes tInCode = protoRecv.InCode;

        switch (tInCode)
        {
            case InCodes.UgcQueryFightRecords2Ok:
                {
                    UgcQueryFightRecords2Ok tMsg = new UgcQueryFightRecords2Ok();
                    protoRecv.UnPack<UgcQueryFightRecords2Ok>(tMsg);
                    fightRecordsList.Clear();
                    for (int i = tMsg._recs.Count - 1; i >= 0; i--)
                    {
                        UgcFightRecords _record = new UgcFightRecords(tMsg._recs[i]);
                        fightRecordsList.Add(_record);
                    }

                    if (ugcQueryFightRecordsCallBack != null)
                    {
                        ugcQueryFightRecordsCallBack(true);
                    }
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("查询UGC战报错误");
                break;
        }
    }

    #endregion
}
