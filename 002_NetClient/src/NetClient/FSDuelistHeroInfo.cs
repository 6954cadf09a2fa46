/*
 * Fixed 8-byte element: a 2-byte hero id, a level byte, a star byte and a 4-byte power value.
 */
namespace NetClient
{
public class FSDuelistHeroInfo : IProtoBody
{
    public ushort _hero_id;
    public byte _level;
    public byte _star;
    public uint _power;

    public FSDuelistHeroInfo()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            // 8 = 2 + 1 + 1 + 4. Each hero entry in FSDuelistPlayerInfoForLoading contributes
            // exactly this.
            size += 8;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_id);
        ps.WriteByte(_level);
        ps.WriteByte(_star);
        ps.WriteUInt32(_power);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_id = ps.ReadUInt16();
            _level = ps.ReadByte();
            _star = ps.ReadByte();
            _power = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
