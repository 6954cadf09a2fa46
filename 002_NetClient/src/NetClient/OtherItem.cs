/*
 * Item entry of two 16-bit fields, item id then quantity, written and read in the same order.
 */
using System;

namespace NetClient {
	/// <summary>其它物品</summary>
	public class OtherItem : IProtoBody {
		public UInt16 _item_id;
		public UInt16 _quantity;
		public OtherItem() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 4;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_item_id);
			ps.WriteUInt16(_quantity);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			// A stream ending mid-entry still leaves any field already read assigned before false
			// is returned.
			try {
				_item_id = ps.ReadUInt16();
				_quantity = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
