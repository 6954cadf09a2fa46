/*
 * Robbed-history entry: a UTF-8 name, a 32-bit _ts and a 16-bit _shard_id, packed and unpacked in
 * that order.
 */
using System;

namespace NetClient {
	/// <summary>被抢夺记录</summary>
	public class RobbedRecord : IProtoBody {
		public String _name;
		public UInt32 _ts;
		public UInt16 _shard_id;
		public RobbedRecord() {}

		internal override int Size {
			get {
				int len = 0;
				if(_name != null) {
					len += System.Text.Encoding.UTF8.GetByteCount(_name);
				}
				// 4 + 2 fixed bytes plus one counted with the name, so name "xy" gives 2 + 7 = 9.
				len += 7;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUtf8StringZ(_name);
			ps.WriteUInt32(_ts);
			ps.WriteUInt16(_shard_id);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_name = ps.ReadUtf8StringZ();
				_ts = ps.ReadUInt32();
				_shard_id = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
