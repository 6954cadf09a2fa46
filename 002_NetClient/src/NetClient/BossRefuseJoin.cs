/*
 * Fixed five-byte body holding a player id and a reason byte.
 */
namespace NetClient {
	public class BossRefuseJoin : IProtoBody {

		public uint _player_id;
		public byte _reason;



		public BossRefuseJoin() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				// 4 bytes for _player_id plus 1 for _reason, which Pack writes in that order and
				// Unpack reads back the same way.
				body_size += 5;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
			ps.WriteByte(_reason);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
				_reason = ps.ReadByte();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
