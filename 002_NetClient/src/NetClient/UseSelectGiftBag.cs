/*
 * Carries an item id, a quantity and a list of chosen 16-bit ids as a message body. Pack writes
 * the id, the quantity, a 16-bit list count and then each id. Unpack reads the fields back in that
 * order and appends count ids to _select_item_ids, and Size adds 2 bytes per listed id to the 6
 * fixed bytes.
 */
using System;
using System.Collections.Generic;


namespace NetClient
{
    public class UseSelectGiftBag : IProtoBody
    {
        public ushort _item_id;
        public ushort _quantity;
        public List<ushort> _select_item_ids = new List<ushort>();

        public UseSelectGiftBag()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                // Example: three selected ids give 3 * 2 + 6 = 12 bytes.
                size += _select_item_ids.Count * 2;
                size += 6; // (_item_id,_quantity,_select_item_ids.Count)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_item_id);
            ps.WriteUInt16(_quantity);
            // The count goes on the wire as 16 bits, and Unpack reads back exactly that many ids.
            ps.WriteUInt16((ushort)_select_item_ids.Count);
            for (int i = 0; i < _select_item_ids.Count; ++i)
            {
                ps.WriteUInt16(_select_item_ids[i]);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // _select_item_ids is appended to and never cleared here, so Unpack expects a
                // fresh instance.
                _item_id = ps.ReadUInt16();
                _quantity = ps.ReadUInt16();
                ushort size_of__select_item_ids = ps.ReadUInt16();
                for (int i = 0; i < size_of__select_item_ids; ++i)
                {
                    _select_item_ids.Add(ps.ReadUInt16());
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
