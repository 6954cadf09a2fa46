/// <summary>
/// 自建战斗中角色的阵营与种类
/// Sent with SendType.UGCActorCreated to the map windows.
/// </summary>
public enum UGCActorType
{
    UGCActorAtkPlayer,      //进攻方英雄
    UGCActorAtkMonster,     //进攻方怪物
    UGCActorDefPlayer,      //防守方英雄
    UGCActorDefMonster,     //防守方怪物
}
