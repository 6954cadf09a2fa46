/*
 * Empty body: Size is 0, Pack writes no bytes and Unpack always succeeds, leaving the stream
 * untouched.
 */
namespace NetClient
{
    public class AleadyExist : IProtoBody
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
