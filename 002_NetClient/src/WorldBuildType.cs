/// <summary>
/// 世界地图建筑类型
/// Named by text in RefChapter and the world build tables.
/// </summary>
public enum WorldBuildType
{
    Chapter,    //章节
    Dungeon,    //副本
    GamePlay,   //玩法
    UGC,        //自建
}
