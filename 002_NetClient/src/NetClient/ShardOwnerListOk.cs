/*
 * Carries a count-prefixed list of OtherItem entries in _shard. Pack writes the 16-bit count and
 * then each entry, and Unpack reads them back in the same order.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class ShardOwnerListOk :
		IProtoBody
	{
		public List<OtherItem> _shard = new List<OtherItem>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				for (int _shard_i = 0; _shard_i <_shard.Count; ++_shard_i)
				{
					size += _shard[_shard_i].Size;
				}
				// The 2 is the count prefix; three entries of 6 bytes each would give 18+2 = 20.
				size += 2;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt16((ushort)_shard.Count);
			for (int _shard_i = 0; _shard_i <_shard.Count; ++_shard_i)
			{
				_shard[_shard_i].Pack(ps);
			}
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				ushort _shard_size = ps.ReadUInt16();
				for (int _shard_i = 0; _shard_i <_shard_size; ++_shard_i)
				{
					OtherItem _shard_val = new OtherItem();
					if (!_shard_val.Unpack(ps))
					{ return false; }
					_shard.Add(_shard_val);
				}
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
