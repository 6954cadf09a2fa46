/*
 * Carries a list of HeroPowerInfo records as a message body. Pack writes a 16-bit element count
 * followed by each record's own Pack output. Unpack reads the count, then unpacks that many
 * records and appends them to _data, and Size adds up each record's Size plus the count field.
 */
using System;
using System.Collections.Generic;


namespace NetClient
{
    public class UpdateHeroPowerNotify : IProtoBody
    {
        public List<HeroPowerInfo> _data = new List<HeroPowerInfo>();

        public UpdateHeroPowerNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _data.Count; ++i)
                {
                    size += _data[i].Size;
                }
                // Example: three records of 10 bytes each give 30 + 2 = 32.
                size += 2; // _data.Count
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The count goes on the wire as 16 bits, and Unpack reads exactly that many records
            // back.
            ps.WriteUInt16((ushort)_data.Count);
            for (int i = 0; i < _data.Count; ++i)
            {
                _data[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            // Records are appended and _data is never cleared here, so Unpack expects a fresh
            // instance.
            try
            {
                ushort size_of__data = ps.ReadUInt16();
                for (int i = 0; i < size_of__data; ++i)
                {
                    HeroPowerInfo tmp_data = new HeroPowerInfo();
                    if (!tmp_data.Unpack(ps))
                    {
                        // A record that fails to unpack ends the call; records already added stay
                        // in _data.
                        return false;
                    }
                    _data.Add(tmp_data);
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
