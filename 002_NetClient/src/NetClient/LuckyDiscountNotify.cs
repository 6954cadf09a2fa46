/*
 * Reports a goods id, a purchased flag and _lastTs as a UInt16, a bool and a UInt32, packed and
 * unpacked in that order.
 */
using System;

namespace NetClient
{
	public class LuckyDiscountNotify : IProtoBody
    {
		public UInt16 _goods_id;
		public Boolean _purchased;
		public UInt32 _lastTs;

        public LuckyDiscountNotify()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // 7 = 2 (goods id) + 1 (bool) + 4 (_lastTs), so Size assumes WriteBool writes one
                // byte.
                size += 7;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_goods_id);
            ps.WriteBool(_purchased);
            ps.WriteUInt32(_lastTs);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _goods_id = ps.ReadUInt16();
                _purchased = ps.ReadBool();
                _lastTs = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}
