/*
 * One-key claim reply: a consumed batch, a rewarded batch, then a 16-bit count and that many
 * 16-bit ids in _not_backs.
 */
using System;
using System.Collections.Generic;

namespace NetClient {
	/// <summary>一键领取成功</summary>
	public class ResourceBackRewardsOneKeyOk : IProtoBody {
		public GainItemBatch _consumes = new GainItemBatch();
		public GainItemBatch _rewards = new GainItemBatch();
		public List<UInt16> _not_backs = new List<UInt16>();
		public ResourceBackRewardsOneKeyOk() {}

		internal override int Size {
			get {
				int len = 0;
				len += _consumes.Size;
				len += _rewards.Size;
				// Each id in _not_backs is 2 bytes and the trailing 2 is its count, e.g. three ids
				// add 6 + 2 = 8 to the batch sizes.
				len += _not_backs.Count * 2;
				len += 2;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			_consumes.Pack(ps);
			_rewards.Pack(ps);
			ps.WriteUInt16((UInt16)_not_backs.Count);
			for(int i = 0; i < _not_backs.Count; ++i) {
				ps.WriteUInt16(_not_backs[i]);
			}
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				// The batches are decoded before the id list, so the order must match Pack.
				if(!_consumes.Unpack(ps)) {
					return false;
				}
				if(!_rewards.Unpack(ps)) {
					return false;
				}
				UInt16 n = ps.ReadUInt16();
				for(UInt16 i = 0; i < n; ++i) {
					_not_backs.Add(ps.ReadUInt16());
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
