/*
 * A one-byte stop code, a 32-bit vigour value and a count-prefixed list of RobRepeatResult
 * entries. Unpack reads the two header fields, then the count, then one result per count.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class ShardRobRepeatOk :
		IProtoBody
	{
		public byte _stop_code;
		public uint _cur_vigour;
		public List<RobRepeatResult> _result = new List<RobRepeatResult>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				for (int _result_i = 0; _result_i <_result.Count; ++_result_i)
				{
					size += _result[_result_i].Size;
				}
				// Seven is 1+4 for the header fields plus 2 for the list count.
				size += 7;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteByte(_stop_code);
			ps.WriteUInt32(_cur_vigour);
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
				ushort _result_size = ps.ReadUInt16();
				// Results are appended, so an instance that already holds results would end up
				// with both sets.
				for (int _result_i = 0; _result_i <_result_size; ++_result_i)
				{
					RobRepeatResult _result_val = new RobRepeatResult();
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
