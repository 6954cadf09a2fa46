/*
 * Runs a mine placed by a caster. After Initialize it waits EffectiveDelay, then waits AtkInterval
 * to arm, then stays armed for up to Duration. While armed, it checks every frame whether any
 * actor of another group is within the trigger distance. If so, it detonates breakables and powder
 * kegs in reach and hits the enemies in range that are not invincible. DoDestroy then recycles the
 * mine, removes it from the caster's "minesQueue" list and moves the step machine to a state
 * Update ignores.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapMine : MonoBehaviour
{
    private ActorInfo m_Caster;
    private HitData m_HitData;
    private RefSkill m_RefSkill;
    private RefSkillPhase m_RefSkillPhase;
    private float m_StartTime;
    /// <summary>
    /// Step 0 waits, 1 arms, 2 is armed and 3 is finished. Step 3 has no case in Update, so the
    /// mine idles until it is recycled.
    /// </summary>
    private byte m_Step;
    private bool m_NeedDestroy;
    private bool m_DoBlast;

	/// <summary>
	/// Update reads m_HitData from its first frame, so this must run before the mine is active.
	/// </summary>
	public void Initialize(ActorInfo caster, int skillId, HitData hitData)
	{
        m_Caster = caster;
        m_HitData = hitData;
        m_RefSkill = RefSkill.GetRefData(skillId);
        m_RefSkillPhase = RefSkillPhase.GetRefData(hitData.SkillPhaseId);
        m_StartTime = Time.time;
        m_Step = 0;
	}

	void Update()
	{
        switch (m_Step)
        {
            case 0:
                //应为节点延迟时间
                if (Time.time - m_StartTime > m_HitData.EffectiveDelay)
                {
                    m_StartTime = Time.time;
                    m_Step = 1;
                }
                break;
            case 1:
                //应为节点存在时间
                if (Time.time - m_StartTime > m_HitData.AtkInterval)
                {
                    m_Step = 2;
                    m_StartTime = Time.time;
                }
                break;
            case 2:
                //如果节点持续时间用完应为节点被摧毁
                if (Time.time - m_StartTime > m_HitData.Duration)
                {
                    // On a timeout m_DoBlast is still false, so DoDestroy plays no blast effect.
                    DoDestroy();
                    return;
                }
                //根据大小缩放半径
                float rangeScale = m_Caster.Actor.transform.localScale.x;
                if (!RefSkillRangeScale.TryGetScale(m_Caster.Refdata.Id, m_RefSkill.Id, out rangeScale))
                {
                    rangeScale = m_Caster.Actor.transform.localScale.x;
                }
                
                DungeonStage dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
                List<ActorInfo> enemys = dungeon.BattleMgr.GetOtherGroupActorList(m_Caster.GroupID, false);
                m_DoBlast = false;
                for (int idx = 0; idx < enemys.Count; idx++)
                {
                    // 爆炸查上触发半径，避免穿过去的时候不爆.
                    float validDis = m_HitData.SphereRadius * rangeScale + enemys[idx].Actor.GetRadius();
                    validDis *= validDis;
					float curDis = Vector3.SqrMagnitude(enemys[idx].Position - transform.position);
                    if (curDis < validDis)
                    {
                        m_DoBlast = true;
                        break;
                    }
                }
                // Detonation uses the trigger sphere for breakables and kegs, but uses Radius
                // rather than SphereRadius for damage to enemies.
                if (m_DoBlast)
                {
					for (int idx = dungeon.breakableList.Count - 1; idx >= 0; idx--)
					{
						if (CollisionHelper.ScanCollide(transform.position, transform.position, m_HitData.SphereRadius * rangeScale,
                            dungeon.breakableList[idx].transform.position, 3f, 0.5f))
						{
                            dungeon.breakableList[idx].DoExplosion(dungeon.breakableList[idx].transform.position);
						}
					}
					for (int idx = dungeon.BattleMgr.powderKegList.Count - 1; idx >= 0; idx--)
                    {
                        if (CollisionHelper.ScanCollide(transform.position, transform.position, m_HitData.SphereRadius * rangeScale,
                            dungeon.BattleMgr.powderKegList[idx].transform.position, 3f, 0.5f))
                        {
                            dungeon.BattleMgr.powderKegList[idx].DoPreExplosion();
                        }
                    }
                    for (int idx = 0; idx < enemys.Count; idx++)
                    {
                        if (enemys[idx].Actor.IsInvincible())
                        {
                            continue;
                        }
                        float validDis = m_HitData.Radius * rangeScale + enemys[idx].Actor.GetRadius();
                        validDis *= validDis;
                        float curDis = Vector3.SqrMagnitude(enemys[idx].Position - transform.position);
                        if (curDis < validDis)
                        {
                            HitTarget(enemys[idx]);
                        }
                    }
                    // The mine finishes after a blast even if no enemy ended up inside the damage
                    // radius.
                    DoDestroy();
                }
                break;
		}
	}

    public void DoDestroy()
    {
        //可以回收了
        Singleton<LocalAssetMgr>.Instance.RecyleEffectCtrl(GetComponent<EffectCtrl>());
        m_Step = 3;
        if (m_DoBlast && !string.IsNullOrEmpty(m_HitData.blastEffectName))
        {
            Singleton<SFXPlay>.Instance.PlayInPos(transform.position, m_HitData.blastEffectName);
        }
        List<TrapMine> rules = null;
        // The caster's "minesQueue" entry, when present, lists live mines; removing this one keeps
        // that list limited to mines still in play.
        if (m_Caster.TryGetValue<List<TrapMine>>("minesQueue", out rules))
        {
            if (rules.Contains(this))
            {
                rules.Remove(this);
            }
        }
    }

    private void HitTarget(ActorInfo target)
    {
        //目标受击
        if (target.Actor == null || target.IsDead() || target.Actor.AttackedDeal == null)
        {
            return;
        }
		// Damage is applied only in standalone mode; in online mode a hit does nothing here.
		if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
		{
			//单机模式
			AttackInfo attackInfo = AttackInfo.Spawn();
			attackInfo.casterActorInfo = m_Caster;
			attackInfo.casterActor = m_Caster.Actor;
			attackInfo.hitCasterDirection = m_Caster.Actor.Direction;
			attackInfo.hitCasterPosition = m_Caster.Actor.Position;
			attackInfo.hitData = m_HitData;
            attackInfo.hitPos = target.Actor.AttackedDeal.hitPos.position;
			attackInfo.hitDir = 0f;
			attackInfo.skillInfo = m_RefSkill;
			attackInfo.skillPhaseInfo = m_RefSkillPhase;
			attackInfo.hitEffectGenerater = transform;
			target.Actor.AttackedDeal.PushAttacked(attackInfo);
		}
    }

    void OnDestroy()
    {
        m_Caster = null;
		m_HitData = null;
    }
}
