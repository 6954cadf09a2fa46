/*
 * Two-byte body holding a chapter id and a type, each a single byte, so neither can exceed 255.
 */
namespace NetClient {
	public class ChapterStarReward : IProtoBody {

		public byte _chapter_id;
		public byte _type;



		public ChapterStarReward() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				// One byte each for _chapter_id and _type.
				body_size += 2;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_chapter_id);
			ps.WriteByte(_type);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_chapter_id = ps.ReadByte();
				_type = ps.ReadByte();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
