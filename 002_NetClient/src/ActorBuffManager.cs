/*
 * Tracks the timed buffs on one actor and the stat changes that some of them apply. Buffs are kept
 * per group id in buffDict, and groupList mirrors the keys in the order groups were added. AddBuff
 * either starts a new buff in a group or resets an existing one in place, depending on priority.
 * Update ticks every buff and routes expired ones through DelBuff. DelBuff fires the delete event,
 * ends the buff, drops empty groups and passes the single visible head effect on to another buff.
 * ApplyBuffEffect and DelBuffEffect record and reverse per-group property deltas in a separate map
 * that the buff lists do not touch.
 */
using System;
using System.Collections.Generic;

public class ActorBuffManager
{
    protected ActorInfo parent;
    /// <summary>
    /// Subscribers get the buff and whether a head-up notice should be shown; in-place resets pass
    /// false.
    /// </summary>
    public delegate void BuffEditorHandler(BuffEffect _buff, bool _showTip = true);
    event BuffEditorHandler addBuffHandler;
    event BuffEditorHandler delBuffHandler;

    /// <summary>
    /// Holds, per group id, the property deltas added by ApplyBuffEffect, so that DelBuffEffect can
    /// subtract exactly what was added. Each group holds a single property entry.
    /// </summary>
    Dictionary<int, Dictionary<ActorPropertyType, int>> groupId2BuffValeDict = new Dictionary<int, Dictionary<ActorPropertyType, int>>();
    /// <summary>
    /// Kept in step with buffDict's keys; DelBuff removes a group from both once its list is empty.
    /// Update walks this list by index instead of enumerating the dictionary, which DelBuff
    /// changes.
    /// </summary>
    List<int> groupList;
    Dictionary<int, List<BuffEffect>> buffDict;
    /// <summary>
    /// The one buff whose head effect is currently visible. Others with head effects are hidden
    /// while it holds this slot.
    /// </summary>
    BuffEffect __current_head_effect;
    /// <summary>
    /// Scratch list reused by DelBuffByBuffId so that matches are collected before any dictionary
    /// entry is removed.
    /// </summary>
    private List<BuffEffect> tmpRemoveBuffEffect = new List<BuffEffect>();

    public ActorBuffManager(ActorInfo _parent)
    {
        parent = _parent;
        // Init also subscribes OnAddBuff, so each add that passes showTip true raises a head-up
        // notice.
        Init();
    }
    #region 属性
    public event BuffEditorHandler AddBuffEvent
    {
        add { addBuffHandler += value; }
        remove { addBuffHandler -= value; }
    }

    public event BuffEditorHandler DelBuffEvent
    {
        add { delBuffHandler += value; }
        remove { delBuffHandler -= value; }
    }

    // get
    public ActorInfo Parent
    {
        get { return parent; }
    }

    public List<int> GroupList
    {
        get { return groupList; }
    }

    public Dictionary<int, List<BuffEffect>> BuffDict
    {
        get { return buffDict; }
    }
    #endregion
    #region 公共
    /// <summary>
    /// Runs once from the constructor; Clear undoes the OnAddBuff subscription.
    /// </summary>
    void Init()
    {
        buffDict = new Dictionary<int, List<BuffEffect>>();
        groupList = new List<int>();

        addBuffHandler += OnAddBuff;
    }

    public void Clear()
    {
        // ClearAllBuff already nulls both handler lists, so the unsubscribe that follows has
        // nothing left to remove.
        ClearAllBuff();
        addBuffHandler -= OnAddBuff;
    }

