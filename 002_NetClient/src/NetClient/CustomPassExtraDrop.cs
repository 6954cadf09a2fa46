/*
 * Request body naming one pass by its 16-bit _custom_pass_id; Size is fixed at two bytes.
 */
namespace NetClient
{
	public class CustomPassExtraDrop : IProtoBody
    {
        public ushort _custom_pass_id;
        
        public CustomPassExtraDrop()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            // Nothing else is written, so the body stays at the two bytes that Size reports.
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
                // A stream that runs out before the two id bytes are read produces a false result.
                return false;
            }

            return true;
        }
    }
}
