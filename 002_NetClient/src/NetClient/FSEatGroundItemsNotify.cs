/*
 * Carries a hero instance id and a list of FSEatGroundItemResult entries, turning them into bytes
 * and back through a ProtoBodyStream. Pack writes the id, then a 16-bit count, then each entry's
 * own packing. Unpack reads the same layout in the same order. Size predicts the packed length, so
 * all three must change together.
 */
using System;
using System.Collections.Generic;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSEatGroundItemsNotify : IProtoBody
{
    public ushort _hero_inst_id;
    public List<FSEatGroundItemResult> _eat_results = new List<FSEatGroundItemResult>();

    public FSEatGroundItemsNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            for (var i_eat_results = 0; i_eat_results < _eat_results.Count; ++i_eat_results) {
                size += _eat_results[i_eat_results].Size;
            }
            // The fixed 4 bytes are the 16-bit id and the 16-bit list count. Two results whose
            // Size is 6 each give 4 + 12 = 16.
            size += 4;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_hero_inst_id);
        // The count is cast to 16 bits, so the list must hold at most 65535 entries for Unpack to
        // read the same number back.
        ps.WriteUInt16((ushort)_eat_results.Count);
        for (var i_eat_results = 0; i_eat_results < _eat_results.Count; ++i_eat_results) {
            _eat_results[i_eat_results].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _hero_inst_id = ps.ReadUInt16();
            // Entries are appended to the existing list, so Unpack expects a freshly built
            // instance. An entry that fails to unpack stops the read and returns false.
            ushort eat_results_len = ps.ReadUInt16();
            for (var i_eat_results = 0; i_eat_results < eat_results_len; ++i_eat_results) {
                FSEatGroundItemResult body = new FSEatGroundItemResult();
                if (!body.Unpack(ps)) {
                    return false;
                }
                _eat_results.Add(body);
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
