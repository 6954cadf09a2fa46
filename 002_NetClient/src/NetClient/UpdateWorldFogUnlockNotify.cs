/*
 * Carries one 16-bit fog id as a message body. Pack writes it, Unpack reads it back, and Size
 * reports its 2 bytes; if the stream ends before both bytes are read, Unpack returns false instead
 * of throwing.
 */
namespace NetClient
{
    public class UpdateWorldFogUnlockNotify : IProtoBody
    {
        public ushort _fog_id;

        public UpdateWorldFogUnlockNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 2; // _fog_id
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_fog_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _fog_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
