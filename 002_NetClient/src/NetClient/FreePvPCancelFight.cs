/*
 * A payload-free message: Size reports 0, Pack emits no bytes, and Unpack consumes nothing and
 * always returns true.
 */
namespace NetClient
{
    public class FreePvPCancelFight : IProtoBody
    {

        internal override int Size
        {
            get
            {
                int size= 0;

                return size;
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
} // namespace NetClient
