/// <summary>
/// Marks the components that carry out an actor's action commands.
/// </summary>
public interface IActionController
{
}
