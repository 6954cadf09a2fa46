/*
 * Body carrying one UInt16 _rank. Size is fixed at 2, Pack writes the value, and Unpack reads it
 * back, returning false if the stream ends first.
 */
using System;

namespace NetClient
{
    public class UgcQueryRankDetail : IProtoBody
    {
        /// <summary>
        /// Defaults to 0 when not set before Pack.
        /// </summary>
        public UInt16 _rank = 0;

        public UgcQueryRankDetail()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_rank);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _rank = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
