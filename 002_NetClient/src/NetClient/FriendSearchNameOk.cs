/*
 * Wraps one FriendInfo and forwards Size, Pack and Unpack to it, so its bytes are exactly that
 * record's.
 */
namespace NetClient
{
    public class FriendSearchNameOk : IProtoBody
    {
        /// <summary>
        /// Created up front, so Size and Pack work before any Unpack.
        /// </summary>
        public FriendInfo _friend = new FriendInfo();


        internal override int Size
        {
            get
            {
                int size= 0;

                size += _friend.Size; // _friend

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            _friend.Pack(ps);
        }

        /// <summary>
        /// False if the nested Unpack fails or throws EosException.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                if(!_friend.Unpack(ps)){
                    return false;
                }
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
