/// <summary>
/// 装备位置
/// The equipment slots as DataHero names the RefEquip Slot numbers; the same numbers as
/// EquipmentType.
/// </summary>
public enum EquipPosType
{
    Weapon = 0,     //武器
    Head = 1,       //头盔
    Body = 2,       //衣服
    Necklace = 3,   //项链
    Pocket = 4,     //圣物1
    Xiro = 5,       //圣物2
}
