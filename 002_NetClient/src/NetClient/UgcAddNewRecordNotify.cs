/*
 * Has no body: Size is zero, Pack writes nothing, and Unpack consumes nothing and always succeeds,
 * so an instance carries no data of its own.
 */
namespace NetClient
{
    public class UgcAddNewRecordNotify : IProtoBody
    {
        public UgcAddNewRecordNotify()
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
