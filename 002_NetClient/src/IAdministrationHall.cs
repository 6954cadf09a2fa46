/// <summary>
/// 政府大楼
/// Marks the AdministrationHall building handle, as the other building subjects are marked.
/// </summary>
public interface IAdministrationHall
{
}
