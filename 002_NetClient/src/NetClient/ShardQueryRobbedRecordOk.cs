/*
 * Holds a count-prefixed list of RobbedRecord entries. Size sums the records plus two count bytes,
 * Pack writes the count and then the records, and Unpack appends one new RobbedRecord per counted
 * entry.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class ShardQueryRobbedRecordOk :
		IProtoBody
	{
		public List<RobbedRecord> _record = new List<RobbedRecord>();

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				for (int _record_i = 0; _record_i <_record.Count; ++_record_i)
				{
					size += _record[_record_i].Size;
				}
				size += 2;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteUInt16((ushort)_record.Count);
			for (int _record_i = 0; _record_i <_record.Count; ++_record_i)
			{
				_record[_record_i].Pack(ps);
			}
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				ushort _record_size = ps.ReadUInt16();
				// A zero count leaves the list as it was and returns true. A stream exception or a
				// failed record returns false, and records read before it are kept.
				for (int _record_i = 0; _record_i <_record_size; ++_record_i)
				{
					RobbedRecord _record_val = new RobbedRecord();
					if (!_record_val.Unpack(ps))
					{ return false; }
					_record.Add(_record_val);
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
