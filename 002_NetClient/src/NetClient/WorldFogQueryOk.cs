/*
 * Carries a list of strings as a message body. Pack writes a 16-bit count and then each string as
 * zero-terminated UTF-8. Unpack reads the count and appends that many strings to _fog_data_set,
 * and Size adds each string's UTF-8 byte count, its terminator and the count field.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace NetClient
{
    public class WorldFogQueryOk : IProtoBody
    {
        public List<string> _fog_data_set = new List<string>();

        public WorldFogQueryOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _fog_data_set.Count; ++i)
                {
                    size += Encoding.UTF8.GetByteCount(_fog_data_set[i]);
                }
                // Example: the strings "ab" and "c" give 3 bytes of text + 2 terminators + 2 = 7.
                size += _fog_data_set.Count; // string terminators
                size += 2; // _fog_data_set.Count
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The count goes on the wire as 16 bits, and Unpack reads back exactly that many
            // strings.
            ps.WriteUInt16((ushort)_fog_data_set.Count);
            for (int i = 0; i < _fog_data_set.Count; ++i)
            {
                ps.WriteUtf8StringZ(_fog_data_set[i]);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // _fog_data_set is appended to and never cleared here, so Unpack expects a fresh
                // instance.
                ushort size_of__fog_data_set = ps.ReadUInt16();
                for (int i = 0; i < size_of__fog_data_set; ++i)
                {
                    _fog_data_set.Add(ps.ReadUtf8StringZ());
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
