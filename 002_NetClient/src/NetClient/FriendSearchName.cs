/*
 * Sends one UTF-8 string through WriteUtf8StringZ; Size is the string's UTF-8 byte count plus one
 * extra byte.
 */
namespace NetClient
{
    public class FriendSearchName : IProtoBody
    {
        public string _name;


        /// <summary>
        /// "Tom" gives 3 + 1 = 4; a null name counts as 0 content bytes, giving 1.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                if(_name!=null){size += System.Text.Encoding.UTF8.GetByteCount(_name);} // _name
                size += 1; // size for string writing

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_name);
        }

        /// <summary>
        /// Returns false when ReadUtf8StringZ throws ProtoBodyStream.EosException.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _name = ps.ReadUtf8StringZ();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
