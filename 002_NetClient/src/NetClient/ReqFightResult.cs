/*
 * Fight-report request holding a single 32-bit _fightId, written and read as 4 bytes.
 */
using System;

namespace NetClient {
	/// <summary>请求战报</summary>
	public class ReqFightResult : IProtoBody {
		public UInt32 _fightId;
		public ReqFightResult() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 4;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_fightId);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				// An early end of stream returns false and leaves _fightId unchanged.
				_fightId = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
