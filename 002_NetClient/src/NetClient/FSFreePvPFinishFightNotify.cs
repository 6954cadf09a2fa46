/*
 * Carries a single list of FSFreePvPPlayerStat records. The list is written as a 16-bit count
 * followed by each record's own packing and read back the same way.
 */
using System;
using System.Collections.Generic;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSFreePvPFinishFightNotify : IProtoBody
{
    public List<FSFreePvPPlayerStat> _player_stats = new List<FSFreePvPPlayerStat>();

    public FSFreePvPFinishFightNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            for (var i_player_stats = 0; i_player_stats < _player_stats.Count; ++i_player_stats) {
                size += _player_stats[i_player_stats].Size;
            }
            // Only the 2-byte count is fixed. Each stat record adds its own Size, which grows with
            // the UTF-8 length of its name.
            size += 2;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16((ushort)_player_stats.Count);
        for (var i_player_stats = 0; i_player_stats < _player_stats.Count; ++i_player_stats) {
            _player_stats[i_player_stats].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            // Records are appended, so this expects an empty list. A record that fails to unpack
            // stops the loop and returns false.
            ushort player_stats_len = ps.ReadUInt16();
            for (var i_player_stats = 0; i_player_stats < player_stats_len; ++i_player_stats) {
                FSFreePvPPlayerStat body = new FSFreePvPPlayerStat();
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
