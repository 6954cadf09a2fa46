/*
 * One-key claim request whose only field is a 16-bit _type, giving a fixed 2-byte body.
 */
using System;

namespace NetClient {
	/// <summary>一键领取</summary>
	public class ResourceBackRewardsOneKey : IProtoBody {
		public UInt16 _type;
		public ResourceBackRewardsOneKey() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 2;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_type);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				// Returns false if the stream ends before _type is read.
				_type = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
