/*
 * Checks whether a hero can advance to its next break level, sends the break request, and offers
 * static helpers for the red-point check and for talent buffs unlocked by break level.
 * RequestHeroBreak and CanHeroBreak both read the next level's requirement row from
 * RefHeroBreachSet and compare the hero's level and item counts against it; RequestHeroBreak also
 * reports which requirement failed through an error code. Only one request may be pending:
 * isServerRequsting is set when a request goes out and cleared by HeroBreakCallBack on the reply
 * or by OnAfterReconnected. HeroId and MaxHeroBreakLevel are read once in the constructor, and the
 * attribute queries use that HeroId.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;


public class HeroBreakBiz : CatBizBase
{
	#region 回调事件
	/// <summary>
	/// The caller's callback for the pending request; each request that passes every check replaces
	/// it.
	/// </summary>
	Action<bool> heroBreakCallBack = null;
	/// <summary>
	/// Handed to HeroModule as the reply handler; it clears the busy flag before forwarding, so the
	/// caller's callback may start another request.
	/// </summary>
	void HeroBreakCallBack(bool _ok)
	{
		isServerRequsting = false;
		if (null != heroBreakCallBack)
		{
			heroBreakCallBack(_ok);
		}
	}
	#endregion

	bool isServerRequsting = false;
	int _maxHeroBreakLevel = 0;
	public int MaxHeroBreakLevel
	{
		get
		{
			return _maxHeroBreakLevel;
		}
		private set
		{
			_maxHeroBreakLevel = value;
		}
	}

	int _heroId = 0;
	public int HeroId
	{
		get
		{
			return _heroId;
		}
		private set
		{
			_heroId = value;
		}
	}
	/// <summary>
	/// Snapshots the current hero and the configured max break level; a missing HeroBreakMaxLevel
	/// entry gives 0, which makes every request fail with error 6.
	/// </summary>
	public HeroBreakBiz()
	{
		HeroId = HeroModule.BizHero.GetCurrentHero();
		MaxHeroBreakLevel = RefGeneral.GetIntValue("HeroBreakMaxLevel", 0);
	}

	public int GetHeroBreakLevel(int _heroId)
	{
		return HeroModule.BizHero.GetHeroBreakLevel(_heroId);
	}

	/// <summary>
	/// Returns true only when the request was sent, not when the break succeeded; the outcome
	/// arrives later through _callBack. Error codes: 0 a request is pending, 6 max level reached, 1
	/// hero level too low, 2 short of the first cost item when it is gold, 3 the same when it is
	/// diamond, 4 short of the second cost item, 7 required equip not owned, 8 short of the
	/// optional third item. The first failing check in that order decides the code.
	/// </summary>
	public bool RequestHeroBreak(int _heroId, Action<bool> _callBack, out int _error)
	{
		if (isServerRequsting)
		{
			_error = 0;
			return false;
		}
		_error = 1;
		int _heroBreakLevel = GetHeroBreakLevel(_heroId);
		// This looks up the requirements for the next break level, so at max level the row may be
		// missing. The max-level check therefore runs before the row is used.
		if (_heroBreakLevel >= MaxHeroBreakLevel)
		{
			_error = 6;
			return false;
		}
		RefHeroBreachSet _refHeroBreakLevel = RefHeroBreachSet.GetRefData(_heroId, _heroBreakLevel + 1);
		int _level = HeroModule.BizHero.GetBoHeroData(_heroId).level;
		int _needLevel = _refHeroBreakLevel.needLv;
		int _goldHas = Singleton<ItemManager>.Instance.GetItemNum(_refHeroBreakLevel.itemId[0]);
		int _goldNeed = _refHeroBreakLevel.itemNum[0];
		RefUniformItem _diamond = RefUniformItem.GetRefdata(_refHeroBreakLevel.itemId[0]);
		int _heroFragmentItemId = RefCardShard.GetItemIdFromHeroId(_heroId);
		int _heroFragmentHas = Singleton<ItemManager>.Instance.GetItemNum(_refHeroBreakLevel.itemId[1]);
		int _heroFragmentNeed = _refHeroBreakLevel.itemNum[1];
		// _equipItemNeed holds the count owned and _equipIdNeed is 1 only when the row names an
		// equip, so equipId 0 gives 0 < 0 and passes, while a named equip with none owned gives 0
		// < 1 and error 7.
		int _equipItemNeed = _refHeroBreakLevel.equipId <= 0 ? 0 : Singleton<ItemManager>.Instance.GetItemNum(_refHeroBreakLevel.equipId);
		int _equipIdNeed = _refHeroBreakLevel.equipId <= 0 ? 0 : 1;

        // The third cost is optional: with two or fewer entries both need and have are 0, so its
        // check passes.
        int _otherfragmentNeed = (_refHeroBreakLevel.itemNum.Count <= 2) ? 0 : _refHeroBreakLevel.itemNum[2];
        int _otherfragmentHas = (_refHeroBreakLevel.itemId.Count <= 2) ? 0 : Singleton<ItemManager>.Instance.GetItemNum(_refHeroBreakLevel.itemId[2]);

        if (_heroBreakLevel >= MaxHeroBreakLevel)
		{
			_error = 6;
			return false;
		}
		else if (_level < _needLevel)
		{
			_error = 1;
			return false;
		}
		else if (_goldHas < _goldNeed && _diamond.ItemType == ItemType.Gold)
		{
			_error = 2;
			return false;
		}
		else if (_goldHas < _goldNeed && _diamond.ItemType == ItemType.Diamond)
		{
			_error = 3;
			return false;
		}
		else if (_heroFragmentHas < _heroFragmentNeed)
		{
			_error = 4;
			return false;
		}
		else if (_equipItemNeed < _equipIdNeed)
		{
			_error = 7;
			return false;
		}
        else if( _otherfragmentHas < _otherfragmentNeed)
        {
            _error = 8;
            return false;
        }

		//请求服务器升阶
		isServerRequsting = true;
		heroBreakCallBack = _callBack;
		// The request is sent for the _heroId that was checked above.
		HeroModule.BizHero.HeroBreak(_heroId, HeroBreakCallBack);
		return true;
	}

    /// <summary>
    /// 通过属性类型获取英雄属性数据
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public int QueryHeroAttributeValue(ActorPropertyType _type)
    {
        // Uses the HeroId captured at construction, not whichever hero is current at call time.
        int _num = HeroModule.BizHero.GetProperty(HeroId, _type);
        return _num;
    }

    /// <summary>
    /// 查询英雄的基础属性数据
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public int QueryHeroBasicAttribute(ActorPropertyType _type)
    {
        int _num = HeroModule.BizHero.GetBasicProperty(HeroId, _type);
        return _num;
    }

    /// <summary>
    /// 通过英雄的Id获得该英雄的天赋buff数据的集合
    /// </summary>
    /// <param name="_actorId"></param>
    /// <returns></returns>
    public static List<HeroTalentBuffValue> GetHeroTalentBuffValueList(int _actorId)
	{
		// A talent counts once the hero's break level reaches its breakId and it names a team
		// buff, and only buffs with a positive Val are kept; at break level 2, rows with breakId
		// up to 2 are considered.
		List<HeroTalentBuffValue> _result = new List<HeroTalentBuffValue>();
		int _actorBreakLevel = HeroModule.BizHero.GetHeroBreakLevel(_actorId);
		List<RefHeroTalentSet> talentList = RefHeroTalentSet.GetAllRefDataByHeroId(_actorId);
        RefBuffInfo talentBuff = null;
		for (int i = 0; i < talentList.Count; i++)
		{
			if (_actorBreakLevel >= talentList[i].breakId && talentList[i].teamBuffId != 0)
			{
                talentBuff = RefBuffInfo.GetRefData(talentList[i].teamBuffId);
                if (talentBuff.Val > 0)
                {
                    _result.Add(new HeroTalentBuffValue(talentBuff.ChangeProperty, talentBuff.Val));
                }
			}
		}
		return _result;
	}

	/// <summary>
	/// 判断该英雄是否能进行进阶
	/// </summary>
	/// <param name="_heroId"></param>
	/// <returns></returns>
	public static bool CanHeroBreak(int _heroId)
	{
		// Applies the same requirements as RequestHeroBreak but without the pending-request check
		// or error codes, so the red point and the request agree only while both sets of checks
		// are changed together.
		bool canBreak = true;

		//主界面入口没有开启 那么不显示英雄的升阶红点
		if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData((int)FunctionOpenType.HeroBreak).TeamLevelNeed)
		{
			canBreak = false;
		}
		else
		{
			int _heroBreakLevel = HeroModule.BizHero.GetHeroBreakLevel(_heroId);
			if (_heroBreakLevel >= RefGeneral.GetIntValue("HeroBreakMaxLevel", 0))
			{
				return false;
			}
			// The max-level return above runs first because at max level the next-level row may
			// not exist.
			RefHeroBreachSet _refHeroBreakLevel = RefHeroBreachSet.GetRefData(_heroId, _heroBreakLevel + 1);
			int _level = HeroModule.BizHero.GetBoHeroData(_heroId).level;
			int _needLevel = _refHeroBreakLevel.needLv;
			int _goldHas = Singleton<ItemManager>.Instance.GetItemNum(_refHeroBreakLevel.itemId[0]);
			int _goldNeed = _refHeroBreakLevel.itemNum[0];
			RefUniformItem _diamond = RefUniformItem.GetRefdata(_refHeroBreakLevel.itemId[0]);
			int _heroFragmentItemId = RefCardShard.GetItemIdFromHeroId(_heroId);
			int _heroFragmentHas = Singleton<ItemManager>.Instance.GetItemNum(_refHeroBreakLevel.itemId[1]);
			int _heroFragmentNeed = _refHeroBreakLevel.itemNum[1];

            int _otherfragmentNeed = (_refHeroBreakLevel.itemNum.Count <= 2) ? 0 : _refHeroBreakLevel.itemNum[2];
            int _otherfragmentHas = (_refHeroBreakLevel.itemId.Count <= 2) ? 0 : Singleton<ItemManager>.Instance.GetItemNum(_refHeroBreakLevel.itemId[2]);

            int _equipID = _refHeroBreakLevel.equipId;


            // The equip requirement is written inline here: a row naming an equip needs at least
            // one of it owned.
            if ((_heroBreakLevel >= RefGeneral.GetIntValue("HeroBreakMaxLevel", 0))
				|| (_level < _needLevel)
				|| (_goldHas < _goldNeed && _diamond.ItemType == ItemType.Gold)
				|| (_goldHas < _goldNeed && _diamond.ItemType == ItemType.Diamond)
				|| (_heroFragmentHas < _heroFragmentNeed)
                || (_otherfragmentHas < _otherfragmentNeed)
                || (_equipID > 0 && Singleton<ItemManager>.Instance.GetItemNum(_equipID) < 1)
				)
			{
				canBreak = false;
			}
		}
		return canBreak;
	}

	/// <summary>
	/// 英雄天赋的结构
	/// </summary>
	public struct HeroTalentBuffValue
	{
		/// <summary>
		/// Property and amount of one unlocked talent team buff, as collected by
		/// GetHeroTalentBuffValueList.
		/// </summary>
		public ActorPropertyType propertyType;
		public int value;
		public HeroTalentBuffValue(ActorPropertyType _type, int _value)
		{
			propertyType = _type;
			value = _value;
		}
	}

	/// <summary>
	/// A reply lost across a reconnect would never reach HeroBreakCallBack, so the busy flag is
	/// cleared here to let new requests through.
	/// </summary>
	protected override void OnAfterReconnected()
	{
		base.OnAfterReconnected();
		isServerRequsting = false;
	}

	
}
