/*
 * Returns a counted list of GoodsState records: a UInt16 count, then each record packed by its own
 * Pack. Size sums every record's Size plus the count prefix.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	public class ChargeQueryGoodsInfoOk : IProtoBody {

		public List<GoodsState> _goods_state = new List<GoodsState>();



		public ChargeQueryGoodsInfoOk() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				for(int i = 0; i < _goods_state.Count; i++) {
					body_size += _goods_state[i].Size;
				}
				// The 2 is the count prefix, so an empty list encodes as just these two bytes.
				body_size += 2;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_goods_state.Count);
			for(int i = 0; i < _goods_state.Count; i++) {
				_goods_state[i].Pack(ps);
			}
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				ushort _goods_state_count = ps.ReadUInt16();
				for(int i = 0; i < _goods_state_count; i++) {
					GoodsState val = new GoodsState();
					// Returning false here leaves the entries already decoded in _goods_state.
					if(!val.Unpack(ps)) {
						return false;
					}
					_goods_state.Add(val);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
