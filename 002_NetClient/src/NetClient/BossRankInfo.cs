/*
 * One ranked entry holding rank, name, level, icon and damage, encoded field by field in
 * declaration order.
 */
using System.Text;

namespace NetClient {
	public class BossRankInfo : IProtoBody {

		public ushort _rank;
		public string _name;
		public ushort _level;
		public byte _icon;
		public uint _hurt;



		public BossRankInfo() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				if(_name != null) {
					body_size += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
				// 10 = rank 2 + level 2 + icon 1 + hurt 4, plus one byte for the string beyond its
				// UTF-8 bytes. A name "Ab" gives 2 + 10 = 12.
				body_size += 10;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_rank);
			ps.WriteUtf8StringZ(_name);
			ps.WriteUInt16(_level);
			ps.WriteByte(_icon);
			ps.WriteUInt32(_hurt);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_rank = ps.ReadUInt16();
				_name = ps.ReadUtf8StringZ();
				_level = ps.ReadUInt16();
				_icon = ps.ReadByte();
				_hurt = ps.ReadUInt32();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
