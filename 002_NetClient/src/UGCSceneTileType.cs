/// <summary>
/// 自建大地图格子类型 (UGCView).
/// </summary>
public enum UGCSceneTileType
{
    /// <summary>
    /// As the first member, None is 0, the value of an unset field.
    /// </summary>
    None,
    Cloud,              //云
    UserCastle,         //自己的城堡
    EnemyCastle,        //敌方城堡
    ResourceCastle,     //资源城
    PveCastle,          //PVE城
}
