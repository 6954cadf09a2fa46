/*
 * Raises crit rate with the same whole-step rule as LoseLifeAddAttack, adding the result in
 * ten-thousandths.
 */
using UnityEngine;

/// <summary>
/// 生命越低，暴击率增加
/// </summary>
public class LoseLifeAddCrit : StarSoulEffect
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
	
	public sealed override void TriggerWhenCalCulateCritRate(ActorInfo self, ActorInfo target, ref int value)
    {
        int maxHP = self.Properties.MaxHp.Value;
        int lostNum = maxHP - self.Properties.Hp.Value;
        float lostPercent = lostNum * 1f / maxHP;
        float damagePercent = ((int)(lostPercent / m_BasePercent)) * m_DamagePercent;
        // Example: 2 steps times 0.03 gives 0.06, which adds 600 to value.
        value = value + (int)(damagePercent * 10000);
    }
}
