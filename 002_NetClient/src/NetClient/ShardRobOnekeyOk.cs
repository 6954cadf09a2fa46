/*
 * Holds a stop code, a 32-bit vigour value and two count-prefixed lists: OtherItem costs, then
 * RobOnekeyResult results. Pack writes each list's 16-bit count right before its entries. Unpack
 * must see them in the same order, because it reads the second count only after every cost entry
 * is consumed.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class ShardRobOnekeyOk :
		IProtoBody
	{
		public byte _stop_code;
		public uint _cur_vigour;
		public List<OtherItem> _cost = new List<OtherItem>();
		public List<RobOnekeyResult> _result = new List<RobOnekeyResult>();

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
				for (int _result_i = 0; _result_i <_result.Count; ++_result_i)
				{
					size += _result[_result_i].Size;
				}
				// Nine is 1 (stop code) + 4 (vigour) + 2 + 2 for the two list counts, so with both
				// lists empty the body is 9 bytes.
				size += 9;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteByte(_stop_code);
			ps.WriteUInt32(_cur_vigour);
			ps.WriteUInt16((ushort)_cost.Count);
			for (int _cost_i = 0; _cost_i <_cost.Count; ++_cost_i)
			{
				_cost[_cost_i].Pack(ps);
			}
			ps.WriteUInt16((ushort)_result.Count);
			for (int _result_i = 0; _result_i <_result.Count; ++_result_i)
			{
				_result[_result_i].Pack(ps);
			}
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_stop_code = ps.ReadByte();
				_cur_vigour = ps.ReadUInt32();
				ushort _cost_size = ps.ReadUInt16();
				for (int _cost_i = 0; _cost_i <_cost_size; ++_cost_i)
				{
					OtherItem _cost_val = new OtherItem();
					if (!_cost_val.Unpack(ps))
					{ return false; }
					_cost.Add(_cost_val);
				}
				ushort _result_size = ps.ReadUInt16();
				for (int _result_i = 0; _result_i <_result_size; ++_result_i)
				{
					RobOnekeyResult _result_val = new RobOnekeyResult();
					// A failed result entry returns false after all costs and any earlier results
					// have already been added.
					if (!_result_val.Unpack(ps))
					{ return false; }
					_result.Add(_result_val);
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
