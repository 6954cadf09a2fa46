/*
 * Empty mailbox query body; it has no payload, so packing writes nothing and unpacking cannot
 * fail.
 */
using System;

namespace NetClient {
	/// <summary>查询邮箱</summary>
	public class QueryMailBox : IProtoBody {
		public QueryMailBox() {}

		internal override int Size {
			get {
				int len = 0;
				
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			return true;
		}
	}
}
