/*
 * Holds one pending guild join request, with the player id and power cast to int and the request
 * timestamp converted to a DateTime.
 */
using System;
using UnityEngine;
using NetClient;

public struct JoinRequestInfo
{

    public int PlayerInstId;
    public string PlayerName;
    public int PlayerIcon;
    public int PlayerLevel;
    public int PlayPower;
    public System.DateTime RequestDateTime;

    public JoinRequestInfo(GuildJoinRequestInfo _requestInfo)
    {
        PlayerInstId = (int)_requestInfo._player_id;
        PlayerName = _requestInfo._name;
        PlayerIcon = _requestInfo._icon;
        PlayerLevel = _requestInfo._level;
        PlayPower = (int)_requestInfo._power;
        RequestDateTime = TimeUtil.GetDataTime((int)_requestInfo._req_ts);
    }
}
