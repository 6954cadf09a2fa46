/*
 * Tracks the selected challenge stage, checks whether it can be entered or swept, sends sweep,
 * buy-times and fight requests, and stores what the server replies. Init records the stage id in
 * the chapter model and loads the table row into chanllengeData, which later checks and reply
 * handlers read. IsCanVanquish runs IsCanEnterStage first and then also requires three stars.
 * Sweep replies merge base and flop rewards into rewardList, give hero experience and equipment,
 * and show the result window. Fight replies fill the reward and goblin lists and then load the
 * dungeon.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using System;
using NetClient;
public class StageInfoMgr :Singleton< StageInfoMgr >
{
    /// <summary>
    /// Set by the buy-times reply, capped at 10, and added to the daily count by the sweep reply,
    /// which may lower it.
    /// </summary>
    public int lastVanquishTimes;
    int stageID;
    public int StageID { get { return stageID; } }
    public List<OtherItem2> Mob_Reward = new List<OtherItem2>();//扫荡的怪物总数
    public List<OtherItem2> Boss_Reward = new List<OtherItem2>();//扫荡的boss总数
	public List<RefExtraStoreHouse> ExtraStoreHouse = new List<RefExtraStoreHouse>();//额外奖励的金库哥布林
    public List<int> KilledPirateGoblin = new List<int>();//击杀的金库哥布林

    /// <summary>
    /// Init and IsCanEnterStage both overwrite this, so a check made for another id changes what
    /// the reply handlers read next.
    /// </summary>
    public ReactiveProperty<RefChallenge> chanllengeData = new ReactiveProperty<RefChallenge>();
	public ReactiveProperty<int> vanquishTimes = new ReactiveProperty<int>(0);
	/// <summary>
	/// Cleared and refilled on each successful sweep; GetVanquishReward hands out this same list
	/// instance.
	/// </summary>
	private List<NetClient.GainItemBatch> rewardList = new List<NetClient.GainItemBatch>();
	/// <summary>
	/// True from SendVanquish until the sweep reply arrives; only that handler sets it back to
	/// false.
	/// </summary>
	public bool isSendVanquishing = false;

	#region 关卡方法
	/// <summary>
	/// Init the specified Stage data.
	/// </summary>
	/// <param name="_stageID"></param>
	public void Init (int _stageID)
	{
		// A bad id is only logged; the method still stores it and loads its table row.
		if (_stageID <= 0) {
			CatDebugger.Log ("载入的关卡id有问题：" + _stageID);
		}
        ChapterModel model= Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        model.SetCurChallengeId(_stageID);
                
		Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.LevelChallenge;
		stageID = _stageID;
        chanllengeData.Value =RefChallenge.GetRefdata(_stageID);

	}

	/// <summary>
	/// 是否可进入该副本
	/// </summary>
	public bool IsCanEnterStage (int _chanllengeID = -1, int _times = 1)
	{
		// -1 means use the current stageID; in both cases chanllengeData.Value is replaced.
		if (_chanllengeID != -1) {
            chanllengeData.Value=RefChallenge.GetRefdata(_chanllengeID);
		} else {
            chanllengeData.Value=RefChallenge.GetRefdata(stageID);
		} 
		//1.检测体力
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) < chanllengeData.Value.costActivity * _times) {
			// Energy must cover costActivity times _times; for example a cost of 6 with 3 runs
			// needs 18.
			GameMessage.TipsMessage (GameMessage.GetLang ("EnergyLack"));
			Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Energy);
			return false;
		}

		//2.检测等级限制
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value > chanllengeData.Value.lvMax) {
		
			GameMessage.TipsMessage (RefLanguage.GetLanguage ("LvlTooMuch").Content);
			return false;
		}

        // Together with the check above, the team level must lie in the inclusive range lvMin to
        // lvMax.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < chanllengeData.Value.lvMin) {
			GameMessage.TipsMessage (RefLanguage.GetLanguage ("LvlTooLow").Content);
			return false;
		}

		//3.检测关卡解锁
        ChapterModel model= Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        if (!model.CheckChallengeUnlockForChallengeId(chanllengeData.Value.id)) {
			GameMessage.TipsMessage (GameMessage.GetLang ("StageUnlock"));
			return false;
		}
		return true;
	}

	/// <summary>
	/// 是否可进行该关卡的扫荡
	/// </summary>
	public bool IsCanVanquish (int _times)
	{
		// The id is left at its default, so this reloads chanllengeData from stageID and checks
		// energy and level for the same run count.
		if (!IsCanEnterStage (_times: _times))
			return false;
		if (_times <= 0)
			return false;
		//1.检测是否是是否通关
		ChapterModel model= Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
		int starNum = model.GetChallengeStarData(stageID);
		// Only a full three-star clear allows a sweep.
		if (starNum != 3) {
			GameMessage.TipsMessage (RefLanguage.GetLanguage ("StageStarsTip").Content);
			return false;
		}
		//2.检测体力是否足够
		RefChallenge tmpChallenge=RefChallenge.GetRefdata(stageID);
        // Energy is checked again against a freshly read table row for stageID.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) < tmpChallenge.costActivity * _times) {
			GameMessage.TipsMessage (RefLanguage.GetLanguage ("EnergyLack").Content);
			Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Energy);
			return false;
		}
		return true;
	}

	/// <summary>
	/// If enterTimes is nonzero, the input is replaced by the remaining daily runs capped at 10;
	/// with enterTimes 20, 7 used gives 13, capped to 10, and 15 used gives 5. If enterTimes is 0,
	/// the input is returned unchanged.
	/// </summary>
	public int GetRushNum(int _times)
	{
        ChapterModel model= Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        if (chanllengeData.Value.enterTimes != 0)
        {
            _times = chanllengeData.Value.enterTimes - model.GetDailyChallengeTimes(chanllengeData.Value.id);
			_times = _times <= 10 ? _times : 10;
        }
		return _times;
	}
	/// <summary>
	/// 发送扫荡协议
	/// </summary>
	public void SendVanquish (int _times)
	{
		if (isSendVanquishing)
			return;
		
		isSendVanquishing = true;

		// The reply goes to OnResp_CustomPassSweep, which clears isSendVanquishing.
		Stage_ProtoSender.Send_CustomPassSweep (true, OnResp_CustomPassSweep, stageID, _times);
	}

	public void SendRestVanquish (int challengeId, int times)
	{
		// Unlike SendVanquish, this has no guard against repeated sends.
		Stage_ProtoSender.Send_CustomPassBuyTimes (challengeId, times, OnResp_CustomPassBuyTimes);
	}

	/// <summary>
	/// 发送闯关协议
	/// </summary>
	public void SenPassFight (int _stageID, List<int> heroList)
	{
		Stage_ProtoSender.Send_CustomPassFight (true, OnResp_CustomPassFight, _stageID, heroList);
	}

	public List<GainItemBatch> GetVanquishReward ()
	{
		return rewardList;
	}
	#endregion

	#region 关卡表current_mode 不为0 （剧情表现）
	/// <summary>
	/// Reads the story.
	/// </summary>
	/// <param name="_event">Event.</param>
	public void ReadStory (Action _event)
	{
		// On any exception the error is logged and _event still runs, so the caller's follow-up is
		// not lost.
		try {
            ChapterModel model= Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            Int32 chapterID= model.GetCurChapterId();
			int challengeID=model.GetCurChallengeId() ;
            int starNum= model.GetChallengeStarData(challengeID);

			Singleton<UIWindowController>.Instance.CloseAllWindow();
			// A story plays only while the stage has no stars yet; otherwise _event runs at once.
			if (starNum <= 0) {

				RefChallengeStoryMode data = RefChallengeStoryMode.GetRefData(challengeID);

				if (data.beforeMode != StoryActionType.None) {

					if (data.beforeMode == StoryActionType.TalkMode) {
						RefChallengeStory story=	RefChallengeStory.GetRefData(challengeID);
						// Talk mode needs a story row with a nonzero challengeID and at least one
						// story id; the window gets _event to run later.
						if ((story.challengeID != 0) && (story.beforeStoryID.Count > 0)) {
							StoryWinBiz storyWinBiz = new StoryWinBiz (story.beforeStoryID, false, null, _event, false);
							Singleton<UIWindowController>.Instance.OpenWindow ("StoryModeNewWin", storyWinBiz);
						} else if (_event != null) {
							_event ();
						}
					} else if (data.beforeMode == StoryActionType.IllustrationMode) {

						Singleton<UIWindowController>.Instance.CloseAllWindow();
						// The illustration window also gets _event. For a beforeMode other than
						// these two, _event is not called here.
						StorySecondModeBiz storySecondModeBiz=new StorySecondModeBiz (challengeID, _event);
						Singleton<UIWindowController>.Instance.OpenWindow("StorySecondModeWin",storySecondModeBiz);
					}
				} else {
					if (_event != null) {
						_event ();
					}
				}
				
			} else {
				if (_event != null) {
					_event ();
				}
			}
		} catch (Exception e) {
			CatDebugger.LogError (e.ToString ());
			if (_event != null) {
				_event ();
			}
			return;
		}
	}
	#endregion
	#region 响应
	/// <summary>
	/// 关卡扫荡
	/// </summary>
	private void OnResp_CustomPassSweep (ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		// Cleared before checking the code, so a failed reply also allows a new send.
		isSendVanquishing = false;
		switch (_protoRecv.InCode) {
		case InCodes.CustomPassSweepOk:

			CustomPassSweepOk data = new CustomPassSweepOk ();

			_protoRecv.UnPack (data);

			rewardList.Clear ();

			List<GainItemBatch> tmpList = new List<GainItemBatch> ();

			// tmpList holds the same batch objects as data._rewards. Flop batch i is merged into
			// reward batch i, so the loop uses the flop count as its index bound.
			tmpList.AddRange (data._rewards);
			for (int i = 0; i < data._flop_reward.Count; i++) {
				tmpList [i]._equip_set.AddRange (data._flop_reward [i]._equip_set);
				for (int j = 0; j < data._flop_reward [i]._item_set.Count; j++) {
					bool isSamgeId = false;
					// Items with a matching id have their quantities added; for example base id 3
					// ×10 plus flop id 3 ×5 gives 15. Unmatched items are appended. Equipment and
					// heroes are appended without merging.
					for (int y = 0; y < tmpList [i]._item_set.Count; y++) {
						if (tmpList [i]._item_set [y]._item_id == data._flop_reward [i]._item_set [j]._item_id) {
							tmpList [i]._item_set [y]._quantity += data._flop_reward [i]._item_set [j]._quantity;
							isSamgeId = true;
						}
					}
					if (!isSamgeId) {
						tmpList [i]._item_set.Add (data._flop_reward [i]._item_set [j]);
                    }
                }
                tmpList[i]._hero_set.AddRange(data._flop_reward[i]._hero_set);
			}

			for (int i = 0; i < tmpList.Count; i++) {
				rewardList.Add (tmpList [i]);

				//如果有经验类型,检测英雄是否升级了
				for (int j = 0; j < tmpList[i]._item_set.Count; j++) {
					// Item id 5 is handled as experience: its quantity goes to each hero in the
					// level-challenge attacker team.
					if (tmpList [i]._item_set [j]._item_id == 5) {
						BattleTeamBiz biz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz (DungeonTeamIds.Get (EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
						for (int k = 0; k < biz.HeroList.Count; k++) {
                            HeroModule.BizHero.AddHeroExp (biz.HeroList [k], (int)tmpList [i]._item_set [j]._quantity);
                        }
                    }
                }
					
                //添加装备
					Singleton<ItemManager>.Instance.AddEquipList (tmpList [i]._equip_set);

			}
				

			// rewardList is never null here. If the result window is already open it is told to
			// refresh through StageReVanquish; otherwise it is opened.
			if (rewardList != null) {
				if (Singleton<UIWindowController>.Instance.IsWindowOpened ("StageRushResultWin"))
					MsgSender.SendMsg (SendType.StageReVanquish);
				else {
					Singleton<UIWindowController>.Instance.OpenWindow ("StageRushResultWin", null);
				}
			}

            ChapterModel model= Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            // The stored daily count grows by lastVanquishTimes and is capped at enterTimes; 4
            // used plus 5 with a cap of 10 gives 9, and 8 plus 5 gives 10. When enterTimes is 0,
            // the cap stores 0.
            int time = model.GetDailyChallengeTimes(StageID);
            time = time + lastVanquishTimes;
            time = time <= chanllengeData.Value.enterTimes ? time : chanllengeData.Value.enterTimes;
            int dailyTime = 0;
            if (chanllengeData.Value.enterTimes != 0)
            {
				// For example vanquishTimes 8 and lastVanquishTimes 5 give 3, and
				// lastVanquishTimes then drops to 3.
				dailyTime = (vanquishTimes.Value - lastVanquishTimes);
            }
			if(dailyTime <lastVanquishTimes)
			{
				lastVanquishTimes = dailyTime;
			}
			vanquishTimes.Value = dailyTime;
            model.SetDailyChallengeTimes(StageID, time);

			break;
        // OpNg, like any other code, leaves the state unchanged.
        case InCodes.OpNg:
			break;
		}
	}

	private void OnResp_CustomPassBuyTimes (ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		if (_protoRecv.InCode == InCodes.CustomPassBuyTimesOk) {
   
            ChapterModel model= Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            // A purchase raises the daily buy count and resets the daily challenge count to 0.
            // lastVanquishTimes then becomes enterTimes capped at 10; if enterTimes is 0, it keeps
            // its old value, still capped at 10.
            int bCount = model.GetChallengeDailyBuyTimes(StageID) + 1;
            model.SetChallengeDailyBuyTimes(StageID, bCount);
            model.SetDailyChallengeTimes(StageID, 0);
            if (chanllengeData.Value.enterTimes != 0)
            {
                lastVanquishTimes = chanllengeData.Value.enterTimes - model.GetDailyChallengeTimes(StageID);
            }
			lastVanquishTimes = lastVanquishTimes <= 10 ? lastVanquishTimes : 10;
			vanquishTimes.Value =chanllengeData.Value.enterTimes;
		}
	}

	/// <summary>
	/// 关卡闯关
	/// </summary>
	private void OnResp_CustomPassFight (ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode) {
		case InCodes.CustomPassFightOk:

			CustomPassFightOk data = new CustomPassFightOk ();

			_protoRecv.UnPack (data);

			// All four lists are reset. KilledPirateGoblin is only cleared here and is never
			// filled in this class.
			Mob_Reward.Clear ();
            Boss_Reward.Clear ();
		    ExtraStoreHouse.Clear ();
            KilledPirateGoblin.Clear();

            Mob_Reward.AddRange (data._spawns_reward);
            Boss_Reward.AddRange(data._bosses_reward);

			RefExtraStoreHouse refExtraStoreHouse = null;
			Int32 id = 0;
			for (var i = 0; i < data._store_house_ids.Count; ++i)
			{
				id = (int)data._store_house_ids[i];
				refExtraStoreHouse = RefExtraStoreHouse.GetRefData(id);
				// Ids the server sends that are missing from the local table are logged and
				// skipped.
				if(refExtraStoreHouse == null)
				{
					CatDebugger.Log("客户端配置表找不到服务端下发的盗宝哥布林ID: {0}", id);
					continue;
				}
				
				ExtraStoreHouse.Add(refExtraStoreHouse);
			}

            // The dungeon is loaded from chanllengeData's stageID, not from the id passed to
            // SenPassFight.
            DungeonStage.LoadDungeon(chanllengeData.Value.stageID);

			break;
        case InCodes.OpNg:

			break;
		}

	}

    #endregion
}
