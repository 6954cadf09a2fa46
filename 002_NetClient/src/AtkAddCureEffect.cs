/// <summary>
/// A star soul effect that raises healing its owner gives to members of its own group by the
/// fraction in TriggerEffect[1].
/// </summary>
public class AtkAddCureEffect:StarSoulEffect
{
    private float m_AddPercent;
    public AtkAddCureEffect()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);

        if (this.m_Refdata.TriggerEffect.Count > 1)
        {
            m_AddPercent = this.m_Refdata.TriggerEffect[1];
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }
    public sealed override void TriggerWhenAddCure(ActorInfo self, ActorInfo target,ref int value)
    {
        if (self.GroupID != target.GroupID)
        {
            return;
        }
        // With fraction 0.2, a heal of 1000 adds 200 and becomes 1200. The cast truncates any
        // remainder.
        int add = (int)(value * this.m_AddPercent);
        value = value + add;
    }
}
