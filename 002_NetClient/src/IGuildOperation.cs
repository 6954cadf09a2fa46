/*
 * Covers guild management. Five events signal changes to the name, icon, notice, declaration and
 * join requirement. Setters and join-request decisions report through bool callbacks. The log and
 * the join-request list each pair a Request method, which takes a callback, with a Query method
 * that returns the list.
 */
using System;
using System.Collections.Generic;

public interface IGuildOperation
{
    event EventHandler GuildNameChanged;
    event EventHandler GuildIconChanged;
    event EventHandler GuildNoticeChanged;
    event EventHandler GuildDeclarationChanged;
    event EventHandler GuildRequirementChanged;

    /// <summary> 公会日志推送 </summary>
    void GuildLogNotify(string _playname, int _logtype, int _logts);

    void RequestManageInfo(Action<bool> _callback);

    void SetGuildName(string _name, Action<bool> _callback);

    void SetGuildIcon(int _iconId, Action<bool> _callback);

    void SetGuildNotice(string _anno, Action<bool> _callback);

    void SetGuildDeclaration(string _declaration, Action<bool> _callback);

    /// <summary>
    /// The join requirement combines a minimum level with a power value.
    /// </summary>
    void SetJoinRequirement(int _level, int _power, Action<bool> _callback);

    void RequestGuildLog(Action<bool> _callback);

    List<ClientGuildLog> QueryGuildLogList();

    void RequestJoinRequest(Action<bool> _callback);

    List<JoinRequestInfo> QueryJoinRequestList();

    void AcceptJoin(int _playerInstId, Action<bool> _callback);

    void RefuseJoin(int _playerInstId, Action<bool> _callback);

    /// <summary>
    /// Refuses the pending join requests as a batch, so it takes no player id.
    /// </summary>
    void BatchRefuseJoin(Action<bool> _callback);
}
