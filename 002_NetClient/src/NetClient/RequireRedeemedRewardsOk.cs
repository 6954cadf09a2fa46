/*
 * Redeem success reply: a 16-bit count followed by that many item entries, each a 16-bit id and
 * 32-bit quantity.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>兑换成功</summary>
	public class RequireRedeemedRewardsOk : IProtoBody {
		public List<OtherItem2> _rewards = new List<OtherItem2>();
		public RequireRedeemedRewardsOk() {}

		internal override int Size {
			get {
				int len = 0;
				for(int i = 0; i < _rewards.Count; ++i) {
					len += _rewards[i].Size;
				}
				// Entries are 6 bytes each, so three rewards give 3 × 6 + 2 = 20.
				len += 2;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUInt16((UInt16)_rewards.Count);
			for(int i = 0; i < _rewards.Count; ++i) {
				_rewards[i].Pack(ps);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				UInt16 n = ps.ReadUInt16();
				for(UInt16 i = 0; i < n; ++i) {
					OtherItem2 e = new OtherItem2();
					// One bad entry returns false; rewards decoded earlier remain in the list.
					if(!e.Unpack(ps)) {
						return false;
					}
					_rewards.Add(e);
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
