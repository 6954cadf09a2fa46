/*
 * Empty reset notification body; it carries no data, so nothing is written and Unpack always
 * succeeds.
 */
using System;

namespace NetClient {
	/// <summary>重置通知</summary>
	public class ResetNotify : IProtoBody {
		public ResetNotify() {}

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
