/*
 * Request body of a 16-bit _custom_pass_id followed by a one-byte _buy_times; the body is always
 * three bytes.
 */
namespace NetClient
{
	public class CustomPassBuyTimes : IProtoBody
    {
        public ushort _custom_pass_id;
        public byte _buy_times;
        
        public CustomPassBuyTimes()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += 2;
                size += 1;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_custom_pass_id);
            ps.WriteByte(_buy_times);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _custom_pass_id = ps.ReadUInt16();
                // _buy_times is a single byte, so it carries values from 0 to 255 only.
                _buy_times = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                // A stream that ends before either field is complete makes Unpack return false.
                return false;
            }

            return true;
        }
    }
}
