/// <summary>
/// 战争学院
/// Marks the WarCollege building handle, as the other building subjects are marked.
/// </summary>
public interface IWarCollege
{
}
