/*
 * Per-entry recovery record of three 16-bit fields, _id, _had_finish and _can_finish, 6 bytes in
 * total.
 */
using System;

namespace NetClient {
	/// <summary>副本找回记录</summary>
	public class ResourceBackRecord : IProtoBody {
		public UInt16 _id;
		public UInt16 _had_finish;
		public UInt16 _can_finish;
		public ResourceBackRecord() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 6;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_id);
			ps.WriteUInt16(_had_finish);
			ps.WriteUInt16(_can_finish);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_id = ps.ReadUInt16();
				// A stream cut off mid-record returns false with fields read so far already
				// overwritten.
				_had_finish = ps.ReadUInt16();
				_can_finish = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
