using System.Collections.Generic;

/// <summary>
/// 武将布阵要素。
/// </summary>
public class HeroArray
{
    /// <summary>
    /// 武将布阵槽位。
    /// </summary>
    private int slotValue;

    /// <summary>
    /// 主战武将。
    /// </summary>
    private int mainValue;

    /// <summary>
    /// 副将武将。
    /// </summary>
    private readonly Dictionary<int, int> vices = new Dictionary<int, int>();

    /// <summary>
    /// 副将武将等级。
    /// </summary>
    private readonly Dictionary<int, int> viceSlotLevels = new Dictionary<int, int>();

    /// <summary>
    /// 构造武将布阵要素。
    /// </summary>
    public HeroArray()
    {
    }

    /// <summary>
    /// 构建武将布阵要素。
    /// </summary>
    /// <param name="_slot">武将布阵槽位。</param>
    public HeroArray(int _slot)
    {
        slot = _slot;
        main = 0;
    }

    /// <summary>
    /// 通过服务器数据构造武将布阵要素。
    /// </summary>
    /// <param name="_server">服务器键值对数据。</param>
    public HeroArray(NetClient.HeroMagicArray _server)
    {
        // Server slots are zero-based and stored here one-based, e.g. server slot 0 becomes slot
        // 1; vice slots follow the same shift.
        slot = _server._slot + 1;
        main = _server._hero_id;
        for (int i = 0; i < _server._magic_arrays.Count; i++)
        {
            var pair = _server._magic_arrays[i];
            var viceSlot = pair._slot + 1;
            var viceId = pair._hero_id;
            var level = pair._level;
            // Assignment by index, so a repeated slot in the server list keeps the last entry
            // instead of throwing.
            vices[viceSlot] = viceId;
            viceSlotLevels[viceSlot] = level;
        }
    }

    /// <summary>
    /// 布阵槽位。
    /// </summary>
    public int slot
    {
        get { return slotValue; }
        private set { slotValue = value; }
    }

    /// <summary>
    /// 主战武将。
    /// </summary>
    public int main
    {
        get { return mainValue; }
        set { mainValue = value; }
    }

    /// <summary>
    /// 尝试获取副将槽位上的武将Id。
    /// </summary>
    /// <param name="_slot">副将槽位。</param>
    /// <param name="_heroId">武将Id。</param>
    /// <returns>是否成功获取。</returns>
    public bool TryGetVice(int _slot, out int _heroId)
    {
        return vices.TryGetValue(_slot, out _heroId);
    }

    /// <summary>
    /// 获取槽位。
    /// </summary>
    /// <returns>槽位列表。</returns>
    public List<int> GetSlots()
    {
        // Slots are listed from the level table, not from vices, so a slot with a level but no
        // hero is still included.
        return new List<int>(viceSlotLevels.Keys);
    }

    /// <summary>
    /// 尝试获取槽位。
    /// </summary>
    /// <param name="_slot">槽位。</param>
    /// <param name="_level">槽开启等级。</param>
    /// <returns>是否成功。</returns>
    public bool TryGetSlotLevel(int _slot, out int _level)
    {
        return viceSlotLevels.TryGetValue(_slot, out _level);
    }

    /// <summary>
    /// 尝试通过副将武将Id获取副将槽位。
    /// </summary>
    /// <param name="_heroId">武将Id。</param>
    /// <param name="_slot">副将槽位。</param>
    /// <returns>是否成功获取。</returns>
    public bool TryGetViceSlotByHero(int _heroId, out int _slot)
    {
        // Linear search; if one hero sits in several slots, whichever the dictionary enumerates
        // first is returned.
        foreach (var slot in vices.Keys)
        {
            var id = vices[slot];
            if (id == _heroId)
            {
                _slot = slot;
                return true;
            }
        }

        // Zero is returned on failure, which is never a valid slot here because slots are stored
        // one-based.
        _slot = 0;
        return false;
    }

    /// <summary>
    /// 更新武将布阵要素。
    /// </summary>
    /// <param name="_server">服务器键值对数据。</param>
    public void UpdateHeroArray(NetClient.HeroMagicArray _server)
    {
        slot = _server._slot + 1;
        main = _server._hero_id;
        // Entries are only added or overwritten; vices and levels for slots the server no longer
        // sends are kept.
        for (int i = 0; i < _server._magic_arrays.Count; i++)
        {
            var pair = _server._magic_arrays[i];
            var viceSlot = pair._slot + 1;
            var viceId = pair._hero_id;
            var level = pair._level;
            vices[viceSlot] = viceId;
            viceSlotLevels[viceSlot] = level;
        }
    }

    /// <summary>
    /// 更新副将槽位等级。
    /// </summary>
    /// <param name="_slot">副将槽位。</param>
    /// <param name="_level">副将槽位等级。</param>
    public void UpdateViceSlotLevel(int _slot, int _level)
    {
        viceSlotLevels[_slot] = _level;
    }

    /// <summary>
    /// 更新副将武将。
    /// </summary>
    /// <param name="_slot">副将槽位。</param>
    /// <param name="_heroId">武将Id。</param>
    public void UpdateViceHero(int _slot, int _heroId)
    {
        vices[_slot] = _heroId;
    }

    /// <summary>
    /// 清除副将武将。
    /// </summary>
    public void ClearViceHero()
    {
        // Only heroes are cleared; slot levels stay, so GetSlots and CountSlot are unaffected.
        vices.Clear();
    }

    /// <summary>
    /// 统计大于等于指定副将等级的槽位数量。
    /// </summary>
    /// <param name="_level">副将等级。</param>
    /// <returns>数量。</returns>
    public int CountSlot(int _level)
    {
        var count = 0;
        foreach (var slot in viceSlotLevels.Keys)
        {
            var level = viceSlotLevels[slot];
            // Inclusive comparison, e.g. levels {1,3,5} with _level 3 counts 2.
            if (level >= _level)
            {
                ++count;
            }
        }

        return count;
    }

    /// <summary>
    /// 统计武将布阵中武将数量。
    /// </summary>
    /// <returns>数量。</returns>
    public int CountHero()
    {
        var count = 0;
        foreach (var slot in vices.Keys)
        {
            var heroId = vices[slot];
            // Slots holding zero or a negative id count as empty.
            if (heroId > 0)
            {
                ++count;
            }
        }

        return count;
    }
}
