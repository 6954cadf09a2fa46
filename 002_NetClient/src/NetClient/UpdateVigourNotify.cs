/*
 * Carries two unsigned 32-bit values, _value and then _recovery_need_ts, as a message body. Pack
 * writes them in that order, Unpack reads them in the same order, and Size gives 4 + 4 = 8 bytes.
 */
namespace NetClient
{
    public class UpdateVigourNotify : IProtoBody
    {
        public uint _value;
        public uint _recovery_need_ts;

        public UpdateVigourNotify()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 8; // (_value,_recovery_need_ts)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_value);
            ps.WriteUInt32(_recovery_need_ts);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _value = ps.ReadUInt32();
                _recovery_need_ts = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                // If the stream ends after the first value, _value is already overwritten when
                // false is returned.
                return false;
            }
            return true;
        }
    }
}
