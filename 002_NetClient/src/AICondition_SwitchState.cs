/*
 * Passes while the actor's current animator state object is a CombinedState, and fails for any
 * other state or null.
 */
using UnityEngine;

[System.Serializable]
public class AICondition_SwitchState : AIConditionNode
{
    public AICondition_SwitchState() :
        base("AICondition_SwitchState")
    {

    }
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        object animator = ActorObj.GetCurrentAnimatorState();
        if (animator is CombinedState)
        {
            return true;
        }
        return false;
    }
}
