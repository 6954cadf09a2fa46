/// <summary>
/// Marks the animator states in which the team captain may be switched to another hero.
/// </summary>
public interface ISwitchCaptain
{
}
