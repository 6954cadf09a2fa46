/*
 * Holds a 32-bit _remain_seconds value followed by a count-prefixed list of OtherItem costs; Size
 * sums each cost's own size and adds the fixed part.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class ShardFreeWarOk :
		IProtoBody
	{
		public uint _remain_seconds;
		public List<OtherItem> _cost = new List<OtherItem>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				for (int _cost_i = 0; _cost_i <_cost.Count; ++_cost_i)
				{
					size += _cost[_cost_i].Size;
				}
				// Six is the 4-byte seconds value plus the 2-byte list count.
				size += 6;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt32(_remain_seconds);
			ps.WriteUInt16((ushort)_cost.Count);
			for (int _cost_i = 0; _cost_i <_cost.Count; ++_cost_i)
			{
				_cost[_cost_i].Pack(ps);
			}
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_remain_seconds = ps.ReadUInt32();
				ushort _cost_size = ps.ReadUInt16();
				for (int _cost_i = 0; _cost_i <_cost_size; ++_cost_i)
				{
					OtherItem _cost_val = new OtherItem();
					// On a false return, _remain_seconds and any costs already added stay set, so
					// the object is left half-filled.
					if (!_cost_val.Unpack(ps))
					{ return false; }
					_cost.Add(_cost_val);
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
