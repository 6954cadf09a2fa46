/*
 * Carries a _base_id byte, a 16-bit _hero_id, then _x and _z bytes, in that order for both Pack
 * and Unpack.
 */
namespace NetClient
{
    public class UgcUpdateResIslandGarrisonInfo: IProtoBody
    {
        public byte _base_id;
        public ushort _hero_id;
        public byte _x;
        public byte _z;
        public UgcUpdateResIslandGarrisonInfo()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // 5 = _base_id (1) + _hero_id (2) + _x (1) + _z (1), and no field varies in
                // length.
                sz += 5;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_base_id);
            ps.WriteUInt16(_hero_id);
            ps.WriteByte(_x);
            ps.WriteByte(_z);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _base_id = ps.ReadByte();
                _hero_id = ps.ReadUInt16();
                _x = ps.ReadByte();
                _z = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                // An EosException returns false, with any fields read before it already updated.
                return false;
            }
            return true;
        }
    }
}
