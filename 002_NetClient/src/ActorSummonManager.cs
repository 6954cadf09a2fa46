/*
 * Owns the summons of one actor, keeping each in a dictionary keyed by its actor instance id for
 * lookup and in a list for per-frame updates. CreateSummonInfo spawns a new actor in the current
 * dungeon stage, registers it through AddSummonInfo, adds it to the battle on the parent's side
 * and raises its stats by a share of the parent's. Update drives each summon's own expiry check,
 * which can call back into DelSummonInfo; ClearAllSummon kills every living summon and empties
 * both collections.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorSummonManager
{
    protected ActorInfo parent;
    public ActorInfo Parent { get { return parent; } }
    /// <summary>
    /// Both collections hold the same summons; AddSummonInfo and DelSummonInfo update them
    /// together.
    /// </summary>
    protected Dictionary<long, ActorSummonInfo> SummonInfoDict;
    protected List<ActorSummonInfo> SummonInfoList;

    public ActorSummonManager(ActorInfo _parent)
    {
        parent = _parent;
        SummonInfoDict = new Dictionary<long, ActorSummonInfo>();
        SummonInfoList = new List<ActorSummonInfo>();
    }

    public int GetSummonCount()
    {
        return SummonInfoDict.Count;
    }

    public ActorSummonInfo GetSummonInfo(long _summonId)
    {
        if (!SummonInfoDict.ContainsKey(_summonId))
        {
            return null;
        }
        return SummonInfoDict[_summonId];
    }

    /// <summary>
    /// Returns null when there is no current stage, when the actor or its wrapper cannot be
    /// created, or when the instance id is already registered.
    /// </summary>
    public ActorSummonInfo CreateSummonInfo(int _actorId, Vector3 _pos, float coefficient = 0.0f, bool needShow = false)
    {
        DungeonStage curStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (null != curStage)
        {
            var newActorInfo = ActorInfo.CreateActor(curStage.GenerateActorInstId(), _actorId, true, needShow, 1f, null, ActorMatType.InGame);
            if (newActorInfo == null)
            {
                CatDebugger.LogWarning(string.Format("ActorSummonManager.CreateSummonInfo: failed, by mob id = {0}", _actorId));
                return null;
            }

            newActorInfo.Actor.IsSummonActor = true;
            var newSummonInfo = ActorSummonInfo.Create(newActorInfo);
            if (newSummonInfo == null)
            {
                CatDebugger.LogWarning(string.Format("ActorSummonManager.CreateSummonInfo: failed"));
                return null;
            }
            if (!AddSummonInfo(newSummonInfo))
            {
                return null;
            }
            // The summon fights on the parent's side, using the parent's fighter type both as an
            // integer and as the type.
            curStage.BattleMgr.AddActor(newActorInfo, (int)parent.FighterType, parent.FighterType);

            newActorInfo.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);

            // The stat reads come after InitBattleProperties, so each stat becomes the value set
            // there plus the parent's value times coefficient, truncated to int. Example: summon
            // MaxHp 1000, parent MaxHp 5000, coefficient 0.2 gives 2000, and Hp is set to the same
            // 2000 so the summon starts full. The default coefficient 0 keeps the summon's own
            // stats.
            int _hpCur = newActorInfo.Properties.Get(ActorPropertyType.MaxHp).Value;
            int _oldMaxHp = parent.Properties.Get(ActorPropertyType.MaxHp).Value;
            _hpCur = _hpCur + (int)(_oldMaxHp * coefficient);
            newActorInfo.Properties.Set(ActorPropertyType.MaxHp, _hpCur, 0, 0);
            newActorInfo.Properties.Set(ActorPropertyType.Hp, _hpCur, 0, 0);

            int _hpAtk = newActorInfo.Properties.Get(ActorPropertyType.PhysAtk).Value;
            int _oldAtk = parent.Properties.Get(ActorPropertyType.PhysAtk).Value;
            _hpAtk = _hpAtk + (int)(_oldAtk * coefficient);
            newActorInfo.Properties.Set(ActorPropertyType.PhysAtk, _hpAtk, 0, 0);

            int _hpMAtk = newActorInfo.Properties.Get(ActorPropertyType.MagicAtk).Value;
            int _oldMAtk = parent.Properties.Get(ActorPropertyType.MagicAtk).Value;
            _hpMAtk = _hpMAtk + (int)(_oldMAtk * coefficient);
            newActorInfo.Properties.Set(ActorPropertyType.MagicAtk, _hpMAtk, 0, 0);

            int _hpDef = newActorInfo.Properties.Get(ActorPropertyType.PhysDef).Value;
            int _oldDef = parent.Properties.Get(ActorPropertyType.PhysDef).Value;
            _hpDef = _hpDef + (int)(_oldDef * coefficient);
            newActorInfo.Properties.Set(ActorPropertyType.PhysDef, _hpDef, 0, 0);

            int _hpMDef = newActorInfo.Properties.Get(ActorPropertyType.MagicDef).Value;
            int _oldMDef = parent.Properties.Get(ActorPropertyType.MagicDef).Value;
            _hpMDef = _hpMDef + (int)(_oldMDef * coefficient);
            newActorInfo.Properties.Set(ActorPropertyType.MagicDef, _hpMDef, 0, 0);

            newActorInfo.Position = _pos;
            newActorInfo.Actor.EnableAIControl(true);
            return newSummonInfo;
        }
        return null;
    }

    /// <summary>
    /// Rejects a duplicate summon id without touching the owner; on success the owner is set first,
    /// which also sets the actor's parent.
    /// </summary>
    public bool AddSummonInfo(ActorSummonInfo _summonInfo)
    {
        if (SummonInfoDict.ContainsKey(_summonInfo.SummonId))
        {
            return false;
        }
        _summonInfo.Owner = parent;
        SummonInfoDict.Add(_summonInfo.SummonId, _summonInfo);
        SummonInfoList.Add(_summonInfo);
        return true;
    }

    public void Update()
    {        
        // Walks backwards because a summon's Update can remove it from this list through
        // DelSummonInfo, and the backward walk then skips no entry.
        for (int i = SummonInfoList.Count - 1; i >= 0; i--)
        {
            SummonInfoList[i].Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// Returns the wrapper even when a duplicate id kept it from being registered.
    /// </summary>
    public ActorSummonInfo AddSummonInfo(ActorInfo _actorInfo)
    {
        ActorSummonInfo _summonInfo = ActorSummonInfo.Create(_actorInfo);
        if (null != _summonInfo)
        {
            AddSummonInfo(_summonInfo);
        }
        return _summonInfo;
    }

    public bool DelSummonInfo(long _summonId)
    {
        if (SummonInfoDict.ContainsKey(_summonId))
        {
            var _info = SummonInfoDict[_summonId];
            // OnRemove runs while the entry is still registered; only then is it dropped from both
            // collections.
            _info.OnRemove();
            SummonInfoDict.Remove(_summonId);
            SummonInfoList.Remove(_info);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Kills summons through DeadBySelf instead of OnRemove, so no disappear effect plays here;
    /// summons already dead are simply dropped.
    /// </summary>
    public void ClearAllSummon()
    {
        for (int i = 0; i < SummonInfoList.Count; i++)
        {
            ActorInfo actorInfo = SummonInfoList[i].ActorData;
            if (actorInfo != null && !actorInfo.IsDead())
            {
                actorInfo.DeadBySelf();
            }
        }
        SummonInfoDict.Clear();
        SummonInfoList.Clear();
    }
}
