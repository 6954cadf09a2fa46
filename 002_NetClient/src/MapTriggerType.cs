/// <summary> 地图编辑器显示触发器的类型 </summary>
public enum MapTriggerType
{
    /// <summary>
    /// Zero means no trigger.
    /// </summary>
    None = 0,
    //最开始是只有怪物触发器，所以之前的类型直接没加
    MonsterTrigger = 1, // 怪物出生触发器
    PlotTrigger = 2, // 剧情触发器
    Conveyor = 3, // 传送带触发器
    TimingRefresh = 4, // 时间触发器
    Novice = 5, // 新手触发器
}
