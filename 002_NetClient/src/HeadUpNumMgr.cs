/*
 * Static pool of floating head-up numbers for damage, crits, heals, gold and property changes.
 * hideList holds idle instances and usedList holds shown ones. GetHeadUpNumController reuses an
 * idle instance or instantiates the BloodLabel prefab, recycles the oldest shown one once too many
 * are in use, and parents the label to one of two canvases. The Show methods pick a LabelType from
 * the actor's layer and pass it to RequireHeadUpNum, which chooses the screen anchor. Recycle
 * keeps up to 50 idle instances and destroys the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeadUpNumMgr
{
	//头顶血条预设
	private static GameObject prefab;
	//头顶数字隐藏队列
	private static List<HeadUpNum> hideList = new List<HeadUpNum>();
	//头顶数字使用队列
	private static List<HeadUpNum> usedList = new List<HeadUpNum>();
	/// <summary>
	/// Cap on idle instances kept in hideList.
	/// </summary>
	private static int maxCount = 50;

    /// <summary>
    /// 初始化调整对象池大小预留空间
    /// </summary>
    public static void InitPool(int _count)
    {
        // Creates _count instances and then recycles them all to prefill the pool. Only up to
        // maxCount stay. For example, with _count 60 at most 50 are kept and the others are
        // destroyed.
        List<HeadUpNum> list = new List<HeadUpNum>();
        for (int i = 0; i < _count; i++)
        {
            var _h = GetHeadUpNumController();
            list.Add(_h);
        }
        for (int i = 0; i < _count; i++)
        {
            Recycle(list[i]);
        }
    }
	/// <summary>
	/// 展示金币数量
	/// </summary>
	public static HeadUpNum ShowGlodDrop(Actor _actor, int _value)
	{
		if (_actor == null)
		{
			return null;
		}
		return RequireHeadUpNum(_actor, _value, LabelType.Glod);
	}
	/// <summary>
	/// 属性增加
	/// </summary>
	public static HeadUpNum PropChange(Actor _actor, ActorPropertyType _type, int _value)
	{
		if (_actor == null)
		{
			return null;
		}
		// Skips RequireHeadUpNum, so it ignores the debug-hide and UGC checks and always anchors
		// at transform position plus GetHeight().
		HeadUpNum _h = GetHeadUpNumController();
		if (_h == null)
		{
			CatDebugger.LogWarning("the Component doesn't exist,doesn't create the label");
			return null;
		}
		_h.Init(_value, _actor.transform.position + new Vector3(0, _actor.GetHeight(), 0), LabelType.Prop);
		return _h;
	}
	/// <summary>
	/// 展示伤害数字
	/// </summary>
	public static HeadUpNum ShowDamageNum(Actor _actor, int _value)
	{
		if (_actor == null)
		{
			return null;
		}
		// PlayerLayer gets the friend label and any other layer the enemy one. The crit, resist
		// and amplify methods test MobLayer instead, so a third layer is treated as friendly
		// there.
		if (_actor.ActorLayer == Layer.PlayerLayer)
		{
			return RequireHeadUpNum(_actor, _value, LabelType.FriendHurt);
		}
		return RequireHeadUpNum(_actor, _value, LabelType.EnemyHurt);
	}
	/// <summary>
	/// 展示暴击数字
	/// </summary>
	public static HeadUpNum ShowCritDamageNum(Actor _actor, int _value)
	{
		if (_actor == null)
		{
			return null;
		}
		if (_actor.ActorLayer == Layer.MobLayer)
		{
			return RequireHeadUpNum(_actor, _value, LabelType.EnemyCrit);
		}
		return RequireHeadUpNum(_actor, _value, LabelType.FriendCrit);
	}

	//展示标记伤害数字
	public static HeadUpNum ShowResistDamageNum(Actor _actor, int _value)
	{
		if (_actor == null)
		{
			return null;
		}
		if (_actor.ActorLayer == Layer.MobLayer)
		{
			return RequireHeadUpNum(_actor, _value, LabelType.EnemyResist);
		}
		return RequireHeadUpNum(_actor, _value, LabelType.FriendResist);
	}
	//增加伤害数字
	public static HeadUpNum ShowAmplifyDamageNum(Actor _actor, int _value, int _buffId)
	{
		if (_actor == null)
		{
			return null;
		}
		if (_actor.ActorLayer == Layer.MobLayer)
		{
			// Same layer rule as crits, with the buff id passed through to the label.
			return RequireHeadUpNum(_actor, _value, _buffId, LabelType.EnemyAmplify);
		}
		return RequireHeadUpNum(_actor, _value, _buffId, LabelType.FriendAmplify);
	}
	/// <summary>
	/// 治疗数字
	/// </summary>
	public static HeadUpNum ShowHealNum(Actor _actor, int _value)
	{
		if (_actor == null)
		{
			return null;
		}
		
		// Heals use the PlayerLayer test, like plain damage.
		if (_actor.ActorLayer == Layer.PlayerLayer)
		{
			return RequireHeadUpNum(_actor, _value, LabelType.FriendHeal);
		}
		return RequireHeadUpNum(_actor, _value, LabelType.EnemyHeal);
	}

	/// <summary>
	/// 回收血条
	/// </summary>
	public static void Recycle(HeadUpNum _h)
	{
		bool _isOut = false;
		// Removed from usedList before the null check, so destroyed labels still leave that list.
		usedList.Remove(_h);
		if (_h == null || _h.gameObject == null)
		{
			return;
		}
		// Once hideList holds 50, further labels are destroyed instead of pooled.
		if (hideList.Count >= maxCount)
		{
			_isOut = true;
		}
		if (_isOut)
		{
			hideList.Remove(_h);
			_h.gameObject.Destroy();
		}
		else
		{
			// A label recycled twice is pooled once.
			if (hideList.Contains(_h))
			{
				return;
			}
			hideList.Add(_h);
			// Idle labels stay active. They are unparented and moved to a hide position.
			_h.transform.SetParent(null, false);
			_h.transform.localPosition = Constant.SPECIAL_POSITION_FOR_HIDE;
		}
	}
	/// <summary>
	/// 请求操作头顶数字
	/// </summary>
	private static HeadUpNum RequireHeadUpNum(Actor _actor, int _value,int _buffId, LabelType _lableType)
	{
        // Returns null without taking an instance when labels are hidden for debugging or the
        // dungeon is in UGC mode.
        if (DebugBasic.HideLifeBarAndHeadUpNum || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
			return null;

		HeadUpNum _h = GetHeadUpNumController();
		if (_h == null)
		{
			CatDebugger.LogWarning("the Component doesn't exist,doesn't create the label");
			return null;
		}
		Vector3 _targetPos = _actor.transform.position;
		// 0 keeps the feet position, and 1 uses the mount point, falling back to the feet. 2
		// raises by half of GetHeight(), for example 1 for a height of 2. 3 uses the hit node or
		// else the AttackedDeal transform. Any other value keeps the feet position.
		switch (DungeonDefine.Instance.BloodPositionType)
		{
			case 0: //脚底
				break;
			case 1: //挂载点
				if (_actor.MountPoint != null)
				{
					_targetPos = _actor.MountPoint.position;
				}  								
				break;
			case 2: //1倍身高
				_targetPos += new Vector3(0, _actor.GetHeight() * 0.5f, 0);
				break;
			case 3: //受击节点
				if (_actor != null && _actor.AttackedDeal != null)
				{
				    if (_actor.AttackedDeal.hitPos)
				    {
				        _targetPos = _actor.AttackedDeal.hitPos.position;
				    }
                    else
					_targetPos = _actor.AttackedDeal.transform.position;
				}
				break;
		}
		_h.Init(_value, _targetPos, _buffId, _lableType);
		return _h;
	}

    /// <summary>
    /// Same anchoring as the overload above, without a buff id.
    /// </summary>
    private static HeadUpNum RequireHeadUpNum(Actor _actor, int _value, LabelType _lableType)
    {
        if (DebugBasic.HideLifeBarAndHeadUpNum || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            return null;

        HeadUpNum _h = GetHeadUpNumController();
        if (_h == null)
        {
            CatDebugger.LogWarning("the Component doesn't exist,doesn't create the label");
            return null;
        }
        Vector3 _targetPos = _actor.transform.position;
        switch (DungeonDefine.Instance.BloodPositionType)
        {
            case 0: //脚底
                break;
            case 1: //挂载点
                if (_actor.MountPoint != null)
                {
                    _targetPos = _actor.MountPoint.position;
                }
                break;
            case 2: //1倍身高
                _targetPos += new Vector3(0, _actor.GetHeight() * 0.5f, 0);
                break;
            case 3: //受击节点
                if (_actor != null && _actor.AttackedDeal != null)
                {
                    if (_actor.AttackedDeal.hitPos)
                        _targetPos = _actor.AttackedDeal.hitPos.position;
                    else
                        _targetPos = _actor.AttackedDeal.transform.position;
                }
                break;
        }
        _h.Init(_value, _targetPos, _lableType);
        return _h;
    }

	/// <summary>
	/// 找到可用的血条
	/// </summary>
	private static HeadUpNum GetHeadUpNumController()
	{
		HeadUpNum _h = null;
		// Drops entries that compare equal to null, which for Unity objects includes destroyed
		// ones.
		hideList.RemoveAll(Predicate);
		// When usedList holds more than HeadUpNumMaxCount, the oldest shown label (index 0) is
		// recycled first. For example, with a limit of 30 and 31 in use, the first one goes back.
		if (usedList.Count > Singleton<GeneralDefine>.Instance.HeadUpNumMaxCount)
		{
			Recycle(usedList[0]);
		}
		if (hideList.Count > 0)
		{
			// Reuses the front of hideList and moves it to the end of usedList.
			_h = hideList[0];
			hideList.RemoveAt(0);
			usedList.Add(_h);
		}
		else
		{
			if (prefab == null)
			{
				// Loaded once and cached until ClearAll resets it.
				prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BloodLabel", false, true);
			}
			GameObject go = null;
			go = UnityEngine.Object.Instantiate(prefab);
			_h = go.GetComponent<HeadUpNum>();
			usedList.Add(_h);
		}

	    // headUpCanvas1 takes labels until it has 10 children. After that they go to
	    // headUpCanvas2.
	    if (SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas1.transform.childCount < 10)
	        _h.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas1.transform);
	    else
            _h.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas2.transform);
        return _h;
	}

	/// <summary>
	/// Match rule for RemoveAll: true only for null entries.
	/// </summary>
	public static bool Predicate(HeadUpNum _h)
	{
		if (_h == null)
		{
			return true;
		}
		return false;
	}
	public static void ClearAll()
	{
		// Resetting the prefab makes the next request load it again. Both lists are then destroyed
		// and emptied.
		prefab = null;
		for (int i = 0; i < hideList.Count; i++)
		{
			if (hideList[i])
			{
				UnityEngine.Object.Destroy(hideList[i].gameObject);
			}
		}
		hideList.Clear();
		for (int i = 0; i < usedList.Count; i++)
		{
			if (usedList[i])
			{
				UnityEngine.Object.Destroy(usedList[i].gameObject);
			}
		}
		usedList.Clear();
	}
}
