/*
 * Carries a name string and a reason byte. The string comes first on the wire, so Unpack must read
 * it before the reason.
 */
using System.Text;

namespace NetClient {
	public class BossRefuseJoinNotify : IProtoBody {

		public string _name;
		public byte _reason;



		public BossRefuseJoinNotify() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				if(_name != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
				// One byte for _reason and one extra byte for the string, so Size counts a null or
				// empty name as 2 in total.
				body_size += 2;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUtf8StringZ(_name);
			ps.WriteByte(_reason);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_name = ps.ReadUtf8StringZ();
				_reason = ps.ReadByte();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
