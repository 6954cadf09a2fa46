/*
 * Serializes a fixed 22-byte body: a hero id, an x/z position, a rotation and two 4-byte
 * timestamps.
 */
namespace NetClient
{
public class FSDragBackNotify : IProtoBody
{
    public ushort _hero_inst_id;
    public float _x;
    public float _z;
    public float _rot;
    public uint _timestamp;
    public uint _send_timestamp;

    public FSDragBackNotify()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            // 22 = 2 for the id plus five 4-byte values: three floats and two uints.
            size += 22;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteFloat(_x);
        ps.WriteFloat(_z);
        ps.WriteFloat(_rot);
        // _timestamp is written before _send_timestamp. Both are uints, so Unpack must read them
        // in this same order or the two values would swap.
        ps.WriteUInt32(_timestamp);
        ps.WriteUInt32(_send_timestamp);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_inst_id = ps.ReadUInt16();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _rot = ps.ReadFloat();
            _timestamp = ps.ReadUInt32();
            _send_timestamp = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
