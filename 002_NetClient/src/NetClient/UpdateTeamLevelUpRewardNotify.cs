/*
 * Carries a 16-bit level followed by a nested GainItemBatch as a message body. Pack writes the
 * level and then lets the batch pack itself, and Unpack reads them back in the same order. Size is
 * the batch's own Size plus 2 bytes for the level.
 */
namespace NetClient
{
    public class UpdateTeamLevelUpRewardNotify : IProtoBody
    {
        public ushort _level;
        /// <summary>
        /// Created together with the message so that Pack, Unpack and Size can call into it without
        /// a null check.
        /// </summary>
        public GainItemBatch _reaward = new GainItemBatch();

        public UpdateTeamLevelUpRewardNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += _reaward.Size;
                size += 2; // (_level)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_level);
            _reaward.Pack(ps);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _level = ps.ReadUInt16();
                if (!_reaward.Unpack(ps))
                {
                    // The batch reports its own failure through false, and that result is passed
                    // straight back to the caller.
                    return false;
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
