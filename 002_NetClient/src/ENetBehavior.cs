/// <summary>
/// What a networked hero is doing, driven by the fight server's commands (NetBehaviorObj).
/// </summary>
public enum ENetBehavior
{
    idle = 0,
    move = 1,
    moveAlong = 2,
    skill = 3,
    assist = 4,
    /// <summary>
    /// Changing from the main body into the assist form.
    /// </summary>
    noumenon2assist = 5,
    /// <summary>
    /// Changing back from the assist form into the main body.
    /// </summary>
    assist2noumenon = 6,
}
