/*
 * Shop-info reply: a 32-bit _upgrade_tm, the _upgrade_tms byte, then a 16-bit rack count followed
 * by that many racks, each encoded by the rack type.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>请求商店信息成功</summary>
	public class QueryShopInfoOk : IProtoBody {
		public UInt32 _upgrade_tm;
		public Byte _upgrade_tms;
		public List<Rack> _racks = new List<Rack>();
		public QueryShopInfoOk() {}

		internal override int Size {
			get {
				int len = 0;
				for(int i = 0; i < _racks.Count; ++i) {
					len += _racks[i].Size;
				}
				// 4 + 1 + 2 fixed bytes; an empty rack list leaves Size at 7.
				len += 7;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt32(_upgrade_tm);
			ps.WriteByte(_upgrade_tms);
			ps.WriteUInt16((UInt16)_racks.Count);
			for(int i = 0; i < _racks.Count; ++i) {
				_racks[i].Pack(ps);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_upgrade_tm = ps.ReadUInt32();
				_upgrade_tms = ps.ReadByte();
				UInt16 n = ps.ReadUInt16();
				for(UInt16 i = 0; i < n; ++i) {
					Rack e = new Rack();
					// A rack failing to unpack stops the loop and returns false with earlier racks
					// kept.
					if(!e.Unpack(ps)) {
						return false;
					}
					_racks.Add(e);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
