/*
 * Carries one unsigned 32-bit value as a message body. Pack writes it, Unpack reads it back, and
 * Size reports the 4 bytes it takes; Unpack returns false if the stream ends first.
 */
namespace NetClient
{
    public class UpdateMagicSparNotify : IProtoBody
    {
        public uint _value;

        public UpdateMagicSparNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 4; // _value
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_value);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _value = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
