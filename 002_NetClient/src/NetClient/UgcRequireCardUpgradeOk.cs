/*
 * Carries a level byte and a list of OtherItem2 cost entries. Pack writes the level, a 16-bit
 * count and then each entry. Unpack reads the same sequence, creating one OtherItem2 per counted
 * entry.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcRequireCardUpgradeOk: IProtoBody
    {
        public byte _level;
        public List<OtherItem2> _cost = new List<OtherItem2>();
        public UgcRequireCardUpgradeOk()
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
                // The fixed 3 bytes are _level (1) plus the 2-byte count, so an empty cost list
                // packs to 3 bytes.
                sz += 3;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_level);
            ps.WriteUInt16((ushort)_cost.Count);
            for (int i = 0; i < _cost.Count; ++i) {
                _cost[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _level = ps.ReadByte();
                var _cost_size = ps.ReadUInt16();
                for (int i = 0; i < _cost_size; ++i) {
                    OtherItem2 costItem = new OtherItem2();
                    if (!costItem.Unpack(ps)) {
                        // A failing entry stops decoding at once, and entries decoded before it
                        // stay in _cost.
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
