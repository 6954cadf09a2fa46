/*
 * Request body of a boolean _win and a one-byte _star, two bytes in all, written and read in that
 * order.
 */
namespace NetClient
{
	public class CustomPassResult : IProtoBody
    {
        public bool _win;
        public byte _star;
        
        public CustomPassResult()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // Each field is a single byte, so the size never varies.
                size += 1;
                size += 1;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteBool(_win);
            ps.WriteByte(_star);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _win = ps.ReadBool();
                _star = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                // Running out of bytes while reading either field becomes false.
                return false;
            }

            return true;
        }
    }
}
