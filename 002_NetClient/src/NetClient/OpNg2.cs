/*
 * Operation-failure body carrying a single 32-bit error code; Size reports its fixed 4 bytes.
 */
using System;

namespace NetClient {
	/// <summary>操作失败</summary>
	public class OpNg2 : IProtoBody {
		public UInt32 _err_code;
		public OpNg2() {}

		internal override int Size {
			get {
				int len = 0;
				
				len += 4;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_err_code);
		}

		/// <summary>
		/// Returns false instead of throwing when the stream ends before the code is read.
		/// </summary>
		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_err_code = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
