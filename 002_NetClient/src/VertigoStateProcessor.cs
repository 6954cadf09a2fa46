/*
 * Vertigo processor that adds nothing on enter, per-frame action or hurt presentation; on exit it
 * only defers to the base processor.
 */
using UnityEngine;

/// <summary>
/// 目眩处理器
/// </summary>
public class VertigoStateProcessor : AttackedDealProcessorBase
{
    public VertigoStateProcessor()
    {
    }

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
    }

    public override void DoAction(AnimatorState _state)
    {
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        base.DoExit(_enter, _exit);
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
    }
}
