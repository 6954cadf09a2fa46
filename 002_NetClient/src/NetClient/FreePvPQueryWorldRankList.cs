/*
 * Requests one page of the world ranking as a UInt32 page number followed by a one-byte page size;
 * Size is 4 + 1 = 5.
 */
using System;

namespace NetClient
{
    public class FreePvPQueryWorldRankList : IProtoBody
    {
        public UInt32 _page;
        /// <summary>
        /// As a byte, the page size sent is limited to 0 to 255.
        /// </summary>
        public byte _page_size;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 4; // _page
                size += 1; // _page_size

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_page);
            ps.WriteByte(_page_size);
        }

        /// <summary>
        /// Returns false on EosException; _page may already be overwritten when the _page_size read
        /// fails.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _page = ps.ReadUInt32();
                _page_size = ps.ReadByte();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
