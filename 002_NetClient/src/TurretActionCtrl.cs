/// <summary>
/// Declares a turret action controller with no members of its own, behaving exactly as
/// ActorActionCtrl.
/// </summary>
public class TurretActionCtrl : ActorActionCtrl
{
}
