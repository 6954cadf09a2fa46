/*
 * Has an empty body: Size is 0, Pack writes nothing, and Unpack reads nothing and reports success,
 * so the instance holds no data.
 */
namespace NetClient
{
    public class UgcBroadcastDefenderForm : IProtoBody
    {
        public UgcBroadcastDefenderForm()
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
