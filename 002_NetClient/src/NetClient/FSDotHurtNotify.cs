/*
 * Packs a fixed 7-byte body: a hero id, a signed hurt amount and a dead flag.
 */
namespace NetClient
{
public class FSDotHurtNotify : IProtoBody
{
    public ushort _hero_inst_id;
    /// <summary>
    /// Written as a signed Int32, so negative amounts survive the round trip.
    /// </summary>
    public int _hurt;
    public bool _dead;

    public FSDotHurtNotify()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            // 7 = 2 + 4 + 1, counting the bool as one byte.
            size += 7;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteInt32(_hurt);
        ps.WriteBool(_dead);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_inst_id = ps.ReadUInt16();
            _hurt = ps.ReadInt32();
            _dead = ps.ReadBool();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
