
/// <summary>
/// 装备雕文槽
/// One glyph socket of an equipment. Regular sockets are numbered from 1, temporary
/// (not yet kept) ones from 100; SlotItemID 0 is an empty socket.
/// </summary>
public class EquipSlotGlyphs
{
    /// <summary>
    /// 槽位ID
    /// </summary>
    public int SlotID;
    /// <summary>
    /// 镶嵌的雕文ID, 0 为空
    /// </summary>
    public int SlotItemID;
    /// <summary>
    /// 雕文等级
    /// </summary>
    public int Level;
    /// <summary>
    /// 槽位是否解锁
    /// </summary>
    public bool IsUnlock;

    public EquipSlotGlyphs(int _slotId)
    {
        SlotID = _slotId;
        SlotItemID = 0;
        Level = 0;
        IsUnlock = false;
    }
}
