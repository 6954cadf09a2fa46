/// <summary>
/// 宝箱
/// </summary>
public struct GuildGiftBox
{
    // id
    public int id;

    /// 当前宝箱碎片
    public int shard;

    /// <summary>
    /// 当前宝箱碎片
    /// </summary>
    /// <param name="_id">id</param>
    /// <param name="_shard">当前宝箱碎片</param>
    public GuildGiftBox(int _id, int _shard)
    {
        id = _id;
        shard = _shard;
    }

    // 升级需要碎片
    public int shardNeed
    {
        get
        {
            // Unlike expNeed, this always looks up the table, so id must be a valid chest id even
            // when zero.
            return RefGuildChest.GetRefData(id).fragmentRequirement;
        }
    }
}
