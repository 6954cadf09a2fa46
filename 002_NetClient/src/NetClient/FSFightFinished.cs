/*
 * Encodes a fight result: a map id, a win flag and a list of FSPlayerHeroInfo records, each packed
 * by its own Pack. Size, Pack and Unpack walk the fields in one fixed order, so the three must
 * change together.
 */
using System;
using System.Collections.Generic;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSFightFinished : IProtoBody
{
    public ushort _map_id;
    public bool _win;
    public List<FSPlayerHeroInfo> _phis = new List<FSPlayerHeroInfo>();

    public FSFightFinished()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            for (var i_phis = 0; i_phis < _phis.Count; ++i_phis) {
                size += _phis[i_phis].Size;
            }
            // 5 fixed bytes: 2 for the map id, 1 for the win flag and 2 for the list count.
            size += 5;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_map_id);
        ps.WriteBool(_win);
        ps.WriteUInt16((ushort)_phis.Count);
        for (var i_phis = 0; i_phis < _phis.Count; ++i_phis) {
            _phis[i_phis].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _map_id = ps.ReadUInt16();
            _win = ps.ReadBool();
            // The 16-bit count read here bounds the loop. A record that fails to unpack ends the
            // read with false, and the records before it stay in the list.
            ushort phis_len = ps.ReadUInt16();
            for (var i_phis = 0; i_phis < phis_len; ++i_phis) {
                FSPlayerHeroInfo body = new FSPlayerHeroInfo();
                if (!body.Unpack(ps)) {
                    return false;
                }
                _phis.Add(body);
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
