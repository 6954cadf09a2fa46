/*
 * Covers guild membership actions: kicking, appointing jobs, handing over the presidency, renaming
 * the four job titles and leaving. Each one reports through a bool callback.
 */
using System;


public interface IGuildMember
{
    void RequestKickMember(int _playerId, Action<bool> _callBack);

    void RequestAppointJob(int _playerId, int _class, Action<bool> _callBack);

    void RequestDemisePresident(int _targetPlayerId, Action<bool> _callBack);

    void RequestRenameJob(string _presidentName, string _vicePresidentName, string _eliteName, string _normalName, Action<bool> _callBack);

    void RequestExitGuild(Action<bool> _callBack);
}
