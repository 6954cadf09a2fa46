/*
 * Carries one byte, _listen_channel, as a message body. Pack writes it, Unpack reads it back, and
 * Size reports 1 byte; if the stream is already at its end, Unpack returns false instead of
 * throwing.
 */
namespace NetClient
{
    public class WorldBossChangeListener : IProtoBody
    {
        public byte _listen_channel;

        public WorldBossChangeListener()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 1; // _listen_channel
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_listen_channel);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _listen_channel = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
