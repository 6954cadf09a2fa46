/*
 * Brief role record: class and sex bytes, a UTF-8 name, a 16-bit level and a 32-bit creation
 * timestamp, packed and unpacked in that order.
 */
using System;

namespace NetClient {
	public class PlayerRoleBriefInfo : IProtoBody {
		public Byte _class;
		public Byte _sex;
		public String _name;
		public UInt16 _level;
		public UInt32 _create_timestamp;
		public PlayerRoleBriefInfo() {}

		internal override int Size {
			get {
				int len = 0;
				// A null name adds no UTF-8 bytes here.
				if(_name != null) {
					len += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
				// 1+1+2+4 fixed bytes plus one more counted with the string, so name "abc" gives 3
				// + 9 = 12.
				len += 9;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_class);
			ps.WriteByte(_sex);
			ps.WriteUtf8StringZ(_name);
			ps.WriteUInt16(_level);
			ps.WriteUInt32(_create_timestamp);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_class = ps.ReadByte();
				_sex = ps.ReadByte();
				_name = ps.ReadUtf8StringZ();
				_level = ps.ReadUInt16();
				_create_timestamp = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
