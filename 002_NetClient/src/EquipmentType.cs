/// <summary>
/// 装备部位
/// The RefEquip Slot number. 0 to 3 are the normal pieces, 4 and 5 the two relics
/// (pyx), which the code also names Shortcut/LongCut and Jade/Pyx.
/// </summary>
public enum EquipmentType
{
    Weapon = 0,     //武器
    Armor = 1,      //头盔
    Leg = 2,        //衣服
    Belt = 3,       //项链
    Pyx01 = 4,      //圣物1
    Pyx02 = 5,      //圣物2

    Shortcut = Pyx01,
    LongCut = Pyx02,
    Jade = Pyx01,
    Pyx = Pyx02,
}
