/*
 * On critical damage, if the target has at least one dot pile that is not a Slow, the damage is
 * raised by the TriggerEffect[1] fraction.
 */
using System;
using UnityEngine;

/// <summary>
/// 暴击增加伤害，对方有异常状态
/// </summary>
public class CritDmgToDebuff : StarSoulEffect
{
    private float m_AddPercent;

    public sealed override void Initialize(int id)
	{
		base.Initialize(id);

		if(m_Refdata.TriggerEffect.Count > 1)
		{
			m_AddPercent = m_Refdata.TriggerEffect[1];
		}
		else
		{
			CatDebugger.Log("星魂 => 四件套配置出错 [" + GetType().ToString() + "]....");
		}
	}
	
	public sealed override void TriggerWhenCritDamage(ActorInfo self, ActorInfo target, ref int value)
    {
        bool isHasDebuff = false;

        for (int i = 0; i < target.DotMgr.DotPileArray.Length; i++)
        {
            var pile = target.DotMgr.DotPileArray[i];

            // Empty slots and Slow piles do not count as a debuff; the first other pile ends the
            // search.
            if (pile == null)
                continue;

            if (pile.RefDotType.Type == (int)DotType.Slow)
                continue;

            isHasDebuff = true;
            break;
        }

        if(isHasDebuff)
        {
            // Example: value 1000 with m_AddPercent 0.2 becomes 1200.
            int bonus = (int)(value * m_AddPercent);
            value = value + bonus;
        }
    }
}
