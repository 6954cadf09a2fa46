/*
 * One-byte body carrying the _auto_match flag.
 */
namespace NetClient {
	public class ChangeMatchingState : IProtoBody {

		public bool _auto_match;



		public ChangeMatchingState() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				// The flag takes one byte, matching the single WriteBool in Pack and the single
				// ReadBool in Unpack.
				body_size++;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteBool(_auto_match);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_auto_match = ps.ReadBool();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
