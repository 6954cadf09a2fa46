/// <summary>
/// 自建卡牌种类
/// Named by text in RefUgcCardId.
/// </summary>
public enum UGCCardType
{
    MonsterCard,    //怪物卡
    TrapCard,       //机关卡
}
