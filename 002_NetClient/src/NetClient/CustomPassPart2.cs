/*
 * Record pairing a 16-bit _custom_pass_id with a 16-bit _today_times, four bytes in all.
 * CustomPassInfo holds these records in _today_times_set.
 */
namespace NetClient
{
	public class CustomPassPart2 : IProtoBody
    {
        public ushort _custom_pass_id;
        public ushort _today_times;
        
        public CustomPassPart2()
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
            // Written after the id, and Unpack reads the two in the same order. Reordering either
            // side would swap the two values.
            ps.WriteUInt16(_today_times);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _custom_pass_id = ps.ReadUInt16();
                _today_times = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
