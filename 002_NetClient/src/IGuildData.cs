/*
 * Holds a guild-info request plus readers for base data, member ids, one member by player id, and
 * counts overall or per GuildJob.
 */
using System;
using System.Collections.Generic;


public interface IGuildData
{
    void RequestQueryGuildInfo(Action<bool> _callBack);

    GuildBaseData GetGuildBaseData();

    List<int> GetAllGuildMember();

    GuildMember GetGuildMemberData(int _playerId);

    int GetGuildMemberCount();

    int GetGuildMemberCountByJob(GuildJob _job);
}
