/*
 * Four-byte body: a 16-bit soul id followed by a 16-bit hero id. Swapping the read or write order
 * would swap the two ids on the other side.
 */
namespace NetClient
{
	public class SoulUnfix :
		IProtoBody
	{
		public ushort _soul_id;
		public ushort _hero_id;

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
			ps.WriteUInt16(_soul_id);
			ps.WriteUInt16(_hero_id);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_soul_id = ps.ReadUInt16();
				_hero_id = ps.ReadUInt16();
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
