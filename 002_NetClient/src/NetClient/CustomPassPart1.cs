/*
 * Record of a 16-bit _custom_pass_id and a one-byte _star, always three bytes. CustomPassInfo uses
 * it for the entries of _star_set.
 */
namespace NetClient
{
	public class CustomPassPart1 : IProtoBody
    {
        public ushort _custom_pass_id;
        public byte _star;
        
        public CustomPassPart1()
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
            ps.WriteByte(_star);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _custom_pass_id = ps.ReadUInt16();
                // The star value is one byte, so it ranges from 0 to 255.
                _star = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                // A short stream makes Unpack return false rather than throw.
                return false;
            }

            return true;
        }
    }
}
