/*
 * Empty ping notification body with no payload: Pack writes nothing and Unpack returns true
 * without reading.
 */
using System;

namespace NetClient {
	/// <summary>Ping通知</summary>
	public class PingNotify : IProtoBody {
		public PingNotify() {}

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
