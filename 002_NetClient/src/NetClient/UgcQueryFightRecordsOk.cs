/*
 * Encodes a list of strings as a UInt16 count followed by each string written with
 * WriteUtf8StringZ. Unpack reads the same layout and appends each string to _recs.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQueryFightRecordsOk : IProtoBody
    {
        public List<String> _recs = new List<String>();

        public UgcQueryFightRecordsOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _recs.Count; i++)
                {
                    size += System.Text.Encoding.UTF8.GetByteCount(_recs[i]);
                }
                // Size counts one extra byte per string on top of its UTF-8 bytes, which matches
                // each string's terminator. For example, "ab" and "c" give 3 UTF-8 bytes + 2 + 2 =
                // 7.
                size += _recs.Count;
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((UInt16)_recs.Count);
            for (int i = 0; i < _recs.Count; i++)
            {
                ps.WriteUtf8StringZ(_recs[i]);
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
                    // If the stream runs out partway through, the caught EosException makes Unpack
                    // return false, and the strings read before that point stay in _recs.
                    _recs.Add(ps.ReadUtf8StringZ());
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
