/*
 * Pairs a one-byte type with a 32-bit count. Pack writes the type first and Unpack reads it first,
 * and Size is fixed.
 */
using UnityEngine;

namespace NetClient
{
    public class GlobalCount : IProtoBody
    {
        public byte _type;
        public uint _count;
        public GlobalCount()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                // One byte for the type plus four for the count gives 5.
                size += 5;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_type);
            ps.WriteUInt32(_count);
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _type = ps.ReadByte();
                // If the stream ends before the count is read, Unpack returns false even though
                // _type has already been set.
                _count = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }

}
