/*
 * Keeps the runtime state of one moba skill: an ordered list of skill ids from its RefMobaSkill
 * data, with one cooldown shared by the whole list. NextIndex marks the current step and wraps to
 * 0 past the end. RequestCastSkill builds an ActorSkillInfo for that step with the same owner.
 * SetMobaSkillCD starts the cooldown from lastUseTime, resets the step and broadcasts a message.
 * GetResidueCD and CheckMobaSkillCanUse read the remaining cooldown, which is shortened by the
 * owner's CoolDown property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
///
/// ActorMobaSkillInfo
///
/// </summary>
public class ActorMobaSkillInfo
{
	// 技能静态数据
	protected RefMobaSkill refdata;
	// 技能CD时间戳
	protected float lastUseTime;
	//当前技能id
	private int __nextIndex;

	private ActorInfo owner;

	/// <summary>
	/// Create assigns owner only after this runs, so Init sees a null Owner and backdates
	/// lastUseTime by the unreduced skillCD.
	/// </summary>
	private ActorMobaSkillInfo(int _mobaSkillId)
	{
		Init(RefMobaSkill.GetMobaSkill(_mobaSkillId));
	}

	public ActorMobaSkillInfo(RefMobaSkill _refdata)
	{
		Init(_refdata);
	}

	public static ActorMobaSkillInfo Create(int _id, ActorInfo _owner)
	{
		ActorMobaSkillInfo skill = new ActorMobaSkillInfo(_id);
		skill.owner = _owner;
		return skill;
	}

	public RefMobaSkill Refdata
	{
		get { return refdata; }
	}

	public int MobaSkillID
	{
		get { return refdata.Id; }
	}

	public float LastUseTime
	{
		get { return lastUseTime; }
	}

	public int MobaSkillCD
	{
		get {
			if(Owner != null) {
				// CoolDown is in ten-thousandths: skillCD 10000 ms with CoolDown 2000 gives
				// (int)(10000 * 0.8) = 8000 ms.
				return (int)(refdata.skillCD * (1f - Owner.Properties.CoolDown / 10000f));
			}
			return refdata.skillCD; 
		}
	}

	public float MobaSkillCDms
	{
		get { return MobaSkillCD / 1000f; }
	}

	public bool IsInMobaSkill
	{
		get { return NextIndex > 0; }
	}

	public List<int> Skills
	{
		get { return refdata.mobaSkill; }
	}

	public int Count
	{
		get { return Skills.Count; }
	}

	public int NextIndex
	{
		get
		{
			return __nextIndex;
		}
		set
		{
			__nextIndex = value;
			// Any value at or past the end resets to 0, so stepping past the last skill restarts
			// the sequence.
			if(__nextIndex >= Skills.Count)
			{
				__nextIndex = 0;
			}
		}
	}

	public ActorInfo Owner
	{
		get {
			return owner;
		}
	}

	private void Init(RefMobaSkill _refdata)
	{
		refdata = _refdata;
		// Backdating by one full cooldown makes GetResidueCD return 0 at once, so the skill starts
		// ready.
		lastUseTime = Time.time - MobaSkillCDms; //将可用的时间设置为一个CD时间以前的时间
        NextIndex = 0;
	}

	public ActorSkillInfo RequestCastSkill()
	{
		ActorSkillInfo skill = ActorSkillInfo.Create(Skills[NextIndex], Owner);
	    
		return skill;
	}


    /// <summary>
    /// 是否是最后一个技能
    /// </summary>
    public bool IsLastSkill(int _skillId)
	{
		return _skillId == Skills[Skills.Count - 1];
	}


	/// <summary>
	/// 获取当前技能顺序
	/// Skills.IndexOf(_skillId) + 1)
	/// </summary>
	public int GetSkillIndex(int _skillId)
	{
		// The result is 1-based: the first skill gives 1, and an absent id gives 0 because IndexOf
		// returns -1.
		return Skills.IndexOf(_skillId) + 1;
	}


	/// <summary>
	/// 获取剩余冷却时间
	/// </summary>
	public float GetResidueCD(float _now)
	{   //_now 现在时间
		// Example: lastUseTime 10, cooldown 8 s, _now 15 gives 3 s left; any negative result is
		// clamped to 0.
		float residue = lastUseTime + MobaSkillCDms - _now;
		if(residue < 0)
		{
			residue = 0;
		}
		
		return residue; //还剩多长时间不可用
	}

	public void ReSetLastUseTime(float _time)
	{
		// A positive _time pushes readiness later and a negative one brings it forward.
		lastUseTime += _time;
	}

	public bool CheckMobaSkillCanUse(float _now)
	{
		return GetResidueCD(_now) <= 0;
	}


	/// <summary>
	/// 检查是否含有某个技能
	/// </summary>
	public bool CheckContainSkill(int _skillId)
	{
		return Skills.Contains(_skillId);
	}

	/// <summary>
	/// 进入CD时间
	/// </summary>
	public void SetMobaSkillCD(float _now)
	{
		// 全部技能使用完成，重置技能顺序索引为0，并进入CD
		lastUseTime = _now;
		NextIndex = 0;

        WinMsg.SendMsg(WinMsgType.MobaSkillEnterCDTime, new object[] { this });
	}

	public int GetMobaSkillIndex()
	{
		int index = -1;
		// Returns this skill's position in the owner's mobaSkillIds list, or -1 when the id is not
		// listed.
		for(int i = 0; i < Owner.Refdata.mobaSkillIds.Count; ++i)
		{
			if(MobaSkillID == Owner.Refdata.mobaSkillIds[i])
			{
				index = i;
				break;
			}
		}

		return index;
	}

	/// <summary>
	/// 重置
	/// </summary>
	public void ReSet()
	{
		// A zero timestamp means the skill is ready once the game clock reaches one cooldown.
		lastUseTime = 0;
		NextIndex = 0;
	}
};
