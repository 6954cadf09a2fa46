/*
 * Fixed four-byte body pairing an item id with a count, both UInt16.
 */
namespace NetClient {
	public class BuyExpBook : IProtoBody {

		public ushort _item_id;
		public ushort _count;



		public BuyExpBook() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				body_size += 4;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			// _item_id must precede _count, because Unpack reads the two UInt16 values back in
			// this order.
			ps.WriteUInt16(_item_id);
			ps.WriteUInt16(_count);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_item_id = ps.ReadUInt16();
				_count = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
