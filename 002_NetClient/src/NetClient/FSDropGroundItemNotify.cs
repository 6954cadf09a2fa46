/*
 * Serializes a fixed 18-byte body: a source hero id, an item instance id, an item id, then x, z
 * and _r floats.
 */
namespace NetClient
{
public class FSDropGroundItemNotify : IProtoBody
{
    public ushort _from_hero_inst_id;
    public ushort _item_inst_id;
    /// <summary>
    /// _item_id is a ushort, as is _item_inst_id, so values above 65,535 cannot be carried.
    /// </summary>
    public ushort _item_id;
    public float _x;
    public float _z;
    public float _r;

    public FSDropGroundItemNotify()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            // 18 = three 2-byte ushorts plus three 4-byte floats.
            size += 18;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_from_hero_inst_id);
        ps.WriteUInt16(_item_inst_id);
        ps.WriteUInt16(_item_id);
        ps.WriteFloat(_x);
        ps.WriteFloat(_z);
        ps.WriteFloat(_r);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _from_hero_inst_id = ps.ReadUInt16();
            _item_inst_id = ps.ReadUInt16();
            _item_id = ps.ReadUInt16();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _r = ps.ReadFloat();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
