/*
 * Empty body: it has no fields, Size is 0, Pack writes nothing and Unpack reports success without
 * reading.
 */
namespace NetClient {
	public class BossSetReady : IProtoBody {

		public BossSetReady() {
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
