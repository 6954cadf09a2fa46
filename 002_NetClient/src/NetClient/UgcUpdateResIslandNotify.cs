/*
 * Wraps one UgcResIsland as the entire body, so its size and byte layout are exactly those of that
 * record.
 */
namespace NetClient
{
    public class UgcUpdateResIslandNotify: IProtoBody
    {
        public UgcResIsland _island = new UgcResIsland();
        public UgcUpdateResIslandNotify()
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
                // A false from the island's Unpack is passed straight up, as is an EosException.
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
