/// <summary>
/// 自建建筑/格子类型
/// The config tables (RefUGCTrap, RefBarrack) name it by text and the castle
/// editor and the battle code test the parsed value, older code with the TYPE_ names and newer
/// code with the short ones, so each short name is the same value as its TYPE_ name.
/// </summary>
public enum UGC_BUILDING_TYPE
{
    TYPE_NONE = 0,
    NONE = TYPE_NONE,
    TYPE_TRAP = 1,              //陷阱
    TRAP = TYPE_TRAP,
    TYPE_TURRENT = 2,           //炮塔
    TURRET = TYPE_TURRENT,
    BARRIER = 3,                //路障
    TYPE_BARRACK = 4,           //兵营
    TYPE_DEFEND_HQ = 5,         //防守大本营
    DEFEND_HQ = TYPE_DEFEND_HQ,
    TYPE_ATTACK_HQ = 6,         //进攻大本营
    ATTACK_HQ = TYPE_ATTACK_HQ,
    STATION_HERO = 7,           //驻守英雄
    TYPE_ATTACK_FLAG = 8,       //进攻旗帜
    TYPE_DEFEND_FLAG = 9,       //防守旗帜
}
