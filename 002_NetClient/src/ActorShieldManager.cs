/*
 * Keeps the shields on one actor, grouped by the shield config's group value, so a new shield of a
 * group already present replaces the old one instead of stacking. Add looks up the config by id,
 * builds and initializes a ShieldEffect for the owning actor, and stores it in that group's list.
 * Remove calls the shield's RemoveSelf and drops the group key once its list is empty. Shields
 * also call Remove on themselves when they expire or break, so each shield's timer registration
 * and its dictionary entry are torn down together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色盾牌管理器
/// </summary>
public class ActorShieldManager
{
    /// <summary>
    /// The actor every added shield protects. Add ignores calls while it is null or dead.
    /// </summary>
    private ActorInfo __Parent;

    // 策划需求需要一个index一个盾，所以将value设为List<>
    private Dictionary<int, List<ShieldEffect>> __Id2Shield = new Dictionary<int, List<ShieldEffect>>();
    public ActorShieldManager(ActorInfo _parent)
    {
        __Parent = _parent;
    }

    public Dictionary<int, List<ShieldEffect>>.Enumerator GetEnumerator()
    {
        return __Id2Shield.GetEnumerator();
    }

    public static ShieldEffect Create(RefShield _shield)
    {
        if (_shield == null)
        {
            return null;
        }
        switch (_shield.type)
        {
            case ShieldType.hit:
                break;
            case ShieldType.mag:
                break;
            case ShieldType.phy:
                break;
            case ShieldType.phyMag:
                break;
            case ShieldType.sArm:
                break;
        }

        return null;
    }

    /// <summary>
    /// 将护盾添加至护盾管理器
    /// </summary>
    /// <param name="_shieldId">护盾ID</param>
    /// <param name="_caster">护盾释放者</param>
    public void Add(int _shieldId, ActorInfo _caster)
    {
        if (__Parent == null || __Parent.IsDead())
        {
            return;
        }

        RefShield _refData = RefShield.GetRefData(_shieldId);

        List<ShieldEffect> shieldList;
        ShieldEffect _shield = null;
        // Replacement path for a group already present: an empty list gets a new shield directly,
        // otherwise the last shield in the list is taken.
        if (__Id2Shield.TryGetValue(_refData.group, out shieldList))
        {
            if (shieldList.Count == 0)
            {
                _shield = new ShieldEffect(_refData);
                _shield.Initialize(_caster, __Parent);
                shieldList.Add(_shield);
            }
            else
            {
                // The loop stops on its first pass, so it simply takes the element at Count - 1.
                for (int i = shieldList.Count - 1; i >= 0; i--)
                {
                    _shield = shieldList[i];
                    break;
                }

                if (_shield != null)
                {
                    // Removing a group's last shield also removes its key, so the recursive Add
                    // repeats until the group is gone and then creates a fresh list below. For
                    // example, group 5 holding one shield ends up holding one new shield.
                    Remove(_shield);
                    Add(_shieldId, _caster);
                }
            }
        }
        else
        {
            shieldList = new List<ShieldEffect>();
            __Id2Shield.Add(_refData.group, shieldList);
            _shield = new ShieldEffect(_refData);
            _shield.Initialize(_caster, __Parent);
            shieldList.Add(_shield);
        }
    }

    /// <summary>
    /// 检测该角色身上是否存在组为_groupId的盾牌
    /// </summary>
    /// <param name="_groupId">组ID（只要_groupId是盾牌的组ID就可以）</param>
    /// <returns></returns>
    public bool Has(int _groupId)
    {
        return __Id2Shield.ContainsKey(_groupId);
    }
    /// <summary>
    /// 获得一个符合条件的盾牌效果, 没有则返回null
    /// type: 仅注释放此类盾牌时使用
    /// </summary>
    public ShieldEffect Get(ShieldType _type)
    {
        // Returns the first match, scanning each group's list from the end. Dictionary order
        // decides which group wins when several hold that type.
        foreach (var items in __Id2Shield)
        {
            List<ShieldEffect> shieldList = items.Value;
            for (int i = shieldList.Count - 1; i >= 0; i--)
            {
                if (shieldList[i].RefData.type == _type)
                    return shieldList[i];
            }
        }
        return null;
    }

    public bool Has(ShieldType _type)
    {
        foreach (var items in __Id2Shield)
        {
            List<ShieldEffect> shieldList = items.Value;
            for (int i = shieldList.Count - 1; i >= 0; i--)
            {
                if (shieldList[i].RefData.type == _type)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Searches every group for a shield with this config id and removes at most one.
    /// </summary>
    public void RemoveWithID(int _shieldId)
    {
        Dictionary<int, List<ShieldEffect>>.Enumerator enumerator = __Id2Shield.GetEnumerator();
        ShieldEffect _shield = null;
        while (enumerator.MoveNext())
        {
            List<ShieldEffect> shieldList = enumerator.Current.Value;
            for (int i = shieldList.Count - 1; i >= 0; i--)
            {
                if (shieldList[i].RefData.id == _shieldId)
                {
                    _shield = shieldList[i];
                    break;
                }
            }
        }

        if (_shield != null)
        {
            Remove(_shield);
        }
    }

    /// <summary>
    /// 将护盾从护盾管理器中移除
    /// </summary>
    /// <param name="_shield"></param>
    public void Remove(ShieldEffect _shield)
    {
        // RemoveSelf runs first, so the shield's update callback and effects are released even
        // when it is no longer in the dictionary.
        _shield.RemoveSelf();

        // These guards make Remove do nothing to the dictionary for a shield already gone from its
        // group.
        if (__Id2Shield.ContainsKey(_shield.GroupId) && __Id2Shield[_shield.GroupId].Contains(_shield))
        {
            __Id2Shield[_shield.GroupId].Remove(_shield);
            if (__Id2Shield[_shield.GroupId].Count == 0)
            {
                __Id2Shield.Remove(_shield.GroupId);
            }
        }
    }

    /// <summary>
    /// Releases each shield through RemoveSelf before emptying the lists and the dictionary,
    /// without the per-shield lookups that Remove does.
    /// </summary>
    public void Clear()
    {
        Dictionary<int, List<ShieldEffect>>.Enumerator enumerator = __Id2Shield.GetEnumerator();

        while (enumerator.MoveNext())
        {
            List<ShieldEffect> shieldList = enumerator.Current.Value;
            for (int i = shieldList.Count - 1; i >= 0; i--)
            {
                shieldList[i].RemoveSelf();
            }
            shieldList.Clear();
        }
        __Id2Shield.Clear();
    }
}
