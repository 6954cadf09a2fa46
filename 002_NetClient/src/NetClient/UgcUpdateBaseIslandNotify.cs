/*
 * Wraps one UgcBaseIsland as the entire message body, and Size, Pack and Unpack each hand off to
 * that field.
 */
namespace NetClient
{
    public class UgcUpdateBaseIslandNotify: IProtoBody
    {
        public UgcBaseIsland _island = new UgcBaseIsland();
        public UgcUpdateBaseIslandNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                sz += _island.Size;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            _island.Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                // A false from the island's own Unpack is returned as is, the same result as an
                // EosException.
                if (!_island.Unpack(ps)) {
                    return false;
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}
