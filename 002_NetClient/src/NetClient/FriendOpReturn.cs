/*
 * Carries one byte, written with WriteByte and read with ReadByte; Size is always 1.
 */
namespace NetClient
{
    public class FriendOpReturn : IProtoBody
    {
        public byte _ng_id;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 1; // _ng_id

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_ng_id);
        }

        /// <summary>
        /// Returns false on EosException, leaving _ng_id untouched.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _ng_id = ps.ReadByte();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
