/*
 * Carries one content string and nothing else.
 */
using System.Text;

namespace NetClient {
	public class ChatSendWorld : IProtoBody {

		public string _content;



		public ChatSendWorld() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				if(_content != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_content);
				}
				// The single added byte is the per-string overhead, so Size counts null or empty
				// content as 1.
				body_size++;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUtf8StringZ(_content);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_content = ps.ReadUtf8StringZ();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
