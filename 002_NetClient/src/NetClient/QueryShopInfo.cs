/*
 * Shop-info request holding a 16-bit shop id, which is the entire 2-byte body.
 */
using System;

namespace NetClient {
	/// <summary>请求商店信息</summary>
	public class QueryShopInfo : IProtoBody {
		public UInt16 _shop_id;
		public QueryShopInfo() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 2;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_shop_id);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				// Returns false if the stream ends before the id is read.
				_shop_id = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
