/*
 * Empty request for resource-recovery data; Size is zero and neither Pack nor Unpack touches the
 * stream.
 */
using System;

namespace NetClient {
	/// <summary>请求资源找回数据</summary>
	public class ResourceBackQuery : IProtoBody {
		public ResourceBackQuery() {}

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
