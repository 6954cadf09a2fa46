/*
 * Message body with no fields: Size is zero, Pack writes nothing, and Unpack reads nothing and
 * always reports success.
 */
namespace NetClient
{
    public class FSSetReady : IProtoBody
    {

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                return bodySize;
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
