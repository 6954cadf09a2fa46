using System;

/// <summary>
/// Transition between two AnimatorStates: taken when the condition given to when() passes.
/// </summary>
public class AnimatorStateTransition : fsm.Transition
{
    public AnimatorStateTransition when(Func<bool> _onCheck)
    {
        onCheck = _onCheck;
        return this;
    }
}
