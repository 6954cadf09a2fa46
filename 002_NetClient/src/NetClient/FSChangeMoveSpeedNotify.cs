/*
 * Serializes a fixed 8-byte body: a hero instance id and a speed float.
 */
namespace NetClient
{
public class FSChangeMoveSpeedNotify : IProtoBody
{
    /// <summary>
    /// This id is a 4-byte uint, unlike the 2-byte ushort hero ids in the neighbouring bodies. The
    /// 8 in Size counts it as four bytes.
    /// </summary>
    public uint _hero_inst_id;
    public float _speed;

    public FSChangeMoveSpeedNotify()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            size += 8;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_hero_inst_id);
        ps.WriteFloat(_speed);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_inst_id = ps.ReadUInt32();
            _speed = ps.ReadFloat();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
