/*
 * Empty request body for the power ranking list; it has no fields, so nothing is written or read.
 */
using System;

namespace NetClient {
	/// <summary>请求战力排行</summary>
	public class PowerQueryRankList : IProtoBody {
		public PowerQueryRankList() {}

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
