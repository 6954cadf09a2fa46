/*
 * Has an empty body: Size is 0, Pack writes nothing and Unpack succeeds without reading from the
 * stream.
 */
namespace NetClient
{
    public class UgcRequireCastleUpgrade: IProtoBody
    {
        public UgcRequireCastleUpgrade()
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
