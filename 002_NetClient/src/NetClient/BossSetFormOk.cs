/*
 * Fixed four-byte body carrying a single unsigned 32-bit _power value.
 */
namespace NetClient {
	public class BossSetFormOk : IProtoBody {

		public uint _power;



		public BossSetFormOk() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				body_size += 4;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_power);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				// If the stream ends early, the read throws before the assignment, so _power keeps
				// its prior value and Unpack returns false.
				_power = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
