/*
 * Serializes a shop item record. It holds fixed-width id, item, quantity, currency, limit,
 * purchase-count and price-type fields, then a count-prefixed list of 32-bit prices, then a
 * condition type and value. Pack and Unpack walk the fields in the same order, and Size adds four
 * bytes per price to a fixed part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetClient
{
    //商品

    public class Goods : IProtoBody
    {
        public ushort _id;
        public ushort _item_id;
        public uint _quantity;
        public byte _currency_type;
        public byte _limit;
        public uint _total_times;
        public uint _buy_times;
        public byte _price_type;
        public List<uint> _price_list = new List<uint> ();
        public byte _cond_type;
        public uint _cond_val;
        public Goods()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                size += _price_list.Count * 4;
                // Fixed part: 2+2+4+1+1+4+4+1 bytes before the list, 2 for its count, and 1+4
                // after it, for a total of 26; three prices give 26 + 12 = 38.
                size += 26;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_id);
            ps.WriteUInt16(_item_id);
            ps.WriteUInt32(_quantity);
            ps.WriteByte(_currency_type);
            ps.WriteByte(_limit);
            ps.WriteUInt32(_total_times);
            ps.WriteUInt32(_buy_times);
            ps.WriteByte(_price_type);
            // The price count sits between _price_type and _cond_type, so where the condition
            // fields fall depends on the list length.
            ps.WriteUInt16((ushort)_price_list.Count);
            for (int index = 0; index < _price_list.Count; index++)
            {
                ps.WriteUInt32(_price_list[index]);
            }
            ps.WriteByte(_cond_type);
            ps.WriteUInt32(_cond_val);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadUInt16();
                _item_id = ps.ReadUInt16();
                _quantity = ps.ReadUInt32();
                _currency_type = ps.ReadByte();
                _limit = ps.ReadByte();
                _total_times = ps.ReadUInt32();
                _buy_times = ps.ReadUInt32();
                _price_type = ps.ReadByte();
                ushort _price_list_size = ps.ReadUInt16();
                for (int index = 0; index < _price_list_size; index++)
                {
                    // Prices are appended to the list this instance already holds.
                    _price_list.Add(ps.ReadUInt32());
                }
                _cond_type = ps.ReadByte();
                _cond_val = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}
