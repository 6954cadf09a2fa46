/*
 * Packs and unpacks a fixed 6-byte body: a 2-byte hero id followed by a 4-byte special-state
 * value.
 */
namespace NetClient
{
public class FSChangeSpecialStateNotify : IProtoBody
{
    public ushort _hero_inst_id;
    public uint _special_state;

    public FSChangeSpecialStateNotify()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            size += 6;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteUInt32(_special_state);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_inst_id = ps.ReadUInt16();
            // If the stream ends before this read, Unpack returns false with only _hero_inst_id
            // updated.
            _special_state = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
