/*
 * Encodes one 16-bit item id as a two-byte body; Size is fixed at 2, and Unpack returns false if
 * the read throws ProtoBodyStream.EosException.
 */
namespace NetClient
{
	public class ShardCompose :
		IProtoBody
	{
		public ushort _item_id;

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
			ps.WriteUInt16(_item_id);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_item_id = ps.ReadUInt16();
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
