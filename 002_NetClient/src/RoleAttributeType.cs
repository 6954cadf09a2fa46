/// <summary>
/// 角色属性
/// The role's currencies as item ids (the diamond is item 1).
/// </summary>
public enum RoleAttributeType
{
    diamond = 1,
}
