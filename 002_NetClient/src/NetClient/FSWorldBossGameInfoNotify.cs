/*
 * Serializes a two-field body: a one-byte count and a 64-bit total, written and read in that order
 * through ProtoBodyStream, with Size giving the fixed byte length.
 */
using System;

namespace NetClient
{
    public class FSWorldBossGameInfoNotify : IProtoBody
    {
        public byte _inspire_times;
        public UInt64 _curr_hurt;


        /// <summary>
        /// Fixed length: 1 + 8 = 9 bytes for every instance, whatever the values.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                size += 1; // _inspire_times
                size += 8; // _curr_hurt

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_inspire_times);
            ps.WriteUInt64(_curr_hurt);
        }

        /// <summary>
        /// Returns false if either read throws ProtoBodyStream.EosException; a value read before
        /// the throw stays assigned.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _inspire_times = ps.ReadByte();
                _curr_hurt = ps.ReadUInt64();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
