/*
 * Wraps one bool: Size is 1, Pack calls WriteBool and Unpack calls ReadBool.
 */
namespace NetClient
{
    public class FriendManagerAddOnekey : IProtoBody
    {
        public bool _result;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 1; // _result

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteBool(_result);
        }

        /// <summary>
        /// Any ProtoBodyStream.EosException from ReadBool becomes a false return, and _result is
        /// then left as it was.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _result = ps.ReadBool();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
