/*
 * Carries a 16-bit item id followed by a 16-bit quantity as a message body. Pack writes the id
 * then the quantity, Unpack reads them in that order, and Size gives 2 + 2 = 4 bytes.
 */
namespace NetClient
{
    public class UseItem : IProtoBody
    {
        public ushort _item_id;
        public ushort _quantity;

        public UseItem()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                size += 4; // (_item_id,_quantity)
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_item_id);
            ps.WriteUInt16(_quantity);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _item_id = ps.ReadUInt16();
                _quantity = ps.ReadUInt16();
            }
            catch (ProtoBodyStream.EosException)
            {
                // If the stream ends after the id, _item_id is already set when false is returned.
                return false;
            }
            return true;
        }
    }
}
