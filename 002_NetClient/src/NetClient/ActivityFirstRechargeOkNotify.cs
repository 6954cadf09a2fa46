/*
 * Body with no payload: Size is 0, Pack writes nothing and Unpack returns true without reading
 * from the stream.
 */
namespace NetClient
{
    public class ActivityFirstRechargeOkNotify : IProtoBody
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
