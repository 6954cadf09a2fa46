/*
 * One world chat message: sender id, name, icon and level, then the text and a timestamp, in
 * declaration order on the wire.
 */
using System.Text;

namespace NetClient {
	public class ChatWorldInfo : IProtoBody {

		public uint _sid;
		public string _sname;
		public byte _sicon;
		public byte _slevel;
		public string _content;
		public uint _ts;



		public ChatWorldInfo() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				if(_sname != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_sname);
				}
				if(_content != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_content);
				}
				// 12 = _sid 4 + _sicon 1 + _slevel 1 + _ts 4, plus one extra byte for each of the
				// two strings. A name "Ann" with empty content gives 3 + 12 = 15.
				body_size += 12;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_sid);
			ps.WriteUtf8StringZ(_sname);
			ps.WriteByte(_sicon);
			ps.WriteByte(_slevel);
			ps.WriteUtf8StringZ(_content);
			ps.WriteUInt32(_ts);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_sid = ps.ReadUInt32();
				_sname = ps.ReadUtf8StringZ();
				_sicon = ps.ReadByte();
				_slevel = ps.ReadByte();
				_content = ps.ReadUtf8StringZ();
				_ts = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
