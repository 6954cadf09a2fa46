/*
 * Wraps a single UgcOpponent and forwards Size, Pack and Unpack to it, adding no bytes of its own.
 */
namespace NetClient
{
    public class UgcRefreshOpponentOk : IProtoBody
    {
        public UgcOpponent _oppo = new UgcOpponent();

        public UgcRefreshOpponentOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += _oppo.Size;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            _oppo.Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // The field is created with the instance, so Unpack fills that existing object
                // instead of allocating a new one, and a false from it is passed straight up.
                if (!_oppo.Unpack(ps))
                    return false;
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
