/*
 * Holds one guild chest help entry, built from a server GuildUgcBoxHelp or made locally for the
 * current player's own box.
 */
using System;
using UnityEngine;
using NetClient;

public struct MutualHelpChests
{

    public int helpID;

    // 玩家id
    public int playID;

    // 玩家名称
    public string name;

    public int boxID;

    public int boxSeconds;

    public int helpTime;

    public int myHelpTime;

    // 创建时间
    public System.DateTime SetTime;

    public MutualHelpChests(GuildUgcBoxHelp _info)
    {
        helpID = (int)_info._help_id;
        playID = (int)_info._player_id;
        name = _info._name;
        boxID = _info._box_id;
        boxSeconds = (int)_info._seconds_left;
        helpTime = _info._help_times;   //帮助总次数
        myHelpTime = _info._my_help_times;   //我的帮助次数
        SetTime = TimeUtil.GetDataTime((int)_info._help_ts);
    }

    /// <summary>
    /// For a local entry the help id is 0, the player and name come from CharacterMgr, the
    /// countdown is the box's configured cdTime, both help counts start at 0, and the time is the
    /// local clock.
    /// </summary>
    public MutualHelpChests(int _box)
    {
        helpID = 0;
        playID = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        name = Singleton<CharacterMgr>.Instance.TeamName.Value;
        boxID = _box;
        RefcdBox _ref = RefcdBox.GetRefData(_box);
        boxSeconds = _ref.cdTime;
        helpTime = 0;
        myHelpTime = 0;
        SetTime = DateTime.Now;
    }
}
