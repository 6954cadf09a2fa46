/*
 * Fixed-size body of two one-byte ids followed by x and z floats. Unpack returns false if the
 * stream ends before all four are read, leaving earlier fields already set.
 */
namespace NetClient
{
    public class FSRefreshItemNotify : IProtoBody
    {
        public byte _id;
        public byte _item_id;
        public float _x;
        public float _z;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // 1 + 1 for the ids and 4 + 4 for the floats make 10.
                bodySize += 10;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_id);
            ps.WriteByte(_item_id);
            ps.WriteFloat(_x);
            ps.WriteFloat(_z);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadByte();
                _item_id = ps.ReadByte();
                _x = ps.ReadFloat();
                _z = ps.ReadFloat();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
