/*
 * Request and reply for composing items. The request is a fixed 3-byte body holding a 16-bit item
 * id and a flag. The reply nests a GainItemBatch and a counted list of OtherItem2 bodies, and
 * passes Size, Pack and Unpack on to them, so their layouts become part of this one.
 */
using System;
using System.Collections.Generic;
using NetClient;

namespace NetClient
{
    public class EquipCompose : IProtoBody
    {

        public ushort _item_id;
        public bool _total;

        public EquipCompose()
        {

        }


        internal override int Size
        {
            get
            {
                int size = 0;

                size += 3;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_item_id);
            ps.WriteBool(_total);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _item_id = ps.ReadUInt16();
                _total = ps.ReadBool();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }


    public class EquipComposeOk : IProtoBody
    {

        public GainItemBatch _items = new GainItemBatch();
        public List<OtherItem2> _cost = new List<OtherItem2>();

        public EquipComposeOk()
        {

        }


        /// <summary>
        /// Nested sizes plus 2 for the _cost count. If _items measures 8 bytes and two OtherItem2
        /// entries measure 6 each, the total is 8 + 12 + 2 = 22.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size = 0;

                size += _items.Size;
                foreach (var item in _cost) {
                    size += item.Size;
                }

                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            _items.Pack(ps);
            ps.WriteUInt16((ushort)_cost.Count);
            for (int i = 0; i < _cost.Count; i++) {
                _cost[i].Pack(ps);
            }
        }

        /// <summary>
        /// _items is decoded first, in place, then the _cost list. Either nested Unpack returning
        /// false ends the call with false, leaving whatever was decoded so far in place.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                if (false == _items.Unpack(ps)) return false;
                ushort _cost_count = ps.ReadUInt16();
                for (int i = 0; i < _cost_count; i++) {
                    var value = new OtherItem2();
                    if (false == value.Unpack(ps)) return false;
                    _cost.Add(value);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}
