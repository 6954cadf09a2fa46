/*
 * Fixed seven-byte body holding a boss id, a level byte and a seconds counter.
 */
namespace NetClient {
	public class BossTriggerNotify : IProtoBody {

		public ushort _boss_id;
		public byte _level;
		public uint _seconds_left;



		public BossTriggerNotify() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				// 7 = 2 for _boss_id + 1 for _level + 4 for _seconds_left, in the order Pack
				// writes them.
				body_size += 7;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_boss_id);
			ps.WriteByte(_level);
			ps.WriteUInt32(_seconds_left);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_boss_id = ps.ReadUInt16();
				_level = ps.ReadByte();
				_seconds_left = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
