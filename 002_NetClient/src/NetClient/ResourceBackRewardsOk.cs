/*
 * Claim reply made of two item batches, consumed then rewarded, whose sizes and encoding come
 * entirely from GainItemBatch.
 */
using System;

namespace NetClient {
	/// <summary>领取找回奖励成功</summary>
	public class ResourceBackRewardsOk : IProtoBody {
		public GainItemBatch _consumes = new GainItemBatch();
		public GainItemBatch _rewards = new GainItemBatch();
		public ResourceBackRewardsOk() {}

		internal override int Size {
			get {
				int len = 0;
				len += _consumes.Size;
				len += _rewards.Size;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			_consumes.Pack(ps);
			_rewards.Pack(ps);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				// Each batch reports its own failure; _rewards is not read if _consumes fails.
				if(!_consumes.Unpack(ps)) {
					return false;
				}
				if(!_rewards.Unpack(ps)) {
					return false;
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
