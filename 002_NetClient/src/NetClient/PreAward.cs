/*
 * Award-announcement body: a 16-bit id, a type byte, then a 16-bit count and that many award
 * entries, each encoded by its own type.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>预发奖励消息</summary>
	public class PreAward : IProtoBody {
		public UInt16 _id;
		public Byte _etype;
		public List<MulitOtherItem> _awards = new List<MulitOtherItem>();
		public PreAward() {}

		internal override int Size {
			get {
				int len = 0;
				for(int i = 0; i < _awards.Count; ++i) {
					len += _awards[i].Size;
				}
				// 2 for the id, 1 for the type and 2 for the count prefix.
				len += 5;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16(_id);
			ps.WriteByte(_etype);
			ps.WriteUInt16((UInt16)_awards.Count);
			for(int i = 0; i < _awards.Count; ++i) {
				_awards[i].Pack(ps);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_id = ps.ReadUInt16();
				_etype = ps.ReadByte();
				UInt16 n = ps.ReadUInt16();
				for(UInt16 i = 0; i < n; ++i) {
					MulitOtherItem e = new MulitOtherItem();
					// A failed entry returns false at once, leaving _id, _etype and earlier awards
					// already set.
					if(!e.Unpack(ps)) {
						return false;
					}
					_awards.Add(e);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