    /// <summary>
    /// Returns the newly created buff, or null when the actor is missing or dead, when id 777 is
    /// passed, or when an existing buff in the group was reset instead.
    /// </summary>
    public BuffEffect AddBuff(int _buffId, int skillId = 0, Actor _caster = null, float _total_second = 0.0f)
    {
        if (parent == null || parent.IsDead())
        {
            return null;
        }

        // Id 777 removes at most one buff: the first one found whose Val or ValPer is negative.
        // The search finishes before DelBuff runs, so the dictionary is not changed during
        // enumeration.
        if (_buffId == 777)
        {
            Dictionary<int, List<BuffEffect>>.Enumerator eumr = buffDict.GetEnumerator();
            BuffEffect be = null;

            while (eumr.MoveNext())
            {
                List<BuffEffect> buffList = eumr.Current.Value;

                for (int i = 0; i < buffList.Count; ++i)
                {
                    if (buffList[i].Refdata.Val < 0 || buffList[i].Refdata.ValPer < 0)
                    {
                        be = buffList[i];
                        break;
                    }
                }
                if (be != null) break;
            }

            if (be != null)
            {
                DelBuff(be);
            }

            return null;
        }

        RefBuffInfo refInfo = RefBuffInfo.GetRefData(_buffId);
        BuffEffect buff = null;
        if (buffDict.ContainsKey(refInfo.GroupId))
        {
            List<BuffEffect> buffList = buffDict[refInfo.GroupId];

            // A group key whose list is empty is treated like a new group: a buff is created and
            // appended.
            if (buffList.Count == 0)
            {
                buff = BuffEffectFactory.Create(_buffId, skillId);
                buff.Caster = _caster != null ? _caster.ActorData : null;
                buff.Parent = Parent;
                buff.AddEffect(_total_second, skillId);
                buffList.Add(buff);

                RefBuffEffect refBE = RefBuffEffect.GetRefData(buff.Refdata.BuffEffectId);

                if (!string.IsNullOrEmpty(refBE.HeadEffect))
                {
                    // A new buff with a head effect takes the head slot. The previous holder is
                    // hidden unless it has the same buff id.
                    if ((__current_head_effect != null) && (__current_head_effect.BuffId != _buffId))
                    {
                        __current_head_effect.HideHeadEffect(true);
                    }

                    __current_head_effect = buff;
                }

                if (addBuffHandler != null) addBuffHandler(buff);
            }
            else
            {
                BuffEffect exBuff = null;
                // Scans from the newest buff backwards for the first one whose priority does not
                // exceed the new one's. For example, with priorities [5, 2] and a new priority of
                // 3, the buff at index 1 (priority 2) is reused. If every existing buff has a
                // higher priority, the new buff is dropped and null is returned.
                for (int i = buffList.Count - 1; i >= 0; --i)
                {
                    if (refInfo.Priority >= buffList[i].Refdata.Priority)
                    {
                        exBuff = buffList[i];
                        break;
                    }
                }

                if (exBuff != null)
                {
                    // replace buffeffect id and caster and reset timecost
                    if (_caster != null && _caster.ActorData != null)
                        exBuff.Caster = _caster.ActorData;
                    // The reused buff keeps its place and its head-effect state. Only its id and
                    // skill change, and its timing is reset.
                    exBuff.Reset(_buffId, skillId);
                    if (addBuffHandler != null) addBuffHandler(exBuff, false);
                }
            }
        }
        else
        {
            // First buff of this group: the group is registered in both groupList and buffDict
            // before the buff is created.
            List<BuffEffect> buffList = new List<BuffEffect>();

            groupList.Add(refInfo.GroupId);
            buffDict.Add(refInfo.GroupId, buffList);

            buff = BuffEffectFactory.Create(_buffId, skillId);
            buff.Caster = _caster != null ? _caster.ActorData : null;
            buff.Parent = Parent;
            buff.AddEffect(_total_second, skillId);

            buffList.Add(buff);

            RefBuffEffect refBE = RefBuffEffect.GetRefData(buff.Refdata.BuffEffectId);

            if (!string.IsNullOrEmpty(refBE.HeadEffect))
            {
                if ((__current_head_effect != null) && (__current_head_effect.BuffId != _buffId))
                {
                    __current_head_effect.HideHeadEffect(true);
                }

                __current_head_effect = buff;
            }

            if (addBuffHandler != null) addBuffHandler(buff);
        }

        return buff;
    }

