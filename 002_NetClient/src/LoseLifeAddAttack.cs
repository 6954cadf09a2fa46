/*
 * Raises outgoing damage in steps. Each full TriggerEffect[0] fraction of max HP lost adds the
 * TriggerEffect[1] fraction of the damage.
 */
using UnityEngine;

/// <summary>
/// 生命越低，伤害越高
/// </summary>
public class LoseLifeAddAttack : StarSoulEffect
{
    private float m_BasePercent;
    private float m_DamagePercent;

    public sealed override void Initialize(int id)
	{
		base.Initialize(id);

		if(m_Refdata.TriggerEffect.Count > 1)
		{
            m_BasePercent = m_Refdata.TriggerEffect[0];
            m_DamagePercent = m_Refdata.TriggerEffect[1];
		}
		else
		{
			CatDebugger.Log("星魂 => 四件套配置出错 [" + GetType().ToString() + "]....");
		}
	}
	
	public sealed override void TriggerWhenHurtTarget(ActorInfo self, ActorInfo target, ref int value)
    {
        int maxHP = self.Properties.MaxHp.Value;
        int lostNum = maxHP - self.Properties.Hp.Value;
        float lostPercent = lostNum * 1f / maxHP;
        // Only whole steps count. Example: max 1000, Hp 550 means 0.45 lost; with base 0.2 that is
        // 2 steps, times 0.05 gives 0.1, so damage 500 becomes 550.
        float damagePercent = ((int)(lostPercent / m_BasePercent)) * m_DamagePercent;
        int addValue = (int)(damagePercent * value);
        value = value + addValue;
    }
}
