/*
 * Holds one guild hero-shard help entry, built from a server GuildHeroShardHelp, made locally for
 * the current player's hero, or left empty.
 */
using System;
using UnityEngine;
using NetClient;

public class MutualHelpHero
{

    public int helpID;
    // 玩家id
    public int playID;
    // 玩家名称
    public string name;
    public int heroID;
    // 完成数量
    public int completedonate;
    // 创建时间
    public System.DateTime SetTime;
    /// <summary>
    /// Leaves every field at its default.
    /// </summary>
    public MutualHelpHero()
    {

    }
    public MutualHelpHero(GuildHeroShardHelp _info)
    {
        helpID = (int)_info._help_id;
        playID = (int)_info._player_id;
        name = _info._name;
        heroID = _info._hero_id;
        completedonate = _info._donate_times;
        SetTime = TimeUtil.GetDataTime((int)_info._help_ts);
    }

    /// <summary>
    /// Help id 0 and no donations yet. The local clock sets the creation time.
    /// </summary>
    public MutualHelpHero(int _heroID)
    {
        heroID = _heroID;
        playID = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        name = Singleton<CharacterMgr>.Instance.TeamName.Value;
        helpID = 0;
        completedonate = 0;
        SetTime = DateTime.Now;
    }
}
