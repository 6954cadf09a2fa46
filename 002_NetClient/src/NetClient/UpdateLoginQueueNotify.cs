/*
 * Carries two unsigned 32-bit values, _total_players and then _pos, as a message body. Pack writes
 * them in that order, Unpack reads them back in the same order, and Size gives 4 + 4 = 8 bytes.
 */
namespace NetClient
{
    public class UpdateLoginQueueNotify : IProtoBody
    {
        public uint _total_players;
        public uint _pos;

        public UpdateLoginQueueNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 8; // (_total_players,_pos)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_total_players);
            ps.WriteUInt32(_pos);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _total_players = ps.ReadUInt32();
                _pos = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                // If the stream ends after the first value, _total_players is already overwritten
                // when false is returned.
                return false;
            }
            return true;
        }
    }
}
