/*
 * Sends a single byte identifier; Size is always 1, and Pack and Unpack handle only that byte.
 */
namespace NetClient
{
    public class FreePvPDailyTaskRewards : IProtoBody
    {
        public byte _id;


        internal override int Size
        {
            get
            {
                int size= 0;

                size += 1; // _id

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_id);
        }

        /// <summary>
        /// Returns false if ReadByte throws ProtoBodyStream.EosException, in which case _id keeps
        /// its previous value.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadByte();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
