/*
 * Two-byte body holding an item id and a quantity, one byte each, written and read in that order;
 * Size is the constant 2.
 */
namespace NetClient
{
	public class ShardFreeWar :
		IProtoBody
	{
		public byte _item_id;
		public byte _quantity;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteByte(_item_id);
			ps.WriteByte(_quantity);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_item_id = ps.ReadByte();
				_quantity = ps.ReadByte();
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
