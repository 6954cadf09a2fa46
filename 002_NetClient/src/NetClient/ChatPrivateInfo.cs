/*
 * One private chat message: sender and receiver ids, names, icons and levels, then the text and a
 * timestamp. Three strings sit between fixed fields, so Pack and Unpack must keep exactly this
 * order.
 */
using System.Text;

namespace NetClient {
	public class ChatPrivateInfo : IProtoBody {

		public uint _sid;
		public uint _rid;
		public string _sname;
		public string _rname;
		public byte _sicon;
		public byte _ricon;
		public byte _slevel;
		public byte _rlevel;
		public string _content;
		public uint _ts;



		public ChatPrivateInfo() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				if(_sname != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_sname);
				}
				if(_rname != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_rname);
				}
				if(_content != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_content);
				}
				// 19 = two ids (8) + four single bytes (4) + _ts (4), plus one extra byte for each
				// of the three strings. With all strings empty Size is 19, and with content "hi"
				// it is 21.
				body_size += 19;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_sid);
			ps.WriteUInt32(_rid);
			ps.WriteUtf8StringZ(_sname);
			ps.WriteUtf8StringZ(_rname);
			ps.WriteByte(_sicon);
			ps.WriteByte(_ricon);
			ps.WriteByte(_slevel);
			ps.WriteByte(_rlevel);
			ps.WriteUtf8StringZ(_content);
			ps.WriteUInt32(_ts);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_sid = ps.ReadUInt32();
				_rid = ps.ReadUInt32();
				_sname = ps.ReadUtf8StringZ();
				_rname = ps.ReadUtf8StringZ();
				_sicon = ps.ReadByte();
				_ricon = ps.ReadByte();
				_slevel = ps.ReadByte();
				_rlevel = ps.ReadByte();
				// _content is read after the four single-byte fields and before _ts.
				_content = ps.ReadUtf8StringZ();
				_ts = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
