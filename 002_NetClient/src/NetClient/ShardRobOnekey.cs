/*
 * Three-byte body: a 16-bit hallows id followed by a one-byte bool flag, written and read in that
 * order.
 */
namespace NetClient
{
	public class ShardRobOnekey :
		IProtoBody
	{
		public ushort _hallows_id;
		public bool _use_vigour_dan;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				// 2 bytes for the id plus 1 for the bool.
				size += 3;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt16(_hallows_id);
			ps.WriteBool(_use_vigour_dan);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_hallows_id = ps.ReadUInt16();
				_use_vigour_dan = ps.ReadBool();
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
