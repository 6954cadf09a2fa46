/*
 * One contact entry holding id, level, icon, name, VIP level and last logout time, written and
 * read in declaration order.
 */
using System.Text;

namespace NetClient {
	public class ChatContact : IProtoBody {

		public uint _player_id;
		public ushort _level;
		public byte _icon;
		public string _name;
		public byte _vip_level;
		public uint _last_logout_tm;



		public ChatContact() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				if(_name != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
				// 13 = id 4 + level 2 + icon 1 + vip 1 + logout time 4, plus one extra byte for
				// _name. A name of three UTF-8 bytes gives 16.
				body_size += 13;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_player_id);
			ps.WriteUInt16(_level);
			ps.WriteByte(_icon);
			ps.WriteUtf8StringZ(_name);
			ps.WriteByte(_vip_level);
			ps.WriteUInt32(_last_logout_tm);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_player_id = ps.ReadUInt32();
				_level = ps.ReadUInt16();
				_icon = ps.ReadByte();
				_name = ps.ReadUtf8StringZ();
				_vip_level = ps.ReadByte();
				_last_logout_tm = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
