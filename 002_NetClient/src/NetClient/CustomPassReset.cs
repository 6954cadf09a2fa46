/*
 * Request body holding one 16-bit _custom_pass_id; Size, Pack and Unpack all cover exactly those
 * two bytes.
 */
namespace NetClient
{
	public class CustomPassReset : IProtoBody
    {
        public ushort _custom_pass_id;
        
        public CustomPassReset()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // Two bytes for the id. There are no variable fields, so this value never changes.
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_custom_pass_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _custom_pass_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                // An exhausted stream surfaces as false rather than as an exception.
                return false;
            }

            return true;
        }
    }
}
