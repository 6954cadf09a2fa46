/*
 * Gives battle UI controls read and command access to the stage and battle manager passed to the
 * constructor. Energy, game-over countdown, attack cards and monster creation return 0 or null, or
 * do nothing, when the manager is missing. The global-skill and hero-switch calls go to the
 * manager without that check.
 */
using System.Collections.Generic;
using UnityEngine;

public class UGCBattleWinBiz : CatBizBase
{
    private UGCModuleDungeon m_Stage;
    private UGCModuleBattleManager m_BattleManager;

    public UGCBattleWinBiz(UGCModuleDungeon stage, UGCModuleBattleManager battleManager)
    {
        m_Stage = stage;
        m_BattleManager = battleManager;
    }

    ~UGCBattleWinBiz() {
        m_Stage = null;
        m_BattleManager = null;
    }

    public float CurrentEnegry
    {
        get
        {
            if (m_BattleManager)
            {
                return m_BattleManager.currentEnegry;
            }
            return 0f;
        }
    }


    public float CurrentGameOverCd
    {
        get
        {
            if (m_BattleManager)
            {
                return m_BattleManager.gameOverCd;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Remaining game-over time as a fraction of the time limit, e.g. 30 of 120 gives 0.25.
    /// </summary>
    public float CurrentGameOverCdPer
    {
        get
        {
            if (m_BattleManager)
            {
                return m_BattleManager.gameOverCd / m_BattleManager.timeLimit;
            }
            return 0f;
        }
    }


    /// <summary>
    /// The guard tests the manager, but the cards are read from the stage's mapInfo.
    /// </summary>
    public List<UGCBuildingMapInfo.MonsterCard> GetAttackCardList()
    {
        if (m_BattleManager)
        {
            return m_Stage.mapInfo.attackMonsterCards;
        }
        return null;
    }

    public void CreateAttackMonster(RefMosterCard monsterCard)
    {
        if (m_BattleManager)
        {
            m_BattleManager.CreateAttackMonster(monsterCard);
        }
    }

    /// <summary>
    /// Subtracts straight from the manager's energy; nothing here checks that enough remains, so 5
    /// minus 8 leaves -3.
    /// </summary>
    public void UseEnegry(int value)
    {
        if (m_BattleManager)
        {
            m_BattleManager.currentEnegry -= value;
        }
    }

    /// <summary>
    /// Compares with null rather than the bool test used above; true only in the Fight phase.
    /// </summary>
    public bool IsFignting()
    {
        return m_BattleManager != null && m_BattleManager.battlePhase == UGCModuleBattleManager.BattlePhase.Fight;
    }

    public float GetGlobalSkillCd()
    {
        return m_BattleManager.GlobalSkillManager.GetGlobalSkillCd();
    }

    public int GetUsedGlobalSkill()
    {
        return m_BattleManager.GlobalSkillManager.GlobalSkillId;
    }

    public bool IsGlobalSkillCanCast()
    {
        return m_BattleManager.GlobalSkillManager.IsGlobalSkillCanCast();
    }

    public void CastGlobalSkill()
    {
        m_BattleManager.GlobalSkillManager.CastUGCGlobalSkill(Singleton<PlayerMgr>.Instance.GetMainHero().ActorData);
    }

    /// <summary>
    /// Indexes heroSwitchCdDict directly, so a heroId with no entry throws KeyNotFoundException.
    /// </summary>
    public float GetHeroSwitchCD(int heroId)
    {
        return m_BattleManager.heroSwitchCdDict[heroId];
    }

    public List<int> GetHeroList()
    {
        return m_BattleManager.heroIdList;
    }
}
