/*
 * A star soul effect that adds the dot whose id is in TriggerEffect[1] to the target each time its
 * owner hurts it, with the owner as caster.
 */
using UnityEngine;

/// <summary>
/// 攻击会产生dot
/// </summary>
public class AtkCauseDot : StarSoulEffect
{
    private int m_DotID;
    public AtkCauseDot()
    {
    }
    public sealed override void Initialize(int id)
    {
        base.Initialize(id);
        if (this.m_Refdata.TriggerEffect.Count > 1)
        {
            this.m_DotID = (int)this.m_Refdata.TriggerEffect[1];
        }
        else
        {
            CatDebugger.Log("星魂 => 四件套配置出错 [" + base.GetType().ToString() + "]....");
        }
    }
    public sealed override void TriggerWhenHurtTarget(ActorInfo self, ActorInfo target, ref int value)
    {
        // The hit's damage value is not changed by this hook.
        target.DotMgr.Add(m_DotID, self, -1);
    }
}
