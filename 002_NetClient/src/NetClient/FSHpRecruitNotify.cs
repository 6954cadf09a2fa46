/*
 * Wraps a list of FSHpRecruitRecord entries as a protocol body made of a 2-byte count followed by
 * each record's own encoding. Size, Pack and Unpack hand the per-record work to FSHpRecruitRecord.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSHpRecruitNotify : IProtoBody
    {
        public List<FSHpRecruitRecord> _records = new List<FSHpRecruitRecord>();


        public FSHpRecruitNotify()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
                for (int i = 0; i < _records.Count; ++i)
                {
					size += _records[i].Size;
                }
				// Two bytes hold the count, so with 6-byte records, three entries give 3*6 + 2 =
				// 20.
				size += 2;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16((ushort)_records.Count);
			for (int i = 0; i < _records.Count; ++i)
			{
			_records[i].Pack(ps);
			}
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				var x = new FSHpRecruitRecord();
				// A record that fails to decode ends the whole read with false, and records
				// already added stay in _records.
				if (!x.Unpack(ps))
				{
				return false;
                }
				_records.Add(x);
				}
			}
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
