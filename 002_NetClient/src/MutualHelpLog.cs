/*
 * Records which player gave how many hero shards.
 */
using UnityEngine;
using NetClient;

public struct MutualHelpLog
{

    // 玩家名称
    public string name;

    public int quantity;

    public MutualHelpLog(GuildObtainHeroShardInfo _info)
    {
        name = _info._name;
        quantity = _info._quantity;
    }
}
