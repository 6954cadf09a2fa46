/*
 * Four-byte body: a 16-bit goods id followed by a 16-bit times count, read and written in that
 * order.
 */
namespace NetClient
{
	public class ShopBuy :
		IProtoBody
	{
		public ushort _goods_id;
		public ushort _times;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 4;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt16(_goods_id);
			ps.WriteUInt16(_times);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_goods_id = ps.ReadUInt16();
				_times = ps.ReadUInt16();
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
