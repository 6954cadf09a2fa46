/*
 * Carries a single 32-bit _value: Pack writes it, Unpack reads it back, and Size is fixed at 4.
 */
namespace NetClient
{
    public class UgcUpdateScoreNotify: IProtoBody
    {
        public uint _value;
        public UgcUpdateScoreNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                sz += 4;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_value);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _value = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                // If ReadUInt32 throws EosException, false is returned and _value keeps its old
                // value.
                return false;
            }
            return true;
        }
    }
}
