/// <summary>
/// Transition between two AnimatorStates (AnimatorState.to makes them); its condition is the
/// target state's check, given through when().
/// </summary>
public class AnimatorStateTransition : fsm.Transition
{
}
