/*
 * Request body with a single 16-bit _custom_pass_id, always two bytes.
 */
namespace NetClient
{
	public class CustomPassFight : IProtoBody
    {
        public ushort _custom_pass_id;
        
        public CustomPassFight()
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
            // Writes the same two bytes that Size accounts for.
            ps.WriteUInt16(_custom_pass_id);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // The id is the body's only field; end of stream is caught below and reported as
                // false.
                _custom_pass_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
