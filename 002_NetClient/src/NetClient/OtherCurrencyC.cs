/*
 * Currency entry of a 16-bit id followed by a 32-bit quantity, packed and unpacked in that same
 * order.
 */
using System;

namespace NetClient {
	/// <summary>其它货币类型</summary>
	public class OtherCurrencyC : IProtoBody {
		public UInt16 _id;
		public UInt32 _quantity;
		public OtherCurrencyC() {}

		internal override int Size {
			get {
				int len = 0;
				
				// 2 bytes for the id plus 4 for the quantity.
				len += 6;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_id);
			ps.WriteUInt32(_quantity);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_id = ps.ReadUInt16();
				_quantity = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
