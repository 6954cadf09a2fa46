/*
 * Serializes a single 32-bit receive id: Size reports a fixed 4 bytes, Pack writes the id and
 * Unpack reads it back, returning false if the stream raises ProtoBodyStream.EosException.
 */
using UnityEngine;

namespace NetClient
{
    public class FriendSendEnergy : IProtoBody
    {
        public uint _receive_id;
        public FriendSendEnergy()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                // Four bytes for the one UInt32 field, whatever its value.
                size += 4;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_receive_id);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _receive_id = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}
