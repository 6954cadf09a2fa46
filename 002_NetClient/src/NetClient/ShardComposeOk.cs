/*
 * Packs a GainItemBatch followed by a count-prefixed list of OtherItem costs. Unpack mirrors that
 * order and stops with false on the first nested failure or stream exception.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class ShardComposeOk :
		IProtoBody
	{
		public GainItemBatch _gain = new GainItemBatch();
		public List<OtherItem> _cost = new List<OtherItem>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				size += _gain.Size;
				for (int _cost_i = 0; _cost_i <_cost.Count; ++_cost_i)
				{
					size += _cost[_cost_i].Size;
				}
				// The 2 is the 16-bit cost count; the batch and each cost entry report their own
				// sizes.
				size += 2;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			_gain.Pack(ps);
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
				if (!_gain.Unpack(ps))
				{ return false; }
				ushort _cost_size = ps.ReadUInt16();
				// Entries are appended to whatever the list already holds, so unpack into a fresh
				// instance to avoid mixing old and new costs.
				for (int _cost_i = 0; _cost_i <_cost_size; ++_cost_i)
				{
					OtherItem _cost_val = new OtherItem();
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
