// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// A fixed 5-byte message: a hero instance id and a hero id of 16 bits each, then a one-byte level.
/// This matches the last three fields of FSGvGSwitchHeroNotify.
/// </summary>
public class FSGvGSwitchHeroOk : IProtoBody
{
    public ushort _hero_inst_id;
    public ushort _hero_id;
    public byte _level;

    public FSGvGSwitchHeroOk()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            // 2 + 2 + 1 = 5, one term per write in Pack.
            size += 5;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteUInt16(_hero_id);
        ps.WriteByte(_level);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_inst_id = ps.ReadUInt16();
            _hero_id = ps.ReadUInt16();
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
