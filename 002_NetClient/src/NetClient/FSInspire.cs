/*
 * Empty protocol body: Size is 0, Pack writes nothing, and Unpack consumes no bytes and always
 * returns true.
 */
namespace NetClient
{
    public class FSInspire : IProtoBody
    {


        public FSInspire()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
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
}
