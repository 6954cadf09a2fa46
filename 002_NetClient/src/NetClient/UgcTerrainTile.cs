/*
 * Carries three bytes, _serial then _x then _z. UgcSetDefendTrapForm packs a list of these.
 */
namespace NetClient
{
    public class UgcTerrainTile: IProtoBody
    {
        public byte _serial;
        public byte _x;
        public byte _z;
        public UgcTerrainTile()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // 3 = one byte each for _serial, _x and _z, so Size is fixed.
                sz += 3;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_serial);
            ps.WriteByte(_x);
            ps.WriteByte(_z);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _serial = ps.ReadByte();
                _x = ps.ReadByte();
                _z = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                // An EosException returns false after filling whichever bytes were read before it.
                return false;
            }
            return true;
        }
    }
}
