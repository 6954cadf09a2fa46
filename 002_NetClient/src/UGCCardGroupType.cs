/// <summary>
/// 自建卡牌分组
/// Tables name it by text (RefMosterCard, RefUGCTrap, RefUgcCardGroupAttribute);
/// RefUgcRestrain is keyed by the number of the attacking group, with one column per defending
/// group in the order melee, ranged, fly, siege, and a key of 0 means no row, so the groups count
/// from 1.
/// </summary>
public enum UGCCardGroupType
{
    Card_Melee = 1,     //近战
    Card_Ranged = 2,    //远程
    Card_Fly = 3,       //飞行
    Card_Siege = 4,     //攻城
    Card_Turret = 5,    //炮塔
    Card_Trap = 6,      //陷阱
    Card_Collect = 7,   //收集（所有卡牌）
}
