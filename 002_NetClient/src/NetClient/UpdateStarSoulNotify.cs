/*
 * Carries a list of StarSoul2 records as a message body. Pack writes a 16-bit element count
 * followed by each record's own Pack output. Unpack reads the count, unpacks that many records and
 * appends them to _star_souls, and Size sums each record's Size plus the count field.
 */
using System;
using System.Collections.Generic;


namespace NetClient
{
    public class UpdateStarSoulNotify : IProtoBody
    {
        public List<StarSoul2> _star_souls = new List<StarSoul2>();

        public UpdateStarSoulNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _star_souls.Count; ++i)
                {
                    size += _star_souls[i].Size;
                }
                // Example: four records of 6 bytes each give 24 + 2 = 26.
                size += 2; // _star_souls.Count
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // The count goes on the wire as 16 bits, and Unpack reads back exactly that many
            // records.
            ps.WriteUInt16((ushort)_star_souls.Count);
            for (int i = 0; i < _star_souls.Count; ++i)
            {
                _star_souls[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            // _star_souls is appended to and never cleared here, so Unpack expects a fresh
            // instance.
            try
            {
                ushort size_of__star_souls = ps.ReadUInt16();
                for (int i = 0; i < size_of__star_souls; ++i)
                {
                    StarSoul2 tmp_star_souls = new StarSoul2();
                    if (!tmp_star_souls.Unpack(ps))
                    {
                        // A record that fails to unpack ends the call; the records already added
                        // stay in the list.
                        return false;
                    }
                    _star_souls.Add(tmp_star_souls);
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
