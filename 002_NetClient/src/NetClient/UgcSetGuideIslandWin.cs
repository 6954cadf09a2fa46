/*
 * Carries a single byte, _island_number: Pack writes it, Unpack reads it back, and Size is fixed
 * at 1.
 */
namespace NetClient
{
    public class UgcSetGuideIslandWin: IProtoBody
    {
        public byte _island_number;
        public UgcSetGuideIslandWin()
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
            ps.WriteByte(_island_number);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _island_number = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                // If ReadByte throws EosException, false is returned and _island_number keeps its
                // old value.
                return false;
            }
            return true;
        }
    }
}
