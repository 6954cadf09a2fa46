/*
 * Sends text to one receiver id. The UInt32 id goes first on the wire, then the content string.
 */
using System.Text;

namespace NetClient {
	public class ChatSendPrivate : IProtoBody {

		public uint _rid;
		public string _content;



		public ChatSendPrivate() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				if(_content != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_content);
				}
				// 5 = 4 for _rid plus one extra byte for _content, so "hello" gives 10.
				body_size += 5;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_rid);
			ps.WriteUtf8StringZ(_content);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_rid = ps.ReadUInt32();
				_content = ps.ReadUtf8StringZ();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
