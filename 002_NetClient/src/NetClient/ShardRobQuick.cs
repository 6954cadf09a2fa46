/*
 * Nine-byte body: a 32-bit id, a 16-bit hallows id, a one-byte shard index and a 16-bit shard id,
 * in that order. Size is 4+2+1+2, and Unpack returns false on a stream exception.
 */
namespace NetClient
{
	public class ShardRobQuick :
		IProtoBody
	{
		public uint _id;
		public ushort _hallows_id;
		public byte _shard_idx;
		public ushort _shard_id;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 9;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt32(_id);
			ps.WriteUInt16(_hallows_id);
			ps.WriteByte(_shard_idx);
			ps.WriteUInt16(_shard_id);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_id = ps.ReadUInt32();
				_hallows_id = ps.ReadUInt16();
				_shard_idx = ps.ReadByte();
				_shard_id = ps.ReadUInt16();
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
