/*
 * A one-byte level and a 32-bit exp followed by a CostItemBatch. Size is the batch's size plus 5
 * (1+4), and the batch is packed and read last.
 */
namespace NetClient
{
	public class SoulUpgradeOk :
		IProtoBody
	{
		public byte _level;
		public uint _exp;
		public CostItemBatch _cost = new CostItemBatch();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += _cost.Size;
				size += 5;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteByte(_level);
			ps.WriteUInt32(_exp);
			_cost.Pack(ps);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_level = ps.ReadByte();
				_exp = ps.ReadUInt32();
				if (!_cost.Unpack(ps))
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
