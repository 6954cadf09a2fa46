/*
 * Fixed four-byte body with a chapter id and a reward value, each a UInt16.
 */
namespace NetClient {
	public class CMsg_Chapter : IProtoBody {

		public ushort _chapter_id;
		public ushort _reward;



		public CMsg_Chapter() {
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
			// On the wire _chapter_id comes before _reward, and Unpack mirrors that order. Each
			// value ranges from 0 to 65535.
			ps.WriteUInt16(_chapter_id);
			ps.WriteUInt16(_reward);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_chapter_id = ps.ReadUInt16();
				_reward = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
