/*
 * Runs the world map screen. Init hooks WorldMapModel notifications and the WorldMap's enter,
 * on-map and leave events, and rebuilds the fogs already unlocked. The first entry after role
 * creation plays a cruise camera animation over temporary islands and then hands off to OnAnimEnd.
 * Later entries refresh play builds, the invasion boss and UGC islands, may open a chapter story,
 * and start clearing fog. Fog clearing runs as a chain: ClearWorldMapFog moves the camera,
 * CameraFollowEnd plays the unlock, and ClearFogEndToDoEvent adds the fog's buildings and may
 * start the next clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetClient;
using UnityEngine;

public class WorldMapBiz
{
	/// <summary>
	/// Set in Init and dereferenced by almost every other method, including OnDestroy, so Init must
	/// run before any event or teardown reaches this class.
	/// </summary>
	WorldMapModel mWorldMapData;
	WorldMap mWorldMap;

	//清战争迷雾列表下的"查看"行为，是否需要继续调起拨开雾的动作
	private bool rearchUnActionfog = false;
	//魔界入侵Boss
	private GameObject BoosInvadeGo;
    /// <summary>
    /// The player's own castle island. A non-null value stops OnPrefabStepNotifyEvent from building
    /// a second one, and OnWorldMap tracks it against the viewport.
    /// </summary>
    private GameObject myselfBaseGo;
	/// <summary>
	/// Island views created here, looked up by baseId. Entries are dropped when replaced or
	/// removed, after the first-entry animation, and on leaving the map.
	/// </summary>
	private List<WorldMapBuild> ugcIslandList = new List<WorldMapBuild>();
    //不计取item, 保证完全可见
    private Rect rect = Rect.MinMaxRect(0, 0, 1, 1);
	//是否是第二次进入地图
	private bool isStorySecond = false;
	//当前是否正在进雾动作
	private bool readyFogAction = false;
    //是否显示其他玩家抢劫城堡按钮
    public Action<bool, Transform> MyselfBaseInWinEvent;

	/// <summary>
	/// Registers the model callbacks before the null check on _Map, so they stay registered even
	/// without a map; OnDestroy clears them again.
	/// </summary>
	public void Init(WorldMap _Map)
	{
		mWorldMapData = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
		mWorldMapData.SetUgcResNotifyEvent(OnUgcResNotifyEvent);
		mWorldMapData.SetFogUnlockNotifyEvent(UpdateFogUnlock);
		mWorldMapData.SetPrefabStepNotifyEvent(OnPrefabStepNotifyEvent);
		mWorldMapData.SetRemoveUGCBaseIslandCallBackOnWorldMap(OnRemoveUGCBaseIsland);
		mWorldMap = _Map;
		if( mWorldMap != null )
		{
			mWorldMap.OpenOrCloseCamera(true);
			// Each unlocked fog is rebuilt with its isAction flag, which tells whether its clear
			// animation has already played, and with the list of buildings it covers.
			Dictionary<int, WorldMapModel.FogUnlockInfo> FogList = mWorldMapData.GetUnlockFogList();
			foreach(int id in FogList.Keys)
			{
				List<WorldMapModel.BuildInfo> blist = mWorldMapData.GetBuildListOnFogId(id);
				mWorldMap.AddWorldMapFog(id,FogList,null);
				mWorldMap.InitFog(id,FogList[id].isAction,blist);
			}
			mWorldMap.StarGetTexture();
			// WorldMap raises these on entering, while on, and on leaving the map; they route to
			// IntoWorldmap, OnWorldMap and OutWorldMap.
			mWorldMap.IntoWorldMapEvent = IntoWorldmap;
            mWorldMap.OnWorldMapEvent = OnWorldMap;
            mWorldMap.OutWorldMapEvent = OutWorldMap;
			ChapterModel mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
			// After role creation the camera is left for OnTheFrist's cruise animation. Otherwise
			// a freshly created main stage starts focused on the fog holding the current chapter's
			// building.
			bool isft = CreateRoleStage.LastStageIsCreatRoleStage;
			if(isft == false)	
			{
				if(MainStage.isFirstCreat == true)
				{
					int fogid = mWorldMapData.GetChapterBuildIdInFog(mChapterData.GetCurChapterId());
					SetCameraPosition(fogid);
				}
			}
		}
	}

	void IntoWorldmap()
	{
		try
		{
			// Cleared on each entry so a flag still set from an earlier visit cannot stop
			// ClearWorldMapFog from starting.
			readyFogAction = false;
			ChapterModel mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
			bool isft = CreateRoleStage.LastStageIsCreatRoleStage;
			if(isft == true)
			{
				OnTheFrist();
			}
			else
			{
				OnTheSecond();
			}
		}
		catch(Exception e)
		{
			CatDebugger.LogError(e.ToString());
		}
	}

	//第一次进入进行动画处理
	void OnTheFrist()
	{
		// Reset first, so every later entry takes the OnTheSecond path.
		CreateRoleStage.LastStageIsCreatRoleStage = false;
		Singleton<UIWindowController>.Instance.CloseAllWindow();
		MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
		// OnAnimEnd is handed to the window as its animation event, and the main stage's city-show
		// callback runs when the animation is over.
		WorldCruiseWin win = (WorldCruiseWin)Singleton<UIWindowController>.Instance.OpenWindowSync("WorldCruiseWin", null);
		win.animationEvent = OnAnimEnd;
		win.animationOver = mainStage.mainCityShowCallBack;
		mWorldMap.SetAllFowSplats(true,true);
		{
			// Builds every base and resource island listed in the ref tables as scenery for the
			// cruise. They are collected only so OnAnimEnd can recycle their labels afterwards.
			IEnumerator<RefUGCBaseIslandPrefab> enumerator = RefUGCBaseIslandPrefab.GetEnumerator();
			while(enumerator.MoveNext())
			{
				RefUGCBaseIslandPrefab prefab = enumerator.Current;
				WorldMapModel.UgcBaseIslandInfo info = new WorldMapModel.UgcBaseIslandInfo();
				info.baseId = prefab.baseId;
				info.prefabId = prefab.id;
				WorldMapBuild build = mWorldMap.CreateUgcBaseIsland(info);
				if(build != null)
				{
					ugcIslandList.Add(build);
				}
			}
		}
		{
			IEnumerator<RefUGCResIslandPrefab> enumerator = RefUGCResIslandPrefab.GetEnumerator();
			while(enumerator.MoveNext())
			{
				RefUGCResIslandPrefab prefab = enumerator.Current;
				WorldMapModel.UgcResIslandInfo info = new WorldMapModel.UgcResIslandInfo();
				info.baseId = prefab.baseId;
				info.prefabId = prefab.id;
				info.resourceType = prefab.type;
				WorldMapBuild build = mWorldMap.CreateUgcResPrefabIsland(info);
				if(build != null)
				{
					ugcIslandList.Add(build);
				}
			}
		}
		mainStage.WorldMapPerformanceMgr.PlayCameraAnim("world_01",win.PlayEffect);
	}
	
	//第一次进入地图，动画播放完成
	void OnAnimEnd()
	{
		//解雾动作
		Dictionary<int, WorldMapModel.FogUnlockInfo> FogList = mWorldMapData.GetUnlockFogList();
		foreach(int id in FogList.Keys)
		{
			List<WorldMapModel.BuildInfo> blist = mWorldMapData.GetBuildListOnFogId(id);
			mWorldMap.SetFogOb(id,FogList[id].isAction);
			// For fogs whose clear animation has not played, the labels of the chapter building
			// with the same id, if present, are recycled.
			if(FogList[id].isAction == false)
			{
				Dictionary<int, ChapterBuild> dict = mWorldMap.GetChapterBuildDict();
				if(dict.ContainsKey(id) )
				{
					dict[id].ReycleAllBubble();
				}
			}
		}
		mWorldMap.SetCameraRender(true);
		MainStage mainStage =  Singleton<StageMgr>.Instance.Stage as MainStage;
		mainStage.AreaConverter.ConvertWorldToAirShip(null);
		mainStage.WorldMapPerformanceMgr.RemoveCameraAnim();
		mainStage.WorldMapPerformanceMgr.SetFirstEnter(false);
		//镜头聚焦在合适的位置
		ChapterModel mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
		// Ends the cruise with the camera on the fog of the current chapter's building, as Init
		// does on a normal first creation.
		int fogId = mWorldMapData.GetChapterBuildIdInFog(mChapterData.GetCurChapterId());
		SetCameraPosition(fogId);

		// Walks backward so RemoveAt never shifts an index still to be visited; the list ends
		// empty.
		for(int i = ugcIslandList.Count-1 ; i >= 0 ;i--)
		{
			WorldMapBuild build = ugcIslandList[i];
			build.ReycleAllBubble();
			ugcIslandList.RemoveAt(i);
		}
		Singleton<GameGuideManager>.Instance.SaveFirstIntoWorldMap(1);
	}

	//第二次进入直接设置雾的显示
	void OnTheSecond()
	{
		//副本刷新
		{
			// The list is fetched again on each pass and each play building re-checks its red
			// point.
			for(int i = 0 ; i < mWorldMap.GetGamePlayList().Count ; i++)
			{
				GamePlayBuild build = mWorldMap.GetGamePlayList()[i];
				build.CheckRedPoint();
			}
		}
		/////////魔界入侵的Boss/////////////
		OnBossInvadeBeginEvent();
		BossInvadeModel mModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
		mModel.BossInvadeBeginEvent += OnBossInvadeBeginEvent;
		mModel.BossInvadeEndEvent += OnBossInvadeEndEvent;
		////////UGC/////////
		OnPrefabStepNotifyEvent();
		// The castle's cards and defence and attack forms, which its windows and raids read.
		Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>().RequestQueryCultivateAndFormInfo(null);
		// Resource islands are built in CreateUgcRes once the server reply arrives.
		mWorldMapData.RequestUgcResIslandInfo(CreateUgcRes);
		//有清至成功的章节时，去除雾
		if(Singleton<DungeonMgr>.Instance.isDungeonOut == true)
		{
			if(mWorldMapData.GetUnActionFogList().Count == 0)
			{
				Singleton<GameGuideManager>.Instance.WorldMapCheckGuide();
			}
			ChapterModel mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
			int _CurChapterId = mChapterData.GetCurChapterId();
			int _CurrChallengeId = mChapterData.GetCurChallengeId();
			// A challenge id of 0 skips the story check and clears fog directly. With a challenge
			// that has stars but an unread story, the after-mode decides.
			if( _CurrChallengeId != 0 )
			{
				int star = mChapterData.GetChallengeStarData(_CurrChallengeId);
				bool isRead = mChapterData.isReadStory(_CurChapterId,_CurrChallengeId);
				if( isRead == false && star >0 )
				{
					RefChallengeStoryMode refMode = RefChallengeStoryMode.GetRefData(_CurrChallengeId);
					// TalkMode defers fog clearing to StoryEndCallBack when there is an
					// after-story. NoneMode clears at once. Other modes, such as IllustrationMode
					// played through PlayStorySecondMode, clear nothing here.
					if(refMode.afterMode == StoryActionType.TalkMode)
					{
						RefChallengeStory refData = RefChallengeStory.GetRefData(_CurrChallengeId);
						if( refData.challengeID != 0 && refData.afterStoryID.Count >0)
						{
							Singleton<UIWindowController>.Instance.CloseAllWindow();
							StoryWinBiz biz = new StoryWinBiz(refData.afterStoryID,false,null,StoryEndCallBack);
							Singleton<UIWindowController>.Instance.OpenWindow("StoryModeNewWin",biz);
						}
					}
					else if(refMode.afterMode == StoryActionType.NoneMode)
					{
						ClearWorldMapFog();
					}
				}
				else
				{
					ClearWorldMapFog();
				}
			}
			else
			{
				ClearWorldMapFog();
			}
			// Reset so this story check runs once per return from a dungeon.
			Singleton<DungeonMgr>.Instance.isDungeonOut = false;
		}
		else
		{
			ClearWorldMapFog();
		}
	}
	
	// 创建自己 UGC岛
    void OnPrefabStepNotifyEvent()
    {
        // Reached both from the model's prefab-step notification and from OnTheSecond. The null
        // check keeps it to one castle per screen lifetime.
        if(myselfBaseGo == null && mWorldMapData.IsCanOpenMyselfUgcBase())
        {
            // The base id comes from the general config key, with a default of 0.
            int baseId = RefGeneral.GetIntValue("UgcMyselfBaseBuildBaseId", 0);
            UGCCultivateModel mUGCCultivate = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            int level = mUGCCultivate.castleData.level;
            UgcMyselfBaseBuild build = (UgcMyselfBaseBuild)mWorldMap.CreateUgcMyselfBaseIsland(baseId , level);

            if(build != null)
            {
                myselfBaseGo = build.gameObject;
                ugcIslandList.Add(build);
            }
        }
    }

	//世界地图上外界移除城堡的对应冲击地上的节点的回调
	void OnRemoveUGCBaseIsland(int baseId)
	{
		RemoveUgcIsland(baseId);
	}

	//进入故事第二种模式
	public void PlayStorySecondMode()
	{
		ChapterModel mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
		int _CurChapterId = mChapterData.GetCurChapterId();
		int _CurrChallengeId = mChapterData.GetCurChallengeId();
		int star = mChapterData.GetChallengeStarData(_CurrChallengeId);
		bool isRead = mChapterData.isReadStory(_CurChapterId,_CurrChallengeId);
		if(isRead == false && star> 0)
		{
			RefChallengeStoryMode refMode = RefChallengeStoryMode.GetRefData(_CurrChallengeId);
			if(refMode.afterMode == StoryActionType.IllustrationMode)
			{
				Singleton<UIWindowController>.Instance.CloseAllWindow();
				StorySecondModeBiz biz = new StorySecondModeBiz(_CurrChallengeId, StoryEndCallBack);
				Singleton<UIWindowController>.Instance.OpenWindow("StorySecondModeWin",biz);
			}
		}
	}

	void StoryEndCallBack()
	{
		// Fog is cleared with auto-chaining on before the story index is saved.
		ClearWorldMapFog();
		ChapterModel mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
		int _CurChapterId = mChapterData.GetCurChapterId();
		int _CurrChallengeId = mChapterData.GetCurChallengeId();
		mChapterData.SaveStoryIndex(_CurChapterId,_CurrChallengeId);
		// Both story paths closed every window before opening, so the main and resource windows
		// are reopened here.
		Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
		Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
	}

    private void OnWorldMap()
    {
        if (myselfBaseGo != null)
        {
            // A viewport point has x and y from 0 to 1 across the visible screen.
            Vector3 pos = mWorldMap.WorldToViewportPoint(myselfBaseGo.transform.localPosition);
            bool inRect = false;
            // Rect.Contains includes the min edge and excludes the max edge. For example, (0.5,
            // 0.4) is inside, while (0.5, 1.2) or exactly (1, 0.5) is outside.
            if (rect.Contains(new Vector2(pos.x, pos.y)))
            {
                inRect = true; 
            }
            else
            {
                inRect = false;
            }
            if (MyselfBaseInWinEvent != null)
            {
                MyselfBaseInWinEvent(inRect, myselfBaseGo.transform);
            }
        }

        // Walks from the end, so if removal shrinks this list the entries still to visit keep
        // their indices.
        for (int i = mWorldMapData.GetUGCIslandList().Count - 1; i >= 0; i--)
        {
            WorldMapModel.UGCIsland ugcIsland = mWorldMapData.GetUGCIslandList()[i];
            //是否要释放矿,
            if ((int)ugcIsland.islandType == (int)WorldMapModel.IslandType.UgcResIsland)
            {
                //是否是玩家占有，也只有不是则要检查自动移除时间
                if (ugcIsland.belongType == WorldMapModel.IslandBelongType.Enemy
                    || ugcIsland.belongType == WorldMapModel.IslandBelongType.Myself)
                {
                    WorldMapModel.UgcResIslandInfo resInfo = ugcIsland as WorldMapModel.UgcResIslandInfo;
                    // Resource islands held by an enemy or by the player are removed once their
                    // exploit end time, compared with local time, has passed.
                    if (resInfo.exploitEndTime <= DateTime.Now)
                    {
                        RemoveUgcIsland(ugcIsland.baseId);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Removes the view if one is tracked, but always tells the model, so model data is dropped
    /// even when no view exists.
    /// </summary>
    void RemoveUgcIsland(int baseId)
    {
        var build = GetWorldMapBuildInList(baseId);
        if (build != null)
        {
            build.ReycleAllBubble();
            ugcIslandList.Remove(build);
        }
        mWorldMapData.RemoveUGCIsland(baseId);
    }

	//魔界入侵开始
	void OnBossInvadeBeginEvent()
	{
		BossInvadeModel mBossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
		// The boss is placed only when there is a boss id and its end time is still ahead.
		if(mBossInvadeModel.ownBIData.BossId > 0 && mBossInvadeModel.ownBIData.EndTime > DateTime.Now)
		{
			GameObject bossGo = mWorldMap.GetBossInvadeGo();
			GamePlayBuild gameBuild = bossGo.GetComponent<GamePlayBuild>();
			if(gameBuild != null)
			{
				GameObject bossPosGo = bossGo.transform.Find("BossMobPosition").gameObject;
				RefbossRaid refData = RefbossRaid.GetRefData(mBossInvadeModel.ownBIData.BossId, 1);
				// Any previous boss is destroyed first, so at most one boss object is kept per
				// screen.
				if(BoosInvadeGo != null)
				{
					UnityEngine.Object.Destroy(BoosInvadeGo);
				}
				BoosInvadeGo = gameBuild.CreateHero(refData.actorId,bossPosGo);
			}
		}
	}
	//魔界入侵结束
	void OnBossInvadeEndEvent()
	{
		if(BoosInvadeGo != null)
		{
			UnityEngine.Object.Destroy(BoosInvadeGo);
		}
	}

	//UGC一般资源建筑cdn下载通知
	void OnUgcResNotifyEvent(WorldMapModel.UGCIsland ugcIsLand)
	{
		// A view already built for the same baseId is replaced: its labels are recycled and it is
		// dropped before the new one is added.
		if(ugcIslandList.Count > 0)
		{
			WorldMapBuild build = GetWorldMapBuildInList(ugcIsLand.baseId);
			if(build != null)
			{
				build.ReycleAllBubble();
				ugcIslandList.Remove(build);
			}
		}
		AddNewResland(ugcIsLand);
	}

	//增加下载的岛
	void AddNewResland(WorldMapModel.UGCIsland info)
	{
		// A non-zero prefabId builds the prefab version. Zero builds a static picture chosen by
		// island level and resource type. Types other than resource or base islands are ignored.
		int prefabId = info.prefabId;
		if (info.islandType == WorldMapModel.IslandType.UgcResIsland)
		{
			//如果prefabId编号为空或者0，没有预制物体的，则读下载的静态图
			if (prefabId != 0)
			{
				var resbuild = mWorldMap.CreateUgcResPrefabIsland((WorldMapModel.UgcResIslandInfo)info);
				if (resbuild != null)
				{
					ugcIslandList.Add(resbuild);
				}
			}
			else
			{
				RefUGCResIslands refData = mWorldMapData.GetRefUgcResIslandData(((WorldMapModel.UgcResIslandInfo)info).islandLevel
																				, ((WorldMapModel.UgcResIslandInfo)info).resourceType);
				var build = mWorldMap.CreateUgcResIsland((WorldMapModel.UgcResIslandInfo)info, refData);
				if (build != null)
				{
					ugcIslandList.Add(build);
				}
			}

		}
		else if (info.islandType == WorldMapModel.IslandType.UgcBaseIsland)
		{
			var build = mWorldMap.CreateUgcBaseIsland((WorldMapModel.UgcBaseIslandInfo)info);
			if (build != null)
			{
				ugcIslandList.Add(build);
			}
		}
	}
	
	//活的ugc矿
	public void CreateUgcRes(NetClient.ProtoSend _protoSend,NetClient.ProtoRecv _protoRecv)
	{
		mWorldMapData.UgcResIslandInfoResponse(_protoSend,_protoRecv);
		foreach (var key in mWorldMapData.GetUgcResIslandList().Keys)
		{
			var island = mWorldMapData.GetUgcResIslandList()[key];
			AddNewResland(island);
		}
	}

	void OutWorldMap()
	{
		// Play buildings are reset and the island list is forgotten without recycling labels. The
		// boss is removed and the invasion handlers are unsubscribed, which is harmless if they
		// were never added.
		for(int i = 0 ; i < mWorldMap.GetGamePlayList().Count ; i++)
		{
			GamePlayBuild build = mWorldMap.GetGamePlayList()[i];
			build.RestGamePlayBuild();
		}
		ugcIslandList.Clear();

		OnBossInvadeEndEvent();
		BossInvadeModel mBossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
		mBossInvadeModel.BossInvadeBeginEvent -= OnBossInvadeBeginEvent;
		mBossInvadeModel.BossInvadeEndEvent -= OnBossInvadeEndEvent;
	}

	/// <summary>
	/// Besides the leave cleanup, this unregisters the model callbacks and destroys the castle
	/// object, so a later screen can build its own.
	/// </summary>
	public void OnDestroy()
	{
		OutWorldMap();
		ugcIslandList.Clear();
		mWorldMapData.SetFogUnlockNotifyEvent(null);
        mWorldMapData.SetUgcResNotifyEvent(null);
        mWorldMapData.SetPrefabStepNotifyEvent(null);
		mWorldMapData.SetRemoveUGCBaseIslandCallBackOnWorldMap(null);
        if(myselfBaseGo != null)
        {
            GameObject.Destroy(myselfBaseGo);
            myselfBaseGo = null;
        }
	}

	/// <summary>
	/// Searches from the end, so with duplicate baseIds the most recently added view wins. Returns
	/// null when none match.
	/// </summary>
	public WorldMapBuild GetWorldMapBuildInList(int baseId)
	{
		for(int i = ugcIslandList.Count-1 ; i >= 0 ;i--)
		{
			WorldMapBuild build = ugcIslandList[i];
			if(build.baseId == baseId)
			{
				return build;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Registered as the model's fog-unlock callback. It does nothing outside a main stage area,
	/// and clears fog only while the map state is OnWorldMap.
	/// </summary>
	public void UpdateFogUnlock(bool isAuto)
	{
		if(MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.None)
			return;
		//新区域、飞艇与世界地图等界面创建时可能会调用，因此先检查下当前是否在世界地图界面
		if(mWorldMap != null && mWorldMap.mState == WorldMap.WorldMapState.OnWorldMap)
		    ClearWorldMapFog(isAuto);
	}

	public void ClearWorldMapFog(bool isAutoRearchNext = true)
	{
		// Stored so ClearFogEndToDoEvent knows whether to chain on to the next fog or run the
		// guide check.
		rearchUnActionfog = isAutoRearchNext;
		// readyFogAction allows only one clear at a time; it is reset in ClearFogEndToDoEvent and
		// on entering the map.
		if(mWorldMapData.GetUnActionFogList().Count > 0 && readyFogAction == false)
		{
			readyFogAction = true;
			Singleton<UIWindowController>.Instance.CloseWindow("ActivityFlashSalesWin", true);
			// Scans from the end and picks the first entry that is unlocked but not yet actioned,
			// then stops after one.
			for(int i = mWorldMapData.GetUnActionFogList().Count - 1 ; i >= 0 ; i--)
			{
				WorldMapModel.FogUnlockInfo info = mWorldMapData.GetUnActionFogList()[i];
				if(info.isAction == false && info.isUnlock == true)
				{
					// The camera glides to the fog's configured position, and CameraFollowEnd runs
					// when it arrives.
					SetCameraPosition(info.fogId,true,()=>{CameraFollowEnd(info.fogId);});
					MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
					mainStage.WorldMapPerformanceMgr.RestWorldMapCameraZ();
					mWorldMapData.SetUnlockFogId(info.fogId);
					break;
				}
			}
		}
	}

	void CameraFollowEnd(int id)
	{
		//最后一项是最旧还未进行解雾的ID
		int index = (mWorldMapData.GetUnActionFogList().Count - 1);
		// Example: pending fog ids [5, 8, 9] and id 8 give index 2, whose id 9 does not match,
		// then index 1, which does. If no entry matches, the scan stops at index 0.
		while(index > 0 && mWorldMapData.GetUnActionFogList()[index].fogId != id)
		{
			index--;
		}
		WorldMapModel.FogUnlockInfo data = mWorldMapData.GetUnActionFogList()[index];
		data.isAction = true;
		mWorldMapData.GetUnActionFogList().RemoveAt(index);
		// The name label is null for fogs created without a parent, hence the check.
		WorldMapFogNameCtrl ctrl = mWorldMap.GetWorldMapFogOnFogId(id).GetNameCtrl();
		if(ctrl !=null)
		{
			ctrl.gameObject.SetActive(false);
		}
		mWorldMap.SetAction(id,WorldMap.WorldMapActionState.Unlock);
		// The callback is set right after the unlock action starts.
		mWorldMap.actionEnd = ()=>{ClearFogEndToDoEvent(id);};
	}

	//把本迷雾下的对象添加下来，设置有效状态
	//检查是否还有新的迷雾可以解
	void ClearFogEndToDoEvent(int id)
	{
		List<WorldMapModel.BuildInfo> list = mWorldMapData.GetBuildListOnFogId(id);
		mWorldMap.CreateBaseBuild(list);
		Dictionary<int, WorldMapModel.FogUnlockInfo> FogList = mWorldMapData.GetUnlockFogList();
		mWorldMap.AddWorldMapFog(id,FogList,null);
		// Reset before chaining, or the guard in ClearWorldMapFog would block the next clear.
		readyFogAction = false;
		//物件添加完成后，再检查有没有其他雾需要被清
		if(rearchUnActionfog)
		{
			ClearWorldMapFog(rearchUnActionfog);
		}
		else
		{
			Singleton<GameGuideManager>.Instance.WorldMapCheckGuide();
		}
		RefWorldFog worldFog = RefWorldFog.GetRefData(id);
		//如果是某个区域下是一个区域页面要显示时，查询到章节节点，出现道路连接
		if(worldFog.showType == WorldBuildType.Dungeon)
		{
			for(int i = 0 ; i < list.Count ; i++)
			{
				WorldMapModel.BuildInfo info = list[i];
				if(info.type == WorldBuildType.Chapter)
				{
					ChapterModel mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
					if(mChapterData.IsChapterUnlock(info.id) == true)
					{
						mWorldMap.AddWorldMapChapterRoad(id);
						mChapterData.SetNewChapterId(info.id,ChapterLevelType.Normal);
						break;
					}
				}
			}
		}
		//显示动画
		Singleton<UIWindowController>.Instance.OpenWindow("StageUnlockShowWin",null,
		                                                  (_win)=>{((StageUnlockShowWin)_win).SetAnimatorTypeAndPlay(worldFog.showType,worldFog.showTxt
		                                                                                                               ,Singleton<GameGuideManager>.Instance.CloudUnlockShowGuide);} );
	}

	/// <summary>
	/// Only x and z of the fog's camera position are used; y is passed as 0.
	/// </summary>
	public void SetCameraPosition(int id , bool isAuto = false, Action _Event = null)
	{
		RefWorldFog refData = RefWorldFog.GetRefData(id);
		MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
		mainStage.WorldMapPerformanceMgr.SetWorldMapCameraPosition(new Vector3(refData.fogCameraPosition.x,0,refData.fogCameraPosition.z),isAuto,_Event);
	}
}
