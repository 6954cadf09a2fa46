// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// A fixed 7-byte message: three 16-bit ids followed by a one-byte level, written and read in the
/// same order.
/// </summary>
public class FSGvGSwitchHeroNotify : IProtoBody
{
    public ushort _from_hero_inst_id;
    public ushort _to_hero_inst_id;
    public ushort _to_hero_id;
    public byte _level;

    public FSGvGSwitchHeroNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            // 2 + 2 + 2 + 1 = 7. A byte-wide level holds 0 to 255.
            size += 7;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_from_hero_inst_id);
        ps.WriteUInt16(_to_hero_inst_id);
        ps.WriteUInt16(_to_hero_id);
        ps.WriteByte(_level);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            // A read that raises EosException returns false, and the fields read before it stay
            // set.
            _from_hero_inst_id = ps.ReadUInt16();
            _to_hero_inst_id = ps.ReadUInt16();
            _to_hero_id = ps.ReadUInt16();
            _level = ps.ReadByte();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
