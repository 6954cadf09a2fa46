/*
 * Keeps the client's copy of the player's star souls, keyed by instance id, and mirrors server
 * changes into it. Each Request method stores one caller callback and sends a message; the
 * matching CallBack applies the server reply to starSoulDict, recalculates hero properties where a
 * hero is affected, calls the stored callback once and clears it, then raises an event. Pushed
 * notifies from the server also rewrite the dictionary or the daily counters. Init must run before
 * use, because it registers the handlers and loads the two percentage tables that the upgrade
 * reply needs to rebuild attribute values.
 */
using System;
using System.Collections.Generic;
using NetClient;

public class StarSoulModel : IPersistent
{

	/// <summary>
	/// Every known star soul. A heroId of 0 marks a soul in the backpack; any other value is the
	/// hero wearing it.
	/// </summary>
	private Dictionary<int, StarSoul> starSoulDict = new Dictionary<int, StarSoul>();

	/// <summary>
	/// Maximum count GetStarSoulListByHero collects for one hero.
	/// </summary>
	private const int heroStarSoulCountLimit = 6;

	/// <summary>
	/// Each request kind has one callback slot, so a second request of the same kind before the
	/// reply replaces the first caller's callback.
	/// </summary>
	private Action<bool, int> putonStarSoulCallBack;

	private Action<bool, int> putoffStarSoulCallBack;

	private Action<bool, int> upgradeStarSoulCallBack;

	private Action<bool, List<StarSoulLuckdrawResult>> luckdrawCallBack;

	public event Action UpdateStarSoulEvent;

	public event Action UpdateRedPointEvent;

    public event Action AddStarSoulEvent;

    public event Action RemoveStarSoulEvent;

	public int starSoulLuckdrawSlot
	{
		get;
		set;
	}

	public int starSoulFreeTimes
	{
		get;
		set;
	}

	public int starSoulDaiBuyTimes
	{
		get;
		set;
	}

	/// <summary>
	/// Set only by RequestStarSoulLuckdraw. Every reply handler and a session rebuild clear it, and
	/// while it is set all four Request methods return without sending.
	/// </summary>
	private bool isQuering;

	private List<float> BaseAttributeRandomList = new List<float>();
	private List<float> ExtraAttributeRandomList = new List<float>();

	public void Init()
	{
		LogicSession.Instance.RegSessionBuiltEvent(OnAfterReconnected);
		LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateStarSoulNotify, OnUpdateStarsoulNotify);

		BaseAttributeRandomList.Clear();
		ExtraAttributeRandomList.Clear ();

