/*
 * Robot echo notification carrying a 32-bit _code followed by a UTF-8 _json string.
 */
using System;

namespace NetClient {
	/// <summary>机器人回馈</summary>
	public class RobotEchoNotify : IProtoBody {
		public UInt32 _code;
		public String _json;
		public RobotEchoNotify() {}

		internal override int Size {
			get {
				int len = 0;
				if(_json != null) {
					len += System.Text.Encoding.UTF8.GetByteCount(_json);
				}
				// 4 for the code plus one counted with the string; a 10-byte payload gives 10 + 5
				// = 15.
				len += 5;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_code);
			ps.WriteUtf8StringZ(_json);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_code = ps.ReadUInt32();
				_json = ps.ReadUtf8StringZ();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
