/*
 * Empty out-of-resources body; it carries no fields, so Size is zero and Unpack never fails.
 */
using System;

namespace NetClient {
	/// <summary>资源不足</summary>
	public class OutOfResource : IProtoBody {
		public OutOfResource() {}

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
