/*
 * Carries one 16-bit item id as a message body. Size is always the fixed two bytes that Pack
 * writes and Unpack reads.
 */
namespace NetClient
{
	public class ComposeItem : IProtoBody
    {
        public ushort _item_id;
        
        public ComposeItem()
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
            ps.WriteUInt16(_item_id);
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _item_id = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                // If fewer than two bytes remain, the stream ends mid-read and Unpack returns
                // false instead of throwing.
                return false;
            }

            return true;
        }
    }
}
