/*
 * Fixed four-byte body holding one player id written as a UInt32.
 */
namespace NetClient {
	public class BossSetReadyNotify : IProtoBody {

		public uint _player_id;



		public BossSetReadyNotify() {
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
			ps.WriteUInt32(_player_id);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				// A short stream raises EosException here, which Unpack turns into a false result.
				_player_id = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
