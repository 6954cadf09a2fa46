/*
 * Decides whether the actor may use the skill at Cnd_SkillIndex on its target, or on its nearest
 * teammate when IsUseTomate is set. It passes through a chain of gates in turn: combo in progress,
 * PVP time limit in async battles, target presence and life, skill lookup and creation, range,
 * cooldown and, for players in UGC mode, a global skill check.
 */
using System;
using UnityEngine;

/// <summary>
/// 技能可用检查条件
/// </summary>
[Serializable]
public class AICondition_CheckUseSkill : AIConditionNode
{
    /// <summary>
    /// 检查技能索引
    /// </summary>
    [SerializeField]
    public int Cnd_SkillIndex;
    /// <summary>
    /// 最后一次使用技能的时间
    /// </summary>
    [NonSerialized]
    public float lastUseSkillTime;
    /// <summary>
    /// 额外技能cd，用于性能限制
    /// </summary>
    [SerializeField]
    public float ExtraSkillCd;

    public bool IsUseTomate=false;
 
    public bool IsCheckCD = true;
    public bool IsCheckDis = true;
    public AICondition_CheckUseSkill(string _name, int _skillIndex = 1, float _extraskillcd = 0, bool _IsCheckCD = true, bool _IsCheckDis = true, bool _IsUseTomate = false)
        : base(_name, false)
    {
        Cnd_SkillIndex = _skillIndex;
        ExtraSkillCd = _extraskillcd;
        IsCheckCD = _IsCheckCD;
        IsCheckDis = _IsCheckDis;
        IsUseTomate = _IsUseTomate;
        Reset();
    }

    public AICondition_CheckUseSkill(int _skillIndex, float _extraskillcd, bool _IsCheckCD, bool _IsCheckDis, bool _IsUseTomate):this("AICondition_CheckUseSkill", _skillIndex, _extraskillcd, _IsCheckCD, _IsCheckDis, _IsUseTomate)
    {
    }

    public AICondition_CheckUseSkill():this(1, 0, true, true, false)
    {}

    public override void Reset()
    {
        lastUseSkillTime = 0;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        if (info.Actor.IsComboing == true)
            return false;

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle && Singleton<AutoFightMgr>.Instance.PVPLimitTime)
        {
            return false;
        }
        if (ActorObj.AI.NearestMate == null && IsUseTomate == true)
            return false;
        Actor target = !IsUseTomate ? ActorObj.TargetActor : ActorObj.AI.NearestMate.Actor;
        if (target == null || target.IsDead == true)
            return false;

        ActorInfo targetInfo = !(target != null) ? null : target.ActorData;

        // Looks the skill up by slot index first, then by id.
        ActorSkillInfo skillInfo = info.SkillMgr.GetSkillInfoByIndex(Cnd_SkillIndex);
        if (skillInfo == null)
            skillInfo = info.SkillMgr.GetSkillInfo(Cnd_SkillIndex);
        if (skillInfo == null)
            return false;
        if (ActorObj.GetSkillHandler(skillInfo.SkillId) == null)//未创建技能
            return false;

        if (IsCheckDis == true)
        {
            // Range gate: Distance_f is divided by 10000 and scaled by the actor's x scale, then
            // the pair radius is added, and the squared distance must stay below the square of
            // that limit. With Distance_f 30000, scale 1 and radius 1 the limit is 4, so distSqr
            // must be under 16.
            float distSqr = targetInfo.GetSqrDistance(info.Position);
            float limitDist = (skillInfo.Refdata.Distance_f / 10000f) * ActorObj.transform.localScale.x;
            limitDist += BaseGameObject.GetRadiusBetweenTowObj(ActorObj, targetInfo.Actor);
            if (distSqr >= limitDist * limitDist)
                return false;
        }

        // CheckSkillCanUse is still called when IsCheckCD is false, but its result is then
        // ignored; ExtraSkillCd is passed as the extra cooldown.
        if (skillInfo.CheckSkillCanUse(Time.time, ExtraSkillCd) == false && IsCheckCD == true)
            return false;

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode
            && info.Refdata.ActorType == EActorType.Player)
        {
            UGCModuleBattleManager battleMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
            return battleMgr.GlobalSkillManager.CheckCondition(info);
        }

        // Switching to a different target than last time pushes a Stop command as a side effect
        // before the condition passes.
        Actor lastTarget = ActorObj.LastTargetActor;
        if (lastTarget != null && lastTarget != target)
        {
            info.PushAct(ActionCmd.Stop());
        }

        return true;
    }
}
