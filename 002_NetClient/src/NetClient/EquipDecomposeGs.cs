/*
 * Request and reply for decomposing items. The request sends a 16-bit count and that many 32-bit
 * ids. The reply writes a counted list of OtherItem2 bodies first and a GainItemBatch after it,
 * the reverse of EquipComposeOk's order, so reader and writer must agree on it.
 */
using System;
using System.Collections.Generic;
using NetClient;

namespace NetClient
{
    public class EquipDecompose : IProtoBody
    {

        public List<uint> _equips = new List<uint>();

        public EquipDecompose()
        {

        }


        /// <summary>
        /// 2 for the count plus 4 per id; five ids give 5 × 4 + 2 = 22.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += _equips.Count * 4;

                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_equips.Count);
            for (int i = 0; i < _equips.Count; i++) {
                ps.WriteUInt32(_equips[i]);
            }
        }

        /// <summary>
        /// Ids are appended to _equips, so a reused instance would keep its old ids ahead of the
        /// new ones.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                ushort _equips_count = ps.ReadUInt16();
                for (int i = 0; i < _equips_count; i++) {
                    _equips.Add(ps.ReadUInt32());
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipDecomposeOk : IProtoBody
    {

        public List<OtherItem2> _rewards = new List<OtherItem2>();
        public GainItemBatch _result = new GainItemBatch();

        public EquipDecomposeOk()
        {

        }


        /// <summary>
        /// Summed nested sizes plus 2 for the reward count.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                foreach (var item in _rewards) {
                    size += item.Size;
                }
                size += _result.Size;

                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_rewards.Count);
            for (int i = 0; i < _rewards.Count; i++) {
                _rewards[i].Pack(ps);
            }
            _result.Pack(ps);
        }

        /// <summary>
        /// Each reward gets its own OtherItem2. A false from any nested Unpack, including
        /// _result's, returns false with partial data left in place.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                ushort _rewards_count = ps.ReadUInt16();
                for (int i = 0; i < _rewards_count; i++) {
                    var value = new OtherItem2();
                    if (false == value.Unpack(ps)) return false;
                    _rewards.Add(value);
                }
                if (false == _result.Unpack(ps)) return false;
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}
