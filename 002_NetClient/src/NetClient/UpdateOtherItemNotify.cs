/*
 * Carries a list of OtherItem2 records as a message body. Pack writes a 16-bit element count
 * followed by each record's own Pack output. Unpack reads the count, unpacks that many records and
 * appends them to _item_set, and Size sums each record's Size plus the count field.
 */
using System;
using System.Collections.Generic;


namespace NetClient
{
    public class UpdateOtherItemNotify : IProtoBody
    {
        public List<OtherItem2> _item_set = new List<OtherItem2>();

        public UpdateOtherItemNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _item_set.Count; ++i)
                {
                    size += _item_set[i].Size;
                }
                // Example: two records of 8 bytes each give 16 + 2 = 18.
                size += 2; // _item_set.Count
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The count goes on the wire as 16 bits, and Unpack reads back exactly that many
            // records.
            ps.WriteUInt16((ushort)_item_set.Count);
            for (int i = 0; i < _item_set.Count; ++i)
            {
                _item_set[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            // _item_set is appended to and never cleared here, so Unpack expects a fresh instance.
            try
            {
                ushort size_of__item_set = ps.ReadUInt16();
                for (int i = 0; i < size_of__item_set; ++i)
                {
                    OtherItem2 tmp_item_set = new OtherItem2();
                    if (!tmp_item_set.Unpack(ps))
                    {
                        // A record that fails to unpack ends the call; records already added stay
                        // in the list.
                        return false;
                    }
                    _item_set.Add(tmp_item_set);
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
