/*
 * Builds and stores the skill records of one actor, grouped by kind. The constructor reads the
 * actor's reference data and fills each group's dictionary, keyed by skill id, through the private
 * Add helpers, which skip ids already present. Lookups either search every group in a fixed order
 * or go straight to one group's dictionary. Reset walks the groups and resets each stored record,
 * so per-fight state can be cleared without rebuilding the manager.
 */
using System.Collections.Generic;

public class ActorSkillManager
{
    protected ActorInfo parent;
    /// <summary>
    /// Moba skill records keyed by their moba skill id; the individual skills each one lists go
    /// into mobaSkillInfoDict instead.
    /// </summary>
    public Dictionary<int, ActorMobaSkillInfo> mobaSkillDict;
    public Dictionary<int, ActorSkillInfo> mobaSkillInfoDict;
    public Dictionary<int, ActorSkillInfo> normalAttackInfoDict;
    public Dictionary<int, ActorSkillInfo> offSettingSkillInfoDict;
    public Dictionary<int, ActorSkillInfo> teamSkillInfoDict;
    public Dictionary<int, ActorSkillInfo> finalSkillInfoDict;
    public Dictionary<int, ActorSkillInfo> rage1SkillInfoDict;
    public Dictionary<int, ActorSkillInfo> rage2SkillInfoDict;
    /// <summary>
    /// Holds at most one extra player skill, whose id is the reference id times 100 plus 81; it is
    /// added only in UGC mode or under unit tests.
    /// </summary>
    public Dictionary<int, ActorSkillInfo> ugcGlobalSkillInfoDict;

