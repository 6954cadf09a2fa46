/*
 * Shop rack: an index byte, then a 16-bit count and that many goods entries, nested inside the
 * shop reply's rack list.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>商店货架</summary>
	public class Rack : IProtoBody {
		public Byte _idx;
		public List<Goods> _goods = new List<Goods>();
		public Rack() {}

		internal override int Size {
			get {
				int len = 0;
				for(int i = 0; i < _goods.Count; ++i) {
					len += _goods[i].Size;
				}
				// 1 for _idx plus 2 for the count; goods add their own Size.
				len += 3;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteByte(_idx);
			ps.WriteUInt16((UInt16)_goods.Count);
			for(int i = 0; i < _goods.Count; ++i) {
				_goods[i].Pack(ps);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_idx = ps.ReadByte();
				UInt16 n = ps.ReadUInt16();
				for(UInt16 i = 0; i < n; ++i) {
					Goods e = new Goods();
					// Failure of any goods entry fails the rack, which in turn fails the enclosing
					// shop reply.
					if(!e.Unpack(ps)) {
						return false;
					}
					_goods.Add(e);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
