/*
 * Serializes a fixed 21-byte body: a skill instance id, an emit id byte, an x/z position, a
 * rotation and a timestamp, in that order.
 */
namespace NetClient
{
public class FSCreateBulletGroundTrap : IProtoBody
{
    public uint _skill_inst_id;
    /// <summary>
    /// One byte, so only values 0 to 255 fit.
    /// </summary>
    public byte _emit_id;
    public float _x;
    public float _z;
    public float _rot;
    public uint _timestamp;

    public FSCreateBulletGroundTrap()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            // 21 = 4 + 1 + 4 + 4 + 4 + 4. Changing any field's width means updating this constant
            // together with Pack and Unpack.
            size += 21;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_skill_inst_id);
        ps.WriteByte(_emit_id);
        ps.WriteFloat(_x);
        ps.WriteFloat(_z);
        ps.WriteFloat(_rot);
        ps.WriteUInt32(_timestamp);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _skill_inst_id = ps.ReadUInt32();
            _emit_id = ps.ReadByte();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _rot = ps.ReadFloat();
            _timestamp = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
