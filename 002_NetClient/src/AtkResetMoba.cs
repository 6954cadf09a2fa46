/*
 * A star soul effect that runs when the actor hurts a target. It collects the actor's moba skills
 * that are still cooling down and picks one: the only one, or a random one of two. It then resets
 * that skill's cooldown. If the actor is the main hero, it also re-enables the matching button in
 * the battle window. With no cooling skills, or more than two, nothing is reset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 暴击使墨攻技能重置
/// 在伤害别人时_回调
/// </summary>
public class AtkResetMoba : StarSoulEffect
{
	public sealed override void Initialize(int id)
	{
		base.Initialize(id);

		// This effect reads no TriggerEffect values; it only logs when the list is empty.
		if(m_Refdata.TriggerEffect.Count > 0)
		{

		}
		else
		{
			CatDebugger.Log("星魂 => 四件套配置出错 [" + GetType().ToString() + "]....");
		}
	}
	
	public sealed override void TriggerWhenHurtTarget(ActorInfo self, ActorInfo target, ref int value)
	{
		ActorMobaSkillInfo mobaSkill = null;
		List<int> criticaledSkillIds = new List<int>();

		for (int i = 0; i < self.Refdata.mobaSkillIds.Count; i++)
        {
            mobaSkill = self.SkillMgr.GetMobaSkillInfo(self.Refdata.mobaSkillIds[i]);

            // Skills that can already be used are skipped, so only the ones still cooling down are
            // candidates.
            if (mobaSkill.CheckMobaSkillCanUse(Time.time)) //只有冷却中的技能才可以被重置
			{
				mobaSkill = null;
				continue;
			}

			criticaledSkillIds.Add(self.Refdata.mobaSkillIds[i]);
        }

		mobaSkill = null;

		if(criticaledSkillIds.Count == 1)
		{
			mobaSkill = self.SkillMgr.GetMobaSkillInfo(criticaledSkillIds[0]);
		}
		else if(criticaledSkillIds.Count == 2)
		{
			// The integer Random.Range excludes its upper bound, so this picks index 0 or 1.
			int index = Random.Range(0, 2);
			mobaSkill = self.SkillMgr.GetMobaSkillInfo(criticaledSkillIds[index]);
		}

		if(mobaSkill != null)
		{
			// ReSet zeroes lastUseTime and the step index, so the skill is usable again.
			mobaSkill.ReSet();
			SkillCategory skillCategory = SkillCategory.MobaSkill01;

			// The second combo skill, when the actor lists one, maps to MobaSkill02.
			if(self.Refdata.mobaSkillIds.Count > 1 && self.Refdata.mobaSkillIds[1] == mobaSkill.Refdata.Id)
				skillCategory = SkillCategory.MobaSkill02;

			Player player = PlayerMgr.Instance.GetMainHero();
			
			// Only the main hero's own buttons are updated; for other actors the reset touches
			// data alone.
			if(player.InstId == self.InstId)//当前重置的墨攻是主角的
			{
				GameObject win = UIWindowController.Instance.GetWindowGameObject("BattleWin");

				if(win != null)
				{
					HeroSkillControl skillCtrl = win.transform.Find("Go_HeroSkill").GetComponent<HeroSkillControl>();

					if(skillCtrl != null)
						skillCtrl.SetSkillEnable(skillCategory, true);
				}					
			}
		}
	}
}
