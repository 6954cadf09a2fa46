using System;

namespace NetClient {
	/// <summary>
	/// An item and its quantity as a batch item (the same layout as OtherItem2: 16-bit id, 32-bit
	/// quantity). A GainItemBatch holds OtherItem2 entries; reading them as OtherItem3 converts
	/// each one.
	/// </summary>
	public class OtherItem3 : IProtoBody {
		public UInt16 _item_id;
		public UInt32 _quantity;
		public OtherItem3() {}

		/// <summary>
		/// 6 = 2 (item id) + 4 (quantity).
		/// </summary>
		internal override int Size {
			get {
				return 6;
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

		public static explicit operator OtherItem3(OtherItem2 _item) {
			if (_item == null) {
				return null;
			}
			OtherItem3 item = new OtherItem3();
			item._item_id = _item._item_id;
			item._quantity = _item._quantity;
			return item;
		}
	}
}
