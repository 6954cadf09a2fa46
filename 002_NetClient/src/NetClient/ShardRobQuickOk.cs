/*
 * Two bools and a 32-bit gold value followed by a GainItemBatch. Size is the batch size plus 6
 * (1+1+4), and the batch is packed and unpacked last.
 */
namespace NetClient
{
	public class ShardRobQuickOk :
		IProtoBody
	{
		public bool _fight_win;
		public bool _rob_success;
		public uint _gold_reward;
		public GainItemBatch _reward = new GainItemBatch();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += _reward.Size;
				size += 6;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteBool(_fight_win);
			ps.WriteBool(_rob_success);
			ps.WriteUInt32(_gold_reward);
			_reward.Pack(ps);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_fight_win = ps.ReadBool();
				_rob_success = ps.ReadBool();
				_gold_reward = ps.ReadUInt32();
				// If the batch fails to unpack, both flags and the gold value are already set.
				if (!_reward.Unpack(ps))
				{ return false; }
			}
			catch( ProtoBodyStream.EosException )
			{
				return false;
			}
			return true;
		}

		#endregion
	}
}
