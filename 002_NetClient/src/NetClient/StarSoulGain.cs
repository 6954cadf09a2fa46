/*
 * One-byte body holding only _times, so it ranges from 0 to 255. Size is 1, and a read that throws
 * makes Unpack return false.
 */
namespace NetClient
{
	public class StarSoulGain :
		IProtoBody
	{
		public byte _times;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 1;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteByte(_times);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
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
