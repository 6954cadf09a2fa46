/*
 * Requests an exchange as two UInt16 values, exchange id then quantity, for a four-byte body.
 */
using System;

namespace NetClient
{
	public class ItemExchange : IProtoBody
    {
		public UInt16 _exchange_id;
		public UInt16 _quantity;

        public ItemExchange()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                size += 4;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_exchange_id);
            // The quantity is written after the id, and Unpack relies on this order, so swapping
            // either side misreads both values.
            ps.WriteUInt16(_quantity);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _exchange_id = ps.ReadUInt16();
                _quantity = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}
