using System;

/// <summary>
/// Transition between the states of a world-map chapter's animation (ChapterState): taken once
/// when its trigger is set (the trigger then clears), or whenever the condition given to when()
/// passes.
/// </summary>
public class ChapterStateTransition : fsm.Transition
{
    public bool trigger;

    private Func<bool> onDoCheck;

    public ChapterStateTransition()
    {
        onCheck = OnCheck;
    }

    public ChapterStateTransition when(Func<bool> _onCheck)
    {
        onDoCheck = _onCheck;
        return this;
    }

    private bool OnCheck()
    {
        if (trigger)
        {
            trigger = false;
            return true;
        }
        return onDoCheck != null && onDoCheck();
    }
}
