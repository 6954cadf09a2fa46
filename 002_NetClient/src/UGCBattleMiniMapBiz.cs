/// <summary>
/// 自建战斗小地图窗口的逻辑
/// The mini map window follows the battle through its own messages
/// (SendType.E_UGCActorCreated and the actors' positions), so the biz carries no data of its own.
/// </summary>
public class UGCBattleMiniMapBiz : CatBizBase
{
}
