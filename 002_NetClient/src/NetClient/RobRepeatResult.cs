/*
 * Repeat-rob result: a success flag, a 32-bit gold reward, then an item batch encoded by
 * GainItemBatch.
 */
using System;

namespace NetClient {
	/// <summary>抢夺重复按钮</summary>
	public class RobRepeatResult : IProtoBody {
		public Boolean _rob_success;
		public UInt32 _gold_reward;
		public GainItemBatch _reward = new GainItemBatch();
		public RobRepeatResult() {}

		internal override int Size {
			get {
				int len = 0;
				len += _reward.Size;
				// 1 for the flag plus 4 for the gold; the batch adds its own Size.
				len += 5;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteBool(_rob_success);
			ps.WriteUInt32(_gold_reward);
			_reward.Pack(ps);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_rob_success = ps.ReadBool();
				_gold_reward = ps.ReadUInt32();
				if(!_reward.Unpack(ps)) {
					return false;
				}
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
