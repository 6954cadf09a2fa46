/// <summary>
/// 世界地图玩法建筑的种类
/// Named by text in the world build table.
/// </summary>
public enum WorldBuildITemType
{
    Trial,          //试炼
    Tower,          //勇者之塔
    Rob,            //抢矿
    Duelist,        //斗剑
    Boss,           //魔物入侵
    AsyncArena,     //异步竞技场
}
