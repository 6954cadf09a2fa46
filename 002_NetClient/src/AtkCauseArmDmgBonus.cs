/// <summary>
/// A star soul effect that, on each hit its owner lands, lowers the target's super armor by the
/// flat amount in TriggerEffect[1]. The damage value itself is left unchanged.
/// </summary>
public class AtkCauseArmDmgBonus : StarSoulEffect
{
    private float m_SuperDamage;
    public AtkCauseArmDmgBonus()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);
        if (this.m_Refdata.TriggerEffect.Count >1 )
        {
            m_SuperDamage = this.m_Refdata.TriggerEffect[1];
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }
    public sealed override void TriggerWhenHurtTarget(ActorInfo self, ActorInfo target, ref int value)
    {
        int superArm = target.Properties.SuperArmor.Value;
        superArm = (int)(superArm- m_SuperDamage);
        // Clamped so armor never goes negative: 30 armor minus 50 leaves 0.
        if (superArm < 0)
            superArm = 0;
        target.Properties.SuperArmor.Value = superArm;

    }
}
