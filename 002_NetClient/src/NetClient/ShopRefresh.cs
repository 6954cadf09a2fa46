/*
 * Two-byte body holding only a 16-bit shop id. Size is constant, and Unpack returns false if the
 * read throws ProtoBodyStream.EosException.
 */
namespace NetClient
{
	public class ShopRefresh :
		IProtoBody
	{
		public ushort _shop_id;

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
			ps.WriteUInt16(_shop_id);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_shop_id = ps.ReadUInt16();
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
