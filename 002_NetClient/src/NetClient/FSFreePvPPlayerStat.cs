/*
 * Holds per-player statistics and converts them to and from a ProtoBodyStream. The fields are two
 * 32-bit ids, a byte id, a hero id, a name, kill and killed counts, a timestamp, a score and an
 * activity flag. It is the element type of FSFreePvPFinishFightNotify's list, whose Size sums this
 * one per entry.
 */
using System.Text;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSFreePvPPlayerStat : IProtoBody
{
    public uint _sg_id;
    public uint _player_id;
    public byte _player_id_in_fight;
    public ushort _hero_id;
    public string _name;
    public ushort _num_kills;
    public ushort _num_killed;
    public uint _final_kill_timestamp;
    public ushort _score;
    public bool _activity;

    public FSFreePvPPlayerStat()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            if (_name != null) {
                size += System.Text.Encoding.UTF8.GetByteCount(_name);
            }
            // 23 = 4 + 4 + 1 + 2 (ids) + 1 (name terminator) + 2 + 2 + 4 + 2 (counters, timestamp,
            // score) + 1 (flag).
            size += 23;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_sg_id);
        ps.WriteUInt32(_player_id);
        ps.WriteByte(_player_id_in_fight);
        ps.WriteUInt16(_hero_id);
        ps.WriteUtf8StringZ(_name);
        ps.WriteUInt16(_num_kills);
        ps.WriteUInt16(_num_killed);
        ps.WriteUInt32(_final_kill_timestamp);
        ps.WriteUInt16(_score);
        ps.WriteBool(_activity);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _sg_id = ps.ReadUInt32();
            // _player_id is 32 bits wide here while _player_id_in_fight is one byte. Both widths
            // must match what Pack writes.
            _player_id = ps.ReadUInt32();
            _player_id_in_fight = ps.ReadByte();
            _hero_id = ps.ReadUInt16();
            _name = ps.ReadUtf8StringZ();
            _num_kills = ps.ReadUInt16();
            _num_killed = ps.ReadUInt16();
            _final_kill_timestamp = ps.ReadUInt32();
            _score = ps.ReadUInt16();
            _activity = ps.ReadBool();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
