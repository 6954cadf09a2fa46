/// <summary>
/// 降低伤害
/// </summary>
public class AtkReduceHurt:StarSoulEffect
{
    /// <summary>
    /// Fraction of incoming damage removed, read from TriggerEffect[1].
    /// </summary>
    public float m_RefucePer;
    public AtkReduceHurt()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);
        if (this.m_Refdata.TriggerEffect.Count > 1)
        {
            m_RefucePer = this.m_Refdata.TriggerEffect[1];
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }
    public sealed override void TriggerWhenHitted(ActorInfo self, ActorInfo target, ref int value)
    {
        // Truncated before subtraction: 0.25 of 401 is 100, leaving 301.
        int hurt =(int)( m_RefucePer * value);
        value = value - hurt;
    }
}
