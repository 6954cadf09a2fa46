/*
 * Holds one guild log entry for the client: player name, log type and time, built from a server
 * GuildLog or raw values, with timestamps converted by TimeUtil.GetDataTime.
 */
using System;
using UnityEngine;
using NetClient;

public struct ClientGuildLog
{
    // 玩家名称
    public string PlayerName;

    // 日志类型
    public int LogType;

    // 日志时间
    public System.DateTime LogTime;


    public ClientGuildLog(GuildLog _log)
    {
        PlayerName = _log._name;
        LogType = _log._log_type;
        LogTime = TimeUtil.GetDataTime((int)_log._ts);
    }

    public ClientGuildLog(string _playname, int _logtype, int _logts)
    {
        PlayerName = _playname;
        LogType = _logtype;
        LogTime = TimeUtil.GetDataTime(_logts);
    }
}
