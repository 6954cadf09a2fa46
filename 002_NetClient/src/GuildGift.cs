/// <summary>
/// 礼包
/// </summary>
public struct GuildGift
{

    /// <summary>
    /// Client-side key into GuildCultivateModel's gift dictionary. It is not a server value.
    /// </summary>
    public int instanceId;

    /// 来源类型
    public int sourceType;

    /// 来源参数
    public int sourceValue;

    /// 玩家名
    public string playerName;

    /// <summary>
    /// 礼包
    /// </summary>
    /// <param name="_serverGift">存服务器</param>
    public GuildGift(int _instanceId, NetClient.GuildGift _serverGift)
    {
        instanceId = _instanceId;
        sourceType = _serverGift._from_type;
        // The server's from_value is cast to int.
        sourceValue = (int)_serverGift._from_value;
        playerName = _serverGift._player_name;
    }

    /// <summary>
    /// Used for gifts gained by opening. GuildCultivateModel passes the player id as the source
    /// value, and playerName stays null.
    /// </summary>
    public GuildGift(int _instanceId, int _sourceType, int _sourceValue)
    {
        instanceId = _instanceId;
        sourceType = _sourceType;
        sourceValue = _sourceValue;
        playerName = null;
    }
}
