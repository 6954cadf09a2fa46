/// <summary>
/// 生命炼金室
/// Marks the LifeSpring building handle, as the other building subjects are marked.
/// </summary>
public interface ILifeSpring
{
}
