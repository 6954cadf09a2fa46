/*
 * Carries a level, a 32-bit _cost_exp and a list of OtherItem2 cost entries. Pack writes them in
 * that order, with a 16-bit count before the entries. Unpack mirrors that order, and Size adds
 * each entry's Size to the fixed part.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcRequireCastleUpgradeOk: IProtoBody
    {
        public byte _level;
        public uint _cost_exp;
        public List<OtherItem2> _cost = new List<OtherItem2>();
        public UgcRequireCastleUpgradeOk()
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
                // The fixed 7 bytes are _level (1), _cost_exp (4) and the 2-byte count, so an
                // empty cost list gives exactly 7.
                sz += 7;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_level);
            ps.WriteUInt32(_cost_exp);
            // The 16-bit count limits the list to 65535 entries.
            ps.WriteUInt16((ushort)_cost.Count);
            for (int i = 0; i < _cost.Count; ++i) {
                _cost[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _level = ps.ReadByte();
                _cost_exp = ps.ReadUInt32();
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
