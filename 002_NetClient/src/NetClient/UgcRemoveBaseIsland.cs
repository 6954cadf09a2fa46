/*
 * Single-byte body carrying _base_id. Size is 1, Pack writes the byte, and Unpack reads it back,
 * returning false when the stream is exhausted.
 */
using System;

namespace NetClient
{
    public class UgcRemoveBaseIsland : IProtoBody
    {
        /// <summary>
        /// Has no initializer, so an instance that is never set packs as 0.
        /// </summary>
        public Byte _base_id;

        public UgcRemoveBaseIsland()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size++;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_base_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _base_id = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
