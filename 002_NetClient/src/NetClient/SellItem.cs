/*
 * Item entry of a type byte, a 16-bit item id and a 16-bit quantity, 5 bytes in that order.
 */
using System;

namespace NetClient {
	/// <summary>物品</summary>
	public class SellItem : IProtoBody {
		public Byte _type;
		public UInt16 _item_id;
		public UInt16 _quantity;
		public SellItem() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 5;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_type);
			ps.WriteUInt16(_item_id);
			ps.WriteUInt16(_quantity);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_type = ps.ReadByte();
				// If the stream ends here, _type is already set when false is returned.
				_item_id = ps.ReadUInt16();
				_quantity = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
