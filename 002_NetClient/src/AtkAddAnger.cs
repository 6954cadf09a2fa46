/*
 * A star soul effect that gives its owner rage on attack, at most once per cooldown.
 * TriggerEffect[1] is the rage amount and TriggerEffect[2] the cooldown in milliseconds.
 */
using UnityEngine;

public class AtkAddAnger:StarSoulEffect
{
    private int m_IncreaseRageValue;
    private float m_DelayTime;
    private float m_PreRecordTime;
    public AtkAddAnger()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);

        if (this.m_Refdata.TriggerEffect.Count > 2)
        {
            this.m_IncreaseRageValue = (int)this.m_Refdata.TriggerEffect[1];
            // Converted to seconds to compare with Time.time, so 3000 becomes 3.
            this.m_DelayTime = this.m_Refdata.TriggerEffect[2] * 0.001f;
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }

    public sealed override void TriggerWhenAttack(ActorInfo self, ActorInfo target , ref int value)
    {
        // m_PreRecordTime starts at 0, so before the first grant the gap is measured from time
        // zero.
        if (Time.time - m_PreRecordTime <= m_DelayTime)
        {
            return;
        }
            
        self.AddRage(this.m_IncreaseRageValue);
        m_PreRecordTime = Time.time;
    }
}
