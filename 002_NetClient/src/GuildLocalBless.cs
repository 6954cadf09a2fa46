/*
 * Copies a GuildQueryBlessOk reply into plain fields that hold the guild god's level and exp, the
 * bless counts and the award state.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public struct GuildLocalBless
{

    /// 公会神的等级（0表示无神）
    public int Godlevel;

    /// 公会今日神的经验
    public int GodTodayExp;

    /// 公会神的经验
    public int GodExp;

    /// 公会祝福的次数
    public int BlessTimes;

    /// 是否可以领取祝福奖励
    public bool EnableGetBlessAward;

    /// 祝福奖励进度
    public int BlessAwardProgress;

    /// 我祝福的次数
    public int MyBlessTimes;

    /// 神是否已经祝福我
    public List<int> GodBlessState;

    public GuildLocalBless(GuildQueryBlessOk _guildQueryBlessOk)
    {
        // Numeric reply fields are cast to int.
        Godlevel = (int)_guildQueryBlessOk._god_level;
        GodTodayExp = (int)_guildQueryBlessOk._god_today_exp;
        GodExp = (int)_guildQueryBlessOk._god_exp;
        BlessTimes = (int)_guildQueryBlessOk._bless_times;
        EnableGetBlessAward = _guildQueryBlessOk._enable_get_bless_award;
        BlessAwardProgress = (int)_guildQueryBlessOk._bless_award_progress;
        MyBlessTimes = (int)_guildQueryBlessOk._my_bless_times;
        // Makes a new list and copies each state into it, so the struct does not share the reply's
        // collection.
        GodBlessState = new List<int>();
        for (int i = 0; i < _guildQueryBlessOk._god_bless_state.Count; i++)
        {
            GodBlessState.Add(_guildQueryBlessOk._god_bless_state[i]);
        }
    }
}
