/*
 * Rank-detail response: a 16-bit count then that many hero records, whose sizes and encoding come
 * from the record type's own members.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>详情查看成功</summary>
	public class PowerQueryRankDetailOk : IProtoBody {
		public List<HeroInfo3> _heros = new List<HeroInfo3>();
		public PowerQueryRankDetailOk() {}

		internal override int Size {
			get {
				int len = 0;
				for(int i = 0; i < _heros.Count; ++i) {
					len += _heros[i].Size;
				}
				len += 2;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((UInt16)_heros.Count);
			for(int i = 0; i < _heros.Count; ++i) {
				_heros[i].Pack(ps);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				UInt16 n = ps.ReadUInt16();
				// Entries are appended, so any heroes already in the list stay ahead of the
				// decoded ones.
				for(UInt16 i = 0; i < n; ++i) {
					HeroInfo3 e = new HeroInfo3();
					if(!e.Unpack(ps)) {
						return false;
					}
					_heros.Add(e);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
