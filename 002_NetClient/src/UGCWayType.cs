/// <summary>
/// 自建战斗的出兵路线
/// The lanes are 0 to 2: NewUGCBattleManager hands them out as count % 3 and
/// indexes its way points with them, and walks its lane lists from MAX - 1 down to None, so None is
/// the first lane's number, not a lane of its own.
/// </summary>
public enum UGCWayType
{
    None = 0,
    Top = 0,        //上路
    Middle = 1,     //中路
    Bottom = 2,     //下路
    MAX = 3,
}
