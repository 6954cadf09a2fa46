/*
 * Four-byte body of two 16-bit values, shard id then value. Pack and Unpack use that order, and
 * Unpack returns false if either read throws ProtoBodyStream.EosException.
 */
namespace NetClient
{
	public class ShardRobbedNotify :
		IProtoBody
	{
		public ushort _shard_id;
		public ushort _value;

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
			ps.WriteUInt16(_shard_id);
			ps.WriteUInt16(_value);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_shard_id = ps.ReadUInt16();
				_value = ps.ReadUInt16();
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
