/*
 * Carries a list of FSFreePvPPlayerInfo records as a 16-bit count followed by each record's bytes.
 * Size, Pack and Unpack follow that one layout.
 */
using System;
using System.Collections.Generic;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSFreePvPGameInfoNotify : IProtoBody
{
    public List<FSFreePvPPlayerInfo> _player_infos = new List<FSFreePvPPlayerInfo>();

    public FSFreePvPGameInfoNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            for (var i_player_infos = 0; i_player_infos < _player_infos.Count; ++i_player_infos) {
                size += _player_infos[i_player_infos].Size;
            }
            // 2 bytes for the count. One player info with a 3-byte name packs to 16 + 3 = 19
            // bytes, so a message holding it totals 21.
            size += 2;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16((ushort)_player_infos.Count);
        for (var i_player_infos = 0; i_player_infos < _player_infos.Count; ++i_player_infos) {
            _player_infos[i_player_infos].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            // The count comes from the stream. If it is larger than the records actually present,
            // a nested Unpack fails and false is returned.
            ushort player_infos_len = ps.ReadUInt16();
            for (var i_player_infos = 0; i_player_infos < player_infos_len; ++i_player_infos) {
                FSFreePvPPlayerInfo body = new FSFreePvPPlayerInfo();
                if (!body.Unpack(ps)) {
                    return false;
                }
                _player_infos.Add(body);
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
