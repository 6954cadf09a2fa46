/*
 * Packs one player's byte id and level, a terminated UTF-8 name, four 16-bit counters and ids, an
 * online flag and a camp byte. It reads them back in the same order. Its layout matches
 * FSGvGPlayerInfo field for field.
 */
using System.Text;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSGvGAddNewPlayerNotify : IProtoBody
{
    public byte _player_id;
    public byte _level;
    public string _name;
    public ushort _num_kills;
    public ushort _hero_inst_id;
    public ushort _hero_id;
    public ushort _relive_seconds_left;
    public bool _online;
    public byte _camp;

    public FSGvGAddNewPlayerNotify()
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
            // 13 = 1 + 1 (id, level) + 1 (name terminator) + 2 × 4 (kills, instance id, hero id,
            // seconds) + 1 + 1 (flag, camp). Name "abc" gives 16.
            size += 13;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteByte(_player_id);
        ps.WriteByte(_level);
        ps.WriteUtf8StringZ(_name);
        ps.WriteUInt16(_num_kills);
        ps.WriteUInt16(_hero_inst_id);
        ps.WriteUInt16(_hero_id);
        ps.WriteUInt16(_relive_seconds_left);
        ps.WriteBool(_online);
        ps.WriteByte(_camp);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _player_id = ps.ReadByte();
            _level = ps.ReadByte();
            _name = ps.ReadUtf8StringZ();
            _num_kills = ps.ReadUInt16();
            _hero_inst_id = ps.ReadUInt16();
            _hero_id = ps.ReadUInt16();
            _relive_seconds_left = ps.ReadUInt16();
            _online = ps.ReadBool();
            _camp = ps.ReadByte();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
