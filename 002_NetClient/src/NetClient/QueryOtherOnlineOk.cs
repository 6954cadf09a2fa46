/*
 * Reply holding a single online flag, written with WriteBool and read with ReadBool.
 */
using System;

namespace NetClient {
	/// <summary>角色是否在线</summary>
	public class QueryOtherOnlineOk : IProtoBody {
		public Boolean _online;
		public QueryOtherOnlineOk() {}

		internal override int Size {
			get {
				int len = 0;
				
				// The flag is counted as one byte.
				len += 1;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteBool(_online);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_online = ps.ReadBool();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
