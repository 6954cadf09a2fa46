/// <summary>
/// 攻击会导致晕眩
/// </summary>
public class AtkCauseDizzy : StarSoulEffect
{
    /// <summary>
    /// Stun length read from TriggerEffect[1] and passed unchanged to AddUnderControl.
    /// </summary>
    private float m_Ms;
    public AtkCauseDizzy()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);
        if (this.m_Refdata.TriggerEffect.Count > 1)
        {
            this.m_Ms = this.m_Refdata.TriggerEffect[1];
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }
    /// <summary>
    /// Every hit that reaches this hook stuns the target, with the owner's actor as the source. No
    /// chance roll is made here.
    /// </summary>
    public sealed override void TriggerWhenHurtTarget(ActorInfo self, ActorInfo target, ref int value)
    {
        target.Actor.UnderControlMgr.AddUnderControl(UnderControl.Stun, m_Ms, self.Actor, 304);
    }
}
