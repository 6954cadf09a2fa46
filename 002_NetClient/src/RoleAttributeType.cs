/// <summary>
/// 角色属性 as item ids of the role's currencies (the diamond is item 1).
/// </summary>
public enum RoleAttributeType
{
    diamond = 1,
}
