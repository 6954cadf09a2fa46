/*
 * Sends a list of 16-bit item instance ids as a 16-bit count followed by each id.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSRemoveGroundItemsNotify : IProtoBody
    {
        public List<UInt16> _item_inst_ids = new List<UInt16>();

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                bodySize += _item_inst_ids.Count * 2;

                // The 2 is the count. For example, three ids give 3 * 2 + 2 = 8 bytes.
                bodySize += 2;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The count is cut to 16 bits, so more than 65535 ids would leave it disagreeing with
            // the ids written after it.
            ps.WriteUInt16((UInt16)_item_inst_ids.Count);
            for (int i = 0; i<_item_inst_ids.Count; ++i)
                ps.WriteUInt16(_item_inst_ids[i]);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Read ids are added to whatever the list already holds.
                UInt16 _item_inst_ids_count = ps.ReadUInt16();
                for (int i = 0; i < _item_inst_ids_count; ++i)
                {
                    UInt16 value_item_inst_ids = ps.ReadUInt16();
                    _item_inst_ids.Add(value_item_inst_ids);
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
