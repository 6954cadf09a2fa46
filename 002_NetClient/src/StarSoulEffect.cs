/*
 * Star soul set bonuses for battle actors. StarSoulManager turns a four-piece set id into one
 * StarSoulEffect subclass and keeps it in a list. The battle calls the manager's TriggerWhen...
 * methods at each combat event, and the manager forwards each call to every effect whose chance
 * roll passes. The hooks take the combat value by ref, so an effect can change it. A player actor
 * in a standalone dungeon that is not an async battle gets its equipped set at construction. Clear
 * lets each effect clean up, then empties the list.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for all set effects: every hook here is empty, so a subclass acts only on the events it
/// overrides, reading its config row through m_Refdata.
/// </summary>
public abstract class StarSoulEffect
{
	protected RefStarSoulSkill m_Refdata;
	/// <summary>
	/// Trigger chance in percent, filled by Initialize; it stays 0 when TriggerEffect is empty, and
	/// then only the three always-trigger types can fire.
	/// </summary>
	protected int m_Rate;

	/// <summary>
	/// Returns -1 until Initialize has loaded the row.
	/// </summary>
	public int Id
	{
		get
		{
			if(m_Refdata != null)
			{
				return m_Refdata.Id;
			}

			return -1;
		}
	}

	public bool CanTrigger()
	{
		// Random.Range with ints excludes the upper bound, so the roll is 0 to 99; with m_Rate 30
		// rolls 0 to 29 pass, a 30% chance, and a rate of 100 or more always passes.
		int rangeRate = Random.Range(0, 100);
		// These three types fire on every call whatever the roll; m_Refdata must already be set,
		// so CanTrigger is only valid after Initialize.
		bool alwaysTriggers = m_Refdata.FourSuitsType == E_StarSoulEffect.LoseLifeAddAttack 
			|| m_Refdata.FourSuitsType == E_StarSoulEffect.LoseLifeAddCrit
			|| m_Refdata.FourSuitsType == E_StarSoulEffect.AbsorbLifePercentHurt;

        bool ret = (rangeRate < m_Rate) || alwaysTriggers;

		return ret;
	}

	public virtual void Initialize(int id)
	{
		// Add calls this right after construction, before the effect can reach any trigger.
		m_Refdata = RefStarSoulSkill.GetRefData(id);

        if(m_Refdata.TriggerEffect.Count > 0)
            m_Rate = (int)m_Refdata.TriggerEffect[0];
	}
	
	public virtual void TriggerWhenBattleBegin(ActorInfo self)
	{
	}

	public virtual void TriggerWhenHurtTarget(ActorInfo self, ActorInfo target, ref int value)
	{
	}

	public virtual void TriggerWhenAttack(ActorInfo self, ActorInfo target, ref int value)
	{
	}

	public virtual void TriggerWhenAddUnderControll(ActorInfo self, ActorInfo target, ref int value)
	{
		
	}

	public virtual void TriggerWhenAddCure(ActorInfo self, ActorInfo target, ref int value)
	{

	}

	public virtual void TriggerWhenReceiveCure(ActorInfo self, ActorInfo target, ref int value)
	{

	}

	public virtual void TriggerWhenHitted(ActorInfo self, ActorInfo target, ref int value)
	{

	}

	public virtual void TriggerWhenCritDamage(ActorInfo self, ActorInfo target, ref int value)
	{

	}

	public virtual void TriggerWhenCalCulateCritRate(ActorInfo self, ActorInfo target, ref int value)
	{

	}

	public virtual void Clear()
	{

	}
}

public class StarSoulManager
{
	/// <summary>
	/// Passed as the self argument of every effect hook.
	/// </summary>
	ActorInfo m_Owner;

	List<StarSoulEffect> m_StarSoulList;
	public StarSoulManager(ActorInfo owner)
	{
		m_Owner = owner;
        m_StarSoulList = new List<StarSoulEffect>();

        // Outside this mode the list starts empty and fills only through Add.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone &&
		   	Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
       	{
            if (owner.Refdata.ActorType == EActorType.Player)
            {
                var starSoulModel = PersistentMgr.Instance.GetInterface<StarSoulModel>();

                int tempFourSetId = -1;
                // The set id found here goes through Add's checks, so an id of 0 adds nothing.
                if(starSoulModel.TryGetFourSetId(owner.Refdata.Id, out tempFourSetId))
                {
                    Add(tempFourSetId);
                }
            }
		}
	}

	public void Add(int id)
	{
		if(id == 0) //=0的时候表示没有穿齐套装 可配置非0
		{
			return;
		}

		for(int i = 0; i < m_StarSoulList.Count; i++) //查找如果此战斗actor已经具有此id星魂，则不再添加 因为理论上主角具有这些信息战斗以外
		{
			if(m_StarSoulList[i].Id == id)
			{
				CatDebugger.LogError("添加星魂时发现角色{0}身上已经具有{1}此种星魂,不再重复添加了", m_Owner.Refdata.Id, id);
				return;
			}
		}

		StarSoulEffect starSoulEffect = null;

		RefStarSoulSkill d = RefStarSoulSkill.GetRefData(id);

		// The config row is read by id before the switch, and the row's FourSuitsType picks the
		// class.
		switch(d.FourSuitsType)
		{
			case E_StarSoulEffect.AtkTransformLife:
				starSoulEffect = new AtkTransformLife();
				break;
			case E_StarSoulEffect.LoseLifeAddAttack:
				starSoulEffect = new LoseLifeAddAttack();
				break;
			case E_StarSoulEffect.AtkAddAnger:
				starSoulEffect = new AtkAddAnger();
				break;
			case E_StarSoulEffect.UnderAtkAddAnger:
				starSoulEffect = new UnderAtkAddAnger();
				break;
			case E_StarSoulEffect.AddBuffTime:
				starSoulEffect = new AddBuffTime();
				break;
			// The four damage-over-time kinds share one class; it can tell them apart through
			// m_Refdata.FourSuitsType.
			case E_StarSoulEffect.AtkCauseBleed:
            case E_StarSoulEffect.AtkCausePoison:
            case E_StarSoulEffect.AtkCauseFiring:
            case E_StarSoulEffect.AtkCausePlague:
				starSoulEffect = new AtkCauseDot();
				break;
			case E_StarSoulEffect.AtkCauseDizzy:
				starSoulEffect = new AtkCauseDizzy();
				break;
			case E_StarSoulEffect.AtkReduceHurt:
				starSoulEffect = new AtkReduceHurt();
				break;
			case E_StarSoulEffect.AtkAddPassiveCureEffect:
				starSoulEffect = new AtkAddPassiveCureEffect();
				break;
			case E_StarSoulEffect.CritDmgToDebuff:
				starSoulEffect = new CritDmgToDebuff();
				break;
			case E_StarSoulEffect.LoseLifeAddCrit:
				starSoulEffect = new LoseLifeAddCrit();
				break;
			case E_StarSoulEffect.AtkResetMoba:
				starSoulEffect = new AtkResetMoba();
				break;
			case E_StarSoulEffect.AtkCauseArmDmgBonus:
				starSoulEffect = new AtkCauseArmDmgBonus();
				break;
			case E_StarSoulEffect.AtkAddCureEffect:
				starSoulEffect = new AtkAddCureEffect();
				break;
			case E_StarSoulEffect.AtkReboundHurt:
				starSoulEffect = new AtkReboundHurt();
				break;
			case E_StarSoulEffect.AtkAddForHighLife:
				starSoulEffect = new AtkAddForHighLife();
				break;
			case E_StarSoulEffect.AtkAddForLowLife:
				starSoulEffect = new AtkAddForLowLife();
				break;
			case E_StarSoulEffect.AbsorbLifePercentHurt:
				starSoulEffect = new AbsorbLifePercentHurt();
				break;
			default:
				break;
		}

		// A type with no case leaves the effect null, so it is dropped without a log.
		if(starSoulEffect != null)
		{
			starSoulEffect.Initialize(id);
			m_StarSoulList.Add(starSoulEffect);
		}
	}

	/// <summary>
	/// Every dispatcher below works the same way: each effect rolls on its own, once per call, in
	/// the order the effects were added. The same ref value passes from effect to effect, so a
	/// later effect sees the changes of an earlier one.
	/// </summary>
	public void TriggerWhenHurtTarget(ActorInfo target, ref int value)
	{
		for(int i = 0; i < m_StarSoulList.Count; i++)
		{
			if(m_StarSoulList[i].CanTrigger())
			{
				m_StarSoulList[i].TriggerWhenHurtTarget(m_Owner, target, ref value);
			}
		}
	}

	public void TriggerWhenAttack(ActorInfo target,ref int value)
	{
		for(int i = 0; i < m_StarSoulList.Count; i++)
		{
			if(m_StarSoulList[i].CanTrigger())
			{
				m_StarSoulList[i].TriggerWhenAttack(m_Owner, target, ref value);
			}
		}
	}
	public void TriggerWhenAddUnderControll(ActorInfo target, ref int value)
	{
		for (int i = 0; i < m_StarSoulList.Count; i++)
		{
			if (m_StarSoulList[i].CanTrigger())
			{
				m_StarSoulList[i].TriggerWhenAddUnderControll(m_Owner, target, ref value);
			}
		}
	}
	public void TriggerWhenAddCure(ActorInfo target,ref int value)
	{
		for(int i = 0; i < m_StarSoulList.Count; i++)
		{
			if(m_StarSoulList[i].CanTrigger())
			{
				m_StarSoulList[i].TriggerWhenAddCure(m_Owner, target, ref value);
			}
		}
	}

	public void TriggerWhenCritDamage(ActorInfo target, ref int value)
	{
		for(int i = 0; i < m_StarSoulList.Count; i++)
		{
			if(m_StarSoulList[i].CanTrigger())
			{
				m_StarSoulList[i].TriggerWhenCritDamage(m_Owner, target, ref value);
			}
		}
	}

	public void TriggerWhenHitted(ActorInfo target, ref int value)
	{
		for(int i = 0; i < m_StarSoulList.Count; i++)
		{
			if(m_StarSoulList[i].CanTrigger())
			{
				m_StarSoulList[i].TriggerWhenHitted(m_Owner, target, ref value);
			}
		}
	}

	public void TriggerWhenCalCulateCritRate(ActorInfo target, ref int value)
	{
		for(int i = 0; i < m_StarSoulList.Count; i++)
		{
			if(m_StarSoulList[i].CanTrigger())
			{
				m_StarSoulList[i].TriggerWhenCalCulateCritRate(m_Owner, target, ref value);
			}
		}
	}

	public void TriggerWhenReceiveCure(ActorInfo target, ref int value)
	{
		for(int i = 0; i < m_StarSoulList.Count; i++)
		{
			if(m_StarSoulList[i].CanTrigger())
			{
				m_StarSoulList[i].TriggerWhenReceiveCure(m_Owner, target, ref value);
			}
		}
	}

	/// <summary>
	/// Battle-begin effects also go through the chance roll, so an effect with a low rate may not
	/// fire at the start.
	/// </summary>
	public void TriggerWhenBattleBegin()
	{
		for(int i = 0; i < m_StarSoulList.Count; i++)
		{
			if(m_StarSoulList[i].CanTrigger())
			{
				m_StarSoulList[i].TriggerWhenBattleBegin(m_Owner);
			}
		}
	}

	/// <summary>
	/// Each effect clears its own state before the list is emptied; after this, Add can fill the
	/// manager again.
	/// </summary>
	public void Clear()
	{
		for(int i = 0; i < m_StarSoulList.Count; i++)
		{
			m_StarSoulList[i].Clear();
		}

		m_StarSoulList.Clear();
	}
}
