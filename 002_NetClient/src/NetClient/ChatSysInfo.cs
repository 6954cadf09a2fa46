/*
 * A system chat line: a content string followed by a UInt32 timestamp.
 */
using System.Text;

namespace NetClient {
	public class ChatSysInfo : IProtoBody {

		public string _content;
		public uint _ts;



		public ChatSysInfo() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				if(_content != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_content);
				}
				// 5 = 4 for _ts plus one extra byte for _content.
				body_size += 5;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUtf8StringZ(_content);
			ps.WriteUInt32(_ts);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_content = ps.ReadUtf8StringZ();
				_ts = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
