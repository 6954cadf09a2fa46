/*
 * Pairs a one-byte id with a float value. Pack writes the id before the value, and Unpack must
 * read them in that order.
 */
namespace NetClient
{
    public class FSProp : IProtoBody
    {
        public byte _id;
        public float _val;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // 1 byte for the id plus 4 for the float gives the fixed 5.
                bodySize += 5;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_id);
            ps.WriteFloat(_val);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadByte();
                _val = ps.ReadFloat();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
