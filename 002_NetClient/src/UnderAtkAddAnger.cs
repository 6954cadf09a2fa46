/*
 * Adds TriggerEffect[1] rage to the actor when it is hit, at most once per TriggerEffect[2]
 * milliseconds, which are converted to seconds.
 */
using UnityEngine;

/// <summary>
/// 受到攻击增加怒气值,但是有CD
/// </summary>
public class UnderAtkAddAnger : StarSoulEffect
{
	private int m_IncreaseRageValue;

	private float m_DelayTime;

	private float m_PreRecordTime;

	public sealed override void Initialize(int id)
	{
		base.Initialize(id);

		if(m_Refdata.TriggerEffect.Count > 2)
		{
			m_IncreaseRageValue = (int)m_Refdata.TriggerEffect[1];
			m_DelayTime = m_Refdata.TriggerEffect[2] * 0.001f;
			// With a start time of 0, the first hit only counts once the game clock has passed the
			// delay.
			m_PreRecordTime = 0;
		}
		else
		{
			CatDebugger.Log("星魂 => 四件套配置出错 [" + GetType().ToString() + "]....");
		}
	}
	
	public sealed override void TriggerWhenHitted(ActorInfo self, ActorInfo target, ref int value)
	{
		// A hit exactly at the delay is still blocked; the elapsed time must be strictly greater.
		if((Time.time - m_PreRecordTime) <= m_DelayTime)
		{
			CatDebugger.Log(string.Format("==== |-- 触发了UnderAtkAddAnger => 但是时间没有达到 {0} < {1}", (Time.time - m_PreRecordTime), m_DelayTime));
			return;
		}

		self.AddRage(m_IncreaseRageValue);

		// The timestamp is updated only when rage is added, so blocked hits do not extend the
		// wait.
		m_PreRecordTime = Time.time;
	}
}
