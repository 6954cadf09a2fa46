/*
 * Empty operation-failure message body: Size is zero, Pack writes nothing, and Unpack accepts any
 * stream without reading.
 */
using System;

namespace NetClient {
	/// <summary>操作失败</summary>
	public class OpNg : IProtoBody {
		public OpNg() {}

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
