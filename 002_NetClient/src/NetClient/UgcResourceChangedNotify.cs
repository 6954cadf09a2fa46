/*
 * Carries a 16-bit _score and a 32-bit _iron, packed and unpacked in that order.
 */
namespace NetClient
{
    public class UgcResourceChangedNotify: IProtoBody
    {
        public ushort _score;
        public uint _iron;
        public UgcResourceChangedNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // 6 = _score (2) + _iron (4). Both are fixed width, so Size never varies.
                sz += 6;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_score);
            ps.WriteUInt32(_iron);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                // If the _iron read throws EosException, false is returned after _score has
                // already been updated.
                _score = ps.ReadUInt16();
                _iron = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}
