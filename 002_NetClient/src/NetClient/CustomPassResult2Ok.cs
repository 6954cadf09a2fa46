/*
 * Reply body of a one-byte _star followed by four GainItemBatch records, written and read in the
 * fixed order spawns, bosses, extra, first. The batches are created along with the instance, and
 * Unpack fills them in place rather than replacing them.
 */
namespace NetClient
{
	public class CustomPassResult2Ok : IProtoBody
    {
        public byte _star;
        public GainItemBatch _spawns_reward = new GainItemBatch();
        public GainItemBatch _bosses_reward = new GainItemBatch();
        public GainItemBatch _extra_reward = new GainItemBatch();
        public GainItemBatch _first_reward = new GainItemBatch();
        
        public CustomPassResult2Ok()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                // Size is one byte for _star plus whatever each batch reports for its own
                // contents.
                size += _spawns_reward.Size;
                size += _bosses_reward.Size;
                size += _extra_reward.Size;
                size += _first_reward.Size;
                size += 1;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_star);
            _spawns_reward.Pack(ps);
            _bosses_reward.Pack(ps);
            _extra_reward.Pack(ps);
            _first_reward.Pack(ps);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _star = ps.ReadByte();
                // Each batch must decode before the next is tried. The first failure returns
                // false, and the later batches stay as they were constructed.
                if (!_spawns_reward.Unpack(ps))
                    return false;
                if (!_bosses_reward.Unpack(ps))
                    return false;
                if (!_extra_reward.Unpack(ps))
                    return false;
                if (!_first_reward.Unpack(ps))
                    return false;
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
