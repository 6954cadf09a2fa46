/*
 * Keeps the client's list of shard compose sets for the collection mode and keeps it in step with
 * the server. The list is filled from the owner-list reply and updated by item stack changes,
 * robbed notifications and the compose, quick and repeat replies. After most changes the list is
 * re-sorted, and completion is rechecked to broadcast the rob red point to the world-map building.
 * Each request keeps its callback in a single field that is cleared after one successful reply. A
 * second request sent before the first reply therefore replaces the earlier callback. Init and
 * Unit must be called as a pair.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class RobModel : IPersistent {

	private Action<bool> GetShardOwnerListCallBack;                         //收集碎片玩家列表回调                 
	private Action<NetClient.ShardComposeOk> ShardComposeCallBack;         //合成碎片回调
	private Action<NetClient.ShardRobQuickOk> ShardRobQuickCallBack;			//快速收集回调  
	private Action<NetClient.ShardRobRepeatOk> ShardRobRepeatCallBack;		//重复收集回调
	/// <summary>
	/// A one-shot listener: it is invoked on the next robbed notification and then set to null, so
	/// callers must subscribe again to hear the next one.
	/// </summary>
	public Action RobbedNotifyEvent;
	private int selCurrentFragmentID;

	private List<RobComposeItemModel> robFragmentList = new List<RobComposeItemModel>();


	#region  IPersistent
	public void Init()
	{
		Singleton<ItemManager>.Instance.ItemStackChangeEvent += new ItemManager.ItemStackChangeHandler(OnItemStackChangeEvent);
		NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.ShardRobbedNotify, OnRobbedNotify);
	}

	public void Unit()
	{
		// Removing through a new delegate works because delegates compare equal by target and
		// method.
		Singleton<ItemManager>.Instance.ItemStackChangeEvent -= new ItemManager.ItemStackChangeHandler(OnItemStackChangeEvent);
		NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.ShardRobbedNotify, OnRobbedNotify);
	}
	#endregion

	#region 事件监听
	void OnItemStackChangeEvent(ItemStack _item)
	{
		// Only shard items are tracked; other stack changes are ignored.
		if (_item.Item.UniformRefdata.ItemType == ItemType.PyxShard)
		{
            NetClient.OtherItem item = new NetClient.OtherItem();
            item._item_id = (UInt16)_item.Item.UniformRefdata.ItemID;
            // The casts to UInt16 keep only the low 16 bits, so a count above 65535 would not
            // survive.
            item._quantity = (UInt16)_item.Count.Value;
            SetFragmentCount(item);

		}
		

	}

	void OnRobbedNotify(NetClient.ProtoRecv _protoRecv)
	{
        NetClient.ShardRobbedNotify protoBody = new NetClient.ShardRobbedNotify();
        _protoRecv.UnPack<NetClient.ShardRobbedNotify>(protoBody);

		// Only re-sorts and refreshes the red point; the list contents are not changed here.
		robFragmentList.Sort();

		if (RobbedNotifyEvent != null)
		{
			RobbedNotifyEvent();
			RobbedNotifyEvent = null;
		}
		bool rob = haveRedPoint();
		WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, new object[] { PlayModeType.rob, rob });
	}
	#endregion

	#region 收集玩家碎片列表
	public void GetShardOwnerListReq(Action<bool> _callBack)
	{
		GetShardOwnerListCallBack = _callBack;
		ProtoSenderRob.SendShardOwnerList(OnRecvShardOwnerListOk);

	}

	void OnRecvShardOwnerListOk(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		// Only the success code is handled; any other reply leaves the callback stored and never
		// calls it.
		switch (_protoRecv.InCode)
		{
			case NetClient.InCodes.ShardOwnerListOk:
				NetClient.ShardOwnerListOk protoBody = new NetClient.ShardOwnerListOk();
				_protoRecv.UnPack<NetClient.ShardOwnerListOk>(protoBody);
				initRobData(protoBody);


                if (GetShardOwnerListCallBack != null)
                {
                    GetShardOwnerListCallBack(true);
                    GetShardOwnerListCallBack = null;
                }
                break;
        }
	}
	#endregion

	#region 合成碎片积木
	public void ShardComposeReq(int composeId, Action<NetClient.ShardComposeOk> _callBack)
	{
		ShardComposeCallBack = _callBack;
		ProtoSenderRob.SendShardCompose(composeId, OnRecvShardComposeOk);
	}

	void OnRecvShardComposeOk(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
			case NetClient.InCodes.ShardComposeOk:
				NetClient.ShardComposeOk protoBody = new NetClient.ShardComposeOk();
				_protoRecv.UnPack<NetClient.ShardComposeOk>(protoBody);

				if (ShardComposeCallBack != null)
				{
					ShardComposeCallBack(protoBody);
					ShardComposeCallBack = null;
				}
				bool danger = haveRedPoint();
				WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, new object[] { PlayModeType.rob, danger });
				break;
			case NetClient.InCodes.OpNg2:
                NetClient.OpNg2 error = new NetClient.OpNg2();
				_protoRecv.UnPack<NetClient.OpNg2>(error);
				// The tip key is built from the error code, e.g. code 3 looks up RobMergeError_3.
				// The stored callback is kept on this path.
				GameMessage.TipsMessage(GameMessage.GetLang("RobMergeError_" + error._err_code.ToString()), 200, 1.0f);
				break;
		}
	}
	#endregion

	#region 快速收集碎片积木
	public void SendShardRobQuickReq(int playerId, int itemId, int fragmentIndex, int fragmentId,
										Action<NetClient.ShardRobQuickOk> _callBack)
	{
		ShardRobQuickCallBack = _callBack;
		selCurrentFragmentID = fragmentId;
		ProtoSenderRob.SendShardRobQuick(playerId, itemId, fragmentIndex, fragmentId, OnRecvShardRobQuickOk);
	}

	void OnRecvShardRobQuickOk(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
			case NetClient.InCodes.ShardRobQuickOk:
				NetClient.ShardRobQuickOk protoBody = new NetClient.ShardRobQuickOk();
				_protoRecv.UnPack<NetClient.ShardRobQuickOk>(protoBody);

                // Runs before the callback so the callback sees the re-sorted list.
                ShardRobQuickResult(protoBody);
                
				if (ShardRobQuickCallBack != null)
				{
					ShardRobQuickCallBack(protoBody);
					ShardRobQuickCallBack = null;
				}

				bool danger = haveRedPoint();
				WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, new object[] { PlayModeType.rob, danger });

				break;
			case NetClient.InCodes.OpNg2:
                NetClient.OpNg2 error = new NetClient.OpNg2();
				_protoRecv.UnPack<NetClient.OpNg2>(error);
				GameMessage.TipsMessage(GameMessage.GetLang("RobPlayerError_" + error._err_code.ToString()), 200, 1.0f);
				break;

        }


	}

	void ShardRobQuickResult(NetClient.ShardRobQuickOk resp)
	{
		robFragmentList.Sort();
    }


	#endregion

	#region  掠夺碎片积木
	public void SendShardRobRepeatReq(int playerId, int itemId, int fragmentIndex, int fragmentId,
										Action<NetClient.ShardRobRepeatOk> _callBack)
	{
		ShardRobRepeatCallBack = _callBack;
		selCurrentFragmentID = fragmentId;
		ProtoSenderRob.SendShardRobRepeat(playerId, itemId, fragmentIndex, fragmentId, OnRecvShardRobRepeatOk);
	}

	void OnRecvShardRobRepeatOk(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
			case NetClient.InCodes.ShardRobRepeatOk:
				NetClient.ShardRobRepeatOk protoBody = new NetClient.ShardRobRepeatOk();
				_protoRecv.UnPack<NetClient.ShardRobRepeatOk>(protoBody);
                // Re-sorts the list before the caller's callback runs, as the quick path does.
                SetRobingRecord(protoBody);

				if (ShardRobRepeatCallBack != null)
				{
					ShardRobRepeatCallBack(protoBody);
					ShardRobRepeatCallBack = null;
				}
				bool danger = haveRedPoint();
				WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint, new object[] { PlayModeType.rob, danger });
				break;
			case NetClient.InCodes.OpNg2:
				NetClient.OpNg2 error = new NetClient.OpNg2();
				_protoRecv.UnPack<NetClient.OpNg2>(error);
				GameMessage.TipsMessage(GameMessage.GetLang("RobPlayerError_" + error._err_code.ToString()), 200, 1.0f);
				break;

		}
	}

	void SetRobingRecord(NetClient.ShardRobRepeatOk resp)
	{
		robFragmentList.Sort();
	}


	#endregion

	#region 赋值

	/// <summary>
	/// The list is not cleared first, so calling this again updates sets found by item id instead
	/// of duplicating them.
	/// </summary>
	public void initRobData(NetClient.ShardOwnerListOk protoBody)
	{
		var itor = RefRobFragmentData.GetEnumerator();
		while (itor.MoveNext())
		{
			RefRobFragmentData data = itor.Current;
			// Every shard is offered to every table entry, e.g. 3 entries and 5 shards make 15
			// calls. CreateRobFragementModel acts only where the entry knows the fragment.
			for (int j = 0; j < protoBody._shard.Count; j++)
			{
                NetClient.OtherItem item = protoBody._shard[j];
				CreateRobFragementModel(data, item);

			}

			// Base sets get an entry even when the player owns none of their shards, so they
			// always appear in the list.
			if (data.isBase)
			{
				if (!hasRobFragmentModel(data.id))
				{
					RobComposeItemModel composeModel = new RobComposeItemModel(data);
					robFragmentList.Add(composeModel);
				}
			}
		}
		robFragmentList.Sort();
	}

	void CreateRobFragementModel(RefRobFragmentData data, NetClient.OtherItem item)
	{
		// -1 means this table entry does not contain the fragment, so nothing is created or
		// counted.
		int id = data.GetDataIdforFragmentId(item._item_id);
		if (id != -1)
		{
			RobComposeItemModel compose = GetRobFragmentModelWithItemId(id);
			if (compose == null)
			{
				compose = new RobComposeItemModel(data);
				robFragmentList.Add(compose);

			}
			Reward fragmentReward = compose.GetFragmenRewardWithFragmentId(item._item_id);
			// The server quantity replaces the local count; it is not added to it.
			fragmentReward.Count = item._quantity;
			compose.CheckIsComplete();
		}

	}

	/// <summary>
	/// selIcon indexes robFragmentList and must be in range. The model is taken once, so every
	/// pass looks at the selected set, even after it has been removed.
	/// </summary>
	public bool RemoveRobFragementModel(int selIcon, List<NetClient.OtherItem> list)
	{
		bool del = false;
		RobComposeItemModel compose = robFragmentList[selIcon];
		for (int i = 0; i < list.Count; i++)
		{
			Reward fragmentReward = compose.GetFragmenRewardWithFragmentId(list[i]._item_id);
			if (fragmentReward != null)
			{
				RefRobFragmentData refData = RefRobFragmentData.GetRefData(compose.GetItemID);
				// Only non-base sets are removed when CheckIsDel is true; base sets stay and just
				// have their completion refreshed.
				if (compose.CheckIsDel() && refData.isBase == false)
				{
					del = true;
					// Returns true when the set was removed. The list is also re-sorted, so
					// indices callers took before this call may no longer point at the same set.
					robFragmentList.Remove(compose);
				}
				else
				{
					compose.CheckIsComplete();
				}
			}

		}
		robFragmentList.Sort();
		return del;
	}

	void SetFragmentCount(NetClient.OtherItem item)
    {
        RobComposeItemModel crtRobCompose = GetRobFragmentModelWithFragmentId(item._item_id);
        // No current set holds this fragment, so every table entry is tried; the one that knows
        // the fragment creates and fills a new set.
        if (crtRobCompose == null)
        {
            var itor = RefRobFragmentData.GetEnumerator();
            while (itor.MoveNext())
            {
                RefRobFragmentData data = itor.Current;
                CreateRobFragementModel(data, item);
            }
        }
        else
        {
			Reward fragmentReward = crtRobCompose.GetFragmenRewardWithFragmentId(item._item_id);
			fragmentReward.Count = item._quantity;
            crtRobCompose.CheckIsComplete();
        }
    }
    #endregion

    #region 获取属性
    /// <summary>
    /// Completion is refreshed in list order and the loop stops at the first complete set, so later
    /// sets are not refreshed; an empty list gives false.
    /// </summary>
    public bool haveRedPoint()
    {
		for (int i = 0; i < robFragmentList.Count; i++)
		{
			RobComposeItemModel compose = robFragmentList[i];
			compose.CheckIsComplete();
			if (compose.IsComplete)
				return true;
		}
		return false;
	}

	public bool hasRobFragmentModel(int itemId)
    {
		for (int i = 0; i < robFragmentList.Count; i++)
		{
			RobComposeItemModel compoe = robFragmentList[i];
			if (itemId == compoe.GetItemID)
			{
				return true;
			}
		}
		return false;
    }

	public List<RobComposeItemModel> GetRobFragmentList()
    {
        // Returns the live list, so callers see later sorts and removals made here.
        return robFragmentList;
    }

	public int GetIndexInRobFragmentList(int itemId)
	{
		for (int i = 0; i < robFragmentList.Count; i++)
		{
			if (itemId == robFragmentList[i].GetItemID)
			{
				return i;
			}
		}

		CatDebugger.LogError(string.Format("传入的物品Id:{0}找不到相对应的下标", itemId));
		// A missing id logs an error and gives -1, which callers must check before indexing.
		return -1;
	}

	public RobComposeItemModel GetRobFragmentModelWithItemId(int itemId)
	{
		for (int i = 0; i < robFragmentList.Count; i++)
		{
			RobComposeItemModel compoe = robFragmentList[i];
			if (itemId == compoe.GetItemID)
			{
				return compoe;
			}
		}
		return null;
	}

    public RobComposeItemModel GetRobComposeItemModelWithIndex(int index)
    {
        // An index at or past Count logs an error and returns null.
        if (index < robFragmentList.Count)
        {
            return robFragmentList[index];
        }
        CatDebugger.LogError(string.Format("传入的下标{0}与数据列表长度{1}有误", index, robFragmentList.Count));
        return null;
    }

	public RobComposeItemModel GetRobFragmentModelWithFragmentId(int fragmentId)
	{
		for (int i = 0; i < robFragmentList.Count; i++)
		{
			RobComposeItemModel compose = robFragmentList[i];
			if (compose.GetRobFragmentModelWithFragmentId(fragmentId))
				return compose;
		}
		return null;
	}

    #endregion

}