    /// <summary>
    /// Must be called regularly, because expiry only happens here.
    /// </summary>
    public void Update()
    {
        // 遍历 Buffer 队列
        for (int i = groupList.Count - 1; i >= 0; --i)
        {
            // Both loops run backwards, so a DelBuff that removes the current buff or its whole
            // group does not shift any index still to be visited.
            List<BuffEffect> buffList = buffDict[groupList[i]];

            for (int j = buffList.Count - 1; j >= 0; --j)
            {
                buffList[j].OnUpdate();

                if (buffList[j].IsOver)
                {
                    DelBuff(buffList[j]);
                }
            }
        }
    }

    public void DelBuff(BuffEffect _buffEffect)
    {
        // When the head-effect holder goes, the scan picks the buff with a non-null head_sfx and
        // the largest total_second and shows it again. If none qualifies, the head slot becomes
        // null.
        if (__current_head_effect == _buffEffect)
        {
            BuffEffect other_buffer = null;
            float tmp_total_second = float.MinValue;
            BuffEffect tmp_head_effect_bufer = null;

            Dictionary<int, List<BuffEffect>>.Enumerator eumr = buffDict.GetEnumerator();

            while (eumr.MoveNext())
            {
                List<BuffEffect> buffList = eumr.Current.Value;

                for (int i = 0; i < buffList.Count; i++)
                {
                    other_buffer = buffList[i];
                    if (other_buffer.head_sfx == null)
                    {
                        continue;
                    }
                    if (other_buffer.total_second > tmp_total_second)
                    {
                        tmp_head_effect_bufer = other_buffer;
                        tmp_total_second = other_buffer.total_second;
                    }
                }
            }

            if (tmp_head_effect_bufer != null)
            {
                tmp_head_effect_bufer.HideHeadEffect(false);
            }

            __current_head_effect = tmp_head_effect_bufer;
        }

        // Subscribers are notified before DelEffect, so they still see the buff in its active
        // state.
        if (delBuffHandler != null)
            delBuffHandler(_buffEffect);

        _buffEffect.DelEffect();

        // The ContainsKey guard lets a buff whose group was already cleared pass through without
        // error.
        if (buffDict.ContainsKey(_buffEffect.Refdata.GroupId))
        {
            buffDict[_buffEffect.Refdata.GroupId].Remove(_buffEffect);
            if (buffDict[_buffEffect.Refdata.GroupId].Count == 0)
            {
                buffDict.Remove(_buffEffect.Refdata.GroupId);
                groupList.Remove(_buffEffect.Refdata.GroupId);
            }
        }
    }

    /// <summary>
    /// Ends every buff and fires the delete event for each one. Afterwards both events lose all
    /// subscribers, including OnAddBuff. The property deltas in groupId2BuffValeDict are left as
    /// they are.
    /// </summary>
    public void ClearAllBuff()
    {
        var bufferEmun = buffDict.GetEnumerator();
        while (bufferEmun.MoveNext())
        {
            List<BuffEffect> buffList = bufferEmun.Current.Value;

            for (int i = buffList.Count - 1; i >= 0; --i)
            {
                BuffEffect buff = buffList[i];
                if (delBuffHandler != null) delBuffHandler(buff);
                buff.DelEffect();
            }

            buffList.Clear();
        }

        addBuffHandler = null;
        delBuffHandler = null;

        buffDict.Clear();
        groupList.Clear();
    }

