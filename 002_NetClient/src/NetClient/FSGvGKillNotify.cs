// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// A fixed 6-byte message of three 16-bit values: two hero instance ids and a continue-kill count,
/// in that order for both Pack and Unpack.
/// </summary>
public class FSGvGKillNotify : IProtoBody
{
    public ushort _hero_inst_id;
    public ushort _target_hero_inst_id;
    public ushort _num_continue_kills;

    public FSGvGKillNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            // Three 16-bit fields at 2 bytes each.
            size += 6;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteUInt16(_target_hero_inst_id);
        ps.WriteUInt16(_num_continue_kills);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            // A read that raises EosException turns into false, with earlier fields already set.
            _hero_inst_id = ps.ReadUInt16();
            _target_hero_inst_id = ps.ReadUInt16();
            _num_continue_kills = ps.ReadUInt16();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
