using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>
	/// Returns a counted list of GoodsFlag records: a UInt16 count, then each record packed by its
	/// own Pack. Size sums every record's Size plus the count prefix.
	/// </summary>
	public class ChargeQueryShopInfoOk : IProtoBody {

		public List<GoodsFlag> _goods_flags = new List<GoodsFlag>();



		public ChargeQueryShopInfoOk() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				for(int i = 0; i < _goods_flags.Count; i++) {
					body_size += _goods_flags[i].Size;
				}
				// The 2 is the count prefix, so an empty list encodes as just these two bytes.
				body_size += 2;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((ushort)_goods_flags.Count);
			for(int i = 0; i < _goods_flags.Count; i++) {
				_goods_flags[i].Pack(ps);
			}
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
				ushort _goods_flags_count = ps.ReadUInt16();
				for(int i = 0; i < _goods_flags_count; i++) {
					GoodsFlag val = new GoodsFlag();
					// Returning false here leaves the entries already decoded in _goods_flags.
					if(!val.Unpack(ps)) {
						return false;
					}
					_goods_flags.Add(val);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}
			return true;
		}

	}
}
