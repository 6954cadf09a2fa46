/*
 * Three-byte body: a 16-bit hero id followed by a one-byte effect id. Size is 2+1, and Unpack
 * returns false on a ProtoBodyStream.EosException.
 */
namespace NetClient
{
	public class StarSoulEffect :
		IProtoBody
	{
		public ushort _hero_id;
		public byte _effect_id;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 3;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_effect_id);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_hero_id = ps.ReadUInt16();
				_effect_id = ps.ReadByte();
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
