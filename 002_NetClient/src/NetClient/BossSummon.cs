/*
 * Fixed two-byte body carrying one boss id as a UInt16.
 */
namespace NetClient {
	public class BossSummon : IProtoBody {

		public ushort _boss_id;



		public BossSummon() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				// Two bytes, matching the single UInt16 that Pack writes and Unpack reads.
				body_size += 2;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_boss_id);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_id = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