    public ActorSkillManager(ActorInfo _owner)
    {
        parent = _owner;
        mobaSkillDict = new Dictionary<int, ActorMobaSkillInfo>();
        mobaSkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        normalAttackInfoDict = new Dictionary<int, ActorSkillInfo>();
        offSettingSkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        teamSkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        finalSkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        rage1SkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        rage2SkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        ugcGlobalSkillInfoDict = new Dictionary<int, ActorSkillInfo>();
        // Every group is filled from the owner's reference data, so the owner passed in must
        // already expose it.
        var refData = parent.Refdata;
        for (int i = 0; i < refData.mobaSkillIds.Count; i++)
        {
            var refMobaSkill = RefMobaSkill.GetMobaSkill(refData.mobaSkillIds[i]);
            // The moba record is created even when the reference lookup returned null; only the
            // skill ids it lists need that reference.
            AddMobaSkillInfo(refData.mobaSkillIds[i]);
            if (refMobaSkill != null)
            {
                for (int j = 0; j < refMobaSkill.mobaSkill.Count; j++)
                {
                    AddSkillInfo(refMobaSkill.mobaSkill[j], mobaSkillInfoDict);
                }
            }
        }
        // A null or empty normal-attack list leaves normalAttackInfoDict empty.
        if (null != refData.normalAttack && refData.normalAttack.Count > 0)
        {
            for (int i = 0; i < refData.normalAttack.Count; i++)
            {
                AddSkillInfo(refData.normalAttack[i], normalAttackInfoDict);
            }
        }
        // An id of zero or below means there is no such skill, so the dictionary stays empty.
        if (refData.OffsettingSkillId > 0)
        {
            AddSkillInfo(refData.OffsettingSkillId, offSettingSkillInfoDict);
        }
        if (refData.TeamSkillId > 0)
        {
            AddSkillInfo(refData.TeamSkillId, teamSkillInfoDict);
        }
        for (int i = 0; i < refData.RageSkill_1_Ids.Count; i++)
        {
            AddSkillInfo(refData.RageSkill_1_Ids[i], rage1SkillInfoDict);
        }
        for (int i = 0; i < refData.RageSkill_2_Ids.Count; i++)
        {
            AddSkillInfo(refData.RageSkill_2_Ids[i], rage2SkillInfoDict);
        }

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode || CatGame.IsUnitTest())
        {
            if (refData.ActorType == EActorType.Player)
            {
                // Example: a player with reference id 1203 gets skill 120381, the same id
                // GetSkillInfoByIndex computes for index 81.
                AddSkillInfo(refData.Id * 100 + 81, ugcGlobalSkillInfoDict);
            }          
        }


    }

    public ActorInfo Parent { get { return parent; } }

    /// <summary>
    /// Index 81 is handled directly because its skill id is derived from the reference id, as in
    /// the constructor; any other index is converted by the owner and then searched across all
    /// groups.
    /// </summary>
    public ActorSkillInfo GetSkillInfoByIndex(int _skillIndex) 
    {
        if (_skillIndex == 81)
        {
            return GetSkillInfo(parent.Refdata.Id*100+ 81);
        }
        return GetSkillInfo(Parent.GetSkillIdFromSkillIndex(_skillIndex));
    }

    /// <summary>
    /// Searches the groups in a fixed order and returns the first match, so an id stored in two
    /// groups resolves to the earlier one, offsetting skills first. Returns null when no group has
    /// the id.
    /// </summary>
    public ActorSkillInfo GetSkillInfo(int _skillId)
    {
        if (offSettingSkillInfoDict.ContainsKey(_skillId))
        {
            return offSettingSkillInfoDict[_skillId];
        }
        if (normalAttackInfoDict.ContainsKey(_skillId))
        {
            return normalAttackInfoDict[_skillId];
        }
        if (mobaSkillInfoDict.ContainsKey(_skillId))
        {
            return mobaSkillInfoDict[_skillId];
        }
        if (teamSkillInfoDict.ContainsKey(_skillId))
        {
            return teamSkillInfoDict[_skillId];
        }
        if (finalSkillInfoDict.ContainsKey(_skillId))
        {
            return finalSkillInfoDict[_skillId];
        }
        if (rage1SkillInfoDict.ContainsKey(_skillId))
        {
            return rage1SkillInfoDict[_skillId];
        }
        if (rage2SkillInfoDict.ContainsKey(_skillId))
        {
            return rage2SkillInfoDict[_skillId];
        }
        if (ugcGlobalSkillInfoDict.ContainsKey(_skillId))
        {
            return ugcGlobalSkillInfoDict[_skillId];
        }
        return null;
    }

    /// <summary>
    /// Goes through the general search; when the offsetting id is zero or below nothing was added
    /// for it, so the result is null unless another group uses that id.
    /// </summary>
    public ActorSkillInfo GetSpecialSkillInfo()
    {
        return GetSkillInfo(parent.Refdata.OffsettingSkillId);
    }

    /// <summary>
    /// Indexes the dictionary directly, so an id that was never added throws KeyNotFoundException
    /// instead of returning null; the three group getters below behave the same way.
    /// </summary>
    public ActorMobaSkillInfo GetMobaSkillInfo(int _id)
    {
        return mobaSkillDict[_id];
    }

    public ActorSkillInfo GetRageSkill_1_Info(int _skillId)
    {
        return rage1SkillInfoDict[_skillId];
    }

    public ActorSkillInfo GetRageSkill_2_Info(int _skillId)
    {
        return rage2SkillInfoDict[_skillId];
    }

    public ActorSkillInfo GetTeamSkillInfo(int _skillId)
    {
        return teamSkillInfoDict[_skillId];
    }

    #region private method
    /// <summary>
    /// Keeps the first record for a given moba skill id; a later record with the same id is dropped
    /// and false is returned.
    /// </summary>
    private bool AddMobaSkillInfo(ActorMobaSkillInfo _info)
    {
        if (mobaSkillDict.ContainsKey(_info.MobaSkillID))
        {
            return false;
        }
        mobaSkillDict.Add(_info.MobaSkillID, _info);
        return true;
    }

    /// <summary>
    /// Returns the newly created record even when an existing entry with the same id kept it out of
    /// the dictionary, and null when creation failed.
    /// </summary>
    private ActorMobaSkillInfo AddMobaSkillInfo(int _id)
    {
        ActorMobaSkillInfo _info = ActorMobaSkillInfo.Create(_id, parent);
        if (null != _info)
        {
            AddMobaSkillInfo(_info);
        }
        return _info;
    }

    private bool AddSkillInfo(ActorSkillInfo _skillInfo, Dictionary<int, ActorSkillInfo> _dict)
    {
        if (_dict.ContainsKey(_skillInfo.SkillId))
        {
            return false;
        }
        _dict.Add(_skillInfo.SkillId, _skillInfo);
        return true;
    }

    /// <summary>
    /// Same contract as the moba overload: a null creation result is skipped, and a duplicate id
    /// leaves the stored record unchanged.
    /// </summary>
    private ActorSkillInfo AddSkillInfo(int _skillId, Dictionary<int, ActorSkillInfo> _dict)
    {
        ActorSkillInfo _info = ActorSkillInfo.Create(_skillId, parent);
        if (null != _info)
        {
            AddSkillInfo(_info, _dict);
        }
        return _info;
    }
    #endregion

    /// <summary>
    /// reset status
    /// </summary>
    public void Reset()
    {
        // Each loop calls Reset on every stored record of one group; the final loop resets the
        // moba records through their own ReSet method.
        using (Dictionary<int, ActorSkillInfo>.Enumerator iterator = normalAttackInfoDict.GetEnumerator())
        {
            while (iterator.MoveNext())
            {
                var item = iterator.Current;
                item.Value.Reset();
            }
        }

        using (Dictionary<int, ActorSkillInfo>.Enumerator iterator = mobaSkillInfoDict.GetEnumerator())
        {
            while (iterator.MoveNext())
            {
                var item = iterator.Current;
                item.Value.Reset();
            }
        }
        using (Dictionary<int, ActorSkillInfo>.Enumerator iterator = offSettingSkillInfoDict.GetEnumerator())
        {
            while (iterator.MoveNext())
            {
                var item = iterator.Current;
                item.Value.Reset();
            }
        }
        using (Dictionary<int, ActorSkillInfo>.Enumerator iterator = teamSkillInfoDict.GetEnumerator())
        {
            while (iterator.MoveNext())
            {
                var item = iterator.Current;
                item.Value.Reset();
            }
        }
        using (Dictionary<int, ActorSkillInfo>.Enumerator iterator = finalSkillInfoDict.GetEnumerator())
        {
            while (iterator.MoveNext())
            {
                var item = iterator.Current;
                item.Value.Reset();
            }
        }
        using (Dictionary<int, ActorSkillInfo>.Enumerator iterator = rage1SkillInfoDict.GetEnumerator())
        {
            while (iterator.MoveNext())
            {
                var item = iterator.Current;
                item.Value.Reset();
            }
        }
        using (Dictionary<int, ActorSkillInfo>.Enumerator iterator = rage2SkillInfoDict.GetEnumerator())
        {
            while (iterator.MoveNext())
            {
                var item = iterator.Current;
                item.Value.Reset();
            }
        }
        using (Dictionary<int, ActorMobaSkillInfo>.Enumerator iterator = mobaSkillDict.GetEnumerator())
        {
            while (iterator.MoveNext())
            {
                var item = iterator.Current;
                item.Value.ReSet();
            }
        }
    }
}
