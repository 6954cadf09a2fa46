/*
 * Carries no fields: Size returns 0, Pack is a no-op and Unpack returns true without consuming
 * bytes.
 */
namespace NetClient
{
    public class AlreadyFull : IProtoBody
    {

        internal override int Size
        {
            get
            {
                int __ret = 0;

                return __ret;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }
}
