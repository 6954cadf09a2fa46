/*
 * Carries one UInt32 _timestamp. Size is fixed at 4, Pack writes the value, and Unpack reads it
 * back, returning false when ReadUInt32 raises EosException.
 */
using System;

namespace NetClient
{
    public class UgcRemoveFightRecords : IProtoBody
    {
        /// <summary>
        /// Has no initializer, so an instance that is never set packs as 0.
        /// </summary>
        public UInt32 _timestamp;

        public UgcRemoveFightRecords()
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
            ps.WriteUInt32(_timestamp);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _timestamp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
