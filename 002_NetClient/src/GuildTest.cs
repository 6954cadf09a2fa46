/*
 * Builds a local guild roster for testing, keyed by player id: random members plus the current
 * player as president. Kick, appoint and demise only edit that dictionary and return whether the
 * id was present. AllocGuileMemberList must run first, because the other methods read the
 * dictionary it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildTest : Singleton<GuildTest>
{
    private Dictionary<int, GuildMember> memberDict = new Dictionary<int, GuildMember>();

    public List<GuildMember> AllocGuileMemberList(int _count)
    {
        // Each call throws away the previous roster.
        memberDict.Clear();
        GuildMember member;
        for (int i = 0; i < _count; i++)
        {
            member = new GuildMember();
            // Unity's integer Range excludes its max, so ids fall in 10000–19999 and can repeat. A
            // repeated id overwrites the earlier entry, so asking for 5 members with one clash
            // yields 4 random entries plus the player.
            member.PlayerId = UnityEngine.Random.Range(10000, 20000);
            member.PlayerName = string.Format("Test-{0}", UnityEngine.Random.Range(10000, 20000));
            member.Level = UnityEngine.Random.Range(1, 99);
            member.Power = UnityEngine.Random.Range(1, 9999);
            // Range(2, 4) yields only 2 or 3 before the cast.
            member.Job = (GuildJob)(UnityEngine.Random.Range(2, 4));
            member.ContributionDay = UnityEngine.Random.Range(1, 999);
            member.ContributionWeek = UnityEngine.Random.Range(1, 9999);
            member.LastOnLineTime = UnityEngine.Random.Range(0, 99999);
            memberDict[member.PlayerId] = member;
        }
        member = new GuildMember();
        member.PlayerId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        member.PlayerName = Singleton<CharacterMgr>.Instance.TeamName.Value;
        member.Level = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        member.Power = Singleton<CharacterMgr>.Instance.CombatPower.Value;
        member.Job = GuildJob.President;
        member.ContributionDay = 0;
        member.ContributionWeek = 0;
        member.LastOnLineTime = 0;
        // The player is added last, so they replace any random member that drew the same id.
        memberDict[member.PlayerId] = member;
        return new List<GuildMember>(memberDict.Values);
    }

    public bool KickGuildmember(int _playerId)
    {
        if (memberDict.ContainsKey(_playerId))
        {
            memberDict.Remove(_playerId);
            return true;
        }
        return false;
    }

    public bool AppointJob(int _playerId, GuildJob _job)
    {
        if (memberDict.ContainsKey(_playerId))
        {
            GuildMember member = memberDict[_playerId];
            member.Job = _job;
            // The member is written back so the change holds even if GuildMember is a value type.
            memberDict[_playerId] = member;
            return true;
        }
        return false;
    }

    public bool DemisePresident(int _playerId)
    {
        if (memberDict.ContainsKey(_playerId))
        {
            GuildMember member = memberDict[_playerId];
            member.Job = GuildJob.President;
            memberDict[_playerId] = member;
            // The current player must still be in the dictionary, or the indexer throws. If
            // _playerId is the current player, they end as Normal, because this second write comes
            // after the first.
            member = memberDict[Singleton<CharacterMgr>.Instance.PlayerId.Value];
            member.Job = GuildJob.Normal;
            memberDict[Singleton<CharacterMgr>.Instance.PlayerId.Value] = member;
            return true;
        }
        return false;
    }
}
