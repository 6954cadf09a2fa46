/*
 * Message body holding a 16-bit type code and a 32-bit count, written and read in that order, for
 * a fixed size of 2 + 4 = 6 bytes.
 */
using NetClient;

namespace NetClient
{
    public class DynamicGlobalCount : IProtoBody
    {

        public ushort _etype;
        public uint _count;

        public DynamicGlobalCount()
        {

        }


        internal override int Size
        {
            get
            {
                int size = 0;

                size += 6;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_etype);
            ps.WriteUInt32(_count);
        }

        /// <summary>
        /// Returns false instead of throwing if either read raises EosException; a partly read body
        /// may leave _etype already set.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _etype = ps.ReadUInt16();
                _count = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }

            return true;
        }
    }
}
