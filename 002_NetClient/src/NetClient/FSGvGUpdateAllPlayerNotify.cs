/*
 * Carries a counted list of FSGvGPlayerInfo records. Pack writes a 16-bit count and then each
 * record's own bytes, and Unpack reads them back into the list in the same order.
 */
using System;
using System.Collections.Generic;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSGvGUpdateAllPlayerNotify : IProtoBody
{
    public List<FSGvGPlayerInfo> _player_infos = new List<FSGvGPlayerInfo>();

    public FSGvGUpdateAllPlayerNotify()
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
            // 2 bytes for the count. Two players named "ab" and "abc" add 15 + 16, for 33 in all.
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
            // Players are appended to the existing list, so a reused instance keeps its old
            // entries. A failing record returns false at once.
            ushort player_infos_len = ps.ReadUInt16();
            for (var i_player_infos = 0; i_player_infos < player_infos_len; ++i_player_infos) {
                FSGvGPlayerInfo body = new FSGvGPlayerInfo();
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
