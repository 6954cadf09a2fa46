// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
/// <summary>
/// A fixed 14-byte message mixing byte, 16-bit and 32-bit fields. Pack and Unpack use the same
/// order, so the two byte-wide ids sit at offsets 0 and 3.
/// </summary>
public class FSFreePvPKillNotify : IProtoBody
{
    public byte _player_id;
    public ushort _hero_id;
    public byte _target_player_id;
    public ushort _num_continue_kills;
    public ushort _num_total_kills;
    public ushort _new_score;
    public uint _kill_timestamp;

    public FSFreePvPKillNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            // 1 + 2 + 1 + 2 + 2 + 2 + 4 = 14, one term per write in Pack.
            size += 14;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteByte(_player_id);
        ps.WriteUInt16(_hero_id);
        ps.WriteByte(_target_player_id);
        ps.WriteUInt16(_num_continue_kills);
        ps.WriteUInt16(_num_total_kills);
        ps.WriteUInt16(_new_score);
        ps.WriteUInt32(_kill_timestamp);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _player_id = ps.ReadByte();
            _hero_id = ps.ReadUInt16();
            _target_player_id = ps.ReadByte();
            _num_continue_kills = ps.ReadUInt16();
            _num_total_kills = ps.ReadUInt16();
            _new_score = ps.ReadUInt16();
            _kill_timestamp = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            // Any read that raises EosException lands here, and fields already read keep their new
            // values.
            return false;
        }
        return true;
    }
}
}
