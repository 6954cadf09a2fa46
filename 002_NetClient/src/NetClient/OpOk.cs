/*
 * Empty confirmation body: nothing is packed, Size is zero, and Unpack succeeds without touching
 * the stream.
 */
using System;

namespace NetClient {
	/// <summary>操作确认</summary>
	public class OpOk : IProtoBody {
		public OpOk() {}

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
