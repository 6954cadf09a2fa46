/*
 * Same layout as the other item entry but with a 32-bit quantity, so each entry is 6 bytes: id
 * first, then quantity.
 */
using System;

namespace NetClient {
	/// <summary>其它物品</summary>
	public class OtherItem2 : IProtoBody {
		public UInt16 _item_id;
		public UInt32 _quantity;
		public OtherItem2() {}

		internal override int Size {
			get {
				int len = 0;
				
				// 2 for the id plus 4 for the quantity.
				len += 6;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_item_id);
			ps.WriteUInt32(_quantity);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_item_id = ps.ReadUInt16();
				_quantity = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
