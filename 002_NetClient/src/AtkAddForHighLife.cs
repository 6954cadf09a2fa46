/// <summary>
/// A star soul effect that adds a fraction to damage dealt while the target's current HP ratio is
/// above a threshold. TriggerEffect[1] is the threshold as a 0 to 1 ratio and TriggerEffect[2] the
/// bonus fraction.
/// </summary>
public class AtkAddForHighLife :StarSoulEffect
{
    private float m_LifePercent;
    private float m_DamagePercent;
    public AtkAddForHighLife()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);
        if (this.m_Refdata.TriggerEffect.Count > 2)
        {
            m_LifePercent = this.m_Refdata.TriggerEffect[1];
            m_DamagePercent = this.m_Refdata.TriggerEffect[2];
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }
    public sealed override void TriggerWhenHurtTarget(ActorInfo self, ActorInfo target, ref int value)
    {
        int maxHp = target.Properties.MaxHp.Value;
        int hp = target.Properties.Hp.Value;
        // Example: 800 of 1000 HP gives 0.8. With threshold 0.5 and bonus 0.3, a 200 hit becomes
        // 260. A ratio exactly equal to the threshold gets no bonus.
        float percent = hp*1.0f / maxHp;
        if (percent > m_LifePercent)
        {
            int add = (int)(value * this.m_DamagePercent);
            value = value + add;
        }
    }
}
