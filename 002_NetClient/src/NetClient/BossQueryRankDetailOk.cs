/*
 * Carries a list of HeroInfo3 records. On the wire this is a 16-bit count followed by each
 * record's own encoding, and Size, Pack and Unpack all walk that same layout.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	public class BossQueryRankDetailOk : IProtoBody {

		public List<HeroInfo3> _heros = new List<HeroInfo3>();



		public BossQueryRankDetailOk() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				for(int i = 0; i < _heros.Count; i++) {
					body_size += _heros[i].Size;
				}
				// The 2 bytes are the UInt16 count prefix that Pack writes before the records.
				body_size += 2;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_heros.Count);
			for(int i = 0; i < _heros.Count; i++) {
				_heros[i].Pack(ps);
			}
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				ushort _heros_count = ps.ReadUInt16();
				for(int i = 0; i < _heros_count; i++) {
					HeroInfo3 val = new HeroInfo3();
					// A failing nested record stops decoding at once, and any records decoded
					// before it stay in _heros.
					if(!val.Unpack(ps)) {
						return false;
					}
					_heros.Add(val);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
