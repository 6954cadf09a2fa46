using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 自建战斗（旧模块）的全局技能
/// The main hero's global skill (RefHeroGlobalSkill names it; its
/// RefUGCGlobalSkill row is skill * 100 + 1), cast as the hero's "81" skill. A cast costs the
/// row's cardCost of battle energy and starts its skillCd; when the skill's event fires the flare
/// and attack effects play on the caster. Which units the skill's hits reach is the row's
/// HitFliter, applied where the hits land (ActorAttackedDeal).
/// </summary>
public class UGCModuleGlobalSkillManager
{
    /// <summary>
    /// 全局技能命中筛选
    /// Named by text in RefUGCGlobalSkill.
    /// </summary>
    public enum HitFliter
    {
        None,                   //不筛选
        AnyActor,               //任何角色（不含建筑）
        AnyBuilding,            //任何建筑
        AnyBuildingExceptTrap,  //除陷阱外的建筑
        OnlyHero,               //只有英雄
        OnlyTrap,               //只有陷阱
        OnlyTurret,             //只有炮塔
    }

    /// <summary>
    /// 全局技能释放条件
    /// Named by text in RefUGCGlobalSkill; the code names none of its members.
    /// </summary>
    public enum CastCondition
    {
    }

    private UGCModuleDungeon m_Stage;
    private UGCModuleBattleManager m_BattleManager;
    private RefUGCGlobalSkill m_RefSkill;
    private int m_GlobalSkillId;
    private float m_Cd;

    public UGCModuleGlobalSkillManager(UGCModuleDungeon _stage, UGCModuleBattleManager _battleManager)
    {
        m_Stage = _stage;
        m_BattleManager = _battleManager;
    }

    /// <summary>
    /// RefUGCGlobalSkill id of the main hero's global skill, 0 when the hero has none.
    /// </summary>
    public int GlobalSkillId
    {
        get { return m_GlobalSkillId; }
    }

    public void Initialize()
    {
        m_GlobalSkillId = 0;
        m_RefSkill = null;
        m_Cd = 0f;
        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainHero == null || mainHero.ActorData == null)
        {
            return;
        }
        RefHeroGlobalSkill refHero = RefHeroGlobalSkill.GetRefData(mainHero.ActorData.Refdata.Id);
        if (refHero == null || refHero.globalSkillId <= 0)
        {
            return;
        }
        m_GlobalSkillId = refHero.globalSkillId * 100 + 1;
        m_RefSkill = RefUGCGlobalSkill.GetRefData(m_GlobalSkillId);
        PreLoad(m_RefSkill.FlareEffect);
        PreLoad(m_RefSkill.AttackEffect);
        PreLoad(m_RefSkill.HitEffectName);
    }

    private static void PreLoad(string _effect)
    {
        if (!string.IsNullOrEmpty(_effect))
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffect(_effect, 1);
        }
    }

    public void UnInitialize()
    {
        m_GlobalSkillId = 0;
        m_RefSkill = null;
        m_Cd = 0f;
        m_Stage = null;
        m_BattleManager = null;
    }

    public void Update()
    {
        if (m_Cd > 0f)
        {
            m_Cd = Mathf.Max(0f, m_Cd - Time.deltaTime);
        }
    }

    //剩余冷却时间
    public float GetGlobalSkillCd()
    {
        return m_Cd;
    }

    /// <summary>
    /// During the fight, off cooldown, with a living main hero and enough energy.
    /// </summary>
    public bool IsGlobalSkillCanCast()
    {
        if (m_RefSkill == null || m_BattleManager == null)
        {
            return false;
        }
        if (m_BattleManager.battlePhase != UGCModuleBattleManager.BattlePhase.Fight || m_Cd > 0f)
        {
            return false;
        }
        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainHero == null || mainHero.ActorData == null || mainHero.ActorData.IsDead())
        {
            return false;
        }
        return m_BattleManager.currentEnegry >= m_RefSkill.cardCost;
    }

    /// <summary>
    /// For the AI: the skill can be cast and an enemy of the actor is within its attack radius.
    /// </summary>
    public bool CheckCondition(ActorInfo _info)
    {
        if (!IsGlobalSkillCanCast() || _info == null || _info.Actor == null)
        {
            return false;
        }
        List<ActorInfo> enemies = m_BattleManager.GetOtherGroupActorList(_info.GroupID);
        float rangeSqr = m_RefSkill.AttackRadius * m_RefSkill.AttackRadius;
        Vector3 position = _info.Actor.transform.position;
        for (int i = 0; i < enemies.Count; i++)
        {
            ActorInfo enemy = enemies[i];
            if (enemy == null || enemy.Actor == null || enemy.IsDead())
            {
                continue;
            }
            if ((enemy.Actor.transform.position - position).sqrMagnitude <= rangeSqr)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Pays the energy, starts the cooldown and has the caster cast its "81" skill at its target.
    /// </summary>
    public void CastUGCGlobalSkill(ActorInfo _caster)
    {
        if (_caster == null || _caster.Actor == null || !IsGlobalSkillCanCast())
        {
            return;
        }
        m_BattleManager.currentEnegry -= m_RefSkill.cardCost;
        m_Cd = m_RefSkill.skillCd;
        // With no target in reach the skill goes off ahead of the caster, as Actor.DoRageSkill does.
        _caster.Actor.PushAct(_caster.Actor.TargetActor != null ? ActionCmd.Attack(_caster.Actor.TargetActor, _caster.Refdata.Id * 100 + 81) : ActionCmd.Attack(_caster.Actor.Position + _caster.Actor.Direction, _caster.Refdata.Id * 100 + 81));
    }

    /// <summary>
    /// The skill's event: the flare and attack effects play on the caster.
    /// </summary>
    public void DoSkillEvent(ActorInfo _caster)
    {
        if (m_RefSkill == null || _caster == null || _caster.Actor == null)
        {
            return;
        }
        GameObject casterGo = _caster.Actor.gameObject;
        if (!string.IsNullOrEmpty(m_RefSkill.FlareEffect))
        {
            Singleton<SFXPlay>.Instance.Play(casterGo, m_RefSkill.FlareEffect);
        }
        if (!string.IsNullOrEmpty(m_RefSkill.AttackEffect))
        {
            Singleton<SFXPlay>.Instance.Play(casterGo, m_RefSkill.AttackEffect);
        }
    }
}