		// Config strings hold ';'-separated percentages. An entry that does not parse is stored as
		// 0, because TryParse writes 0 to its out value on failure.
		string [] baseAttributeRandomList = RefGeneral.GetStringValue("BaseAttributeRandom", string.Empty).Split(';');
		string [] extraAttributeRandomList = RefGeneral.GetStringValue("ExtraAttributeRandom", string.Empty).Split(';');
		for (int i = 0; i < baseAttributeRandomList.Length; ++i)
		{
			float _valueRandom = 0.0f;
			float.TryParse(baseAttributeRandomList[i], out _valueRandom);
			BaseAttributeRandomList.Add(_valueRandom);
		}
		for (int i = 0; i < extraAttributeRandomList.Length; ++i)
		{
			float _valueRandom = 0.0f;
			float.TryParse(extraAttributeRandomList[i], out _valueRandom);
			ExtraAttributeRandomList.Add(_valueRandom);
		}
	}

	public void Unit()
	{
		LogicSession.Instance.UnRegSessionBuiltEvent(OnAfterReconnected);
		LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateStarSoulNotify, OnUpdateStarsoulNotify);

		BaseAttributeRandomList.Clear();
		ExtraAttributeRandomList.Clear ();
	}

	/// <summary>
	/// Index is a random quality minus one. An index past the end of the table returns 0, which
	/// leaves the value unchanged by randomness.
	/// </summary>
	public float GetBaseAttributeRandom(int _index)
	{
		float _valueRandom = 0.0f;
		if (BaseAttributeRandomList.Count > _index)
		{
			_valueRandom = BaseAttributeRandomList[_index];
		}
		return _valueRandom;
	}

	public float GetExtraAttributeRandom(int _index)
	{
		float _valueRandom = 0.0f;
		if (ExtraAttributeRandomList.Count > _index)
		{
			_valueRandom = ExtraAttributeRandomList[_index];
		}
		return _valueRandom;
	}

    /// <summary>
    /// Each entry overwrites any existing soul with the same instance id, and ids that are not sent
    /// are kept as they are.
    /// </summary>
    public void UpdateServerStarSoulSet(List<StarSoul2> _serverStarSoul)
    {
        for (int i = 0; i < _serverStarSoul.Count; i++)
        {
            this.starSoulDict[(int)_serverStarSoul[i]._inst_id] = new StarSoul(_serverStarSoul[i]);
        }
    }

	public void UpdateServerStarSoulSet(List<StarSoul2> _serverStarSoul, int _heroId)
	{
		for (int i = 0; i < _serverStarSoul.Count; i++)
		{
			this.starSoulDict[(int)_serverStarSoul[i]._inst_id] = new StarSoul(_serverStarSoul[i]);
			// This overload then places every soul on _heroId; a value of 0 places them in the
			// backpack.
			this.starSoulDict [(int)_serverStarSoul [i]._inst_id].heroId = _heroId;
		}
	}

	public List<int> GetStarSoulList()
	{
		return new List<int>(starSoulDict.Keys);
	}

	public List<int> GetBackpackSoulList()
	{
		List<int> _backpackStarSoulList = new List<int>();
		foreach (int _instanceId in this.starSoulDict.Keys)
		{
			StarSoul _starSoul = this.starSoulDict[_instanceId];
			if (_starSoul.heroId == 0)
			{
				_backpackStarSoulList.Add(_starSoul.instanceId);
			}
		}
		return _backpackStarSoulList;
	}

	/// <summary>
	/// Counts the suit types among the hero's souls and returns the first type to reach 4. Because
	/// a hero holds at most 6 souls, no more than one type can reach 4.
	/// </summary>
	public bool TryGetFourSetId(int _heroId, out int _setId)
	{
		List<int> _currentStarSoulList = GetStarSoulListByHero(_heroId);
		Dictionary<int, int> _countSetDict = new Dictionary<int, int>();
		for (int i = 0; i < _currentStarSoulList.Count; i++)
        {
			StarSoul _starsoul;
			if (this.TryGetStarSoul(_currentStarSoulList[i], out _starsoul))
			{
				int _setType = _starsoul.refStarSoulData.SuitType;
				if (!_countSetDict.ContainsKey(_setType))
				{
					_countSetDict[_setType] = 0;
				}
				_countSetDict[_setType]++;
				if (_countSetDict[_setType] >= 4)
				{
					_setId = _setType;
					return true;
				}
			}
        }
		_setId = 0;
		return false;
    }

	public List<int> GetStarSoulListByHero(int _heroId)
	{
		List<int> _herostarSoulList = new List<int>();
		foreach (int _instanceId in starSoulDict.Keys)
		{
			StarSoul _material = starSoulDict[_instanceId];
			if (_material.heroId == _heroId)
			{
				_herostarSoulList.Add(_material.instanceId);
			}
			// Stops scanning once 6 matches are found, so any extra souls on the hero are not
			// returned.
			if (_herostarSoulList.Count >= heroStarSoulCountLimit)
			{
				break;
			}
		}
		return _herostarSoulList;
	}

	public bool TryGetStarSoul(int _instance, out StarSoul _starSoul)
	{
		return this.starSoulDict.TryGetValue(_instance, out _starSoul);
	}

	/// <summary>
	/// Finds the hero's soul whose reference Situation equals _position. If several match, the
	/// first one in dictionary order is returned.
	/// </summary>
	public bool TryGetStarSoul(int _heroId, int _position, out StarSoul _starsoul)
	{
		foreach (int _instanceId in this.starSoulDict.Keys)
		{
			StarSoul _starSoul = this.starSoulDict[_instanceId];
			if (_starSoul.heroId != _heroId)
			{
				continue;
			}
			if (_starSoul.refStarSoulData.Situation == _position)
			{
				_starsoul = _starSoul;
				return true;
			}
		}
		_starsoul = null;
		return false;
	}

    public void RequestPutonStarSoul(int _instanceId, int _heroId, Action<bool, int> _callBack)
    {
        if (this.isQuering)
        {
            return;
        }
        this.putonStarSoulCallBack = _callBack;
	
        StarSoulWear _info = new StarSoulWear();
        // The hero id is cast to ushort and the instance id to uint to fit the message fields.
        _info._hero_id = (ushort)_heroId;
		_info._inst_id = (uint)_instanceId;

        // The reply is routed to PutonStarSoulCallBack, which reads the ids back from the sent
        // body instead of from the reply.
        ProtoSend _send = new ProtoSend(OutCodes.StarSoulWear, MessageType.Request, 122, _info, true);
		LogicSession.Instance.Send(_send, PutonStarSoulCallBack, false);
    }

    public void RequestPutoffStarSoul(int _instanceId, int _heroId, Action<bool, int> _callBack)
    {
        if (this.isQuering)
        {
            return;
        }
        this.putoffStarSoulCallBack = _callBack;
	
        StarSoulUnfix _info = new StarSoulUnfix();
        _info._hero_id = (ushort)_heroId;
		_info._inst_id = (uint)_instanceId;

        ProtoSend _send = new ProtoSend(OutCodes.StarSoulUnfix, MessageType.Request, 122, _info, true);
		LogicSession.Instance.Send(_send, PutoffStarSoulCallBack, false);
    }

	public void RequestUpgradeStarSoul(int _instanceId, int _heroId, List<int> _cost, Action<bool, int> _callBack)
	{
        if (this.isQuering)
        {
            return;
        }
        this.upgradeStarSoulCallBack = _callBack;
	
        StarSoulUpgrade _info = new StarSoulUpgrade();
		_info._upgrade_inst_id = (uint)_instanceId;
		_info._upgrade_hero_id = (ushort)_heroId;
		// The consumed material ids are sent as uint; UpgradeStarSoulCallBack later removes the
		// same ids from the dictionary.
		List<uint> _tempStarSoulInstList = new List<uint>() ;
		for (int i = 0; i < _cost.Count; ++i)
		{
			_tempStarSoulInstList.Add((uint)_cost[i]);
		}
		_info._cost_inst_ids = _tempStarSoulInstList;

        ProtoSend _send = new ProtoSend(OutCodes.StarSoulUpgrade, MessageType.Request, 122, _info, true);
		LogicSession.Instance.Send(_send, UpgradeStarSoulCallBack, false);
	}

    public void RequestStarSoulLuckdraw(int _times, Action<bool, List<StarSoulLuckdrawResult>> _callBack)
    {
        if (this.isQuering)
        {
            return;
        }
        this.isQuering = true;
        this.luckdrawCallBack = _callBack;
	
        StarSoulGain _info = new StarSoulGain();
        // The draw count is sent as a byte.
        _info._times = (byte)_times;

        ProtoSend _send = new ProtoSend(OutCodes.StarSoulGain, MessageType.Request, 122, _info, true);
		LogicSession.Instance.Send(_send, StarSoulLuckdrawCallBack, false);
    }

    private void PutonStarSoulCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        this.isQuering = false;
        StarSoulWear _info = _send.ProtoBody as StarSoulWear;
	
        // Reply codes other than OpNg and OpOk fall through without calling the stored callback,
        // which stays in place.
        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
			{
	            if (this.putonStarSoulCallBack != null)
	            {
	                this.putonStarSoulCallBack(false, (int)_info._inst_id);
	                this.putonStarSoulCallBack = null;
	            }
				break;
			}
            case InCodes.OpOk:
			{
				StarSoul _starsoul;
				if (TryGetStarSoul((int)_info._inst_id, out _starsoul))
				{
					StarSoul _starsoul2;
					// Keeps one soul per slot per hero: any soul the hero already wears at the
					// same Situation goes back to the backpack before the new soul is assigned.
					int _position = _starsoul.refStarSoulData.Situation;
					if (TryGetStarSoul(_info._hero_id, _position, out _starsoul2))
					{
						_starsoul2.heroId = 0;
					}
					_starsoul.heroId = _info._hero_id;

					HeroModule.BizHero.CalculateProperties(_info._hero_id, false);
				}
	            if (this.putonStarSoulCallBack != null)
	            {
	                this.putonStarSoulCallBack(true, (int)_info._inst_id);
	                this.putonStarSoulCallBack = null;
	            }

                // A soul has left the backpack, so RemoveStarSoulEvent is raised; the put-off path
                // raises AddStarSoulEvent instead.
                if (this.RemoveStarSoulEvent != null)
                {
                    this.RemoveStarSoulEvent();
                }
				break;
			}
			default:
			{
				break;
			}
        }
    }

    private void PutoffStarSoulCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        this.isQuering = false;
        StarSoulUnfix _info = _send.ProtoBody as StarSoulUnfix;
	
        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
			{
	            if (this.putoffStarSoulCallBack != null)
	            {
	                this.putoffStarSoulCallBack(false, (int)_info._inst_id);
	                this.putoffStarSoulCallBack = null;
	            }
				break;
			}
            case InCodes.OpOk:
			{
				StarSoul _starsoul;
				if (TryGetStarSoul((int)_info._inst_id, out _starsoul))
				{
					// The hero id comes from the sent body, so properties are recalculated for the
					// hero named in the request.
					_starsoul.heroId = 0;

					HeroModule.BizHero.CalculateProperties(_info._hero_id, false);
				}
	            if (this.putoffStarSoulCallBack != null)
	            {
	                this.putoffStarSoulCallBack(true, (int)_info._inst_id);
	                this.putoffStarSoulCallBack = null;
	            }

                if (this.AddStarSoulEvent != null)
                {
                    this.AddStarSoulEvent();
                }
				break;
			}
			default:
			{
				break;
			}
        }
    }

	private void UpgradeStarSoulCallBack(ProtoSend _send, ProtoRecv _callBack)
	{
		this.isQuering = false;
		StarSoulUpgrade _infoSend = _send.ProtoBody as StarSoulUpgrade;

		switch (_callBack.InCode)
		{
		case InCodes.OpNg:
		{
			if (this.upgradeStarSoulCallBack != null)
			{
				this.upgradeStarSoulCallBack(false, (int)_infoSend._upgrade_inst_id);
				this.upgradeStarSoulCallBack = null;
			}
			break;
		}
		// The success code here is StarSoulUpgradeOk, not OpOk, and it carries the new level, exp
		// and per-attribute levels and qualities.
		case InCodes.StarSoulUpgradeOk:
		{
			StarSoulUpgradeOk _infoRecv = new StarSoulUpgradeOk();
			_callBack.UnPack<StarSoulUpgradeOk>(_infoRecv);
			StarSoul _starsoul;
			if (TryGetStarSoul((int)_infoSend._upgrade_inst_id, out _starsoul))
			{
				_starsoul.SetLevel(_infoRecv._level);
				_starsoul.SetExp((int)_infoRecv._exp);
				// Each attribute in the reply is matched by id against the reference type list,
				// and the matching index j picks the base value from the parallel value list.
				for (int i = 0; i < _infoRecv._main_attr.Count; ++i)
				{
					for (int j = 0; j < _starsoul.refStarSoulData.BaseAttributeType.Count; ++j)
					{
						if ((int)_starsoul.refStarSoulData.BaseAttributeType[j] == _infoRecv._main_attr[i]._attr_id)
						{
							// Strengthen rows are keyed by star level times 100 plus attribute
							// level; for example, star 3 at level 5 looks up 305.
							RefStarSoulStrengthen _refStrengthen = RefStarSoulStrengthen.GetRefData(_starsoul.refStarSoulData.StarLevel * 100 + _infoRecv._main_attr[i]._level);
							// Value = base × (1 + random% / 100) × (1 + strengthen% / 100). For
							// example, base 100, a random table entry of 5 and a strengthen add of
							// 20 give 100 × 1.05 × 1.2 = 126.
							_starsoul.SetBaseProperty(_starsoul.refStarSoulData.BaseAttributeType[j], _starsoul.refStarSoulData.BaseAttributeValue[j] * (GetBaseAttributeRandom(_infoRecv._main_attr[i]._random_quality - 1) * 0.01f + 1.0f) * (1.0f + _refStrengthen.BaseAttributeAdd * 0.01f));
							break;
						}
					}
				}
				for (int i = 0; i < _infoRecv._extra_attr.Count; ++i)
				{
					for (int j = 0; j < _starsoul.refStarSoulData.RandomExtraAttributeType.Count; ++j)
					{
						if ((int)_starsoul.refStarSoulData.RandomExtraAttributeType[j] == _infoRecv._extra_attr[i]._attr_id)
						{
							RefStarSoulStrengthen _refStrengthen = RefStarSoulStrengthen.GetRefData(_starsoul.refStarSoulData.StarLevel * 100 + _infoRecv._extra_attr[i]._level);
							_starsoul.SetExtraProperty(_starsoul.refStarSoulData.RandomExtraAttributeType[j], _starsoul.refStarSoulData.ExtraAttributeValue[j] * (GetExtraAttributeRandom(_infoRecv._extra_attr[i]._random_quality - 1) * 0.01f + 1.0f) * (1.0f + _refStrengthen.ExtraAttributeAdd * 0.01f));
							break;
						}
					}
				}
			}
			// The consumed materials are removed only on success. The upgraded soul's own entry
			// stays and has already been updated in place.
			for (int i = 0; i < _infoSend._cost_inst_ids.Count; ++i)
			{
				if (this.starSoulDict.ContainsKey((int)_infoSend._cost_inst_ids[i]))
				{
					this.starSoulDict.Remove((int)_infoSend._cost_inst_ids[i]);
				}
			}

            // A hero id of 0 means the soul was in the backpack, so no hero stats need
            // recalculation.
            if (_infoSend._upgrade_hero_id != 0)
            {
                HeroModule.BizHero.CalculateProperties(_infoSend._upgrade_hero_id, false);
            }

			if (this.upgradeStarSoulCallBack != null)
			{
				this.upgradeStarSoulCallBack(true, (int)_infoSend._upgrade_inst_id);
				this.upgradeStarSoulCallBack = null;
			}

            if (this.RemoveStarSoulEvent != null)
            {
                this.RemoveStarSoulEvent();
            }
			break;
		}
		default:
		{
			break;
		}
		}
	}

	private void StarSoulLuckdrawCallBack(ProtoSend _send, ProtoRecv _callBack)
	{
        this.isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
			{
	            if (this.luckdrawCallBack != null)
	            {
	                this.luckdrawCallBack(false, null);
	                this.luckdrawCallBack = null;
	            }
				break;
			}
            case InCodes.StarSoulGainOk:
			{
				StarSoulGainOk _info = new StarSoulGainOk();
				_callBack.UnPack<StarSoulGainOk>(_info);
				StarSoulGain _send1 = (_send.ProtoBody as StarSoulGain);
							
				// The diamond purchase count comes from the server; the free count is kept on the
				// client and lowered here.
				this.starSoulDaiBuyTimes = _info._dia_buy_times;
                // Only a single draw uses a free chance, and the count never drops below 0.
                if (_send1._times == 1 && starSoulFreeTimes > 0)
                {
                    starSoulFreeTimes--;
                }
				List<StarSoulLuckdrawResult> _result = new List<StarSoulLuckdrawResult>();
				List<StarSoul2> _resultInfo = new List<StarSoul2>();
				for (int i = 0; i < _info._result.Count; i++)
				{
					_resultInfo.Add(_info._result[i]._star_souls);
					// Each drawn soul is added under its instance id before
					// UpdateServerStarSoulSet below writes the same entries again.
					this.starSoulDict[(int)_info._result[i]._star_souls._inst_id] = new StarSoul(_info._result[i]._star_souls);
					_result.Add(new StarSoulLuckdrawResult(_info._result[i]._slot, _info._result[i]._star_souls._item_id, (int)_info._result[i]._star_souls._inst_id));
				}
							
				// The server gives the slot position for the next draw.
				this.starSoulLuckdrawSlot = _info._next_slot;
							
				this.UpdateServerStarSoulSet(_resultInfo);
							
				if (this.UpdateRedPointEvent != null)
				{
					this.UpdateRedPointEvent();
				}

				if (this.luckdrawCallBack != null)
				{
					this.luckdrawCallBack(true, _result);
					this.luckdrawCallBack = null;
				}
				break;
			}
			default:
			{
				break;
			}
        }
	}

	private void OnAfterReconnected()
	{
        // A rebuilt session gets no reply for an earlier pending request, so the flag is cleared
        // here to let new requests through.
        this.isQuering = false;
	}

	private void OnRecvResetNotify(ProtoRecv _protoRecv)
	{
		this.starSoulDaiBuyTimes = 0;
        // Resets the daily counters: diamond purchases go back to 0 and free draws go back to the
        // configured allowance.
        starSoulFreeTimes = Singleton<GeneralDefine>.Instance.StarSoulFreeDraw;
		if (this.UpdateRedPointEvent != null)
		{
			this.UpdateRedPointEvent();
		}
	}

    private void OnUpdateStarsoulNotify(ProtoRecv _notify)
    {
        UpdateStarSoulNotify info = new UpdateStarSoulNotify();
        _notify.UnPack<UpdateStarSoulNotify>(info);

        // Uses the overload without a hero id, so heroId on the rewritten entries is whatever the
        // StarSoul constructor sets.
        UpdateServerStarSoulSet(info._star_souls);

        if (this.UpdateStarSoulEvent != null)
        {
            this.UpdateStarSoulEvent();
        }

        if (this.AddStarSoulEvent != null)
        {
            this.AddStarSoulEvent();
        }
    }
}
