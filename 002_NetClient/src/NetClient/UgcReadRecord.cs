/*
 * Carries one UInt32 _sn. Size is fixed at 4, Pack writes the value, and Unpack reads it back,
 * returning false when ReadUInt32 raises EosException.
 */
using System;

namespace NetClient
{
    public class UgcReadRecord : IProtoBody
    {
        /// <summary>
        /// Has no initializer, so an instance that is never set packs as 0.
        /// </summary>
        public UInt32 _sn;

        public UgcReadRecord()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_sn);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _sn = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
