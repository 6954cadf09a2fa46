/*
 * Request carrying one 32-bit player id whose online state is asked; it is 4 bytes on the wire.
 */
using System;

namespace NetClient {
	/// <summary>查询对方是否在线</summary>
	public class QueryOtherOnline : IProtoBody {
		public UInt32 _player_id;
		public QueryOtherOnline() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 4;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				// Too few bytes for the id yields false rather than an exception.
				_player_id = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
