/*
 * Consists of a single UInt32 id written by Pack and read by Unpack; Size is always 4.
 */
using System;

namespace NetClient
{
    public class FriendDeleteForbid : IProtoBody
    {
        public UInt32 _id;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 4; // _id

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_id);
        }

        /// <summary>
        /// Yields false when ReadUInt32 throws ProtoBodyStream.EosException, keeping the earlier
        /// _id value.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadUInt32();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
