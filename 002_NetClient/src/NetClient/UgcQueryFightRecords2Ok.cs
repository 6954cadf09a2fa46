/*
 * Carries a count-prefixed list of UgcFightRecord entries. Pack writes a UInt16 count and then
 * each record, Unpack reads the same layout back, and Size predicts how many bytes Pack will
 * produce. All three must follow the same layout, or the stream loses its place for whatever is
 * read after this body.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQueryFightRecords2Ok : IProtoBody
    {
        public List<UgcFightRecord> _recs = new List<UgcFightRecord>();

        public UgcQueryFightRecords2Ok()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _recs.Count; i++)
                {
                    size += _recs[i].Size;
                }
                // The 2 bytes are the UInt16 count that Pack writes first. For example, three
                // records of 10 bytes each give 32.
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((UInt16)_recs.Count);
            for (int i = 0; i < _recs.Count; i++)
            {
                _recs[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 cnt;
                cnt = ps.ReadUInt16();
                for (int i = 0; i < cnt; i++)
                {
                    UgcFightRecord info = new UgcFightRecord();
                    // If one record fails to decode, Unpack stops at once, and the records already
                    // added stay in _recs.
                    if (!info.Unpack(ps))
                        return false;
                    _recs.Add(info);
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
