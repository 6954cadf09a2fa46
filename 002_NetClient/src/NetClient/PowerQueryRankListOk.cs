/*
 * Ranking response: the caller's own 16-bit rank and 32-bit power, then a 16-bit count and that
 * many ranking entries, in that order on the wire.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>战力排行查看成功</summary>
	public class PowerQueryRankListOk : IProtoBody {
		public UInt16 _my_rank;
		public UInt32 _my_power;
		public List<PowerRankInfo> _rank_infos = new List<PowerRankInfo>();
		public PowerQueryRankListOk() {}

		internal override int Size {
			get {
				int len = 0;
				for(int i = 0; i < _rank_infos.Count; ++i) {
					len += _rank_infos[i].Size;
				}
				// 2 for my rank, 4 for my power and 2 for the count; entries add their own Size,
				// e.g. two entries named "a" and "bc" give 8 + 11 + 12 = 31.
				len += 8;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_my_rank);
			ps.WriteUInt32(_my_power);
			ps.WriteUInt16((UInt16)_rank_infos.Count);
			for(int i = 0; i < _rank_infos.Count; ++i) {
				_rank_infos[i].Pack(ps);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_my_rank = ps.ReadUInt16();
				_my_power = ps.ReadUInt32();
				UInt16 n = ps.ReadUInt16();
				for(UInt16 i = 0; i < n; ++i) {
					PowerRankInfo e = new PowerRankInfo();
					if(!e.Unpack(ps)) {
						return false;
					}
					_rank_infos.Add(e);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
