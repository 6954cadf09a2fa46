/// <summary>
/// Marks the 战争学院 (WarCollege) building handle, as the other building subjects are marked.
/// </summary>
public interface IWarCollege
{
}
