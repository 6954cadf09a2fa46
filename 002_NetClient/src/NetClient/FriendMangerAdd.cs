/*
 * Sends a UInt32 followed by a bool; Size is 4 + 1 = 5, and Pack and Unpack use that order.
 */
using System;

namespace NetClient
{
    public class FriendMangerAdd : IProtoBody
    {
        public UInt32 _sid;
        public bool _result;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 4; // _sid
                size += 1; // _result

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_sid);
            ps.WriteBool(_result);
        }

        /// <summary>
        /// Returns false on EosException; if only the bool read fails, _sid already holds the new
        /// value.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _sid = ps.ReadUInt32();
                _result = ps.ReadBool();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
