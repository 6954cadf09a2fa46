/*
 * Three-byte body: a 16-bit soul id and then a one-byte _times, so _times ranges from 0 to 255;
 * Size is 2+1.
 */
namespace NetClient
{
	public class SoulUpgrade :
		IProtoBody
	{
		public ushort _soul_id;
		public byte _times;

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
			ps.WriteUInt16(_soul_id);
			ps.WriteByte(_times);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_soul_id = ps.ReadUInt16();
				_times = ps.ReadByte();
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
