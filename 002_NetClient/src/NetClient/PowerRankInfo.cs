/*
 * Ranking entry: 16-bit rank, UTF-8 name, 16-bit level, one icon byte and 32-bit power, packed and
 * unpacked in exactly that order.
 */
using System;

namespace NetClient {
	/// <summary>战力排行信息</summary>
	public class PowerRankInfo : IProtoBody {
		public UInt16 _rank;
		public String _name;
		public UInt16 _level;
		public Byte _icon;
		public UInt32 _power;
		public PowerRankInfo() {}

		internal override int Size {
			get {
				int len = 0;
				if(_name != null) {
					len += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
				// 2+2+1+4 fixed bytes plus one more counted with the name; a null name leaves only
				// these 10.
				len += 10;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_rank);
			ps.WriteUtf8StringZ(_name);
			ps.WriteUInt16(_level);
			ps.WriteByte(_icon);
			ps.WriteUInt32(_power);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_rank = ps.ReadUInt16();
				_name = ps.ReadUtf8StringZ();
				_level = ps.ReadUInt16();
				_icon = ps.ReadByte();
				_power = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
