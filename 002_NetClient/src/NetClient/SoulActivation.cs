/*
 * Two-byte body with just a 16-bit soul id. Size is fixed, and Unpack returns false if the read
 * throws ProtoBodyStream.EosException.
 */
namespace NetClient
{
	public class SoulActivation :
		IProtoBody
	{
		public ushort _soul_id;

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
			ps.WriteUInt16(_soul_id);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_soul_id = ps.ReadUInt16();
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
