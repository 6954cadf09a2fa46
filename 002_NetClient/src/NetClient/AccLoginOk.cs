/*
 * Response body that wraps a single LoginOk: size, packing and unpacking all delegate to _lok, so
 * the wire layout is exactly that of LoginOk.
 */
namespace NetClient
{
    public class AccLoginOk : IProtoBody
    {
        public LoginOk _lok = new LoginOk();

        internal override int Size
        {
            get
            {
                int __ret = 0;

                __ret += _lok.Size;

                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            _lok.Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // A false from the nested unpack is passed on without reading further.
                if (!_lok.Unpack(ps)) return false;
            }
            catch (ProtoBodyStream.EosException e)
            {
                return false;
            }
            return true;
        }
    }
}
