/*
 * Pushes a single ChatPrivateInfo and hands all sizing and encoding to it.
 */
namespace NetClient {
	public class ChatPrivateNotify : IProtoBody {

		public ChatPrivateInfo _data = new ChatPrivateInfo();



		public ChatPrivateNotify() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				body_size += _data.Size;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			_data.Pack(ps);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				// A false from the nested decode is passed through, and the wrapper adds no bytes
				// of its own.
				if(!_data.Unpack(ps)) {
					return false;
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
