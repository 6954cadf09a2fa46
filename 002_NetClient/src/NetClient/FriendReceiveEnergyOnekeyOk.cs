/*
 * Returns a single UInt32 energy amount; Size is 4, Pack writes it and Unpack reads it.
 */
using System;

namespace NetClient
{
    public class FriendReceiveEnergyOnekeyOk : IProtoBody
    {
        public UInt32 _energy;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 4; // _energy

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_energy);
        }

        /// <summary>
        /// Returns false on EosException, leaving _energy at its prior value.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _energy = ps.ReadUInt32();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
