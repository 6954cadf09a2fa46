/*
 * Packs a fight outcome: a win flag, red and blue side ids, their guild names and icons, two
 * byte-wide scores, a hero id and a counted list of FSGvGPlayerStat records. Here both names are
 * written back to back before the icons, unlike the per-side grouping in FSGvGBindClient3Ok, so
 * the two layouts are not interchangeable. Size, Pack and Unpack follow this one order.
 */
using System;
using System.Text;
using System.Collections.Generic;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSGvGFinishFightNotify : IProtoBody
{
    public bool _win;
    public uint _red_sg_id;
    public uint _blue_sg_id;
    public string _red_guild_name;
    public string _blue_guild_name;
    public byte _red_guild_icon;
    public byte _blue_guild_icon;
    public byte _red_score;
    public byte _blue_score;
    public ushort _mvp_hero_id;
    public List<FSGvGPlayerStat> _player_stats = new List<FSGvGPlayerStat>();

    public FSGvGFinishFightNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            // Null names contribute no text bytes; their terminators are part of the fixed 19.
            if (_red_guild_name != null) {
                size += System.Text.Encoding.UTF8.GetByteCount(_red_guild_name);
            }
            if (_blue_guild_name != null) {
                size += System.Text.Encoding.UTF8.GetByteCount(_blue_guild_name);
            }
            for (var i_player_stats = 0; i_player_stats < _player_stats.Count; ++i_player_stats) {
                size += _player_stats[i_player_stats].Size;
            }
            // 19 = 1 (win) + 4 + 4 (ids) + 1 + 1 (name terminators) + 4 × 1 (icons, scores) + 2
            // (hero id) + 2 (count). Names "ab" and "cd" with no stats give 23.
            size += 19;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteBool(_win);
        ps.WriteUInt32(_red_sg_id);
        ps.WriteUInt32(_blue_sg_id);
        ps.WriteUtf8StringZ(_red_guild_name);
        ps.WriteUtf8StringZ(_blue_guild_name);
        ps.WriteByte(_red_guild_icon);
        ps.WriteByte(_blue_guild_icon);
        // Scores are single bytes, so each holds 0 to 255.
        ps.WriteByte(_red_score);
        ps.WriteByte(_blue_score);
        ps.WriteUInt16(_mvp_hero_id);
        ps.WriteUInt16((ushort)_player_stats.Count);
        for (var i_player_stats = 0; i_player_stats < _player_stats.Count; ++i_player_stats) {
            _player_stats[i_player_stats].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _win = ps.ReadBool();
            _red_sg_id = ps.ReadUInt32();
            _blue_sg_id = ps.ReadUInt32();
            _red_guild_name = ps.ReadUtf8StringZ();
            _blue_guild_name = ps.ReadUtf8StringZ();
            _red_guild_icon = ps.ReadByte();
            _blue_guild_icon = ps.ReadByte();
            _red_score = ps.ReadByte();
            _blue_score = ps.ReadByte();
            _mvp_hero_id = ps.ReadUInt16();
            ushort player_stats_len = ps.ReadUInt16();
            // Each FSGvGPlayerStat is read in turn. A failure returns false at once, and the stats
            // already added stay in the list.
            for (var i_player_stats = 0; i_player_stats < player_stats_len; ++i_player_stats) {
                FSGvGPlayerStat body = new FSGvGPlayerStat();
                if (!body.Unpack(ps)) {
                    return false;
                }
                _player_stats.Add(body);
            }
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
