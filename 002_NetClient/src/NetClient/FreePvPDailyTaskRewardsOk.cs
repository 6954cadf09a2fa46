/*
 * Holds one GainItemBatch and delegates Size, Pack and Unpack entirely to it, so its wire form is
 * exactly that batch's.
 */
namespace NetClient
{
    public class FreePvPDailyTaskRewardsOk : IProtoBody
    {
        /// <summary>
        /// Created at construction, so Size and Pack can be used before any Unpack.
        /// </summary>
        public GainItemBatch _rewards = new GainItemBatch();


        internal override int Size
        {
            get
            {
                int size= 0;

                size += _rewards.Size; // _rewards

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            _rewards.Pack(ps);
        }

        /// <summary>
        /// Fails if the nested Unpack returns false or an EosException escapes from it.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                if(!_rewards.Unpack(ps)){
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
