/*
 * Carries a card id, a level and a list of OtherItem2 cost entries. Pack writes the two bytes,
 * then a 16-bit entry count, then each entry's own packing. Unpack reads back in exactly that
 * order, and Size totals the same fields, so all three must change together.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcRequireActiveCardOk: IProtoBody
    {
        public byte _card_id;
        public byte _level;
        public List<OtherItem2> _cost = new List<OtherItem2>();
        public UgcRequireActiveCardOk()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                for (int i = 0; i < _cost.Count; ++i) {
                    sz += _cost[i].Size;
                }
                // The fixed 4 bytes are _card_id (1), _level (1) and the 2-byte count, so with no
                // cost entries Size is just 4.
                sz += 4;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_card_id);
            ps.WriteByte(_level);
            ps.WriteUInt16((ushort)_cost.Count);
            for (int i = 0; i < _cost.Count; ++i) {
                _cost[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _card_id = ps.ReadByte();
                _level = ps.ReadByte();
                var _cost_size = ps.ReadUInt16();
                for (int i = 0; i < _cost_size; ++i) {
                    OtherItem2 costItem = new OtherItem2();
                    if (!costItem.Unpack(ps)) {
                        return false;
                    }
                    _cost.Add(costItem);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}
