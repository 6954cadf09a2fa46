/// <summary>
/// 自建怪物卡的攻击方式
/// Named by text in RefMosterCard.
/// </summary>
public enum UGCMonsterAtkType
{
    Normal,     //普通
    Magic,      //魔法
    Sting,      //穿刺
    Siege,      //攻城
}