    //战场的比例
    public void ApplyBuffEffect(int buffId, ActorInfo caster, int skillId)
    {
        // Reads the base value from the caster when RefTarget is Owner, and from this actor
        // otherwise. The resulting change is always added to this actor.
        RefBuffInfo refData = RefBuffInfo.GetRefData(buffId);
        bool greenBase = refData.GreenBase;
        LifeFrom refTarget = refData.RefTarget;
        ActorPropertyType refProperty = refData.ChangeProperty;
        int typeValue = (int)refData.RefProperty;
        int groupId = refData.GroupId;

        ActorInfo actionTarget = refTarget == LifeFrom.Owner ? caster : parent;
        // Both the ChangeProperty index and the RefProperty index must fit in OrigonProperties.
        // Otherwise an error is logged and nothing is applied.
        if (actionTarget.Properties.OrigonProperties == null || actionTarget.Properties.OrigonProperties.Length <= (int)refProperty || actionTarget.Properties.OrigonProperties.Length <= typeValue)
        {
            CatDebugger.LogError("角色的战前属性OrigonProperties未初始化");
            return;
        }

        int origonProperty = 0;
        // GreenBase takes the property's current value; otherwise the value comes from the
        // OrigonProperties array at the RefProperty index.
        if (greenBase)
        {
            origonProperty = actionTarget.Properties.Get(refProperty).Value;
        }
        else
        {
            origonProperty = actionTarget.Properties.OrigonProperties[typeValue];
        }

        float changePer = refData.ValPer;
        float changeBase = refData.Val;

        //乘以技能等级倍数
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online && skillId != -1)
        {
            ActorInfo skillOwner = caster;
            if (skillOwner != null)
            {
                // For a summoned caster, the level is looked up on its parent, and the skill id is
                // rebuilt from the last two digits plus the parent's id times 100. For example,
                // skillId 20305 with parent id 104 becomes 5 + 10400 = 10405.
                if (caster != null && caster.Actor != null && caster.Actor.IsSummonActor)
                {
                    if (caster.Parent != null)
                    {
                        skillOwner = caster.Parent;
                        skillId = skillId % 100 + skillOwner.Refdata.Id * 100;
                    }
                }

                if (skillOwner.Refdata.ActorType == EActorType.Player)
                {
                    if (skillId % 100 != 71)//防止被防止被动反弹普通收副作用
                    {
                        int skillLevel = 1;

                        // The level comes from the hero data, except in AsyncBattle dungeons,
                        // where it comes from the async arena data for the owner's fighter type.
                        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                        {
                            skillLevel = HeroModule.BizHero.GetSkillLevel(skillOwner.Refdata.Id, skillId);
                        }
                        else
                        {
                            IAsyncArenaData asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                            skillLevel = asyncArenaData.GetPvpSkillLevel(skillOwner.Refdata.Id, skillId, skillOwner.FighterType);
                        }



                        // Scales by 1 plus (ceil term - 1) times the growth entry times 0.0001.
                        // For example, a ceil term of 3 with a growth entry of 500 gives 1 + 2 *
                        // 500 * 0.0001 = 1.1.
                        changeBase *= (1f + (UnityEngine.Mathf.CeilToInt(skillLevel / refData.valPerGrowth[0]) - 1) * refData.valGrowth[1] * 0.0001f);
                        changePer *= (1f + (UnityEngine.Mathf.CeilToInt(skillLevel / refData.valPerGrowth[0]) - 1) * refData.valPerGrowth[1] * 0.0001f);
                    }
                }
            }

        }

        // Percent of the base plus a flat amount, truncated toward zero. For example, a base of
        // 1000 with ValPer 10 and Val 5 gives 1000 * 0.1 + 5 = 105.
        float changeValue = (int)(origonProperty * (changePer / 100f) + changeBase);


        // Reapplying a group first subtracts its earlier delta, so that the same group does not
        // stack.
        if (groupId2BuffValeDict.ContainsKey(groupId))
        {
            DelBuffEffect(groupId);
        }

        groupId2BuffValeDict.Add(groupId, new Dictionary<ActorPropertyType, int> { { refProperty, (int)changeValue } });

