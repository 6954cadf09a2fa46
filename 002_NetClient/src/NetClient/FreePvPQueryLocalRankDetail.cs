/*
 * Requests detail for one rank, sent as a single UInt16; Size is fixed at 2 bytes.
 */
using System;

namespace NetClient
{
    public class FreePvPQueryLocalRankDetail : IProtoBody
    {
        public UInt16 _rank;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 2; // _rank

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_rank);
        }

        /// <summary>
        /// Returns false if ReadUInt16 throws ProtoBodyStream.EosException, leaving _rank at its
        /// prior value.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _rank = ps.ReadUInt16();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
