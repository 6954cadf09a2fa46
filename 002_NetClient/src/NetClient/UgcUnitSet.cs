/*
 * Carries an _id byte and a _level byte, written and read in that order.
 */
namespace NetClient
{
    public class UgcUnitSet: IProtoBody
    {
        public byte _id;
        public byte _level;
        public UgcUnitSet()
        {
        }

        internal override int Size
        {
            get
            {
                int sz = 0;
                // 2 = one byte each for _id and _level, so Size never varies.
                sz += 2;
                return sz;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_id);
            ps.WriteByte(_level);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try {
                _id = ps.ReadByte();
                _level = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                // If the second read throws EosException, _id is already updated when false is
                // returned.
                return false;
            }
            return true;
        }
    }
}
