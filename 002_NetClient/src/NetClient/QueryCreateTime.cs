/*
 * Empty request for the role creation time; Size is zero and both Pack and Unpack do nothing with
 * the stream.
 */
using System;

namespace NetClient {
	/// <summary>查询角色创建时间</summary>
	public class QueryCreateTime : IProtoBody {
		public QueryCreateTime() {}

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
