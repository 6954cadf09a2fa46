/*
 * An empty-bodied message: Size is 0, Pack writes no bytes, and Unpack reads nothing and always
 * returns true.
 */
namespace NetClient
{
    public class FreePvPQueryDailyTask : IProtoBody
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
