/*
 * Holds one damage- or heal-over-time instance: its config record, the actor that caused it, the
 * actor it acts on and a skill id. CalculateHarmValue works out the amount for a single tick in
 * three steps. It first scales the config's DmgPer by the caster's skill level when a skill id is
 * given. It then applies an attack-versus-defence formula chosen by damage type. Last, it cuts the
 * result by the target's resistance to the dot's type. Stats are read on each call, so stat
 * changes affect later ticks.
 */
using System;
using UnityEngine;

public class DotEffect
{
    // dot来源角色
    private ActorInfo dotCaster = null;
    // dot产生作用角色
    private ActorInfo dotHitBy = null;
    /// <summary>
    /// Config record. DmgPer and growthFactors[1] are used in ten-thousandths, as the 0.0001
    /// factors below show.
    /// </summary>
    private RefDotInfo refData = null;
    int m_SkillId = 0;
    public DotEffect(RefDotInfo _dotInfo, ActorInfo _caster,ActorInfo _hitBy, int skillId)
    {
        refData = _dotInfo;
        dotCaster = _caster;
        dotHitBy = _hitBy;
        m_SkillId = skillId;
    }

    public ActorInfo DotCaster
    {
        get { return this.dotCaster; }
    }

    public ActorInfo DotHitBy
    {
        get { return this.dotHitBy; }
    }

    public RefDotInfo RefData
    {
        get { return refData; }
    }

    public int DotId
    {
        get { return RefData.Id; }
    }


    /// <summary>
    /// 创建Dot.
    /// </summary>
    public static DotEffect CreateDot(RefDotInfo _dotInfo, ActorInfo _caster,ActorInfo _hitBy, int skillId)
    {
        if (_dotInfo == null)
        {
            return null;
        }

        return new DotEffect(_dotInfo, _caster, _hitBy, skillId);
    }

    /// <summary>
    /// 计算一次DOT要造成的伤害值
    /// </summary>
    public int CalculateHarmValue(DamageType _dmgType)
    {
        int iSkillId = m_SkillId;
        int iSkillDmgPer = refData.DmgPer;
        // A skill id of -1 keeps the unscaled DmgPer.
        if (iSkillId != -1)
        {
            ActorInfo dotCasterSkill = dotCaster;
            if (dotCasterSkill != null)
            {
                // For a summoned actor, the level lookup uses the summoner. The skill keeps its
                // last two digits and takes the summoner's id as a prefix, e.g. skill 1203 with
                // parent id 7 becomes 703.
                if (dotCaster != null && dotCaster.Actor != null && dotCaster.Actor.IsSummonActor && dotCaster.Parent != null)
                {
                    dotCasterSkill = dotCaster.Parent;
                    iSkillId = iSkillId % 100 + dotCasterSkill.Refdata.Id * 100;
                }
                if (dotCasterSkill.ActorType == EActorType.Player)
                {
                    int skillLevel = 1;
                    //先分pvp竞技和普通
                    if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                    {
                        skillLevel = HeroModule.BizHero.GetSkillLevel(dotCasterSkill.Refdata.Id, iSkillId);
                    }
                    else
                    {
                        IAsyncArenaData m_asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                        skillLevel = m_asyncArenaData.GetPvpSkillLevel(dotCasterSkill.Refdata.Id, iSkillId, dotCasterSkill.FighterType);
                    }
                    // The bonus grows once every growthFactors[0] levels, by growthFactors[1]
                    // ten-thousandths per step. Level 5 with factors 2 and 1000 gives ceil(2.5) =
                    // 3, so DmgPer is multiplied by 1 + 2 * 0.1 = 1.2. Level 1 leaves it unchanged
                    // when growthFactors[0] is at least 1.
                    iSkillDmgPer = (int)(iSkillDmgPer * (1f + (Mathf.CeilToInt(skillLevel / (float)refData.growthFactors[0]) - 1) * refData.growthFactors[1] * 0.0001f));
                }
            }
        }
        int harmValue = 0;
        int tmpValue = 0;
        int damagePer = 0;
        switch (_dmgType)
        {
            case DamageType.PhysDmg:
                // Attack minus half the target's defence, floored at 30% of attack. For 1000
                // attack against 600 defence this is max(700, 300) = 700, and DmgPer 5000 turns
                // that into 350.
                tmpValue = dotCaster.Properties.Get(ActorPropertyType.PhysAtk).Value - (int)(dotHitBy.Properties.Get(ActorPropertyType.PhysDef).Value * 0.5f);
                damagePer = (int)(dotCaster.Properties.Get(ActorPropertyType.PhysAtk).Value * 0.3f);
                harmValue = (int)(Mathf.Max(tmpValue, damagePer) * iSkillDmgPer * 0.0001f);
                break;
            case DamageType.MagicDmg:
                tmpValue = dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value - (int)(dotHitBy.Properties.Get(ActorPropertyType.MagicDef).Value * 0.5f);
                damagePer = (int)(dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value * 0.3f);
                harmValue = (int)(Mathf.Max(tmpValue, damagePer) * iSkillDmgPer * 0.0001f);
                break;
            // Sums both attacks minus half of both defences, floors the result at 30% of both
            // attacks, then halves it.
            case DamageType.Both:
                tmpValue = dotCaster.Properties.Get(ActorPropertyType.PhysAtk).Value - (int)(dotHitBy.Properties.Get(ActorPropertyType.PhysDef).Value * 0.5f) 
                    + dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value - (int)(dotHitBy.Properties.Get(ActorPropertyType.MagicDef).Value * 0.5f);
                damagePer = (int)(dotCaster.Properties.Get(ActorPropertyType.PhysAtk).Value * 0.3f) 
                    + (int)(dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value * 0.3f);
                harmValue = (int)(Mathf.Max(tmpValue, damagePer) * iSkillDmgPer * 0.0001f * 0.5f);
                break;
            case DamageType.Cure:
                // Healing ignores defence: magic attack times DmgPer, raised by the caster's
                // CureFix and the target's CureBounus, both in ten-thousandths.
                harmValue = (int)(dotCaster.Properties.Get(ActorPropertyType.MagicAtk).Value * iSkillDmgPer * 0.0001f * (1f + dotCaster.Refdata.CureFix * 0.0001f + dotHitBy.Refdata.CureBounus * 0.0001f));
                break;
        }

        // Each harmful type is cut by the target's matching reduction, in ten-thousandths; 2000
        // poison reduction turns 350 into 280. Heal and any other type are left as they are.
        switch (refData.Type)
        {
            case DotType.Poison:
                harmValue = (int)((1f - dotHitBy.Properties.Get(ActorPropertyType.PoisonReduce).Value * 0.0001f) * harmValue);
                break;
            case DotType.Burn:
                harmValue = (int)((1f - dotHitBy.Properties.Get(ActorPropertyType.BurnReduce).Value * 0.0001f) * harmValue);
                break;
            case DotType.Bleed:
                harmValue = (int)((1f - dotHitBy.Properties.Get(ActorPropertyType.BleedReduce).Value * 0.0001f) * harmValue);
                break;
            case DotType.Plague:
                harmValue = (int)((1f - dotHitBy.Properties.Get(ActorPropertyType.PlagueReduce).Value * 0.0001f) * harmValue);
                break;
            case DotType.Heal:
                break;
        }


        return harmValue;
    }
}
