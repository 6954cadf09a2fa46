/// <summary>
/// 资源岛类型
/// The server sends it as a byte (_res_type) and RefUGCResIslands keys its rows as
/// type * 100 + level; None (0) is no resource. The order follows the resource items the islands
/// give: diamond (item 1), gold (2), magic spar (32), train stone (33).
/// </summary>
public enum UgcResIslandTypes
{
    None = 0,
    Diamond = 1,        //钻石
    Gold = 2,           //金币
    MagicSpar = 3,      //魔晶
    TrainStone = 4,     //训练石
}
