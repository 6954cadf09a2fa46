/*
 * Request body with one 16-bit _rank, packed and unpacked as exactly two bytes.
 */
namespace NetClient
{
	public class CustomPassQueryRankDetail : IProtoBody
    {
        public ushort _rank;
        
        public CustomPassQueryRankDetail()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // The size is fixed because _rank is the only field.
                size += 2;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_rank);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Running out of bytes here yields false through the catch below.
                _rank = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
