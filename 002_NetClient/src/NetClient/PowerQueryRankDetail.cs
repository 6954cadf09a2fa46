/*
 * Request body holding a single 16-bit rank, written as 2 bytes and read back into _rank.
 */
using System;

namespace NetClient {
	/// <summary>查看队伍排行</summary>
	public class PowerQueryRankDetail : IProtoBody {
		public UInt16 _rank;
		public PowerQueryRankDetail() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 2;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_rank);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				// A stream that ends before the rank is read makes Unpack return false.
				_rank = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
