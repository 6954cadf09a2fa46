/*
 * Empty body: Size is 0, Pack writes nothing and Unpack returns true without reading.
 */
namespace NetClient {
	public class ChangeMatchingStateNotify : IProtoBody {

		public ChangeMatchingStateNotify() {
		}



		override
		internal int Size {
			get {
				return 0;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			return true;
		}

	}
}
