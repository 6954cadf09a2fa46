/// <summary>
/// Transition type between attacked-deal states, adding nothing to AnimatorStateTransition.
/// </summary>
public class AttackedDealStateTransition : AnimatorStateTransition
{
}
