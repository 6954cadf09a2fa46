/*
 * Carries one UInt32 value as its entire body; Size is 4, and Pack and Unpack move only that
 * field.
 */
using System;

namespace NetClient
{
    public class FriendApplyAdd : IProtoBody
    {
        public UInt32 _rid;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 4; // _rid

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_rid);
        }

        /// <summary>
        /// A ProtoBodyStream.EosException from ReadUInt32 becomes a false return, and _rid is left
        /// as it was.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _rid = ps.ReadUInt32();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
