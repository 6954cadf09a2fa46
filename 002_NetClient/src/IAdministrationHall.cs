/// <summary>
/// Marks the 政府大楼 (AdministrationHall) building handle, as the other building subjects are marked.
/// </summary>
public interface IAdministrationHall
{
}
