/*
 * Packs a player's name, a team flag, kill and killed counts and a 32-bit _total_hurt value, and
 * reads them back in that order. It is the element type of FSGvGFinishFightNotify's stat list.
 */
using System.Text;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSGvGPlayerStat : IProtoBody
{
    public string _player_name;
    public bool _red_team;
    public ushort _num_kills;
    public ushort _num_killed;
    public uint _total_hurt;

    public FSGvGPlayerStat()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            if (_player_name != null) {
                size += System.Text.Encoding.UTF8.GetByteCount(_player_name);
            }
            // 10 = 1 (name terminator) + 1 (flag) + 2 + 2 + 4. Name "abc" gives 13.
            size += 10;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUtf8StringZ(_player_name);
        ps.WriteBool(_red_team);
        ps.WriteUInt16(_num_kills);
        ps.WriteUInt16(_num_killed);
        ps.WriteUInt32(_total_hurt);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _player_name = ps.ReadUtf8StringZ();
            _red_team = ps.ReadBool();
            _num_kills = ps.ReadUInt16();
            _num_killed = ps.ReadUInt16();
            _total_hurt = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
