/// <summary>
/// 自建战报类型
/// Each UGCRecord subclass sets its own.
/// </summary>
public enum UGCRecordType
{
    BaseIslandLose,         //基地被攻破
    ResIslandLose,          //资源岛被抢
    ResIslandExpired,       //资源岛到期
    BaseIslandDefendWin,    //基地防守成功
    ResIslandDefendWin,     //资源岛防守成功
}
