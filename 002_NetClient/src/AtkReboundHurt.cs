/// <summary>
/// 反弹伤害
/// </summary>
public class AtkReboundHurt : StarSoulEffect
{
    /// <summary>
    /// Fraction of the damage received that is sent back, read from TriggerEffect[1].
    /// </summary>
    private float m_Percent;
    public AtkReboundHurt()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);
        if (this.m_Refdata.TriggerEffect.Count > 1)
        {
            this.m_Percent = this.m_Refdata.TriggerEffect[1];
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }
    /// <summary>
    /// Here target is the attacker. It loses value * m_Percent HP directly, e.g. 0.2 of 300 is 60,
    /// and OnHurt then reports it. The owner's own damage is not reduced.
    /// </summary>
    public sealed override void TriggerWhenHitted(ActorInfo self, ActorInfo target, ref int value)
    {
        int hurt = (int)(value * m_Percent);
        target.Properties.Hp.Value -= hurt;
        target.OnHurt(hurt, EAttackResult.Normal, null, true);

    }
}
