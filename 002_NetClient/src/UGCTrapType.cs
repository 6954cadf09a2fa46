/// <summary>
/// 自建机关的触发方式
/// Named by text in RefUGCTrap and RefTrapForUGC; TrapFactory builds the
/// dungeon trap that matches it.
/// </summary>
public enum UGCTrapType
{
    Interval,       //间隔触发
    Condition,      //条件触发
    Multi,          //多发
    Shoot,          //射击
    Laser,          //激光
    Summon,         //召唤
    Station,        //驻守
    Barrier,        //路障
}
