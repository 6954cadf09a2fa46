/*
 * Wraps one GainItemBatch and hands Size, Pack and Unpack to it unchanged.
 */
namespace NetClient {
	public class ChapterStarRewardOk : IProtoBody {

		/// <summary>
		/// Created up front so Size and Pack always have a reward to work on, and Unpack fills this
		/// same instance.
		/// </summary>
		public GainItemBatch _reward = new GainItemBatch();



		public ChapterStarRewardOk() {
		}



		override
		internal int Size {
			get {
				int body_size = 0;
				body_size += _reward.Size;
				return body_size;
			}
		}

		override
		internal void Pack(ProtoBodyStream ps) {
			_reward.Pack(ps);
		}

		override
		internal bool Unpack(ProtoBodyStream ps) {
			try {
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
