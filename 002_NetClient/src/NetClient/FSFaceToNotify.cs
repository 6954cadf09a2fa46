// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// A fixed-layout message of two 16-bit hero instance ids followed by two 32-bit timestamps.
/// </summary>
public class FSFaceToNotify : IProtoBody
{
    public ushort _hero_inst_id;
    public ushort _target_hero_inst_id;
    public uint _timestamp;
    public uint _send_timestamp;

    public FSFaceToNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            // 2 + 2 + 4 + 4 = 12, one term per write in Pack. Changing a field's type means
            // changing this constant.
            size += 12;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteUInt16(_target_hero_inst_id);
        ps.WriteUInt32(_timestamp);
        ps.WriteUInt32(_send_timestamp);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            // A read that raises EosException partway through ends in false, and fields read
            // before it keep their new values.
            _hero_inst_id = ps.ReadUInt16();
            _target_hero_inst_id = ps.ReadUInt16();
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
