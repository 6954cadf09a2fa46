/*
 * Pairs an empty version request with a reply holding one 32-bit version number. The reply's Size
 * is a fixed 4 bytes; Pack writes the number, and Unpack reads it, returning false when the stream
 * raises EosException.
 */
using UnityEngine;

namespace NetClient
{
    public class GetProtocolVersion : IProtoBody
    {
        public GetProtocolVersion()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }

    public class GetProtocolVersionOk : IProtoBody
    {
        public uint _version;
        public GetProtocolVersionOk()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                // Exactly the four bytes of the UInt32 version, with nothing of variable length
                // after it.
                size += 4;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_version);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _version = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}
