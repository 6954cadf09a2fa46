using NetClient;

/// <summary>
/// One player in the friend lists (friends, applications, black list, search results). A value
/// type: the friend model copies an entry out, changes a flag and writes it back.
/// </summary>
public struct Friend
{
    // 玩家id
    public int PlayerId;

    // 玩家名称
    public string Name;

    // 等级
    public int Level;

    // 头像(角色id)
    public int Icon;

    /// <summary>
    /// Last logout time in server seconds; 0 while the player is online.
    /// </summary>
    public int LastOnlineTime;

    // 今日已赠送能量
    public bool SendFlag;

    // 有能量可领取
    public bool ReceiveFlag;

    public Friend(FriendInfo _info)
    {
        PlayerId = (int)_info._id;
        Name = _info._name;
        Level = _info._level;
        Icon = _info._icon;
        LastOnlineTime = (int)_info._last_logout_tm;
        // Applications, black list and search results carry no energy flags.
        SendFlag = false;
        ReceiveFlag = false;
    }

    public Friend(FriendInfoWithFlag _info)
    {
        PlayerId = (int)_info._id;
        Name = _info._name;
        Level = _info._level;
        Icon = _info._icon;
        LastOnlineTime = (int)_info._last_logout_tm;
        SendFlag = _info._send_flag;
        ReceiveFlag = _info._receive_flag;
    }
}
