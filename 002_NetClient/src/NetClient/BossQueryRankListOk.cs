/*
 * Encodes the caller's own rank and damage, then a counted list of BossRankInfo entries. Unpack
 * reads the fields in exactly the order Pack writes them.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	public class BossQueryRankListOk : IProtoBody {

		public ushort _my_rank;
		public uint _my_hurt;
		public List<BossRankInfo> _rank_infos = new List<BossRankInfo>();



		public BossQueryRankListOk() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				for(int i = 0; i < _rank_infos.Count; i++) {
					body_size += _rank_infos[i].Size;
				}
				// 8 fixed bytes: 2 for _my_rank, 4 for _my_hurt and 2 for the list count.
				body_size += 8;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_my_rank);
			ps.WriteUInt32(_my_hurt);
			ps.WriteUInt16((ushort)_rank_infos.Count);
			for(int i = 0; i < _rank_infos.Count; i++) {
				_rank_infos[i].Pack(ps);
			}
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				_my_rank = ps.ReadUInt16();
				_my_hurt = ps.ReadUInt32();
				// Items are appended to whatever _rank_infos already holds, because the list is
				// not cleared before decoding.
				ushort _rank_infos_count = ps.ReadUInt16();
				for(int i = 0; i < _rank_infos_count; i++) {
					BossRankInfo val = new BossRankInfo();
					if(!val.Unpack(ps)) {
						return false;
					}
					_rank_infos.Add(val);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
