/*
 * Single-field body holding a UInt16 _pos_id. Size is always 2, Pack writes the value, and Unpack
 * reads it back, returning false if the stream ends first.
 */
using System;

namespace NetClient
{
    public class UgcRefreshOpponent : IProtoBody
    {
        /// <summary>
        /// Starts at 0, so an instance that is never set packs as 0.
        /// </summary>
        public UInt16 _pos_id = 0;

        public UgcRefreshOpponent()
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
            ps.WriteUInt16(_pos_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _pos_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
