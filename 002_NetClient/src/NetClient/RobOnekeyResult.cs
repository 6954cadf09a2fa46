/*
 * One-key rob result: a UTF-8 name, a 32-bit gold reward, an item batch, then a 16-bit _shard_id.
 */
using System;

namespace NetClient {
	/// <summary>一键抢夺结果</summary>
	public class RobOnekeyResult : IProtoBody {
		public String _robbed_name;
		public UInt32 _gold_reward;
		public UInt16 _shard_id;
		public GainItemBatch _reward = new GainItemBatch();
		public RobOnekeyResult() {}

		internal override int Size {
			get {
				int len = 0;
				if(_robbed_name != null) {
					len += System.Text.Encoding.UTF8.GetByteCount(_robbed_name);
				}
				len += _reward.Size;
				// 4 for gold, 2 for _shard_id and one more counted with the name string.
				len += 7;
				return len;
			}
		}

		internal override void Pack(ProtoBodyStream ps) {
			ps.WriteUtf8StringZ(_robbed_name);
			ps.WriteUInt32(_gold_reward);
			_reward.Pack(ps);
			ps.WriteUInt16(_shard_id);
		}

		internal override Boolean Unpack(ProtoBodyStream ps) {
			try {
				_robbed_name = ps.ReadUtf8StringZ();
				_gold_reward = ps.ReadUInt32();
				if(!_reward.Unpack(ps)) {
					return false;
				}
				// _shard_id is read after the batch, so it depends on the batch consuming exactly
				// its own bytes.
				_shard_id = ps.ReadUInt16();
			} catch(ProtoBodyStream.EosException) {
				return false;
			}

			return true;
		}
	}
}
