/*
 * Request with no payload: Size is zero, Pack writes nothing, and Unpack reads nothing and always
 * succeeds.
 */
namespace NetClient
{
	public class CustomPassQueryRankList : IProtoBody
    {
        public CustomPassQueryRankList()
        {
        }
        
        internal override int Size
        {
            get
            {
                return 0;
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
