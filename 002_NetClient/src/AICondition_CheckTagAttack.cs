/*
 * Picks as target the first enemy within the alert range whose actor type, class and arms type are
 * all allowed by the flags. Enemies come from GetActorListByDistance over the other groups, then
 * pass a chain of exclusions. Each false flag drops actors of that kind, trap actors are always
 * dropped, and a kind with no matching test is kept. If anything survives and the first survivor
 * has an Actor, that actor becomes TargetActor and the check passes. Both work lists are emptied
 * before returning, so the next call starts clean.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 检测角色指标  玩家  怪物  boss 防御塔 职业 攻击类型  指定范围内存在
/// </summary>
[System.Serializable]
public class AICondition_CheckTagAttack : AIConditionNode
{
    /// <summary>
    /// 添加检测方式 飞  远程  范围
    /// </summary>
    [SerializeField]
    public bool IsPlayer;
    public bool IsMob;
    public bool IsBoss;
    public bool IsPveDT;
    public bool IsUgcDT;
    public bool IsUgcBuild;
    public bool IsDps;
    public bool IsTank;
    public bool IsAss;
    public bool IsLandMeele;
    public bool IsLandRange;
    public bool IsLandSiege;
    public bool IsFlyMeele;
    public bool IsFlyRange;
    public bool IsFlySiege;
    #region AI条件-警戒范围内存在指定类型的目标

    private DungeonStage stage;
    /// <summary>
    /// Reused buffers: actorListwithin is filled by GetActorListByDistance, and actorListType holds
    /// the entries that survive the filter.
    /// </summary>
    private List<ActorInfo> actorListwithin = new List<ActorInfo>();
    private List<ActorInfo> actorListType = new List<ActorInfo>();

    /// <summary>
    /// 警戒范围
    /// </summary>
    public float Act_AlertRange = 10f;
    /// <summary>
    /// Squared range, recomputed from Act_AlertRange on every check; a range of 10 gives 100.
    /// </summary>
    private float sqrAlertRange;
    public AICondition_CheckTagAttack(
        bool _IsPlayer,
        bool _IsMob,
        bool _IsBoss,
        bool _IsPveDT,
        bool _IsUgcDT,
        bool _IsUgcBuild,
        bool _IsDps,
        bool _IsTank,
        bool _IsAss,
        bool _IsLandMeele,
        bool _IsLandRange,
        bool _IsLandSiege,
        bool _IsFlyMeele,
        bool _IsFlyRange,
        bool _IsFlySiege,
        float _alertRange)
        : base("AICondition_CheckTagAttack", false)
    {
        this.IsPlayer = _IsPlayer;
        this.IsMob = _IsMob;
        this.IsBoss = _IsBoss;
        this.IsPveDT = _IsPveDT;
        this.IsUgcDT = _IsUgcDT;
        this.IsUgcBuild = _IsUgcBuild;
        this.IsDps = _IsDps;
        this.IsTank = _IsTank;
        this.IsAss = _IsAss;
        this.IsLandMeele = _IsLandMeele;
        this.IsLandRange = _IsLandRange;
        this.IsLandSiege = _IsLandSiege;
        this.IsFlyMeele = _IsFlyMeele;
        this.IsFlyRange = _IsFlyRange;
        this.IsFlySiege = _IsFlySiege;
        this.Act_AlertRange = _alertRange;
    }

    /// <summary>
    /// Every flag is on, so by default only trap actors and enemies outside 10 units are excluded.
    /// </summary>
    public AICondition_CheckTagAttack()
        : this(true, true, true, true, true, true, true, true, true, true,
        true, true, true, true, true, 10f)
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo ai = ActorObj.ActorData;
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        sqrAlertRange = Act_AlertRange * Act_AlertRange;

        var enemyActorList = stage.BattleMgr.GetOtherGroupActorList(ai.GroupID, true);
        // Receives the squared range; the order of the resulting list decides which survivor is
        // chosen below.
        BaseBattleManager.GetActorListByDistance(
            enemyActorList, ai, ref actorListwithin, sqrAlertRange, int.MaxValue);
        // Cleared first so survivors from an earlier call cannot carry over.
        actorListType.Clear();
        for (int i = 0; i < actorListwithin.Count; i++)
        {
            //根据加入的模式 玩家 怪物 boss 防御塔 职业 攻击类型 过滤数据
            if (actorListwithin[i].ActorType == EActorType.Player && IsPlayer == false)
            {
                continue;
            }
            if (actorListwithin[i].ActorType == EActorType.Mob && IsMob == false)
            {
                continue;
            }
            if (actorListwithin[i].ActorType == EActorType.Boss && IsBoss == false)
            {
                continue;
            }
            if (actorListwithin[i].ActorType == EActorType.DefendTower && IsPveDT == false)
            {
                continue;
            }
            if (actorListwithin[i].ActorType == EActorType.UGCBuild && IsUgcBuild == false)
            {
                continue;
            }
            // Trap actors never count as targets, whatever the flags say.
            if (actorListwithin[i].Actor != null && actorListwithin[i].Actor is TrapActor)
            {
                continue;
            }

            // Class and arms type come from Refdata; an actor must pass both groups of tests as
            // well as the type tests above.
            if (actorListwithin[i].Refdata.Class == (int)ActorClass.Dps && IsDps == false)
            {
                continue;
            }
            if (actorListwithin[i].Refdata.Class == (int)ActorClass.Tank && IsTank == false)
            {
                continue;
            }
            if (actorListwithin[i].Refdata.Class == (int)ActorClass.Ass && IsAss == false)
            {
                continue;
            }
            // Example: with IsFlyRange false and the rest true, a FlyRange tank is skipped here
            // even though its class passed.
            if (actorListwithin[i].Refdata.armsType == ArmsType.LandMeele && IsLandMeele == false)
            {
                continue;
            }
            if (actorListwithin[i].Refdata.armsType == ArmsType.LandSiege && IsLandSiege == false)
            {
                continue;
            }
            if (actorListwithin[i].Refdata.armsType == ArmsType.LandRange && IsLandRange == false)
            {
                continue;
            }
            if (actorListwithin[i].Refdata.armsType == ArmsType.FlyMeele && IsFlyMeele == false)
            {
                continue;
            }
            if (actorListwithin[i].Refdata.armsType == ArmsType.FlyRange && IsFlyRange == false)
            {
                continue;
            }
            if (actorListwithin[i].Refdata.armsType == ArmsType.FlySiege && IsFlySiege == false)
            {
                continue;
            }
            actorListType.Add(actorListwithin[i]);
        }
        // Only the first survivor is considered: if its Actor is null, the check fails even when
        // later entries qualify.
        if (actorListType.Count != 0 && actorListType[0].Actor != null)
        {
            ActorObj.TargetActor = actorListType[0].Actor;
            actorListwithin.Clear();
            actorListType.Clear();
            return true;
        }
        else
        {
            actorListType.Clear();
            actorListwithin.Clear();
            return false;
        }
    }
    #endregion
}
