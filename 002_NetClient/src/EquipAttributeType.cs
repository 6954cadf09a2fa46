/// <summary>
/// 装备属性
/// Equipment attribute bounds among the ActorPropertyType numbers: from CriticalDamagePercentage
/// (21) on, an equipment or suit value is a percentage in ten-thousandths
/// (PropertyDefine.AttackPercent).
/// </summary>
public static class EquipAttributeType
{
    public const ActorPropertyType CriticalDamagePercentage = (ActorPropertyType)PropertyDefine.AttackPercent;
}
