/*
 * Carries one entry of UgcSetDefendTrapForm's trap list: a 16-bit _x, a 16-bit _z, then a _card_id
 * byte.
 */
namespace NetClient
{
    public class UgcTrapFormInfo: IProtoBody
    {
        public ushort _x;
        public ushort _z;
        public byte _card_id;
        public UgcTrapFormInfo()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // 5 = _x (2) + _z (2) + _card_id (1). These coordinates are 2 bytes wide, unlike
                // the single-byte ones in UgcTerrainTile.
                sz += 5;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_x);
            ps.WriteUInt16(_z);
            ps.WriteByte(_card_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _x = ps.ReadUInt16();
                _z = ps.ReadUInt16();
                _card_id = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    }
}
