/*
 * Heals the attacker by the TriggerEffect[1] fraction of the damage dealt and reports the heal
 * through OnHeal.
 */
using UnityEngine;

/// <summary>
/// 攻击吸血
/// 重点考虑加血和减血数字都会出现，但是角色血量会增加，技能类型吸血暂不考虑其他只测试暴击的
/// </summary>
public class AtkTransformLife : StarSoulEffect
{
    private float m_Percent;

    public sealed override void Initialize(int id)
	{
		base.Initialize(id);

		if(m_Refdata.TriggerEffect.Count > 1)
		{
            m_Percent = m_Refdata.TriggerEffect[1];
		}
		else
		{
			CatDebugger.Log("星魂 => 四件套配置出错 [" + GetType().ToString() + "]....");
		}
	}
	
	public sealed override void TriggerWhenHurtTarget(ActorInfo self, ActorInfo target, ref int value)
    {
        // Example: value 400 with percent 0.1 heals 40 HP; Abs keeps the heal positive even if
        // value is negative.
        int addValue = Mathf.Abs((int)(value * m_Percent));
        self.Properties.Hp.Value += addValue;
        self.OnHeal(addValue, true);
    }    
}
