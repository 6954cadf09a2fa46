/*
 * Packs one player's ids, a terminated UTF-8 name, kill count, score, a kill timestamp and a
 * 16-bit seconds counter, and reads them back in the same order. FSFreePvPGameInfoNotify nests
 * these records in its list and sums their Size.
 */
using System.Text;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSFreePvPPlayerInfo : IProtoBody
{
    public uint _sg_id;
    public byte _player_id;
    public string _name;
    public ushort _num_kills;
    public ushort _score;
    public uint _kill_timestamp;
    public ushort _relive_seconds_left;

    public FSFreePvPPlayerInfo()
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
            // 15 bytes of fixed fields plus 1 for the name terminator. A name of "abcd" gives 20.
            size += 16;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_sg_id);
        ps.WriteByte(_player_id);
        ps.WriteUtf8StringZ(_name);
        ps.WriteUInt16(_num_kills);
        ps.WriteUInt16(_score);
        ps.WriteUInt32(_kill_timestamp);
        ps.WriteUInt16(_relive_seconds_left);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _sg_id = ps.ReadUInt32();
            _player_id = ps.ReadByte();
            // Reading the name consumes bytes up to its terminator, so the fields after it start
            // wherever the name ends.
            _name = ps.ReadUtf8StringZ();
            _num_kills = ps.ReadUInt16();
            _score = ps.ReadUInt16();
            _kill_timestamp = ps.ReadUInt32();
            _relive_seconds_left = ps.ReadUInt16();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
