/*
 * Holds an x and z coordinate pair as two floats, written and read in x-then-z order.
 */
namespace NetClient
{
    public class FSPos : IProtoBody
    {
        public float _x;
        public float _z;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                // Each float counts as 4 bytes, so the two coordinates make 8, and Size never
                // depends on the values.
                bodySize += 8;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteFloat(_x);
            ps.WriteFloat(_z);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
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