        // The delta is always recorded. It is added to the actor's properties only in Standalone
        // gameplay, or, in any other mode, only when the property is CoolDown.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            parent.Properties.Add(refData.ChangeProperty, (int)changeValue);
        }
        else if (refData.ChangeProperty == ActorPropertyType.CoolDown)
        {
            parent.Properties.Add(refData.ChangeProperty, (int)changeValue);
        }
    }

    /// <summary>
    /// Subtracts the recorded deltas and forgets the group. Outside Online gameplay every recorded
    /// property is reversed; in Online gameplay only CoolDown is. An unknown group does nothing.
    /// </summary>
    public void DelBuffEffect(int groupId)
    {
        if (!groupId2BuffValeDict.ContainsKey(groupId))
        {
            return;
        }

        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            foreach (var pair in groupId2BuffValeDict[groupId])
            {
                parent.Properties.Add(pair.Key, -pair.Value);

            }
        }
        else
        {
            foreach (var pair in groupId2BuffValeDict[groupId])
            {
                if (pair.Key == ActorPropertyType.CoolDown)
                {
                    parent.Properties.Add(pair.Key, -pair.Value);
                }
            }
        }

        groupId2BuffValeDict.Remove(groupId);
    }

    /// <summary>
    /// Sums the recorded deltas per property across groups. For example, Atk +10 in one group and
    /// Atk -3 in another gives Atk 7.
    /// </summary>
    public Dictionary<ActorPropertyType, int> GetBuffEffect()
    {
        Dictionary<ActorPropertyType, int> result = new Dictionary<ActorPropertyType, int>();
        foreach (var item in groupId2BuffValeDict.Values)
        {
            foreach (var pair in item)
            {
                if (result.ContainsKey(pair.Key))
                {
                    result[pair.Key] += pair.Value;
                }
                else
                {
                    result.Add(pair.Key, pair.Value);
                }
            }
        }

        return result;
    }

    private void OnAddBuff(BuffEffect _buff, bool _showTip = true)
    {
        if (!_showTip) return;

        bool _isBuff = true;

        // A negative Val or ValPer marks the notice as a debuff.
        if (_buff.Refdata.Val < 0 || _buff.Refdata.ValPer < 0)
        {
            _isBuff = false;
        }

        // No notice is raised when DescriptionId is empty.
        if (!string.IsNullOrEmpty(_buff.Refdata.DescriptionId))
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(parent.Actor, GameMessage.GetLang(_buff.Refdata.DescriptionId), _isBuff);
    }

    public bool Has(ActorPropertyType _type)
    {
        Dictionary<int, List<BuffEffect>>.Enumerator eumr = buffDict.GetEnumerator();

        while (eumr.MoveNext())
        {
            List<BuffEffect> buffList = eumr.Current.Value;

            for (int i = buffList.Count - 1; i >= 0; --i)
            {
                if (buffList[i].Refdata.ChangeProperty == _type)
                    return true;
            }
        }

        return false;
    }

    public bool Has(int _buffID)
    {
        Dictionary<int, List<BuffEffect>>.Enumerator eumr = buffDict.GetEnumerator();

        while (eumr.MoveNext())
        {
            List<BuffEffect> buffList = eumr.Current.Value;

            for (int i = buffList.Count - 1; i >= 0; --i)
            {
                if (buffList[i].Refdata.Id == _buffID)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches are gathered first and deleted afterwards, because DelBuff can remove dictionary
    /// entries, which would break the running enumerator.
    /// </summary>
    public void DelBuffByBuffId(int _buffID)
    {
        Dictionary<int, List<BuffEffect>>.Enumerator eumr = buffDict.GetEnumerator();

        while (eumr.MoveNext())
        {
            List<BuffEffect> buffList = eumr.Current.Value;

            for (int i = buffList.Count - 1; i >= 0; --i)
            {
                if (buffList[i].Refdata.Id == _buffID)
                {
                    tmpRemoveBuffEffect.Add(buffList[i]);
                }
            }
        }
        for (int i = 0; i < tmpRemoveBuffEffect.Count; i++)
        {
            DelBuff(tmpRemoveBuffEffect[i]);
        }
        tmpRemoveBuffEffect.Clear();
    }

    #endregion
}
