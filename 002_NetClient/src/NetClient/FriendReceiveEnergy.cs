/*
 * Sends one UInt32 sender id; Size is 4, and Pack and Unpack handle only that value.
 */
using System;

namespace NetClient
{
    public class FriendReceiveEnergy : IProtoBody
    {
        public UInt32 _sender_id;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 4; // _sender_id

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_sender_id);
        }

        /// <summary>
        /// Returns false if ReadUInt32 throws ProtoBodyStream.EosException; _sender_id then keeps
        /// its previous value.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _sender_id = ps.ReadUInt32();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
