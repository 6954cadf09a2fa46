/// <summary>
/// Starts at 1; values are explicit, so new message types must take unused numbers.
/// </summary>
public enum ScrollerMessageType
{
    BroadcastSummonHero  = 1,    //全服广播抽得英雄
    BroadcastSummonEquip = 2,//抽卡抽到金色以上阵盘或者神器
    BroadcastCompound = 3,  //全服广播装备合成获得神器
    BroadcastAscend = 4,//神器觉醒成功
    BroadcastArena  = 5, //竞技场胜利消息
    BroadcastArenaGrade = 6, //竞技场段位升级
    BroadcastDuel = 7,//斗剑胜利消息
    BroadcastUGCCard  = 8,//自建建筑升级   
    BroadcastUniversal = 9, //好友通用广播
    BroadcastTurntable = 10, //转盘中奖广播
}
