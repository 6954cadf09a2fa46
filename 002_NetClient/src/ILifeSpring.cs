/// <summary>
/// Marks the 生命炼金室 (LifeSpring) building handle, as the other building subjects are marked.
/// </summary>
public interface ILifeSpring
{
}
