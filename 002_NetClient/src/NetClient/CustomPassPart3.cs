/*
 * Record pairing a 16-bit _custom_pass_id with a 16-bit _buy_times, four bytes in all.
 * CustomPassInfo holds these records in _today_buy_set.
 */
namespace NetClient
{
	public class CustomPassPart3 : IProtoBody
    {
        public ushort _custom_pass_id;
        public ushort _buy_times;
        
        public CustomPassPart3()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 2;
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_custom_pass_id);
            // Follows the id on the wire; Unpack must keep the same order, or the two 16-bit
            // values trade places.
            ps.WriteUInt16(_buy_times);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _custom_pass_id = ps.ReadUInt16();
                _buy_times = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
