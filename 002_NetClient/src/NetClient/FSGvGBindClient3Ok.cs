/*
 * Packs map and timing data and two flags, then a red and a blue side. Each side has a 32-bit id,
 * an icon byte and a terminated UTF-8 guild name. A counted list of FSPlayerInfoForLoading2
 * records follows, then a final flag. Pack and Unpack walk these in one order. Because _take_turns
 * comes after the variable-length list, its position depends on every record before it. Size adds
 * the two name lengths and each record's Size to a fixed part.
 */
using System;
using System.Text;
using System.Collections.Generic;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSGvGBindClient3Ok : IProtoBody
{
    public ushort _map_id;
    public uint _ms_left;
    public bool _loading_sync;
    public bool _enable_reconnect;
    public uint _red_sg_id;
    public byte _red_guild_icon;
    public string _red_guild_name;
    public uint _blue_sg_id;
    public byte _blue_guild_icon;
    public string _blue_guild_name;
    public List<FSPlayerInfoForLoading2> _player_infos = new List<FSPlayerInfoForLoading2>();
    public bool _take_turns;

    public FSGvGBindClient3Ok()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            // A null guild name adds no text bytes; the two terminators are already in the fixed
            // count.
            if (_red_guild_name != null) {
                size += System.Text.Encoding.UTF8.GetByteCount(_red_guild_name);
            }
            if (_blue_guild_name != null) {
                size += System.Text.Encoding.UTF8.GetByteCount(_blue_guild_name);
            }
            for (var i_player_infos = 0; i_player_infos < _player_infos.Count; ++i_player_infos) {
                size += _player_infos[i_player_infos].Size;
            }
            // 23 = 2 + 4 + 1 + 1 (map, ms left, two flags) + 4 + 1 + 1 (red id, icon, name
            // terminator) + 4 + 1 + 1 (blue side) + 2 (count) + 1 (_take_turns).
            size += 23;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_map_id);
        ps.WriteUInt32(_ms_left);
        ps.WriteBool(_loading_sync);
        ps.WriteBool(_enable_reconnect);
        ps.WriteUInt32(_red_sg_id);
        ps.WriteByte(_red_guild_icon);
        ps.WriteUtf8StringZ(_red_guild_name);
        ps.WriteUInt32(_blue_sg_id);
        ps.WriteByte(_blue_guild_icon);
        ps.WriteUtf8StringZ(_blue_guild_name);
        ps.WriteUInt16((ushort)_player_infos.Count);
        for (var i_player_infos = 0; i_player_infos < _player_infos.Count; ++i_player_infos) {
            _player_infos[i_player_infos].Pack(ps);
        }
        ps.WriteBool(_take_turns);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _map_id = ps.ReadUInt16();
            _ms_left = ps.ReadUInt32();
            _loading_sync = ps.ReadBool();
            _enable_reconnect = ps.ReadBool();
            _red_sg_id = ps.ReadUInt32();
            _red_guild_icon = ps.ReadByte();
            _red_guild_name = ps.ReadUtf8StringZ();
            _blue_sg_id = ps.ReadUInt32();
            _blue_guild_icon = ps.ReadByte();
            _blue_guild_name = ps.ReadUtf8StringZ();
            ushort player_infos_len = ps.ReadUInt16();
            for (var i_player_infos = 0; i_player_infos < player_infos_len; ++i_player_infos) {
                FSPlayerInfoForLoading2 body = new FSPlayerInfoForLoading2();
                if (!body.Unpack(ps)) {
                    return false;
                }
                _player_infos.Add(body);
            }
            // This flag is read only after every record has been unpacked. A record that fails
            // returns false before this field is set.
            _take_turns = ps.ReadBool();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
