/*
 * Guide-reward request whose one-byte body is the guide id, so ids range from 0 to 255.
 */
using System;

namespace NetClient {
	/// <summary>请求领取新手引导奖励</summary>
	public class RequireGuideRewards : IProtoBody {
		public Byte _guide_id;
		public RequireGuideRewards() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 1;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_guide_id);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				// Empty input returns false instead of throwing.
				_guide_id = ps.ReadByte();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
