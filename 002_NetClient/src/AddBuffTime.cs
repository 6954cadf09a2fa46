/// <summary>
/// A star soul effect that lengthens each control effect its owner applies by a flat amount read
/// from TriggerEffect[1]. For example, 500 added to an incoming value of 2000 gives 2500.
/// </summary>
public class AddBuffTime:StarSoulEffect
{
    public int m_AddTime;
    public AddBuffTime()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);

        if (this.m_Refdata.TriggerEffect.Count > 1)
        {
            this.m_AddTime = (int)this.m_Refdata.TriggerEffect[1];
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }
    public sealed override void TriggerWhenAddUnderControll(ActorInfo self, ActorInfo target,ref int value)
    {
        value = value + this.m_AddTime;
    }
}
