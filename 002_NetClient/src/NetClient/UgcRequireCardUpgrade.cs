/*
 * Carries one byte, _id: Pack writes it, Unpack reads it back, and Size is the fixed 1 byte it
 * takes.
 */
namespace NetClient
{
    public class UgcRequireCardUpgrade: IProtoBody
    {
        public byte _id;
        public UgcRequireCardUpgrade()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                sz += 1;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _id = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                // If ReadByte throws EosException, the result is false and _id keeps its old
                // value.
                return false;
            }
            return true;
        }
    }
}
