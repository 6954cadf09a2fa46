/// <summary>
/// Marks the LuaFramework managers that AppFacade holds by name.
/// </summary>
public interface IManager
{
}
