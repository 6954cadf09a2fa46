/*
 * Claim request of a 16-bit _id followed by a one-byte _type, 3 bytes on the wire.
 */
using System;

namespace NetClient {
	/// <summary>领取找回奖励</summary>
	public class ResourceBackRewards : IProtoBody {
		public UInt16 _id;
		public Byte _type;
		public ResourceBackRewards() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 3;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_id);
			ps.WriteByte(_type);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_id = ps.ReadUInt16();
				// Reading _type must follow _id, matching the write order in Pack.
				_type = ps.ReadByte();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
